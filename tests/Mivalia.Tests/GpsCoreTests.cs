/*
 * Tests the GPS core. It covers reading RMC and GSV sentences, interpolating between fixes,
 * recording NMEA through AsGpsComposit into a DP3 log that reads back, and framing and checking
 * commands in GpsMessageManager. It also covers Pec line-crossing times with DiffTime and LapTime,
 * G values from fix sequences, JsCoor chart points, and LaplaceZero, which shifts logged positions
 * so that line crossings agree with given pass times. Fixes are made with TestFiles.Rmc from UTC
 * times around T0, and positions are compared in units of 1/460800 degree.
 */
using System;
using System.IO;
using System.Collections.Generic;
using jp.mivalia;
using jp.mivalia.cr.model;
using jp.mivalia.qualator.gpsutils;
using Xunit;

namespace Mivalia.Tests
{
	public class GpsCoreTests
	{
		/// <summary>
		/// 03:00 UTC is 12:00 in Japan time, so half a second later reads as timeX10 1200005.
		/// </summary>
		private static readonly DateTime T0 = new DateTime(2024, 5, 6, 3, 0, 0);
		private const double Lat = 35.5, Lon = 139.75;

		[Fact]
		public void RmcSentenceBecomesAFixInJapanTime()
		{
			var a = new AsGpsRmcLeaf(TestFiles.Rmc(T0.AddSeconds(0.5), Lat, Lon, 36, 45));
			Assert.Equal(1200005, a.getTimeX10());
			Assert.Equal(16358400, a.getLatY128());
			Assert.Equal(64396800, a.getLonX128());
			// 36 km/h goes through knots in the sentence, so reading it back as km/h × 10 may
			// round down to 359.
			Assert.InRange(a.getSpdKmhX10(), 359, 360);
			Assert.Equal(45, a.getDirectionDeg());
			Assert.Equal(new DateTimeOffset(T0.AddSeconds(0.5), TimeSpan.Zero).ToUnixTimeMilliseconds(), a.getGpsMillis());

			string bad = TestFiles.Rmc(T0, Lat, Lon, 36);
			// A wrong checksum makes the sentence rejected, so latitude stays 0.
			Assert.Equal(0, new AsGpsRmcLeaf(bad.Substring(0, bad.Length - 2) + "00").getLatY128());

			var b = new AsGpsRmcLeaf(TestFiles.Rmc(T0.AddSeconds(1.5), Lat + 0.001, Lon, 56, 45));
			// The target 120001.0 (HHMMSS) lies halfway between a at 12:00:00.5 and b at
			// 12:00:01.5. Time therefore moves 500 ms, and latitude moves half of 0.001 degree:
			// 460.8 / 2 ≈ 230 units.
			AsGpsRmcLeaf mid = AsGpsRmcLeaf.getIntermidiate(120001.0, a, b);
			Assert.Equal(a.getGpsMillis() + 500, mid.getGpsMillis());
			Assert.Equal(16358400 + 230, mid.getLatY128());
			var before = new AsGpsRmcLeaf(TestFiles.Rmc(T0.AddSeconds(-0.5), Lat, Lon, 36, 45));
			// Fixes at 11:59:59.5 and 12:00:00.5 interpolate correctly across the hour to
			// 12:00:00.0.
			Assert.Equal(1200000, AsGpsRmcLeaf.getIntermidiate(120000.0, before, a).getTimeX10());

			// The written sentence carries UTC time. Reading it back keeps the millisecond and
			// leaves latitude within one unit.
			Assert.StartsWith("$RMC,030000.5,A,", AsGpsRmcLeaf.toAsRmcString(a));
			var back = new AsGpsRmcLeaf(AsGpsRmcLeaf.toAsRmcString(a));
			Assert.Equal(a.getGpsMillis(), back.getGpsMillis());
			Assert.InRange(back.getLatY128(), a.getLatY128() - 1, a.getLatY128() + 1);

			string gsvBody = "GPGSV,3,1,12,01,40,083,46,02,17,308,41,12,07,344,39,14,22,228,45";
			var gsv = new AsGpsGsvLeaf("$" + gsvBody + "*" + TestFiles.Checksum(gsvBody));
			// The total satellite count is the fourth field, and each satellite's SNR is the last
			// of its four fields.
			Assert.Equal(12, gsv.getTotalSatNum());
			Assert.Equal(new short[] { 46, 41, 39, 45 }, new[] { gsv.getSat1SNR(), gsv.getSat2SNR(), gsv.getSat3SNR(), gsv.getSat4SNR() });
			gsvBody = "GPGSV,3,1,12,01,40,083,,02,17,308,41,12,07,344,39,14,22,228,45";
			gsv = new AsGpsGsvLeaf("$" + gsvBody + "*" + TestFiles.Checksum(gsvBody));
			// An empty SNR field reads as 0.
			Assert.Equal(new short[] { 0, 41, 39, 45 }, new[] { gsv.getSat1SNR(), gsv.getSat2SNR(), gsv.getSat3SNR(), gsv.getSat4SNR() });
		}

