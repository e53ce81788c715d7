/*
 * Holds one sample of vehicle telemetry as flat numeric and text fields. Each numeric field starts
 * at -1, the text fields at empty and the int array at null, so unfilled values stay recognisable.
 * Samples come from a comma-separated line of up to 34 columns through overwrite(string), from a
 * six-column line through parseLineLap4Log, or by copying another instance. toString writes the
 * 34-column layout back out, and intermidiate blends one sample toward a later one in place. Apart
 * from constructor defaults, deg, height and kind change only through their setters, and deg also
 * through parseLineLap4Log.
 */
using IKVM.Runtime;
using java.lang;

namespace jp.mivalia.cr.model
{
	public class CrCarInfo : java.lang.Object
	{
		private long unixtime;

		private long lonX128;

		private long latY128;

		private float spdKmh;

		private float gx;

		private float gy;

		/// <summary>
		/// Declared double, but overwrite(string) passes the parsed value through float first, so a
		/// value read from text keeps only float precision; fuel is handled the same way.
		/// </summary>
		private double spodo;

		private double fuel;

		private float hv_accp;

		/// <summary>
		/// Both overwrite(string) and setBrake_flag pass the value through sbyte, so this short
		/// ends up in -128 to 127; sd_sw is handled the same way.
		/// </summary>
		private short brake_flag;

		private string shift_pos;

		private short sd_sw;

		private float st_angle;

		private float ctrl_sp;

		private float yrs;

		private string tm;

		private float p_gx;

		private float p_gy;

		private float p_gz;

		private float p_ori_azi;

		private float p_ori_pitch;

		private float p_ori_roll;

		private float p_gyro_x;

		private float p_gyro_y;

		private float p_gyro_z;

		private float df_turbo;

		private float df_oilpres;

		private float df_fuelpres;

		private float df_extemp;

		private float df_voltage;

		private float df_intaledeg;

		private float df_waterdeg;

		private float df_oildeg;

		private float df_rpm;

		/// <summary>
		/// Filled only by parseLineLap4Log or setDeg; overwrite(CrCarInfo), toString and
		/// intermidiate leave it out.
		/// </summary>
		private int deg;

		/// <summary>
		/// Written only by setHeight; it is never read from a line, copied or printed.
		/// </summary>
		private float height;

		/// <summary>
		/// Null until setKind stores a caller's array; overwrite(CrCarInfo) does not copy it.
		/// </summary>
		private int[] kind;

		/// <summary>
		/// Matches the -1 that the constructors write into the long fields, though they use the
		/// literal; getUNDEF exposes it.
		/// </summary>
		private const long UNDEF = -1L;

