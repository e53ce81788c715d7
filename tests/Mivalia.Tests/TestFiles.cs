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