		/// <summary>
		/// Records which composite the elements held at each visit.
		/// </summary>
		private sealed class CountingVisitor : ASVisitor
		{
			public readonly List<AsGpsComposit> seen = new List<AsGpsComposit>();
			public override void visit(AutoStatusElements elements) => seen.Add(elements.m_gpsComposit);
		}

		[Fact]
		public void RecordedNmeaIsWrittenAsADp3LogThatReadsBack()
		{
			string dir = TestFiles.Dir("rec");
			var elements = new AutoStatusElements();
			var visitor = new CountingVisitor();
			elements.accept(visitor);
			AsGpsComposit rec = elements.m_gpsComposit;
			// A work file inside a folder that does not exist throws.
			Assert.ThrowsAny<Exception>(() => rec.reserveWorkFile(Path.Combine(dir, "missing", "work.bin")));
			rec.reserveWorkFile(Path.Combine(dir, "work.bin"));
			rec.setLoggerMacAddress("00a0b0c0d0e0");
			var sent = new List<string>();
			for (int i = 0; i < 12; i++)
			{
				// The first two fixes are stationary and the rest move at 10 km/h steps.
				double kmh = i < 2 ? 0 : 10 * i;
				// The last three fixes share a time; the log spreads them over the second.
				DateTime t = T0.AddSeconds(i < 10 ? i : 9);
				string s = TestFiles.Rmc(t, Lat + i * 0.0001, Lon, kmh);
				rec.parseNMEA0183(s);
				// GGA sentences are ignored, so only RMC fixes count.
				rec.parseNMEA0183("$GPGGA,ignored*00");
			}
			// Twelve RMC fixes are sent but eleven are kept. The read-back below shows the first
			// kept fix is the one sent at T0 + 1 s.
			Assert.Equal(11, rec.RmcArray_size());
			string log = Path.Combine(dir, "log.mivalia");
			var fos = new java.io.FileOutputStream(log);
			var dos = new java.io.DataOutputStream(fos);
			rec.ToDp3Binary(dos);
			dos.close();
			// Writing the DP3 log deletes the work file.
			Assert.False(File.Exists(Path.Combine(dir, "work.bin")));

			var p = new Dp3BinParser(new java.io.FileInputStream(log));
			p.parseHeader();
			Assert.Equal("00a0b0c0d0e0", p.getMacAddressString());
			var fixes = new List<AsGpsRmcLeaf>();
			for (string line; (line = p.readPointAsRmc()) != ""; ) fixes.Add(new AsGpsRmcLeaf(line));
			Assert.Equal(11, fixes.Count);
			Assert.Equal(new AsGpsRmcLeaf(TestFiles.Rmc(T0.AddSeconds(1), Lat + 0.0001, Lon, 0)).getGpsMillis(), fixes[0].getGpsMillis());
			// fixes[8] is the first fix at T0 + 9 s. The third fix sharing that second is written
			// 600 ms after it.
			Assert.Equal(fixes[8].getGpsMillis() + 600, fixes[10].getGpsMillis());
			// 11 × 0.0001 degree × 460800 = 506.88, which rounds to 507.
			Assert.Equal(16358400 + 507, fixes[10].getLatY128());

			// flush puts a new composite in place, so the second visit sees a different object.
			elements.doVisit();
			elements.flush();
			elements.doVisit();
			Assert.Equal(2, visitor.seen.Count);
			Assert.NotSame(visitor.seen[0], visitor.seen[1]);
		}

		[Fact]
		public void GpsMessageManagerFramesCommandsAndChecksAnswers()
		{
			var mgr = new GpsMessageManager();
			var cmd = new GpsCmd_RAW { m_send_msg = "PMTK000" };
			mgr.setGpsCommand(cmd);
			// The command is sent once, framed as $, body, *, checksum and CRLF. The next fetch is
			// empty.
			Assert.Equal("$PMTK000*32\r\n", mgr.fetchGpsSendMessage());
			Assert.Equal("", mgr.fetchGpsSendMessage());

			// A complete answer line reaches the command at once. The unfinished tail is buffered
			// until the rest arrives.
			mgr.appendGpsRawMessage("$PMTK001,0,3*30\r\n$PMTK");
			Assert.Equal("$PMTK001,0,3*30", cmd.m_recv_msg);
			Assert.False(cmd.m_isPalityErrorHit.booleanValue());
			// The completed line carries checksum 30, which does not match its body, so the parity
			// flag is set.
			mgr.appendGpsRawMessage("001,0,2*30\r\n");
			Assert.True(cmd.m_isPalityErrorHit.booleanValue());

			mgr.removeGpsCommand(cmd);
			// After removal, a valid answer no longer updates the command.
			mgr.appendGpsRawMessage("$PMTK001,0,2*31\r\n");
			Assert.Equal("$PMTK001,0,3*30", cmd.m_recv_msg);
		}

