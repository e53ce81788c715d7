/*
 * Turns GPS run samples (JsCoor lists), lap times and section splits into a course map and line
 * graphs, plus a vals.js file that describes them. Callers set the output folder with setBaseDir,
 * then supply data through the append/set methods or one of the loadFrom overloads, and finally
 * call drawGraph. drawGraph fills in cumulative distance and extrema and draws the course figure.
 * It then finds section boundaries, measures time differences against the first run, and plots
 * speed, time difference and both G channels. The drawing methods share the fields path, jsCorSB,
 * aryPictJs and the image counters, so their call order decides file numbering and the layout of
 * the JS arrays. saveTo and loadFrom keep state in a zip entry holding five serialized objects.
 */
using System;
using jp.mivalia.solnerel.ac;
using ikvm.runtime;
using java.awt;
using java.awt.image;
using java.awt.geom;
using java.io;
using java.lang;
using java.util;
using java.util.regex;
using java.util.zip;
using javax.imageio;
using javax.imageio.stream;
using Object = System.Object;
using Math = System.Math;
using File = java.io.File;
using String = System.String;
using Exception = System.Exception;
using Thread = java.lang.Thread;

namespace jp.mivalia.qualator.gpsutils
{
	/// <summary>
	/// Instances carry state across calls: drawGraph resets neither the extrema, the counters,
	/// jsCorSB nor aryPictJs, so drawing twice on one instance appends to the earlier output and
	/// numbers new images after the old ones.
	/// </summary>
	public class GraphGenerator:Object
	{
		/// <summary>
		/// Section split times in seconds, in course order; drawGraph adds them up to place section
		/// boundaries on run 0 and reads element 0 unconditionally.
		/// </summary>
		public ArrayList diffTimeArray; //ArrayList<DiffTime>
		/// <summary>
		/// One sample list per run; index 0 is the base run against which section positions and
		/// time differences are measured.
		/// </summary>
		public ArrayList jsCoorAryAry; //ArrayList<ArrayList<JsCoor>>
		private String poi;
		
		/// <summary>
		/// The most recently appended or loaded lap list; getResult and loadFrom pick the rank 1
		/// and rank 2 laps from it.
		/// </summary>
		public ArrayList aryLapTime; //ArrayList<LapTime>
		/// <summary>
		/// Each list added here becomes one inner array of laptimes() in vals.js.
		/// </summary>
		public ArrayList aryAryLapTime; //ArrayList<ArrayList<LapTime>>
		/// <summary>
		/// Builds the rundata() literal: one bracket per course config, inside it one bracket per
		/// run, inside that one [timeMs, graphX, imageX, imageY] row per sample.
		/// </summary>
		private StringBuilder jsCorSB;
		/// <summary>
		/// One ["name.png",width,height] entry per course image and per graph, in drawing order;
		/// written out as picts().
		/// </summary>
		private ArrayList aryPictJs; //ArrayList<String>
		
		private bool mIsColor = true;
		
		/// <summary>
		/// Non-null only while drawCourceFigSub runs; it is nulled at the end, so each course
		/// config gets a new image.
		/// </summary>
		private Graphics2D grpCourse = null;
		private BufferedImage imGrpCourse = null;
		private BasicStroke wideStroke = new BasicStroke(3.0F);
		private BasicStroke lineStroke = new BasicStroke(1.0F);
		private BasicStroke gridStroke = new BasicStroke(1.0F);
		/// <summary>
		/// Scratch shape shared by all drawing methods; drawRunline adds to whatever path its
		/// caller has just created.
		/// </summary>
		private GeneralPath path = null;
		/// <summary>
		/// Incremented before use, so the first course image is cource1.png.
		/// </summary>
		private int courseCnt = 0; //何個目のコース図か
		/// <summary>
		/// Last colours picked by setColorCb and setPecColorCb; drawing code reads curLineColor
		/// after calling setColorCb.
		/// </summary>
		private Color curLineColor = null, curPecColor = null;
		
		private Graphics2D grpGraph = null;
		private BufferedImage imGraph = null;
		/// <summary>
		/// Incremented per graph, so the speed, time difference, Lon. and Lat. graphs become graph1
		/// to graph4 on a fresh instance.
		/// </summary>
		private int graphCount = 0; //何個目のグラフか
		
		private static bool D = false;
		/// <summary>
		/// Width of every graph image and right end of its x axis; putCor uses it for the graphX
		/// column too.
		/// </summary>
		public int GRAPH_WIDTH = 800;
		
		/// <summary>
		/// Extrema start from sentinels and are only ever widened, so they cover every sample seen
		/// by this instance.
		/// </summary>
		internal float maxSpd = 0f;
		internal float minSpd = 999999f;
		internal float maxGx = -10f;
		internal float minGx = 10f;
		internal float maxGy = -10f;
		internal float minGy = 10f;
		internal float maxLen = 0f;
		/// <summary>
		/// X pixel where graph plotting starts; axis labels and the rotated title are drawn inside
		/// this margin.
		/// </summary>
		internal float graphLeftmargine = 50; //px
		/// <summary>
		/// When true, all computation and jsCorSB building still run, but no PNG files or vals.js
		/// are written.
		/// </summary>
		private bool isObjOnly = false; //trueの時画像を出力しない。ラップタイム表示用。
		/// <summary>
		/// drawGraphCommon divides this by the grid range to get the vertical gain, so each graph
		/// image is about this many pixels tall.
		/// </summary>
		private int lineGraphHeight = 200; //px
		/// <summary>
		/// Output folder prefix; setBaseDir guarantees a trailing separator.
		/// </summary>
		private String basedir = "";
		
		/// <summary>
		/// Its mDiffArray holds the section spans that are summed into the best-best total.
		/// </summary>
		private LapTime bestbestLapTime = null;
		/// <summary>
		/// Legend strings, written as legends() in vals.js.
		/// </summary>
		private ArrayList titleAry; //ArrayList<String>
		
		//保存データ関連
		private static readonly String OBJ_FILENAME = "obj.bin";
		
		//折れ線グラフの色
		public static int COLOR_1_R = 54;
		public static int COLOR_1_G = 96;
		public static int COLOR_1_B = 146;
		
		public static int COLOR_2_R = 118;
		public static int COLOR_2_G = 146;
		public static int COLOR_2_B = 60;
		
		public static int COLOR_3_R = 192;
		public static int COLOR_3_G = 0;
		public static int COLOR_3_B = 0;
		
		public static int COLOR_4_R = 95;
		public static int COLOR_4_G = 73;
		public static int COLOR_4_B = 122;
		
		//念のためモノクロ用の色も用意しておく
		public static int COLOR_1_R_M = 0;
		public static int COLOR_1_G_M = 0;
		public static int COLOR_1_B_M = 0;
		
		public static int COLOR_2_R_M = 102;
		public static int COLOR_2_G_M = 102;
		public static int COLOR_2_B_M = 102;
		
		public static int COLOR_3_R_M = 170;
		public static int COLOR_3_G_M = 170;
		public static int COLOR_3_B_M = 170;
		
		public static int COLOR_4_R_M = 204;
		public static int COLOR_4_G_M = 204;
		public static int COLOR_4_B_M = 204;
		
		/// <summary>
		/// _loadFrom treats index 0 and 1 as the rank 1 and rank 2 laps and any index from 2 up as
		/// best-best, matching these values.
		/// </summary>
		public const int INDEX_BEST           = 0;
		public const int INDEX_2ND_BEST       = 1;
		public const int INDEX_BEST_BEST      = 2;
		
		public GraphGenerator()
		{
			// aryLapTime stays null until appendAryListLapTime or a load runs; drawGraph skips
			// vals.js while it is null.
			jsCoorAryAry = new ArrayList();
			diffTimeArray = new ArrayList();
			aryLapTime = null;
			aryAryLapTime = new ArrayList();
			poi = "";
			jsCorSB = new StringBuilder();
			aryPictJs = new ArrayList();
			
			titleAry = new ArrayList();
		}
		
		public virtual void setPoi(String poi)
		{
			this.poi = poi;
		}
		
		/// <param name="jsCoor">ArrayList<JsCoor></param>
		public virtual void  appendJsCoor(ArrayList jsCoor)
		{
			// The first list appended becomes the base run used by every comparison in drawGraph.
			jsCoorAryAry.add(jsCoor);
		}
		
