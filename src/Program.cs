/// <summary>
/// Entry point that passes the command-line arguments unchanged to ObjWrapper.main.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		jp.mivalia.qualator.gpsutils.ObjWrapper.main(args);
	}
}
