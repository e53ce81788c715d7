/*
 * Reads a binary track log from an InputStream and turns its 16-byte records into text.
 * parseHeader reads a 12-byte identifier string, a data start offset and a table of dates with
 * byte addresses, then leaves the stream at the first record. readPoint returns each record as
 * comma-separated numbers, and readPointAsRmc returns it as an NMEA RMC sentence. All readers
 * share one forward-only stream and the m_current_pos byte counter, which seek uses to skip ahead
 * and DateOffsetMgr uses to find a record's date. I/O failures go into m_stat and m_error_msg
 * rather than being thrown, so calls must run constructor, parseHeader, then record reads.
 */
namespace jp.mivalia
{
	#region Dp3BinParser
	
	public class Dp3BinParser : java.lang.Object
	{
		
		#region Methods
		
		/// <summary>
		/// Drops the stream reference only after a successful close; on IOException the error is
		/// recorded and mIs stays set.
		/// </summary>
		public virtual void close()
		{
			if (mIs == null)
			{
				return;
			}
			try
			{
				mIs.close();
				mIs = null;
			}
			catch (global::java.io.IOException ex)
			{
				catchIOException(ex);
			}
		}
		
		protected internal virtual void init()
		{
			// Resets the position bookkeeping to the start of the stream and clears any recorded
			// error.
			m_eof_address = 0L;
			m_current_pos = 0L;
			m_data_origin = 0L;
			m_stat = ST_NO_OP;
			m_error_msg = "";
		}
		
		private void catchIOException(java.io.IOException ex)
		{
			m_error_msg = ex.toString();
			m_stat = ST_ERROR_IOEXCEPTION;
		}
		
		/// <summary>
		/// Only moves forward by skipping bytes, since the stream cannot rewind; a target behind
		/// m_current_pos returns false without moving.
		/// </summary>
		public virtual bool seek(long pos)
		{
			if (pos < m_current_pos)
			{
				return false;
			}
			return skip(pos - m_current_pos);
		}
		
		/// <summary>
		/// Little-endian: bytes 01 02 03 04 give 0x04030201. Returns -1 on a missing stream, an
		/// IOException or end of data, and m_current_pos advances only on success.
		/// </summary>
		public virtual long read4AsIntel()
		{
			if (mIs == null)
			{
				return -1L;
			}
			int b0, b1, b2, b3;
			try
			{
				b0 = mIs.read();
				b1 = mIs.read();
				b2 = mIs.read();
				b3 = mIs.read();
			}
			catch (global::java.io.IOException ex)
			{
				catchIOException(ex);
				return -1L;
			}
			if (b3 == -1)
			{
				return -1L;
			}
			m_current_pos += 4L;
			return (long)((b3 << 24) + (b2 << 16) + (b1 << 8) + b0);
		}
		
		/// <summary>
		/// Big-endian twin of read4AsIntel: bytes 01 02 03 04 give 0x01020304, with the same -1
		/// results.
		/// </summary>
		public virtual long read4AsMotorola()
		{
			if (mIs == null)
			{
				return -1L;
			}
			int b0, b1, b2, b3;
			try
			{
				b0 = mIs.read();
				b1 = mIs.read();
				b2 = mIs.read();
				b3 = mIs.read();
			}
			catch (global::java.io.IOException ex)
			{
				catchIOException(ex);
				return -1L;
			}
			if (b3 == -1)
			{
				return -1L;
			}
			m_current_pos += 4L;
			return (long)((b0 << 24) + (b1 << 16) + (b2 << 8) + b3);
		}
		
		public Dp3BinParser(global::java.io.InputStream @is)
		{
			this.mIs = null;
			this.m_stat = ST_NO_OP;
			this.m_error_msg = "";
			this.mMacAddress = "";
			this.mBuffer = null;
			this.isDpr = false;
			this.m_eof_address = 0;
			this.m_current_pos = 0;
			this.m_data_origin = 0;
			this.mDateMgr = null;
			// mIs is null here, so close returns at once; init then clears the counters before the
			// stream is attached.
			close();
			init();
			this.mIs = @is;
		}
		
		public Dp3BinParser(global::java.io.InputStream @is, bool isDpr)
		{
			this.mIs = null;
			this.m_stat = ST_NO_OP;
			this.m_error_msg = "";
			this.mMacAddress = "";
			this.mBuffer = null;
			this.isDpr = false;
			this.m_eof_address = 0;
			this.m_current_pos = 0;
			this.m_data_origin = 0;
			this.mDateMgr = null;
			close();
			init();
			this.mIs = @is;
			// When true, parseHeader treats the stream as headerless record data.
			this.isDpr = isDpr;
		}
		