		/// <param name="ary">ArrayList<LapTime></param>
		public virtual void  appendAryListLapTime(ArrayList ary)
		{
			// Replaces the list getResult reads, while keeping every list for laptimes().
			aryLapTime = ary;
			aryAryLapTime.add(ary);
		}
		
		/// <param name="diffTimeArray">ArrayList<DiffTime></param>
		public virtual void setDiffTimeArray(ArrayList diffTimeArray)
		{
			this.diffTimeArray = diffTimeArray;
		}
		
		public virtual void setObjOnly(bool isObjOnly)
		{
			this.isObjOnly = true == isObjOnly;
		}
		
		/// <summary>
		/// 比較結果のテキストを返す
		/// </summary>
		/// <returns></returns>
		public virtual String getResult()
		{
			//LapTimeの編集
			double firstRunt = -1;
			double secondRunt = -1;
			// Durations in ms of the rank 1 and rank 2 laps; each stays -1 when no lap has that
			// rank, and the loop ends early once both are positive.
			for(int i = 0; i < aryLapTime.size(); i++)
			{
				LapTime lap = (LapTime)aryLapTime.get(i);
				if(lap.mRank == 1)
				{
					firstRunt = lap.laptimeToUnixTimeMillis - lap.laptimeFromUnixTimeMillis;
				}
				if(lap.mRank == 2)
				{
					secondRunt = lap.laptimeToUnixTimeMillis - lap.laptimeFromUnixTimeMillis;
				}
				if(0 < firstRunt && 0 < secondRunt)
				{
					break;
				}
			}
			
			//BestBestの編集
			double bestbestTotalMillis = 0;
			ArrayList list = new ArrayList(); //ArrayList<Double>
			// Collects each section span in ms and totals seconds; e.g. spans 20.1 s and 30.2 s
			// give the list 20100, 30200 and a total of 50.3 s.
			for(int i=0; i<bestbestLapTime.mDiffArray.size(); i++)
			{
				DiffTime span = (DiffTime)bestbestLapTime.mDiffArray.get(i);
				list.add(java.lang.Double.valueOf(span.getDiffTimeSec() * 1000));
				bestbestTotalMillis += span.getDiffTimeSec(); //a sec
			}
			String clist = "";
			int i2 = 0;
			// Joins every item but the last with "<>", then the last one after the loop, so e.g.
			// 20100, 30200 becomes "20100<>30200" with no trailing separator.
			for( ; i2 < list.size() - 1; i2++)
			{
				clist += java.lang.String.format("%.0f<>", new object[]{list.get(i2)});
			}
			clist += java.lang.String.format("%.0f", new object[]{list.get(i2)});
			
			// Result is "first,second,bestbest,sections" in rounded ms, e.g.
			// "60500,61200,50300,20100<>30200"; -1 appears for a missing rank.
			return java.lang.String.format("%.0f,%.0f,%.0f,%s", new object[]{java.lang.Double.valueOf(firstRunt), java.lang.Double.valueOf(secondRunt), java.lang.Double.valueOf(bestbestTotalMillis*1000), clist});
		}
		
		//初回に一つだけ呼ぶ
		public virtual void setBaseDir(String dir)
		{
			// Adds File.separator when missing, so names such as vals.js can be appended by plain
			// concatenation.
			basedir = dir;
			if(! Pattern.matches(".*" + File.separator + "$", basedir))
			{
				basedir = basedir + File.separator;
			}
		}
		
		/// <param name="laptime"></param>
		public virtual void setBestBestLaptime(LapTime laptime)
		{
			bestbestLapTime = laptime;
		}
		
		/// <summary>保存ファイルをロードする</summary>
		/// <param name="path">filepath</param>
		public virtual void  loadFrom(String path)
		{
			FileInputStream fis = null;
			ZipInputStream zis = null;
			ObjectInputStream ois = null;
			try
			{
				fis = new FileInputStream(path);
				zis = new ZipInputStream(fis);
				// Skips zip entries until one is named OBJ_FILENAME; the ObjectInputStream then
				// reads from that entry.
				ZipEntry entry = zis.getNextEntry();
				while(entry != null)
				{
					if(0 == entry.getName().CompareTo(OBJ_FILENAME)) break;
					entry = zis.getNextEntry();
				}
				
				ois = new ObjectInputStream(zis);
				ois.setObjectInputFilter(ObjectInputFilter.Config.createFilter("jp.mivalia.**;java.util.Date;!*"));
				
				// Objects are read in the same order saveTo writes them; changing either side's
				// order breaks these casts.
				poi            = (String)     ois.readObject();
				jsCoorAryAry   = (ArrayList)  ois.readObject();
				diffTimeArray  = (ArrayList)  ois.readObject();
				aryLapTime     = (ArrayList)  ois.readObject();
				bestbestLapTime= (LapTime)    ois.readObject();
				
				// The loaded lap list also goes into aryAryLapTime so laptimes() includes it.
				aryAryLapTime.add(aryLapTime);
				
				//LapTimeタイトルの作成
				String title1 = "";
				String title2 = "";
				// Titles come from the rank 1 and rank 2 laps; only non-empty ones are added, so
				// the best-best title may come first, second or third.
				for(int i=0; i < aryLapTime.size(); i++)
				{
					LapTime lap = (LapTime) aryLapTime.get(i);
					if(lap.mRank == 1)
					{
						title1 = lap.getLaptimeString();
					}
					if(lap.mRank == 2)
					{
						title2 = lap.getLaptimeString();
					}
					if(0 < title1.Length && 0 < title2.Length)
					{
						break;
					}
				}
				if(0 < title1.Length)
				{
					titleAry.add(title1);
				}
				if(0 < title2.Length)
				{
					titleAry.add(title2);
				}

				//BestBestのタイトルの作成
				double def = 0;
				// Sums the best-best spans, e.g. 20.1 + 30.2 gives "50.300 BEST-BEST".
				for(int i=0; i<bestbestLapTime.mDiffArray.size(); i++)
				{
					DiffTime span = (DiffTime)bestbestLapTime.mDiffArray.get(i);
					def += span.getDiffTimeSec(); //単位[s]
				}
				titleAry.add(java.lang.String.format("%.3f BEST-BEST", new object[]{java.lang.Double.valueOf(def)}));
			}
			catch(FileNotFoundException e2)
			{
				// Errors are printed, not rethrown; fields assigned before the failure keep their
				// new values, and the rest keep their old ones.
				e2.printStackTrace();
			}
			catch(IOException logEx)
			{
				logEx.printStackTrace();
			}
			catch(ClassNotFoundException logEx)
			{
				logEx.printStackTrace();
			}
			finally
			{
				// Streams are closed from outermost wrapper inward, and any close error is ignored
				// so the remaining closes still run.
				if (ois != null)
				{
					try
					{
						ois.close();
					}
					catch (IOException)
					{
					}
				}
				if (zis != null)
				{
					try
					{
						zis.close();
					}
					catch (Exception)
					{
					}
				}
				if (fis != null)
				{
					try
					{
						fis.close();
					}
					catch (IOException)
					{
					}
				}
			}
		}
		
		/// <summary>
		/// 保存ファイルをロードする　上位下位２つ
		/// </summary>
		/// <param name="path1"></param>
		/// <param name="index1"></param>
		/// <param name="path2"></param>
		/// <param name="index2"></param>
		public virtual void  loadFrom(String path1, int index1, String path2, int index2)
		{
			// Clears all run, lap and title state so the two reads build a new comparison; the
			// path1 run, if its index exists, becomes run 0 and thus the base.
			jsCoorAryAry = new ArrayList();
			diffTimeArray = null;
			aryLapTime = null;
			aryAryLapTime = new ArrayList();
			bestbestLapTime = null;
			titleAry = new ArrayList(); //ArrayList<String>
			
			_loadFrom(path1, index1);
			_loadFrom(path2, index2);
		}
		