		/// <summary>
		/// Reads columns in a fixed order. column is the next one to read, and the three blocks
		/// share it. The first 15 columns are required; shorter lines, or a null line, leave the
		/// object unchanged.
		/// </summary>
		public virtual void overwrite(string line)
		{
			string[] columns;
			int column;
			if (line != null)
			{
				columns = String.instancehelper_split(line, ",");
				// With fewer than 15 columns the fixed part cannot be complete, so nothing is
				// parsed.
				if (columns.Length >= 15)
				{
					column = 0;
					// A parse failure stops this block at the failing column. Fields before it
					// keep their new values, that field and later ones keep their old values, and
					// the exception is swallowed.
					try
					{
						unixtime = Long.parseLong(columns[column]);
						column++;
						lonX128 = Long.parseLong(columns[column]);
						column++;
						latY128 = Long.parseLong(columns[column]);
						column++;
						spdKmh = (float)Double.parseDouble(columns[column]);
						column++;
						gx = (float)Double.parseDouble(columns[column]);
						column++;
						gy = (float)Double.parseDouble(columns[column]);
						column++;
						spodo = (float)Double.parseDouble(columns[column]);
						column++;
						fuel = (float)Double.parseDouble(columns[column]);
						column++;
						hv_accp = (float)Double.parseDouble(columns[column]);
						column++;
						// The long is narrowed to sbyte, which keeps its low 8 bits as a signed
						// value: "1" gives 1, "200" gives -56 and "255" gives -1.
						brake_flag = (sbyte)Long.parseLong(columns[column]);
						column++;
						// Taken as raw text, so an empty column stores an empty string instead of
						// failing.
						shift_pos = columns[column];
						column++;
						sd_sw = (sbyte)Long.parseLong(columns[column]);
						column++;
						st_angle = (float)Double.parseDouble(columns[column]);
						column++;
						ctrl_sp = (float)Double.parseDouble(columns[column]);
						column++;
						yrs = (float)Double.parseDouble(columns[column]);
						column++;
						// With exactly 15 columns, tm keeps its previous value.
						if (columns.Length > 15)
						{
							tm = columns[column];
							column++;
						}
					}
					catch (Exception)
					{
					}
					// At least 25 columns are needed for indices 16 through 24. These parses sit
					// outside the try, so a bad number leaves the earlier phone fields set and the
					// exception goes to the caller.
					if (columns.Length > 24)
					{
						// The phone block starts at column 16 even when the block above stopped early.
						column = 16;
						p_gx = (float)Double.parseDouble(columns[column]);
						column++;
						p_gy = (float)Double.parseDouble(columns[column]);
						column++;
						p_gz = (float)Double.parseDouble(columns[column]);
						column++;
						p_ori_azi = (float)Double.parseDouble(columns[column]);
						column++;
						p_ori_pitch = (float)Double.parseDouble(columns[column]);
						column++;
						p_ori_roll = (float)Double.parseDouble(columns[column]);
						column++;
						p_gyro_x = (float)Double.parseDouble(columns[column]);
						column++;
						p_gyro_y = (float)Double.parseDouble(columns[column]);
						column++;
						p_gyro_z = (float)Double.parseDouble(columns[column]);
						column++;
					}
					// More than 33 columns implies more than 24, so the block above has already
					// run and column is 25. These nine reads take indices 25 to 33 and are also
					// outside the try.
					if (columns.Length > 33)
					{
						df_turbo = (float)Double.parseDouble(columns[column]);
						column++;
						df_oilpres = (float)Double.parseDouble(columns[column]);
						column++;
						df_fuelpres = (float)Double.parseDouble(columns[column]);
						column++;
						df_extemp = (float)Double.parseDouble(columns[column]);
						column++;
						df_voltage = (float)Double.parseDouble(columns[column]);
						column++;
						df_intaledeg = (float)Double.parseDouble(columns[column]);
						column++;
						df_waterdeg = (float)Double.parseDouble(columns[column]);
						column++;
						df_oildeg = (float)Double.parseDouble(columns[column]);
						column++;
						df_rpm = (float)Double.parseDouble(columns[column]);
						column++;
					}
				}
			}
		}

		/// <summary>
		/// Copies every field that toString prints but leaves deg, height and kind as they are; a
		/// null argument changes nothing.
		/// </summary>
		public virtual void overwrite(CrCarInfo ci)
		{
			if (ci != null)
			{
				unixtime = ci.unixtime;
				lonX128 = ci.lonX128;
				latY128 = ci.latY128;
				spdKmh = ci.spdKmh;
				gx = ci.gx;
				gy = ci.gy;
				spodo = ci.spodo;
				fuel = ci.fuel;
				hv_accp = ci.hv_accp;
				brake_flag = ci.brake_flag;
				shift_pos = ci.shift_pos;
				sd_sw = ci.sd_sw;
				st_angle = ci.st_angle;
				ctrl_sp = ci.ctrl_sp;
				yrs = ci.yrs;
				tm = ci.tm;
				p_gx = ci.p_gx;
				p_gy = ci.p_gy;
				p_gz = ci.p_gz;
				p_ori_azi = ci.p_ori_azi;
				p_ori_pitch = ci.p_ori_pitch;
				p_ori_roll = ci.p_ori_roll;
				p_gyro_x = ci.p_gyro_x;
				p_gyro_y = ci.p_gyro_y;
				p_gyro_z = ci.p_gyro_z;
				df_turbo = ci.df_turbo;
				df_oilpres = ci.df_oilpres;
				df_fuelpres = ci.df_fuelpres;
				df_extemp = ci.df_extemp;
				df_voltage = ci.df_voltage;
				df_intaledeg = ci.df_intaledeg;
				df_waterdeg = ci.df_waterdeg;
				df_oildeg = ci.df_oildeg;
				df_rpm = ci.df_rpm;
			}
		}