		[Fact]
		public void TimingLinesGiveCrossingsSplitsAndLaps()
		{
			// A north-south line at 139.7501 E crossed eastward.
			var start = new Pec("0,139.7501,35.4999,139.7501,35.5001", true);
			// Without the flag, coordinates are integer units. 139.7501 × 460800 ≈ 64396846 and
			// 35.4999 × 460800 ≈ 16358354, which match the start line within one unit.
			var finish = new Pec("64396846,16358354,64396846,16358446");
			Assert.Equal(0, start.mPecId);
			Assert.InRange(finish.mLonX1_128, start.mLonX1_128 - 1, start.mLonX1_128 + 1);
			// Extra trailing columns leave the coordinates unchanged.
			Assert.Equal(finish.mLonX1_128, new Pec("64396846,16358354,64396846,16358446,90,30,60.5,20").mLonX1_128);
			var a = new AsGpsRmcLeaf(TestFiles.Rmc(T0, Lat, Lon, 36));
			// Each fix moves 0.0002 degree east per second, so the line at +0.0001 is crossed
			// halfway between a and b, 500 ms after a.
			var b = new AsGpsRmcLeaf(TestFiles.Rmc(T0.AddSeconds(1), Lat, Lon + 0.0002, 36));
			var c = new AsGpsRmcLeaf(TestFiles.Rmc(T0.AddSeconds(2), Lat, Lon + 0.0004, 36));
			double t = start.getCrossTime(a, b);
			Assert.Equal(a.getGpsMillis() + 500, t, 1);
			// The crossing point is stored on the line.
			Assert.Equal(start.mLonX1_128, start.mLonXCross_128);
			// The line lies between a and b, so the segment from b to c does not cross it.
			Assert.True(finish.getCrossTime(b, c) <= 0);

			var ci1 = new CrCarInfo(); ci1.setUnixtime(a.getGpsMillis() + 60000); ci1.setLonX128(a.getLonX128()); ci1.setLatY128(a.getLatY128());
			var ci2 = new CrCarInfo(); ci2.setUnixtime(b.getGpsMillis() + 60000); ci2.setLonX128(b.getLonX128()); ci2.setLatY128(b.getLatY128());
			Assert.True(finish.getCrossTime(ci1, ci2) > 0);

			var split = new DiffTime(start, finish);
			Assert.Equal(60.0, split.getDiffTimeSec(), 3);
			Assert.Equal("60.000", split.getLaptimeString());

			var lap = new LapTime();
			lap.addDiffTime(start, finish);
			Assert.Equal(60.0, lap.getLaptime(), 3);
			Assert.Equal("60.000", lap.getLaptimeString());
			Assert.Contains("60.000", lap.toString());
			// The lap holds one split, so its string form shows 60.000.
			Assert.True(lap.toArrayString().size() > 0);
		}

		[Fact]
		public void GValuesFollowBrakingAndTurning()
		{
			var fixes = new java.util.ArrayList();
			for (int i = 0; i < 10; i++)
				fixes.add(new AsGpsRmcLeaf(TestFiles.Rmc(T0.AddSeconds(i * 0.2), Lat, Lon + i * 0.0001, 100 - 5 * i)));
			new GXYtoRmcArrayAppender().setCarStatusArray(fixes);
			float gx = ((AsGpsRmcLeaf)fixes.get(5)).mGx;
			Assert.InRange(gx, -0.8f, -0.3f);

			// A steady turn: 20 m radius at 36 km/h is about 0.5 G.
			var turn = new java.util.ArrayList();
			double r = 20, v = 10;
			for (int i = 0; i < 20; i++)
			{
				double ang = v * 0.2 * i / r;
				double north = r * Math.Sin(ang), east = r - r * Math.Cos(ang);
				// Metres become degrees at 111000 m per degree of latitude and 90800 m per degree
				// of longitude near 35.5 N.
				turn.add(new AsGpsRmcLeaf(TestFiles.Rmc(T0.AddSeconds(i * 0.2), Lat + north / 111000.0, Lon + east / 90800.0, 36)));
			}
			new GXYtoRmcArrayAppender().setCarStatusArray(turn);
			Assert.InRange(Math.Abs(((AsGpsRmcLeaf)turn.get(12)).mGy), 0.3f, 0.7f);
		}