		/// <summary>
		/// 走行距離・最大最小値を求め、走行図・各グラフ・表示用データを出力する
		/// </summary>
		public virtual void drawGraph()
		{
			if(D)Log.print("drawGraph in");
			// Only a null first run is checked here; the lists and diffTimeArray are assumed to be
			// non-empty.
			if(jsCoorAryAry.get(0) == null)
			{
				if(D)Log.print("drawGraph ret jsCoorAryAry.get(0) is null");
				return;
			}
			
			// Holds the same list objects, so len and runtime written to samples below are visible
			// through jsCoorAryAry as well.
			ArrayList runAry = new ArrayList(); //ArrayList<ArrayList<JsCoor>>
			int i = 0;
			for( ; i < jsCoorAryAry.size(); i++)
			{
				runAry.add((ArrayList) jsCoorAryAry.get(i));
			}
			
			//走行距離と最大最小値の算出
			for(i = 0; i < runAry.size(); i++)
			{
				float len = 0f;
				ArrayList jsCoorAry = (ArrayList) runAry.get(i);
				JsCoor prev = (JsCoor) jsCoorAry.get(0);
				for(int j = 0; j < jsCoorAry.size(); j++)
				{
					JsCoor jc = (JsCoor) jsCoorAry.get(j);
					// Step length between consecutive samples, with each squared coordinate delta
					// scaled by 0.01; the first sample is compared with itself and gives 0.
					float dist = (float) Math.Sqrt(0.01 * (jc.x - prev.x) * (jc.x - prev.x) + 0.01 * (jc.y - prev.y) * (jc.y - prev.y));
					if(jc.time != prev.time)
					{
						// Implied speed 3.6*dist/dt as a percentage of the logged spd; e.g. dist
						// 10, dt 1, spd 36 gives 100, which is counted. spd 0 gives infinity or
						// NaN, which fails the range check, so that step adds nothing.
						float ratio = (float) (100f * (3.6f * dist / (float) (jc.time - prev.time)) / jc.spd);
						if(ratio > 10f && ratio < 500f)
						{
							len += dist;
						}
					}
					// Every sample gets the running total, including steps the ratio check
					// rejected.
					jc.len = len;
					if(jc.spd > maxSpd) maxSpd = jc.spd;
					if(jc.spd < minSpd) minSpd = jc.spd;
					if(jc.gx > maxGx) maxGx = jc.gx;
					if(jc.gx < minGx) minGx = jc.gx;
					if(jc.gy > maxGy) maxGy = jc.gy;
					if(jc.gy < minGy) minGy = jc.gy;
					if(len > maxLen) maxLen = len;
					prev = jc;
				}
			}
			
			// Must follow the distance loop, because putCor inside it maps each sample's len to a
			// graph x.
			drawCourceFig();
			
			//区間の区切り位置(距離)を求める
			ArrayList pecLenForGraphArray = new ArrayList(); //ArrayList<Float>
			int diffIndex = 0;
			// Walks run 0 and, each time a sample passes the running split total, records the
			// distance at that time. With splits 30, 40 and 35 s, boundaries land at 30 s and 70
			// s; reaching 105 s ends the loop, so the final total adds no line.
			double diffSum = ((DiffTime) diffTimeArray.get(diffIndex)).getDiffTimeSec();
			ArrayList baseAry = (ArrayList) jsCoorAryAry.get(0);
			for(int r = 0; r < baseAry.size(); r++)
			{
				if(diffSum < ((JsCoor) baseAry.get(r)).time)
				{
					diffIndex++;
					if(diffTimeArray.size() <= diffIndex)
					{
						break;
					}
					JsCoor cur = (JsCoor) baseAry.get(r);
					JsCoor prev = cur;
					if(r > 0)
					{
						prev = (JsCoor) baseAry.get(r - 1);
					}
					float dt = (float) (diffSum - prev.time);
					// Distance at time diffSum, assuming constant acceleration between prev and
					// cur: len + v0*dt + a*dt²/2, where spd/3.6 and the factor 0.2777778 (which
					// equals 1/3.6) turn km/h into speed per second.
					float pecLen = (float) (prev.len + prev.spd / 3.6f * dt + 0.5f * (cur.spd - prev.spd) * 0.2777778f * (1f / (float) (cur.time - prev.time)) * dt * dt);
					pecLenForGraphArray.add(java.lang.Float.valueOf(pecLen));
					diffSum += ((DiffTime) diffTimeArray.get(diffIndex)).getDiffTimeSec();
				}
			}
			
			// Each drawGraphCommon call produces one graph image, so this order fixes the graph
			// file numbers.
			drawGraphCommon(runAry, pecLenForGraphArray, new JsCoorSpd(), maxSpd, minSpd, "Speed [km/h]", 0);
			if(D)Log.print("drawGraph draw runtime");
			
			//停止していない区間の開始・終了位置を求める
			ArrayList segEndAryAry = new ArrayList(); //ArrayList<ArrayList<Integer>>
			ArrayList segStartAryAry = new ArrayList(); //ArrayList<ArrayList<Integer>>
			// Splits each run into moving segments: a pair whose time advances by no more than
			// 0.002 s ends a segment, and the first pair that advances again starts the next one.
			// The final sample always closes the last segment.
			for(i = 0; i < runAry.size(); i++)
			{
				ArrayList jsCoorAry = (ArrayList) runAry.get(i);
				ArrayList segEndAry = new ArrayList();
				ArrayList segStartAry = new ArrayList();
				segEndAryAry.add(segEndAry);
				segStartAryAry.add(segStartAry);
				segStartAry.add(java.lang.Integer.valueOf(0));
				bool inStop = false;
				for(int j = 0; j < jsCoorAry.size() - 1; j++)
				{
					JsCoor cur = (JsCoor) jsCoorAry.get(j);
					JsCoor next = (JsCoor) jsCoorAry.get(j + 1);
					// Runtime is reset on every sample but the first, so samples that the matching
					// below never reaches (including all of run 0) read 0 in the runtime graph.
					next.runtime = 0f;
					if(inStop && next.time > (float) (cur.time + 0.002f))
					{
						segStartAry.add(java.lang.Integer.valueOf(j));
						inStop = false;
					}
					if(inStop)
					{
						continue;
					}
					if(next.time > (float) (cur.time + 0.002f))
					{
						continue;
					}
					segEndAry.add(java.lang.Integer.valueOf(j));
					inStop = true;
				}
				segEndAry.add(java.lang.Integer.valueOf(jsCoorAry.size() - 1));
			}
			
			//基準走行との時間差の算出
			float maxRuntime = -1e+08f;
			float minRuntime = 1e+08f;
			// Only runs after the base get a time difference; run 0 serves as the reference.
			for(i = 1; i < runAry.size(); i++)
			{
				ArrayList jsCoorAry = (ArrayList) runAry.get(i);
				ArrayList segStartAry = (ArrayList) segStartAryAry.get(i);
				ArrayList segEndAry = (ArrayList) segEndAryAry.get(i);
				ArrayList baseSegStartAry = (ArrayList) segStartAryAry.get(0);
				ArrayList baseSegEndAry = (ArrayList) segEndAryAry.get(0);
				// Segment k of this run is paired with segment k of the base, and matching stops
				// at the first segment missing on either side or whose start lies past its end.
				for(int k = 0; k < segEndAry.size(); k++)
				{
					if(k > segStartAry.size() - 1)
					{
						break;
					}
					int segStart = ((java.lang.Integer) segStartAry.get(k)).intValue();
					int segEnd = ((java.lang.Integer) segEndAry.get(k)).intValue();
					if(segStart > segEnd)
					{
						break;
					}
					JsCoor jcStart = (JsCoor) jsCoorAry.get(segStart);
					JsCoor jcEnd = (JsCoor) jsCoorAry.get(segEnd);
					if(k > baseSegStartAry.size() - 1)
					{
						break;
					}
					if(k > baseSegEndAry.size() - 1)
					{
						break;
					}
					JsCoor baseStart = (JsCoor) baseAry.get(((java.lang.Integer) baseSegStartAry.get(k)).intValue());
					JsCoor baseEnd = (JsCoor) baseAry.get(((java.lang.Integer) baseSegEndAry.get(k)).intValue());
					// The base search cursor only moves forward while this segment's samples are
					// processed, since both runs progress along the segment.
					int baseIndex = ((java.lang.Integer) baseSegStartAry.get(k)).intValue() + 1;
					float baseSegLen = baseEnd.len - baseStart.len;
					for(int j = segStart; j <= segEnd; j++)
					{
						JsCoor jc = (JsCoor) jsCoorAry.get(j);
						// Position as a fraction of this segment's distance; a zero-length segment
						// gives 0/0, no base fraction compares greater, and the sample copies the
						// previous runtime.
						float ratio = (jc.len - jcStart.len) / (jcEnd.len - jcStart.len);
						bool found = false;
						for( ; baseIndex < baseAry.size() - 1; baseIndex++)
						{
							float baseRatio = (((JsCoor) baseAry.get(baseIndex)).len - baseStart.len) / baseSegLen;
							if(baseRatio > ratio)
							{
								found = true;
								JsCoor prev = (JsCoor) baseAry.get(baseIndex - 1);
								JsCoor cur = (JsCoor) baseAry.get(baseIndex);
								// Negative of the distance still to cover from base sample prev to
								// the matching position.
								float remain = (prev.len - baseStart.len) - ratio * baseSegLen;
								float v0 = cur.spd / 3.6f;
								// The small term added to the time step keeps two samples with
								// equal times from dividing by zero.
								float acc = (float) ((cur.spd - prev.spd) * 0.2777778f * (1f / ((float) (cur.time - prev.time) + 0.0001f)));
								// Solves a*t²/2 + v0*t + remain = 0 for t; with acc 0 the linear
								// form -remain/v0 is used instead.
								float root = (float) Math.Sqrt(v0 * v0 - 2f * acc * remain);
								float dt;
								if(acc == 0f)
								{
									dt = -1f * remain / v0;
								}
								else
								{
									dt = (root - v0) / acc;
								}
								// Base run's interpolated time at the same fraction minus this
								// run's time at this sample.
								jc.runtime = (float) ((prev.time + dt) - jc.time);
								if(jc.runtime > maxRuntime)
								{
									maxRuntime = jc.runtime;
								}
								if(jc.runtime < minRuntime)
								{
									minRuntime = jc.runtime;
								}
								break;
							}
						}
						if(!found)
						{
							jc.runtime = ((JsCoor) jsCoorAry.get(j - 1)).runtime;
						}
					}
				}
			}
			
			drawGraphCommon(runAry, pecLenForGraphArray, new JsCoorRuntime(), maxRuntime, minRuntime, "Runtime [sec]", 0);
			drawGraphCommon(runAry, pecLenForGraphArray, new JsCoorGx(), maxGx, minGx, "Lon. [G]", 0);
			drawGraphCommon(runAry, pecLenForGraphArray, new JsCoorGy(), maxGy, minGy, "Lat. [G]", 0);
			
			//表示用データの出力
			if(!isObjOnly && aryLapTime != null)
			{
				FileWriter fw = null;
				BufferedWriter bw = null;
				try
				{
					prepareOutputDir();
					// No catch here: errors while writing vals.js propagate out of drawGraph once
					// the writers are closed.
					fw = new FileWriter(basedir + "vals.js");
					bw = new BufferedWriter(fw);
					// vals.js defines four functions returning legends, picture entries, the
					// rundata literal and the nested lap lists, with commas placed between items
					// only.
					bw.write("function legends() { return [\r\n");
					for(int k = 0; k < titleAry.size(); k++)
					{
						if(k < titleAry.size() - 1)
						{
							bw.write(java.lang.String.format("\"%s\",\r\n", new object[]{titleAry.get(k)}));
						}
						else
						{
							bw.write(java.lang.String.format("\"%s\"\r\n", new object[]{titleAry.get(k)}));
						}
					}
					bw.write("]}//legends() \r\n");
					bw.write("function picts() { return [\r\n");
					for(int k = 0; k < aryPictJs.size(); k++)
					{
						if(k < aryPictJs.size() - 1)
						{
							bw.write((String) aryPictJs.get(k) + ",\r\n");
						}
						else
						{
							bw.write((String) aryPictJs.get(k) + "\r\n");
						}
					}
					bw.write("]}//picts() \r\n");
					bw.write("function rundata() { return ");
					bw.write(jsCorSB.toString());
					bw.write("}//rundata() \r\n");
					bw.write("function laptimes() { return [\r\n");
					for(int k = 0; k < aryAryLapTime.size(); k++)
					{
						ArrayList laps = (ArrayList) aryAryLapTime.get(k);
						bw.write("\r\n [\r\n");
						for(int m = 0; m < laps.size(); m++)
						{
							if(m < laps.size() - 1)
							{
								bw.write(((LapTime) laps.get(m)).toString() + ",\r\n");
							}
							else
							{
								bw.write(((LapTime) laps.get(m)).toString());
							}
						}
						if(k < aryAryLapTime.size() - 1)
						{
							bw.write("\r\n ],\r\n");
						}
						else
						{
							bw.write("\r\n ]\r\n");
						}
					}
					bw.write("\r\n]}\r\n");
				}
				finally
				{
					if(bw != null)
					{
						bw.close();
					}
					if(fw != null)
					{
						fw.close();
					}
				}
			}
			if(D)Log.print("drawGraph out");
		}
		