		/// <summary>
		/// Every sensor value starts at -1 and both text fields start empty. The two other
		/// constructors repeat this list, so a changed default has to be made in all three.
		/// </summary>
		public CrCarInfo()
		{
			unixtime = -1L;
			lonX128 = -1L;
			latY128 = -1L;
			spdKmh = -1f;
			deg = -1;
			height = -1f;
			gx = -1f;
			gy = -1f;
			kind = null;
			spodo = -1.0;
			fuel = -1.0;
			hv_accp = -1f;
			brake_flag = -1;
			shift_pos = "";
			sd_sw = -1;
			st_angle = -1f;
			ctrl_sp = -1f;
			yrs = -1f;
			tm = "";
			p_gx = -1f;
			p_gy = -1f;
			p_gz = -1f;
			p_ori_azi = -1f;
			p_ori_pitch = -1f;
			p_ori_roll = -1f;
			p_gyro_x = -1f;
			p_gyro_y = -1f;
			p_gyro_z = -1f;
			df_turbo = -1f;
			df_oilpres = -1f;
			df_fuelpres = -1f;
			df_extemp = -1f;
			df_voltage = -1f;
			df_intaledeg = -1f;
			df_waterdeg = -1f;
			df_oildeg = -1f;
			df_rpm = -1f;
		}

		/// <summary>
		/// Writes the 34 values in the order overwrite(string) reads them, so the output can be
		/// parsed back. Most floats are rounded to one decimal, gx and gy to two, and the long and
		/// short fields are written in full. With a dot as decimal separator, a fresh instance
		/// begins -1,-1,-1,-1.0,-1.00,-1.00,-1.0,-1.0,-1.0,-1,,-1,-1.0,-1.0,-1.0,, and ends with
		/// eighteen comma-separated -1.0 values.
		/// </summary>
		public override string toString()
		{
			string text = "";
			text = text + String.format("%d,%d,%d,%.1f", new object[]
			{
				Long.valueOf(unixtime),
				Long.valueOf(lonX128),
				Long.valueOf(latY128),
				Float.valueOf(spdKmh)
			});
			text = text + String.format(",%.2f,%.2f,%.1f,%.1f,%.1f,%d,", new object[]
			{
				Float.valueOf(gx),
				Float.valueOf(gy),
				Double.valueOf(spodo),
				Double.valueOf(fuel),
				Float.valueOf(hv_accp),
				Short.valueOf(brake_flag)
			});
			// Inserted without formatting, because the previous format already ends with the
			// separating comma; tm below is handled the same way and lands in column 15.
			text = text + shift_pos;
			text = text + String.format(",%d,%.1f,%.1f,%.1f,", new object[]
			{
				Short.valueOf(sd_sw),
				Float.valueOf(st_angle),
				Float.valueOf(ctrl_sp),
				Float.valueOf(yrs)
			});
			text = text + tm;
			text = text + String.format(",%.1f,%.1f,%.1f", new object[]
			{
				Float.valueOf(p_gx),
				Float.valueOf(p_gy),
				Float.valueOf(p_gz)
			});
			text = text + String.format(",%.1f,%.1f,%.1f", new object[]
			{
				Float.valueOf(p_ori_azi),
				Float.valueOf(p_ori_pitch),
				Float.valueOf(p_ori_roll)
			});
			text = text + String.format(",%.1f,%.1f,%.1f", new object[]
			{
				Float.valueOf(p_gyro_x),
				Float.valueOf(p_gyro_y),
				Float.valueOf(p_gyro_z)
			});
			return text + String.format(",%.1f,%.1f,%.1f,%.1f,%.1f,%.1f,%.1f,%.1f,%.1f", new object[]
			{
				Float.valueOf(df_turbo),
				Float.valueOf(df_oilpres),
				Float.valueOf(df_fuelpres),
				Float.valueOf(df_extemp),
				Float.valueOf(df_voltage),
				Float.valueOf(df_intaledeg),
				Float.valueOf(df_waterdeg),
				Float.valueOf(df_oildeg),
				Float.valueOf(df_rpm)
			});
		}