		public virtual bool parseHeader()
		{
			if (isDpr)
			{
				// Headerless data has no identifier or date table, so a fixed identifier is used
				// and every record gets today's date at address 0.
				mMacAddress = "ffffffffffff";
				m_data_origin = 0L;
				seek(m_data_origin);
				mDateMgr = new Dp3BinParser.DateOffsetMgr(this);
				global::java.util.Calendar instance = global::java.util.Calendar.getInstance();
				// MONTH counts from 0; the date is packed as yyyymmdd.
				int today = instance.get(global::java.util.Calendar.YEAR) * 10000 + (instance.get(global::java.util.Calendar.MONTH) + 1) * 100 + instance.get(global::java.util.Calendar.DAY_OF_MONTH);
				mDateMgr.appendDateOffset(today, 0);
				return true;
			}
			else
			{
				// Layout: identifier at byte 32, data origin and end address at 128 and 132, then
				// 15 date/address pairs up to byte 256.
				seek(32L);
				byte[] array = new byte[13];
				try
				{
					mIs.read(array, 0, 12);
					array[12] = 0;
					m_current_pos += 12L;
					mMacAddress = java.lang.String.newhelper(array, 0, 12);
				}
				catch (global::java.io.IOException ex)
				{
					catchIOException(ex);
				}
				seek(128L);
				m_data_origin = this.read4AsIntel();
				// A zero origin falls back to 256, the first byte after the date table.
				if (m_data_origin == 0L)
				{
					m_data_origin = 256L;
				}
				m_eof_address = this.read4AsIntel();
				mDateMgr = new Dp3BinParser.DateOffsetMgr(this);
				for (int i = 0; i < 15; i++)
				{
					int yyyymmdd = (int)this.read4AsIntel();
					int adr = (int)this.read4AsIntel();
					// Only dates strictly between 19700102 and 29700102 enter the table, which
					// filters out blank or garbage slots.
					if (yyyymmdd > 19700102 && yyyymmdd < 29700102)
					{
						mDateMgr.appendDateOffset(yyyymmdd, adr);
					}
				}
				// Forward-only seek: this lands on the records only if the origin is at or past
				// the 256 bytes already consumed.
				seek(m_data_origin);
				return true;
			}
		}
		
		public virtual string getMacAddressString()
		{
			return mMacAddress;
		}
		
		/// <summary>
		/// Reads one 16-byte big-endian record (time, lon, lat as 4 bytes each; speed, course as 2)
		/// and returns "time,lon,lat,speed,course".
		/// </summary>
		public virtual string readPoint()
		{
			long time = this.read4AsMotorola();
			long lon = this.read4AsMotorola();
			long lat = this.read4AsMotorola();
			long speed = this.read2AsMotorola();
			long course = this.read2AsMotorola();
			// A valid 2-byte value is 0 to 65535, so -1 means the data ran out and "" signals the
			// end to the caller.
			if (course == -1)
			{
				return "";
			}
			return java.lang.String.format("%d,%d,%d,%d,%d", new object[]
			{
				java.lang.Long.valueOf(time),
				java.lang.Long.valueOf(lon),
				java.lang.Long.valueOf(lat),
				java.lang.Long.valueOf(speed),
				java.lang.Long.valueOf(course)
			});
		}
		