		protected internal virtual float drawCourceFigSub(CourseDef def, double[] config, int num)
		{
			// Draws one course config: it scales the configured size to fit 860 px, rotates and
			// scales the course polylines and section lines, draws every run through drawRunline
			// and writes cource<n>.png.
			courseCnt++;
			
			int[][][] courseLine = def.getCourseLine(poi);
			double[][] pec = def.getCoursePec(poi);

			double gamp = config[0]; //ずらし率
			double courseImWidth = config[1];
			double courseImHeight = config[2];
			double offsetX = config[3];
			double offsetY = config[4];
			double rotation = config[5]; //回転量

			// The configured rotation in degrees becomes radians; every point is rotated as (x cos
			// − y sin, x sin + y cos), then y is flipped for screen coordinates.
			var rad = rotation * 2 * Math.PI / (double)360;
			var cos = Math.Cos(rad);
			var sin = Math.Sin(rad);

			double courseImWidth2 = courseImWidth;
			double courseImHeight2 = courseImHeight;
			double maxWidth = 860;
			// Keeps the aspect ratio within 860 px; e.g. 1200x600 stays 600 high and becomes
			// 860x430.
			if (courseImHeight2 > maxWidth)
			{
				courseImWidth2 = courseImWidth2 * (maxWidth / courseImHeight2);
				courseImHeight2 = maxWidth;
			}

			if (courseImWidth2 > maxWidth)
			{
				courseImHeight2 = courseImHeight2 * (maxWidth / courseImWidth2);
				courseImWidth2 = maxWidth;
			}

			float centerX22 = (float)(courseImWidth2 / 2);
			double w = courseImWidth2;
			var rate = w / courseImWidth;
			// Scale from configured to drawn width, reduced to 90%; for 1200 → 860 this gives
			// about 0.645, which then scales gamp and the x offset.
			rate *= 0.9;
			gamp *= rate;
			double gampOrg = gamp;
			centerX22 = (float)(centerX22 + rate * offsetX);

			float courseOffsetY = (float)courseImHeight2;

			//ループ用の最大最小取得
			var cor = (JsCoor)(((ArrayList)jsCoorAryAry.get(0)).get(0));
			var minY = courseImHeight2;
			var maxY = (double)(-1 * minY);
			if (courseLine != null)
			{
				if(D)Log.print("drawGraph draw course");
				// Finds the vertical extent of the rotated course; each polyline's first point is
				// skipped because j starts at 1.
				for (int i = 0; i < courseLine.Length; i++)
				{
					for (int j = 1; j < courseLine[i].Length; j++)
					{
						var y = (-1 * gampOrg * (courseLine[i][j][0] * sin + courseLine[i][j][1] * cos)) / 10;
						if (y < minY)
						{
							minY = y;
						}
						if (y > maxY)
						{
							maxY = y;
						}
					}
				}
			}

			var runlineOffsetY = 0d;
			//コース図と走行軌跡の座標が縦にずれているので調整する
			var runlineDefaultOffsetY = 113.26275339847852 * rate;
			// Vertical shift that lines the course drawing up with the image, using maxY and a
			// fixed constant scaled by rate.
			courseOffsetY = (float)(courseOffsetY - (maxY - minY * 0 + runlineDefaultOffsetY));

			// An extra run line shift applies only when the course has more than one config.
			if (num > 1)
			{
				runlineOffsetY = -1 * (offsetY + (1 - rate) * 71.69291305541992) * 1.5798319327731092 * rate;
			}
			
			// grpCourse is always null at this point because the previous call cleared it, so each
			// config gets a new image and picts() entry.
			if (grpCourse == null)
			{
				imGrpCourse = new BufferedImage((int) courseImWidth2, (int) (courseImHeight2 + runlineDefaultOffsetY), BufferedImage.TYPE_INT_RGB);
				aryPictJs.add(java.lang.String.format("[\"cource%d.png\",%d,%d]", new object[]{java.lang.Integer.valueOf(courseCnt), java.lang.Integer.valueOf(imGrpCourse.getWidth()), java.lang.Integer.valueOf(imGrpCourse.getHeight())}));
				grpCourse = imGrpCourse.createGraphics();
				grpCourse.setRenderingHint(RenderingHints.KEY_ANTIALIASING, RenderingHints.VALUE_ANTIALIAS_ON);
				grpCourse.setColor(Color.WHITE);
				grpCourse.fillRect(0, 0, imGrpCourse.getWidth(), imGrpCourse.getHeight());
			}

			path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
			
			/* グリッド描画：コース図 */
			if(courseLine != null)
			{
				if(D)Log.print("drawGraph draw course");
				// Each course polyline starts with moveTo, so separate polylines are not joined;
				// all are then stroked together in light grey.
				for (int i = 0; i < courseLine.Length; i++)
				{
					int j = 0;
					float cx = (float) (gampOrg * (courseLine[i][j][0] * cos - courseLine[i][j][1] * sin) / 10 + centerX22);
					float cy = (float) (-1 * gampOrg * (courseLine[i][j][0] * sin + courseLine[i][j][1] * cos) / 10 + courseImHeight2 - (courseOffsetY - runlineOffsetY));
					path.moveTo(cx, cy);
					for(j++; j < courseLine[i].Length; j++)
					{
						cx = (float) (gampOrg * (courseLine[i][j][0] * cos - courseLine[i][j][1] * sin) / 10 + centerX22);
						cy = (float) (-1 * gampOrg * (courseLine[i][j][0] * sin + courseLine[i][j][1] * cos) / 10 + courseImHeight2 - (courseOffsetY - runlineOffsetY));
						path.lineTo(cx, cy);
					}
				}
				grpCourse.setColor(new Color(192, 192, 192));
				grpCourse.setStroke(wideStroke);
				grpCourse.draw(path);
			}
			
			/* コース図補助線描画：スタート/ゴール等 */
			if(pec != null)
			{
				if(D)Log.print("drawGraph draw pec");
				// Each section line is a separate two-point path coloured by its index through
				// setPecColorCb.
				for(int i = 0; i < pec.Length; i++)
				{
					path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
					path.moveTo((float) (gampOrg * (pec[i][0] * cos - pec[i][1] * sin) + centerX22), (float) (-1 * gampOrg * (pec[i][0] * sin + pec[i][1] * cos) + courseImHeight2 - (courseOffsetY - runlineOffsetY)));
					path.lineTo((float) (gampOrg * (pec[i][2] * cos - pec[i][3] * sin) + centerX22), (float) (-1 * gampOrg * (pec[i][2] * sin + pec[i][3] * cos) + courseImHeight2 - (courseOffsetY - runlineOffsetY)));
					grpCourse.setColor(setPecColorCb(i));
					grpCourse.draw(path);
				}
				grpCourse.setColor(new Color(192, 192, 192));
			}
			
			/* グリッド描画：CoRunLine */
			for(int i = 0; i < jsCoorAryAry.size(); i++)
			{
				setColorCb(i);
				path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
				jsCorSB.append("  [ //cor " + i + "\r\n");
				drawRunline((float) gamp, cos, sin, (ArrayList) jsCoorAryAry.get(i), gampOrg, centerX22, courseImHeight2 - (courseOffsetY - runlineOffsetY));
				if(i < (jsCoorAryAry.size() - 1))
				{
					jsCorSB.append("  ],//cor " + i + "\r\n");
				}
				else
				{
					jsCorSB.append("  ]//cor " + i + "\r\n");
				}
				grpCourse.setStroke(lineStroke);
				grpCourse.setColor(curLineColor);
				grpCourse.draw(path);
			}
			def.dispose();
			
			// Clearing grpCourse makes the next config start a new image.
			grpCourse.dispose();
			grpCourse = null;

			try
			{
				// Image output is skipped, but the run rows have already been added to jsCorSB.
				if(isObjOnly) return 0;
				prepareOutputDir();
				//画像ファイル書き出し
				FileOutputStream fos = new FileOutputStream(java.lang.String.format(basedir + "cource%s.png", new object[]{java.lang.Integer.valueOf(courseCnt)}), false);
				ImageOutputStream ios = ImageIO.createImageOutputStream(fos);
				ImageWriter writer = (ImageWriter) ImageIO.getImageWritersByFormatName("png").next();
				try
				{
					writer.setOutput(ios);
					writer.write(imGrpCourse);
				}
				finally
				{
					writer.dispose();
					ios.close();
					fos.close();
				}
				imGrpCourse = null;
			}
			catch(Exception)
			{
			}

			return 0;
		}
		