		/// <summary>
		/// Starts from the same defaults and then parses the line. A null or short line keeps the
		/// defaults, but a bad number in the phone or engine columns throws out of the constructor.
		/// </summary>
		public CrCarInfo(string line)
		{
			unixtime = -1L;
			lonX128 = -1L;
			latY128 = -1L;
			spdKmh = -1f;
			deg = -1;
			height = -1f;
			gx = -1f;
			gy = -1f;
			kind = null;
			spodo = -1.0;
			fuel = -1.0;
			hv_accp = -1f;
			brake_flag = -1;
			shift_pos = "";
			sd_sw = -1;
			st_angle = -1f;
			ctrl_sp = -1f;
			yrs = -1f;
			tm = "";
			p_gx = -1f;
			p_gy = -1f;
			p_gz = -1f;
			p_ori_azi = -1f;
			p_ori_pitch = -1f;
			p_ori_roll = -1f;
			p_gyro_x = -1f;
			p_gyro_y = -1f;
			p_gyro_z = -1f;
			df_turbo = -1f;
			df_oilpres = -1f;
			df_fuelpres = -1f;
			df_extemp = -1f;
			df_voltage = -1f;
			df_intaledeg = -1f;
			df_waterdeg = -1f;
			df_oildeg = -1f;
			df_rpm = -1f;
			overwrite(line);
		}

		/// <summary>
		/// Defaults are set first because overwrite(CrCarInfo) skips deg, height and kind. Those
		/// three therefore get -1, -1 and null rather than the source's values.
		/// </summary>
		public CrCarInfo(CrCarInfo ci)
		{
			unixtime = -1L;
			lonX128 = -1L;
			latY128 = -1L;
			spdKmh = -1f;
			deg = -1;
			height = -1f;
			gx = -1f;
			gy = -1f;
			kind = null;
			spodo = -1.0;
			fuel = -1.0;
			hv_accp = -1f;
			brake_flag = -1;
			shift_pos = "";
			sd_sw = -1;
			st_angle = -1f;
			ctrl_sp = -1f;
			yrs = -1f;
			tm = "";
			p_gx = -1f;
			p_gy = -1f;
			p_gz = -1f;
			p_ori_azi = -1f;
			p_ori_pitch = -1f;
			p_ori_roll = -1f;
			p_gyro_x = -1f;
			p_gyro_y = -1f;
			p_gyro_z = -1f;
			df_turbo = -1f;
			df_oilpres = -1f;
			df_fuelpres = -1f;
			df_extemp = -1f;
			df_voltage = -1f;
			df_intaledeg = -1f;
			df_waterdeg = -1f;
			df_oildeg = -1f;
			df_rpm = -1f;
			overwrite(ci);
		}

