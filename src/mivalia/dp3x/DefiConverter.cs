/*
 * Decodes a binary gauge log into scaled per-record values and merges them with GPS points from a
 * second log to write a new output file. The log's first line must contain "SmartAdapter"; parse
 * then loads a table of field widths and moves to byte 64, where fixed 64-byte records begin. Each
 * call to getCrCarInfoString or getCrCarInfo reads one record, field by field in table order,
 * through read and U. convertToDp3x keys every record by its timestamp and attaches the latest
 * matching values to each GPS point it writes. parse must run before any record read, because it
 * opens the file and builds the table.
 */
using System;
using System.Runtime.CompilerServices;
namespace jp.mivalia.dp3x
{
	using IKVM.Attributes;
	
	public class DefiConverter:DbnConverter
	{
		/// <summary>
		/// Debug switch read by d; while false, the per-field and timestamp trace lines are not
		/// printed.
		/// </summary>
		private static bool D = false;
		
		/// <summary>
		/// Set on every scratch buffer in parse, but read builds its values byte by byte and does
		/// not use the buffer order.
		/// </summary>
		[Modifiers(Modifiers.Public | Modifiers.Final | Modifiers.Static)]
		public static readonly java.nio.ByteOrder ENDIAN = java.nio.ByteOrder.LITTLE_ENDIAN;
		
		/// <summary>
		/// Field table built by parse, in the order fields sit in a record; read stores each
		/// field's latest value back into its entry.
		/// </summary>
		[Signature("Ljava/util/ArrayList<Ljp/mivalia/dp3x/DbnConverter$ParseInfo;>;")]
		internal global::java.util.ArrayList ary = null;
		
		/// <summary>
		/// Bytes kept back from the end when deciding whether another record remains; at its
		/// initial 0, reading stops only at the end of the file.
		/// </summary>
		internal int recsize = 0;
		
		/// <summary>
		/// Starts at CODE_NOOP and keeps that value if parse fails with an I/O exception before
		/// setting another code.
		/// </summary>
		private int status_code = CODE_NOOP;
		
		/// <summary>
		/// One scratch buffer per field width, reused for every record; the widths 1, 2, 3, 4 and 6
		/// are the only sizes the read switches handle.
		/// </summary>
		internal global::java.nio.ByteBuffer buf1 = global::java.nio.ByteBuffer.allocate(1);
		
		internal global::java.nio.ByteBuffer buf2 = global::java.nio.ByteBuffer.allocate(2);
		
		internal global::java.nio.ByteBuffer buf3 = global::java.nio.ByteBuffer.allocate(3);
		
		internal global::java.nio.ByteBuffer buf4 = global::java.nio.ByteBuffer.allocate(4);
		
		internal global::java.nio.ByteBuffer buf6 = global::java.nio.ByteBuffer.allocate(6);
		
		private global::java.util.Calendar cal = global::java.util.Calendar.getInstance();
		
		/// <summary>
		/// Success value returned by convertToDp3x, unlike CODE_OK (1), which parse uses for
		/// success.
		/// </summary>
		public const int CNV_OK = 0;
		
		/// <summary>
		/// Equals the sum of the field widths in the table: 9 + 3 + 16 + 2 + 4 + 12 + 6 + 12 = 64.
		/// </summary>
		private const int PACKET_SIZE = 64;
		
		/// <summary>
		/// Byte offset of the first record; parse seeks here whatever the length of the header
		/// line.
		/// </summary>
		private const int DATA_BODY_ORG = 64;
		
		/// <summary>
		/// Negative codes are failures, 0 means nothing was parsed, and 1 means parse succeeded.
		/// </summary>
		public const int CODE_NOOP = 0;
		
		public const int CODE_ERR_NUL_FILE = - 1;
		
		public const int CODE_ERR_FORMAT_MISSMATCH = - 2;
		
		public const int CODE_ERR_FILE_NOTFOUND = - 3;
		
		public const int CODE_OK = 1;
		
		/// <summary>
		/// Year, month, day, then time down to milliseconds; used only for the debug timestamp
		/// trace.
		/// </summary>
		private const System.String DATE_PATTERN = "yyyy.MM.dd HH:mm:ss.S";

