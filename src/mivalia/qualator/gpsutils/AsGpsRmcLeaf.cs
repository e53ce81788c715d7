/*
 * Represents one GPS fix, read either from an NMEA RMC sentence or from a fixed 28-byte record. It
 * holds position in 1/128 arcsecond units, speed in km/h × 10, heading, time as hhmmss × 10, a
 * date and epoch milliseconds. The text constructor parses fields of the split sentence, adds nine
 * hours with a possible day carry, and derives milliseconds through a Calendar. Records are read
 * by index from AsGpsComposit's shared random access file, or from its shared byte array when that
 * file is null. The write methods emit the same layout, either the 16-byte prefix or all 28 bytes,
 * and static helpers convert between time forms and interpolate between two fixes.
 */
using System.Runtime.CompilerServices;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.util;
namespace jp.mivalia.qualator.gpsutils
{
	public class AsGpsRmcLeaf : jp.mivalia.qualator.gpsutils.AsGpsCommonLeaf
	{
		/// <summary>
		/// Epoch milliseconds, built by gps_convYYMMDDlong from the shifted date and time.
		/// </summary>
		public long mMillis;

		/// <summary>
		/// Degrees × 460800 (3600 × 128), so one unit is 1/128 arcsecond, rounded to nearest on
		/// parse.
		/// </summary>
		public int m_LonX128;

		public int m_LatY128;

		/// <summary>
		/// Time of day as hhmmss × 10 with tenths of a second, after the nine-hour shift;
		/// 12:34:56.7 is 1234567.
		/// </summary>
		public int m_timex10;

		/// <summary>
		/// Holds ddmmyy straight from the sentence, and yymmdd once gps_convYYMMDDlong has run.
		/// </summary>
		public long m_date;

		/// <summary>
		/// Record index the fields were last loaded from; -1 means none, which lets
		/// loadFromRandomAccessFile skip rereading the same record.
		/// </summary>
		private int m_index;

		public short m_SpdKmhx10;

		public short m_DirectionDeg;

		/// <summary>
		/// 1 when the nine-hour shift passed midnight, so the date must move forward one day.
		/// </summary>
		public int m_dayShift;

		/// <summary>
		/// No constructor or load method sets these from data; they are only copied and
		/// interpolated.
		/// </summary>
		public float mGx;

		public float mGy;

		/// <summary>
		/// Record length in bytes: time, lon and lat (4 each), speed and heading (2 each), date (4)
		/// and millis (8).
		/// </summary>
		private static int PRV_MIVALIA_SIZE = 28;

		public AsGpsRmcLeaf(string nmeaMsg)
		{
			m_index = -1;
			mMillis = 0L;
			m_LonX128 = 0;
			m_LatY128 = 0;
			m_SpdKmhx10 = 0;
			m_DirectionDeg = 0;
			m_date = 0L;
			m_timex10 = 0;
			m_dayShift = 0;
			mGx = 0.0f;
			mGy = 0.0f;
			// Any parse failure is swallowed; fields assigned before the failure keep their values
			// and the rest stay zero.
			try
			{
				split(nmeaMsg);
				if (isParityOk(nmeaMsg))
				{
					// Field 5 is longitude and field 3 latitude, both as ddmm.mmmm text.
					m_LonX128 = ByteCodeHelper.d2i(0.5 + 460800.0 * convGpsTxtToKmlDeg((string)m_GpsSplit.get(5)));
					m_LatY128 = ByteCodeHelper.d2i(0.5 + 460800.0 * convGpsTxtToKmlDeg((string)m_GpsSplit.get(3)));
					// Field 7 is knots; × 1.852 gives km/h and × 10 keeps one decimal, truncated.
					m_SpdKmhx10 = (short)ByteCodeHelper.d2i(Double.parseDouble((string)m_GpsSplit.get(7)) * 1.852 * 10.0);
					m_DirectionDeg = (short)ByteCodeHelper.d2i(Double.parseDouble((string)m_GpsSplit.get(8)));
					m_date = Integer.parseInt((string)m_GpsSplit.get(9));
					// Field 1 is hhmmss.ss; × 10 keeps tenths, and adding 900000 adds 09:00:00.0
					// in this form.
					double timex10 = Double.parseDouble((string)m_GpsSplit.get(1)) * 10.0;
					// Past 24:00:00.0 the shift wraps: 153012.5 gives 1530125, and 1530125 −
					// 1500000 = 30125, which is 00:30:12.5 with a day carry. Exactly 2400000 is
					// not wrapped.
					if (timex10 + 900000.0 > 2400000.0)
					{
						timex10 += -1500000.0;
						m_dayShift = 1;
					}
					else
					{
						timex10 += 900000.0;
						m_dayShift = 0;
					}
					m_timex10 = ByteCodeHelper.d2i(timex10);
					// Needs m_timex10 and m_dayShift set first, since it reads both.
					gps_convYYMMDDlong();
					// Adds the part below a tenth that the int truncation dropped: 1234567.8
					// leaves 0.8 tenths, so 80 ms.
					mMillis = ByteCodeHelper.d2l(mMillis + (timex10 - m_timex10) * 100.0);
				}
			}
			catch (System.Exception)
			{
			}
		}

