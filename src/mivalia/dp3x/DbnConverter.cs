using jp.mivalia.cr.model;

namespace jp.mivalia.dp3x
{
	/// <summary>
	/// A reader of a gauge logger's binary log: a table of the fields of one record (ParseInfo, in
	/// file order), a read of one field, and the samples of the log one by one.
	/// </summary>
	public abstract class DbnConverter : java.lang.Object
	{
		protected internal java.io.RandomAccessFile raf;

		/// <summary>Reads one field of the current record into info.val and returns it.</summary>
		public abstract double read(java.nio.ByteBuffer buf, java.io.RandomAccessFile raf, ParseInfo info);

		/// <summary>Opens a log and positions it on the first record.</summary>
		public abstract void parse(string filepath);

		/// <summary>The next sample, or null at the end of the log.</summary>
		public abstract CrCarInfo getCrCarInfo();

		/// <summary>One field of a record: its name and width in bytes, and the value last read.</summary>
		public class ParseInfo : java.lang.Object
		{
			public string key;

			public int size;

			public double val;

			public ParseInfo(DbnConverter outer, string key, int size)
			{
				this.key = key;
				this.size = size;
			}
		}
	}
}
