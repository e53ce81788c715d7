namespace jp.mivalia.qualator.gpsutils
{
	/// <summary>Lap analysis of a session.</summary>
	public class LaplaceAnalyzer : java.lang.Object
	{
		/// <summary>
		/// The laps of a session: ranks the laps by lap time and each sector across the laps (rank
		/// 1 the fastest; laps or sectors without a time keep the unranked 999999999), and builds
		/// the best-best lap from the fastest time of each sector.
		/// </summary>
		public class LaptimeMgr : java.lang.Object
		{
			private const double NO_TIME = 2.6784E+09F;

			public java.util.ArrayList mLapTimeArray;

			public LapTime mRealBest;

			public LapTime mBestBest;

			public LaptimeMgr(java.util.ArrayList lapTimeArray)
			{
				mLapTimeArray = lapTimeArray;
				java.util.ArrayList laps = new java.util.ArrayList();
				int sectors = 0;
				for (int i = 0; i < lapTimeArray.size(); i++)
				{
					LapTime lap = (LapTime)lapTimeArray.get(i);
					sectors = System.Math.Max(sectors, lap.mDiffArray.size());
					if (lap.getLaptime() < NO_TIME)
					{
						laps.add(lap);
					}
				}
				java.util.Collections.sort(laps, new ByTime(-1));
				for (int i = 0; i < laps.size(); i++)
				{
					((LapTime)laps.get(i)).mRank = i + 1;
				}
				mRealBest = laps.size() > 0 ? (LapTime)laps.get(0) : null;
				mBestBest = new LapTime();
				for (int j = 0; j < sectors; j++)
				{
					java.util.ArrayList diffs = new java.util.ArrayList();
					for (int i = 0; i < lapTimeArray.size(); i++)
					{
						LapTime lap = (LapTime)lapTimeArray.get(i);
						if (j < lap.mDiffArray.size() && ((DiffTime)lap.mDiffArray.get(j)).getDiffTimeSec() < NO_TIME)
						{
							diffs.add(lap.mDiffArray.get(j));
						}
					}
					java.util.Collections.sort(diffs, new ByTime(j));
					for (int i = 0; i < diffs.size(); i++)
					{
						((DiffTime)diffs.get(i)).mRank = i + 1;
					}
					if (diffs.size() > 0)
					{
						mBestBest.mDiffArray.add(new DiffTime((DiffTime)diffs.get(0)));
					}
				}
			}

			public virtual LapTime getRealBest()
			{
				return mRealBest;
			}

			/// <summary>The laps as LapTime.toString() gives them, comma separated.</summary>
			public virtual string toStringLaptimeInfo()
			{
				java.lang.StringBuilder sb = new java.lang.StringBuilder();
				for (int i = 0; i < mLapTimeArray.size(); i++)
				{
					sb.append(i == 0 ? "" : ",").append(((LapTime)mLapTimeArray.get(i)).toString());
				}
				return sb.toString();
			}

			/// <summary>One row a lap, as LapTime.toArrayString() gives it.</summary>
			public virtual java.util.ArrayList toArrayStringLaptimeInfo()
			{
				java.util.ArrayList rows = new java.util.ArrayList();
				for (int i = 0; i < mLapTimeArray.size(); i++)
				{
					rows.add(((LapTime)mLapTimeArray.get(i)).toArrayString());
				}
				return rows;
			}

			/// <summary>"BestBest", the sum of the best sectors in seconds, then each best sector.</summary>
			public virtual java.util.ArrayList toArrayStringBestBestTimeInfo()
			{
				java.util.ArrayList row = new java.util.ArrayList();
				double total = 0.0;
				for (int j = 0; j < mBestBest.mDiffArray.size(); j++)
				{
					total += ((DiffTime)mBestBest.mDiffArray.get(j)).getDiffTimeSec();
				}
				row.add("BestBest");
				row.add(java.lang.String.format("%.3f", new object[] { java.lang.Double.valueOf(total) }));
				for (int j = 0; j < mBestBest.mDiffArray.size(); j++)
				{
					row.add(((DiffTime)mBestBest.mDiffArray.get(j)).getLaptimeString());
				}
				return row;
			}

			/// <summary>Orders laps by lap time (sector -1) or DiffTimes by time, the fastest first.</summary>
			private sealed class ByTime : java.lang.Object, java.util.Comparator
			{
				private readonly int sector;

				internal ByTime(int sector)
				{
					this.sector = sector;
				}

				public int compare(object o1, object o2)
				{
					double a = sector < 0 ? ((LapTime)o1).getLaptime() : ((DiffTime)o1).getDiffTimeSec();
					double b = sector < 0 ? ((LapTime)o2).getLaptime() : ((DiffTime)o2).getDiffTimeSec();
					return a.CompareTo(b);
				}
			}
		}
	}
}
