/*
 * Detects driving runs in a recorded log of timed position and speed samples, groups the runs that
 * share a course, and builds the results used for the images and coordinate lists. The log is read
 * through the manager in mgr, sampled at the manager's fixed interval. doCheck does the work in
 * order: it feeds every sample, with a computed longitudinal G, into a new AttackInfo state
 * machine until that run stops. It then groups and merges the runs by start position, start line
 * and goal line. Next, adjustStartPos rewrites the log so each run starts where its group's first
 * run starts. Finally it times every run at the first run's checkpoints and builds a ResultInfoSet
 * for each group. prepareJsCoor, createAcImage and createAcImageAs read those sets afterwards, so
 * they only produce output once doCheck has run.
 */
namespace jp.mivalia.solnerel.ac
{
	public class RunDetector
	{
		/// <summary>
		/// Log reader used by almost every method; adjustStartPos closes it and replaces it with a
		/// new instance after rewriting the file, so later calls read the shifted positions.
		/// </summary>
		private jp.mivalia.dp3x.Dp3xManager mgr;
		/// <summary>
		/// List of groups, each an ArrayList of AttackInfo runs on one course; element 0 of a group
		/// is its reference run, whose start line, goal line and checkpoints the other runs are
		/// measured against.
		/// </summary>
		private java.util.ArrayList aryAttackInfo;
		/// <summary>
		/// One ResultInfoSet per group that had a reference run with checkpoints, filled in by
		/// doCheck.
		/// </summary>
		private java.util.ArrayList aryResultInfoSet;
		/// <summary>
		/// Shared by the logging code: a time is set here and then formatted with sdf, so each
		/// format call must directly follow its setTimeInMillis.
		/// </summary>
		private java.util.Calendar cal;
		private java.text.SimpleDateFormat sdf;
		/// <summary>
		/// Time and speed of the previous sample seen by getGx; a time of 0 means no previous
		/// sample yet.
		/// </summary>
		private long preUnixtimems;
		private double preSpdKmh;
		private const double G = 9.8;

		/// <summary>
		/// Turns each start/end pair in info.arySectorOrgDist into RMC leaves and appends those
		/// inside the pair's time range to rmcAry. It reads from 1000 ms before the start to 1000
		/// ms after the end, stepping on a 200 ms aligned grid, and inserts interpolated samples at
		/// exactly the start and the end.
		/// </summary>
		private void expandSectorToRmc(java.util.ArrayList rmcAry, RunDetector.ResultInfo info)
		{
			for (int i = 0; i < info.arySectorOrgDist.size(); i += 2)
			{
				long sectorStart = ((java.lang.Double)info.arySectorOrgDist.get(i)).longValue();
				long sectorEnd = ((java.lang.Double)info.arySectorOrgDist.get(i + 1)).longValue();
				long offset = 0L;
				long tail = 1000L;
				// Remainders realign the stepping to multiples of 200 ms: with start 10150,
				// startRemainder is 150, so the reads after the first land on 9200, 9400 and so
				// on, not 9350.
				long startRemainder = sectorStart % 200L;
				long endRemainder = sectorEnd % 200L;
				java.util.ArrayList leafAry = new java.util.ArrayList();
				int elapsed = 0;
				offset -= 1000L;
				// The first read is interpolated at 1000 ms before the start. If that yields
				// nothing, plain reads are tried up to 10 times, moving one interval later each
				// time.
				jp.mivalia.cr.model.CrCarInfo crCarInfo = this.mgr.getIntermidi(sectorStart + offset);

				if (crCarInfo == null)
				{
					for (int retry = 0; retry < 10; retry++)
					{
						crCarInfo = this.mgr.get(sectorStart + offset);
						if (crCarInfo != null)
						{
							break;
						}
						offset += this.mgr.getInterval();
					}
				}

				bool snapped = false;

				while (crCarInfo != null)
				{
					if (crCarInfo.getUnixtime() >= sectorEnd)
					{
						break;
					}
					string line = jp.mivalia.dp3x.Dp3xManager.readPointAsRmc(crCarInfo);
					jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf leaf = new jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf(line);
					leafAry.add(leaf);
					elapsed += this.mgr.getInterval();
					// Example with a 200 ms interval and start 10150: offset -1000 and elapsed 200
					// give 10150 - 1000 + 200 - 150 = 9200.
					long unixTime = sectorStart + offset + elapsed - startRemainder;

					// When the next grid time first passes the sector start (10200 after 10000 for
					// start 10150), an interpolated sample at exactly the start is read instead.
					// elapsed is stepped back so that the grid resumes at 10200 afterwards, and
					// the flag keeps this from happening twice.
					if (!snapped && unixTime > sectorStart && unixTime - this.mgr.getInterval() < sectorStart)
					{
						unixTime = sectorStart;
						crCarInfo = this.mgr.getIntermidi(unixTime);
						elapsed -= this.mgr.getInterval();
						snapped = true;
					}
					else
					{
						crCarInfo = this.mgr.get(unixTime);
					}
				}

				// Second pass: an interpolated sample exactly at the end, then grid-aligned
				// samples up to 1000 ms past it. For end 20130 the reads are 20200, 20400 and so
				// on.
				crCarInfo = this.mgr.getIntermidi(sectorEnd);
				elapsed = 0;

				while (crCarInfo != null)
				{
					if (crCarInfo.getUnixtime() >= sectorEnd + tail)
					{
						break;
					}
					string line = jp.mivalia.dp3x.Dp3xManager.readPointAsRmc(crCarInfo);
					jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf leaf = new jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf(line);
					leafAry.add(leaf);
					elapsed += this.mgr.getInterval();
					crCarInfo = this.mgr.get(sectorEnd + elapsed - endRemainder);
				}

				// An empty list ends the whole method, so any later pairs in arySectorOrgDist are
				// not expanded.
				if (leafAry.size() == 0)
				{
					return;
				}

				jp.mivalia.qualator.gpsutils.GXYtoRmcArrayAppender appender = new jp.mivalia.qualator.gpsutils.GXYtoRmcArrayAppender();
				// The appender receives the full list, including the lead-in and tail samples,
				// before it is cut down to the sector range.
				appender.setCarStatusArray(leafAry);
				// Leaves are in time order (the first pass stops before the end, the second starts
				// at it), so the loop skips leaves before the start and stops at the first leaf
				// past the end; both interpolated boundary samples are kept.
				for (int j = 0; j < leafAry.size(); j++)
				{
					jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf leaf3 = (jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf)leafAry.get(j);
					long gpsMillis = leaf3.getGpsMillis();
					if (gpsMillis < sectorStart)
					{
						continue;
					}
					if (gpsMillis > sectorEnd)
					{
						break;
					}
					rmcAry.add(leaf3);
				}
			}
		}

		/// <summary>
		/// Finds the rotation that fits the track into the smallest box and stores that angle and
		/// the box size in infoSet. It also stores as infoSet.center the midpoint of the raw
		/// coordinate range. rmcAry must be non-empty, since element 0 is the origin for all
		/// distances.
		/// </summary>
		private void solvCenterPointAndDeg(java.util.ArrayList rmcAry, RunDetector.ResultInfoSet infoSet)
		{
			double minArea = double.MaxValue;
			double bestDeg = 0.0;
			// Coarse search: angles 0, 9, ..., 81, ten in all. A 90 degree turn only swaps the box
			// sides, so larger angles give nothing new; the <= keeps the later angle on a tie.
			double step = 9.0;
			double deg = 0.0;
			while (deg < 90.0)
			{
				double area = this.calcMenseki(rmcAry, deg);
				if (area <= minArea)
				{
					minArea = area;
					bestDeg = deg;
				}
				deg += step;
			}
			// Three refinement passes, each searching plus or minus the previous step around the
			// best angle with 0.4 times that step: a range of 9 with step 3.6, then 3.6 with 1.44,
			// then 1.44 with 0.576. The best angle may move outside 0 to 90 here.
			for (int i = 0; i < 3; i++)
			{
				double centerDeg = bestDeg;
				double range = step;
				step = step * 2.0 / 5.0;
				for (double candidate = centerDeg - range; candidate < centerDeg + range; candidate += step)
				{
					double area = this.calcMenseki(rmcAry, candidate);
					if (area <= minArea)
					{
						minArea = area;
						bestDeg = candidate;
					}
				}
			}
			if (java.lang.System.currentTimeMillis() > 0L)
			{
				double rad = (2.0 * global::System.Math.PI) * (bestDeg / 360.0);
				jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf origin = (jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf)rmcAry.get(0);
				long originLonX = origin.m_LonX128;
				long originLatY = origin.m_LatY128;
				// Extents of the track after rotating by the best angle, used to pick which
				// quarter turn to add.
				double maxX = double.Epsilon;
				double minX = double.MaxValue;
				double maxY = double.Epsilon;
				double minY = double.MaxValue;
				for (int j = 1; j < rmcAry.size(); j++)
				{
					jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf leaf = (jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf)rmcAry.get(j);
					// Distances from the origin point along the lon and lat directions, made
					// negative when the point lies at a smaller coordinate than the origin, giving
					// signed metre offsets on the two axes.
					double dx = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(originLonX, originLatY, leaf.m_LonX128, originLatY);
					double dy = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(originLonX, originLatY, originLonX, leaf.m_LatY128);
					if (originLonX > leaf.m_LonX128)
					{
						dx *= -1.0;
					}
					if (originLatY > leaf.m_LatY128)
					{
						dy *= -1.0;
					}
					// Standard 2D rotation of the offset by rad counter-clockwise.
					double rx = dx * java.lang.Math.cos(rad) - dy * java.lang.Math.sin(rad);
					double ry = dx * java.lang.Math.sin(rad) + dy * java.lang.Math.cos(rad);
					if (rx > maxX)
					{
						maxX = rx;
					}
					if (rx < minX)
					{
						minX = rx;
					}
					if (ry > maxY)
					{
						maxY = ry;
					}
					if (ry < minY)
					{
						minY = ry;
					}
				}
				// The balance is how much further the track reaches on the positive side than on
				// the negative side of each axis. The axis with the larger imbalance decides the
				// turn: a larger y imbalance adds plus or minus 90 degrees, otherwise a
				// non-negative x balance adds 180. Example: x from -40 to 100 gives balance 60, y
				// from -30 to 35 gives 5, so 180 degrees is added.
				double balanceX = maxX - java.lang.Math.abs(minX);
				double balanceY = maxY - java.lang.Math.abs(minY);
				if (java.lang.Math.abs(balanceY) > java.lang.Math.abs(balanceX))
				{
					if (balanceY > 0.0)
					{
						bestDeg += 90.0;
					}
					else
					{
						bestDeg -= 90.0;
					}
				}
				else if (balanceX >= 0.0)
				{
					bestDeg += 180.0;
				}
				// The extents are measured again at the final angle, because a 90 degree turn
				// swaps the box sides that len_xm and len_ym report.
				rad = (2.0 * global::System.Math.PI) * (bestDeg / 360.0);
				maxX = double.Epsilon;
				minX = double.MaxValue;
				maxY = double.Epsilon;
				minY = double.MaxValue;
				for (int j = 1; j < rmcAry.size(); j++)
				{
					jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf leaf = (jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf)rmcAry.get(j);
					double dx = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(originLonX, originLatY, leaf.m_LonX128, originLatY);
					double dy = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(originLonX, originLatY, originLonX, leaf.m_LatY128);
					if (originLonX > leaf.m_LonX128)
					{
						dx *= -1.0;
					}
					if (originLatY > leaf.m_LatY128)
					{
						dy *= -1.0;
					}
					double rx = dx * java.lang.Math.cos(rad) - dy * java.lang.Math.sin(rad);
					double ry = dx * java.lang.Math.sin(rad) + dy * java.lang.Math.cos(rad);
					if (rx > maxX)
					{
						maxX = rx;
					}
					if (rx < minX)
					{
						minX = rx;
					}
					if (ry > maxY)
					{
						maxY = ry;
					}
					if (ry < minY)
					{
						minY = ry;
					}
				}
				infoSet.rotation_deg = bestDeg;
				infoSet.len_xm = maxX - minX;
				infoSet.len_ym = maxY - minY;
			}
			// The center comes from the unrotated coordinates in 1/128 arcsecond units (degrees
			// times 3600 times 128, as the printing elsewhere divides back), taking points from
			// index 1 onward.
			double maxLon = double.Epsilon;
			double minLon = double.MaxValue;
			double maxLat = double.Epsilon;
			double minLat = double.MaxValue;
			for (int i = 1; i < rmcAry.size(); i++)
			{
				jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf leaf3 = (jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf)rmcAry.get(i);
				double lon = leaf3.m_LonX128;
				double lat = leaf3.m_LatY128;
				if (lon > maxLon)
				{
					maxLon = lon;
				}
				if (lon < minLon)
				{
					minLon = lon;
				}
				if (lat > maxLat)
				{
					maxLat = lat;
				}
				if (lat < minLat)
				{
					minLat = lat;
				}
			}
			infoSet.center.mLonX128 = global::IKVM.Runtime.ByteCodeHelper.d2l((maxLon + minLon) / 2.0);
			infoSet.center.mLatY128 = global::IKVM.Runtime.ByteCodeHelper.d2l((maxLat + minLat) / 2.0);
		}

