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
