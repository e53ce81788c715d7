/*
 * Renders a comparison of several runs onto one 1240 by 1754 pixel page image and writes it out as
 * a PNG. setResultInfoSet must run first: it turns each attack's crossing times into TimeChart
 * rows, ranks laps and each sct against the best one, restores start-time order and measures the
 * rotated extent of all coordinates. drawGraph then stores cumulative distance on every point and
 * gathers value ranges. It lays out the time table and course figure in drawCourceFigSub, plots
 * the speed, Lon. and Lat. graphs under the figure on the same page, and exports it. Layout values
 * such as lineGraphOrgY, lineGraphHeight and the table metrics are instance state that one step
 * writes and the next reads, and jsCorSB gathers a text list of every plotted point alongside the
 * drawing.
 */
using System;
using jp.mivalia.qualator.gpsutils;

namespace jp.mivalia.solnerel.ac
{
	public class AcImageGenerator : java.lang.Object
	{
		/// <summary>
		/// Shared formatters: getYmdByUnixtime_ms and getHmsByUnixtime_ms reuse them with the
		/// single static _dt, setting its time before each format call, and TimeChart.getClocktime
		/// formats its own Date with sdf_hms.
		/// </summary>
		public static readonly java.text.SimpleDateFormat sdf_ymd;
		public static readonly java.text.SimpleDateFormat sdf_hms;
		public static java.util.Date _dt;
		private static bool D;
		/// <summary>
		/// Line colours for the first four runs as R, G, B triples; setColorCb uses these when
		/// mIsColor is true and the _M set below otherwise, and draws runs past the fourth in dark
		/// gray.
		/// </summary>
		public static int COLOR_1_R;
		public static int COLOR_1_G;
		public static int COLOR_1_B;
		public static int COLOR_2_R;
		public static int COLOR_2_G;
		public static int COLOR_2_B;
		public static int COLOR_3_R;
		public static int COLOR_3_G;
		public static int COLOR_3_B;
		public static int COLOR_4_R;
		public static int COLOR_4_G;
		public static int COLOR_4_B;
		public static int COLOR_1_R_M;
		public static int COLOR_1_G_M;
		public static int COLOR_1_B_M;
		public static int COLOR_2_R_M;
		public static int COLOR_2_G_M;
		public static int COLOR_2_B_M;
		public static int COLOR_3_R_M;
		public static int COLOR_3_G_M;
		public static int COLOR_3_B_M;
		public static int COLOR_4_R_M;
		public static int COLOR_4_G_M;
		public static int COLOR_4_B_M;

		private java.awt.Graphics2D grpGraph = null;
		private java.awt.image.BufferedImage imGraph = null;
		private int graphCount = 0;
		/// <summary>
		/// Page size in pixels; the drawing code repeats these values as literals (1240 wide, 1754
		/// high) rather than reading the fields, so changing only the fields does not resize the
		/// output.
		/// </summary>
		public readonly int A4X_PIX = 1240;
		public readonly int A4Y_PIX = 1754;
		/// <summary>
		/// Right edge of the line graphs in pixels, used as dstx by drawGraphCommon and as the far
		/// end of the length scale in putCor.
		/// </summary>
		public int GRAPH_WIDTH = 1238;
		private string drawPath = "";
		/// <summary>
		/// Value ranges across every point of every run, gathered by drawGraph; the start values
		/// are sentinels that the first real point replaces, and the results set the vertical scale
		/// of each line graph.
		/// </summary>
		internal float maxSpd = 0f;
		internal float minSpd = 999999f;
		internal float maxGx = -10f;
		internal float minGx = 10f;
		internal float maxGy = -10f;
		internal float minGy = 10f;
		internal float maxLen = 0f;
		/// <summary>
		/// Left edge of the plotting area in pixels: graph labels are right-aligned just left of
		/// it, the rotated title sits at 0.6 of it, and drawTimeChart aligns the table to it when
		/// the table is narrow enough.
		/// </summary>
		internal float graphLeftmargine = 50f;
		/// <summary>
		/// One TimeChart per attack, built in setResultInfoSet; it is sorted by lap, then by each
		/// sct, then back to start time, so rows reach the table in clock order with rank and diff
		/// already filled in.
		/// </summary>
		private java.util.ArrayList aryTimeChart = new java.util.ArrayList();
		/// <summary>
		/// When true, each run's segments are shifted so that segment boundaries line up across
		/// runs on the time axis, with a blank span of graphPecPreGap inserted at each boundary.
		/// </summary>
		internal bool ofsEnable = true;
		internal float graphPecPreGap = 0.5f;
		/// <summary>
		/// Text built by drawCourceFig, drawCourceFigSub and putCor: one bracketed list per run of
		/// [time × 1000, graph x, screen x, screen y] entries.
		/// </summary>
		private java.lang.StringBuilder jsCorSB = new java.lang.StringBuilder();
		/// <summary>
		/// Top y of the first line graph and the height of each graph; drawCourceFigSub sets both
		/// from the course figure height, and drawGraph reads them to stack the three graphs.
		/// </summary>
		private int lineGraphOrgY = 0;
		private int lineGraphHeight = 0;
		private int lineGraphNum = 3;
		/// <summary>
		/// Entries of the form [name, width, height], one for each image that drawGraphGrid or
		/// drawCourceFigSub creates.
		/// </summary>
		private java.util.ArrayList aryPictJs = new java.util.ArrayList();
		private bool mIsColor = true;
		/// <summary>
		/// Page graphics and image; drawCourceFigSub first uses a 10 by 10 image only to measure
		/// text, then replaces it with the full page, which drawGraph shares as grpGraph and
		/// exportRunGraph writes and disposes.
		/// </summary>
		private java.awt.Graphics2D grpCourse = null;
		private java.awt.image.BufferedImage imGrpCourse = null;
		private java.awt.BasicStroke wideStroke = new java.awt.BasicStroke(3f);
		private java.awt.BasicStroke lineStroke = new java.awt.BasicStroke(1f);
		private java.awt.BasicStroke gridStroke = new java.awt.BasicStroke(1f);
		private java.awt.geom.GeneralPath path = null;
		private int courseCnt = 0;
		private bool isSctDiff = true;
		private bool isSctRank = true;
		/// <summary>
		/// Table layout computed by calcChartMetrics and read by drawCourceFigSub and
		/// drawTimeChart: chartWidth spans all column groups and their padding, chartWidthSingle
		/// one group, and chartXSplitNum is how many groups the rows are split across.
		/// </summary>
		private int chartHeight = 0;
		private int rowHeight = 0;
		private int chartWidth = 0;
		private int chartWidthSingle = 0;
		private int chartXSplitNum = 1;
		private int chartXSplitPadding = 10;
		private int rowCount = 0;
		/// <summary>
		/// Per row, the table's cell strings (msgAryAry); per column, the widest cell width
		/// (chartWidthAry); and the column indices just before each sct's cells begin
		/// (pecIndexAry).
		/// </summary>
		private java.util.ArrayList msgAryAry = new java.util.ArrayList();
		private java.util.ArrayList chartWidthAry = new java.util.ArrayList();
		private java.util.ArrayList pecIndexAry = new java.util.ArrayList();
		private int paddingTop = 5;
		private int paddingBtm = 5;
		private int paddingLeft = 5;
		private int paddingRight = 5;
		private float fontAscent = 0f;
		/// <summary>
		/// Count of pec lines drawn on the course so far; it picks each line's colour, so the start
		/// pec gets colour 0 and each cp after it the next one.
		/// </summary>
		private int pecCnt = 0;
		private string basedir = "";
		/// <summary>
		/// When true, exportRunGraph neither creates the directory nor writes the PNG, and the page
		/// image is kept.
		/// </summary>
		private bool isObjOnly = false;
		private java.awt.Color curLineColor = null;
		private java.awt.Color curPecColor = null;
		private RunDetector.ResultInfoSet resultInfoSet;
		private java.util.ArrayList jsCoorAryAry;

		static AcImageGenerator()
		{
			sdf_ymd = new java.text.SimpleDateFormat("yyyy/MM/dd");
			sdf_hms = new java.text.SimpleDateFormat("HH:mm:ss");
			_dt = new java.util.Date();
			D = false;
			COLOR_1_R = 54;
			COLOR_1_G = 96;
			COLOR_1_B = 146;
			COLOR_2_R = 118;
			COLOR_2_G = 146;
			COLOR_2_B = 60;
			COLOR_3_R = 192;
			COLOR_3_G = 0;
			COLOR_3_B = 0;
			COLOR_4_R = 95;
			COLOR_4_G = 73;
			COLOR_4_B = 122;
			COLOR_1_R_M = 0;
			COLOR_1_G_M = 0;
			COLOR_1_B_M = 0;
			COLOR_2_R_M = 102;
			COLOR_2_G_M = 102;
			COLOR_2_B_M = 102;
			COLOR_3_R_M = 170;
			COLOR_3_G_M = 170;
			COLOR_3_B_M = 170;
			COLOR_4_R_M = 204;
			COLOR_4_G_M = 204;
			COLOR_4_B_M = 204;
		}