		/// <summary>
		/// Moves val in place to the time unixtimems on a straight line between val and
		/// constLargerVal, which is only read. Only numeric sensor fields are blended; brake_flag,
		/// sd_sw, shift_pos, tm, deg, height and kind keep val's values.
		/// </summary>
		public static void intermidiate(CrCarInfo val, CrCarInfo constLargerVal, long unixtimems)
		{
			// The time fraction is computed in float. With val at 1000, constLargerVal at 2000 and
			// unixtimems at 1250, rate is 0.25, so a speed of 40 against 60 becomes 45. The rate
			// is not clamped, so a time outside the two samples extrapolates. Equal unixtimes
			// divide by zero in float and give NaN or an infinity. Fields still at -1 in either
			// sample are blended as if -1 were a reading.
			double rate = (float)(unixtimems - val.unixtime) / (float)(constLargerVal.unixtime - val.unixtime);
			// unixtime itself becomes about unixtimems. The long fields go through double and
			// ByteCodeHelper.d2l, which drops the fraction, so 100 + 3 * 0.25 = 100.75 becomes
			// 100.
			val.unixtime = ByteCodeHelper.d2l(val.unixtime + (constLargerVal.unixtime - val.unixtime) * rate);
			val.lonX128 = ByteCodeHelper.d2l(val.lonX128 + (constLargerVal.lonX128 - val.lonX128) * rate);
			val.latY128 = ByteCodeHelper.d2l(val.latY128 + (constLargerVal.latY128 - val.latY128) * rate);
			val.spdKmh = (float)(val.spdKmh + (constLargerVal.spdKmh - val.spdKmh) * rate);
			val.gx = (float)(val.gx + (constLargerVal.gx - val.gx) * rate);
			val.gy = (float)(val.gy + (constLargerVal.gy - val.gy) * rate);
			// spodo and fuel are doubles and are blended without the float cast the other fields
			// get.
			val.spodo += (constLargerVal.spodo - val.spodo) * rate;
			val.fuel += (constLargerVal.fuel - val.fuel) * rate;
			val.hv_accp = (float)(val.hv_accp + (constLargerVal.hv_accp - val.hv_accp) * rate);
			val.st_angle = (float)(val.st_angle + (constLargerVal.st_angle - val.st_angle) * rate);
			val.ctrl_sp = (float)(val.ctrl_sp + (constLargerVal.ctrl_sp - val.ctrl_sp) * rate);
			val.yrs = (float)(val.yrs + (constLargerVal.yrs - val.yrs) * rate);
			val.p_gx = (float)(val.p_gx + (constLargerVal.p_gx - val.p_gx) * rate);
			val.p_gy = (float)(val.p_gy + (constLargerVal.p_gy - val.p_gy) * rate);
			val.p_gz = (float)(val.p_gz + (constLargerVal.p_gz - val.p_gz) * rate);
			val.p_ori_azi = (float)(val.p_ori_azi + (constLargerVal.p_ori_azi - val.p_ori_azi) * rate);
			val.p_ori_pitch = (float)(val.p_ori_pitch + (constLargerVal.p_ori_pitch - val.p_ori_pitch) * rate);
			val.p_ori_roll = (float)(val.p_ori_roll + (constLargerVal.p_ori_roll - val.p_ori_roll) * rate);
			val.p_gyro_x = (float)(val.p_gyro_x + (constLargerVal.p_gyro_x - val.p_gyro_x) * rate);
			val.p_gyro_y = (float)(val.p_gyro_y + (constLargerVal.p_gyro_y - val.p_gyro_y) * rate);
			val.p_gyro_z = (float)(val.p_gyro_z + (constLargerVal.p_gyro_z - val.p_gyro_z) * rate);
			val.df_turbo = (float)(val.df_turbo + (constLargerVal.df_turbo - val.df_turbo) * rate);
			val.df_oilpres = (float)(val.df_oilpres + (constLargerVal.df_oilpres - val.df_oilpres) * rate);
			val.df_fuelpres = (float)(val.df_fuelpres + (constLargerVal.df_fuelpres - val.df_fuelpres) * rate);
			val.df_extemp = (float)(val.df_extemp + (constLargerVal.df_extemp - val.df_extemp) * rate);
			val.df_voltage = (float)(val.df_voltage + (constLargerVal.df_voltage - val.df_voltage) * rate);
			val.df_intaledeg = (float)(val.df_intaledeg + (constLargerVal.df_intaledeg - val.df_intaledeg) * rate);
			val.df_waterdeg = (float)(val.df_waterdeg + (constLargerVal.df_waterdeg - val.df_waterdeg) * rate);
			val.df_oildeg = (float)(val.df_oildeg + (constLargerVal.df_oildeg - val.df_oildeg) * rate);
			val.df_rpm = (float)(val.df_rpm + (constLargerVal.df_rpm - val.df_rpm) * rate);
		}