		private Color setPecColorCb(int i)
		{
			// Ten colours cycle with i % 10; the chosen colour is also kept in curPecColor.
			switch((i%10))
			{
				case 0:
					curPecColor = new Color(0, 0, 0);
					break;
				
				case 1:
					curPecColor = new Color(165, 42, 42);
					break;
				
				case 2:
					curPecColor = new Color(255, 0, 0);
					break;
				
				case 3:
					curPecColor = new Color(255, 165, 0);
					break;
				
				case 4:
					curPecColor = new Color(205, 205, 0);
					break;
				
				case 5:
					curPecColor = new Color(46, 139, 87);
					break;

				case 6:
					curPecColor = new Color(67, 110, 238);
					break;
				
				case 7:
					curPecColor = new Color(155, 48, 255);
					break;

				case 8:
					curPecColor = new Color(169, 169, 169);
					break;

				case 9:
					curPecColor = new Color(211, 211, 211);
					break;
			}
			return curPecColor;
		}
		
		private Color setColorCb(int i)
		{
			// Runs 0 to 3 get the COLOR_n triples (the _M greys when mIsColor is false), and any
			// later run gets dark grey.
			if(mIsColor)
			{
				switch (i)
				{
					case 0:
						curLineColor = new Color(COLOR_1_R, COLOR_1_G, COLOR_1_B);
						break;
					case 1:
						curLineColor = new Color(COLOR_2_R, COLOR_2_G, COLOR_2_B);
						break;
					case 2:
						curLineColor = new Color(COLOR_3_R, COLOR_3_G, COLOR_3_B);
						break;
					case 3:
						curLineColor = new Color(COLOR_4_R, COLOR_4_G, COLOR_4_B);
						break;
					default:
						curLineColor = Color.DARK_GRAY;
						break;
				}
			}
			else
			{
				switch (i)
				{
					case 0:
						curLineColor = new Color(COLOR_1_R_M, COLOR_1_G_M, COLOR_1_B_M);
						break;
					case 1:
						curLineColor = new Color(COLOR_2_R_M, COLOR_2_G_M, COLOR_2_B_M);
						break;
					case 2:
						curLineColor = new Color(COLOR_3_R_M, COLOR_3_G_M, COLOR_3_B_M);
						break;
					case 3:
						curLineColor = new Color(COLOR_4_R_M, COLOR_4_G_M, COLOR_4_B_M);
						break;
					default:
						curLineColor = Color.DARK_GRAY;
						break;
				}
			}
			return curLineColor;
		}
		
