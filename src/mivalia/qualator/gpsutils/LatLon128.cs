namespace jp.mivalia.qualator.gpsutils
{
	/// <summary>A position in 1/128 arc-second units.</summary>
	public class LatLon128 : java.lang.Object
	{
		public double mLonX128;

		public double mLatY128;
	}
}