		/// <summary>
		/// Reads a short line: column 0 is ignored, and columns 1 to 5 are unixtime, lonX128,
		/// latY128, speed and deg. All other fields keep their defaults, and fewer than 6 columns
		/// returns null. A bad number stops filling at that column without an error, so a non-null
		/// result can still be partly -1. For example, "x,1000,200,300,45.5,90.9" gives unixtime
		/// 1000, speed 45.5 and deg 90, because d2i drops the fraction.
		/// </summary>
		public static CrCarInfo parseLineLap4Log(string line)
		{
			CrCarInfo crCarInfo = new CrCarInfo();
			string[] array = String.instancehelper_split(line, ",");
			if (array.Length < 6)
			{
				return null;
			}
			try
			{
				crCarInfo.unixtime = Long.parseLong(array[1]);
				crCarInfo.lonX128 = Long.parseLong(array[2]);
				crCarInfo.latY128 = Long.parseLong(array[3]);
				crCarInfo.spdKmh = (float)Double.parseDouble(array[4]);
				crCarInfo.deg = ByteCodeHelper.d2i(Double.parseDouble(array[5]));
			}
			catch (Exception)
			{
			}
			return crCarInfo;
		}

		public virtual long getLonX128()
		{
			return lonX128;
		}

		public virtual void setLonX128(long lonX128)
		{
			this.lonX128 = lonX128;
		}

		public virtual long getLatY128()
		{
			return latY128;
		}

		public virtual void setLatY128(long latY128)
		{
			this.latY128 = latY128;
		}

		public virtual float getSpdKmh()
		{
			return spdKmh;
		}

		public virtual void setSpdKmh(float spdKmh)
		{
			this.spdKmh = spdKmh;
		}

		public virtual float getHeight()
		{
			return height;
		}

		public virtual void setHeight(float height)
		{
			this.height = height;
		}

		public virtual float getGx()
		{
			return gx;
		}

		public virtual void setGx(float gx)
		{
			this.gx = gx;
		}

		public virtual float getGy()
		{
			return gy;
		}

		public virtual void setGy(float gy)
		{
			this.gy = gy;
		}

		public virtual int getDeg()
		{
			return deg;
		}

		public virtual void setDeg(int deg)
		{
			this.deg = deg;
		}

		/// <summary>
		/// Returns the -1 marker, which callers can compare against unixtime, lonX128 and latY128
		/// to detect an unset value.
		/// </summary>
		public virtual long getUNDEF()
		{
			return UNDEF;
		}

		public virtual long getUnixtime()
		{
			return unixtime;
		}

		public virtual void setUnixtime(long unixtime)
		{
			this.unixtime = unixtime;
		}

		public virtual float getDf_turbo()
		{
			return df_turbo;
		}

		public virtual void setDf_turbo(float df_turbo)
		{
			this.df_turbo = df_turbo;
		}

		public virtual float getDf_oilpres()
		{
			return df_oilpres;
		}

		public virtual void setDf_oilpres(float df_oilpres)
		{
			this.df_oilpres = df_oilpres;
		}

		public virtual float getDf_fuelpres()
		{
			return df_fuelpres;
		}

		public virtual void setDf_fuelpres(float df_fuelpres)
		{
			this.df_fuelpres = df_fuelpres;
		}

		public virtual float getDf_extemp()
		{
			return df_extemp;
		}

		public virtual void setDf_extemp(float df_extemp)
		{
			this.df_extemp = df_extemp;
		}

		public virtual float getDf_voltage()
		{
			return df_voltage;
		}

		public virtual void setDf_voltage(float df_voltage)
		{
			this.df_voltage = df_voltage;
		}

		public virtual float getDf_intaledeg()
		{
			return df_intaledeg;
		}

		public virtual void setDf_intaledeg(float df_intaledeg)
		{
			this.df_intaledeg = df_intaledeg;
		}

		public virtual float getDf_waterdeg()
		{
			return df_waterdeg;
		}

		public virtual void setDf_waterdeg(float df_waterdeg)
		{
			this.df_waterdeg = df_waterdeg;
		}

		public virtual float getDf_oildeg()
		{
			return df_oildeg;
		}

		public virtual void setDf_oildeg(float df_oildeg)
		{
			this.df_oildeg = df_oildeg;
		}

		public virtual float getDf_rpm()
		{
			return df_rpm;
		}

		public virtual void setDf_rpm(float df_rpm)
		{
			this.df_rpm = df_rpm;
		}

		/// <summary>
		/// Returns the stored array itself, so changes the caller makes to it show up in this
		/// instance.
		/// </summary>
		public virtual int[] getKind()
		{
			return kind;
		}