		/// <summary>
		/// Returns the area in square metres of the axis-aligned box around the track points after
		/// rotating them by deg about element 0. solvCenterPointAndDeg minimises it: a straight 100
		/// m by 20 m strip scores 2000 when aligned with the axes, and more at any other angle.
		/// </summary>
		private double calcMenseki(java.util.ArrayList rmcAry, double deg)
		{
			double rad = (2.0 * global::System.Math.PI) * (deg / 360.0);
			jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf origin = (jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf)rmcAry.get(0);
			long originLonX = origin.m_LonX128;
			long originLatY = origin.m_LatY128;
			double maxX = double.Epsilon;
			double minX = double.MaxValue;
			double maxY = double.Epsilon;
			double minY = double.MaxValue;
			for (int i = 1; i < rmcAry.size(); i++)
			{
				jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf leaf = (jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf)rmcAry.get(i);
				double dx = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(originLonX, originLatY, leaf.m_LonX128, originLatY);
				double dy = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(originLonX, originLatY, originLonX, leaf.m_LatY128);
				if (originLonX > leaf.m_LonX128)
				{
					dx *= -1.0;
				}
				if (originLatY > leaf.m_LatY128)
				{
					dy *= -1.0;
				}
				double rx = dx * java.lang.Math.cos(rad) - dy * java.lang.Math.sin(rad);
				double ry = dx * java.lang.Math.sin(rad) + dy * java.lang.Math.cos(rad);
				if (rx > maxX)
				{
					maxX = rx;
				}
				if (rx < minX)
				{
					minX = rx;
				}
				if (ry > maxY)
				{
					maxY = ry;
				}
				if (ry < minY)
				{
					minY = ry;
				}
			}
			double result = (maxX - minX) * (maxY - minY);
			return result;
		}

		/// <summary>
		/// Resets the previous-sample memory so that the first getGx call of a new pass returns 0
		/// and does not difference against another segment's last sample.
		/// </summary>
		private void prepareGx()
		{
			this.preUnixtimems = 0L;
			this.preSpdKmh = 0.0;
		}

		/// <summary>
		/// Returns longitudinal acceleration in G from the speed change since the previous call:
		/// km/h per second divided by 9.8 and by 3.6. Example: 36 then 54 km/h 1000 ms apart gives
		/// 18 / 1 / 9.8 / 3.6, about 0.51 G. Callers must pass samples in time order and call
		/// prepareGx before each new sequence.
		/// </summary>
		private double getGx(jp.mivalia.cr.model.CrCarInfo info)
		{
			double result = 0.0;
			if (this.preUnixtimems != 0L)
			{
				result = (info.getSpdKmh() - this.preSpdKmh) / ((info.getUnixtime() - this.preUnixtimems) / 1000.0) / G / 3.6;
			}
			this.preUnixtimems = info.getUnixtime();
			this.preSpdKmh = info.getSpdKmh();
			return result;
		}

		public static void d(string msg)
		{
			java.lang.System.@out.println(msg);
		}

		/// <summary>
		/// Builds a line segment through the sample at time, turned by that sample's heading: its
		/// two endpoints are lineW metres either side on one axis and margin metres along the
		/// other, all rotated by the negative heading. Returns null when there is no sample at
		/// time, or when neither the later nor the earlier neighbour exists.
		/// </summary>
		private jp.mivalia.qualator.gpsutils.Pec createPec(long time, double lineW, double margin)
		{
			jp.mivalia.cr.model.CrCarInfo crCarInfo = this.mgr.get(time);
			if (crCarInfo == null)
			{
				return null;
			}
			jp.mivalia.qualator.gpsutils.LatLon128 latLon = new jp.mivalia.qualator.gpsutils.LatLon128();
			jp.mivalia.qualator.gpsutils.LatLon128 latLon2 = new jp.mivalia.qualator.gpsutils.LatLon128();
			long lonX = crCarInfo.getLonX128();
			long latY = crCarInfo.getLatY128();
			long step = this.mgr.getInterval();
			// Below 15 km/h the heading is taken across 1000 ms instead of one interval, so the
			// two points used are further apart.
			if (crCarInfo.getSpdKmh() < 15f)
			{
				step = 1000L;
			}
			crCarInfo = this.mgr.get(time + step);

			double deg;

			if (crCarInfo != null)
			{
				deg = jp.mivalia.qualator.gpsutils.FLSingleton.getDegBy2Point(lonX, latY, crCarInfo.getLonX128(), crCarInfo.getLatY128());
			}
			else
			{
				// At the end of the data the heading is taken from the previous sample to this
				// one, keeping the same direction of travel.
				crCarInfo = this.mgr.get(time - this.mgr.getInterval());
				if (crCarInfo == null)
				{
					return null;
				}
				deg = jp.mivalia.qualator.gpsutils.FLSingleton.getDegBy2Point(crCarInfo.getLonX128(), crCarInfo.getLatY128(), lonX, latY);
			}
			double rad = (2.0 * global::System.Math.PI) * (-1.0 * deg / 360.0);
			double mx = lineW * java.lang.Math.cos(rad) - margin * java.lang.Math.sin(rad);
			double my = lineW * java.lang.Math.sin(rad) + margin * java.lang.Math.cos(rad);
			latLon.mLonX128 = lonX;
			latLon.mLatY128 = latY;
			latLon2.mLonX128 = lonX;
			latLon2.mLatY128 = latY;
			// The converted endpoint is read back from latLon, which is preloaded with the sample
			// position.
			jp.mivalia.qualator.gpsutils.FLSingleton.getInstance().convMeterToLatLon128(mx, my, latLon);
			// Negating lineW mirrors the first endpoint across the heading axis to give the
			// second.
			lineW *= -1.0;
			mx = lineW * java.lang.Math.cos(rad) - margin * java.lang.Math.sin(rad);
			my = lineW * java.lang.Math.sin(rad) + margin * java.lang.Math.cos(rad);
			jp.mivalia.qualator.gpsutils.FLSingleton.getInstance().convMeterToLatLon128(mx, my, latLon2);
			// The segment is handed to Pec as a text line of two lon/lat pairs in degrees; %f
			// rounds each to six decimal places.
			jp.mivalia.qualator.gpsutils.Pec result = new jp.mivalia.qualator.gpsutils.Pec(java.lang.String.format("%f,%f,%f,%f\r\n", new object[]
			{
				java.lang.Double.valueOf(latLon.mLonX128 / 3600.0 / 128.0),
				java.lang.Double.valueOf(latLon.mLatY128 / 3600.0 / 128.0),
				java.lang.Double.valueOf(latLon2.mLonX128 / 3600.0 / 128.0),
				java.lang.Double.valueOf(latLon2.mLatY128 / 3600.0 / 128.0)
			}));
			return result;
		}

