/*
 * Checks the course manager, course definitions, friend-list permissions and dummy-file maker
 * against files written into new test folders and against the local WebServices server.
 * CourseFiles writes a zipped poi.dat and a big-endian l4j.dat. ResetCourses nulls CourseInfoMgr's
 * private static instance by reflection, so the next getInstance loads afresh. The current
 * directory and MIVALIA_SERVER are process-wide, and each test that changes them puts them back in
 * a finally block.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using jp.mivalia.fb;
using jp.mivalia.qualator.gpsutils;
using jp.mivalia.solnerel.jstest;
using Xunit;

namespace Mivalia.Tests
{
	public class CourseServiceTests
	{
		/// <summary>
		/// The second cfgPoiMap entry gives only amp, to show the defaults. The expectations below
		/// read courseIndexMap's ary as byte offsets into l4j.dat at 8 bytes a point, so 0..16 is
		/// two points and 16..40 is three.
		/// </summary>
		public const string CourseJson = @"{""coursePoiMap"":{""fuji"":{""lonXDeg1"":138.9,""latYDeg1"":35.3,""lonXDeg2"":138.91,""latYDeg2"":35.31}},
""courseIndexMap"":{""fuji"":{""ary"":[0,16,40]}},
""pecPoiMap"":{""fuji"":{""ary"":[{""x1"":1,""y1"":2,""x2"":3,""y2"":4},{""x1"":5,""y1"":6,""x2"":7,""y2"":8}]}},
""cfgPoiMap"":{""fuji"":{""ary"":[{""amp"":2,""width"":800,""height"":600,""ofsx"":10,""ofsy"":20,""rotate"":90},{""amp"":3}]}},""err"":""""}";

		/// <summary>poi.dat (json.txt and fuji.dvp) and l4j.dat (5 points in two segments) in a new folder.</summary>
		public static string CourseFiles()
		{
			string dir = TestFiles.Dir("course");
			using (var zip = ZipFile.Open(Path.Combine(dir, "poi.dat"), ZipArchiveMode.Create))
			{
				using (var w = new StreamWriter(zip.CreateEntry("json.txt").Open())) w.Write(CourseJson);
				// The first dvp line equals the bounds the POI test passes, and it is the one
				// expected in pec.dvp.
				using (var w = new StreamWriter(zip.CreateEntry("fuji.dvp").Open())) w.Write("0,138.9,35.3,138.91,35.31\r\n1,138.92,35.32,138.93,35.33\r\n");
			}
			var l4j = new MemoryStream();
			// Ten big-endian 32-bit ints make 40 bytes, and in pairs they are the five points
			// (10,20) to (90,100).
			foreach (int v in new[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 })
				l4j.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
			File.WriteAllBytes(Path.Combine(dir, "l4j.dat"), l4j.ToArray());
			// This runs after writing, so no manager cached by an earlier test survives.
			ResetCourses();
			return dir;
		}

		public static void ResetCourses() => typeof(CourseInfoMgr).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

		[Fact]
		public void CoursesComeFromPoiDatAndL4jDat()
		{
			ResetCourses();
			Assert.Null(CourseInfoMgr.getInstance(Path.Combine(TestFiles.Dir("none"), "poi.dat")));
			string dir = CourseFiles();
			string cwd = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(dir);
			try
			{
				CourseInfoMgr mgr = CourseInfoMgr.getInstance();
				// The dvp lines come back with each CRLF turned into '*'.
				Assert.Equal("0,138.9,35.3,138.91,35.31*1,138.92,35.32,138.93,35.33*", mgr.getDvpString("fuji"));
				Assert.Contains("\"lonXDeg2\": 138.91", mgr.toJson());
				var def = new CourseDef();
				Assert.Equal(2, def.getCourseConfigNum("fuji"));
				Assert.Equal(1, def.getCourseConfigNum("nowhere"));
				Assert.Equal(new double[] { 2, 800, 600, 10, 20, 90 }, def.getCourseConfig("fuji"));
				// Only amp is set in entry 1, so the rest come back as 940, 650, 0, 0, 0.
				Assert.Equal(new double[] { 3, 940, 650, 0, 0, 0 }, def.getCourseConfig("fuji", 1));
				int[][][] line = def.getCourseLine("fuji");
				Assert.Equal(2, line.Length);
				// Segment 0 spans bytes 0..16, and its point 1 is the ints 30 and 40. Segment 1
				// spans bytes 16..40, and its point 2 is the last pair.
				Assert.Equal(new[] { 30, 40 }, line[0][1]);
				Assert.Equal(new[] { 90, 100 }, line[1][2]);
				Assert.Equal(new double[] { 5, 6, 7, 8 }, def.getCoursePec("fuji")[1]);
			}
			finally { Directory.SetCurrentDirectory(cwd); }
		}

		[Fact]
		public void ALogIsOfferedToThePoiServiceOncePerPlace()
		{
			string dir = CourseFiles();
			CourseInfoMgr mgr = CourseInfoMgr.getInstance(Path.Combine(dir, "poi.dat"));
			string log = Path.Combine(dir, "run.dp3x");
			File.WriteAllText(log, "dp3x,1\r\n");
			int port = 18765;
			using (var server = WebServices.Start(port))
			{
				Environment.SetEnvironmentVariable("MIVALIA_SERVER", "http://127.0.0.1:" + port);
				try
				{
					mgr.updatePoiIfNeeds(138.9, 35.3, 138.91, 35.31, log, Path.Combine(dir, "work"));
					// The upload arrives after updatePoiIfNeeds returns, so the test polls up to
					// 100 times at 50 ms, about five seconds.
					for (int i = 0; i < 100 && server.Uploads.Count == 0; i++) System.Threading.Thread.Sleep(50);
					var upload = Assert.Single(server.Uploads);
					Assert.Equal(138.9, upload.Lon);
					using (var zip = new ZipArchive(new MemoryStream(upload.Files["zip"])))
					{
						Assert.Equal(new[] { "log.dp3x", "pec.dvp" }, zip.Entries.Select(e => e.FullName).ToArray());
						using var r = new StreamReader(zip.GetEntry("pec.dvp").Open());
						Assert.Equal("0,138.9,35.3,138.91,35.31", r.ReadToEnd());
					}
					for (int i = 0; i < 100 && File.Exists(Path.Combine(dir, "work.lapwork")); i++) System.Threading.Thread.Sleep(50);
					Assert.False(File.Exists(Path.Combine(dir, "work.lapwork")));

					// This offer is run directly from about 14 m away, 0.0001 degree in each axis
					// at latitude 35.3. That is inside the server's 100 m, so the answer is
					// result=0 and nothing more is uploaded.
					new CourseInfoMgr.PoiWorker(mgr, 138.9001, 35.3001, 138.91, 35.31, log, Path.Combine(dir, "work")).run();
					Assert.Single(server.Uploads);
				}
				finally { Environment.SetEnvironmentVariable("MIVALIA_SERVER", null); }
			}
		}

		private static Dp3Json Account(long id)
		{
			// Friends have ids 1 to 3. shareListId 20 picks the list holding 2 and 1, and list 10
			// holds 3 and 2.
			string json = @"{""id"":" + id + @",""expires"":99,""shareListId"":20,
""friends"":[{""id"":1,""name"":""Ken""},{""id"":2,""name"":""Aya""},{""id"":3,""name"":""Mio""}],
""friendlists"":[{""id"":20,""name"":""Team"",""members"":[2,1]},{""id"":10,""name"":""Club"",""members"":[3,2]}]}";
			return (Dp3Json)net.arnx.jsonic.JSON.decode(json, ikvm.@internal.ClassLiteral<Dp3Json>.Value);
		}

		[Fact]
		public void FriendListsAreMergedAndSentToTheService()
		{
			var pm = new PermissionMgr(Account(77));
			pm.createWorkInstance();
			var merged = pm.getMargedFriends();
			// At first only the members of share list 20 are merged.
			Assert.Equal(new[] { "Aya", "Ken" }, Enumerable.Range(0, merged.size()).Select(i => ((Friend)merged.get(i)).name));
			pm.updateGroupCheck(10, true);
			// Checking list 10 and friend 3 brings in friend 3, who is only in list 10.
			pm.updateFriendCheck(3, true);
			merged = pm.getMargedFriends();
			Assert.Equal(new[] { "Aya", "Ken", "Mio" }, Enumerable.Range(0, merged.size()).Select(i => ((Friend)merged.get(i)).name));
			var byId = pm.getIdSortedFriendsListWork();
			Assert.Equal(new[] { PermissionMgr.ID_ALL_FRIERNDS, 10L, 20L }, Enumerable.Range(0, byId.size()).Select(i => ((FriendsList)byId.get(i)).id));
			pm.comitWorkChanges();

			// A member missing from the friends is left out; an account with no friends merges nothing.
			Dp3Json stray = Account(77);
			((FriendsList)stray.friendlists.get(0)).members.add(java.lang.Long.valueOf(9L));
			merged = new PermissionMgr(stray).getMargedFriends();
			Assert.Equal(new[] { "Aya", "Ken" }, Enumerable.Range(0, merged.size()).Select(i => ((Friend)merged.get(i)).name));
			Dp3Json lonely = Account(77);
			lonely.setFriends(null);
			Assert.Null(new PermissionMgr(lonely).getMargedFriends());

			int port = 18766;
			using (var server = WebServices.Start(port))
			{
				Environment.SetEnvironmentVariable("MIVALIA_SERVER", "http://127.0.0.1:" + port);
				try
				{
					Assert.Equal(0, pm.updatePermission(10));
					Assert.Equal("10", server.ShareListIds["77"]);
					Assert.Equal(0, pm.updateMeJson());
					Assert.Equal(FbSingleton.getDigest(77), server.Users["77"]["key"]);
					Assert.Contains("\"Mio\"", server.Users["77"]["json"]);
					Assert.Equal(-1, new PermissionMgr(Account(0)).updatePermission(10));
					// Under /nowhere the server knows no path and answers 404, which updateMeJson
					// reports as -2.
					Environment.SetEnvironmentVariable("MIVALIA_SERVER", "http://127.0.0.1:" + port + "/nowhere");
					Assert.Equal(-2, pm.updateMeJson());
				}
				finally { Environment.SetEnvironmentVariable("MIVALIA_SERVER", null); }
			}
		}

		[Fact]
		public void DummyFilesAreWrittenAndCutToAnHour()
		{
			string cwd = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(TestFiles.Dir("dummy"));
			try
			{
				var maker = new DummyFileMaker();
				maker.createCsv();
				maker.createJson();
				maker.createPoJson();
				// 10800 lines is three hours at one line a second.
				Assert.Equal(10800, File.ReadAllLines("1.csv").Length);
				maker.parseCsv();
				maker.parseJson();
				maker.parsePoJson();
				string js = File.ReadAllText("1.js.json");
				// Parsing keeps one hour, 11:00:00 through 12:00:00 inclusive, which is the 3601
				// points counted below.
				Assert.StartsWith("{\"ary\":[{\"nodes\":[\"2015/12/10 11:00:00\",\"142.513603\"", js);
				Assert.EndsWith("[\"2015/12/10 12:00:00\",\"142.513603\",\"43.6923114\",\"0\",\"12.3\",\"456.0\"]}]}", js);
				Assert.Contains("\"2015/12/10 11:00:01\"", File.ReadAllText("1.csv.json"));
				var po = (GeoJsonDmy)net.arnx.jsonic.JSON.decode(File.ReadAllText("1.po.js.json"), ikvm.@internal.ClassLiteral<GeoJsonDmy>.Value);
				Assert.Equal(3601, po.ary.size());
			}
			finally { Directory.SetCurrentDirectory(cwd); }
		}
	}
}
