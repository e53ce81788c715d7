/*
 * Checks lap ranking, graph drawing, archive saving and reloading, lap report PDFs, timing of a
 * compared run, and CSV plotting, mostly on laps simulated by Session. Tests that draw or report
 * run their code inside a course folder through InCourseFolder, which switches the working
 * directory there and restores it afterwards.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using jp.mivalia.qualator.gpsutils;
using Xunit;

namespace Mivalia.Tests
{
	public class ReportTests
	{
		/// <summary>
		/// Runs job with the course folder as working directory and returns that folder; the
		/// finally block restores the previous directory and resets courses even when job throws,
		/// so a failing test does not leave later tests in the wrong folder.
		/// </summary>
		private static string InCourseFolder(Action<string> job)
		{
			string dir = CourseServiceTests.CourseFiles();
			string cwd = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(dir);
			try { job(dir); }
			finally { Directory.SetCurrentDirectory(cwd); CourseServiceTests.ResetCourses(); }
			return dir;
		}

		[Fact]
		public void LapsAreRankedAndTheBestBestBuilt()
		{
			// Laps at 70, 80 and 75 km/h, so the 80 km/h lap at index 1 is the fastest and the
			// ranks come out 3, 1, 2.
			var s = new Session(70, 80, 75);
			var mgr = new LaplaceAnalyzer.LaptimeMgr(s.Laps);
			Assert.Same(s.Laps.get(1), mgr.getRealBest());
			Assert.Equal(new[] { 3, 1, 2 }, Enumerable.Range(0, 3).Select(i => ((LapTime)s.Laps.get(i)).mRank));
			// Start line plus two sector lines give three splits per lap.
			Assert.Equal(3, mgr.mBestBest.mDiffArray.size());
			var row = mgr.toArrayStringBestBestTimeInfo();
			// Field 1 of the row is parsed with the invariant culture and must match the real best
			// to two decimals.
			Assert.Equal(mgr.getRealBest().getLaptime(), double.Parse((string)row.get(1), System.Globalization.CultureInfo.InvariantCulture), 2);
			Assert.Equal(3, mgr.toArrayStringLaptimeInfo().size());
			// Row 1 belongs to the rank-1 lap and is expected to end in ",1".
			Assert.EndsWith(",1", (string)((java.util.ArrayList)mgr.toArrayStringLaptimeInfo().get(1)).get(1));
		}

		[Fact]
		public void GraphGeneratorDrawsTheCourseGraphsAndScript()
		{
			var s = new Session(70, 80);
			var mgr = new LaplaceAnalyzer.LaptimeMgr(s.Laps);
			InCourseFolder(dir =>
			{
				var gen = new GraphGenerator();
				gen.setBaseDir(dir);
				gen.setPoi("fuji");
				gen.appendJsCoor(s.Coords[1]);
				gen.appendJsCoor(s.Coords[0]);
				gen.appendAryListLapTime(s.Laps);
				gen.setDiffTimeArray(mgr.getRealBest().mDiffArray);
				gen.setBestBestLaptime(mgr.mBestBest);
				gen.drawGraph();
				// One course image and four graphs are expected in the folder.
				foreach (string png in new[] { "cource1.png", "graph1.png", "graph2.png", "graph3.png", "graph4.png" })
					Assert.True(File.Exists(Path.Combine(dir, png)), png);
				Assert.Contains("laptimes", File.ReadAllText(Path.Combine(dir, "vals.js")));
				string[] result = gen.getResult().Split(',');
				// The first comma-separated field of the result equals the best lap time times
				// 1000, rounded.
				Assert.Equal(Math.Round(mgr.getRealBest().getLaptime() * 1000), double.Parse(result[0]), 0);
			});
		}

		[Fact]
		public void ResultHelperImgSavesAnArchiveThatGraphGeneratorLoads()
		{
			var s = new Session(70, 80);
			var mgr = new LaplaceAnalyzer.LaptimeMgr(s.Laps);
			InCourseFolder(dir =>
			{
				var rh = new ResultHelperImg();
				rh.setBaseDir(dir);
				rh.setPoi("fuji");
				// Each prepare call is followed by the coordinates meant for that series; the
				// compared helper only gets a real-best series.
				rh.prepareRealBest();
				foreach (string c in s.CoordText[1]) rh.appendJsCoor(c);
				rh.prepareBestBest();
				foreach (string c in s.CoordText[1]) rh.appendJsCoor(c);
				rh.setLaptimeMgr(mgr);
				var other = new ResultHelperImg();
				other.prepareRealBest();
				foreach (string c in s.CoordText[0]) other.appendJsCoor(c);
				rh.appendCompareResultHelper(other);
				rh.doPdf(null);
				string zip = (string)Assert.Single(Enumerable.Range(0, rh.getObjFilesPath().size()).Select(i => rh.getObjFilesPath().get(i)));
				// The single listed output is a zip with a 32-hex-digit name.
				Assert.Matches(@"/202419/[0-9a-f]{32}\.zip$", zip);

				string view = Path.Combine(dir, "view");
				Directory.CreateDirectory(view);
				var gen = new GraphGenerator();
				gen.setBaseDir(view);
				// A fresh generator in its own folder is drawn only from the archive, so what
				// reaches vals.js must have been stored in it.
				gen.loadFrom(zip);
				gen.drawGraph();
				Assert.True(File.Exists(Path.Combine(view, "graph1.png")));
				Assert.Contains(mgr.getRealBest().getLaptimeString().Trim(), File.ReadAllText(Path.Combine(view, "vals.js")));
				Assert.Contains("//cor 2", File.ReadAllText(Path.Combine(view, "vals.js")));

				// A base folder that cannot be made leaves no archive listed.
				File.WriteAllText(Path.Combine(dir, "plain"), "");
				// The base path is now an existing file, so no folder can be made there; the list
				// dropping from one entry to zero shows doPdf clears it before trying.
				rh.setBaseDir(Path.Combine(dir, "plain"));
				rh.doPdf(null);
				Assert.Equal(0, rh.getObjFilesPath().size());
			});
		}
	
		[Fact]
		public void ResultHelperWritesALapReportPdf()
		{
			var s = new Session(70, 80);
			string pdf = null;
			InCourseFolder(dir =>
			{
				var rh = new ResultHelper();
				rh.setName("Ken");
				rh.setPoi("fuji");
				rh.prepareRealBest();
				foreach (string c in s.CoordText[1]) rh.appendJsCoor(c, null);
				rh.setLaptimeMgr(new LaplaceAnalyzer.LaptimeMgr(s.Laps));
				var other = new ResultHelper();
				other.setName("Aya");
				other.setPoi("fuji");
				other.prepareRealBest();
				foreach (string c in s.CoordText[0]) other.appendJsCoor(c, null);
				other.setLaptimeMgr(new LaplaceAnalyzer.LaptimeMgr(s.Laps));
				rh.appendCompareResultHelper(other);
				var os = new java.io.ByteArrayOutputStream();
				rh.doPdf(os);
				pdf = Path.Combine(dir, "report.pdf");
				File.WriteAllBytes(pdf, os.toByteArray());
			});
			byte[] bytes = File.ReadAllBytes(pdf);
			Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
			// 595 x 842 points is an A4 portrait page.
			Assert.Contains("/MediaBox[0 0 595 842]", System.Text.Encoding.ASCII.GetString(bytes));
			// The slower lap shows only in the lap table; page text is deflated, two bytes a character.
			string text = string.Concat(Regex.Matches(System.Text.Encoding.Latin1.GetString(bytes), "stream\r?\n").Select(m => Inflate(bytes, m.Index + m.Length)));
			Assert.Contains(string.Concat(((LapTime)s.Laps.get(0)).getLaptimeString().Select(c => "\0" + c)), text);
		}

		[Fact]
		public void ResultHelperTimesTheComparedRunAgainstTheReference()
		{
			var s = new Session(70, 80);
			InCourseFolder(dir =>
			{
				// The reference speeds up at 2 m/s^2 from rest, so it is at s metres after sqrt(s)
				// seconds; the compared run holds 10 m/s.
				var rh = new ResultHelper();
				rh.setPoi("fuji");
				rh.prepareRealBest();
				// x is in tenths of a metre (10 t^2 = t^2 metres) and speed in km/h (7.2 t = 2 t
				// m/s).
				for (int t = 0; t <= 10; t++) rh.appendJsCoor($"[{t},{10 * t * t},0,{7.2 * t},0,0]", null);
				rh.setLaptimeMgr(new LaplaceAnalyzer.LaptimeMgr(s.Laps));
				var other = new ResultHelper();
				other.setPoi("fuji");
				other.prepareRealBest();
				for (int t = 0; t <= 10; t++) other.appendJsCoor($"[{t},{100 * t},0,36,0,0]", null);
				other.setLaptimeMgr(new LaplaceAnalyzer.LaptimeMgr(s.Laps));
				rh.appendCompareResultHelper(other);
				rh.doPdf(new java.io.ByteArrayOutputStream());
				// Compared point k is at 10k metres at k seconds, which the reference reaches at
				// sqrt(10k) seconds; for k = 1 that is 3.162 - 1 = 2.162 s. The first and last two
				// points are left out.
				for (int k = 1; k < 9; k++)
					Assert.Equal(Math.Sqrt(10 * k) - k, ((JsCoor)other.jsCoorAryRealBest.get(k)).runtime, 3);

				// With no ranked lap there is nothing to report, and doPdf says so.
				rh.setLaptimeMgr(new LaplaceAnalyzer.LaptimeMgr(new java.util.ArrayList()));
				var os = new java.io.ByteArrayOutputStream();
				Assert.ThrowsAny<Exception>(() => rh.doPdf(os));
				// The failure happens before any byte reaches the stream.
				Assert.Empty(os.toByteArray());
			});
		}

		private static string Inflate(byte[] bytes, int at)
		{
			// Streams that are not zlib data raise InvalidDataException and add nothing to the
			// text.
			try { return new StreamReader(new ZLibStream(new MemoryStream(bytes, at, bytes.Length - at), CompressionMode.Decompress), System.Text.Encoding.Latin1).ReadToEnd(); }
			catch (InvalidDataException) { return ""; }
		}

		[Fact]
		public void CsvGrapherPlotsLogsAgainstTimeAndDistance()
		{
			string dir = TestFiles.Dir("csvpdf");
			string a = Path.Combine(dir, "run1.csv"), b = Path.Combine(dir, "run2.csv");
			// Both logs share a quoted header, and their 101 rows are 0.2 s apart, so each spans
			// 20 s.
			var one = new System.Text.StringBuilder("\"time[sec]\",\"[km/h]\",\"rpm\"\r\n");
			var two = new System.Text.StringBuilder("\"time[sec]\",\"[km/h]\",\"rpm\"\r\n");
			for (int i = 0; i <= 100; i++)
			{
				one.Append(FormattableString.Invariant($"{i * 0.2},{60 + 20 * Math.Sin(i / 10.0)},{3000 + 10 * i}\r\n"));
				two.Append(FormattableString.Invariant($"{i * 0.2},{55 + 20 * Math.Sin(i / 10.0)},{2900 + 10 * i}\r\n"));
			}
			File.WriteAllText(a, one.ToString());
			File.WriteAllText(b, two.ToString());
			// With no second log only one file is plotted; the PDF is written next to the first
			// log with ".pdf" appended.
			new CsvGrapher().createPdf(a, null, "[km/h],rpm");
			Assert.StartsWith("%PDF", File.ReadAllText(a + ".pdf").Substring(0, 4));
			File.Delete(a + ".pdf");
			new CsvGrapher().createPdfXLen(a, b, "[km/h],rpm");
			Assert.True(new FileInfo(a + ".pdf").Length > 1000);

			// A PDF that cannot be written is not passed over in silence.
			File.Delete(a + ".pdf");
			// A folder in place of the output file makes the write fail.
			Directory.CreateDirectory(a + ".pdf");
			Assert.ThrowsAny<Exception>(() => new CsvGrapher().createPdf(a, null, "[km/h],rpm"));
		}
	}
}
