/*
 * Tests DefiConverter, which reads SmartAdapter gauge logs. The tests build those logs in memory
 * with Defi, parse them into CrCarInfo samples and CSV text, and check the status codes for empty,
 * foreign and missing files. They also merge gauge records with a DP3 GPS log into a .dp3x file
 * and read it back through Dp3xManager. The 6-byte timestamp in each record decides which GPS fix
 * a gauge record lines up with.
 */
using System;
using System.IO;
using System.Collections.Generic;
using jp.mivalia.cr.model;
using jp.mivalia.dp3x;
using Xunit;

namespace Mivalia.Tests
{
	public class DefiTests
	{
		/// <summary>A SmartAdapter log: a 64-byte text header, then 64-byte little-endian records, one a given UTC ms.</summary>
		private static byte[] Defi(IEnumerable<long> utcMs)
		{
			var ms = new MemoryStream();
			var header = new byte[64];
			System.Text.Encoding.ASCII.GetBytes("SmartAdapter Log\r\n").CopyTo(header, 0);
			ms.Write(header);
			int i = 0;
			foreach (long t in utcMs)
			{
				var r = new List<byte>();
				// Writes the low n bytes of v, least significant first: put(805, 2) adds 0x25 then
				// 0x03. The widths below add up to exactly 64 bytes, so widening any field moves
				// every later field out of place.
				void put(long v, int n) { for (int k = 0; k < n; k++) r.Add((byte)(v >> (8 * k))); }
				// A 3-byte running record counter, followed by two 3-byte zero fields.
				put(i++, 3); put(0, 3); put(0, 3);
				put(3, 1);              // gear
				put(805, 2);            // speed 80.5 km/h
				put(4500, 2);           // rpm
				put(1850, 2);           // turbo 0.85
				put(400, 2);            // oil pressure 0.4
				put(300, 2);            // fuel pressure 0.3
				put(1800, 2);           // oil 90.0
				put(1700, 2);           // water 85.0
				put(3500, 2);           // exhaust 700.0
				put(138, 2);            // 13.8 V
				put(75, 1);             // throttle
				put(30, 1);             // intake 30
				put(2250, 2);           // gy -0.25
				put(1600, 2);           // gx -0.4
				put(0, 2);
				put(35500000, 4);       // latitude
				put(139750000, 4);      // longitude
				put(0, 2);
				// The 6-byte Unix-millisecond time is what the parser reports as the sample time
				// and what merging matches against the GPS fixes.
				put(t, 6);
				put(0, 4); put(0, 4); put(0, 4);
				ms.Write(r.ToArray());
			}
			return ms.ToArray();
		}

		/// <summary>
		/// Noon at UTC+9 in Unix milliseconds, which is 03:00 UTC.
		/// </summary>
		private static readonly long T0 = new DateTimeOffset(2024, 5, 6, 12, 0, 0, TimeSpan.FromHours(9)).ToUnixTimeMilliseconds();

		[Fact]
		public void ParseReadsASmartAdapterLogAndReportsBadFiles()
		{
			string dir = TestFiles.Dir("defi");
			string log = Path.Combine(dir, "a.dbn");
			// Two records, 100 ms apart.
			File.WriteAllBytes(log, Defi(new[] { T0, T0 + 100 }));
			var defi = new DefiConverter();
			defi.parse(log);
			Assert.Equal(DefiConverter.CODE_OK, defi.getStatusCode());
			Assert.Equal("utc,lonxdeg,latydeg,spd,rpm,turbo,oilpress,fuelpress,oiltemp,watertemp,extemp,voltage,throttle,intaketemp,gear,gx,gy", defi.getHeader());
			// The first record comes out as CSV in header order, longitude before latitude, with
			// raw integers scaled: 805 gives 80.5 and the 35500000 latitude gives 35.5.
			Assert.Equal(T0 + ",139.75,35.5,80.5,4500.0,0.85,0.4,0.3,90.0,85.0,700.0,13.8,75.0,30.0,3.0,-0.4,-0.25", defi.getCrCarInfoString());
			// Reading the string consumed the first record, so this call returns the second (T0 +
			// 100), and the call after it returns null because no records are left.
			CrCarInfo ci = defi.getCrCarInfo();
			Assert.Equal(T0 + 100, ci.getUnixtime());
			// 35.5 degrees × 460800 units per degree = 16358400.
			Assert.Equal(16358400L, ci.getLatY128());
			Assert.Equal(80.5f, ci.getSpdKmh());
			Assert.Null(defi.getCrCarInfo());

			File.WriteAllBytes(Path.Combine(dir, "empty.dbn"), new byte[0]);
			File.WriteAllText(Path.Combine(dir, "other.dbn"), "OtherLogger\r\n");
			// Each kind of bad input gets its own status code: a zero-length file, a header that
			// is not SmartAdapter's, and a path that does not exist.
			Assert.Equal(DefiConverter.CODE_ERR_NUL_FILE, Status(Path.Combine(dir, "empty.dbn")));
			Assert.Equal(DefiConverter.CODE_ERR_FORMAT_MISSMATCH, Status(Path.Combine(dir, "other.dbn")));
			Assert.Equal(DefiConverter.CODE_ERR_FILE_NOTFOUND, Status(Path.Combine(dir, "none.dbn")));
		}