		/// <summary>
		/// Preconditions: aryAttackInfo needs at least one entry, and every TimeChart needs at
		/// least as many scts as the fastest one, because the ranking loops read index 0 and
		/// sctAry.get(sct) on each chart without checking. path becomes the file name prefix used
		/// by exportRunGraph.
		/// </summary>
		public virtual void setResultInfoSet(RunDetector.ResultInfoSet resultInfoSet, java.util.ArrayList aryAttackInfo, string path)
		{
			drawPath = path;
			this.resultInfoSet = resultInfoSet;
			jsCoorAryAry = resultInfoSet.aryAryJsCoor;
			for (int i = 0; i < resultInfoSet.infoAry.size(); i++)
			{
				RunDetector.ResultInfo info = (RunDetector.ResultInfo)resultInfoSet.infoAry.get(i);
				java.lang.System.@out.println(info.ToString());
			}
			for (int i = 0; i < aryAttackInfo.size(); i++)
			{
				RunDetector.AttackInfo attack = (RunDetector.AttackInfo)aryAttackInfo.get(i);
				aryTimeChart.add(new TimeChart(this, attack.aryCrossUnixTimems));
			}
			// Sorting by lap puts the fastest valid lap first, so entry 0 is the reference. Laps
			// of double.MaxValue sort last, and both they and every row measured against such a
			// best get diff double.MaxValue, which the table shows as " - ". Example: laps 62000
			// and 63500 give ranks 1 and 2 and diffs 0 and 1500.
			java.util.Collections.sort(aryTimeChart, new BestLapComparator(this));
			for (int i = 0; i < aryTimeChart.size(); i++)
			{
				TimeChart chart = (TimeChart)aryTimeChart.get(i);
				TimeChart best = (TimeChart)aryTimeChart.get(0);
				chart.rank = i + 1;
				if (chart.laptime_ms == double.MaxValue || best.laptime_ms == double.MaxValue)
				{
					chart.diff = double.MaxValue;
				}
				else
				{
					chart.diff = chart.laptime_ms - best.laptime_ms;
				}
			}
			// Each sct is ranked on its own: the comparator is retargeted and the list re-sorted
			// for every sct, so row 0 then holds that sct's best time. Example: sct 0 times of
			// 30000, 29500 and 31000 give ranks 2, 1 and 3 and diffs 500, 0 and 1500.
			BestSctComparator sctComparator = new BestSctComparator(this);
			int sctCount = ((TimeChart)aryTimeChart.get(0)).sctAry.size();
			for (int sct = 0; sct < sctCount; sct++)
			{
				sctComparator.setTargetSct(sct);
				java.util.Collections.sort(aryTimeChart, sctComparator);
				TimeChartSct bestSct = (TimeChartSct)((TimeChart)aryTimeChart.get(0)).sctAry.get(sct);
				for (int i = 0; i < aryTimeChart.size(); i++)
				{
					TimeChartSct chartSct = (TimeChartSct)((TimeChart)aryTimeChart.get(i)).sctAry.get(sct);
					chartSct.rank = i + 1;
					if (chartSct.scttimems == double.MaxValue || bestSct.scttimems == double.MaxValue)
					{
						chartSct.diff = double.MaxValue;
					}
					else
					{
						chartSct.diff = chartSct.scttimems - bestSct.scttimems;
					}
				}
			}
			// Restores start-time order after the ranking sorts; rank and diff live on each
			// object, so they survive the reordering.
			java.util.Collections.sort(aryTimeChart, new ClockTimeComparator(this));
			// Degrees to radians.
			double rotation = (2.0 * global::System.Math.PI) * (resultInfoSet.rotation_deg / 360d);
			// Half-extents of all rotated points, with coordinates divided by 10; starting at
			// double.Epsilon keeps them above zero, so len_xm and len_ym are never zero even when
			// there are no points.
			double maxX = double.Epsilon;
			double maxY = double.Epsilon;
			for (int i = 0; i < resultInfoSet.aryAryJsCoor.size(); i++)
			{
				java.util.ArrayList coors = (java.util.ArrayList)resultInfoSet.aryAryJsCoor.get(i);
				for (int j = 0; j < coors.size(); j++)
				{
					JsCoor coor = (JsCoor)coors.get(j);
					double px = coor.x / 10d;
					double py = coor.y / 10d;
					// Rotates each point about the origin by rotation_deg. Example: at 90 degrees
					// a point with x 100 and y 0 gives px 10, so rx is about 0 and ry is 10, which
					// makes maxY 10 and len_ym 20.
					double rx = px * java.lang.Math.cos(rotation) - py * java.lang.Math.sin(rotation);
					double ry = px * java.lang.Math.sin(rotation) + py * java.lang.Math.cos(rotation);
					if (rx > maxX)
					{
						maxX = rx;
					}
					if (-1d * rx > maxX)
					{
						maxX = -1d * rx;
					}
					if (ry > maxY)
					{
						maxY = ry;
					}
					if (-1d * ry > maxY)
					{
						maxY = -1d * ry;
					}
				}
			}
			// The full width and height are twice the largest absolute rotated coordinate, because
			// the figure is centred on the origin.
			this.resultInfoSet.len_xm = 2d * maxX + 0f;
			this.resultInfoSet.len_ym = 2d * maxY + 0f;
		}

		/// <summary>
		/// Call after setResultInfoSet. It first stores in len the distance travelled up to each
		/// point and widens the value ranges, then draws the course page and the three graphs, and
		/// exports the page.
		/// </summary>
		public virtual void drawGraph()
		{
			java.util.ArrayList runs = new java.util.ArrayList();
			for (int i = 0; i < jsCoorAryAry.size(); i++)
			{
				runs.add(jsCoorAryAry.get(i));
			}
			for (int i = 0; i < runs.size(); i++)
			{
				float len = 0f;
				java.util.ArrayList coors = (java.util.ArrayList)runs.get(i);
				JsCoor prev = (JsCoor)coors.get(0);
				for (int j = 0; j < coors.size(); j++)
				{
					JsCoor cur = (JsCoor)coors.get(j);
					// A step's length is its Euclidean distance divided by 10, and it counts
					// toward len only when the speed it implies is between 10 and 500 percent of
					// the recorded spd. Example: dx 30 and dy 40 give dist 5; over a time step of
					// 0.2 that is 3.6 × 25 = 90, and with spd 90 the ratio is 100, so 5 is added.
					float dist = (float)java.lang.Math.sqrt(0.01 * (cur.x - prev.x) * (cur.x - prev.x) + 0.01 * (cur.y - prev.y) * (cur.y - prev.y));
					if (cur.time != prev.time)
					{
						float ratio = 100f * (3.6f * dist / (cur.time - prev.time)) / cur.spd;
						// A zero spd makes ratio infinite or NaN, which fails this range test, so
						// that step is not counted; a repeated timestamp is skipped before the
						// test.
						if (ratio > 10f && ratio < 500f)
						{
							len += dist;
						}
					}
					// len is stored on every point, counted steps or not, so it never decreases
					// along a run and the last point holds the run's total.
					cur.len = len;
					if (cur.spd > maxSpd)
					{
						maxSpd = cur.spd;
					}
					if (cur.spd < minSpd)
					{
						minSpd = cur.spd;
					}
					if (cur.gx > maxGx)
					{
						maxGx = cur.gx;
					}
					if (cur.gx < minGx)
					{
						minGx = cur.gx;
					}
					if (cur.gy > maxGy)
					{
						maxGy = cur.gy;
					}
					if (cur.gy < minGy)
					{
						minGy = cur.gy;
					}
					if (len > maxLen)
					{
						maxLen = len;
					}
					prev = cur;
				}
			}
			// drawCourceFig must come first: it creates grpCourse and sets lineGraphOrgY and
			// lineGraphHeight, which the graphs below use.
			drawCourceFig();
			// Builds the time axis that all graphs share: a segment ends at a repeated timestamp
			// or at the last point, and each slot keeps the longest such segment across runs.
			// Example: run 0 ending segments at 30, 62 and 95 gives 30, 32 and 33; a later run
			// whose second segment lasts 34 replaces the 32. Run 0 sets how many slots exist, so
			// later runs must not have more segments than it.
			java.util.ArrayList arySectorMaxTripTime = new java.util.ArrayList();
			for (int i = 0; i < jsCoorAryAry.size(); i++)
			{
				java.util.ArrayList coors = (java.util.ArrayList)jsCoorAryAry.get(i);
				int sector = 0;
				float sectorStart = 0f;
				for (int j = 1; j < coors.size(); j++)
				{
					JsCoor cur = (JsCoor)coors.get(j);
					JsCoor prev = (JsCoor)coors.get(j - 1);
					if ((float)(cur.time - prev.time) == 0f || j == coors.size() - 1)
					{
						float tripTime = (float)(cur.time - sectorStart);
						if (i == 0)
						{
							arySectorMaxTripTime.add(java.lang.Float.valueOf(tripTime));
						}
						else if (((java.lang.Float)arySectorMaxTripTime.get(sector)).floatValue() < tripTime)
						{
							arySectorMaxTripTime.set(sector, java.lang.Float.valueOf(tripTime));
						}
						sector++;
						sectorStart = cur.time;
					}
				}
			}
			// The graphs are drawn onto the course page, so drawGraphGrid finds grpGraph set and
			// makes no separate image; each call places its graph one lineGraphHeight lower.
			grpGraph = grpCourse;
			drawGraphCommon(runs, arySectorMaxTripTime, new JsCoorSpd(), maxSpd, minSpd, "Speed [km/h]", lineGraphOrgY);
			drawGraphCommon(runs, arySectorMaxTripTime, new JsCoorGx(), maxGx, minGx, "Lon. [G]", lineGraphOrgY + lineGraphHeight);
			drawGraphCommon(runs, arySectorMaxTripTime, new JsCoorGy(), maxGy, minGy, "Lat. [G]", lineGraphOrgY + 2 * lineGraphHeight);
			exportRunGraph();
		}