		[Fact]
		public void ChartSamplesComeFromFixesAndJson()
		{
			var fix = new AsGpsRmcLeaf(TestFiles.Rmc(T0.AddSeconds(2), Lat + 0.0001, Lon + 0.0001, 36));
			var center = new LatLon128 { mLonX128 = Lon * 460800, mLatY128 = Lat * 460800 };
			var jc = new JsCoor(fix, fix.getGpsMillis() - 2000, center);
			// The time is in seconds after the base time passed in, which is 2000 ms before the
			// fix.
			Assert.Equal(2f, jc.time);
			Assert.InRange(jc.x, 90, 92);
			Assert.InRange(jc.y, 110, 112);

			// The JSON constructor reads the array positionally, and its third value is y.
			var parsed = new JsCoor("[1.5,120,-40,55.5,0.25,-0.75]");
			Assert.Equal(-40, parsed.y);
		}

		[Fact]
		public void LaplaceZeroMovesPositionsTowardTheLine()
		{
			string dir = TestFiles.Dir("zero");
			var pts = new List<(int, int, int, short, short)>();
			// 12:00:00.0 JST onward, 1 fix a second, moving east 0.0002 degrees (92 units) a second.
			for (int i = 0; i < 20; i++) pts.Add((1200000 + i * 10, 64396800 + i * 92, 16358400, (short)360, (short)90));
			string input = Path.Combine(dir, "in.mivalia");
			File.WriteAllBytes(input, TestFiles.Dp3("00a0b0c0d0e0", 20240506, pts));
			string csv = Path.Combine(dir, "pec.csv");
			// Two lines that the track crosses at 12:00:04.76 and 12:00:13.77; the official pass
			// times (+0.6 s) are 12:00:04.4 and 12:00:13.4, so the track lies about 33 units west.
			File.WriteAllText(csv, "1,139.75095,35.4999,139.75095,35.5001\r\n0,12:00:03.8\r\n2,139.75275,35.4999,139.75275,35.5001\r\n0,12:00:12.8\r\n");
			string output = Path.Combine(dir, "out.mivalia");

			// getStat is -1 when the input log is missing and -2 when the line file is missing.
			Assert.Equal(-1, new LaplaceZero(Path.Combine(dir, "none"), output, csv).getStat());
			Assert.Equal(-2, new LaplaceZero(input, output, Path.Combine(dir, "none.csv")).getStat());
			var lz = new LaplaceZero(input, output, csv);
			lz.doZero();
			Assert.True(lz.getIsModified());
			lz.saveCalibratedData();
			var p = new Dp3BinParser(new java.io.FileInputStream(output));
			p.parseHeader();
			var lons = new List<long>();
			// In a raw point line, field 1 is longitude.
			for (string line; (line = p.readPoint()) != ""; ) lons.Add(long.Parse(line.Split(',')[1]));
			Assert.Equal(20, lons.Count);
			// doZero leaves fix 2, before the first line, where it was, and moves the later fixes
			// about 33 units east.
			Assert.Equal(64396800 + 2 * 92, lons[2]);
			Assert.InRange(lons[10] - (64396800 + 10 * 92), 30, 36);
			Assert.InRange(lons[19] - (64396800 + 19 * 92), 30, 36);

			var circuit = new LaplaceZero(input, output, csv);
			// doZeroCircuit shifts every fix, including the first.
			circuit.doZeroCircuit();
			Assert.True(circuit.getIsModified());
			circuit.saveCalibratedData();
			p = new Dp3BinParser(new java.io.FileInputStream(output));
			p.parseHeader();
			lons.Clear();
			for (string line; (line = p.readPoint()) != ""; ) lons.Add(long.Parse(line.Split(',')[1]));
			Assert.InRange(lons[0] - 64396800, 30, 36);
			Assert.InRange(lons[19] - (64396800 + 19 * 92), 30, 36);
		}

		/// <summary>
		/// Units become degree text with nine decimals. The invariant culture keeps the decimal
		/// point a dot.
		/// </summary>
		private static string Deg(double units) => (units / 460800).ToString("F9", System.Globalization.CultureInfo.InvariantCulture);