		/// <summary>
		/// Parses a fresh converter on path and returns only its status code.
		/// </summary>
		private static int Status(string path)
		{
			var defi = new DefiConverter();
			defi.parse(path);
			return defi.getStatusCode();
		}

		[Fact]
		public void ConvertToDp3xMergesGaugesWithTheGpsLog()
		{
			string dir = TestFiles.Dir("merge");
			var pts = TestFiles.Runs(3.0, 3.3);
			File.WriteAllBytes(Path.Combine(dir, "gps.mivalia"), TestFiles.Dp3("00a0b0c0d0e0", 20240506, pts));
			var times = new List<long>();
			foreach (var p in pts)
			{
				// Splits timex10, which is Japan time as HHMMSS plus tenths. For example, 1200123
				// gives h=12, m=0 and tenths=123, that is 12.3 s, so 12300 ms is added.
				int h = p.timex10 / 100000, m = p.timex10 / 1000 % 100, tenths = p.timex10 % 1000;
				times.Add(new DateTimeOffset(2024, 5, 6, h, m, 0, TimeSpan.FromHours(9)).ToUnixTimeMilliseconds() + tenths * 100);
			}
			// One gauge record per GPS fix, stamped with that fix's time.
			File.WriteAllBytes(Path.Combine(dir, "gauges.dbn"), Defi(times));
			string output = Path.Combine(dir, "out.dp3x");
			// convertToDp3x returns 0 on success.
			Assert.Equal(0, new DefiConverter().convertToDp3x(Path.Combine(dir, "gps.mivalia"), Path.Combine(dir, "gauges.dbn"), output));

			var r = new Dp3xManager(new java.io.File(output));
			// Because the timestamps match exactly, the sample at fix 20's time carries that fix's
			// position and speed together with the gauge values.
			CrCarInfo ci = r.get(times[20]);
			Assert.Equal(times[20], ci.getUnixtime());
			Assert.Equal((long)pts[20].lon, ci.getLonX128());
			Assert.Equal(pts[20].spd / 10f, ci.getSpdKmh(), 0);
			Assert.Equal(4500f, ci.getDf_rpm());
			Assert.Equal(0.9f, ci.getDf_turbo(), 3);
			Assert.Equal(90f, ci.getDf_oildeg());
			Assert.Equal(-0.25f, ci.getGy(), 3);

			// The merged file runs through the main program, which ranks the second run and draws
			// a course PNG beside the output.
			Assert.Contains("2nd best 2024/05/06 12:00:02", ProgramTests.Run(output));
			Assert.True(File.Exists(Path.Combine(dir, "out.0.1.png")));

			// Gauges that start after the GPS log do; the fixes before them are left out.
			File.WriteAllBytes(Path.Combine(dir, "late.dbn"), Defi(times.GetRange(5, times.Count - 5)));
			Assert.Equal(0, new DefiConverter().convertToDp3x(Path.Combine(dir, "gps.mivalia"), Path.Combine(dir, "late.dbn"), output));
			// The first gauge time, times[5], already yields a sample with gauge values.
			Assert.Equal(4500f, new Dp3xManager(new java.io.File(output)).get(times[5]).getDf_rpm());
			// A missing gauge file or a missing GPS file both give the file-not-found code.
			Assert.Equal(DefiConverter.CODE_ERR_FILE_NOTFOUND, new DefiConverter().convertToDp3x(Path.Combine(dir, "gps.mivalia"), Path.Combine(dir, "none.dbn"), output));
			Assert.Equal(DefiConverter.CODE_ERR_FILE_NOTFOUND, new DefiConverter().convertToDp3x(Path.Combine(dir, "none.mivalia"), Path.Combine(dir, "late.dbn"), output));
		}
	}
}