		/// <summary>
		/// 指定時刻のコースの走行位置の座標を取得する
		/// </summary>
		/// <param name="gamp">ずらし率</param>
		/// <param name="cos">回転．cos(a_rad)</param>
		/// <param name="sin">回転．sin(a_rad)</param>
		/// <param name="jscoor">走行位置情報</param>
		/// <param name="gampOrg">描画サイズと元サイズとの比</param>
		/// <param name="centerX2">コース中心位置</param>
		/// <param name="centerY2">コース中心位置</param>
		protected internal virtual void  drawRunline(float gamp, double cos, double sin, ArrayList jscoor, double gampOrg, double centerX2, double centerY2)
		{
			// Adds one run to path and one jsCorSB row per sample. Samples with gx > 0 are joined
			// by straight segments; for the others a zigzag is drawn from the previous sample
			// toward the current one, its side swing proportional to gx.
			if(D)Log.print("drawRunline in");
			double st = 0;
			double notdraw = 0;
			int brake = 0;
			
			// 距離
			double d = 70 / gamp;
			double dx1 = 150 / gamp;
			
			if(jscoor != null)
			{
				// The list must hold at least one sample; its last sample's len is the full run
				// length used for graph x.
				JsCoor jc0 = (JsCoor) jscoor.get(0);
				float maxLen = ((JsCoor) jscoor.get(jscoor.size() - 1)).len;
				// 開始位置
				path.moveTo((float) ((gampOrg * (jc0.x * cos - jc0.y * sin)) / 10 + centerX2), (float) (-1 * gampOrg * (jc0.x * sin + jc0.y * cos) / 10 + centerY2));
				putCor(jc0, (float) ((gampOrg * (jc0.x * cos - jc0.y * sin)) / 10 + centerX2), (float) (-1 * gampOrg * (jc0.x * sin + jc0.y * cos) / 10 + centerY2), true, maxLen);
				JsCoor jc1 = jc0;
				for(int i = 1; i < jscoor.size(); i++)
				{
					jc0 = (JsCoor) jscoor.get(i);
					// Every row gets a trailing comma except the last sample's.
					putCor(jc0, (float) ((gampOrg * (jc0.x * cos - jc0.y * sin)) / 10 + centerX2), (float) (-1 * gampOrg * (jc0.x * sin + jc0.y * cos) / 10 + centerY2), i < jscoor.size() - 1, maxLen);
					if(jc0.gx > 0)
					{
						//直線
						path.lineTo((float) ((gampOrg * (jc0.x * cos - jc0.y * sin)) / 10 + centerX2), (float) (-1 * gampOrg * (jc0.x * sin + jc0.y * cos) / 10 + centerY2));
						st = 0;
						brake = 0;
						notdraw = 0;
						jc1 = jc0;
					}
					else
					{
						double dist = Math.Sqrt(Math.Pow(jc0.x - jc1.x, 2) + Math.Pow(jc0.y - jc1.y, 2));
						// st is distance drawn since the last straight point; the loop starts from
						// st rounded down to a multiple of d/4.
						double distStart = ((long) (st / (d / 4))) * (d / 4);
						double distEnd = st + dist;
						
						double deg = GraphGenerator.getDegBy2Point(jc1, jc0);
						double rot = -2 * Math.PI * (deg / 360);
						double x = 0, y = -notdraw;
						
						//ブレーキ点測定ヒューリスティクス
						double distbyframe = 3; //3
						double gampbypix = 0.75; //x方向にdのGampix分だけ動かす
						// Steps of d/3 along the direction; brake cycles 0, 1, 2, 3 to give a
						// zero, +gx, zero, −gx side offset, which forms the zigzag.
						for(double j = distStart; j < distEnd - d/distbyframe; j += d / distbyframe)
						{
							switch(brake)
							{
								case 0:
									x = 0;
									break;
								case 1:
									x = jc0.gx * dx1 * gampbypix;
									break;
								case 2:
									x = 0;
									break;
								case 3:
									x = -1 * jc0.gx * dx1 * gampbypix;
									break;
							}
							
							y += (d / distbyframe);
							
							//以下の条件下では座標の計算に浮動小数の丸め誤差が出るので補正
							if(gamp < 0.1)
							{
								x = 0;
								y = 0;
							}
							
							// Rotates the local offset by the travel direction and adds the
							// previous sample's position before the course rotation is applied.
							double dx3 = (Math.Cos(rot) * x - Math.Sin(rot) * y);
							double dy3 = (Math.Sin(rot) * x + Math.Cos(rot) * y);
							dx3 += jc1.x;
							dy3 += jc1.y;
							path.lineTo((float) ((gampOrg * (dx3 * cos - dy3 * sin)) / 10 + centerX2), (float) (-1 * gampOrg * (dx3 * sin + dy3 * cos) / 10 + centerY2));
							
							brake++;
							if(brake > 3) brake = 0;
							notdraw = dist - y;
						}
						st += dist;
						jc1 = jc0;
					}
				}
			}
			if(D)Log.print("drawRunline out");
		}
		
		private void  prepareOutputDir()
		{
			//ディレクトリ作成
			File directory = new File(basedir);
			// Creates basedir and any missing parents on first use; an existing folder is left as
			// is.
			if(directory.exists())
			{
				return ;
			}
			directory.mkdirs();
		}
		
		private void putCor(JsCoor jc, double x, double y, bool comma, float maxLen)
		{
			// Maps distance to graph x; e.g. margin 50, width 800, len 500 of 1000 gives 50 +
			// 750*0.5 = 425.
			double longX = graphLeftmargine + (GRAPH_WIDTH - graphLeftmargine) * jc.len / maxLen;
			if(comma)
			{
				jsCorSB.append(java.lang.String.format("\t[%.0f,%.0f,%.0f,%.0f],\r\n", new object[]{java.lang.Float.valueOf((float) (jc.time * 1000f)), java.lang.Double.valueOf(longX), java.lang.Double.valueOf(x), java.lang.Double.valueOf(y)}));
			}
			else
			{
				jsCorSB.append(java.lang.String.format("\t[%.0f,%.0f,%.0f,%.0f]\r\n", new object[]{java.lang.Float.valueOf((float) (jc.time * 1000f)), java.lang.Double.valueOf(longX), java.lang.Double.valueOf(x), java.lang.Double.valueOf(y)}));
			}
		}
		
		/// <summary>二点の座標から補助線の引く角度[°]を算出する</summary>
		/// <param name="as_org">二点の座標の内の一方</param>
		/// <param name="as_dst">二点の座標の内の一方</param>
		/// <returns>角度[°]</returns>
		public static double getDegBy2Point(JsCoor as_org, JsCoor as_dst)
		{
			// Signs make dx and dy equal dst minus org; Atan2(dx, dy) measures from +y toward +x,
			// so (0,0)→(1,0) gives 90° and (0,0)→(0,1) gives 0°.
			double dx = System.Math.Abs(as_org.x - as_dst.x);
			double dy = System.Math.Abs(as_org.y - as_dst.y);
			if(as_org.x > as_dst.x)
			{
				dx = dx * - 1;
			}
			if(as_org.y > as_dst.y)
			{
				dy = dy * - 1;
			}
			return System.Math.Atan2(dx, dy) * 360 / (2 * System.Math.PI);
		}
		
		/// <summary>
		/// 走行図の描画
		/// </summary>
		/// <returns></returns>
		protected internal virtual float drawCourceFig()
		{
			//コース形状データを取得
			CourseDef def = new CourseDef();
			// Draws one course image per config and wraps each in its own jsCorSB bracket; it
			// returns the last drawCourceFigSub result, or 0 when there are no configs.
			int num = def.getCourseConfigNum(poi);
			float defaultOffsetY = 0f;
			for(int i = 0; i < num;i++)
			{
				jsCorSB.append(" [\r\n");
				double[] conf = def.getCourseConfig(poi, i);
				defaultOffsetY = drawCourceFigSub(def, conf, num);
				if(i < (num - 1))
				{
					jsCorSB.append(" ],\r\n");
				}
				else
				{
					jsCorSB.append(" ]\r\n");
				}
			}

			return defaultOffsetY;
		}
		
