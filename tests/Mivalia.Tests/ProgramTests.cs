/*
 * End-to-end tests of ObjWrapper.main, which analyses a DP3 log, writes a .dp3x beside it, prints
 * ranked runs, and draws a PNG per course and run. The class also tests Dp3xManager writing,
 * resampling, interpolating, offsetting and converting samples, and ObjWrapper's option parsing
 * and modes. Run captures the console text of one main call, and DefiTests calls it too.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using jp.mivalia.cr.model;
using jp.mivalia.dp3x;
using jp.mivalia.qualator.gpsutils;
using Xunit;

namespace Mivalia.Tests
{
	public class ProgramTests
	{
		/// <summary>
		/// Console.Out is restored in finally, so a throwing main never leaves the console
		/// redirected for later tests.
		/// </summary>
		internal static string Run(string log)
		{
			var saved = Console.Out;
			var sw = new StringWriter();
			Console.SetOut(sw);
			try { ObjWrapper.main(new[] { log }); }
			finally { Console.SetOut(saved); }
			return sw.ToString();
		}

		[Fact]
		public void AnalysingALogDrawsOnePngPerCourse()
		{
			string dir = TestFiles.Dir("main");
			string log = Path.Combine(dir, "run.mivalia");
			File.WriteAllBytes(log, TestFiles.Dp3("00a0b0c0d0e0", 20240506, TestFiles.Runs(3.0, 3.3, 2.8)));
			string printed = Run(log);
			Assert.True(File.Exists(Path.Combine(dir, "run.dp3x")));
			// Three runs give Latest, Best and BestBest lines with their times in seconds.
			Assert.Contains("Latest 2024/05/06 12:20:02 23.852", printed);
			Assert.Contains("Best 2024/05/06 12:10:02 22.914", printed);
			Assert.Contains("BestBest 2024/05/06 22.914", printed);
			string png = Path.Combine(dir, "run.0.1.png");
			using (var bmp = SkiaSharp.SKBitmap.Decode(png))
			{
				// The drawn page is 1240 × 1754 pixels.
				Assert.Equal(1240, bmp.Width);
				Assert.Equal(1754, bmp.Height);
			}

			// The .dp3x itself, named bare in its own folder, gives the same results.
			File.Delete(png);
			string cwd = Directory.GetCurrentDirectory();
			// The bare file name resolves against the current folder, which is put back in
			// finally.
			Directory.SetCurrentDirectory(dir);
			try { Assert.Contains("Best 2024/05/06 12:10:02 22.914", Run("run.dp3x")); }
			finally { Directory.SetCurrentDirectory(cwd); }
			Assert.True(File.Exists(png));

			// An hour later two runs start 20 m behind and end past the same stop, 3 and 7 m to
			// the north: they join the first course. Two hours later one run starts 1 km north,
			// a second course.
			var pts = new List<(int timex10, int lon, int lat, short spd, short dir)>(TestFiles.Runs(3.0, 3.3, 2.8));
			// len is the east-west extent of one run in units.
			int len = pts.Max(p => p.lon) - 64396800;
			// Each run is stretched so it starts 101 units west (about 20 m) and ends 30 units
			// further east. Latitude rises 29 units (about 7 m) for the first run and 12 units
			// (about 3 m) for the second.
			foreach (var p in TestFiles.Runs(3.0, 3.1)) pts.Add((p.timex10 + 100000, 64396800 - 101 + (int)Math.Round((p.lon - 64396800) * (len + 131.0) / len), p.lat + (p.timex10 < 1210000 ? 29 : 12), p.spd, p.dir));
			// 4151 units of latitude is about 1 km.
			foreach (var p in TestFiles.Runs(3.0)) pts.Add((p.timex10 + 200000, p.lon, p.lat + 4151, p.spd, p.dir));
			dir = TestFiles.Dir("courses");
			log = Path.Combine(dir, "run.mivalia");
			File.WriteAllBytes(log, TestFiles.Dp3("00a0b0c0d0e0", 20240506, pts));
			// The run an hour later joins the first course as 2nd best, while the far run draws a
			// second course, run.1.1.png.
			Assert.Contains("2nd best 2024/05/06 13:00:02", Run(log));
			Assert.True(File.Exists(Path.Combine(dir, "run.1.1.png")));
		}

		[Fact]
		public void ARunThatMissesACheckpointIsStillTimedAtTheLast()
		{
			// The second line is passed at 40 km/h, too slow for it, and the last at 40 km/h, its own speed.
			var pts = new List<(int, int, int, short, short)>();
			TestFiles.Drive(pts, 12 * 3600, 3, (22.2, 2, 8.33), (11.1, 16, 5.5));
			TestFiles.Drive(pts, 12 * 3600 + 600, 3, (22.2, 2, 8.33), (22.2, 2, 8.33), (11.1, 2, 5.5));
			string log = Path.Combine(TestFiles.Dir("missed"), "run.mivalia");
			File.WriteAllBytes(log, TestFiles.Dp3("00a0b0c0d0e0", 20240506, pts));
			// Picks the one printed line for the 12:00:00 run that reports UNDEF. Exactly one
			// UNDEF means only the missed checkpoint is undefined while the last line is still
			// timed.
			string run = Run(log).Split('\n').Single(l => l.Contains("12:00:00") && l.Contains("UNDEF"));
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(run, "UNDEF"));
		}

		[Fact]
		public void ALogWithoutAStandingStartDrawsNothing()
		{
			string dir = TestFiles.Dir("cruise");
			var pts = new List<(int, int, int, short, short)>();
			// 300 fixes 0.2 s apart at a steady 50 km/h, with no stop to start from.
			for (int i = 0; i < 300; i++) pts.Add((1200000 + i / 5 * 10 + i % 5 * 2, 64396800 + i * 11, 16358400, (short)500, (short)90));
			string log = Path.Combine(dir, "cruise.mivalia");
			File.WriteAllBytes(log, TestFiles.Dp3("00a0b0c0d0e0", 20240506, pts));
			Run(log);
			Assert.Empty(Directory.GetFiles(dir, "*.png"));
		}

		[Fact]
		public void Dp3xManagerWritesResamplesAndMovesSamples()
		{
			string path = Path.Combine(TestFiles.Dir("dp3x"), "a.dp3x");
			var w = new Dp3xManager(new java.io.File(path));
			w.appendFieldId(FieldDef.AF_BTGPS_SPDKMH());
			w.appendHwId("00a0b0c0d0e0");
			// The field id and hardware id go in before prepareHeader. The first sample opens a
			// field, and later ones are appended.
			w.prepareHeader();
			for (int i = 0; i < 5; i++)
			{
				var ci = new CrCarInfo();
				// 1000, 1300, ..., 2200 ms; then a gap of 10 s starts a second field.
				ci.setUnixtime(i < 4 ? 1000 + 300 * i : 12200);
				ci.setLonX128(1000 + 30 * i);
				ci.setLatY128(5000);
				ci.setSpdKmh(10 * i);
				if (i == 0) w.createNewField(ci); else w.append(ci);
			}
			w.close();

			var r = new Dp3xManager(new java.io.File(path));
			// The file is read back at 200 ms steps. 1400 lies between the samples at 1300 (lon
			// 1030) and 1600 (lon 1060), so it reads 1040.
			Assert.Equal(200, r.getInterval());
			var origins = r.getFieldOrigineAry();
			Assert.Equal(2, origins.size());
			Assert.Equal(12200L, ((FieldOrigine)origins.get(1)).unixtimems);
			CrCarInfo at1400 = r.get(1400);
			Assert.Equal(1040L, at1400.getLonX128());
			// A time inside a 200 ms slot returns the same stored object.
			Assert.Same(at1400, r.get(1450));
			Assert.Null(r.get(1950));
			// getIntermidi builds a fresh object at the exact time: 1500 gives lon 1050.
			CrCarInfo mid = r.getIntermidi(1500);
			Assert.Equal(1500L, mid.getUnixtime());
			Assert.Equal(1050L, mid.getLonX128());
			Assert.NotSame(mid, r.get(1500));

			// Only the sample at 1400 moves, by about 41 units. Those at 1000 and 1600 stay where
			// they were.
			Dp3xManager.offsetDp3xFile(path, 1200, 1400, 10.0, 0.0);
			r = new Dp3xManager(new java.io.File(path));
			Assert.InRange(r.get(1400).getLonX128() - 1040, 40, 42);
			Assert.Equal(1000L, r.get(1000).getLonX128());
			Assert.Equal(1060L, r.get(1600).getLonX128());

			// The RMC line of a sample reads back to the same millisecond.
			var ci2 = new CrCarInfo(); ci2.setUnixtime(1714964409873L); ci2.setLonX128(64396800); ci2.setLatY128(16358400); ci2.setSpdKmh(61.2f);
			var leaf = new AsGpsRmcLeaf(Dp3xManager.readPointAsRmc(ci2));
			Assert.Equal(1714964409873L, leaf.getGpsMillis());
			// 61.2 km/h reads back as 612 in km/h × 10.
			Assert.Equal(612, leaf.getSpdKmhX10());
		}

		[Fact]
		public void ConvertingADp3LogKeepsEveryFix()
		{
			string dir = TestFiles.Dir("conv");
			var pts = new List<(int, int, int, short, short)>();
			// timex10 grows by 2 per fix (0.2 s), and speed 100 + i means 10 + i/10 km/h.
			for (int i = 0; i < 10; i++) pts.Add((1200000 + i * 2, 64396800 + i * 10, 16358400, (short)(100 + i), (short)90));
			File.WriteAllBytes(Path.Combine(dir, "a.mivalia"), TestFiles.Dp3("00a0b0c0d0e0", 20240506, pts));
			Dp3xManager.convertDp3ToDp3x(Path.Combine(dir, "a.mivalia"), Path.Combine(dir, "a.dp3x"));
			var r = new Dp3xManager(new java.io.File(Path.Combine(dir, "a.dp3x")));
			long t0 = new DateTimeOffset(2024, 5, 6, 12, 0, 0, TimeSpan.FromHours(9)).ToUnixTimeMilliseconds();
			for (int i = 0; i < 10; i++)
			{
				CrCarInfo ci = r.get(t0 + 200 * i);
				Assert.Equal(t0 + 200 * i, ci.getUnixtime());
				Assert.Equal(64396800L + i * 10, ci.getLonX128());
				Assert.InRange(ci.getSpdKmh(), 10 + i / 10f - 0.15f, 10 + i / 10f + 0.15f);
			}
			// There is no sample after the last fix.
			Assert.Null(r.get(t0 + 2000));
		}

		[Fact]
		public void ParseReadsOptionPairsAndSetsTheMode()
		{
			// -b with -i gives mode 1, adding -o1 gives 2, and two -t/-o pairs give 3. Without -b
			// the mode is 0.
			Assert.Equal(1, Status("-b", "x", "-i", "in.zip"));
			Assert.Equal(2, Status("-b", "x", "-i", "in.zip", "-o1", "out"));
			Assert.Equal(3, Status("-b", "x", "-t1", "a", "-o1", "b", "-t2", "c", "-o2", "d"));
			Assert.Equal(0, Status("-i", "in.zip"));
			var w = new ObjWrapper();
			// A later -n overrides an earlier one. Bare words are not stored as options, and -last
			// with no value reads as null.
			w.parse(new[] { "-n", "5", "skip", "me", "-n", "7", "-last" });
			Assert.Equal(7, w.getInt("n"));
			Assert.Null(w.getStr("last"));
			Assert.Null(w.getStr("skip"));
		}

		/// <summary>
		/// Parses args in a fresh ObjWrapper and returns the mode it sets.
		/// </summary>
		private static int Status(params string[] args)
		{
			var w = new ObjWrapper();
			w.parse(args);
			return w.status;
		}
	}
}
