using System;
using System.IO;
using System.Collections.Generic;
using System.Buffers.Binary;
using Xunit;

// Tests share the working directory (debuglog.txt, poi.dat, l4j.dat), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivalia.Tests
{
	/// <summary>Makes the small input files that the tests read.</summary>
	public static class TestFiles
	{
		public static string Dir(string name)
		{
			string dir = Path.Combine(Path.GetTempPath(), "mivalia-tests", name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>An NMEA RMC sentence with its checksum; time in UTC, position in degrees, speed in km/h.</summary>
		public static string Rmc(DateTime utc, double latDeg, double lonDeg, double kmh, double course = 90)
		{
			string lat = ((int)latDeg).ToString("00") + ((latDeg - (int)latDeg) * 60).ToString("00.000000", System.Globalization.CultureInfo.InvariantCulture);
			string lon = ((int)lonDeg).ToString("000") + ((lonDeg - (int)lonDeg) * 60).ToString("00.000000", System.Globalization.CultureInfo.InvariantCulture);
			string body = string.Format(System.Globalization.CultureInfo.InvariantCulture, "GPRMC,{0:HHmmss.ff},A,{1},N,{2},E,{3:0.000},{4:0.0},{0:ddMMyy},,,A", utc, lat, lon, kmh / 1.852, course);
			return "$" + body + "*" + Checksum(body);
		}

		public static string Checksum(string body)
		{
			int x = 0;
			foreach (char c in body) x ^= c;
			return x.ToString("X2");
		}

		/// <summary>
		/// Fixes every 0.2 s of runs eastward along 35.5 N from one standstill start at 139.75 E: each run
		/// speeds up to 80 km/h and brakes hard to 30 km/h before each of three checkpoints, then
		/// stops and waits. Runs start 10 minutes apart from 12:00 JST; accel gives each run's m/s^2.
		/// </summary>
		public static List<(int timex10, int lon, int lat, short spd, short dir)> Runs(params double[] accel)
		{
			var pts = new List<(int, int, int, short, short)>();
			for (int r = 0; r < accel.Length; r++)
				Drive(pts, 12 * 3600 + r * 600, accel[r], (22.2, 2, 8.33), (22.2, 2, 8.33), (22.2, 2, 8.33));
			return pts;
		}

		/// <summary>
		/// Adds fixes every 0.2 s eastward along 35.5 N from a standstill at 139.75 E, from t seconds
		/// after midnight JST: each leg speeds up at accel m/s^2 to its top (m/s), holds it hold
		/// seconds and brakes at 8 m/s^2 to its low; then the car stops and waits.
		/// </summary>
		public static void Drive(List<(int, int, int, short, short)> pts, double t, double accel, params (double top, double hold, double low)[] legs)
		{
			double x = 0, v = 0;
			void add(double seconds, double a, double until)
			{
				for (double s = 0; s < seconds - 1e-9; s += 0.2)
				{
					int tenths = (int)Math.Round(t * 10);
					int timex10 = tenths / 36000 * 100000 + tenths / 600 % 60 * 1000 + tenths % 600;
					pts.Add((timex10, 64396800 + (int)Math.Round(x * 460800 / 90710.0), 16358400, (short)Math.Round(v * 36), (short)90));
					t += 0.2;
					x += v * 0.2;
					v = a > 0 ? Math.Min(until, v + a * 0.2) : Math.Max(until, v + a * 0.2);
				}
			}
			add(0.4, 0, 0);
			foreach (var leg in legs)
			{
				add((leg.top - v) / accel + leg.hold, accel, leg.top);
				add(2, -8, leg.low);
			}
			add(4, -5, 0);
			add(8, 0, 0);
		}

		/// <summary>A DP3 (.mivalia) log: 256-byte header, then 16-byte big-endian records (time as JST hhmmss x 10, lon, lat in 1/128", km/h x 10, degrees).</summary>
		public static byte[] Dp3(string mac, int yyyymmdd, IList<(int timex10, int lon, int lat, short spd, short dir)> points)
		{
			var b = new byte[256 + 16 * points.Count];
			BinaryPrimitives.WriteInt32LittleEndian(b.AsSpan(0), 256);
			BinaryPrimitives.WriteInt32LittleEndian(b.AsSpan(12), 256 + 16 * points.Count);
			System.Text.Encoding.ASCII.GetBytes(mac).CopyTo(b, 32);
			BinaryPrimitives.WriteInt32LittleEndian(b.AsSpan(128), 256);
			BinaryPrimitives.WriteInt32LittleEndian(b.AsSpan(132), 256 + 16 * points.Count);
			BinaryPrimitives.WriteInt32LittleEndian(b.AsSpan(136), yyyymmdd);
			BinaryPrimitives.WriteInt32LittleEndian(b.AsSpan(140), 256);
			for (int i = 0; i < points.Count; i++)
			{
				var s = b.AsSpan(256 + 16 * i);
				BinaryPrimitives.WriteInt32BigEndian(s, points[i].timex10);
				BinaryPrimitives.WriteInt32BigEndian(s.Slice(4), points[i].lon);
				BinaryPrimitives.WriteInt32BigEndian(s.Slice(8), points[i].lat);
				BinaryPrimitives.WriteInt16BigEndian(s.Slice(12), points[i].spd);
				BinaryPrimitives.WriteInt16BigEndian(s.Slice(14), points[i].dir);
			}
			return b;
		}
	}
}