		/// <summary>速度・横G・縦G のグラフを描画する</summary>
		/// <param name="jsCoorAryAry">ArrayList<ArrayList<JsCoor>></param>
		/// <param name="pecLenForGraphArray">走行軌跡グラフの補助線用 ArrayList<Float></param>
		/// <param name="wrapper">種別・値のラッパー</param>
		/// <param name="max">描画で使う上限値(クリップ値)</param>
		/// <param name="min">描画で使うする下限値(クリップ値)</param>
		/// <param name="title">描画見出し</param>
		/// <param name="defaultOffsetY">走行図で座標をずらしていた量 y only</param>
		private void drawGraphCommon(ArrayList jsCoorAryAry, ArrayList pecLenForGraphArray, JsCoorWrapper wrapper, float max, float min, System.String title, int defaultOffsetY)
		{
			// Grid step for about five divisions, with the range padded by one step at each end;
			// e.g. max 180, min 20 gives step 20 and a grid from 0 to 220, and min −0.7 with step
			// 0.5 gives a lower grid value of −1.0.
			float step = (float) getGridYGap(max - min, 5);
			float maxGrid = (float) ((int) (max / step) * step) + step;
			float minGrid = (float) ((int) (min / step) * step);
			maxGrid = maxGrid + step; //くっつかないように。ケツを1f伸ばす。
			minGrid = minGrid - step; //くっつかないように。ケツを1f伸ばす。
			float gain = lineGraphHeight / (maxGrid - minGrid);
			float orgx = graphLeftmargine;
			float dstx = GRAPH_WIDTH;
			drawGraphGrid(pecLenForGraphArray, step, maxGrid, minGrid, gain, orgx, dstx, title);
			
			// Pixel y of minGrid (the bottom of the image); values are plotted upward from here.
			int c_offsetY = (int) ((maxGrid - minGrid) * gain + defaultOffsetY);
			
			for(int i = 0; i < jsCoorAryAry.size(); i++)
			{
				ArrayList jsCoorAry = (ArrayList) jsCoorAryAry.get(i);
				JsCoor bak = (JsCoor) jsCoorAry.get(0);
				JsCoor jc = bak;
				float offset = 0; //秒ズレぶんのoffset足すよ
				setColorCb(i);
				float maxLen = ((JsCoor) jsCoorAry.get(jsCoorAry.size() - 1)).len;
				// Each run is scaled by its own final len, so every run spans the full graph
				// width.
				float olongx = (float) ((dstx - orgx) * jc.len / maxLen);
				path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
				path.moveTo(olongx + orgx, (float) (c_offsetY - ((wrapper.getValue(jc) - minGrid) * gain)));
				for(int j = 1; j < jsCoorAry.size(); j++)
				{
					jc = (JsCoor) jsCoorAry.get(j);
					if(j < (jsCoorAry.size() - 1))
					{
						// Interior samples within 2 ms of a neighbour are skipped, which leaves
						// out the stationary stretches; the last sample is always drawn.
						if (((JsCoor) jsCoorAry.get(j + 1)).time - ((JsCoor) jsCoorAry.get(j)).time < 2*0.001f) 
						{
							continue;
						}
						if(((JsCoor) jsCoorAry.get(j)).time - ((JsCoor) jsCoorAry.get(j - 1)).time < 2*0.001f) 
						{
							continue;
						}
					}
					
					olongx = (float) ((dstx - orgx) * (jc.len + offset) / maxLen);
					path.lineTo((float) (olongx + orgx), (float) (c_offsetY - ((wrapper.getValue(jc)-minGrid) * gain)));
				}
				grpGraph.setColor(curLineColor);
				grpGraph.setStroke(lineStroke);
				grpGraph.draw(path);
			}
			
			// Writes this graph out and clears grpGraph, so the next call starts a new image.
			exportGraphImage();
		}
		
		/// <summary>
		/// min～maxを指定数に分割する時の1あたりのサイズを返す．
		/// </summary>
		/// <param name="aMaxMinDiff"></param>
		/// <returns></returns>
		private double getGridYGap( double aMaxMinDiff, double aVerticalGridNum )
		{
			double[] devg = new double[] {1, 2, 5};
			// Splits the %e form of range/count into mantissa and exponent, picks the nearest of
			// 1, 2 and 5 and scales back; e.g. 160/5 = 3.2e1 gives 2e1 = 20, and a range of 0
			// gives mantissa 0 and step 1.
			String[] strae = java.lang.String.format("%e", new object[]{java.lang.Double.valueOf(aMaxMinDiff / aVerticalGridNum)}).Split('e');
			String mant = strae[0];
			double mantd = java.lang.Double.parseDouble(mant);
			double expd = java.lang.Double.parseDouble("1e" + strae[1]);
			
			double def = 100000000000000000000f;
			int defi = 0;
			for(int i = 0; i < devg.Length; i++)
			{
				double mantAbs = Math.Abs(Math.Abs(mantd) - devg[i]);
				if(mantAbs < def)
				{
					def = mantAbs;
					defi = i;
				}
			}
			if(defi > devg.Length - 1)
			{
				defi = devg.Length - 1;
			}
			
			return devg[defi] * expd;
		}
		
		/// <summary>
		/// Gridを書くよ
		/// </summary>
		/// <param name="pecLenForGraphArray">peakの位置(真ん中の線)</param>
		/// <param name="step">表示するGridのゲイン</param>
		/// <param name="maxGrid">Gridの上限</param>
		/// <param name="minGrid">Gridの下限</param>
		/// <param name="gain">長さ→時間の係数</param>
		/// <param name="orgx">グラフの最小値</param>
		/// <param name="dstx">グラフの最大値</param>
		/// <param name="title">グラフのタイトル</param>
		/// <returns></returns>
		protected internal virtual float drawGraphGrid(ArrayList pecLenForGraphArray, float step, float maxGrid, float minGrid, float gain, float orgx, float dstx, System.String title)
		{
			// Creates the graph image and draws the horizontal grid with labels, the rotated
			// title, the section lines and the frame.
			graphCount++;
			
			System.String format = "%.0f";
			// Label decimals follow the step: two below 0.1, one below 1, none otherwise.
			if(step < 0.1f)
			{
				format = "%.2f";
			}
			else if(step < 1f)
			{
				format = "%.1f";
			}
			
			int width = (int) dstx;
			int height = (int) (((maxGrid - minGrid) * gain));
			
			if(grpGraph == null)
			{
				imGraph = new BufferedImage(width, height, BufferedImage.TYPE_INT_RGB);
				aryPictJs.add(java.lang.String.format("[\"graph%d.png\",%d,%d]", new object[]{java.lang.Integer.valueOf(graphCount), java.lang.Integer.valueOf(width), java.lang.Integer.valueOf(height)}));
				grpGraph = imGraph.createGraphics();
				grpGraph.setRenderingHint(RenderingHints.KEY_ANTIALIASING, RenderingHints.VALUE_ANTIALIAS_ON);
				grpGraph.setRenderingHint(RenderingHints.KEY_TEXT_ANTIALIASING, RenderingHints.VALUE_TEXT_ANTIALIAS_ON);
				grpGraph.setColor(Color.WHITE);
				grpGraph.fillRect(0, 0, width, height);
			}
			
			//横線
			path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
			int zeroLine = 0;
			Color mGridColorSub = new Color(128, 128, 128);
			Color mGridColor = new Color(0, 0, 0);
			// Gray grid lines accumulate in path; when i is exactly 0f, the pending lines are
			// flushed in gray and the zero line alone is flushed in black on the next step. If
			// float stepping misses 0 exactly, no line is black.
			for(float i = minGrid; i <= maxGrid; i += step)
			{
				if(i == 0f)
				{
					grpGraph.setColor(mGridColorSub);
					grpGraph.setStroke(gridStroke);
					grpGraph.draw(path);
					path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
					zeroLine = 1;
				}
				else
				{
					if(zeroLine == 1)
					{
						grpGraph.setColor(mGridColor);
						grpGraph.setStroke(gridStroke);
						grpGraph.draw(path);
						path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
					}
					zeroLine = 0;
				}
				path.moveTo(orgx - 5, (float) ((height - (i - minGrid) * gain)));
				path.lineTo(dstx, (float) ((height - (i - minGrid) * gain)));
				
				float y = orgx - 8;
				float ypos = height - (i - minGrid) * gain;
				grpGraph.setColor(mGridColor);
				System.String s = java.lang.String.format(format, new object[]{java.lang.Float.valueOf(i + 0f)});
				grpGraph.drawString(s, y - grpGraph.getFontMetrics().stringWidth(s), ypos);
				if(zeroLine == 1)
				{
					grpGraph.setColor(mGridColor);
				}
				else
				{
					grpGraph.setColor(mGridColorSub);
				}
			}
			
			// 左側の文字
			float ystr = orgx * 0.6f;
			float yhalf = height - (0.5f * (maxGrid - minGrid) * gain);
			
			grpGraph.setColor(mGridColor);
			
			
			// The title is drawn under a −90° rotation about the middle of the left margin, then
			// the transform is set back to no rotation.
			int titlesize = grpGraph.getFontMetrics().stringWidth(title);
			float titlemargine = grpGraph.getFontMetrics().getHeight();
			AffineTransform af = new AffineTransform();
			af.setToRotation(java.lang.Math.toRadians(-90), (int) ystr, (int) yhalf);
			grpGraph.setTransform(af);
			grpGraph.drawString(title, (int) (ystr - ((grpGraph.getFontMetrics().stringWidth(title) * 0.5f))), (int) (yhalf - titlemargine));
			af.setToRotation(java.lang.Math.toRadians(0), 0, 0);
			grpGraph.setTransform(af);
			
			//横線たち
			grpGraph.setColor(new Color(128, 128, 128));
			grpGraph.setStroke(gridStroke);
			grpGraph.draw(path);
			path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
			
			//補助線
			if(mIsColor)
			{
				grpGraph.setColor(new Color(255, 128, 128));
			}
			else
			{
				grpGraph.setColor(new Color(128, 128, 128));
			}
			
			// Section positions come from run 0, so they are scaled by run 0's full length.
			float mtmp = ((JsCoor) ((ArrayList) jsCoorAryAry.get(0)).get(((ArrayList) jsCoorAryAry.get(0)).size() - 1)).len;
			for(int k = 0; k < pecLenForGraphArray.size(); k++)
			{
				path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
				float dx = (float) ((dstx - orgx) * ((java.lang.Float) pecLenForGraphArray.get(k)).floatValue() / mtmp);
				path.moveTo(dx + orgx, (float) (height - ((maxGrid - minGrid) * gain * 0)));
				path.lineTo(dx + orgx, (float) (height - ((maxGrid - minGrid) * gain * 1)));
				grpGraph.setStroke(lineStroke);
				// Colour index k+1 matches the course section line with the same index in
				// drawCourceFigSub.
				grpGraph.setColor(setPecColorCb(k + 1));
				grpGraph.draw(path);
			}
			
			//縦
			path = new GeneralPath(GeneralPath.WIND_EVEN_ODD);
			// Closed black frame around the plotting area.
			grpGraph.setColor(new Color(0, 0, 0));
			path.moveTo(orgx, (float) (height - ((maxGrid - minGrid) * gain * 0)));
			path.lineTo(orgx, (float) (height - ((maxGrid - minGrid) * gain * 1)));
			path.lineTo(dstx, (float) (height - ((maxGrid - minGrid) * gain * 1)));
			path.lineTo(dstx, (float) (height - ((maxGrid - minGrid) * gain * 0)));
			path.lineTo(orgx, (float) (height - ((maxGrid - minGrid) * gain * 0)));
			grpGraph.setStroke(gridStroke);
			grpGraph.draw(path);
			
			return 0;
		}
		