		/// <summary>
		/// Needs parseHeader first, since the date comes from mDateMgr looked up by the position
		/// just after this record.
		/// </summary>
		public virtual string readPointAsRmc()
		{
			long time = this.read4AsMotorola();
			// Keeps the low 30 bits of the time word.
			time &= 1073741823L;
			long lon = this.read4AsMotorola();
			long lat = this.read4AsMotorola();
			long speed = this.read2AsMotorola();
			long course = this.read2AsMotorola();
			if (course == -1)
			{
				return "";
			}
			// 460800 is 60 × 7680, so lon / 7680 counts minutes; for lat 16243200, degrees are 35
			// and minutes 2115 − 2100 = 15.
			double lonDeg = lon / 460800.0;
			double lonMin = lon / 7680.0 - 60.0 * (long)lonDeg;
			double latDeg = lat / 460800.0;
			double latMin = lat / 7680.0 - 60.0 * (long)latDeg;
			int yyyymmdd = mDateMgr.getYYYYMMDD((int)m_current_pos);
			int year = yyyymmdd / 10000;
			int month = (yyyymmdd - 10000 * year) / 100;
			int day = yyyymmdd - 10000 * year - 100 * month;
			// Time is packed as hhmmss plus tenths: 1234567 gives hour 12, minute 34, second 56,
			// millis 700.
			int hour = (int)(time / 10L / 10000L);
			int minute = (int)((time - 100000 * hour) / 10L / 100L);
			int second = (int)((time - 100000 * hour - 1000 * minute) / 10L);
			int millis = 100 * (int)(time - 100000 * hour - 1000 * minute - 10 * second);
			global::java.util.Calendar instance = global::java.util.Calendar.getInstance();
			// With no known date (0) the calendar keeps today's date and only the time is
			// replaced.
			if (yyyymmdd != 0)
			{
				instance.set(global::java.util.Calendar.YEAR, year);
				instance.set(global::java.util.Calendar.MONTH, month - 1);
				instance.set(global::java.util.Calendar.DAY_OF_MONTH, day);
			}
			instance.set(global::java.util.Calendar.HOUR_OF_DAY, hour);
			instance.set(global::java.util.Calendar.MINUTE, minute);
			instance.set(global::java.util.Calendar.SECOND, second);
			instance.set(global::java.util.Calendar.MILLISECOND, millis);
			// Shifting back nine hours through Calendar lets the day, month and year roll back
			// too, so the date fields below are read after the shift.
			instance.add(global::java.util.Calendar.HOUR_OF_DAY, -9);
			string text = "RMC,";
			text += java.lang.String.format("%02d%02d%02d.%d,A,", new object[]
			{
				java.lang.Integer.valueOf(instance.get(global::java.util.Calendar.HOUR_OF_DAY)),
				java.lang.Integer.valueOf(instance.get(global::java.util.Calendar.MINUTE)),
				java.lang.Integer.valueOf(instance.get(global::java.util.Calendar.SECOND)),
				java.lang.Integer.valueOf(instance.get(global::java.util.Calendar.MILLISECOND) / 100)
			});
			// Degrees followed by minutes padded to 13 characters, e.g. "3515.0000000000,N,".
			text += java.lang.String.format("%d%013.10f,N,", new object[]
			{
				java.lang.Long.valueOf((long)latDeg),
				java.lang.Double.valueOf(latMin)
			});
			text += java.lang.String.format("%d%013.10f,E,", new object[]
			{
				java.lang.Long.valueOf((long)lonDeg),
				java.lang.Double.valueOf(lonMin)
			});
			text += java.lang.String.format("%.1f,%d,", new object[]
			{
				java.lang.Double.valueOf(0.539956803 * (double)speed / 10.0),
				java.lang.Long.valueOf(course)
			});
			text += java.lang.String.format("%02d%02d%02d,,,A", new object[]
			{
				java.lang.Integer.valueOf(instance.get(global::java.util.Calendar.DAY_OF_MONTH)),
				java.lang.Integer.valueOf(instance.get(global::java.util.Calendar.MONTH) + 1),
				java.lang.Integer.valueOf(instance.get(global::java.util.Calendar.YEAR) - 2000)
			});
			// The checksum covers only the text between "$" and "*".
			return "$" + text + "*" + global::jp.mivalia.Dp3BinParser.GetCheckSum(text);
		}
		
		public virtual long read2AsMotorola()
		{
			if (mIs == null)
			{
				return -1L;
			}
			int hi, lo;
			try
			{
				hi = mIs.read();
				lo = mIs.read();
			}
			catch (global::java.io.IOException ex)
			{
				catchIOException(ex);
				return -1L;
			}
			if (lo == -1)
			{
				return -1L;
			}
			m_current_pos += 2L;
			return (hi << 8) + lo;
		}
		
		/// <summary>
		/// XORs every character and prints the result as uppercase hex; "AB" gives 0x41 ^ 0x42 =
		/// "03".
		/// </summary>
		public static string GetCheckSum(string msg)
		{
			int sum = 0;
			for (int i = 0; i < msg.Length; i++)
			{
				int c = msg[i];
				sum = ((sum ^ c) & 65535);
			}
			return java.lang.String.format("%02X", new object[]
			{
				java.lang.Integer.valueOf(sum)
			});
		}
		
		/// <summary>
		/// Loops because InputStream.skip may skip fewer bytes than asked. skip gives 0 at the end
		/// of the stream, so a read tells the end, where this returns false, from a pause.
		/// </summary>
		public virtual bool skip(long size)
		{
			int skipped = 0;
			while (skipped < size)
			{
				try
				{
					long n = mIs.skip(size - skipped);
					if (n == 0)
					{
						if (mIs.read() < 0)
						{
							return false;
						}
						// The byte just read counts as one skipped byte.
						n = 1;
					}
					skipped = (int)(skipped + n);
				}
				catch (global::java.io.IOException ex)
				{
					catchIOException(ex);
					return false;
				}
			}
			// The full requested size is added only after the loop finishes, so a failed skip
			// leaves m_current_pos unchanged.
			m_current_pos += size;
			return true;
		}
		