		/// <summary>
		/// Returns the first time, in ms as a double, at which the track between fromTime and
		/// toTime crosses pec, testing each pair of consecutive samples. Returns 0 when it never
		/// crosses or the data runs out, which callers treat as no crossing.
		/// </summary>
		private double getCrossTime(long fromTime, long toTime, jp.mivalia.qualator.gpsutils.Pec pec)
		{
			jp.mivalia.cr.model.CrCarInfo crCarInfo = new jp.mivalia.cr.model.CrCarInfo();
			for (long time = fromTime; time <= toTime; time += this.mgr.getInterval())
			{
				jp.mivalia.cr.model.CrCarInfo next = this.mgr.get(time);
				if (next == null)
				{
					break;
				}
				crCarInfo.overwrite(next);
				next = this.mgr.get(time + this.mgr.getInterval());
				if (next == null)
				{
					break;
				}
				double crossTime = pec.getCrossTime(crCarInfo, next);
				if (crossTime > 0.0)
				{
					return crossTime;
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Moves every run after the first in each group so that its start position coincides with
		/// the first run's start, by rewriting the log file. The first run is not moved, so pecs
		/// already built from it still line up.
		/// </summary>
		private void adjustStartPos()
		{
			RunDetector.d("スタート地点の調整");
			java.util.Date date = new java.util.Date();
			java.util.ArrayList adjustAry = new java.util.ArrayList();
			for (int i = 0; i < this.aryAttackInfo.size(); i++)
			{
				if (((java.util.ArrayList)this.aryAttackInfo.get(i)).size() != 0)
				{
					RunDetector.AttackInfo attackInfo = (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(i)).get(0);
					this.cal.setTimeInMillis(attackInfo.unixtimems_start);
					RunDetector.d(this.sdf.format(this.cal.getTime()) + "のデータを基準に位置調整を行います。");
					jp.mivalia.qualator.gpsutils.Pec pec = this.createPec(attackInfo.unixtimems_start, 5.0, 5.0);
					java.lang.System.@out.println("0," + pec.ToString());
					pec = this.createPec(attackInfo.unixtimems_goal, 5.0, 0.0);
					java.lang.System.@out.println("1," + pec.ToString());
					// The reference start position, against which each later run's start offset is
					// measured.
					jp.mivalia.cr.model.CrCarInfo crCarInfo = this.mgr.get(attackInfo.unixtimems_start);
					long lonX = crCarInfo.getLonX128();
					long latY = crCarInfo.getLatY128();
					for (int j = 0; j < ((java.util.ArrayList)this.aryAttackInfo.get(i)).size(); j++)
					{
						RunDetector.AttackInfo runInfo = (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(i)).get(j);
						if (j == 0)
						{
							java.lang.System.@out.println("size: " + ((java.util.ArrayList)this.aryAttackInfo.get(i)).size());
							java.lang.System.@out.println(runInfo.ToString());
						}
						else
						{
							date.setTime(runInfo.unixtimems_start);
							java.lang.System.@out.println("\t" + date.ToString());
							crCarInfo = this.mgr.get(runInfo.unixtimems_start);
							// Signed metre offsets from the reference start to this run's start,
							// computed as in solvCenterPointAndDeg. They are negated below so that
							// adding them moves the run onto the reference.
							double dx = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(lonX, latY, crCarInfo.getLonX128(), latY);
							double dy = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(lonX, latY, lonX, crCarInfo.getLatY128());
							if (lonX > crCarInfo.getLonX128())
							{
								dx *= -1.0;
							}
							if (latY > crCarInfo.getLatY128())
							{
								dy *= -1.0;
							}
							RunDetector.AdjustInfo adjustInfo = new RunDetector.AdjustInfo(this);
							adjustInfo.dx = -1.0 * dx;
							adjustInfo.dy = -1.0 * dy;
							adjustInfo.unixtimems_from = runInfo.unixtimems_start;
							// The shift covers only this run's start-to-stop time range, leaving
							// the data between runs untouched.
							adjustInfo.unixtimems_to = runInfo.unixtimems_stop;
							adjustAry.add(adjustInfo);
						}
					}
				}
			}
			if (java.lang.System.currentTimeMillis() > 0L)
			{
				// The path must be read before close, and the manager must be reopened afterwards.
				// The file is rewritten while no manager holds it, and later steps of doCheck read
				// the shifted data through mgr.
				string fileAbsolutePath = this.mgr.getFileAbsolutePath();
				this.mgr.close();
				this.mgr = null;
				for (int k = 0; k < adjustAry.size(); k++)
				{
					RunDetector.AdjustInfo adjustInfo = (RunDetector.AdjustInfo)adjustAry.get(k);
					jp.mivalia.dp3x.Dp3xManager.offsetDp3xFile(fileAbsolutePath, adjustInfo.unixtimems_from, adjustInfo.unixtimems_to, adjustInfo.dx, adjustInfo.dy);
					this.cal.setTimeInMillis(adjustInfo.unixtimems_from);
					RunDetector.d(new java.lang.StringBuilder(this.sdf.format(this.cal.getTime())).append("のオフセットx,y => ").append(adjustInfo.dx).append(",").append(adjustInfo.dy).ToString());
				}
				this.mgr = new jp.mivalia.dp3x.Dp3xManager(new java.io.File(fileAbsolutePath));
			}
		}

		/// <summary>
		/// Returns the crossing times of run info at refInfo's start line and checkpoints: the
		/// start crossing first, then one entry per checkpoint, with MaxValue where no crossing was
		/// found. Returns null when refInfo lacks a start or goal pec, and an empty list when it
		/// has no checkpoints.
		/// </summary>
		private java.util.ArrayList getCrossByCp(RunDetector.AttackInfo info, RunDetector.AttackInfo refInfo)
		{
			if (refInfo.startpec == null)
			{
				return null;
			}
			if (refInfo.goalpec == null)
			{
				return null;
			}
			this.cal.setTimeInMillis(info.unixtimems_start);
			RunDetector.d("start:" + this.sdf.format(this.cal.getTime()));
			this.cal.setTimeInMillis(info.unixtimems_stop);
			RunDetector.d("stop:" + this.sdf.format(this.cal.getTime()));
			java.util.ArrayList crossAry = new java.util.ArrayList();
			int cpPos = 0;
			if (refInfo.cpAry.size() == 0)
			{
				RunDetector.d("ary size:" + refInfo.cpAry.size());
				return new java.util.ArrayList();
			}
			RunDetector.CheckPoint checkPoint = (RunDetector.CheckPoint)refInfo.cpAry.get(cpPos);
			jp.mivalia.cr.model.CrCarInfo nextInfo = new jp.mivalia.cr.model.CrCarInfo();
			long time = info.unixtimems_start;
			// First phase: the first crossing of the reference start line. Its loop variable
			// carries over, so the checkpoint search begins there.
			for (; time <= info.unixtimems_stop - this.mgr.getInterval(); time += this.mgr.getInterval())
			{
				nextInfo.overwrite(this.mgr.get(time + this.mgr.getInterval()));
				jp.mivalia.cr.model.CrCarInfo curInfo = this.mgr.get(time);
				double startCross = refInfo.startpec.getCrossTime(curInfo, nextInfo);
				if (startCross > 0.0)
				{
					RunDetector.d(new java.lang.StringBuilder("start pec cross:").append(startCross).ToString());
					crossAry.add(java.lang.Double.valueOf(startCross));
					break;
				}
			}
			this.cal.setTimeInMillis(this.mgr.get(time).getUnixtime());
			RunDetector.d("fetched start:" + this.sdf.format(this.cal.getTime()));
			// A crossing only counts if the speed is within 60% to 140% of the reference
			// checkpoint speed: 80 km/h at the reference accepts 48 to 112 km/h. It must also run
			// within 90 degrees of the reference heading, which rejects passes in the opposite
			// direction.
			float minSpdKmh = (float)(checkPoint.spdKmh * 0.6);
			float maxSpdKmh = (float)(checkPoint.spdKmh * 1.4);
			int count = 0;

			// Checkpoints must be crossed in order; a crossing of a later checkpoint is ignored
			// until all earlier ones have matched.
			for (; time <= info.unixtimems_stop - this.mgr.getInterval(); time += this.mgr.getInterval())
			{
				count++;
				nextInfo.overwrite(this.mgr.get(time + this.mgr.getInterval()));
				jp.mivalia.cr.model.CrCarInfo curInfo = this.mgr.get(time);
				double moveDeg = jp.mivalia.qualator.gpsutils.FLSingleton.getDegBy2Point(curInfo.getLonX128(), curInfo.getLatY128(), nextInfo.getLonX128(), nextInfo.getLatY128());
				double crossTime = checkPoint.pec.getCrossTime(curInfo, nextInfo);
				if (crossTime <= 0.0)
				{
					continue;
				}
				this.cal.setTimeInMillis(global::IKVM.Runtime.ByteCodeHelper.d2l(crossTime));
				RunDetector.d(" plain cross:" + this.sdf.format(this.cal.getTime()));
				float spdKmh = curInfo.getSpdKmh();
				if (spdKmh < minSpdKmh || spdKmh > maxSpdKmh)
				{
					RunDetector.d(new java.lang.StringBuilder("速度フィルタの為、除外:").append(minSpdKmh).append(",").append(maxSpdKmh).append("(").append(spdKmh).append(")").ToString());
				}
				else
				{
					double deltaDeg = jp.mivalia.qualator.gpsutils.FLSingleton.getDeltaDegree(checkPoint.deg, moveDeg);
					if (deltaDeg > 90.0)
					{
						RunDetector.d(new java.lang.StringBuilder("角度フィルタの為、除外:").append(checkPoint.deg).append(",").append(moveDeg).append("(").append(deltaDeg).append(")").ToString());
					}
					else
					{
						crossAry.add(java.lang.Double.valueOf(crossTime));
						cpPos++;
						if (cpPos >= refInfo.cpAry.size())
						{
							RunDetector.d("over cpsize: " + cpPos + "," + refInfo.cpAry.size());
							break;
						}
						RunDetector.d("cppos:" + cpPos);
						checkPoint = (RunDetector.CheckPoint)refInfo.cpAry.get(cpPos);
						if (cpPos >= 2)
						{
							RunDetector.d(java.lang.String.format("%d,%f,%f,%f,%f", new object[]
							{
								java.lang.Integer.valueOf(cpPos + 1),
								java.lang.Double.valueOf(checkPoint.pec.mLonX1_128 / 128.0 / 3600.0),
								java.lang.Double.valueOf(checkPoint.pec.mLatY1_128 / 128.0 / 3600.0),
								java.lang.Double.valueOf(checkPoint.pec.mLonX2_128 / 128.0 / 3600.0),
								java.lang.Double.valueOf(checkPoint.pec.mLatY2_128 / 128.0 / 3600.0)
							}));
							RunDetector.d("tmp cnt:" + count);
						}
						minSpdKmh = (float)(checkPoint.spdKmh * 0.6);
						maxSpdKmh = (float)(checkPoint.spdKmh * 1.4);
					}
				}
			}
			RunDetector.d("cnt:" + count);
			// Pads with MaxValue until the list is as long as the reference checkpoint list. With
			// 5 checkpoints and the start plus two matched (size 3), this adds two, giving size 5
			// and leaving only the last slot open.
			for (int i = crossAry.size() - 1; i < refInfo.cpAry.size() - 1; i++)
			{
				crossAry.add(java.lang.Double.valueOf(double.MaxValue));
			}
			// If not every checkpoint matched, the last checkpoint alone is searched again over
			// the whole run, with a stricter 45 degree heading limit. Its time fills the last
			// slot, so 5 checkpoints with 2 matched end as [start, c1, c2, MAX, MAX, c5 or MAX].
			if (crossAry.size() <= refInfo.cpAry.size())
			{
				cpPos = refInfo.cpAry.size() - 1;
				checkPoint = (RunDetector.CheckPoint)refInfo.cpAry.get(cpPos);
				minSpdKmh = (float)(checkPoint.spdKmh * 0.6);
				maxSpdKmh = (float)(checkPoint.spdKmh * 1.4);
				for (time = info.unixtimems_start; time <= info.unixtimems_stop - this.mgr.getInterval(); time += this.mgr.getInterval())
				{
					nextInfo.overwrite(this.mgr.get(time + this.mgr.getInterval()));
					jp.mivalia.cr.model.CrCarInfo curInfo = this.mgr.get(time);
					float spdKmh = curInfo.getSpdKmh();
					if (spdKmh < minSpdKmh || spdKmh > maxSpdKmh)
					{
						continue;
					}
					double moveDeg = jp.mivalia.qualator.gpsutils.FLSingleton.getDegBy2Point(curInfo.getLonX128(), curInfo.getLatY128(), nextInfo.getLonX128(), nextInfo.getLatY128());
					double deltaDeg = jp.mivalia.qualator.gpsutils.FLSingleton.getDeltaDegree(checkPoint.deg, moveDeg);
					if (deltaDeg > 45.0)
					{
						continue;
					}
					double crossTime = checkPoint.pec.getCrossTime(curInfo, nextInfo);
					if (crossTime <= 0.0)
					{
						continue;
					}
					crossAry.add(java.lang.Double.valueOf(crossTime));
					cpPos++;
					if (cpPos >= refInfo.cpAry.size())
					{
						break;
					}
					checkPoint = (RunDetector.CheckPoint)refInfo.cpAry.get(cpPos);
					minSpdKmh = (float)(checkPoint.spdKmh * 0.6);
					maxSpdKmh = (float)(checkPoint.spdKmh * 1.4);
				}
				// When the retry finds nothing, MaxValue fills the last slot, so the result still
				// has one more entry than there are checkpoints.
				if (crossAry.size() <= refInfo.cpAry.size())
				{
					crossAry.add(java.lang.Double.valueOf(double.MaxValue));
				}
			}
			return crossAry;
		}

		/// <summary>
		/// Prints each group's size and, for each run, its start date followed by its crossing
		/// times in seconds from its first crossing, with UNDEF for MaxValue entries. Runs whose
		/// crossing list is null print only the date.
		/// </summary>
		private void printDetectResult()
		{
			java.util.Date date = new java.util.Date();
			for (int i = 0; i < this.aryAttackInfo.size(); i++)
			{
				for (int j = 0; j < ((java.util.ArrayList)this.aryAttackInfo.get(i)).size(); j++)
				{
					RunDetector.AttackInfo attackInfo = (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(i)).get(j);

					if (j == 0)
					{
						java.lang.System.@out.println("size: " + ((java.util.ArrayList)this.aryAttackInfo.get(i)).size());
						date.setTime(attackInfo.unixtimems_start);
						java.lang.System.@out.print(" " + date.ToString() + "\t");
					}
					else
					{
						date.setTime(attackInfo.unixtimems_start);
						java.lang.System.@out.print(" " + date.ToString() + "\t");
					}
					java.util.ArrayList aryCrossUnixTimems = attackInfo.aryCrossUnixTimems;
					if (aryCrossUnixTimems != null)
					{
						string text = "";
						double startTime = ((java.lang.Double)aryCrossUnixTimems.get(0)).doubleValue();
						for (int k = 0; k < aryCrossUnixTimems.size(); k++)
						{
							if (((java.lang.Double)aryCrossUnixTimems.get(k)).doubleValue() != double.MaxValue)
							{
								text += java.lang.String.format("%.3f ", new object[]
								{
									java.lang.Double.valueOf((((java.lang.Double)aryCrossUnixTimems.get(k)).doubleValue() - startTime) / 1000.0)
								});
							}
							else
							{
								text += "UNDEF ";
							}
						}
						java.lang.System.@out.println(text);
					}
				}
			}
		}

		/// <summary>
		/// Formats a sample's time with the shared calendar and format, or returns "[nodata]" for
		/// null.
		/// </summary>
		private string toDateString(jp.mivalia.cr.model.CrCarInfo info)
		{
			if (info == null)
			{
				return "[nodata]";
			}
			this.cal.setTimeInMillis(info.getUnixtime());
			return this.sdf.format(this.cal.getTime());
		}

		/// <summary>
		/// Opens the log through a new manager; doCheck must be called before any of the output
		/// methods have data.
		/// </summary>
		public RunDetector(string dp3xpath)
		{
			this.mgr = null;
			this.aryAttackInfo = new java.util.ArrayList();
			this.aryResultInfoSet = new java.util.ArrayList();
			this.cal = java.util.Calendar.getInstance();
			this.sdf = new java.text.SimpleDateFormat("HH:mm:ss.S");
			this.preUnixtimems = 0L;
			this.preSpdKmh = 0.0;
			this.mgr = new jp.mivalia.dp3x.Dp3xManager(new java.io.File(dp3xpath));
		}

		/// <summary>
		/// Closes the manager once; later calls do nothing because mgr is null.
		/// </summary>
		public virtual void close()
		{
			if (this.mgr != null)
			{
				this.mgr.close();
				this.mgr = null;
			}
		}

		/// <summary>
		/// Draws an image for each result set that has results, runs, and more than two reference
		/// checkpoints, using the prefix "course" plus the set index. A failure in one set is
		/// caught and skipped, so the rest are still drawn.
		/// </summary>
		public virtual void createAcImage()
		{
			for (int i = 0; i < this.aryResultInfoSet.size(); i++)
			{
				AcImageGenerator acImageGenerator = new AcImageGenerator();
				if (((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i)).infoAry.size() != 0)
				{
					if (((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i)).aryAttackInfo.size() != 0)
					{
						if (((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i)).@base.cpAry.size() > 2)
						{
							try
							{
								acImageGenerator.setResultInfoSet((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i), ((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i)).aryAttackInfo, java.lang.String.format("course%d_", new object[]
								{
									java.lang.Integer.valueOf(i)
								}));
								acImageGenerator.drawGraph();
							}
							catch (global::System.Exception)
							{
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same as createAcImage, but writes into outdir with names prefixed by fileprefix and the
		/// set index.
		/// </summary>
		public virtual void createAcImageAs(string outdir, string fileprefix)
		{
			for (int i = 0; i < this.aryResultInfoSet.size(); i++)
			{
				AcImageGenerator acImageGenerator = new AcImageGenerator();
				acImageGenerator.setBaseDir(outdir);
				if (((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i)).infoAry.size() != 0)
				{
					if (((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i)).aryAttackInfo.size() != 0)
					{
						if (((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i)).@base.cpAry.size() > 2)
						{
							try
							{
								acImageGenerator.setResultInfoSet((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i), ((RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i)).aryAttackInfo, java.lang.String.format("%s.%d.", new object[]
								{
									fileprefix,
									java.lang.Integer.valueOf(i)
								}));
								acImageGenerator.drawGraph();
							}
							catch (global::System.Exception)
							{
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For every result in every set, expands its sectors into RMC leaves and turns them into
		/// JsCoor points around one shared center. The first result that yields any leaves fixes
		/// the set's center and rotation, so all results of a set are placed in the same frame.
		/// </summary>
		public virtual void prepareJsCoor()
		{
			for (int i = 0; i < this.aryResultInfoSet.size(); i++)
			{
				RunDetector.ResultInfoSet resultInfoSet = (RunDetector.ResultInfoSet)this.aryResultInfoSet.get(i);
				if (resultInfoSet.aryAryJsCoor == null)
				{
					resultInfoSet.aryAryJsCoor = new java.util.ArrayList();
				}
				for (int j = 0; j < resultInfoSet.infoAry.size(); j++)
				{
					java.util.ArrayList rmcAry = new java.util.ArrayList();
					RunDetector.ResultInfo resultInfo = (RunDetector.ResultInfo)resultInfoSet.infoAry.get(j);
					// The first pair's start and end; the end is matched below to find where the
					// next pair begins.
					long sectorStart = ((java.lang.Double)resultInfo.arySectorOrgDist.get(0)).longValue();
					long sectorEnd = ((java.lang.Double)resultInfo.arySectorOrgDist.get(1)).longValue();
					this.expandSectorToRmc(rmcAry, resultInfo);
					if (rmcAry.size() != 0)
					{
						if (resultInfoSet.center == null)
						{
							resultInfoSet.center = new jp.mivalia.qualator.gpsutils.LatLon128();
							this.solvCenterPointAndDeg(rmcAry, resultInfoSet);
						}
						java.util.ArrayList coorAry = new java.util.ArrayList();
						int sectorPos = 0;
						// baseTime is passed to each JsCoor. It is shifted at every sector
						// boundary by the total length of the sectors before it, so that, measured
						// from baseTime, sector 2 starts 30000 ms in when sector 1 lasted 30000
						// ms, even if the two sectors come from different runs.
						long baseTime = sectorStart;
						long skipped = 0L;
						for (int k = 0; k < rmcAry.size(); k++)
						{
							coorAry.add(new jp.mivalia.qualator.gpsutils.JsCoor((jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf)rmcAry.get(k), baseTime, resultInfoSet.center));
							// The boundary is found by a leaf whose mMillis equals the current
							// sector end, which relies on the interpolated end sample that
							// expandSectorToRmc adds. The size guard makes sure a next pair
							// exists.
							if (((jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf)rmcAry.get(k)).mMillis == sectorEnd && sectorPos < resultInfo.arySectorOrgDist.size() - 2)
							{
								skipped += ((java.lang.Double)resultInfo.arySectorOrgDist.get(sectorPos + 1)).longValue() - ((java.lang.Double)resultInfo.arySectorOrgDist.get(sectorPos)).longValue();
								sectorPos += 2;
								sectorStart = ((java.lang.Double)resultInfo.arySectorOrgDist.get(sectorPos)).longValue();
								baseTime = sectorStart - skipped;
								sectorEnd = ((java.lang.Double)resultInfo.arySectorOrgDist.get(sectorPos + 1)).longValue();
							}
						}
						resultInfoSet.aryAryJsCoor.add(coorAry);
					}
				}
			}
		}

		/// <summary>
		/// Runs the whole detection: it finds runs in every log segment, groups them by course,
		/// merges groups that share the start and goal lines, aligns start positions, times every
		/// run at its group's checkpoints, and builds the result sets. Call it once after
		/// construction; it adds to aryAttackInfo and aryResultInfoSet without clearing them.
		/// </summary>
		public virtual void doCheck()
		{
			java.util.ArrayList fieldOrigineAry = this.mgr.getFieldOrigineAry();
			java.util.ArrayList detectedAry = new java.util.ArrayList();
			for (int i = 0; i < fieldOrigineAry.size(); i++)
			{
				// Segment origins with the same time as the one before are skipped, so a segment
				// is scanned only once.
				if (i <= 0 || ((jp.mivalia.dp3x.FieldOrigine)fieldOrigineAry.get(i)).unixtimems != ((jp.mivalia.dp3x.FieldOrigine)fieldOrigineAry.get(i - 1)).unixtimems)
				{
					long origineTime = ((jp.mivalia.dp3x.FieldOrigine)fieldOrigineAry.get(i)).unixtimems;
					int elapsed = 0;
					this.prepareGx();
					jp.mivalia.cr.model.CrCarInfo crCarInfo = this.mgr.get(origineTime);
					RunDetector.AttackInfo attackInfo = new RunDetector.AttackInfo(this, this.mgr);
					while (crCarInfo != null)
					{
						double gx = this.getGx(crCarInfo);
						crCarInfo.setGx((float)gx);
						// update may itself read ahead through later samples, but this walk
						// continues from its own position. A new AttackInfo therefore starts at
						// the sample after the one that ended the previous run.
						attackInfo.update(crCarInfo);
						if (attackInfo.getState() == RunDetector.AttackInfo.STATE_STOP)
						{
							this.cal.setTimeInMillis(crCarInfo.getUnixtime());
							RunDetector.d("STATE_STOP:" + this.sdf.format(this.cal.getTime()));
							detectedAry.add(attackInfo);
							attackInfo = new RunDetector.AttackInfo(this, this.mgr);
						}
						elapsed += this.mgr.getInterval();
						crCarInfo = this.mgr.get(origineTime + elapsed);
					}
				}
			}
			// Two runs count as the same course only if their start positions are at most 8 metres
			// apart.
			double sameCourseDist = 8.0;
			jp.mivalia.cr.model.CrCarInfo nextInfo = new jp.mivalia.cr.model.CrCarInfo();
			// Runs are taken from last to first, so each new group is headed by the latest run
			// that founded it. Runs without checkpoints are dropped.
			for (int j = detectedAry.size() - 1; j >= 0; j--)
			{
				RunDetector.AttackInfo detected = (RunDetector.AttackInfo)detectedAry.get(j);
				if (detected.cpAry.size() == 0)
				{
					continue;
				}
				bool found = false;
				for (int k = 0; k < this.aryAttackInfo.size(); k++)
				{
					if (((java.util.ArrayList)this.aryAttackInfo.get(k)).size() == 0)
					{
						continue;
					}
					RunDetector.AttackInfo refInfo = (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(k)).get(0);
					double dist = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(detected.lonx128, detected.laty128, refInfo.lonx128, refInfo.laty128);
					if (dist > sameCourseDist)
					{
						continue;
					}
					// The run is scanned backwards from its stop, each step passing the earlier
					// and the later sample to the goal pec. Any crossing of the reference goal
					// line joins the run to the group.
					for (long time = detected.unixtimems_stop; time >= detected.unixtimems_start; time -= this.mgr.getInterval())
					{
						jp.mivalia.cr.model.CrCarInfo curInfo = this.mgr.get(time);
						if (curInfo == null)
						{
							break;
						}
						nextInfo.overwrite(curInfo);
						curInfo = this.mgr.get(time - this.mgr.getInterval());
						if (curInfo == null)
						{
							break;
						}
						double crossTime = refInfo.goalpec.getCrossTime(curInfo, nextInfo);
						if (crossTime <= 0.0)
						{
							continue;
						}
						((java.util.ArrayList)this.aryAttackInfo.get(k)).add(detected);
						found = true;
						break;
					}
					if (found)
					{
						break;
					}
				}
				if (!found)
				{
					java.util.ArrayList newGroup = new java.util.ArrayList();
					newGroup.add(detected);
					this.aryAttackInfo.add(newGroup);
				}
			}
			// Groups are sorted by size, largest first, so the merging below folds smaller groups
			// into larger ones.
			java.util.Collections.sort(this.aryAttackInfo, new RunDetector.AttackInfoComparator(this));
			for (int l = 0; l < this.aryAttackInfo.size(); l++)
			{
				if (((java.util.ArrayList)this.aryAttackInfo.get(l)).size() == 0)
				{
					continue;
				}
				RunDetector.AttackInfo baseInfo = (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(l)).get(0);
				// The goal line is rebuilt from the base run's goal time for the merge test below.
				jp.mivalia.qualator.gpsutils.Pec goalPec = this.createPec(baseInfo.unixtimems_goal, 5.0, 0.0);
				for (int m = l + 1; m < this.aryAttackInfo.size(); m++)
				{
					if (((java.util.ArrayList)this.aryAttackInfo.get(m)).size() == 0)
					{
						continue;
					}
					RunDetector.AttackInfo other = (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(m)).get(0);
					long otherStart = other.unixtimems_start;
					long otherStop = other.unixtimems_stop;
					// Groups whose first run never crosses this base's start line are left alone.
					double startCross = this.getCrossTime(otherStart, otherStop, baseInfo.startpec);
					if (startCross == 0.0)
					{
						continue;
					}
					// A group that crosses the start line but started more than 8 m away has each
					// of its runs re-anchored to the local speed minimum at or before its
					// start-line crossing. Checkpoints at or before that new start are dropped.
					double dist = jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(baseInfo.lonx128, baseInfo.laty128, other.lonx128, other.laty128);
					if (dist > sameCourseDist)
					{
						for (int n = 0; n < ((java.util.ArrayList)this.aryAttackInfo.get(m)).size(); n++)
						{
							RunDetector.AttackInfo target = (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(m)).get(n);
							double crossTime = this.getCrossTime(target.unixtimems_start, target.unixtimems_stop, baseInfo.startpec);
							// A run that never crosses the base start line keeps its own start.
							if (crossTime == 0.0)
							{
								continue;
							}
							jp.mivalia.cr.model.CrCarInfo startInfo = this.mgr.get(global::IKVM.Runtime.ByteCodeHelper.d2l(crossTime));
							double minSpdKmh = startInfo.getSpdKmh();
							long minSpdTime = startInfo.getUnixtime();
							// Walks back from the crossing while earlier speeds are no higher.
							// Speeds 30, 20, 12, 4, then 6 going back stop at the 4 km/h sample.
							while (startInfo != null)
							{
								double spdKmh = startInfo.getSpdKmh();
								if (minSpdKmh < spdKmh)
								{
									break;
								}
								minSpdTime = startInfo.getUnixtime();
								minSpdKmh = startInfo.getSpdKmh();
								startInfo = this.mgr.get(startInfo.getUnixtime() - this.mgr.getInterval());
							}
							startInfo = this.mgr.get(minSpdTime);
							target.unixtimems_start = minSpdTime;
							target.lonx128 = startInfo.getLonX128();
							target.laty128 = startInfo.getLatY128();
							java.util.ArrayList removeAry = new java.util.ArrayList();
							for (int p = 0; p < target.cpAry.size(); p++)
							{
								RunDetector.CheckPoint checkPoint = (RunDetector.CheckPoint)target.cpAry.get(p);
								if (checkPoint.unixtimems <= target.unixtimems_start)
								{
									removeAry.add(checkPoint);
								}
							}
							for (int q = 0; q < removeAry.size(); q++)
							{
								target.cpAry.remove(removeAry.get(q));
							}
						}
					}
					// The whole group merges only if its first run also crosses this base's goal
					// line; its runs are appended to group l and the group is emptied in place, so
					// later indexes are unchanged.
					bool goalCrossed = false;
					for (long time = other.unixtimems_stop; time >= other.unixtimems_start; time -= this.mgr.getInterval())
					{
						jp.mivalia.cr.model.CrCarInfo curInfo = this.mgr.get(time);
						if (curInfo == null)
						{
							break;
						}
						nextInfo.overwrite(curInfo);
						curInfo = this.mgr.get(time - this.mgr.getInterval());
						if (curInfo == null)
						{
							break;
						}
						double goalCross = goalPec.getCrossTime(curInfo, nextInfo);
						if (goalCross > 0.0)
						{
							goalCrossed = true;
							break;
						}
					}
					if (goalCrossed)
					{
						for (int n = 0; n < ((java.util.ArrayList)this.aryAttackInfo.get(m)).size(); n++)
						{
							((java.util.ArrayList)this.aryAttackInfo.get(l)).add((RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(m)).get(n));
						}
						((java.util.ArrayList)this.aryAttackInfo.get(m)).clear();
					}
				}
			}
			// Positions are aligned before checkpoint crossings are computed, since those tests
			// compare positions against the base run's pecs.
			this.adjustStartPos();
			for (int i2 = 0; i2 < this.aryAttackInfo.size(); i2++)
			{
				if (((java.util.ArrayList)this.aryAttackInfo.get(i2)).size() == 0)
				{
					continue;
				}
				RunDetector.AttackInfo baseInfo = (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(i2)).get(0);
				if (baseInfo.cpAry.size() == 0)
				{
					continue;
				}
				// Logs the start line as index 0 and each checkpoint line as index 1 onward, each
				// as two lon/lat endpoints in degrees.
				RunDetector.d(java.lang.String.format("%d,%f,%f,%f,%f", new object[]
				{
					java.lang.Integer.valueOf(0),
					java.lang.Double.valueOf(baseInfo.startpec.mLonX1_128 / 128.0 / 3600.0),
					java.lang.Double.valueOf(baseInfo.startpec.mLatY1_128 / 128.0 / 3600.0),
					java.lang.Double.valueOf(baseInfo.startpec.mLonX2_128 / 128.0 / 3600.0),
					java.lang.Double.valueOf(baseInfo.startpec.mLatY2_128 / 128.0 / 3600.0)
				}));
				for (int cpIndex = 0; cpIndex < baseInfo.cpAry.size(); cpIndex++)
				{
					jp.mivalia.qualator.gpsutils.Pec cpPec = ((RunDetector.CheckPoint)baseInfo.cpAry.get(cpIndex)).pec;
					RunDetector.d(java.lang.String.format("%d,%f,%f,%f,%f", new object[]
					{
						java.lang.Integer.valueOf(cpIndex + 1),
						java.lang.Double.valueOf(cpPec.mLonX1_128 / 128.0 / 3600.0),
						java.lang.Double.valueOf(cpPec.mLatY1_128 / 128.0 / 3600.0),
						java.lang.Double.valueOf(cpPec.mLonX2_128 / 128.0 / 3600.0),
						java.lang.Double.valueOf(cpPec.mLatY2_128 / 128.0 / 3600.0)
					}));
				}
				for (int runIndex = 0; runIndex < ((java.util.ArrayList)this.aryAttackInfo.get(i2)).size(); runIndex++)
				{
					RunDetector.AttackInfo run = (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(i2)).get(runIndex);
					this.cal.setTimeInMillis(run.unixtimems_start);
					RunDetector.d("交差判定中:" + this.sdf.format(this.cal.getTime()));
					run.aryCrossUnixTimems = this.getCrossByCp(run, baseInfo);
				}
				java.util.ArrayList resultAry = new java.util.ArrayList();
				RunDetector.ResultInfoSet resultInfoSet = new RunDetector.ResultInfoSet(this);
				resultInfoSet.infoAry = resultAry;
				resultInfoSet.@base = baseInfo;
				java.util.ArrayList group = (java.util.ArrayList)this.aryAttackInfo.get(i2);
				resultInfoSet.aryAttackInfo = group;
				RunDetector.AttackInfoStartTimeComparator comparator = new RunDetector.AttackInfoStartTimeComparator(this);
				java.util.Collections.sort(group, comparator);
				// After sorting by start time, the last run is the Latest result.
				resultAry.add(new RunDetector.ResultInfo(this, (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(i2)).get(((java.util.ArrayList)this.aryAttackInfo.get(i2)).size() - 1), "Latest", this.mgr.getFileAbsolutePath()));
				java.util.Collections.sort(group, new RunDetector.AttackInfoLapTimeComparator(this));
				// This compares object references. ResultInfo stores the same boxed values as the
				// run, so the test is true only when the fastest run is not the one already added
				// as Latest; otherwise the second fastest, if any, is added instead.
				if (((RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(i2)).get(0)).aryCrossUnixTimems.get(0) != ((RunDetector.ResultInfo)resultAry.get(0)).arySectorOrgDist.get(0))
				{
					resultAry.add(new RunDetector.ResultInfo(this, (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(i2)).get(0), "Best", this.mgr.getFileAbsolutePath()));
				}
				else if (((java.util.ArrayList)this.aryAttackInfo.get(i2)).size() > 1)
				{
					resultAry.add(new RunDetector.ResultInfo(this, (RunDetector.AttackInfo)((java.util.ArrayList)this.aryAttackInfo.get(i2)).get(1), "2nd best", this.mgr.getFileAbsolutePath()));
				}
				java.util.ArrayList bestSectorAry = new java.util.ArrayList();
				RunDetector.AttackInfoSectorTimeComparator attackInfoSectorTimeComparator = new RunDetector.AttackInfoSectorTimeComparator(this);
				// Sector k runs from crossing k-1 to crossing k. For each sector the group is
				// re-sorted and its fastest run is taken, so BestBest joins the best sector of
				// possibly different runs.
				for (int sector = 0; sector < baseInfo.cpAry.size(); sector++)
				{
					attackInfoSectorTimeComparator.setTargetSector(sector + 1);
					java.util.Collections.sort(group, attackInfoSectorTimeComparator);
					bestSectorAry.add((RunDetector.AttackInfo)group.get(0));
				}
				resultAry.add(new RunDetector.ResultInfo(this, bestSectorAry, "BestBest", this.mgr.getFileAbsolutePath()));
				// Leaves the group in start-time order; the result set refers to this same list.
				java.util.Collections.sort(group, comparator);
				this.aryResultInfoSet.add(resultInfoSet);
			}
			RunDetector.d("判定結果の表示");
			this.printDetectResult();
		}

		/// <summary>
		/// A metre shift to add to every position between unixtimems_from and unixtimems_to when
		/// the log is rewritten.
		/// </summary>
		public class AdjustInfo
		{
			public double dx;
			public double dy;
			public long unixtimems_from;
			public long unixtimems_to;

			public AdjustInfo(RunDetector rd)
			{
				this.dx = 0.0;
				this.dy = 0.0;
				this.unixtimems_from = 0L;
				this.unixtimems_to = 0L;
			}
		}

		/// <summary>
		/// The results for one course group: infoAry holds Latest, then Best or 2nd best, then
		/// BestBest. aryAryJsCoor holds one coordinate list per result. center, rotation_deg and
		/// the len fields describe the track's fitted box in metres.
		/// </summary>
		public class ResultInfoSet
		{
			public java.util.ArrayList infoAry;
			public RunDetector.AttackInfo @base;
			// The group's runs; groups without a result set are skipped, so indexes differ.
			public java.util.ArrayList aryAttackInfo;
			public java.util.ArrayList aryAryJsCoor;
			public jp.mivalia.qualator.gpsutils.LatLon128 center;
			public double rotation_deg;
			public double len_xm;
			public double len_ym;

			public ResultInfoSet(RunDetector rd)
			{
				this.infoAry = null;
				this.@base = null;
				this.center = null;
				this.rotation_deg = 0.0;
				this.len_xm = 0.0;
				this.len_ym = 0.0;
				this.aryAryJsCoor = null;
			}
		}

		/// <summary>
		/// One detected run and the state machine that finds it. Samples go in through update in
		/// time order: INIT waits for the start, START waits for the first hard braking, ATTACK
		/// records a checkpoint at each braking zone, and STOP is reached once the car stays slow.
		/// unixtimems_goal is the last checkpoint's time, or long.MaxValue when there are none.
		/// </summary>
		public class AttackInfo
		{
			public java.util.ArrayList cpAry;
			public long lonx128;
			public long laty128;
			public long unixtimems_stop;
			public jp.mivalia.qualator.gpsutils.Pec goalpec;
			public long unixtimems_start;
			public long unixtimems_goal;
			public jp.mivalia.qualator.gpsutils.Pec startpec;
			public java.util.ArrayList aryCrossUnixTimems;

			internal RunDetector owner;
			private jp.mivalia.dp3x.Dp3xManager mgr;
			private int state;
			/// <summary>
			/// Braking points before this time are ignored, so one braking zone yields a single
			/// checkpoint until the car has accelerated again.
			/// </summary>
			private long breake_detecte_available_timems;
			private bool flgLowLimitJudgeSpd;
			public const int STATE_INIT = 0;
			public const int STATE_START = 1;
			public const int STATE_ATTACK = 2;
			public const int STATE_STOP = 3;
			/// <summary>
			/// Below 5 km/h the car counts as stopped; braking is a longitudinal G of -0.4 or less.
			/// </summary>
			public const double STOP_DETECT_SPD_KMH = 5.0;
			public const float BREAKE_POINT_GX = -0.4f;
			public const long BREAKE_DETECTE_ACC_DULATION = 1000L;
			public const long STOP_DETECT_DULATION = 5000L;

			public AttackInfo(RunDetector rd, jp.mivalia.dp3x.Dp3xManager mgr)
			{
				this.owner = rd;
				this.mgr = null;
				this.state = 0;
				this.cpAry = new java.util.ArrayList();
				this.lonx128 = 0L;
				this.laty128 = 0L;
				this.unixtimems_start = 0L;
				this.unixtimems_goal = long.MaxValue;
				this.unixtimems_stop = long.MaxValue;
				this.aryCrossUnixTimems = null;
				this.startpec = null;
				this.goalpec = null;
				this.breake_detecte_available_timems = 0L;
				this.flgLowLimitJudgeSpd = true;
				this.mgr = mgr;
			}

			/// <summary>
			/// Dispatches by state. Calling it after STOP throws, so the caller must start a new
			/// AttackInfo once getState returns STATE_STOP.
			/// </summary>
			public virtual void update(jp.mivalia.cr.model.CrCarInfo ci)
			{
				switch (this.state)
				{
				case 0:
					this.update_init(ci);
					return;
				case 1:
					this.update_start(ci);
					return;
				case 2:
					this.update_attack(ci);
					return;
				case 3:
					string text = "停止判定後にUPDATEを実行しました";
					throw new java.io.IOException(text);
				default:
					return;
				}
			}

			public virtual int getState()
			{
				return this.state;
			}

			/// <summary>
			/// Prints the start date, the number of checkpoints and the time to the goal in
			/// seconds, or 0 when there is no goal. Then one line per checkpoint with its speed,
			/// its seconds after the start and its raw time.
			/// </summary>
			public override string ToString()
			{
				string text = "";
				java.util.Date date = new java.util.Date(this.unixtimems_start);
				double sec = 0.0;
				if (this.unixtimems_goal < long.MaxValue)
				{
					sec = (this.unixtimems_goal - this.unixtimems_start) / 1000.0;
				}
				text += java.lang.String.format("%s cp:%d %.3f\r\n", new object[]
				{
					date.ToString(),
					java.lang.Integer.valueOf(this.cpAry.size()),
					java.lang.Double.valueOf(sec)
				});
				for (int i = 0; i < this.cpAry.size(); i++)
				{
					RunDetector.CheckPoint checkPoint = (RunDetector.CheckPoint)this.cpAry.get(i);
					sec = (checkPoint.unixtimems - this.unixtimems_start) / 1000.0;
					text += java.lang.String.format(" cp:%02d %.1fkm/h %.3f %d\r\n", new object[]
					{
						java.lang.Integer.valueOf(i),
						java.lang.Double.valueOf(checkPoint.spdKmh),
						java.lang.Double.valueOf(sec),
						java.lang.Long.valueOf(checkPoint.unixtimems)
					});
				}
				return text;
			}

			private void update_init(jp.mivalia.cr.model.CrCarInfo ci)
			{
				// While the car is slow, each sample re-anchors the start at the speed minimum
				// found by getWaitCr and stays in INIT, so the start ends up at the last
				// standstill before moving off.
				if (ci.getSpdKmh() < STOP_DETECT_SPD_KMH)
				{
					ci = this.getWaitCr(ci);
					this.unixtimems_start = ci.getUnixtime();
					this.lonx128 = ci.getLonX128();
					this.laty128 = ci.getLatY128();
					this.startpec = this.owner.createPec(this.unixtimems_start, 5.0, 5.0);
					return;
				}
				// When the car is already moving, the start is anchored afresh unless a slow
				// sample anchored it within the last 200 ms. With 200 ms samples, a slow sample
				// directly before keeps its anchor.
				if (this.unixtimems_start == 0L || ci.getUnixtime() - this.unixtimems_start > 200L)
				{
					ci = this.getWaitCr(ci);
					this.unixtimems_start = ci.getUnixtime();
					this.lonx128 = ci.getLonX128();
					this.laty128 = ci.getLatY128();
					this.startpec = this.owner.createPec(this.unixtimems_start, 5.0, 5.0);
				}
				this.state = 1;
			}

			private void update_start(jp.mivalia.cr.model.CrCarInfo ci)
			{
				// Only braking harder than -0.4 G turns the run into an attack; gentle driving
				// stays in START.
				if (ci.getGx() <= BREAKE_POINT_GX)
				{
					RunDetector.d("スポーツ走行データとして判断(STATE_ATTACK):" + this.owner.toDateString(ci));
					this.state = 2;
				}
			}

			private void update_attack(jp.mivalia.cr.model.CrCarInfo ci)
			{
				if (ci.getSpdKmh() < STOP_DETECT_SPD_KMH)
				{
					if (!this.flgLowLimitJudgeSpd)
					{
						RunDetector.d("判定車速以下になりました" + this.owner.toDateString(ci));
					}
					this.flgLowLimitJudgeSpd = true;
					long lowSpdTime = ci.getUnixtime();
					float spdKmh = ci.getSpdKmh();
					// Scans forward while the car stays slow. The speed tested is that of the
					// sample before each step, so the scan ends one step after the speed rises
					// above 5 km/h. Running out of data, or more than 5000 ms since the speed
					// dropped, ends the run.
					while (spdKmh <= STOP_DETECT_SPD_KMH)
					{
						spdKmh = ci.getSpdKmh();
						long prevTime = ci.getUnixtime();
						ci = this.mgr.get(ci.getUnixtime() + this.mgr.getInterval());
						bool stopped = false;
						if (ci == null)
						{
							ci = this.mgr.get(prevTime);
							stopped = true;
						}
						if (ci.getUnixtime() - lowSpdTime > STOP_DETECT_DULATION)
						{
							stopped = true;
						}
						if (stopped)
						{
							this.unixtimems_stop = ci.getUnixtime();
							if (this.cpAry.size() > 0)
							{
								this.unixtimems_goal = ((RunDetector.CheckPoint)this.cpAry.get(this.cpAry.size() - 1)).unixtimems;
							}
							this.state = 3;
							this.goalpec = this.owner.createPec(this.unixtimems_goal, 5.0, 0.0);
							return;
						}
					}
					// If the car recovers within 5 s, processing goes on from the sample where the
					// speed first dropped.
					ci = this.mgr.get(lowSpdTime);
				}
				else
				{
					if (this.flgLowLimitJudgeSpd)
					{
						RunDetector.d("判定車速以上に回復しました" + this.owner.toDateString(ci));
					}
					this.flgLowLimitJudgeSpd = false;
				}
				// Only a braking sample outside the lockout can make a checkpoint.
				if (ci.getGx() > BREAKE_POINT_GX || ci.getUnixtime() < this.breake_detecte_available_timems)
				{
					return;
				}
				long brakeTime = ci.getUnixtime();
				float brakeSpdKmh = ci.getSpdKmh();
				float peakSpdKmh = ci.getSpdKmh();
				// Walks back while earlier speeds are at least as high. It stops at the first
				// earlier, slower sample, which is one interval before the speed peak and is where
				// the checkpoint is placed.
				while (peakSpdKmh <= ci.getSpdKmh())
				{
					peakSpdKmh = ci.getSpdKmh();
					long time = ci.getUnixtime();
					ci = this.mgr.get(time - this.mgr.getInterval());
					if (ci == null)
					{
						ci = this.mgr.get(time);
						break;
					}
				}
				if (this.cpAry.size() == 0 || ((RunDetector.CheckPoint)this.cpAry.get(this.cpAry.size() - 1)).unixtimems != ci.getUnixtime())
				{
					// A checkpoint is kept only if the braking sample is already more than 20%
					// below the peak: peak 100 with 75 at braking qualifies, 85 does not. A repeat
					// of the last checkpoint's time is skipped.
					if (peakSpdKmh * 0.8 > brakeSpdKmh)
					{
						RunDetector.CheckPoint checkPoint = new RunDetector.CheckPoint(this.owner, ci);
						this.cpAry.add(checkPoint);
						long accStartTime = 0L;
						ci = this.mgr.get(brakeTime);
						float prevSpdKmh = ci.getSpdKmh();
						float minSpdKmh = 500f;
						// Sets the lockout by scanning forward from the braking point. The lockout
						// ends once the car has kept accelerating for more than 1000 ms, or has
						// gained more than 30 km/h over the lowest speed since acceleration began.
						// Any speed drop restarts the acceleration timing, and if the data ends
						// the lockout ends at the last sample.
						while (ci != null)
						{
							if (minSpdKmh > ci.getSpdKmh())
							{
								minSpdKmh = ci.getSpdKmh();
							}
							if (accStartTime == 0L && ci.getSpdKmh() > prevSpdKmh)
							{
								accStartTime = ci.getUnixtime();
							}
							if (ci.getSpdKmh() < prevSpdKmh)
							{
								accStartTime = 0L;
							}
							if (accStartTime > 0L && ci.getUnixtime() - accStartTime > BREAKE_DETECTE_ACC_DULATION)
							{
								this.breake_detecte_available_timems = ci.getUnixtime();
								break;
							}
							if (accStartTime > 0L && ci.getSpdKmh() - minSpdKmh > 30f)
							{
								this.breake_detecte_available_timems = ci.getUnixtime();
								break;
							}
							prevSpdKmh = ci.getSpdKmh();
							long time2 = ci.getUnixtime();
							ci = this.mgr.get(time2 + this.mgr.getInterval());
							if (ci == null)
							{
								this.breake_detecte_available_timems = time2;
							}
						}
					}
				}
			}

			/// <summary>
			/// Walks back from ci while earlier speeds are no higher and returns the earliest
			/// sample at that minimum. Speeds 8, 5, 3, 3, then 6 going back return the earlier of
			/// the two 3 km/h samples.
			/// </summary>
			private jp.mivalia.cr.model.CrCarInfo getWaitCr(jp.mivalia.cr.model.CrCarInfo ci)
			{
				long time = ci.getUnixtime();
				jp.mivalia.cr.model.CrCarInfo crCarInfo = this.mgr.get(time);
				long waitTime = time;
				float minSpdKmh = crCarInfo.getSpdKmh();
				while (crCarInfo != null)
				{
					if (crCarInfo.getSpdKmh() > minSpdKmh)
					{
						break;
					}
					waitTime = crCarInfo.getUnixtime();
					minSpdKmh = crCarInfo.getSpdKmh();
					crCarInfo = this.mgr.get(waitTime - this.mgr.getInterval());
					if (crCarInfo == null)
					{
						break;
					}
				}
				return this.mgr.get(waitTime);
			}
		}

		public class ResultInfo
		{
			/// <summary>
			/// Sector boundaries as start/end pairs of crossing times in ms, stored as Double
			/// objects.
			/// </summary>
			public java.util.ArrayList arySectorOrgDist;

			public bool isBestBest;
			public string name;
			public string path;

			/// <summary>
			/// Pairs each crossing with the next: crossings [s, a, b] give [s, a, a, b], so the
			/// pairs cover the run's sectors in order.
			/// </summary>
			public ResultInfo(RunDetector rd, RunDetector.AttackInfo info, string name, string path)
			{
				this.isBestBest = false;
				this.name = "";
				this.path = "";
				this.arySectorOrgDist = new java.util.ArrayList();
				this.name = name;
				this.path = path;
				for (int i = 0; i < info.aryCrossUnixTimems.size() - 1; i++)
				{
					this.arySectorOrgDist.add(info.aryCrossUnixTimems.get(i));
					this.arySectorOrgDist.add(info.aryCrossUnixTimems.get(i + 1));
				}
			}

			/// <summary>
			/// Takes sector i from run i of infoAry, so the list must be ordered by sector, as
			/// doCheck builds it.
			/// </summary>
			public ResultInfo(RunDetector rd, java.util.ArrayList infoAry, string name, string path)
			{
				this.isBestBest = false;
				this.name = "";
				this.path = "";
				this.arySectorOrgDist = new java.util.ArrayList();
				this.isBestBest = true;
				this.name = name;
				this.path = path;
				for (int i = 0; i < infoAry.size(); i++)
				{
					RunDetector.AttackInfo attackInfo = (RunDetector.AttackInfo)infoAry.get(i);
					this.arySectorOrgDist.add(attackInfo.aryCrossUnixTimems.get(i));
					this.arySectorOrgDist.add(attackInfo.aryCrossUnixTimems.get(i + 1));
				}
			}

			/// <summary>
			/// Sums the pair lengths and converts them to seconds; any MaxValue boundary makes the
			/// whole lap MaxValue. For a single run the sum equals its last crossing minus its
			/// first.
			/// </summary>
			public virtual double getLaptime()
			{
				double total = 0.0;
				for (int i = 0; i < this.arySectorOrgDist.size(); i += 2)
				{
					if (((java.lang.Double)this.arySectorOrgDist.get(i)).doubleValue() == double.MaxValue)
					{
						return double.MaxValue;
					}
					if (((java.lang.Double)this.arySectorOrgDist.get(i + 1)).doubleValue() == double.MaxValue)
					{
						return double.MaxValue;
					}
					total += ((java.lang.Double)this.arySectorOrgDist.get(i + 1)).doubleValue() - ((java.lang.Double)this.arySectorOrgDist.get(i)).doubleValue();
				}
				return total / 1000.0;
			}

			/// <summary>
			/// BestBest prints only the date of its first sector start; other results also print
			/// the time of day.
			/// </summary>
			public override string ToString()
			{
				if (this.isBestBest)
				{
					return java.lang.String.format("%s %s %.3f", new object[]
					{
						this.name,
						AcImageGenerator.getYmdByUnixtime_ms(((java.lang.Double)this.arySectorOrgDist.get(0)).longValue()),
						java.lang.Double.valueOf(this.getLaptime())
					});
				}
				return java.lang.String.format("%s %s %s %.3f", new object[]
				{
					this.name,
					AcImageGenerator.getYmdByUnixtime_ms(((java.lang.Double)this.arySectorOrgDist.get(0)).longValue()),
					AcImageGenerator.getHmsByUnixtime_ms(((java.lang.Double)this.arySectorOrgDist.get(0)).longValue()),
					java.lang.Double.valueOf(this.getLaptime())
				});
			}

			public virtual bool isContainsUndef()
			{
				for (int i = 0; i < this.arySectorOrgDist.size(); i++)
				{
					if (((java.lang.Double)this.arySectorOrgDist.get(i)).doubleValue() == double.MaxValue)
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Returns " - " for an undefined lap. Above 60 s it gives minutes and zero-padded
			/// seconds, so 83.456 becomes 1'23.456 and 65.2 becomes 1'05.200; 60 s or less gives
			/// plain seconds.
			/// </summary>
			public virtual string getLaptimeStr()
			{
				double laptime = this.getLaptime();
				if (laptime == double.MaxValue)
				{
					return " - ";
				}
				if (laptime > 60.0)
				{
					int minutes = global::IKVM.Runtime.ByteCodeHelper.d2i(laptime / 60.0);
					laptime -= 60 * minutes;
					return java.lang.String.format("%d'%06.3f", new object[]
					{
						java.lang.Integer.valueOf(minutes),
						java.lang.Double.valueOf(laptime)
					});
				}
				return java.lang.String.format("%.3f", new object[]
				{
					java.lang.Double.valueOf(laptime)
				});
			}
		}

		public class CheckPoint
		{
			internal long unixtimems;
			internal jp.mivalia.qualator.gpsutils.Pec pec;
			internal double spdKmh;
			internal double deg;

			internal long lonx128;
			internal long laty128;

			/// <summary>
			/// Records the sample's time, position and speed, and its heading toward the next
			/// sample, or from the previous one at the end of the data. Its crossing line is built
			/// with 10 m either side and a 0.5 margin through the owner's current manager.
			/// </summary>
			public CheckPoint(RunDetector rd, jp.mivalia.cr.model.CrCarInfo ci)
			{
				this.unixtimems = 0L;
				this.lonx128 = 0L;
				this.laty128 = 0L;
				this.spdKmh = 0.0;
				this.deg = 0.0;
				this.pec = null;
				this.unixtimems = ci.getUnixtime();
				this.lonx128 = ci.getLonX128();
				this.laty128 = ci.getLatY128();
				this.spdKmh = ci.getSpdKmh();
				jp.mivalia.cr.model.CrCarInfo crCarInfo = rd.mgr.get(this.unixtimems + rd.mgr.getInterval());
				if (crCarInfo != null)
				{
					this.deg = jp.mivalia.qualator.gpsutils.FLSingleton.getDegBy2Point(this.lonx128, this.laty128, crCarInfo.getLonX128(), crCarInfo.getLatY128());
				}
				else
				{
					crCarInfo = rd.mgr.get(this.unixtimems - rd.mgr.getInterval());
					this.deg = jp.mivalia.qualator.gpsutils.FLSingleton.getDegBy2Point(crCarInfo.getLonX128(), crCarInfo.getLatY128(), this.lonx128, this.laty128);
				}
				this.pec = rd.createPec(this.unixtimems, 10.0, 0.5);
			}
		}

		/// <summary>
		/// Orders groups by size, largest first.
		/// </summary>
		public class AttackInfoComparator : java.util.Comparator
		{
			public AttackInfoComparator(RunDetector rd)
			{
			}

			public virtual int compare(java.util.ArrayList o1, java.util.ArrayList o2)
			{
				return o2.size() - o1.size();
			}

			public virtual int compare(object obj1, object obj2)
			{
				return this.compare((java.util.ArrayList)obj1, (java.util.ArrayList)obj2);
			}

			bool java.util.Comparator.equals(object obj)
			{
				return this.Equals(obj);
			}
		}

		/// <summary>
		/// Orders runs by start time, earliest first.
		/// </summary>
		public class AttackInfoStartTimeComparator : java.util.Comparator
		{
			public AttackInfoStartTimeComparator(RunDetector rd)
			{
			}

			public virtual int compare(RunDetector.AttackInfo o1, RunDetector.AttackInfo o2)
			{
				if (o1.unixtimems_start < o2.unixtimems_start)
				{
					return -1;
				}
				if (o1.unixtimems_start > o2.unixtimems_start)
				{
					return 1;
				}
				return 0;
			}

			public virtual int compare(object obj1, object obj2)
			{
				return this.compare((RunDetector.AttackInfo)obj1, (RunDetector.AttackInfo)obj2);
			}

			bool java.util.Comparator.equals(object obj)
			{
				return this.Equals(obj);
			}
		}

		public class AttackInfoLapTimeComparator : java.util.Comparator
		{
			public AttackInfoLapTimeComparator(RunDetector rd)
			{
			}

			/// <summary>
			/// Orders runs by lap, their last crossing minus their first. A MaxValue last crossing
			/// gives a huge lap, so such runs sort after the fully timed ones.
			/// </summary>
			public virtual int compare(RunDetector.AttackInfo o1, RunDetector.AttackInfo o2)
			{
				bool invalid1 = false;
				bool invalid2 = false;
				if (o1.aryCrossUnixTimems == null || o1.aryCrossUnixTimems.size() < 2)
				{
					invalid1 = true;
				}
				if (o2.aryCrossUnixTimems == null || o2.aryCrossUnixTimems.size() < 2)
				{
					invalid2 = true;
				}
				if (invalid1 && invalid2)
				{
					return 0;
				}
				if (!invalid1 && invalid2)
				{
					return 1;
				}
				if (!invalid2 && invalid1)
				{
					return -1;
				}
				double lap1 = ((java.lang.Double)o1.aryCrossUnixTimems.get(o1.aryCrossUnixTimems.size() - 1)).doubleValue() - ((java.lang.Double)o1.aryCrossUnixTimems.get(0)).doubleValue();
				double lap2 = ((java.lang.Double)o2.aryCrossUnixTimems.get(o2.aryCrossUnixTimems.size() - 1)).doubleValue() - ((java.lang.Double)o2.aryCrossUnixTimems.get(0)).doubleValue();
				if (lap1 > lap2)
				{
					return 1;
				}
				if (lap2 > lap1)
				{
					return -1;
				}
				return 0;
			}

			public virtual int compare(object obj1, object obj2)
			{
				return this.compare((RunDetector.AttackInfo)obj1, (RunDetector.AttackInfo)obj2);
			}

			bool java.util.Comparator.equals(object obj)
			{
				return this.Equals(obj);
			}
		}

		/// <summary>
		/// Orders runs by the time of one sector, chosen with setTargetSector, where sector sct
		/// spans crossings sct-1 to sct.
		/// </summary>
		public class AttackInfoSectorTimeComparator : java.util.Comparator
		{
			private int sct;

			public AttackInfoSectorTimeComparator(RunDetector rd)
			{
				this.sct = 0;
			}

			public virtual void setTargetSector(int sct)
			{
				this.sct = sct;
			}

			public virtual int compare(RunDetector.AttackInfo o1, RunDetector.AttackInfo o2)
			{
				bool invalid1 = false;
				bool invalid2 = false;
				if (o1.aryCrossUnixTimems == null || o1.aryCrossUnixTimems.size() < 2)
				{
					invalid1 = true;
				}
				if (o2.aryCrossUnixTimems == null || o2.aryCrossUnixTimems.size() < 2)
				{
					invalid2 = true;
				}
				int fromIndex = this.sct - 1;
				int toIndex = this.sct;
				if (o1.aryCrossUnixTimems.size() <= toIndex)
				{
					invalid1 = true;
				}
				if (o2.aryCrossUnixTimems.size() <= toIndex)
				{
					invalid2 = true;
				}
				if (invalid1 && invalid2)
				{
					return 0;
				}
				if (!invalid1 && invalid2)
				{
					return 1;
				}
				if (!invalid2 && invalid1)
				{
					return -1;
				}
				double from1 = ((java.lang.Double)o1.aryCrossUnixTimems.get(fromIndex)).doubleValue();
				double to1 = ((java.lang.Double)o1.aryCrossUnixTimems.get(toIndex)).doubleValue();
				double from2 = ((java.lang.Double)o2.aryCrossUnixTimems.get(fromIndex)).doubleValue();
				double to2 = ((java.lang.Double)o2.aryCrossUnixTimems.get(toIndex)).doubleValue();
				// A run with MaxValue at either end of the sector is not timed there and sorts
				// after the runs that are.
				if (from1 == double.MaxValue || to1 == double.MaxValue)
				{
					invalid1 = true;
				}
				if (from2 == double.MaxValue || to2 == double.MaxValue)
				{
					invalid2 = true;
				}
				if (invalid1 && invalid2)
				{
					return 0;
				}
				if (!invalid1 && invalid2)
				{
					return -1;
				}
				if (!invalid2 && invalid1)
				{
					return 1;
				}
				double sector1 = to1 - from1;
				double sector2 = to2 - from2;
				if (sector1 > sector2)
				{
					return 1;
				}
				if (sector2 > sector1)
				{
					return -1;
				}
				return 0;
			}

			public virtual int compare(object obj1, object obj2)
			{
				return this.compare((RunDetector.AttackInfo)obj1, (RunDetector.AttackInfo)obj2);
			}

			bool java.util.Comparator.equals(object obj)
			{
				return this.Equals(obj);
			}
		}
	}
}