		/// <summary>
		/// Stores the output directory and appends File.separator when the pattern built from it
		/// does not match the end of the string, so exportRunGraph can join basedir and drawPath
		/// directly.
		/// </summary>
		public virtual void setBaseDir(string dir)
		{
			basedir = dir;
			string pattern = new java.lang.StringBuilder(".*").append(java.io.File.separator).append("$").toString();
			if (!java.lang.String.instancehelper_matches(basedir, pattern))
			{
				basedir = basedir + java.io.File.separator;
			}
		}

		/// <summary>
		/// Formats a Unix time in milliseconds as a date, using the shared _dt and the default time
		/// zone of sdf_ymd.
		/// </summary>
		public static string getYmdByUnixtime_ms(long ms)
		{
			_dt.setTime(ms);
			return ((java.text.DateFormat)sdf_ymd).format(_dt);
		}

		public static string getHmsByUnixtime_ms(long ms)
		{
			_dt.setTime(ms);
			return ((java.text.DateFormat)sdf_hms).format(_dt);
		}

		/// <summary>
		/// Wraps the course drawing in one bracketed group in jsCorSB; with courseNum fixed at 1
		/// the loop runs once and closes the group without a trailing comma.
		/// </summary>
		protected internal virtual void drawCourceFig()
		{
			int courseNum = 1;
			for (int i = 0; i < courseNum; i++)
			{
				jsCorSB.append(" [\r\n");
				drawCourceFigSub(courseNum);
				if (i < courseNum - 1)
				{
					jsCorSB.append(" ],\r\n");
				}
				else
				{
					jsCorSB.append(" ]\r\n");
				}
			}
		}

		/// <summary>
		/// Draws one graph band: a grid scaled to the value range, then one polyline per run, with
		/// x taken from time and y from the value the wrapper reads from each JsCoor.
		/// </summary>
		private void drawGraphCommon(java.util.ArrayList runs, java.util.ArrayList arySectorMaxTripTime, JsCoorWrapper wrapper, float max, float min, string title, int graphYOrigine)
		{
			// Example: max 120 and min 20 give a step of 20; maxGrid is 6 × 20 + 20 = 140 and then
			// 160, and minGrid is 20 and then 0. That leaves one step of room above and below the
			// data, and gain maps the 160 range onto lineGraphHeight pixels.
			float step = (float)getGridYGap(max - min, 5d);
			float maxGrid = (int)(max / step) * step + step;
			float minGrid = (int)(min / step) * step;
			maxGrid += step;
			minGrid -= step;
			float gain = lineGraphHeight / (maxGrid - minGrid);
			float orgx = graphLeftmargine;
			float dstx = GRAPH_WIDTH;
			drawGraphGrid(arySectorMaxTripTime, step, maxGrid, minGrid, gain, orgx, dstx, title, graphYOrigine);
			// baseY is graphYOrigine + lineGraphHeight, the bottom of the band; minGrid sits there
			// and larger values rise above it.
			int baseY = (int)((maxGrid - minGrid) * gain + graphYOrigine);
			// Length of the time axis: the sum of all slot lengths plus one graphPecPreGap between
			// neighbouring slots. Example: slots of 30, 32 and 33 with a gap of 0.5 give 96.
			float totalTime = 0f;
			for (int i = 0; i < arySectorMaxTripTime.size(); i++)
			{
				totalTime += ((java.lang.Float)arySectorMaxTripTime.get(i)).floatValue();
				if (ofsEnable)
				{
					totalTime += graphPecPreGap;
				}
			}
			if (ofsEnable)
			{
				totalTime -= graphPecPreGap;
			}
			for (int i = 0; i < runs.size(); i++)
			{
				java.util.ArrayList coors = (java.util.ArrayList)runs.get(i);
				JsCoor prev = (JsCoor)coors.get(0);
				JsCoor cur = prev;
				float offset = 0f;
				int sector = 0;
				// The colour index follows run order, matching the legend drawn in
				// drawCourceFigSub.
				setColorCb(i);
				float px = (dstx - orgx) * cur.time / totalTime;
				path = new java.awt.geom.GeneralPath(java.awt.geom.Path2D.WIND_EVEN_ODD);
				path.moveTo(px + orgx, (float)(baseY - (wrapper.getValue(cur) - minGrid) * gain));
				for (int j = 1; j < coors.size(); j++)
				{
					cur = (JsCoor)coors.get(j);
					prev = (JsCoor)coors.get(j - 1);
					// A repeated timestamp is a segment boundary: offset grows by how much shorter
					// this run's segment was than its slot, plus the gap, so the next segment
					// starts at the same x in every run, and moveTo keeps the two segments
					// unjoined. Example: a boundary at time 28 in a slot of 30 gives gap 2 and
					// offset 2.5, so the point plots at 30.5, where drawGraphGrid draws the first
					// boundary line.
					if (ofsEnable && cur.time == prev.time)
					{
						float elapsed = 0f;
						for (int k = 0; k < sector; k++)
						{
							elapsed += ((java.lang.Float)arySectorMaxTripTime.get(k)).floatValue() + graphPecPreGap;
						}
						float gap = ((java.lang.Float)arySectorMaxTripTime.get(sector)).floatValue() - (cur.time + offset - elapsed);
						offset += gap + graphPecPreGap;
						sector++;
						px = (dstx - orgx) * (cur.time + offset) / totalTime;
						path.moveTo(px + orgx, (float)(baseY - (wrapper.getValue(cur) - minGrid) * gain));
					}
					// Points beside a time step shorter than 0.002 are left out, except the last
					// point; at a boundary this drops the point before the repeated timestamp and
					// leaves the boundary point only as the moveTo start of the next segment.
					if (j < coors.size() - 1)
					{
						if (((JsCoor)coors.get(j + 1)).time - ((JsCoor)coors.get(j)).time < 0.002f)
						{
							continue;
						}
						if (((JsCoor)coors.get(j)).time - ((JsCoor)coors.get(j - 1)).time < 0.002f)
						{
							continue;
						}
					}
					px = (dstx - orgx) * (cur.time + offset) / totalTime;
					path.lineTo(px + orgx, (float)(baseY - (wrapper.getValue(cur) - minGrid) * gain));
				}
				grpGraph.setColor(curLineColor);
				grpGraph.setStroke(lineStroke);
				grpGraph.draw(path);
			}
		}