		/// <summary>
		/// Little-endian 2-byte read: lo then hi, so 34 12 gives 0x1234; -1 on failure as in the
		/// 4-byte readers.
		/// </summary>
		public virtual long read2AsIntel()
		{
			if (mIs == null)
			{
				return -1L;
			}
			int lo, hi;
			try
			{
				lo = mIs.read();
				hi = mIs.read();
			}
			catch (global::java.io.IOException ex)
			{
				catchIOException(ex);
				return -1L;
			}
			if (hi == -1)
			{
				return -1L;
			}
			m_current_pos += 2L;
			return (hi << 8) + lo;
		}
		
		#endregion
		
		#region Fields
		
		internal global::java.io.InputStream mIs;
		
		/// <summary>
		/// Holds ST_NO_OP or ST_ERROR_IOEXCEPTION, set by init and catchIOException.
		/// </summary>
		protected internal int m_stat;
		
		protected internal string m_error_msg;
		
		protected internal string mMacAddress;
		
		protected internal byte[] mBuffer;
		
		private bool isDpr;
		
		protected internal long m_eof_address;
		
		/// <summary>
		/// Bytes consumed so far, kept by every reader and by skip; seek and date lookups depend on
		/// it matching the stream.
		/// </summary>
		protected internal long m_current_pos;
		
		protected internal long m_data_origin;
		
		protected internal global::jp.mivalia.Dp3BinParser.DateOffsetMgr mDateMgr;
		
		public const int ST_ERROR_IOEXCEPTION = -1;
		
		public const int ST_NO_OP = 0;
		
		public const int BUFF_SIZE = 1024;
		
		#endregion
		
		#region Nested Types
		
		/// <summary>
		/// Pairs a yyyymmdd date with the byte address where that date's records begin.
		/// </summary>
		public class DateOffset : java.lang.Object
		{
			
			#region Constructors
			
			public DateOffset(global::jp.mivalia.Dp3BinParser dbp, int yyyymmdd, int adr)
			{
				this.mOuter = dbp;
				this.NODEF = -1;
				this.mDateYYYYMMDD = -1;
				this.mAddress = -1;
				this.mDateYYYYMMDD = yyyymmdd;
				this.mAddress = adr;
			}
			
			#endregion
			
			#region Methods
			
			public virtual int getDateYYYYMMDD()
			{
				return mDateYYYYMMDD;
			}
			
			public virtual void setDateYYYYMMDD(int yyyymmdd)
			{
				mDateYYYYMMDD = yyyymmdd;
			}
			
			public virtual int getAddress()
			{
				return mAddress;
			}
			
			public virtual void setAddress(int mAddress)
			{
				this.mAddress = mAddress;
			}
			#endregion
			
			#region Fields
			
			internal global::jp.mivalia.Dp3BinParser mOuter;
			
			public int NODEF;
			
			private int mDateYYYYMMDD;
			
			private int mAddress;
			
			#endregion
		}
		
		public class DateOffsetMgr : java.lang.Object
		{
			
			#region Constructors
			
			public DateOffsetMgr(global::jp.mivalia.Dp3BinParser dbp)
			{
				this.mOuter = dbp;
				this.mAry = null;
				this.mAry = new global::java.util.ArrayList();
			}
			#endregion
			
			#region Methods
			
			public virtual void appendDateOffset(int yyyymmdd, int adr)
			{
				if (yyyymmdd <= 0)
				{
					return;
				}
				mAry.add(new global::jp.mivalia.Dp3BinParser.DateOffset(mOuter, yyyymmdd, adr));
			}
			
			/// <summary>
			/// Scans entries in insertion order and returns the date of the last one whose address
			/// is below adr, or 0. With (20200101, 256) and (20200102, 1000), adr 500 gives
			/// 20200101 and adr 256 gives 0, so entries must be added in rising address order.
			/// </summary>
			public virtual int getYYYYMMDD(int adr)
			{
				int result = 0;
				for (int i = 0; i < mAry.size(); i++)
				{
					Dp3BinParser.DateOffset dateOffset = (global::jp.mivalia.Dp3BinParser.DateOffset)mAry.get(i);
					if (dateOffset.getAddress() >= adr)
					{
						break;
					}
					result = dateOffset.getDateYYYYMMDD();
				}
				return result;
			}
			#endregion
			
			#region Fields
			
			internal global::jp.mivalia.Dp3BinParser mOuter;
			
			internal global::java.util.ArrayList mAry;
			#endregion
		}
		#endregion
	}
	#endregion
}
