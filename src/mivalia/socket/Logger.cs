namespace jp.mivalia.socket
{
	/// <summary>The program's logger: the level below which messages are kept off the console.</summary>
	public class Logger : java.lang.Object
	{
		public const int OFF = 0;

		private static Logger instance = new Logger();

		private int consoleLevel = OFF;

		public static Logger getLogger()
		{
			return instance;
		}

		public virtual void setConsoleLevel(int level)
		{
			consoleLevel = level;
		}
	}
}
