/*
 * Unit tests for the small building blocks. They cover CrCarInfo text round trips and blending,
 * DP3 binary logs read back as RMC sentences or raw fields, DsMtk binary samples, CsvHolder row
 * walking, MessageDigestAdapter hex output and Log.print appending. The Write helper always writes
 * to the same path, so each call replaces the file from the previous one.
 */
using System;
using System.IO;
using System.Buffers.Binary;
using System.Collections.Generic;
using jp.mivalia;
using jp.mivalia.cr.model;
using jp.mivalia.dp3x;
using jp.mivalia.qualator.gpsutils;
using Xunit;

namespace Mivalia.Tests
{
	public class FoundationTests
	{
		/// <summary>
		/// The columns begin with Unix ms, longitude and latitude (460800 units to a degree) and
		/// speed in km/h, and end with a text field.
		/// </summary>
		private const string Sample = "1700000000000,64800000,16358400,52.5,0.12,-0.34,10.5,2.0,33.3,1,D,0,12.5,40.0,0.5,tm1";

		[Fact]
		public void CrCarInfoReadsWritesAndBlendsSamples()
		{
			var a = new CrCarInfo(Sample);
			string text = a.toString();
			// toString repeats all the input columns and appends more after them, and parsing that
			// output again reproduces it exactly.
			Assert.StartsWith("1700000000000,64800000,16358400,52.5,0.12,-0.34,10.5,2.0,33.3,1,D,0,12.5,40.0,0.5,tm1,", text);
			Assert.Equal(text, new CrCarInfo(text).toString());

			var b = new CrCarInfo(Sample);
			b.overwrite("1700000001000,64800100,16358600,72.5,0.52,0.66,11.5,3.0,0,1,D,0,0,0,0");
			// Blends a toward b at 250 of the 1000 ms between them and writes the result into a.
			// Longitude becomes 64800000 + 0.25×100 = 64800025, and speed becomes 52.5 + 0.25×20 =
			// 57.5.
			CrCarInfo.intermidiate(a, b, 1700000000250L);
			Assert.Equal(1700000000250L, a.getUnixtime());
			Assert.Equal(64800025L, a.getLonX128());
			Assert.Equal(57.5f, a.getSpdKmh(), 3);

			// A bad early column leaves the phone columns where they are.
			var phone = new CrCarInfo(Sample.Replace(",10.5,", ",x,") + ",1.5,2,3,4,5,6,7,8,9");
			// The first column after the sixteen base columns is read as the phone gx value.
			Assert.Equal(1.5f, phone.getP_gx());

			// The first field is skipped and the heading 270.9 is truncated to 270. A line with
			// too few fields gives null.
			CrCarInfo lap = CrCarInfo.parseLineLap4Log("x,1700000000000,64800000,16358400,60.5,270.9");
			Assert.Equal(270, lap.getDeg());
			Assert.Null(CrCarInfo.parseLineLap4Log("x,1,2,3"));
		}

		[Fact]
		public void Dp3BinParserReadsHeaderAndFixes()
		{
			// 35.5N 139.75E at 12:34:56.7 JST on 2024-05-06 -> 03:34:56.7 UTC.
			var bytes = TestFiles.Dp3("0123456789ab", 20240506, new[] { (1234567, 64396800, 16358400, (short)1000, (short)90) });
			// The default parser reads the header that TestFiles.Dp3 writes before the fixes.
			var p = new Dp3BinParser(new java.io.FileInputStream(Write(bytes)));
			Assert.True(p.parseHeader());
			Assert.Equal("0123456789ab", p.getMacAddressString());
			string rmc = p.readPointAsRmc();
			// The fix appears in RMC form. 35.5 degrees becomes 3530 minutes, and speed 1000 (km/h
			// × 10) becomes 100 km/h, or 54.0 knots.
			Assert.StartsWith("$RMC,033456.7,A,3530.0000000000,N,13945.0000000000,E,54.0,90,060524,,,A*", rmc);
			Assert.Equal(TestFiles.Checksum(rmc.Substring(1, rmc.IndexOf('*') - 1)), rmc.Substring(rmc.Length - 2));
			// An empty string marks the end of the fixes.
			Assert.Equal("", p.readPointAsRmc());
			p.close();

			// With the extra flag the parser reads data that starts 256 bytes in, past the header.
			// The MAC then reads as all ff, and points come back as raw comma-separated fields.
			var raw = new Dp3BinParser(new java.io.FileInputStream(Write(bytes.AsSpan(256).ToArray())), true);
			Assert.True(raw.parseHeader());
			Assert.Equal("ffffffffffff", raw.getMacAddressString());
			Assert.Equal("1234567,64396800,16358400,1000,90", raw.readPoint());
			Assert.Equal("", raw.readPoint());

			// A log cut short inside its header ends instead of waiting for bytes that never come.
			var cut = new Dp3BinParser(new java.io.FileInputStream(Write(bytes.AsSpan(0, 20).ToArray())));
			// Running the parse on a task with a 5 s wait makes a hang fail the test instead of
			// blocking it.
			Assert.True(System.Threading.Tasks.Task.Run(() => cut.parseHeader()).Wait(5000));
			Assert.Equal("", cut.readPointAsRmc());
		}