		public virtual int getLatitude128()
		{
			return m_LatY128;
		}

		public virtual int getLongtitude128()
		{
			return m_LonX128;
		}

		public virtual float getSpdKmh()
		{
			return getSpdKmhX10() / 10f;
		}

		public virtual long getGpsMillis()
		{
			return mMillis;
		}

		public virtual int getIndex()
		{
			return m_index;
		}

		public virtual int getTimeX10()
		{
			return m_timex10;
		}

		/// <summary>
		/// Builds a fix at time hhmmss_ms (hhmmss.s form) by linear interpolation between a and b,
		/// in either order. Returns null if the time lies outside them or their millis do not
		/// increase. Direction, date and index come from the earlier fix unchanged.
		/// </summary>
		public static AsGpsRmcLeaf getIntermidiate(double hhmmss_ms, AsGpsRmcLeaf a, AsGpsRmcLeaf b)
		{
			AsGpsRmcLeaf earlier = a;
			AsGpsRmcLeaf later = b;
			if (a.getTimeX10() > b.getTimeX10())
			{
				earlier = b;
				later = a;
			}
			// Dividing timex10 by 10 gives hhmmss.s, so both sides compare in the same form.
			if (earlier.getTimeX10() / 10.0 > hhmmss_ms)
			{
				return null;
			}
			if (later.getTimeX10() / 10.0 < hhmmss_ms)
			{
				return null;
			}
			double startSec = convTimex10ToAbsSec(earlier.getTimeX10());
			double targetSec = convHHMMSS_msToAbsSec(hhmmss_ms);
			double offsetSec = targetSec - startSec;
			// The span comes from epoch millis while the offset comes from time of day; both are
			// in seconds.
			double spanSec = (later.getGpsMillis() - earlier.getGpsMillis()) / 1000.0;
			if (spanSec <= 0.0)
			{
				return null;
			}
			// Example: earlier at 120000.0 and later 1000 ms after it, target 120000.4, gives
			// offset 0.4 and ratio 0.4. Longitude 1000 → 1100 then gives 1040.
			double ratio = offsetSec / spanSec;
			long dLon = later.m_LonX128 - earlier.m_LonX128;
			long dLat = later.m_LatY128 - earlier.m_LatY128;
			AsGpsRmcLeaf result = new AsGpsRmcLeaf(earlier);
			result.m_LonX128 = (int)(result.m_LonX128 + ByteCodeHelper.d2l(ratio * dLon));
			result.m_LatY128 = (int)(result.m_LatY128 + ByteCodeHelper.d2l(ratio * dLat));
			// Added in seconds of the day and turned back into hhmmss x 10, so that the offset
			// carries into minutes and hours.
			result.m_timex10 = ByteCodeHelper.d2i(convAbsSecToHHMMSS_ms(startSec + ByteCodeHelper.d2i(offsetSec * 10.0) / 10.0) * 10.0 + 0.5);
			result.m_SpdKmhx10 = (short)ByteCodeHelper.d2i(result.m_SpdKmhx10 + (later.m_SpdKmhx10 - earlier.m_SpdKmhx10) * ratio);
			result.mGx = (float)(result.mGx + (later.mGx - earlier.mGx) * ratio);
			result.mGy = (float)(result.mGy + (later.mGy - earlier.mGy) * ratio);
			// Millis move by the untruncated offset, while the time field was cut to a tenth.
			result.mMillis = ByteCodeHelper.d2l(result.mMillis + 1000.0 * offsetSec);
			return result;
		}