		[Fact]
		public void LaplaceZeroMatchesPassTimesAcrossAMinuteAndFallingLines()
		{
			string dir = TestFiles.Dir("zero2");
			var pts = new List<(int, int, int, short, short)>();
			// 12:00:50.0 JST onward, 1 fix a second, moving east 92 units a second.
			for (int i = 0; i < 20; i++) pts.Add((1200500 + i % 10 * 10 + i / 10 * 500, 64396800 + i * 92, 16358400, (short)360, (short)90));
			string input = Path.Combine(dir, "in.mivalia"), csv = Path.Combine(dir, "pec.csv"), output = Path.Combine(dir, "out.mivalia");
			File.WriteAllBytes(input, TestFiles.Dp3("00a0b0c0d0e0", 20240506, pts));
			// Crossed at 12:01:00.2 against a pass time of 12:00:59.8; the second line is crossed on
			// the last segment, with no pass time near.
			File.WriteAllText(csv, $"1,{Deg(64397738.4)},35.4999,{Deg(64397738.4)},35.5001\r\n0,12:00:59.2\r\n2,{Deg(64398502)},35.4999,{Deg(64398502)},35.5001\r\n0,12:05:00.0\r\n");
			// The output folder does not exist. Calibration still succeeds, but saving throws.
			var lz = new LaplaceZero(input, Path.Combine(dir, "missing", "out.mivalia"), csv);
			lz.doZero();
			Assert.True(lz.getIsModified());
			Assert.ThrowsAny<Exception>(() => lz.saveCalibratedData());

			// A falling line (id 1) crossed at 12:00:04.76 against 12:00:04.4, with a helper line
			// (id 2) met on time: the fixes move across the falling line, north-east.
			pts.Clear();
			for (int i = 0; i < 20; i++) pts.Add((1200000 + i * 10, 64396800 + i * 92, 16358400, (short)360, (short)90));
			File.WriteAllBytes(input, TestFiles.Dp3("00a0b0c0d0e0", 20240506, pts));
			// x0 is the track's longitude at 4.76 s. The falling line runs 460 units either side
			// of it, from north-west to south-east, and the first fix ends up moving north and
			// east by nearly equal amounts, at right angles to it.
			double x0 = 64396800 + 4.76 * 92;
			File.WriteAllText(csv, $"1,{Deg(x0 - 460)},{Deg(16358400 + 460)},{Deg(x0 + 460)},{Deg(16358400 - 460)}\r\n0,12:00:03.8\r\n2,{Deg(64396800 + 736)},35.4999,{Deg(64396800 + 736)},35.5001\r\n0,12:00:07.4\r\n");
			var circuit = new LaplaceZero(input, output, csv);
			circuit.doZeroCircuit();
			circuit.saveCalibratedData();
			var p = new Dp3BinParser(new java.io.FileInputStream(output));
			p.parseHeader();
			string[] first = p.readPoint().Split(',');
			Assert.InRange(long.Parse(first[1]) - 64396800, 12, 20);
			Assert.InRange(long.Parse(first[2]) - 16358400, 12, 20);
		}

		[Fact]
		public void ACalibratedLogKeepsItsDatesAcrossMidnight()
		{
			string dir = TestFiles.Dir("midnight");
			var pts = new List<(int, int, int, short, short)>();
			// 23:59:50 to 00:00:09 JST, the date table changing to the next day at the 11th fix.
			for (int i = 0; i < 20; i++) pts.Add((i < 10 ? 2359500 + i * 10 : (i - 10) * 10, 64396800 + i * 92, 16358400, (short)360, (short)90));
			byte[] log = TestFiles.Dp3("00a0b0c0d0e0", 20240506, pts);
			// This rewrites a second date entry in the header. 256 + 16 × 10 is the byte offset of
			// the 11th fix: a 256-byte header followed by ten 16-byte records.
			System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(log.AsSpan(144), 20240507);
			System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(log.AsSpan(148), 256 + 16 * 10);
			File.WriteAllBytes(Path.Combine(dir, "in.mivalia"), log);
			// With no lines there is nothing to calibrate, so the test checks only that the dates
			// survive saving.
			File.WriteAllText(Path.Combine(dir, "pec.csv"), "");
			var lz = new LaplaceZero(Path.Combine(dir, "in.mivalia"), Path.Combine(dir, "out.mivalia"), Path.Combine(dir, "pec.csv"));
			lz.doZero();
			lz.saveCalibratedData();
			var p = new Dp3BinParser(new java.io.FileInputStream(Path.Combine(dir, "out.mivalia")));
			p.parseHeader();
			// In UTC every fix falls on 2024-05-06, 14:59:50 to 15:00:09.
			for (int i = 0; i < 20; i++) Assert.EndsWith(",060524,,,A", p.readPointAsRmc().Split('*')[0]);
		}
	}
}