		[Fact]
		public void DsMtkConverterReadsSamplesUntilTheEnd()
		{
			// Mask: utc, latitude, longitude, speed, ms; each record ends with 2 spare bytes.
			var f = new MemoryStream();
			var w = new BinaryWriter(f);
			w.Write((short)0);
			w.Write(1 | 4 | 8 | 32 | (1 << 18));
			w.Write(new byte[] { 0xBB, 0xBB, 0xBB, 0xBB });
			for (int i = 0; i < 2; i++)
			{
				// Each record holds integer seconds, two doubles, a float speed, a short of
				// milliseconds (250) and the 2 spare bytes.
				w.Write(1700000000 + i); w.Write(35.5); w.Write(139.75); w.Write(36.0f + i); w.Write((short)250); w.Write((short)0);
			}
			w.Write(-1);
			w.Write(-1);
			w.Flush();
			var dmc = new DsMtkConverter();
			dmc.prepare(Write(f.ToArray()));
			CrCarInfo first = dmc.getCrCarInfo();
			// Seconds × 1000 plus the 250 ms field.
			Assert.Equal(1700000000250L, first.getUnixtime());
			Assert.Equal(16358400L, first.getLatY128());
			Assert.Equal(64396800L, first.getLonX128());
			Assert.Equal(36f, first.getSpdKmh());
			Assert.Equal(1700000001250L, dmc.getCrCarInfo().getUnixtime());
			Assert.Null(dmc.getCrCarInfo());
			dmc.close();
		}

		[Fact]
		public void CsvHolderWalksRowsOfAQuotedHeader()
		{
			string path = Path.Combine(TestFiles.Dir("csv"), "a.csv");
			// Of the four rows, the one that has only a time is dropped, while the row with an
			// unreadable value is kept, which is why the size is 3.
			File.WriteAllText(path, "\"time[sec]\",\"[km/h]\"\r\n0.0,10.5\r\n0.2,x\r\n0.4\r\n0.6,12.5\r\n");
			var ch = new CsvHolder();
			ch.loadCsv(path);
			Assert.Equal(3, ch.getSize());
			Assert.True(ch.fetch());
			Assert.Equal(10.5, ch.get("[km/h]"));
			Assert.True(ch.hasNext());
			ch.fetch();
			// An unreadable cell and an unknown column both give -1.
			Assert.Equal(-1.0, ch.get("[km/h]"));
			Assert.Equal(-1.0, ch.get("rpm"));
			ch.fetch();
			// The next row fetched is 0.6, which confirms the short 0.4 row was skipped.
			Assert.Equal(0.6, ch.get("time[sec]"));
			Assert.False(ch.fetch());

			// A file with only a header has no rows to fetch.
			File.WriteAllText(path, "\"time[sec]\",\"rpm\"\r\n");
			ch = new CsvHolder();
			ch.loadCsv(path);
			Assert.False(ch.fetch());
		}

		[Fact]
		public void MessageDigestAdapterGivesLowerCaseHex()
		{
			var md5 = new MessageDigestAdapter("MD5");
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", md5.digest("abc"));
			// The same adapter gives the same result when used twice, so nothing carries over
			// between calls.
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", md5.digest("abc"));
			string path = Write(System.Text.Encoding.ASCII.GetBytes("abc"));
			Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", new MessageDigestAdapter("SHA-1").digest(new java.io.FileInputStream(path)));
		}

		[Fact]
		public void LogPrintAppendsToDebugLog()
		{
			Log.print("first");
			Log.print("second");
			// Each message is appended with a CRLF to debuglog.txt in the current directory.
			Assert.EndsWith("first\r\nsecond\r\n", File.ReadAllText("debuglog.txt"));
		}

		private static string Write(byte[] bytes)
		{
			string path = Path.Combine(TestFiles.Dir("bin"), "log.bin");
			File.WriteAllBytes(path, bytes);
			return path;
		}
	}
}
