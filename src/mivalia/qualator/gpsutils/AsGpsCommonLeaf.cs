namespace jp.mivalia.qualator.gpsutils
{
	/// <summary>One NMEA sentence: its comma fields and its checksum.</summary>
	public class AsGpsCommonLeaf : AutoStatus
	{
		/// <summary>The comma fields of the sentence, from "$GPRMC" on, without the "*HH" tail.</summary>
		protected internal java.util.ArrayList m_GpsSplit;

		/// <summary>The host clock when the sentence arrived.</summary>
		protected internal long m_SystemTime;

		public AsGpsCommonLeaf()
		{
			m_GpsSplit = new java.util.ArrayList();
			m_SystemTime = java.lang.System.currentTimeMillis();
		}

		protected internal virtual void split(string s)
		{
			m_GpsSplit.clear();
			int star = s.IndexOf('*');
			foreach (string field in (star < 0 ? s : s.Substring(0, star)).Split(','))
			{
				m_GpsSplit.add(field);
			}
		}

		/// <summary>True when the XOR of the characters between '$' and '*' equals the two hex digits after '*'.</summary>
		protected internal virtual bool isParityOk(string s)
		{
			int star = s.IndexOf('*');
			if (!s.StartsWith("$") || star < 0 || star + 3 > s.Length)
			{
				return false;
			}
			return string.Equals(GpsMessageManager.GetCheckSum(s.Substring(1, star - 1)), s.Substring(star + 1, 2), System.StringComparison.OrdinalIgnoreCase);
		}
	}
}