		/// <summary>グラフ画像出力</summary>
		private void exportGraphImage()
		{
			grpGraph.dispose();
			grpGraph = null;
			// The image is dropped from drawing either way; only the file write is skipped.
			if(isObjOnly)
			{
				return ;
			}
			
			try
			{
				//ディレクトリ作成
				prepareOutputDir();
				//画像をPNGで保存
				String filename = java.lang.String.format(basedir + "graph%d.png", new object[]{java.lang.Integer.valueOf(graphCount)});
				FileOutputStream fos = new FileOutputStream(filename, false);
				ImageOutputStream ios = ImageIO.createImageOutputStream(fos);
				ImageWriter writer = (ImageWriter) ImageIO.getImageWritersByFormatName("png").next();
				try
				{
					writer.setOutput(ios);
					writer.write(imGraph);
				}
				finally
				{
					writer.dispose();
					ios.close();
					fos.close();
				}
				imGraph = null;
			}
			catch(Exception)
			{
			}
		}
		
		public virtual void saveTo(String path)
		{
			FileOutputStream fos = null;
			ZipOutputStream zos = null;
			ObjectOutputStream oos = null;
			try
			{
				// One zip entry named OBJ_FILENAME holds five serialized objects in the order both
				// load methods expect; errors are rethrown, unlike in the loaders.
				fos = new FileOutputStream(path);
				zos = new ZipOutputStream(fos);
				zos.putNextEntry(new ZipEntry(OBJ_FILENAME));
				oos = new ObjectOutputStream(zos);
				oos.writeObject((System.Object) poi);
				oos.writeObject((System.Object) jsCoorAryAry);
				oos.writeObject((System.Object) diffTimeArray);
				oos.writeObject((System.Object) aryLapTime);
				oos.writeObject((System.Object) bestbestLapTime);
				oos.close();
			}
			catch(FileNotFoundException)
			{
				throw;
			}
			catch(IOException)
			{
				throw;
			}
			finally
			{
				if(oos != null)
					try
					{
						oos.close();
					}
					catch(IOException)
					{
					}
				if(zos != null)
					try
					{
						zos.close();
					}
					catch(IOException)
					{
					}
				if(fos != null)
					try
					{
						fos.close();
					}
					catch(IOException)
					{
					}
			}
		}
		
		private void  _loadFrom(String path, int index)
		{
			FileInputStream fis = null;
			ZipInputStream zis = null;
			ObjectInputStream ois = null;
			try
			{
				fis = new FileInputStream(path);

				zis = new ZipInputStream(fis);
				ZipEntry entry = zis.getNextEntry();
				while(entry != null)
				{
					if(0 == entry.getName().CompareTo(OBJ_FILENAME)) break;
					entry = zis.getNextEntry();
				}
				
				ois = new ObjectInputStream(zis);
				ois.setObjectInputFilter(ObjectInputFilter.Config.createFilter("jp.mivalia.**;java.util.Date;!*"));
				
				poi            = (String)     ois.readObject();
				// Reads the whole file but keeps just run index from it, appended after any run
				// already loaded.
				ArrayList tmpJsCoorAryAry = (ArrayList)  ois.readObject();
				ArrayList tmpDiffTimeArray = (ArrayList)  ois.readObject();
				ArrayList tmpLapTime     = (ArrayList)  ois.readObject();
				LapTime tmpBestBestLapTime = (LapTime)    ois.readObject();
				
				if(index < tmpJsCoorAryAry.size())
				{
					jsCoorAryAry.add(tmpJsCoorAryAry.get(index));
				}
				
				// The first file read supplies the splits and the lap list; the second file's are
				// ignored.
				if(null==diffTimeArray)
				{
					diffTimeArray = tmpDiffTimeArray;
				}
				
				if(null==aryLapTime)
				{
					aryLapTime = tmpLapTime;
				}
				
				// Index 0 or 1 adds the lap of rank index+1 as its own one-item list together with
				// its title; other indexes add only a best-best title and leave bestbestLapTime
				// unchanged.
				if(index < 2)
				{
					for(int i=0; i<tmpLapTime.size(); i++)
					{
						LapTime lap = (LapTime)tmpLapTime.get(i);
						if(lap.mRank != index + 1)
						{
							continue;
						}
						ArrayList tmpArray = new ArrayList();
						tmpArray.add(lap);
						aryAryLapTime.add(tmpArray);
						titleAry.add(lap.getLaptimeString());
						break;
					}
				}
				else
				{
					double def = 0;
					for(int i=0; i<tmpBestBestLapTime.mDiffArray.size(); i++)
					{
						DiffTime span = (DiffTime)tmpBestBestLapTime.mDiffArray.get(i);
						def += span.getDiffTimeSec(); //単位[s]
					}
					titleAry.add(java.lang.String.format("%.3f BEST-BEST", new object[]{java.lang.Double.valueOf(def)}));
				}
			}
			catch(FileNotFoundException e)
			{
				// Errors are printed and the call returns, so a failed file simply adds nothing
				// after the failing read.
				e.printStackTrace();
			}
			catch(IOException e)
			{
				e.printStackTrace();
			}
			catch(ClassNotFoundException e)
			{
				e.printStackTrace();
			}
			finally
			{
				if(ois != null)
					try
					{
						ois.close();
					}
					catch(IOException)
					{
					}
				if(zis != null)
					try
					{
						zis.close();
					}
					catch(Exception)
					{
					}
				if(fis != null)
					try
					{
						fis.close();
					}
					catch(IOException)
					{
					}
			}
		}
	}
}
