/*
 * Simulates a car driving counterclockwise round a circle, one RMC fix every 0.2 s, and times each
 * lap from crossings of three lines between consecutive fixes. Crossings feed sector splits into a
 * LapTime until it is fixed, then the next lap starts. For each speed argument it keeps the lap,
 * its JsCoor points and their text form.
 */
using System;
using System.Collections.Generic;
using jp.mivalia.qualator.gpsutils;

namespace Mivalia.Tests
{
	/// <summary>
	/// Laps of a 100 m radius circle around 35.3 N 138.9 E, fixes every 0.2 s, timed by a start line
	/// (id 0) at the east point and sector lines (ids 1, 2) at the north and west points.
	/// </summary>
	public sealed class Session
	{
		/// <summary>
		/// Laps, Coords and CoordText run in parallel: index i in each is the lap driven at the
		/// i-th speed.
		/// </summary>
		public readonly java.util.ArrayList Laps = new java.util.ArrayList();
		public readonly List<java.util.ArrayList> Coords = new List<java.util.ArrayList>();
		public readonly List<List<string>> CoordText = new List<List<string>>();
		public const double Lat = 35.3, Lon = 138.9;

		public Session(params double[] lapSpeedsKmh)
		{
			// Approximate metres per degree of latitude and longitude here, used to place points
			// 100 m from the centre.
			double mLat = 111000, mLon = 90700;
			var lines = new[]
			{
				new Pec($"0,{Lon + 90 / mLon},{Lat},{Lon + 110 / mLon},{Lat}", true),
				new Pec($"1,{Lon},{Lat + 90 / mLat},{Lon},{Lat + 110 / mLat}", true),
				new Pec($"2,{Lon - 110 / mLon},{Lat},{Lon - 90 / mLon},{Lat}", true),
			};
			// 460800 = 3600 x 128, so degrees become 1/128 arc-second units.
			var center = new LatLon128 { mLonX128 = Lon * 460800, mLatY128 = Lat * 460800 };
			DateTime t = new DateTime(2024, 5, 6, 3, 0, 0);
			// Starts just short of the east start line, so an early step crosses it.
			double angle = -0.1;
			AsGpsRmcLeaf prev = null;
			Pec lastCross = null;
			long lapStart = 0;
			foreach (double kmh in lapSpeedsKmh)
			{
				var lap = new LapTime();
				var coords = new java.util.ArrayList();
				var text = new List<string>();
				while (!lap.mIsFixed)
				{
					// Slower through the west half of the circle.
					double v = kmh / 3.6 * (Math.Cos(angle) < 0 ? 0.8 : 1.0);
					var fix = new AsGpsRmcLeaf(TestFiles.Rmc(t, Lat + 100 * Math.Sin(angle) / mLat, Lon + 100 * Math.Cos(angle) / mLon, v * 3.6, (90 - angle * 180 / Math.PI + 360) % 360));
					// The first fix has no previous fix, so no line can be crossed yet.
					foreach (Pec line in prev == null ? new Pec[0] : lines)
					{
						if (line.getCrossTime(prev, fix) <= 0) continue;
						var cross = new Pec(line);
						// A lap's first split needs the previous crossing to be the start line;
						// after that every crossing adds one.
						if (lastCross != null && (lap.mDiffArray.size() > 0 || lastCross.mPecId == 0)) lap.addDiffTime(lastCross, cross);
						if (lapStart == 0) lapStart = (long)cross.mCrossTimeMillis;
						lastCross = cross;
					}
					// Points are only kept once timing has begun and until the lap is fixed.
					if (lapStart > 0 && !lap.mIsFixed)
					{
						var jc = new JsCoor(fix, lapStart, center);
						coords.add(jc);
						text.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0},{1},{2},{3},{4},{5}]", jc.time, jc.x, jc.y, jc.spd, jc.gx, jc.gy));
					}
					prev = fix;
					t = t.AddSeconds(0.2);
					// Arc length over the 100 m radius gives the turn in radians.
					angle += v * 0.2 / 100;
				}
				// The next lap's point times count from this lap's last crossing.
				lapStart = (long)lastCross.mCrossTimeMillis;
				Laps.add(lap);
				Coords.Add(coords);
				CoordText.Add(text);
			}
		}
	}
}