		public virtual int getLonX128()
		{
			return m_LonX128;
		}

		public virtual int getLatY128()
		{
			return m_LatY128;
		}

		/// <summary>
		/// Splits hhmmss.s into seconds of day: 123456.7 gives 12 h, 34 min, 56.7 s, so 45296.7.
		/// </summary>
		public static double convHHMMSS_msToAbsSec(double hhmmss_ms)
		{
			int hours = ByteCodeHelper.d2i(hhmmss_ms) / 10000;
			int minutes = ByteCodeHelper.d2i(hhmmss_ms - hours * 10000) / 100;
			double seconds = hhmmss_ms - hours * 10000 - minutes * 100;
			return hours * 3600.0 + minutes * 60.0 + seconds;
		}

		/// <summary>
		/// The same split on the × 10 form: 1234567 gives 12 h, 34 min and 567 / 10 = 56.7 s.
		/// </summary>
		public static double convTimex10ToAbsSec(int timex10)
		{
			int hours = timex10 / 100000;
			int minutes = (timex10 - hours * 100000) / 1000;
			double seconds = (timex10 - hours * 100000 - minutes * 1000) / 10.0;
			return hours * 3600.0 + minutes * 60.0 + seconds;
		}

		/// <summary>
		/// Writes the first 16 bytes of a record from the fields, without date and millis. The mask
		/// keeps 22 bits, enough for 2400000.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual void ToDp3BinaryByMemberVals(DataOutputStream bw)
		{
			int time = m_timex10 & 0x3FFFFF;
			int lon = m_LonX128;
			int lat = m_LatY128;
			int speed = m_SpdKmhx10;
			int direction = m_DirectionDeg;
			build4(bw, time);
			build4(bw, lon);
			build4(bw, lat);
			build2(bw, (short)speed);
			build2(bw, (short)direction);
		}