		public virtual void setKind(int[] kind)
		{
			this.kind = kind;
		}

		public virtual double getSpodo()
		{
			return spodo;
		}

		public virtual void setSpodo(double spodo)
		{
			this.spodo = spodo;
		}

		public virtual double getFuel()
		{
			return fuel;
		}

		public virtual void setFuel(double fuel)
		{
			this.fuel = fuel;
		}

		public virtual float getHv_accp()
		{
			return hv_accp;
		}

		public virtual void setHv_accp(float hv_accp)
		{
			this.hv_accp = hv_accp;
		}

		public virtual short getBrake_flag()
		{
			return brake_flag;
		}

		/// <summary>
		/// The byte is reinterpreted as signed before widening: 0 to 127 keep their value, 200
		/// becomes -56 and 255 becomes -1. This matches how overwrite(string) narrows the parsed
		/// number.
		/// </summary>
		public virtual void setBrake_flag(byte brake_flag)
		{
			int num = (sbyte)brake_flag;
			this.brake_flag = (short)num;
		}

		public virtual string getShift_pos()
		{
			return shift_pos;
		}

		public virtual void setShift_pos(string shift_pos)
		{
			this.shift_pos = shift_pos;
		}

		public virtual short getSd_sw()
		{
			return sd_sw;
		}

		/// <summary>
		/// Uses the same signed narrowing as setBrake_flag, so 255 is stored as -1.
		/// </summary>
		public virtual void setSd_sw(byte sd_sw)
		{
			int num = (sbyte)sd_sw;
			this.sd_sw = (short)num;
		}

		public virtual float getSt_angle()
		{
			return st_angle;
		}

		public virtual void setSt_angle(float st_angle)
		{
			this.st_angle = st_angle;
		}

		public virtual float getCtrl_sp()
		{
			return ctrl_sp;
		}

		public virtual void setCtrl_sp(float ctrl_sp)
		{
			this.ctrl_sp = ctrl_sp;
		}

		public virtual string getTm()
		{
			return tm;
		}

		public virtual void setTm(string tm)
		{
			this.tm = tm;
		}

		public virtual float getYrs()
		{
			return yrs;
		}

		public virtual void setYrs(float yrs)
		{
			this.yrs = yrs;
		}

		public virtual float getP_gx()
		{
			return p_gx;
		}

		public virtual void setP_gx(float p_gx)
		{
			this.p_gx = p_gx;
		}

		public virtual float getP_gy()
		{
			return p_gy;
		}

		public virtual void setP_gy(float p_gy)
		{
			this.p_gy = p_gy;
		}

		public virtual float getP_gz()
		{
			return p_gz;
		}

		public virtual void setP_gz(float p_gz)
		{
			this.p_gz = p_gz;
		}

		public virtual float getP_ori_azi()
		{
			return p_ori_azi;
		}

		public virtual void setP_ori_azi(float p_ori_azi)
		{
			this.p_ori_azi = p_ori_azi;
		}

		public virtual float getP_ori_pitch()
		{
			return p_ori_pitch;
		}

		public virtual void setP_ori_pitch(float p_ori_pitch)
		{
			this.p_ori_pitch = p_ori_pitch;
		}

		public virtual float getP_ori_roll()
		{
			return p_ori_roll;
		}

		public virtual void setP_ori_roll(float p_ori_roll)
		{
			this.p_ori_roll = p_ori_roll;
		}

		public virtual float getP_gyro_x()
		{
			return p_gyro_x;
		}

		public virtual void setP_gyro_x(float p_gyro_x)
		{
			this.p_gyro_x = p_gyro_x;
		}

		public virtual float getP_gyro_y()
		{
			return p_gyro_y;
		}

		public virtual void setP_gyro_y(float p_gyro_y)
		{
			this.p_gyro_y = p_gyro_y;
		}

		public virtual float getP_gyro_z()
		{
			return p_gyro_z;
		}

		public virtual void setP_gyro_z(float p_gyro_z)
		{
			this.p_gyro_z = p_gyro_z;
		}
	}
}
