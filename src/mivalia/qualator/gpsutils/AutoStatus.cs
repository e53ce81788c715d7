namespace jp.mivalia.qualator.gpsutils
{
	/// <summary>
	/// A part of the recorded GPS status (a composite of fixes or one sentence) that can write itself
	/// into a DP3 log. Numbers are written big-endian, as Dp3BinParser and the work file read them.
	/// </summary>
	public class AutoStatus : java.lang.Object
	{
		public virtual void ToDp3Binary(java.io.DataOutputStream bw)
		{
		}

		protected internal static void build8(java.io.DataOutputStream a, long b)
		{
			build4(a, (int)(b >> 32));
			build4(a, (int)b);
		}

		protected internal static void build4(java.io.DataOutputStream a, int b)
		{
			try
			{
				a.writeInt(b);
			}
			catch (java.io.IOException)
			{
			}
		}

		protected internal static void build2(java.io.DataOutputStream a, short b)
		{
			try
			{
				a.write((b >> 8) & 0xFF);
				a.write(b & 0xFF);
			}
			catch (java.io.IOException)
			{
			}
		}
	}
}