		/// <summary>
		/// Loads record index from AsGpsComposit.mRAF by seeking to index × 28. The lock is on this
		/// instance, while the file position is shared.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual void loadFromRandomAccessFile(int index)
		{
			if (m_index == index)
			{
				return;
			}
			int timex10 = 0;
			int lonX = 0;
			int latY = 0;
			int speed = 0;
			int direction = 0;
			long date = 0L;
			long millis = 0L;
			try
			{
				AsGpsComposit.mRAF.seek((long)(index * PRV_MIVALIA_SIZE));
				timex10 = load4Raf();
				lonX = load4Raf();
				latY = load4Raf();
				speed = load2Raf();
				direction = load2Raf();
				date = load4Raf();
				millis = load8Raf();
				// Recorded only after a whole read, so a failed read is tried again next time.
				m_index = index;
			}
			catch (IOException ex)
			{
				ex.printStackTrace();
			}
			m_timex10 = timex10;
			m_LonX128 = lonX;
			m_LatY128 = latY;
			m_SpdKmhx10 = (short)speed;
			m_DirectionDeg = (short)direction;
			m_date = date;
			mMillis = millis;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual void loadFromStaticBytes(int index)
		{
			if (AsGpsComposit.mRAF != null)
			{
				loadFromRandomAccessFile(index);
				return;
			}
			m_index = index;
			int offset = 0;
			int timex = load4(index * PRV_MIVALIA_SIZE + offset);
			offset += 4;
			int lonX = load4(index * PRV_MIVALIA_SIZE + offset);
			offset += 4;
			int latY = load4(index * PRV_MIVALIA_SIZE + offset);
			offset += 4;
			int spdKmhX = load2(index * PRV_MIVALIA_SIZE + offset);
			offset += 2;
			int directionDeg = load2(index * PRV_MIVALIA_SIZE + offset);
			offset += 2;
			long date = load4(index * PRV_MIVALIA_SIZE + offset);
			offset += 4;
			long millis = load8(index * PRV_MIVALIA_SIZE + offset);
			m_timex10 = timex;
			m_LonX128 = lonX;
			m_LatY128 = latY;
			m_SpdKmhx10 = (short)spdKmhX;
			m_DirectionDeg = (short)directionDeg;
			m_date = date;
			mMillis = millis;
		}

		private int load4Raf()
		{
			return AsGpsComposit.mRAF.readInt();
		}

		private short load2Raf()
		{
			return AsGpsComposit.mRAF.readShort();
		}

		private long load8Raf()
		{
			return AsGpsComposit.mRAF.readLong();
		}

		/// <summary>
		/// Joins four bytes most significant first as two-digit hex text and parses it base 16, the
		/// same big-endian order readInt uses.
		/// </summary>
		private int load4(int offset)
		{
			return Integer.parseInt(String.format("%02x%02x%02x%02x", new object[] { Byte.valueOf(AsGpsComposit.m_bytes[offset + 0]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 1]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 2]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 3]) }), 16);
		}

		private short load2(int offset)
		{
			return Short.parseShort(String.format("%02x%02x", new object[] { Byte.valueOf(AsGpsComposit.m_bytes[offset + 0]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 1]) }), 16);
		}

		private long load8(int offset)
		{
			return Long.parseLong(String.format("%02x%02x%02x%02x%02x%02x%02x%02x", new object[] { Byte.valueOf(AsGpsComposit.m_bytes[offset + 0]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 1]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 2]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 3]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 4]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 5]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 6]), Byte.valueOf(AsGpsComposit.m_bytes[offset + 7]) }), 16);
		}

		/// <summary>
		/// ddmm.mmmm to decimal degrees: 3530.0 gives 35 degrees plus 30 / 60, so 35.5.
		/// </summary>
		private double convGpsTxtToKmlDeg(string text)
		{
			double value = Double.parseDouble(text);
			long degrees = ByteCodeHelper.d2l(value / 100.0);
			double minutes = value - degrees * 100.0;
			minutes /= 60.0;
			return degrees + minutes;
		}

		/// <summary>
		/// Reorders m_date from ddmmyy to yymmdd and applies the day carry, rolling the month and
		/// year as needed. It treats years divisible by 4 as leap for February, then sets mMillis
		/// from date and m_timex10. Example: 310324 with a carry gives day 32 &gt; 31, so 240401.
		/// </summary>
		internal virtual void gps_convYYMMDDlong()
		{
			sbyte[] daysOfMonth = new sbyte[12]
			{
				31,
				28,
				31,
				30,
				31,
				30,
				31,
				31,
				30,
				31,
				30,
				31
			};
			long day = m_date / 10000;
			long month = (m_date - day * 10000) / 100;
			long year = m_date - day * 10000 - month * 100;
			// The upper bound check keeps the month lookup inside the table.
			if (m_dayShift == 1 && month <= daysOfMonth.Length)
			{
				day++;
				int daysInMonth = daysOfMonth[(int)month - 1];
				if (year % 4 == 0 && month == 2)
				{
					daysInMonth++;
				}
				if (daysInMonth < day)
				{
					month++;
					day = 1L;
					if (month > 12)
					{
						month = 1L;
						year++;
					}
				}
			}
			m_date = year * 10000 + month * 100 + day;
			// The default-zone Calendar starts at the current instant, so the millisecond field
			// must be set explicitly below.
			Calendar calendar = Calendar.getInstance();
			if (year < 2000)
			{
				year += 2000;
			}
			int hour = m_timex10 / 100000;
			int minute = m_timex10 - hour * 10000 * 10;
			minute /= 1000;
			int second = m_timex10 - hour * 10000 * 10 - minute * 100 * 10;
			second /= 10;
			// The last digit of m_timex10 is tenths, so × 100 gives milliseconds.
			int millis = m_timex10 - 10 * (m_timex10 / 10);
			millis *= 100;
			calendar.set((int)year, (int)month - 1, (int)day, hour, minute, second);
			calendar.set(Calendar.MILLISECOND, millis);
			mMillis = calendar.getTimeInMillis();
		}

		public virtual short getSpdKmhX10()
		{
			return m_SpdKmhx10;
		}

		/// <summary>
		/// Copies every field, including the index and the inherited m_SystemTime.
		/// </summary>
		public AsGpsRmcLeaf(AsGpsRmcLeaf rmc)
		{
			m_index = -1;
			mMillis = 0L;
			m_LonX128 = 0;
			m_LatY128 = 0;
			m_SpdKmhx10 = 0;
			m_DirectionDeg = 0;
			m_date = 0L;
			m_timex10 = 0;
			m_dayShift = 0;
			mGx = 0.0f;
			mGy = 0.0f;
			m_date = rmc.m_date;
			m_dayShift = rmc.m_dayShift;
			m_DirectionDeg = rmc.m_DirectionDeg;
			m_index = rmc.m_index;
			m_LatY128 = rmc.m_LatY128;
			m_LonX128 = rmc.m_LonX128;
			m_SpdKmhx10 = rmc.m_SpdKmhx10;
			m_SystemTime = rmc.m_SystemTime;
			m_timex10 = rmc.m_timex10;
			mMillis = rmc.mMillis;
			mGx = rmc.mGx;
			mGy = rmc.mGy;
		}

		/// <summary>
		/// Loads record index through whichever source AsGpsComposit has open.
		/// </summary>
		public AsGpsRmcLeaf(int index)
		{
			m_index = -1;
			mMillis = 0L;
			m_LonX128 = 0;
			m_LatY128 = 0;
			m_SpdKmhx10 = 0;
			m_DirectionDeg = 0;
			m_date = 0L;
			m_timex10 = 0;
			m_dayShift = 0;
			mGx = 0.0f;
			mGy = 0.0f;
			if (AsGpsComposit.mRAF != null)
			{
				loadFromRandomAccessFile(index);
			}
			else
			{
				loadFromStaticBytes(index);
			}
		}

		/// <summary>
		/// Comma-separated time × 10, millis, lon, lat and speed × 10.
		/// </summary>
		public override string toString()
		{
			return String.format("%d,%d,%d,%d,%d", new object[] { Integer.valueOf(m_timex10), Long.valueOf(mMillis), Integer.valueOf(m_LonX128), Integer.valueOf(m_LatY128), Short.valueOf(m_SpdKmhx10) });
		}

		/// <summary>
		/// Copies the raw 16-byte prefix of record m_index from the shared source rather than from
		/// the fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public override void ToDp3Binary(DataOutputStream bw)
		{
			try
			{
				if (AsGpsComposit.mRAF == null)
				{
					bw.write(AsGpsComposit.m_bytes, m_index * PRV_MIVALIA_SIZE, 16);
				}
				else
				{
					AsGpsComposit.mRAF.seek((long)(m_index * PRV_MIVALIA_SIZE));
					for (int i = 0; i < 16; i++)
					{
						bw.write(AsGpsComposit.mRAF.readByte());
					}
				}
			}
			catch (IOException ex)
			{
				ex.printStackTrace();
			}
		}

		/// <summary>
		/// Writes the full 28-byte record in the layout both load methods read.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual void ToDp3BinaryAppendDate(DataOutputStream bw)
		{
			int time = m_timex10 & 0x3FFFFF;
			int lon = m_LonX128;
			int lat = m_LatY128;
			int speed = m_SpdKmhx10;
			int direction = m_DirectionDeg;
			build4(bw, time);
			build4(bw, lon);
			build4(bw, lat);
			build2(bw, (short)speed);
			build2(bw, (short)direction);
			int date = (int)m_date;
			build4(bw, date);
			build8(bw, mMillis);
		}

		public virtual short getDirectionDeg()
		{
			return m_DirectionDeg;
		}

		public virtual long getDate()
		{
			return m_date;
		}

		/// <summary>
		/// Formats the fix as an NMEA RMC sentence with '$' and the GpsMessageManager checksum.
		/// Time and date come from mMillis read in UTC, not from m_timex10. Hemispheres are always
		/// N and E.
		/// </summary>
		public static string toAsRmcString(AsGpsRmcLeaf rmc)
		{
			long lon = rmc.m_LonX128;
			long lat = rmc.m_LatY128;
			long speed = rmc.m_SpdKmhx10;
			double lonDeg = lon / 460800.0;
			// 7680 is 128 × 60, so this gives total minutes minus whole degrees. 35.5° is stored
			// as 16358400, giving 2130 − 2100 = 30 minutes.
			double lonMin = lon / 7680.0 - 60.0 * ByteCodeHelper.d2l(lonDeg);
			double latDeg = lat / 460800.0;
			double latMin = lat / 7680.0 - 60.0 * ByteCodeHelper.d2l(latDeg);
			Calendar calendar = Calendar.getInstance(TimeZone.getTimeZone("UTC"));
			calendar.setTimeInMillis(rmc.mMillis);
			string text = "RMC,";
			text = new StringBuilder().append(text).append(String.format("%02d%02d%02d.%d,A,", new object[] { Integer.valueOf(calendar.get(Calendar.HOUR_OF_DAY)), Integer.valueOf(calendar.get(Calendar.MINUTE)), Integer.valueOf(calendar.get(Calendar.SECOND)), Integer.valueOf(calendar.get(Calendar.MILLISECOND) / 100) })).ToString();
			// Width 13 with 10 decimals pads minutes to two digits, so 35° 5.5' prints as
			// 3505.5000000000.
			text = new StringBuilder().append(text).append(String.format("%d%013.10f,N,", new object[] { Long.valueOf(ByteCodeHelper.d2l(latDeg)), Double.valueOf(latMin) })).ToString();
			text = new StringBuilder().append(text).append(String.format("%d%013.10f,E,", new object[] { Long.valueOf(ByteCodeHelper.d2l(lonDeg)), Double.valueOf(lonMin) })).ToString();
			// 0.539956803 is 1 / 1.852, turning km/h back into knots.
			text = new StringBuilder().append(text).append(String.format("%.1f,%d,", new object[] { Double.valueOf(0.539956803 * speed / 10.0), Short.valueOf(rmc.m_DirectionDeg) })).ToString();
			text = new StringBuilder().append(text).append(String.format("%02d%02d%02d,,,A", new object[] { Integer.valueOf(calendar.get(Calendar.DAY_OF_MONTH)), Integer.valueOf(calendar.get(Calendar.MONTH) + 1), Integer.valueOf(calendar.get(Calendar.YEAR) - 2000) })).ToString();
			return new StringBuilder().append("$").append(text).append("*").append(GpsMessageManager.GetCheckSum(text)).ToString();
		}

		/// <summary>
		/// Inverse of convHHMMSS_msToAbsSec: 45296.7 gives 12 h, 34 min and 56.7 s, so 123456.7.
		/// </summary>
		public static double convAbsSecToHHMMSS_ms(double abssec)
		{
			int hours = ByteCodeHelper.d2i(abssec / 3600.0);
			int minutes = ByteCodeHelper.d2i(abssec - 3600 * hours) / 60;
			double seconds = abssec - 3600 * hours - 60 * minutes;
			return hours * 10000 + minutes * 100 + seconds;
		}
	}
}
