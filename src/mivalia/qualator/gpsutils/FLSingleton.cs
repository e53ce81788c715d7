using jp.mivalia.cr.model;

namespace jp.mivalia.qualator.gpsutils
{
	/// <summary>
	/// Distances, headings and line crossings of positions in 1/128 arc-second units (460800 units
	/// to the degree), on the WGS84 ellipsoid by Hubeny's formula.
	/// </summary>
	public class FLSingleton : java.lang.Object
	{
		private const double UNITS_PER_DEG = 460800.0;
		private const double A = 6378137.0;
		private const double E2 = 0.00669437999019758;

		private static FLSingleton instance = new FLSingleton();

		private long mCrossLonX128;

		private long mCrossLatY128;

		public static FLSingleton getInstance()
		{
			return instance;
		}

		/// <summary>Metres per unit north and east at a latitude given in units.</summary>
		private static void metresPerUnit(double latY128, out double north, out double east)
		{
			double lat = latY128 / UNITS_PER_DEG * System.Math.PI / 180.0;
			double w = System.Math.Sqrt(1.0 - E2 * System.Math.Sin(lat) * System.Math.Sin(lat));
			double radPerUnit = System.Math.PI / 180.0 / UNITS_PER_DEG;
			north = A * (1.0 - E2) / (w * w * w) * radPerUnit;
			east = A / w * System.Math.Cos(lat) * radPerUnit;
		}

		public static double getLineLength128(double lonX1, double latY1, double lonX2, double latY2)
		{
			metresPerUnit((latY1 + latY2) / 2.0, out double north, out double east);
			double dx = (lonX2 - lonX1) * east;
			double dy = (latY2 - latY1) * north;
			return System.Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>Heading from point 1 to point 2 in degrees, clockwise from north (-180 to 180).</summary>
		public static double getDegBy2Point(double lonX1, double latY1, double lonX2, double latY2)
		{
			metresPerUnit((latY1 + latY2) / 2.0, out double north, out double east);
			return System.Math.Atan2((lonX2 - lonX1) * east, (latY2 - latY1) * north) * 180.0 / System.Math.PI;
		}

		/// <summary>The angle between two headings, 0 to 180 degrees.</summary>
		public static double getDeltaDegree(double deg1, double deg2)
		{
			double d = System.Math.Abs(deg1 - deg2) % 360.0;
			return d > 180.0 ? 360.0 - d : d;
		}

		/// <summary>Moves a position by metres east (mx) and north (my).</summary>
		public virtual void convMeterToLatLon128(double mx, double my, LatLon128 latLon)
		{
			metresPerUnit(latLon.mLatY128, out double north, out double east);
			latLon.mLonX128 += mx / east;
			latLon.mLatY128 += my / north;
		}

		public virtual double getCrossTime(CrCarInfo rmcFrom, CrCarInfo rmcTo, long lonX1, long latY1, long lonX2, long latY2)
		{
			return crossTime(rmcFrom.getLonX128(), rmcFrom.getLatY128(), rmcFrom.getUnixtime(), rmcTo.getLonX128(), rmcTo.getLatY128(), rmcTo.getUnixtime(), lonX1, latY1, lonX2, latY2);
		}

		public virtual double getCrossTime(AsGpsRmcLeaf rmcFrom, AsGpsRmcLeaf rmcTo, long lonX1, long latY1, long lonX2, long latY2)
		{
			return crossTime(rmcFrom.getLonX128(), rmcFrom.getLatY128(), rmcFrom.getGpsMillis(), rmcTo.getLonX128(), rmcTo.getLatY128(), rmcTo.getGpsMillis(), lonX1, latY1, lonX2, latY2);
		}

		/// <summary>
		/// The epoch ms at which the move from one fix to the next crosses the line, interpolated
		/// along the move, or -1 when it does not cross. The crossing point is kept for
		/// getCrossPointLonX128/LatY128.
		/// </summary>
		private double crossTime(double px, double py, long pMillis, double qx, double qy, long qMillis, long lonX1, long latY1, long lonX2, long latY2)
		{
			double rx = qx - px, ry = qy - py;
			double sx = lonX2 - lonX1, sy = latY2 - latY1;
			double denom = rx * sy - ry * sx;
			if (denom == 0.0)
			{
				return -1.0;
			}
			double wx = lonX1 - px, wy = latY1 - py;
			double t = (wx * sy - wy * sx) / denom;
			double u = (wx * ry - wy * rx) / denom;
			if (t < 0.0 || t > 1.0 || u < 0.0 || u > 1.0)
			{
				return -1.0;
			}
			mCrossLonX128 = (long)System.Math.Round(px + t * rx);
			mCrossLatY128 = (long)System.Math.Round(py + t * ry);
			return pMillis + t * (qMillis - pMillis);
		}

		public virtual long getCrossPointLonX128()
		{
			return mCrossLonX128;
		}

		public virtual long getCrossPointLatY128()
		{
			return mCrossLatY128;
		}
	}
}