		/// <summary>
		/// Releases the page graphics, then writes the page image as a PNG to basedir + drawPath +
		/// courseCnt + ".png", replacing any existing file. Any exception during this is caught and
		/// dropped, so the method returns normally either way.
		/// </summary>
		private void exportRunGraph()
		{
			grpCourse.dispose();
			grpCourse = null;
			try
			{
				if (!isObjOnly)
				{
					prepareOutputDir();
					java.io.FileOutputStream fos = new java.io.FileOutputStream(java.lang.String.format(basedir + drawPath + "%s.png", new object[] { java.lang.Integer.valueOf(courseCnt) }), false);
					javax.imageio.stream.ImageOutputStream ios = javax.imageio.ImageIO.createImageOutputStream(fos);
					javax.imageio.ImageWriter writer = (javax.imageio.ImageWriter)javax.imageio.ImageIO.getImageWritersByFormatName("png").next();
					// The finally block releases the writer and both streams whether or not the
					// write succeeds.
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
			}
			catch (java.lang.Exception)
			{
			}
		}

		/// <summary>
		/// Picks a grid step near range / divisions whose leading digit is 1, 2 or 5: the quotient
		/// is printed in %e form and split into a mantissa and a power of ten, and the candidate
		/// nearest the mantissa is scaled back. Example: a range of 100 in 5 gives 2.000000e+01, so
		/// 2 × 10 = 20; a mantissa of 3.4 picks 2 and one of 8 picks 5. A zero range gives mantissa
		/// 0 and a step of 1.
		/// </summary>
		private double getGridYGap(double range, double divisions)
		{
			double[] candidates = new double[] { 1d, 2d, 5d };
			string[] parts = java.lang.String.instancehelper_split(java.lang.String.format("%e", new object[] { java.lang.Double.valueOf(range / divisions) }), "e");
			double mantissa = java.lang.Double.parseDouble(parts[0]);
			double exponent = java.lang.Double.parseDouble("1e" + parts[1]);
			double minDiff = 1e+20;
			int best = 0;
			for (int i = 0; i < candidates.Length; i++)
			{
				double diff = java.lang.Math.abs(java.lang.Math.abs(mantissa) - candidates[i]);
				if (diff < minDiff)
				{
					minDiff = diff;
					best = i;
				}
			}
			if (best > candidates.Length - 1)
			{
				best = candidates.Length - 1;
			}
			return candidates[best] * exponent;
		}

		/// <summary>
		/// Draws a band's horizontal grid with labels, the rotated title, the boundary lines and
		/// the frame. The band's bottom is height, so a value v sits at height − (v − minGrid) ×
		/// gain. Returns 0 in every case.
		/// </summary>
		protected internal virtual float drawGraphGrid(java.util.ArrayList arySectorMaxTripTime, float step, float maxGrid, float minGrid, float gain, float orgx, float dstx, string title, int graphYOrigine)
		{
			graphCount++;
			string labelFormat = "%.0f";
			// Label precision follows the step: two decimals below 0.1, one below 1, none
			// otherwise, so a step of 0.2 prints labels such as 0.4.
			if (step < 0.1f)
			{
				labelFormat = "%.2f";
			}
			else if (step < 1f)
			{
				labelFormat = "%.1f";
			}
			int width = (int)dstx;
			int height = (int)((maxGrid - minGrid) * gain) + graphYOrigine;
			// A separate image is made only when no graphics are set; drawGraph sets grpGraph to
			// the course page before its calls, so its bands go there.
			if (grpGraph == null)
			{
				imGraph = new java.awt.image.BufferedImage(width, height, java.awt.image.BufferedImage.TYPE_INT_RGB);
				aryPictJs.add(java.lang.String.format("[\"graph%d.png\",%d,%d]", new object[] { java.lang.Integer.valueOf(graphCount), java.lang.Integer.valueOf(width), java.lang.Integer.valueOf(height) }));
				grpGraph = imGraph.createGraphics();
				grpGraph.setRenderingHint(java.awt.RenderingHints.KEY_ANTIALIASING, java.awt.RenderingHints.VALUE_ANTIALIAS_ON);
				grpGraph.setRenderingHint(java.awt.RenderingHints.KEY_TEXT_ANTIALIASING, java.awt.RenderingHints.VALUE_TEXT_ANTIALIAS_ON);
				grpGraph.setColor(java.awt.Color.WHITE);
				grpGraph.fillRect(0, 0, width, height);
			}
			path = new java.awt.geom.GeneralPath(java.awt.geom.Path2D.WIND_EVEN_ODD);
			bool isZeroLine = false;
			java.awt.Color gridColor = new java.awt.Color(128, 128, 128);
			java.awt.Color textColor = new java.awt.Color(0, 0, 0);
			// Grid lines are collected in path and stroked in gray. When the loop hits exactly 0,
			// the pending gray lines are stroked first, and the zero line added next is stroked in
			// the text colour when the following value arrives; whatever remains after the loop is
			// stroked in gray.
			for (float value = minGrid; value <= maxGrid; value += step)
			{
				if (value == 0f)
				{
					grpGraph.setColor(gridColor);
					grpGraph.setStroke(gridStroke);
					grpGraph.draw(path);
					path = new java.awt.geom.GeneralPath(java.awt.geom.Path2D.WIND_EVEN_ODD);
					isZeroLine = true;
				}
				else
				{
					if (isZeroLine)
					{
						grpGraph.setColor(textColor);
						grpGraph.setStroke(gridStroke);
						grpGraph.draw(path);
						path = new java.awt.geom.GeneralPath(java.awt.geom.Path2D.WIND_EVEN_ODD);
					}
					isZeroLine = false;
				}
				path.moveTo(orgx - 5f, height - (value - minGrid) * gain);
				path.lineTo(dstx, height - (value - minGrid) * gain);
				float labelX = orgx - 8f;
				float labelY = height - (value - minGrid) * gain;
				// A label whose top would rise above graphYOrigine would run into the band above,
				// so only the label is skipped; its grid line stays in path.
				if (labelY - grpGraph.getFontMetrics().getAscent() < graphYOrigine)
				{
					continue;
				}
				grpGraph.setColor(textColor);
				string label = java.lang.String.format(labelFormat, new object[] { java.lang.Float.valueOf(value + 0f) });
				grpGraph.drawString(label, labelX - grpGraph.getFontMetrics().stringWidth(label), labelY);
				if (isZeroLine)
				{
					grpGraph.setColor(textColor);
				}
				else
				{
					grpGraph.setColor(gridColor);
				}
			}
			// The title is drawn rotated by −90 degrees about a point at 0.6 of the left margin
			// and the band's vertical middle, centred on its own width; the transform is then set
			// to identity, which replaces any earlier transform.
			float titleX = orgx * 0.6f;
			float titleY = height - 0.5f * (maxGrid - minGrid) * gain;
			grpGraph.setColor(textColor);
			float fontHeight = grpGraph.getFontMetrics().getHeight();
			java.awt.geom.AffineTransform transform = new java.awt.geom.AffineTransform();
			transform.setToRotation(java.lang.Math.toRadians(-90d), (int)titleX, (int)titleY);
			grpGraph.setTransform(transform);
			grpGraph.drawString(title, (int)(titleX - grpGraph.getFontMetrics().stringWidth(title) * 0.5f), (int)(titleY - fontHeight));
			transform.setToRotation(java.lang.Math.toRadians(0d), 0d, 0d);
			grpGraph.setTransform(transform);
			grpGraph.setColor(new java.awt.Color(128, 128, 128));
			grpGraph.setStroke(gridStroke);
			grpGraph.draw(path);
			path = new java.awt.geom.GeneralPath(java.awt.geom.Path2D.WIND_EVEN_ODD);
			float graphHeight = (maxGrid - minGrid) * gain;
			// Vertical lines mark where each slot ends on the shared time axis, using the same
			// totalTime as drawGraphCommon so they meet each run's shifted segment starts; line i
			// takes pec colour i + 1.
			if (ofsEnable)
			{
				float totalTime = 0f;
				for (int i = 0; i < arySectorMaxTripTime.size(); i++)
				{
					totalTime += ((java.lang.Float)arySectorMaxTripTime.get(i)).floatValue();
					if (ofsEnable)
					{
						totalTime += graphPecPreGap;
					}
				}
				if (ofsEnable)
				{
					totalTime -= graphPecPreGap;
				}
				float elapsed = 0f;
				for (int i = 0; i < arySectorMaxTripTime.size(); i++)
				{
					setPecColorCb(i + 1);
					elapsed += ((java.lang.Float)arySectorMaxTripTime.get(i)).floatValue();
					if (ofsEnable)
					{
						elapsed += graphPecPreGap;
					}
					float px = (dstx - orgx) * elapsed / totalTime;
					path.moveTo(px + orgx, (float)height);
					path.lineTo(px + orgx, height - graphHeight);
					grpGraph.setColor(curPecColor);
					grpGraph.setStroke(lineStroke);
					grpGraph.draw(path);
					path = new java.awt.geom.GeneralPath(java.awt.geom.Path2D.WIND_EVEN_ODD);
				}
			}
			// The frame encloses the plotting area from orgx to dstx over the full band height.
			grpGraph.setColor(new java.awt.Color(0, 0, 0));
			path.moveTo(orgx, (float)height);
			path.lineTo(orgx, height - graphHeight);
			path.lineTo(dstx, height - graphHeight);
			path.lineTo(dstx, (float)height);
			path.lineTo(orgx, (float)height);
			grpGraph.setStroke(gridStroke);
			grpGraph.draw(path);
			return 0f;
		}

		/// <summary>
		/// Sets curLineColor for a run index and returns it: indices 0 to 3 get the colour or gray
		/// set chosen by mIsColor, and any other index gets dark gray.
		/// </summary>
		private java.awt.Color setColorCb(int index)
		{
			if (mIsColor)
			{
				switch (index)
				{
					case 0:
						curLineColor = new java.awt.Color(COLOR_1_R, COLOR_1_G, COLOR_1_B);
						break;
					case 1:
						curLineColor = new java.awt.Color(COLOR_2_R, COLOR_2_G, COLOR_2_B);
						break;
					case 2:
						curLineColor = new java.awt.Color(COLOR_3_R, COLOR_3_G, COLOR_3_B);
						break;
					case 3:
						curLineColor = new java.awt.Color(COLOR_4_R, COLOR_4_G, COLOR_4_B);
						break;
					default:
						curLineColor = java.awt.Color.DARK_GRAY;
						break;
				}
			}
			else
			{
				switch (index)
				{
					case 0:
						curLineColor = new java.awt.Color(COLOR_1_R_M, COLOR_1_G_M, COLOR_1_B_M);
						break;
					case 1:
						curLineColor = new java.awt.Color(COLOR_2_R_M, COLOR_2_G_M, COLOR_2_B_M);
						break;
					case 2:
						curLineColor = new java.awt.Color(COLOR_3_R_M, COLOR_3_G_M, COLOR_3_B_M);
						break;
					case 3:
						curLineColor = new java.awt.Color(COLOR_4_R_M, COLOR_4_G_M, COLOR_4_B_M);
						break;
					default:
						curLineColor = java.awt.Color.DARK_GRAY;
						break;
				}
			}
			return curLineColor;
		}

		/// <summary>
		/// Lays out and draws the top of the page: it sizes the table, fits the course figure above
		/// the graphs, draws the date and legend, the pec lines and each run's line, then the table
		/// at the bottom of the page.
		/// </summary>
		protected internal virtual float drawCourceFigSub(int num)
		{
			courseCnt++;
			double gamp = 10d;
			double lenX = resultInfoSet.len_xm * 10d;
			double lenY = resultInfoSet.len_ym * 10d;
			double rotationDeg = resultInfoSet.rotation_deg - 0f;
			double rotationRad = rotationDeg * 2d * global::System.Math.PI / 360d;
			double cos = java.lang.Math.cos(rotationRad);
			double sin = java.lang.Math.sin(rotationRad);
			// A small throwaway image supplies font metrics to calcChartMetrics before the page
			// size is known; it is disposed once measuring is done.
			if (grpCourse == null)
			{
				imGrpCourse = new java.awt.image.BufferedImage(10, 10, java.awt.image.BufferedImage.TYPE_INT_RGB);
				grpCourse = imGrpCourse.createGraphics();
				grpCourse.setFont(new java.awt.Font("SansSerif", java.awt.Font.PLAIN, 18));
			}
			// Tries 1, 2, 3 and 4 column groups and keeps the largest count whose total width fits
			// in 1240 pixels; more groups make the table shorter but wider. Example: a 400 pixel
			// group fits three times, as 1220 with padding, but not four times, so the count falls
			// back to 3.
			isSctDiff = false;
			isSctRank = true;
			chartXSplitNum = 1;
			while (chartXSplitNum < 5)
			{
				calcChartMetrics();
				if (chartWidth > 1240)
				{
					chartXSplitNum--;
					if (chartXSplitNum > 0)
					{
						calcChartMetrics();
					}
					break;
				}
				chartXSplitNum++;
			}
			// When four columns fit, the loop ends one past them, on the count last measured.
			if (chartXSplitNum == 5)
			{
				chartXSplitNum = 4;
			}
			// Even a single group is too wide, so the count is kept at one and the table measured
			// again.
			if (chartXSplitNum == 0)
			{
				chartXSplitNum = 1;
				calcChartMetrics();
			}
			// If the table is still too wide, the per-sct rank columns are dropped as the last
			// narrowing step.
			if (chartWidth > 1240)
			{
				isSctRank = false;
				calcChartMetrics();
			}
			grpCourse.dispose();
			imGrpCourse = null;
			grpCourse = null;
			int marginTop = 10;
			int marginBottom = 10;
			// Height left for the course figure and the three graphs, after the table and a 10
			// pixel margin above and below.
			int availHeight = 1754 - chartHeight - marginBottom - marginTop;
			double figWidth = 1240d;
			// The figure first takes the full page width, with its height set by the course's
			// aspect ratio, and is then shrunk to at most 0.3819661 of the available height; the
			// width check after that keeps the width within 1240. Example: lenX 2000, lenY 1000
			// and availHeight 1584 give a height of 620 against a cap of about 605, so the figure
			// becomes about 1210 by 605.
			double figHeight = lenY * (figWidth / lenX);
			double maxFigWidth = 1240d;
			double maxFigHeight = 0.3819661 * availHeight;
			if (figHeight > maxFigHeight)
			{
				figWidth = figWidth * (maxFigHeight / figHeight);
				figHeight = maxFigHeight;
			}
			if (figWidth > maxFigWidth)
			{
				figHeight = figHeight * (maxFigWidth / figWidth);
				figWidth = maxFigWidth;
			}
			// The graphs start right under the figure and share the remaining height equally; in
			// the example each is (1584 − 605) / 3 = 326 pixels high.
			lineGraphOrgY = (int)figHeight;
			lineGraphHeight = (int)((availHeight - figHeight) / lineGraphNum);
			float centerX = 620f;
			// scale is pixels per coordinate unit with 10 percent left as margin, and gamp becomes
			// ten times it because the drawing code divides rotated coordinates by 10; in the
			// example scale is 1210 / 2000 × 0.9 ≈ 0.545. The figure is centred at x 620 and at
			// half its height.
			double scale = figWidth / lenX;
			scale = scale * 0.9;
			gamp = gamp * scale;
			double gampOrg = gamp;
			float centerY = (float)(figHeight / 2d);
			// The full-page image is created here, filled white, and recorded in aryPictJs under
			// the current courseCnt.
			if (grpCourse == null)
			{
				imGrpCourse = new java.awt.image.BufferedImage(1240, 1754, java.awt.image.BufferedImage.TYPE_INT_RGB);
				aryPictJs.add(java.lang.String.format("[\"cource%d.png\",%d,%d]", new object[] { java.lang.Integer.valueOf(courseCnt), java.lang.Integer.valueOf(1240), java.lang.Integer.valueOf(1754) }));
				grpCourse = imGrpCourse.createGraphics();
				grpCourse.setRenderingHint(java.awt.RenderingHints.KEY_ANTIALIASING, java.awt.RenderingHints.VALUE_ANTIALIAS_ON);
				grpCourse.setColor(java.awt.Color.WHITE);
				grpCourse.fillRect(0, 0, 1240, 1754);
				grpCourse.setFont(new java.awt.Font("SansSerif", java.awt.Font.PLAIN, 18));
			}
			float ascent = grpCourse.getFontMetrics().getAscent();
			int textY = (int)(ascent + 10f);
			int textX = 10;
			grpCourse.setColor(java.awt.Color.DARK_GRAY);
			// The date shown comes from the first value of the first result's arySectorOrgDist,
			// read as Unix milliseconds.
			string ymd = getYmdByUnixtime_ms(((java.lang.Double)((RunDetector.ResultInfo)resultInfoSet.infoAry.get(0)).arySectorOrgDist.get(0)).longValue());
			grpCourse.drawString(ymd, textX, textY);
			textX += grpCourse.getFontMetrics().stringWidth(ymd) + 10;
			grpCourse.setStroke(gridStroke);
			// Legend: each result shows its name and lap time, plus its start clock time unless it
			// is isBestBest, underlined in the same colour as its run line.
			for (int i = 0; i < resultInfoSet.infoAry.size(); i++)
			{
				RunDetector.ResultInfo info = (RunDetector.ResultInfo)resultInfoSet.infoAry.get(i);
				string label;
				if (info.isBestBest)
				{
					label = java.lang.String.format("%s %s", new object[] { info.name, info.getLaptimeStr() });
				}
				else
				{
					label = java.lang.String.format("%s %s(%s)", new object[] { info.name, info.getLaptimeStr(), getHmsByUnixtime_ms(((java.lang.Double)info.arySectorOrgDist.get(0)).longValue()) });
				}
				int labelWidth = grpCourse.getFontMetrics().stringWidth(label);
				grpCourse.setColor(setColorCb(i));
				grpCourse.drawLine(textX, textY + 2, textX + labelWidth, textY + 2);
				grpCourse.setColor(java.awt.Color.DARK_GRAY);
				grpCourse.drawString(label, textX, textY);
				textX += labelWidth + 10;
			}
			// The start pec and each cp's pec are drawn as straight segments, each in the next pec
			// colour through pecCnt; none are drawn when startpec is null.
			if (resultInfoSet.@base.startpec != null)
			{
				if (D)
				{
					Log.print("drawGraph draw pec");
				}
				path = new java.awt.geom.GeneralPath(java.awt.geom.Path2D.WIND_EVEN_ODD);
				putPathFromPec(cos, sin, centerX, gampOrg, resultInfoSet.@base.startpec, centerY);
				for (int i = 0; i < resultInfoSet.@base.cpAry.size(); i++)
				{
					putPathFromPec(cos, sin, centerX, gampOrg, ((RunDetector.CheckPoint)resultInfoSet.@base.cpAry.get(i)).pec, centerY);
				}
			}
			// Each run's line goes into a fresh path with its own colour, and its points are
			// written to jsCorSB in brackets, with a trailing comma after every run but the last.
			for (int i = 0; i < jsCoorAryAry.size(); i++)
			{
				setColorCb(i);
				path = new java.awt.geom.GeneralPath(java.awt.geom.Path2D.WIND_EVEN_ODD);
				jsCorSB.append("  [ //cor " + i + "\r\n");
				drawRunline((float)gamp, cos, sin, (java.util.ArrayList)jsCoorAryAry.get(i), gampOrg, centerX, centerY);
				if (i < jsCoorAryAry.size() - 1)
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
			// The table is placed so that its bottom sits 10 pixels above the bottom of the page.
			drawTimeChart(1754 - marginBottom);
			grpCourse.setFont(new java.awt.Font("SansSerif", java.awt.Font.PLAIN, 12));
			return 0f;
		}

		/// <summary>
		/// Rebuilds the table's strings and column widths from aryTimeChart with grpCourse's
		/// current font, honouring isSctDiff and isSctRank, then derives the table's height and
		/// width. Rows per group is the row count divided by the group count, rounded up: 7 rows in
		/// 3 groups give 3 rows.
		/// </summary>
		private void calcChartMetrics()
		{
			msgAryAry.clear();
			chartWidthAry.clear();
			pecIndexAry.clear();
			java.awt.FontMetrics fm = grpCourse.getFontMetrics();
			float fontHeight = fm.getHeight();
			fontAscent = fm.getAscent();
			rowHeight = (int)(paddingTop + fontHeight + paddingBtm);
			rowCount = aryTimeChart.size() / chartXSplitNum;
			if (aryTimeChart.size() % chartXSplitNum > 0)
			{
				rowCount++;
			}
			chartHeight = rowCount * rowHeight;
			for (int i = 0; i < aryTimeChart.size(); i++)
			{
				java.util.ArrayList msgAry = new java.util.ArrayList();
				msgAryAry.add(msgAry);
				TimeChart chart = (TimeChart)aryTimeChart.get(i);
				// The cells of a row are clock time, lap time, diff in seconds and rank, then for
				// each sct its time and, when enabled, its diff and rank.
				msgAry.add(chart.getClocktime());
				msgAry.add(chart.getLaptime());
				if (chart.diff == double.MaxValue)
				{
					msgAry.add(" - ");
				}
				else
				{
					msgAry.add(java.lang.String.format("%.3f", new object[] { java.lang.Double.valueOf(chart.diff / 1000d) }));
				}
				msgAry.add(java.lang.String.valueOf(chart.rank));
				for (int j = 0; j < chart.sctAry.size(); j++)
				{
					TimeChartSct sct = (TimeChartSct)chart.sctAry.get(j);
					// From the first row only, pecIndexAry records the column index just before
					// each sct's first cell, where drawTimeChart draws a coloured line; with four
					// leading cells the first entry is 3.
					if (i == 0)
					{
						pecIndexAry.add(java.lang.Integer.valueOf(msgAry.size() - 1));
					}
					msgAry.add(sct.toString());
					if (isSctDiff)
					{
						if (chart.diff == double.MaxValue)
						{
							msgAry.add(" - ");
						}
						else
						{
							msgAry.add(java.lang.String.format("%.3f", new object[] { java.lang.Double.valueOf(sct.diff / 1000d) }));
						}
					}
					if (isSctRank)
					{
						msgAry.add(java.lang.String.format("%d", new object[] { java.lang.Integer.valueOf(sct.rank) }));
					}
				}
				// Each column's width is its widest cell plus padding, rounded to whole pixels;
				// the first row sets the starting widths, and later rows can only raise them.
				// Every row must have as many cells as the first.
				if (i == 0)
				{
					for (int j = 0; j < msgAry.size(); j++)
					{
						float cellWidth = paddingLeft + fm.stringWidth((string)msgAry.get(j)) + paddingRight;
						chartWidthAry.add(java.lang.Integer.valueOf((int)(cellWidth + 0.5)));
					}
				}
				else
				{
					for (int j = 0; j < msgAry.size(); j++)
					{
						float cellWidth = paddingLeft + fm.stringWidth((string)msgAry.get(j)) + paddingRight;
						if (cellWidth < ((java.lang.Integer)chartWidthAry.get(j)).intValue())
						{
							continue;
						}
						chartWidthAry.set(j, java.lang.Integer.valueOf((int)(cellWidth + 0.5)));
					}
				}
			}
			chartWidth = 0;
			for (int i = 0; i < chartWidthAry.size(); i++)
			{
				chartWidth += ((java.lang.Integer)chartWidthAry.get(i)).intValue();
			}
			chartWidthSingle = chartWidth;
			// With several groups the total counts each group plus chartXSplitPadding between
			// neighbours: a 400 pixel group in 3 groups gives 1220.
			if (chartXSplitNum > 1)
			{
				chartWidth = chartWidth * chartXSplitNum + chartXSplitPadding * (chartXSplitNum - 1);
			}
		}

		/// <summary>
		/// Turns a pec's two end points into offsets from resultInfoSet.center, measuring each axis
		/// with FLSingleton.getLineLength128 and signing it by which side of the centre the point
		/// lies. It then applies the same rotation and scaling as drawRunline and strokes the
		/// segment in the next pec colour.
		/// </summary>
		private void putPathFromPec(double cos, double sin, float centerX, double gampOrg, Pec pec, float centerY)
		{
			path = new java.awt.geom.GeneralPath(java.awt.geom.Path2D.WIND_EVEN_ODD);
			var center = resultInfoSet.center;
			double x1 = FLSingleton.getLineLength128(center.mLonX128, center.mLatY128, pec.mLonX1_128, center.mLatY128) * 10d;
			if (center.mLonX128 > pec.mLonX1_128)
			{
				x1 = x1 * -1d;
			}
			double y1 = FLSingleton.getLineLength128(center.mLonX128, center.mLatY128, center.mLonX128, pec.mLatY1_128) * 10d;
			if (center.mLatY128 > pec.mLatY1_128)
			{
				y1 = y1 * -1d;
			}
			double x2 = FLSingleton.getLineLength128(center.mLonX128, center.mLatY128, pec.mLonX2_128, center.mLatY128) * 10d;
			if (center.mLonX128 > pec.mLonX2_128)
			{
				x2 = x2 * -1d;
			}
			double y2 = FLSingleton.getLineLength128(center.mLonX128, center.mLatY128, center.mLonX128, pec.mLatY2_128) * 10d;
			if (center.mLatY128 > pec.mLatY2_128)
			{
				y2 = y2 * -1d;
			}
			float px1 = (float)(gampOrg * (x1 * cos - y1 * sin) / 10d + centerX);
			// Screen y is negated so that positive y points up on the image.
			float py1 = (float)(-1d * gampOrg * (x1 * sin + y1 * cos)) / 10f + centerY;
			path.moveTo(px1, py1);
			float px2 = (float)(gampOrg * (x2 * cos - y2 * sin) / 10d + centerX);
			float py2 = (float)(-1d * gampOrg * (x2 * sin + y2 * cos)) / 10f + centerY;
			path.lineTo(px2, py2);
			grpCourse.setColor(setPecColorCb(pecCnt));
			grpCourse.draw(path);
			pecCnt++;
		}

		/// <summary>
		/// Traces one run into path in screen space and writes each point to jsCorSB through
		/// putCor. Points with positive gx extend the line straight to them; any other point is
		/// reached by a zigzag along the segment whose sideways swing grows with the size of gx.
		/// </summary>
		protected internal virtual void drawRunline(float gamp, double cos, double sin, java.util.ArrayList jscoor, double gampOrg, double centerX2, double centerY2)
		{
			if (D)
			{
				Log.print("drawRunline in");
			}
			double travelled = 0f;
			double remain = 0f;
			int phase = 0;
			// The zigzag step and swing are divided by gamp, so on screen they keep the same pixel
			// size at any scale. Example: gamp 5 gives wave 14 and amp 30; each step moves 14 / 3
			// ≈ 4.67 along the segment, and gx −0.5 swings 0.5 × 30 × 0.75 = 11.25 to the side.
			double wave = 70f / gamp;
			double amp = 150f / gamp;
			if (jscoor != null)
			{
				JsCoor cur = (JsCoor)jscoor.get(0);
				float totalLen = ((JsCoor)jscoor.get(jscoor.size() - 1)).len;
				double screenX = gampOrg * (float)(cur.x * cos - cur.y * sin) / 10d + centerX2;
				double screenY = -1d * gampOrg * (float)(cur.x * sin + cur.y * cos) / 10d + centerY2;
				path.moveTo(screenX, screenY);
				putCor(cur, screenX, screenY, true, totalLen);
				JsCoor prev = cur;
				for (int i = 1; i < jscoor.size(); i++)
				{
					cur = (JsCoor)jscoor.get(i);
					screenX = gampOrg * (float)(cur.x * cos - cur.y * sin) / 10d + centerX2;
					screenY = -1d * gampOrg * (float)(cur.x * sin + cur.y * cos) / 10d + centerY2;
					putCor(cur, screenX, screenY, i < jscoor.size() - 1, totalLen);
					// A positive gx resets the zigzag state, so the next wave starts fresh from
					// this point.
					if (cur.gx > 0f)
					{
						path.lineTo(screenX, screenY);
						travelled = 0f;
						phase = 0;
						remain = 0f;
						prev = cur;
					}
					else
					{
						double segLen = java.lang.Math.sqrt(java.lang.Math.pow(cur.x - prev.x, 2d) + java.lang.Math.pow(cur.y - prev.y, 2d));
						// The zigzag advances in thirds of a wave, and phase cycles through
						// centre, one side, centre, then the other side; forward starts back by
						// whatever distance the previous segment left over.
						double start = (long)(travelled / (wave / 4d)) * (wave / 4d);
						double end = travelled + segLen;
						// deg is the segment's bearing from getDegBy2Point; rotating by its
						// negative turns the local (side, forward) offsets so that forward runs
						// along the segment from prev toward cur.
						double deg = getDegBy2Point(prev, cur);
						double rad = -2.0 * global::System.Math.PI * (deg / 360d);
						double side = 0f;
						double forward = -remain;
						double divisions = 3d;
						double ampRate = 0.75;
						for (double pos = start; pos < end - wave / divisions; pos += wave / divisions)
						{
							switch (phase)
							{
								case 0:
									side = 0f;
									break;
								case 1:
									side = cur.gx * amp * ampRate;
									break;
								case 2:
									side = 0f;
									break;
								case 3:
									side = -1d * cur.gx * amp * ampRate;
									break;
							}
							forward += wave / divisions;
							// Below a gamp of 0.1 both offsets are zeroed, so every step lands on
							// prev itself.
							if (gamp < 0.1)
							{
								side = 0f;
								forward = 0f;
							}
							double wx = java.lang.Math.cos(rad) * side - java.lang.Math.sin(rad) * forward + prev.x;
							double wy = java.lang.Math.sin(rad) * side + java.lang.Math.cos(rad) * forward + prev.y;
							path.lineTo(gampOrg * (float)(wx * cos - wy * sin) / 10d + centerX2, -1d * gampOrg * (float)(wx * sin + wy * cos) / 10d + centerY2);
							phase++;
							if (phase > 3)
							{
								phase = 0;
							}
							remain = segLen - forward;
						}
						travelled += segLen;
						prev = cur;
					}
				}
			}
			if (D)
			{
				Log.print("drawRunline out");
			}
		}

		/// <summary>
		/// Draws the table in three passes over the column groups: row lines and each group's
		/// frame, then column lines, then right-aligned cell text. Row r of group c is aryTimeChart
		/// entry c × rowCount + r.
		/// </summary>
		private void drawTimeChart(double bottom)
		{
			// The table is right-aligned to the page by default; when it is no wider than 1240 −
			// graphLeftmargine, it starts at the graph margin instead.
			int left = 1240 - chartWidth - 2;
			int top = (int)(bottom - chartHeight);
			java.awt.Color lineColor = java.awt.Color.gray;
			if (chartWidth <= 1240f - graphLeftmargine)
			{
				left = (int)graphLeftmargine;
			}
			int orgLeft = left;
			grpCourse.setColor(lineColor);
			for (int col = 0; col < chartXSplitNum; col++)
			{
				int colHeight = chartHeight;
				// A group that is not full is framed only as high as its rows: 7 rows in groups of
				// 3 leave the last group 7 % 3 = 1 row high.
				if ((col + 1) * rowCount > aryTimeChart.size())
				{
					colHeight = rowHeight * (aryTimeChart.size() % rowCount);
				}
				for (int row = 0; row < rowCount; row++)
				{
					grpCourse.setColor(lineColor);
					int firstIndex = col * rowCount;
					if (row + firstIndex >= aryTimeChart.size())
					{
						break;
					}
					if (row == 0)
					{
						grpCourse.drawRect(left, top, chartWidthSingle, colHeight);
					}
					TimeChart chart = (TimeChart)aryTimeChart.get(row + firstIndex);
					// A row whose start time equals the first arySectorOrgDist value of a result
					// that is not isBestBest gets a 2 pixel bar in that result's run colour; other
					// rows get a plain gray line.
					bool highlighted = false;
					for (int k = 0; k < resultInfoSet.infoAry.size(); k++)
					{
						RunDetector.ResultInfo info = (RunDetector.ResultInfo)resultInfoSet.infoAry.get(k);
						if (info.isBestBest)
						{
							continue;
						}
						double start = ((java.lang.Double)info.arySectorOrgDist.get(0)).doubleValue();
						if (chart.unixtime_start_ms == start)
						{
							grpCourse.setColor(setColorCb(k));
							highlighted = true;
							break;
						}
					}
					if (highlighted)
					{
						grpCourse.fillRect(left, rowHeight * (row + 1) - 2 + top, chartWidthSingle, 2);
					}
					else
					{
						grpCourse.drawLine(left, rowHeight * (row + 1) + top, chartWidthSingle + left, rowHeight * (row + 1) + top);
					}
				}
				left += chartXSplitPadding + chartWidthSingle;
			}
			left = orgLeft;
			for (int col = 0; col < chartXSplitNum; col++)
			{
				int colHeight = chartHeight;
				if ((col + 1) * rowCount > aryTimeChart.size())
				{
					colHeight = rowHeight * (aryTimeChart.size() % rowCount);
				}
				int x = 0;
				int pecIndex = 0;
				for (int k = 0; k < chartWidthAry.size(); k++)
				{
					x += ((java.lang.Integer)chartWidthAry.get(k)).intValue();
					// A column line that opens an sct takes that sct's pec colour, so the table's
					// colours match the pec lines on the course; pecIndex stops advancing at its
					// last entry.
					if (k == ((java.lang.Integer)pecIndexAry.get(pecIndex)).intValue())
					{
						grpCourse.setColor(setPecColorCb(pecIndex));
						grpCourse.drawLine(x + left, top, x + left, colHeight + top);
						if (pecIndex < pecIndexAry.size() - 1)
						{
							pecIndex++;
						}
						grpCourse.setColor(lineColor);
					}
					else
					{
						grpCourse.drawLine(x + left, top, x + left, colHeight + top);
					}
				}
				left += chartXSplitPadding + chartWidthSingle;
			}
			left = orgLeft;
			java.awt.FontMetrics fm = grpCourse.getFontMetrics();
			grpCourse.setColor(java.awt.Color.DARK_GRAY);
			for (int col = 0; col < chartXSplitNum; col++)
			{
				int rowY = 0;
				for (int row = 0; row < rowCount; row++)
				{
					int index = col * rowCount + row;
					if (index >= msgAryAry.size())
					{
						break;
					}
					int x = 0;
					java.util.ArrayList msgAry = (java.util.ArrayList)msgAryAry.get(index);
					int baseline = (int)(rowY + fontAscent + paddingTop + top);
					for (int k = 0; k < msgAry.size(); k++)
					{
						string msg = (string)msgAry.get(k);
						int cellWidth = ((java.lang.Integer)chartWidthAry.get(k)).intValue();
						// Text is right-aligned in its cell, with paddingLeft as the gap to the
						// cell's right edge.
						int msgX = cellWidth - paddingLeft - fm.stringWidth(msg) + x + left;
						grpCourse.drawString(msg, msgX, baseline);
						x += cellWidth;
					}
					rowY += rowHeight;
				}
				left += chartXSplitPadding + chartWidthSingle;
			}
		}

		/// <summary>
		/// Creates basedir, with any missing parent directories, when it does not exist yet.
		/// </summary>
		private void prepareOutputDir()
		{
			java.io.File dir = new java.io.File(basedir);
			if (dir.exists())
			{
				return;
			}
			dir.mkdirs();
		}

		/// <summary>
		/// Sets curPecColor from a fixed ten-entry palette by index modulo 10 and returns it, so
		/// index 12 gets the same colour as index 2.
		/// </summary>
		private java.awt.Color setPecColorCb(int index)
		{
			switch (index % 10)
			{
				case 0:
					curPecColor = new java.awt.Color(0x000000);
					break;
				case 1:
					curPecColor = new java.awt.Color(0xA52A2A);
					break;
				case 2:
					curPecColor = new java.awt.Color(0xFF0000);
					break;
				case 3:
					curPecColor = new java.awt.Color(0xFFA500);
					break;
				case 4:
					curPecColor = new java.awt.Color(0xCDCD00);
					break;
				case 5:
					curPecColor = new java.awt.Color(0x2E8B57);
					break;
				case 6:
					curPecColor = new java.awt.Color(0x436EEE);
					break;
				case 7:
					curPecColor = new java.awt.Color(0x9B30FF);
					break;
				case 8:
					curPecColor = new java.awt.Color(0xA9A9A9);
					break;
				case 9:
					curPecColor = new java.awt.Color(0xD3D3D3);
					break;
			}
			return curPecColor;
		}

		/// <summary>
		/// Appends one point as [time × 1000, graph x, screen x, screen y] rounded to whole
		/// numbers, with a trailing comma unless hasNext is false. Graph x places the point's len
		/// along the graph width: half of totalLen gives 50 + (1238 − 50) × 0.5 = 644.
		/// </summary>
		private void putCor(JsCoor coor, double screenX, double screenY, bool hasNext, float totalLen)
		{
			double graphX = (float)(graphLeftmargine + (GRAPH_WIDTH - graphLeftmargine) * coor.len / totalLen);
			string format;
			if (hasNext)
			{
				format = "\t[%.0f,%.0f,%.0f,%.0f],\r\n";
			}
			else
			{
				format = "\t[%.0f,%.0f,%.0f,%.0f]\r\n";
			}
			jsCorSB.append(java.lang.String.format(format, new object[] { java.lang.Float.valueOf(coor.time * 1000f), java.lang.Double.valueOf(graphX), java.lang.Double.valueOf(screenX), java.lang.Double.valueOf(screenY) }));
		}

		/// <summary>
		/// Returns the bearing from as_org to as_dst in degrees, measured from the +y axis toward
		/// +x: a step of +10 in x alone gives 90, +10 in both gives 45, and −10 in y alone gives
		/// 180. Identical points give 0.
		/// </summary>
		public static double getDegBy2Point(JsCoor as_org, JsCoor as_dst)
		{
			double dx = java.lang.Math.abs(as_org.x - as_dst.x);
			double dy = java.lang.Math.abs(as_org.y - as_dst.y);
			if (as_org.x > as_dst.x)
			{
				dx = dx * -1d;
			}
			if (as_org.y > as_dst.y)
			{
				dy = dy * -1d;
			}
			return java.lang.Math.atan2(dx, dy) * 360d / (2.0 * global::System.Math.PI);
		}

		public virtual void setObjOnly(bool isObjOnly)
		{
			this.isObjOnly = isObjOnly;
		}

        /// <summary>
        /// Orders TimeCharts by lap time, shortest first, and puts laps of double.MaxValue after
        /// every valid one.
        /// </summary>
        public class BestLapComparator : java.lang.Object, java.util.Comparator
        {
            public BestLapComparator(AcImageGenerator aig)
            {
                this.owner = aig;
            }

            public virtual int compare(TimeChart o1, TimeChart o2)
            {
                bool noLap1 = o1.laptime_ms == double.MaxValue;
                bool noLap2 = o2.laptime_ms == double.MaxValue;
                if (noLap1 && noLap2)
                {
                    return 0;
                }
                if (!noLap1 && noLap2)
                {
                    return -1;
                }
                if (!noLap2 && noLap1)
                {
                    return 1;
                }
                // The sign of the difference, so that any two different lap times are ordered.
                return global::System.Math.Sign(o1.laptime_ms - o2.laptime_ms);
            }

            public virtual int compare(object obj1, object obj2)
            {
                return this.compare((AcImageGenerator.TimeChart)obj1, (AcImageGenerator.TimeChart)obj2);
            }

            /// <summary>
            /// Explicit implementation of Comparator.equals that forwards to the object's own
            /// equals.
            /// </summary>
            bool java.util.Comparator.equals(object a)
            {
                return this.equals(a);
            }

            internal AcImageGenerator owner;
        }

        /// <summary>
        /// Orders TimeCharts by the time of the sct chosen with setTargetSct; charts that lack that
        /// sct or hold double.MaxValue for it sort after the rest. The target has to be set before
        /// each sort.
        /// </summary>
        public class BestSctComparator : java.lang.Object, java.util.Comparator
        {
            public BestSctComparator(AcImageGenerator aig)
            {
                this.owner = aig;
                this.sct = 0;
            }

            public virtual int compare(AcImageGenerator.TimeChart o1, AcImageGenerator.TimeChart o2)
            {
                bool hasSct1 = (o1.sctAry.size() > this.sct) && (((AcImageGenerator.TimeChartSct) o1.sctAry.get(this.sct)).scttimems != double.MaxValue);
                bool hasSct2 = (o2.sctAry.size() > this.sct) && (((AcImageGenerator.TimeChartSct) o2.sctAry.get(this.sct)).scttimems != double.MaxValue);
                if (!hasSct1 && !hasSct2)
                {
                    return 0;
                }
                if (!hasSct1 && hasSct2)
                {
                    return 1;
                }
                if (!hasSct2 && hasSct1)
                {
                    return -1;
                }
                if (((AcImageGenerator.TimeChartSct) o1.sctAry.get(this.sct)).scttimems > ((AcImageGenerator.TimeChartSct) o2.sctAry.get(this.sct)).scttimems)
                {
                    return 1;
                }
                if (((AcImageGenerator.TimeChartSct) o1.sctAry.get(this.sct)).scttimems < ((AcImageGenerator.TimeChartSct) o2.sctAry.get(this.sct)).scttimems)
                {
                    return -1;
                }
                return 0;
            }

            public virtual int compare(object obj1, object obj2)
            {
                return this.compare((AcImageGenerator.TimeChart)obj1, (AcImageGenerator.TimeChart)obj2);
            }

            bool java.util.Comparator.equals(object a)
            {
                return this.equals(a);
            }

            public virtual void setTargetSct(int sct)
            {
                this.sct = sct;
            }

            internal AcImageGenerator owner;
            private int sct;
        }

        /// <summary>
        /// Orders TimeCharts by start time, earliest first, from the difference of their
        /// unixtime_start_ms cast to int.
        /// </summary>
        public class ClockTimeComparator : java.lang.Object, java.util.Comparator
        {
            public ClockTimeComparator(AcImageGenerator aig)
            {
                this.owner = aig;
            }

            public virtual int compare(AcImageGenerator.TimeChart o1, AcImageGenerator.TimeChart o2)
            {
                return (int) (o1.unixtime_start_ms - o2.unixtime_start_ms);
            }

            bool java.util.Comparator.equals(object a)
            {
                return this.equals(a);
            }

            public virtual int compare(object obj1, object obj2)
            {
                return this.compare((AcImageGenerator.TimeChart)obj1, (AcImageGenerator.TimeChart)obj2);
            }

            internal AcImageGenerator owner;
        }

        /// <summary>
        /// One row of the time table, built from a list of crossing times held as boxed doubles.
        /// </summary>
        public class TimeChart : java.lang.Object
        {
            public TimeChart(AcImageGenerator aig, java.util.ArrayList ary)
            {
                this.owner = aig;
                this.unixtime_start_ms = 0.0;
                this.laptime_ms = 0.0;
                this.rank = 0;
                this.diff = 0.0;
                this.date = new java.util.Date();
                this.sctAry = new java.util.ArrayList();
                // With fewer than two times, the row keeps start 0, lap 0 and no scts. Otherwise
                // the lap is last minus first, or double.MaxValue when either end is
                // double.MaxValue, and each neighbouring pair becomes one TimeChartSct. Example:
                // 1000, 31000 and 63000 give a lap of 62000 and scts of 30000 and 32000.
                if (ary.size() >= 2)
                {
                    this.unixtime_start_ms = ((java.lang.Double) ary.get(0)).doubleValue();
                    this.date.setTime((long) this.unixtime_start_ms);
                    if (((java.lang.Double) ary.get(ary.size() - 1)).doubleValue() == double.MaxValue)
                    {
                        this.laptime_ms = double.MaxValue;
                    }
                    else if (((java.lang.Double) ary.get(0)).doubleValue() == double.MaxValue)
                    {
                        this.laptime_ms = double.MaxValue;
                    }
                    else
                    {
                        this.laptime_ms = ((java.lang.Double) ary.get(ary.size() - 1)).doubleValue() - ((java.lang.Double) ary.get(0)).doubleValue();
                    }
                    for (int i = 1; i < ary.size(); i++)
                    {
                        this.sctAry.add(new AcImageGenerator.TimeChartSct(aig, ((java.lang.Double) ary.get(i - 1)).doubleValue(), ((java.lang.Double) ary.get(i)).doubleValue()));
                    }
                }
            }

            public virtual string getClocktime()
            {
                return ((java.text.DateFormat) AcImageGenerator.sdf_hms).format(this.date);
            }

            /// <summary>
            /// Formats the lap in seconds with three decimals, and from 60000 upward as
            /// minutes'seconds with the seconds zero-padded to six characters: 83456 gives
            /// 1'23.456, and 65200 gives 1'05.200. double.MaxValue shows as " - ".
            /// </summary>
            public virtual string getLaptime()
            {
                if (this.laptime_ms == double.MaxValue)
                {
                    return " - ";
                }
                if (this.laptime_ms >= 60000.0)
                {
                    int minutes = (int) (this.laptime_ms / 60.0 / 1000.0);
                    double seconds = (this.laptime_ms / 1000.0) - (60.0 * minutes);
                    return java.lang.String.format("%d'%06.3f", new object[] { java.lang.Integer.valueOf(minutes), java.lang.Double.valueOf(seconds) });
                }
                return java.lang.String.format("%.3f", new object[] { java.lang.Double.valueOf(this.laptime_ms / 1000.0) });
            }

            public virtual string getLaptimeEx()
            {
                // Example: a lap of 62000 with rank 2 and diff 1500 gives 1'02.000(2D1.500).
                return java.lang.String.format("%s(%dD%.3f)", new object[] { this.getLaptime(), java.lang.Integer.valueOf(this.rank), java.lang.Double.valueOf(this.diff / 1000.0) });
            }

            /// <summary>
            /// Each sct's text is preceded by a space, so the result starts with a space whenever
            /// any sct exists.
            /// </summary>
            public virtual string getSctString()
            {
                string text = "";
                for (int i = 0; i < this.sctAry.size(); i++)
                {
                    text = text + " " + ((AcImageGenerator.TimeChartSct) this.sctAry.get(i)).toString();
                }
                return text;
            }

            internal AcImageGenerator owner;
            public int rank;
            public double laptime_ms;
            public double diff;
            public java.util.ArrayList sctAry;
            public double unixtime_start_ms;
            public java.util.Date date;
        }

        /// <summary>
        /// Time between two crossings; when either crossing is double.MaxValue, scttimems stays
        /// double.MaxValue, shown as " - ", and the start time stays 0.
        /// </summary>
        public class TimeChartSct : java.lang.Object
        {
            public override string toString()
            {
                if (this.scttimems == double.MaxValue)
                {
                    return " - ";
                }
                return java.lang.String.format("%.3f", new object[] { java.lang.Double.valueOf(this.scttimems / 1000.0) });
            }

            public TimeChartSct(AcImageGenerator aig, double org, double dst)
            {
                this.owner = aig;
                this.unixtime_start_ms = 0.0;
                this.scttimems = double.MaxValue;
                this.diff = 0.0;
                this.rank = 0;
                if ((org != double.MaxValue) && (dst != double.MaxValue))
                {
                    this.unixtime_start_ms = org;
                    this.scttimems = dst - org;
                }
            }

            internal AcImageGenerator owner;
            public int rank;
            public double scttimems;
            public double diff;
            public double unixtime_start_ms;
        }
    }
}
