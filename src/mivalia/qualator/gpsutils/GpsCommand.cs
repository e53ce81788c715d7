namespace jp.mivalia.qualator.gpsutils
{
	/// <summary>A command sent to the GPS logger through GpsMessageManager, and the handler of its answer.</summary>
	public abstract class GpsCommand : java.lang.Object
	{
		private int m_id;

		public virtual void setId(int id)
		{
			m_id = id;
		}

		/// <summary>The text to send, without '$' and "*HH"; null or "" sends nothing.</summary>
		internal abstract string getCommand();

		/// <summary>One complete line that arrived with a valid checksum.</summary>
		internal abstract void recv(string s);

		public virtual void palityErrorOccored()
		{
		}

		public virtual java.lang.Boolean isSame(GpsCommand cmd)
		{
			return java.lang.Boolean.valueOf(cmd != null && cmd.m_id == m_id);
		}
	}
}