		[MethodImpl(MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public static void  v()
		{
		}

		/// <summary>
		/// Reads info.size bytes at the current file position, combines them least significant
		/// first, stores the result in info.val and returns it; for example, the bytes 0x34, 0x12
		/// give 0x1234 = 4660.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double read(global::java.nio.ByteBuffer buf, global::java.io.RandomAccessFile raf, DbnConverter.ParseInfo info)
		{
			// Resets the reused buffer so its backing array is filled from index 0.
			buf.rewind();
			buf.clear();
			long buf_val = 0;
			// Moves the file pointer forward by the field width, so successive calls walk through
			// a record in table order.
			raf.read(buf.array(), 0, info.size);
			for (int i = 0; i < info.size; i++)
			{
				// U turns each signed byte into 0..255 before the shift, so a byte such as 0xF0
				// adds 240 rather than a negative amount.
				buf_val += U(((byte) buf.get(i)))<<(8 * i);
			}
			info.val = buf_val;
			return buf_val;
		}
		
		/// <summary>
		/// Prints only when the static D flag is on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  d(System.String msg)
		{
			if (D)
			{
				global::java.lang.System.@out.println(msg);
			}
		}
		
		/// <summary>
		/// Builds a new formatter on each call with DATE_PATTERN.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static System.String date2string(global::java.util.Date a)
		{
			global::java.text.SimpleDateFormat s = new global::java.text.SimpleDateFormat(DATE_PATTERN);
			return s.format(a);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DefiConverter()
		{
		}
		
		/// <summary>
		/// Opens the log, checks its first line, builds the field table and leaves the file
		/// positioned at the first record; the outcome is read through getStatusCode.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  parse(String filepath)
		{
			global::java.io.File f = new global::java.io.File(filepath);
			// A missing path sets CODE_ERR_FILE_NOTFOUND (-3) before any file is opened.
			if (!f.exists())
			{
				status_code = CODE_ERR_FILE_NOTFOUND;
				return ;
			}
			// readLine reads up to the first line break, which is enough for the header test
			// below.
			System.String Header = null;
			try
			{
				raf = new global::java.io.RandomAccessFile(f, "r"); 
				// A null result means the file is empty, which gives CODE_ERR_NUL_FILE (-1).
				Header = raf.readLine();
				if (Header == null)
				{
					status_code = CODE_ERR_NUL_FILE;
					return ;
				}
			}
			catch (global::java.io.FileNotFoundException e)
			{
				e.printStackTrace();
				return ;
			}
			catch (global::java.io.IOException e)
			{
				e.printStackTrace();
				return ;
			}

			// Any first line without this substring is rejected with CODE_ERR_FORMAT_MISSMATCH
			// (-2).
			if (!Header.Contains("SmartAdapter"))
			{
				status_code = CODE_ERR_FORMAT_MISSMATCH;
				return ;
			}
			
			try
			{
				buf1.order(ENDIAN);
				buf2.order(ENDIAN);
				buf3.order(ENDIAN);
				buf4.order(ENDIAN);
				buf6.order(ENDIAN);
				
				// Entry order is the byte layout of one record; inserting, removing or resizing an
				// entry shifts every later field, and a size with no case in the read switch reads
				// no bytes.
				ary = new global::java.util.ArrayList();
				
				ary.add(new DbnConverter.ParseInfo(this, "LogIndex", 3));
				ary.add(new DbnConverter.ParseInfo(this, "Trip", 3));
				ary.add(new DbnConverter.ParseInfo(this, "Stock1", 3));

				ary.add(new DbnConverter.ParseInfo(this, "Gear", 1));
				ary.add(new DbnConverter.ParseInfo(this, "Speed", 2));

				ary.add(new DbnConverter.ParseInfo(this, "Rpm", 2));
				ary.add(new DbnConverter.ParseInfo(this, "Turbo", 2));
				ary.add(new DbnConverter.ParseInfo(this, "OilPress", 2));
				ary.add(new DbnConverter.ParseInfo(this, "FuelPress", 2));
				ary.add(new DbnConverter.ParseInfo(this, "OilTemp", 2));
				ary.add(new DbnConverter.ParseInfo(this, "WaterTemp", 2));
				ary.add(new DbnConverter.ParseInfo(this, "ExTemp", 2));
				ary.add(new DbnConverter.ParseInfo(this, "Voltage", 2));
				ary.add(new DbnConverter.ParseInfo(this, "Throttle", 1));
				ary.add(new DbnConverter.ParseInfo(this, "In-AirTemp", 1));
				
				ary.add(new DbnConverter.ParseInfo(this, "GY", 2));
				ary.add(new DbnConverter.ParseInfo(this, "GX", 2));
				
				ary.add(new DbnConverter.ParseInfo(this, "RcvState", 2));
				ary.add(new DbnConverter.ParseInfo(this, "Latitude", 4));
				ary.add(new DbnConverter.ParseInfo(this, "Longtitude", 4));
				ary.add(new DbnConverter.ParseInfo(this, "GpsSpeed", 2));
				
				// Six-byte timestamp, used as milliseconds by the record readers and as the
				// matching key in convertToDp3x.
				ary.add(new DbnConverter.ParseInfo(this, "UtcTimeMs", 6));
				ary.add(new DbnConverter.ParseInfo(this, "Padding1", 4));
				ary.add(new DbnConverter.ParseInfo(this, "Padding2", 4));
				ary.add(new DbnConverter.ParseInfo(this, "Padding3", 4));
				
				// Skips the header area so the next read starts on the first record.
				raf.seek(DATA_BODY_ORG);
				
				status_code = CODE_OK;
			}
			catch (global::java.io.FileNotFoundException e)
			{
				e.printStackTrace();
			}
			catch (global::java.io.IOException e)
			{
				e.printStackTrace();
			}
		}
		
		/// <summary>
		/// Reads one record and returns it as 17 comma-separated values in getHeader's column
		/// order, or null once no record remains; it also prints the line.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual System.String getCrCarInfoString()
		{
			// Stops when the pointer is within recsize bytes of the end.
			if(this.raf.getFilePointer()>=this.raf.length()-recsize){
				return null;
			}
			double speed = 0;
			double rpm = 0;
			
			double turbo = 0;
			
			double oilpress = 0;
			double fuelpress = 0;
			
			double oiltemp = 0;
			double watertemp = 0;
			double extemp = 0;
			double voltage = 0;
			
			double throttle = 0;
			double intaketemp = 0;
			
			double gear = 0;
			
			double gx = 0;
			double gy = 0;
			
			long utc = 0;
			double lon = 0;
			double lat = 0;
			
			
			for(int i=0;i<ary.size();i++){
				double val=0;
				// The entry width picks the matching scratch buffer; read advances the file by
				// that many bytes.
				switch (((DbnConverter.ParseInfo) ary.get(i)).size)
				{
					
					case 1: 
						val = read(buf1, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					
					case 2: 
						val = read(buf2, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					
					case 3: 
						val = read(buf3, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					
					case 4: 
						val = read(buf4, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					
					case 6: 
						val = read(buf6, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					}
				
				if (i == 0)
				{
					d("------------------------");
				}
				
				// Trace line with the field key and its raw integer value.
				d(new System.Text.StringBuilder().Append(((DbnConverter.ParseInfo) ary.get(i)).key).Append(":").Append((long) ((DbnConverter.ParseInfo) ary.get(i)).val).ToString());
				
				// The timestamp is kept as a raw long and also loaded into cal, which getCrCarInfo
				// later reads.
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "UtcTimeMs") == 0)
				{
					cal = global::java.util.Calendar.getInstance(global::java.util.Locale.JAPAN);
					
					utc = (long) ((DbnConverter.ParseInfo) ary.get(i)).val;
					
					cal.setTimeInMillis(utc);
					
					d(date2string(cal.getTime()));
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Longtitude") == 0)
				{
					// Raw values are millionths of a degree; for example, 139123456 becomes
					// 139.123456.
					lon = val / 1e+006;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Latitude") == 0)
				{
					lat = val / 1e+006;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Speed") == 0)
				{
					// Tenths of a unit; a raw 1234 becomes 123.4.
					speed = val / 10d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Rpm") == 0)
				{
					rpm = val;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Turbo") == 0)
				{
					// Offset by 1000 and then divided by 1000; a raw 1500 becomes 0.5 and a raw
					// 800 becomes -0.2.
					turbo = (val - 1000d) / 1000d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "OilPress") == 0)
				{
					oilpress = (val - 0f) / 1000d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "FuelPress") == 0)
				{
					fuelpress = (val - 0f) / 1000d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "OilTemp") == 0)
				{
					// Twentieths of a degree; a raw 1800 becomes 90.0.
					oiltemp = (val - 0f) / 20d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "WaterTemp") == 0)
				{
					watertemp = (val - 0f) / 20d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "ExTemp") == 0)
				{
					// Fifths of a degree; a raw 4000 becomes 800.0.
					extemp = (val - 0f) / 5d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Voltage") == 0)
				{
					voltage = (val - 0f) / 10d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Throttle") == 0)
				{
					throttle = val - 0f;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "In-AirTemp") == 0)
				{
					intaketemp = val - 0f;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Gear") == 0)
				{
					gear = val - 0f;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "GX") == 0)
				{
					// Centred on 2000 and divided by 1000; a raw 2500 becomes 0.5.
					gx = (val - 2000d) / 1000d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "GY") == 0)
				{
					// Same scale as GX with the sign flipped; a raw 2500 becomes -0.5.
					gy = (- 1d * (val - 2000d)) / 1000d;
				}
			}
			
			
			// Column order here must stay in step with getHeader and with the indexes
			// convertToDp3x reads after dropping the first three columns.
			System.String buf = "";
			buf = buf + utc + ",";
			buf = buf + global::java.lang.Double.toString(lon) + ",";
			buf = buf + global::java.lang.Double.toString(lat) + ",";
			buf = buf + global::java.lang.Double.toString(speed) + ",";
			buf = buf + global::java.lang.Double.toString(rpm) + ",";
			buf = buf + global::java.lang.Double.toString(turbo) + ",";
			buf = buf + global::java.lang.Double.toString(oilpress) + ",";
			buf = buf + global::java.lang.Double.toString(fuelpress) + ",";
			buf = buf + global::java.lang.Double.toString(oiltemp) + ",";
			buf = buf + global::java.lang.Double.toString(watertemp) + ",";
			buf = buf + global::java.lang.Double.toString(extemp) + ",";
			buf = buf + global::java.lang.Double.toString(voltage) + ",";
			
			buf = buf + global::java.lang.Double.toString(throttle) + ",";
			buf = buf + global::java.lang.Double.toString(intaketemp) + ",";
			buf = buf + global::java.lang.Double.toString(gear) + ",";
			buf = buf + global::java.lang.Double.toString(gx) + ",";
			buf = buf + global::java.lang.Double.toString(gy);
			
			
			global::java.lang.System.@out.println(buf);
			
			return buf;
		}
		
		/// <summary>
		/// Converts a byte to its unsigned value: the complement of a negative value n is -n-1, so
		/// 255 minus it gives 256+n; for example, -16 gives 15 and then 240.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual long U(byte val)
		{
			int ival = (sbyte) val;
			if (ival >= 0)
			{
				return ival;
			}
			else
			{
				int tmp = ival ^ - 1;
				return 255 - tmp;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int getStatusCode()
		{
			return status_code;
		}
		
		/// <summary>
		/// Builds and prints the column names for the lines from getCrCarInfoString, in the same
		/// order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual System.String getHeader()
		{
			System.String buf = "";
			buf = buf + "utc,";
			buf = buf + "lonxdeg,";
			buf = buf + "latydeg,";
			buf = buf + "spd,";
			buf = buf + "rpm,";
			buf = buf + "turbo,";
			buf = buf + "oilpress,";
			buf = buf + "fuelpress,";
			buf = buf + "oiltemp,";
			buf = buf + "watertemp,";
			buf = buf + "extemp,";
			buf = buf + "voltage,";
			
			buf = buf + "throttle,";
			buf = buf + "intaketemp,";
			buf = buf + "gear,";
			buf = buf + "gx,";
			buf = buf + "gy";
			
			global::java.lang.System.@out.println(buf);
			return buf;
		}
		
		/// <summary>
		/// Decodes one record just as getCrCarInfoString does, then returns only time, position and
		/// speed as a CrCarInfo, or null once no record remains.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override jp.mivalia.cr.model.CrCarInfo getCrCarInfo()
		{
			if(this.raf.getFilePointer()>=this.raf.length()-recsize){
				return null;
			}
			double speed = 0;
			double rpm = 0;
			
			double turbo = 0;
			
			double oilpress = 0;
			double fuelpress = 0;
			
			double oiltemp = 0;
			double watertemp = 0;
			double extemp = 0;
			double voltage = 0;
			
			double throttle = 0;
			double intaketemp = 0;
			
			double gear = 0;
			
			double gx = 0;
			double gy = 0;
			
			long utc = 0;
			double lon = 0;
			double lat = 0;
			
			
			for(int i=0;i<ary.size();i++){
				double val=0;
				switch (((DbnConverter.ParseInfo) ary.get(i)).size)
				{
					
					case 1: 
						val = read(buf1, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					
					case 2: 
						val = read(buf2, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					
					case 3: 
						val = read(buf3, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					
					case 4: 
						val = read(buf4, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					
					case 6: 
						val = read(buf6, raf, (DbnConverter.ParseInfo) ary.get(i));
						break;
					}
				
				if (i == 0)
				{
					d("------------------------");
				}
				
				d(new System.Text.StringBuilder().Append(((DbnConverter.ParseInfo) ary.get(i)).key).Append(":").Append((long) ((DbnConverter.ParseInfo) ary.get(i)).val).ToString());
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "UtcTimeMs") == 0)
				{
					cal = global::java.util.Calendar.getInstance(global::java.util.Locale.JAPAN);
					
					utc = (long) ((DbnConverter.ParseInfo) ary.get(i)).val;
					
					cal.setTimeInMillis(utc);
					
					d(date2string(cal.getTime()));
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Longtitude") == 0)
				{
					lon = val / 1e+006;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Latitude") == 0)
				{
					lat = val / 1e+006;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Speed") == 0)
				{
					speed = val / 10d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Rpm") == 0)
				{
					rpm = val;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Turbo") == 0)
				{
					turbo = (val - 1000d) / 1000d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "OilPress") == 0)
				{
					oilpress = (val - 0f) / 1000d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "FuelPress") == 0)
				{
					fuelpress = (val - 0f) / 1000d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "OilTemp") == 0)
				{
					oiltemp = (val - 0f) / 20d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "WaterTemp") == 0)
				{
					watertemp = (val - 0f) / 20d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "ExTemp") == 0)
				{
					extemp = (val - 0f) / 5d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Voltage") == 0)
				{
					voltage = (val - 0f) / 10d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Throttle") == 0)
				{
					throttle = val - 0f;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "In-AirTemp") == 0)
				{
					intaketemp = val - 0f;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "Gear") == 0)
				{
					gear = val - 0f;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "GX") == 0)
				{
					gx = (val - 2000d) / 1000d;
				}
				
				if (global::System.String.CompareOrdinal(((DbnConverter.ParseInfo) ary.get(i)).key, "GY") == 0)
				{
					gy = (- 1d * (val - 2000d)) / 1000d;
				}
			}
			
			
			System.String buf = "";
			buf = buf + utc + ",";
			buf = buf + global::java.lang.Double.toString(lon) + ",";
			buf = buf + global::java.lang.Double.toString(lat) + ",";
			buf = buf + global::java.lang.Double.toString(speed) + ",";
			buf = buf + global::java.lang.Double.toString(rpm) + ",";
			buf = buf + global::java.lang.Double.toString(turbo) + ",";
			buf = buf + global::java.lang.Double.toString(oilpress) + ",";
			buf = buf + global::java.lang.Double.toString(fuelpress) + ",";
			buf = buf + global::java.lang.Double.toString(oiltemp) + ",";
			buf = buf + global::java.lang.Double.toString(watertemp) + ",";
			buf = buf + global::java.lang.Double.toString(extemp) + ",";
			buf = buf + global::java.lang.Double.toString(voltage) + ",";
			
			buf = buf + global::java.lang.Double.toString(throttle) + ",";
			buf = buf + global::java.lang.Double.toString(intaketemp) + ",";
			buf = buf + global::java.lang.Double.toString(gear) + ",";
			buf = buf + global::java.lang.Double.toString(gx) + ",";
			buf = buf + global::java.lang.Double.toString(gy);
			
			
			global::java.lang.System.@out.println(buf);

            jp.mivalia.cr.model.CrCarInfo info = new jp.mivalia.cr.model.CrCarInfo();

            // cal was set from this record's timestamp inside the loop.
            info.setUnixtime(cal.getTimeInMillis());
            // Degrees times 3600 gives arc seconds, and times 128 gives 1/128-second units; 35.0
            // degrees becomes 16128000.
            info.setLatY128((long)(lat * 3600 * 128));
            info.setLonX128((long)(lon * 3600 * 128));
            info.setSpdKmh((float)speed);

            return info;
		}
		
		/// <summary>
		/// Writes outDp3x from the GPS points of dp3File, adding gauge values from defiFile whose
		/// timestamps match; it returns CNV_OK, a negative parse code, or an I/O error code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int convertToDp3x(System.String dp3File, System.String defiFile, System.String outDp3x)
		{
			// Any existing output file is removed first.
			global::java.io.File wDp3x = new global::java.io.File(outDp3x);
			if(wDp3x.exists()){
				wDp3x.delete();
			}
			
			global::java.util.HashMap defiMap = new global::java.util.HashMap();
			
			// A separate instance does the reading, so this object's file and field table are left
			// untouched.
			DefiConverter defi = new DefiConverter();
			
			defi.parse(defiFile);
			// A missing or foreign log gives its parse status, a negative code.
			if(defi.getStatusCode()!=CODE_OK){
				return defi.getStatusCode();
			}
			
			// Records that repeat the previous timestamp are spread out in 100 ms steps, so
			// timestamps 5000, 5000, 5000 become keys 5000, 5100, 5200 instead of overwriting one
			// map entry.
			long lastUtc = 0;
			long lastUtcPlus = 0;
			
			try
			{
				while(true){
					System.String defistr = defi.getCrCarInfoString();
					if(defistr==null){
						break;
					}
					System.String[] defias = defistr.Split(',');
					
					long curtime = global::java.lang.Long.parseLong(defias[0]);
					if(curtime==lastUtc){
						lastUtcPlus+=100;
						curtime+=lastUtcPlus;
					}else{
						lastUtcPlus=0;
						lastUtc=curtime;
					}

					// Drops utc, lon and lat, so body index 0 is speed and index 13 is gy; each
					// value keeps a trailing comma.
					System.String defiBody = "";
					for(int j=3;j<defias.Length;j++){
						defiBody = defiBody + defias[j] + ",";
					}
					defiMap.put(global::java.lang.Long.valueOf(curtime), defiBody);
				}
			}
			catch (global::java.io.IOException e)
			{
				e.printStackTrace();
			}
			
			try
			{
				// Field ids are registered on the writer, followed by the hardware id from the GPS
				// file, before prepareHeader runs.
				Dp3xManager wManager = new Dp3xManager(new global::java.io.File(outDp3x) );
	            wManager.appendFieldId(FieldDef.AF_BTGPS_SPDKMH());
	            wManager.appendFieldId(FieldDef.AF_BTGPS_LAT());
	            wManager.appendFieldId(FieldDef.AF_BTGPS_LON());
	            
	            wManager.appendFieldId(FieldDef.AF_CAR_ACCL_PEDAL());
				
				wManager.appendFieldId(FieldDef.AF_CAN_SHIFT_POS());

	            wManager.appendFieldId(FieldDef.AF_CAN_ACC_GX());
	            wManager.appendFieldId(FieldDef.AF_CAN_ACC_GY());
	            wManager.appendFieldId(FieldDef.AF_CAN_CTRL_SPD());
	            wManager.appendFieldId(FieldDef.AF_CAN_TEMPERATURE_OUTSIDE());
	            wManager.appendFieldId(FieldDef.AF_CAN_TEMPERATURE_ENGINE_WATER());
	            wManager.appendFieldId(FieldDef.AF_CAN_TEMPERATURE_ENGINE_OIL());
				wManager.appendFieldId(FieldDef.DF_EXTEMP());
	            wManager.appendFieldId(FieldDef.DF_FUELPRES());
	            wManager.appendFieldId(FieldDef.DF_OILPRES());
	            wManager.appendFieldId(FieldDef.DF_TURBO());
	            wManager.appendFieldId(FieldDef.DF_VOLTAGE());
				
				wManager.appendFieldId(FieldDef.AF_CAN_ENGINE_RPM());


				global::java.io.FileInputStream fis = new global::java.io.FileInputStream(new global::java.io.File(dp3File));

				// The GPS header must be parsed before its MAC address can be read and before
				// points are read.
				jp.mivalia.Dp3BinParser mr = new jp.mivalia.Dp3BinParser(fis);
				mr.parseHeader();

				wManager.appendHwId(mr.getMacAddressString());

				wManager.prepareHeader();
				
				// Holds the most recently matched gauge body, carried forward to GPS points whose
				// time has no exact key in defiMap.
				System.String nullBuf = "";
				int firstRecord = 1;
				
				while(true){
					System.String str=mr.readPointAsRmc();
					if(str==null){//ファイル終了
						break;
					}

					jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf item = new jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf(str);

					// A point with a zero time ends the conversion like the end of the file.
					if (item.mMillis == 0)
					{
						break;
					}
					
					global::java.lang.System.@out.println(item.mMillis);
					
					System.String defiBuf;
					// Only an exact millisecond match updates the carried body.
					if(defiMap.containsKey(global::java.lang.Long.valueOf(item.mMillis))){
						defiBuf = (System.String) defiMap.get(global::java.lang.Long.valueOf(item.mMillis));
						nullBuf = defiBuf;
					}else{
						defiBuf = nullBuf;
					}
					// Points before the first matched record have no gauge values to take.
					if(defiBuf.Length==0){
						continue;
					}
					
								
					jp.mivalia.cr.model.CrCarInfo wInfo = new jp.mivalia.cr.model.CrCarInfo();

					wInfo.setUnixtime(item.mMillis);
					wInfo.setLatY128(item.getLatitude128());
					wInfo.setLonX128(item.getLongtitude128());
					wInfo.setSpdKmh(item.getSpdKmh());

					// Indexes follow the body layout: 0 speed, 1 rpm, 2 turbo, 3 oil pressure, 4
					// fuel pressure, 5 oil temperature, 6 water temperature, 7 exhaust
					// temperature, 8 voltage, 9 throttle, 10 intake temperature, 11 gear, 12 gx,
					// 13 gy.
					System.String[] wItems =defiBuf.Split(','); 
					wInfo.setHv_accp(global::java.lang.Float.parseFloat(wItems[9]));
					wInfo.setShift_pos(wItems[11]);

					wInfo.setGx(global::java.lang.Float.parseFloat(wItems[12]));
					wInfo.setGy(global::java.lang.Float.parseFloat(wItems[13]));

					wInfo.setCtrl_sp(global::java.lang.Float.parseFloat(wItems[0]));
					wInfo.setDf_intaledeg(global::java.lang.Float.parseFloat(wItems[10]));
					wInfo.setDf_waterdeg(global::java.lang.Float.parseFloat(wItems[6]));
					wInfo.setDf_oildeg(global::java.lang.Float.parseFloat(wItems[5]));
					wInfo.setDf_extemp(global::java.lang.Float.parseFloat(wItems[7]));
					wInfo.setDf_fuelpres(global::java.lang.Float.parseFloat(wItems[4]));
					wInfo.setDf_oilpres(global::java.lang.Float.parseFloat(wItems[3]));
					wInfo.setDf_turbo(global::java.lang.Float.parseFloat(wItems[2]));
					wInfo.setDf_voltage(global::java.lang.Float.parseFloat(wItems[8]));
					wInfo.setDf_rpm(global::java.lang.Float.parseFloat(wItems[1]));
					
					// The first written point goes through createNewField and every later point
					// through append.
					if(firstRecord!=0){
						wManager.createNewField(wInfo);
						firstRecord = 0;
					}else{
						wManager.append(wInfo);
					}
				}
				// Reached only when the loop ends normally; an exception skips both closes.
				wManager.close();
				mr.close();
            
            
	            global::java.lang.System.@out.println("end");
			}
			catch (global::java.io.FileNotFoundException e)
			{
				// Errors opening files map to CODE_ERR_FILE_NOTFOUND (-3).
				e.printStackTrace();
				return CODE_ERR_FILE_NOTFOUND;
			}
			catch (global::java.io.IOException e)
			{
				// Other I/O errors map to CODE_ERR_NUL_FILE (-1).
				e.printStackTrace();
				return CODE_ERR_NUL_FILE;
			}
			return CNV_OK;
		}
	}
}
