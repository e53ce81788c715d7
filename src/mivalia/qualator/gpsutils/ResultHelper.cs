/*
 * Collects GPS samples for one run's real-best lap, an optional best-best lap and any number of
 * comparison helpers, then lays them out as an A4 PDF report. The caller first calls a prepare
 * method, which points the shared work lists at fresh lists that appendJsCoor then fills. It also
 * sets poi, the lap-time manager and a name, and then calls doPdf. doPdf opens a document that
 * writes into the in-memory _baos and draws the legend, the course figure, the speed,
 * time-difference, longitudinal-G and lateral-G graphs, and the lap tables. Only at the end does
 * it close the document and copy the bytes to the caller's stream. Fonts are cached in fontMap,
 * and the direct-content canvas comes from _writer, which getPdfWriter sets.
 */
using System;
using java.io;
using java.util;
using com.lowagie.text;
using com.lowagie.text.pdf;
using ikvm.extensions;
using Color = com.lowagie.text.awt.Color;

namespace jp.mivalia.qualator.gpsutils
{
	/// <summary>
	/// 走行結果をPDFに出力する
	/// </summary>
	public class ResultHelper
	{
		/// <summary>
		/// Aliases whichever CrCarInfo list the most recent prepare call created; appendJsCoor adds
		/// to it.
		/// </summary>
		internal ArrayList aryCrCarInfoWork;
		internal ArrayList aryCrCarInfoRealBest;
		internal ArrayList aryCrCarInfoReal2ndBest;
		internal ArrayList aryCrCarInfoBestBest;
		/// <summary>
		/// Aliases whichever coordinate list the most recent prepare call created, so appendJsCoor
		/// needs a prepare call first or it dereferences null.
		/// </summary>
		internal ArrayList jsCoorAryWork;
		internal ArrayList jsCoorAryRealBest;
		internal ArrayList jsCoorAryReal2ndBest;
		internal ArrayList jsCoorAryBestBest;
		/// <summary>
		/// Created on the first appendCompareResultHelper call. List order sets each comparison's
		/// legend, graph and course-line colour and the order of its lap table.
		/// </summary>
		internal ArrayList compareResultHelperArray;
		/// <summary>
		/// Key passed to CourseDef to look up the course configurations, outline polylines and
		/// section divider lines.
		/// </summary>
		internal string poi;
		internal LaplaceAnalyzer.LaptimeMgr laptimeMgr;
		/// <summary>
		/// Set by getPdfWriter; drawGraph draws every graph and the course figure on its direct
		/// content.
		/// </summary>
		internal PdfWriter _writer;
		internal bool mIsColor;
		/// <summary>
		/// Holds the base font resolved by the latest getFont call and is overwritten on each call.
		/// </summary>
		internal BaseFont _bf;
		/// <summary>
		/// Caches created base fonts keyed by the FONT_ constant, so each typeface is created at
		/// most once per helper.
		/// </summary>
		internal HashMap fontMap;
		internal string name;
		/// <summary>
		/// The PdfWriter writes here; the bytes reach the caller's stream only in writeDocument.
		/// </summary>
		internal ByteArrayOutputStream _baos;

		public const bool D = false;
		public const int FONT_GOSICK = 1;
		public const int FONT_MINCHO = 2;

		/// <summary>
		/// Series palette: index 0 is the real best, 1 the best-best, 2 and 3 the first two
		/// comparisons. The _M variants below are the greys used when mIsColor is false.
		/// </summary>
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
		/// Starts with colour output on and all sample lists null, so drawGraph draws nothing until
		/// prepareRealBest has been called.
		/// </summary>
		public ResultHelper()
		{
			aryCrCarInfoWork = null;
			aryCrCarInfoRealBest = null;
			aryCrCarInfoReal2ndBest = null;
			aryCrCarInfoBestBest = null;
			jsCoorAryWork = null;
			jsCoorAryRealBest = null;
			jsCoorAryReal2ndBest = null;
			jsCoorAryBestBest = null;
			compareResultHelperArray = null;
			poi = "";
			laptimeMgr = null;
			_writer = null;
			mIsColor = true;
			_bf = null;
			fontMap = null;
		}

		public virtual void setIsColor(bool isColor)
		{
			mIsColor = isColor;
		}

		public virtual void setName(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Comparisons are kept in call order; the first is drawn with palette index 2 on the
		/// course figure, the second with 3, and later ones in grey.
		/// </summary>
		public virtual void appendCompareResultHelper(ResultHelper resultHelper)
		{
			if (compareResultHelperArray == null) {
				compareResultHelperArray = new ArrayList();
			}
			compareResultHelperArray.add(resultHelper);
		}

		/// <summary>
		/// Each call makes fresh lists, so calling it again discards samples gathered earlier for
		/// the real best.
		/// </summary>
		public virtual void prepareRealBest()
		{
			jsCoorAryRealBest = new ArrayList();
			jsCoorAryWork = jsCoorAryRealBest;
			aryCrCarInfoRealBest = new ArrayList();
			aryCrCarInfoWork = aryCrCarInfoRealBest;
		}

		public virtual void prepareReal2ndBest()
		{
			jsCoorAryReal2ndBest = new ArrayList();
			jsCoorAryWork = jsCoorAryReal2ndBest;
			aryCrCarInfoReal2ndBest = new ArrayList();
			aryCrCarInfoWork = aryCrCarInfoReal2ndBest;
		}

		public virtual void prepareBestBest()
		{
			jsCoorAryBestBest = new ArrayList();
			jsCoorAryWork = jsCoorAryBestBest;
			aryCrCarInfoBestBest = new ArrayList();
			aryCrCarInfoWork = aryCrCarInfoBestBest;
		}

		/// <summary>
		/// Each string becomes one JsCoor. The CrCarInfo is stored only when non-null, so the info
		/// list can end up shorter than the coordinate list.
		/// </summary>
		public virtual void appendJsCoor(string jsCoor, jp.mivalia.cr.model.CrCarInfo ci)
		{
			JsCoor coor = new JsCoor(jsCoor);
			jsCoorAryWork.add(coor);
			if (ci != null) {
				aryCrCarInfoWork.add(ci);
			}
		}

		public virtual void setPoi(string poi)
		{
			this.poi = poi;
		}

		public virtual void setLaptimeMgr(LaplaceAnalyzer.LaptimeMgr laptimeMgr)
		{
			this.laptimeMgr = laptimeMgr;
		}

		public virtual void doPdf(OutputStream os)
		{
			try {
				// Nothing appears in os until writeDocument, so a failure leaves os empty and is
				// thrown on to the caller.
				Document document = getPdfWriter("checkout");
				// These calls fill fontMap before drawing, so a font that cannot be created aborts
				// doPdf before anything is drawn.
				getFont(16, FONT_GOSICK, 0, 0, 0);
				getFont(16, FONT_MINCHO, 0, 0, 0);
				getFont(10, FONT_GOSICK, 0, 0, 0);
				getFont(10, FONT_MINCHO, 0, 0, 0);
				getFont(8, FONT_GOSICK, 0, 0, 0);
				getFont(8, FONT_MINCHO, 0, 0, 0);
				drawGraph(document);
				writeDocument(os, document);
			} catch (Exception) {
				throw;
			}
		}

		/// <summary>
		/// A4 page with 15 mm left and right and 20 mm top and bottom margins, converted to points;
		/// for example, 15 mm gives 15*72/25.4 ≈ 42.52 pt. Exceptions are swallowed here and
		/// surface later when doPdf uses the document or _writer.
		/// </summary>
		private Document getPdfWriter(string subject)
		{
			_baos = new ByteArrayOutputStream();
			Document document = null;
			try {
				document = new Document(PageSize.A4, mm2pixel(15f, 72f), mm2pixel(15f, 72f), mm2pixel(20f, 72f), mm2pixel(20f, 72f));
				_writer = PdfWriter.getInstance(document, _baos);
				document.addAuthor("mivalia entity to pdf converter v0.01");
				document.addSubject(subject);
				document.open();
			} catch (Exception) {
			}
			return document;
		}

		/// <summary>
		/// The document must be closed before the copy, because closing it finishes the PDF into
		/// _baos; copying earlier would write an incomplete file.
		/// </summary>
		private void writeDocument(OutputStream os, Document document)
		{
			document.close();
			try {
				os.write(_baos.toByteArray());
			} catch (IOException) {
				throw;
			}
		}

		/// <summary>
		/// Only the base font is cached; each call builds a new Font with the given size and RGB
		/// colour, each in 0..255. A fontType other than the two FONT_ constants leaves _bf null
		/// and throws DocumentException.
		/// </summary>
		private Font getFont(int size, int fontType, int red, int green, int blue)
		{
			if (fontMap == null) {
				fontMap = new HashMap();
			}
			_bf = null;
			if (fontMap.containsKey(java.lang.Integer.valueOf(fontType))) {
				_bf = (BaseFont)fontMap.get(java.lang.Integer.valueOf(fontType));
			} else {
				switch (fontType) {
				case FONT_GOSICK:
					// CJK base fonts with Unicode horizontal CMaps, not embedded (last argument
					// false).
					_bf = BaseFont.createFont("HeiseiKakuGo-W5", "UniJIS-UCS2-H", false);
					break;
				case FONT_MINCHO:
					_bf = BaseFont.createFont("HeiseiMin-W3", "UniJIS-UCS2-HW-H", false);
					break;
				}
				if (_bf == null) {
					throw new DocumentException();
				}
				fontMap.put(java.lang.Integer.valueOf(fontType), _bf);
			}
			Font font = new Font(_bf, size);
			font.setColor(red, green, blue);
			return font;
		}

		/// <summary>
		/// hOfs is a running y coordinate measured up from the page bottom. Each course figure and
		/// graph block moves it down, and the lap tables are then placed below the last block.
		/// </summary>
		private void drawGraph(Document document)
		{
			getFont(16, FONT_GOSICK, 0, 0, 0);
			getFont(16, FONT_MINCHO, 0, 0, 0);
			Font g10black = getFont(10, FONT_GOSICK, 0, 0, 0);
			getFont(10, FONT_MINCHO, 0, 0, 0);
			getFont(8, FONT_GOSICK, 0, 0, 0);
			getFont(8, FONT_MINCHO, 0, 0, 0);
			if (jsCoorAryRealBest == null) {
				return;
			}
			ArrayList bestTimeArray = new ArrayList();
			ArrayList tableArray = new ArrayList();
			ArrayList titleArray = new ArrayList();
			// The real-best table must come first and the best-best table second: tableArray index
			// k is paired with titleArray index k when the tables are added at the end.
			tableArray.add(prepareLapTimeTable(g10black, bestTimeArray));
			tableArray.add(prepareBestBestTable(g10black, bestTimeArray));

			// 凡例
			Chunk space = new Chunk("   ", g10black);
			// bestTimeArray.get(0) is filled by prepareLapTimeTable only when a lap-time cell
			// ranks "1". If there is none, this throws out of doPdf and no report is written.
			Chunk realBestTitle = new Chunk(java.lang.String.valueOf((object)name) + " " + secToLaptime((string)bestTimeArray.get(0)), g10black);
			if (mIsColor) {
				realBestTitle.setUnderline(new Color(COLOR_1_R, COLOR_1_G, COLOR_1_B), 1.5f, 0f, -3f, 0f, 0);
			} else {
				realBestTitle.setUnderline(new Color(COLOR_1_R_M, COLOR_1_G_M, COLOR_1_B_M), 1.5f, 0f, -3f, 0f, 0);
			}
			titleArray.add(realBestTitle);
			// Index 1 is the best-best lap time only when exactly one lap-time cell with rank 1
			// supplied index 0 before prepareBestBestTable appended its own entry.
			Chunk bestBestTitle = new Chunk("BEST-BEST " + secToLaptime((string)bestTimeArray.get(1)), g10black);
			if (mIsColor) {
				bestBestTitle.setUnderline(new Color(COLOR_2_R, COLOR_2_G, COLOR_2_B), 1.5f, 0f, -3f, 0f, 0);
			} else {
				bestBestTitle.setUnderline(new Color(COLOR_2_R_M, COLOR_2_G_M, COLOR_2_B_M), 1.5f, 0f, -3f, 0f, 0);
			}
			titleArray.add(bestBestTitle);
			document.add(realBestTitle);
			document.add(space);
			document.add(bestBestTitle);

			// Series order here (real best, best-best, comparisons) is the palette index passed to
			// setColorCb in every graph, and index 0 is the reference for the time-difference
			// graph.
			ArrayList coorArrays = new ArrayList();
			if (jsCoorAryRealBest != null) {
				coorArrays.add(jsCoorAryRealBest);
			}
			if (jsCoorAryBestBest != null) {
				coorArrays.add(jsCoorAryBestBest);
			}
			if (compareResultHelperArray != null) {
				for (int n = 0; n < compareResultHelperArray.size(); n++) {
					ResultHelper compare = (ResultHelper)compareResultHelperArray.get(n);
					if (compare.jsCoorAryRealBest != null) {
						coorArrays.add(compare.jsCoorAryRealBest);
					}
					// A fresh list per comparison means get(0) is that comparison's own rank-1 lap
					// time.
					bestTimeArray = new ArrayList();
					tableArray.add(compare.prepareLapTimeTable(g10black, bestTimeArray));
					Chunk compareTitle = new Chunk(java.lang.String.valueOf((object)compare.name) + " " + secToLaptime((string)bestTimeArray.get(0)), g10black);
					Color underline;
					if (mIsColor) {
						// With both the real best and the best-best present, comparison n sits at
						// series index n+2, so these underline colours match its graph stroke for
						// the first two comparisons.
						switch (n) {
						case 0:
							underline = new Color(COLOR_3_R, COLOR_3_G, COLOR_3_B);
							break;
						case 1:
							underline = new Color(COLOR_4_R, COLOR_4_G, COLOR_4_B);
							break;
						default:
							underline = new Color(128, 128, 128);
							break;
						}
					} else {
						switch (n) {
						case 0:
							underline = new Color(COLOR_3_R_M, COLOR_3_G_M, COLOR_3_B_M);
							break;
						case 1:
							underline = new Color(COLOR_4_R_M, COLOR_4_G_M, COLOR_4_B_M);
							break;
						default:
							underline = new Color(128, 128, 128);
							break;
						}
					}
					compareTitle.setUnderline(underline, 1.5f, 0f, -3f, 0f, 0);
					titleArray.add(compareTitle);
					document.add(space);
					document.add(compareTitle);
				}
			}

			PdfContentByte cb = _writer.getDirectContent();
			// Draws one course figure per configuration, possibly on several pages, and returns
			// the y just below the last one.
			float hOfs = drawCourceFig(document, cb);

			// 走行距離と各値の最大・最小
			float maxSpd = float.Epsilon;
			float minSpd = float.MaxValue;
			float maxGx = float.Epsilon;
			float minGx = float.MaxValue;
			float maxGy = float.Epsilon;
			float minGy = float.MaxValue;
			for (int n = 0; n < coorArrays.size(); n++) {
				float totalLen = 0f;
				ArrayList coors = (ArrayList)coorArrays.get(n);
				// Every series must hold at least one sample, or get(0) throws.
				JsCoor prev = (JsCoor)coors.get(0);
				for (int k = 0; k < coors.size(); k++) {
					JsCoor cur = (JsCoor)coors.get(k);
					// The 0.01 factor inside the root scales the coordinate distance by 0.1; for
					// example, dx=30 and dy=40 give sqrt(9+16)=5.
					float dist = (float)Math.Sqrt(0.01 * (cur.x - prev.x) * (cur.x - prev.x) + 0.01 * (cur.y - prev.y) * (cur.y - prev.y));
					if (cur.time != prev.time) {
						// Compares the speed implied by the step (3.6*dist/dt) with the recorded
						// spd as a percentage and adds the step only between 10 and 500. For
						// example, dist 5 over 0.2 s gives 90, and with spd 100 the ratio is 90,
						// so the step counts. With spd 0 the ratio is infinite or NaN and the step
						// is dropped.
						float ratio = 100f * (3.6f * dist / (cur.time - prev.time)) / cur.spd;
						if (ratio > 10f && ratio < 500f) {
							totalLen = totalLen + dist;
						}
					}
					// len is the cumulative filtered distance; every graph uses it as the x axis,
					// and section boundaries are matched against it.
					cur.len = totalLen;
					if (cur.spd > maxSpd) {
						maxSpd = cur.spd;
					}
					if (cur.spd < minSpd) {
						minSpd = cur.spd;
					}
					if (cur.gx > maxGx) {
						maxGx = cur.gx;
					}
					if (cur.gx < minGx) {
						minGx = cur.gx;
					}
					if (cur.gy > maxGy) {
						maxGy = cur.gy;
					}
					if (cur.gy < minGy) {
						minGy = cur.gy;
					}
					prev = cur;
				}
			}

			// セクション区切りの距離
			ArrayList diffArray = laptimeMgr.getRealBest().mDiffArray;
			ArrayList pecLenArray = new ArrayList();
			int sector = 0;
			double sectorTime = ((DiffTime)diffArray.get(sector)).getDiffTimeSec();
			for (int k = 0; k < jsCoorAryRealBest.size(); k++) {
				if (sectorTime < ((JsCoor)jsCoorAryRealBest.get(k)).time) {
					sector++;
					if (diffArray.size() <= sector) {
						break;
					}
					JsCoor cur = (JsCoor)jsCoorAryRealBest.get(k);
					JsCoor prev = cur;
					if (k > 0) {
						prev = (JsCoor)jsCoorAryRealBest.get(k - 1);
					}
					float elapsed = (float)(sectorTime - prev.time);
					// Constant-acceleration interpolation in m/s (0.2777778 is 1/3.6). For
					// example, prev.len 100, prev.spd 36 (10 m/s), cur.spd 54, dt 0.5 and elapsed
					// 0.2 give a = 18*0.2777778/0.5 = 10, so pecLen = 100 + 2 + 0.5*10*0.04 =
					// 102.2.
					float pecLen = prev.len + prev.spd / 3.6f * elapsed + 0.5f * (cur.spd - prev.spd) * 0.2777778f * (1f / (cur.time - prev.time)) * elapsed * elapsed;
					pecLenArray.add(java.lang.Float.valueOf(pecLen));
					sectorTime = sectorTime + ((DiffTime)diffArray.get(sector)).getDiffTimeSec();
				}
			}

			// 速度グラフ
			float graphGap = 10f;
			float leftMargin = 80f;
			float rightMargin = 40f;
			// Example: maxSpd 180 and minSpd 40 give 140/10 = 14, so step 10, maxGrid 190 and
			// minGrid 40. With three series both are widened by 30 to 220 and 10, which leaves one
			// band per series for the section min/max labels. gain 1.5 makes the graph 315 pt
			// tall.
			float step = (float)getGridYGap(maxSpd - minSpd, 10d);
			float maxGrid = (int)(maxSpd / step) * step + step;
			float minGrid = (int)(minSpd / step) * step;
			maxGrid = maxGrid + coorArrays.size() * step;
			minGrid = minGrid - coorArrays.size() * step;
			float gain = 1.5f * (10f / step);
			float orgx = leftMargin;
			// x maps len/totalLen across orgx..dstx, so each series is stretched to the full width
			// by its own final len.
			float dstx = document.getPageSize().getWidth() - rightMargin;
			hOfs = drawGraphGrid(document, hOfs, cb, pecLenArray, step, maxGrid, minGrid, gain, orgx, dstx, "Speed [km/h]");
			cb.setLineWidth(1f);
			BaseFont helvetica = null;
			try {
				// If creation fails, the error is printed and helvetica stays null for the label
				// text.
				helvetica = BaseFont.createFont("Helvetica", "Cp1252", false);
			} catch (DocumentException e) {
				e.printStackTrace();
			} catch (IOException e) {
				e.printStackTrace();
			}
			for (int n = 0; n < coorArrays.size(); n++) {
				ArrayList coors = (ArrayList)coorArrays.get(n);
				JsCoor coor = (JsCoor)coors.get(0);
				setColorCb(cb, n);
				float totalLen = ((JsCoor)coors.get(coors.size() - 1)).len;
				float posX = (dstx - orgx) * coor.len / totalLen;
				cb.moveTo(posX + orgx, (coor.spd - minGrid) * gain + hOfs);
				// Series n puts its section minimum labels in the nth step band from the bottom
				// and its maximum labels in the nth band from the top, each 1 unit above that
				// band's lower edge.
				float lowerLabelY = (step * n + minGrid + 1f - minGrid) * gain + hOfs;
				float upperLabelY = (-1f * step * (n + 1) + maxGrid + 1f - minGrid) * gain + hOfs;
				int pec = 0;
				// Starting from the global extremes reversed lets the first sample replace both.
				float minSpdInPec = maxSpd;
				float maxSpdInPec = minSpd;
				float pecStartLen = 0f;
				for (int k = 1; k < coors.size(); k++) {
					coor = (JsCoor)coors.get(k);
					if (k < coors.size() - 1) {
						// A sample is skipped when either neighbour lies less than 0.002 s away;
						// the last sample is never skipped. The other three graphs use the same
						// filter.
						if (((JsCoor)coors.get(k + 1)).time - ((JsCoor)coors.get(k)).time < 0.002f) {
							continue;
						}
						if (((JsCoor)coors.get(k)).time - ((JsCoor)coors.get(k - 1)).time < 0.002f) {
							continue;
						}
					}
					// Boundaries computed on the real best are compared with every series' own
					// len, and once they are used up the section runs to the series end.
					float pecEndLen = ((JsCoor)coors.get(coors.size() - 1)).len;
					if (pec < pecLenArray.size()) {
						pecEndLen = ((java.lang.Float)pecLenArray.get(pec)).floatValue();
					}
					// When a sample passes a boundary, the finished section's min and max are
					// printed at its midpoint, and the next section starts from the current
					// sample's speed.
					if (coor.len > pecEndLen && pec < pecLenArray.size()) {
						// セクション内の最低・最高速度
						float labelX = orgx + (dstx - orgx) * (0.5f * (pecEndLen - pecStartLen) + pecStartLen) / totalLen;
						cb.beginText();
						setTextColorCb(cb, n);
						cb.setFontAndSize(helvetica, 8f);
						cb.showTextAligned(1, java.lang.String.format("%.1f", new object[] { java.lang.Float.valueOf(minSpdInPec + 0.005f) }), labelX, lowerLabelY, 0f);
						cb.showTextAligned(1, java.lang.String.format("%.1f", new object[] { java.lang.Float.valueOf(maxSpdInPec + 0.005f) }), labelX, upperLabelY, 0f);
						cb.endText();
						minSpdInPec = coor.spd;
						maxSpdInPec = coor.spd;
						pecStartLen = pecEndLen;
						pec++;
					} else {
						if (coor.spd < minSpdInPec) {
							minSpdInPec = coor.spd;
						}
						if (coor.spd > maxSpdInPec) {
							maxSpdInPec = coor.spd;
						}
					}
					posX = (dstx - orgx) * coor.len / totalLen;
					cb.lineTo(posX + orgx, (coor.spd - minGrid) * gain + hOfs);
				}
				// The section after the last boundary gets its labels here, centred between that
				// boundary and the series end.
				float lastLen = ((JsCoor)coors.get(coors.size() - 1)).len;
				float lastLabelX = orgx + (dstx - orgx) * (0.5f * (lastLen - pecStartLen) + pecStartLen) / totalLen;
				cb.beginText();
				setTextColorCb(cb, n);
				cb.setFontAndSize(helvetica, 8f);
				cb.showTextAligned(1, java.lang.String.format("%.1f", new object[] { java.lang.Float.valueOf(minSpdInPec + 0.005f) }), lastLabelX, lowerLabelY, 0f);
				cb.showTextAligned(1, java.lang.String.format("%.1f", new object[] { java.lang.Float.valueOf(maxSpdInPec + 0.005f) }), lastLabelX, upperLabelY, 0f);
				cb.endText();
				cb.stroke();
			}
			// Resets the fill to black after the series-coloured labels so later text is not
			// tinted.
			cb.setRGBColorFill(0, 0, 0);

			// 停止で区切った区間の開始・終了インデックス
			ArrayList segmentEnds = new ArrayList();
			ArrayList segmentStarts = new ArrayList();
			for (int n = 0; n < coorArrays.size(); n++) {
				ArrayList coors = (ArrayList)coorArrays.get(n);
				ArrayList ends = new ArrayList();
				ArrayList starts = new ArrayList();
				segmentEnds.add(ends);
				segmentStarts.add(starts);
				starts.add(java.lang.Integer.valueOf(0));
				bool stopped = false;
				for (int k = 0; k < coors.size() - 1; k++) {
					JsCoor cur = (JsCoor)coors.get(k);
					JsCoor next = (JsCoor)coors.get(k + 1);
					if (stopped && next.time > cur.time + 0.002f) {
						starts.add(java.lang.Integer.valueOf(k));
						stopped = false;
					}
					if (stopped || next.time > cur.time + 0.002f || next.time == 0f) {
						continue;
					}
					ends.add(java.lang.Integer.valueOf(k));
					stopped = true;
				}
				ends.add(java.lang.Integer.valueOf(coors.size() - 1));
			}

			// 基準データとの走行時間差
			float maxRuntime = -1e+08f;
			float minRuntime = 1e+08f;
			ArrayList reference = (ArrayList)coorArrays.get(0);
			try {
				ArrayList refStarts = (ArrayList)segmentStarts.get(0);
				ArrayList refEnds = (ArrayList)segmentEnds.get(0);
				for (int n = 1; n < coorArrays.size(); n++) {
					ArrayList coors = (ArrayList)coorArrays.get(n);
					ArrayList starts = (ArrayList)segmentStarts.get(n);
					ArrayList ends = (ArrayList)segmentEnds.get(n);
					for (int seg = 0; seg < ends.size(); seg++) {
						if (seg > starts.size() - 1) {
							break;
						}
						int startIdx = ((java.lang.Integer)starts.get(seg)).intValue();
						int endIdx = ((java.lang.Integer)ends.get(seg)).intValue();
						// An empty or inverted segment borrows the next end index; if there is
						// none, it collapses to its start.
						if (startIdx >= endIdx) {
							if (ends.size() > seg + 1) {
								endIdx = ((java.lang.Integer)ends.get(seg + 1)).intValue();
							} else {
								endIdx = startIdx;
							}
						}
						if (startIdx > endIdx) {
							break;
						}
						JsCoor startCoor = (JsCoor)coors.get(startIdx);
						JsCoor endCoor = (JsCoor)coors.get(endIdx);
						if (seg > refStarts.size() - 1) {
							break;
						}
						if (seg > refEnds.size() - 1) {
							break;
						}
						int refStartIdx = ((java.lang.Integer)refStarts.get(seg)).intValue();
						JsCoor refStart = (JsCoor)reference.get(refStartIdx);
						JsCoor refEnd = (JsCoor)reference.get(((java.lang.Integer)refEnds.get(seg)).intValue());
						int refIdx = refStartIdx + 1;
						float refTotalLen = refEnd.len - refStart.len;
						java.lang.System.@out.println("referenceDataTotalLength:" + refTotalLen);
						// refIdx is set once per segment and only moves forward across the
						// samples, so each segment's search is a single pass. The search bound is
						// the end of the reference, not its segment end.
						for (int k = startIdx; k <= endIdx; k++) {
							JsCoor coor = (JsCoor)coors.get(k);
							float ratio = (coor.len - startCoor.len) / (endCoor.len - startCoor.len);
							bool found = false;
							for (; refIdx < reference.size() - 1; refIdx++) {
								float refRatio = (((JsCoor)reference.get(refIdx)).len - refStart.len) / refTotalLen;
								if (refRatio > ratio) {
									found = true;
									JsCoor refPrev = (JsCoor)reference.get(refIdx - 1);
									JsCoor refCur = (JsCoor)reference.get(refIdx);
									// restLen is minus the distance still to go from refPrev, so t
									// solves restLen + v*t + 0.5*a*t² = 0. For example, 2 m ahead
									// at 10 m/s gives 0.2 s with a=0, or (sqrt(100+40)-10)/10 ≈
									// 0.183 s with a=10. The 0.0001 keeps the divisor nonzero for
									// equal times.
									float restLen = refPrev.len - refStart.len - ratio * refTotalLen;
									float velocity = refPrev.spd / 3.6f;
									float accel = (refCur.spd - refPrev.spd) * 0.2777778f * (1f / (refCur.time - refPrev.time + 0.0001f));
									float root = (float)Math.Sqrt(velocity * velocity - 2f * accel * restLen);
									float passTime;
									if (accel == 0f) {
										passTime = -1f * restLen / velocity;
									} else {
										passTime = (root - velocity) / accel;
									}
									coor.runtime = refPrev.time + passTime - coor.time;
									if (coor.runtime > maxRuntime) {
										maxRuntime = coor.runtime;
									}
									if (coor.runtime < minRuntime) {
										minRuntime = coor.runtime;
									}
									break;
								}
							}
							// A sample beyond the reference end keeps its predecessor's
							// difference; at k=0 the lookup throws, the error is printed and
							// runtime is left as it was.
							if (!found) {
								try {
									coor.runtime = ((JsCoor)coors.get(k - 1)).runtime;
								} catch (Exception e) {
									e.printStackTrace();
								}
							}
						}
					}
				}
			} catch (Exception e) {
				e.printStackTrace();
			}

			// 走行時間差グラフ
			hOfs = hOfs - graphGap;
			// Aims at about 8 grid steps; for example, a 1.6 s range gives 0.2, so step 0.2 and
			// gain 150*(0.1/0.2) = 75 pt per second. A non-positive step falls back to 1.
			step = (float)getGridYGap(maxRuntime - minRuntime, 8d);
			if (step <= 0f) {
				step = 1f;
			}
			maxGrid = (int)(maxRuntime / step) * step + step;
			minGrid = (int)(minRuntime / step) * step - step;
			gain = 150f * (0.1f / step);
			orgx = leftMargin;
			dstx = document.getPageSize().getWidth() - rightMargin;
			hOfs = drawGraphGrid(document, hOfs, cb, pecLenArray, step, maxGrid, minGrid, gain, orgx, dstx, "Runtime [sec]");
			cb.setLineWidth(1f);
			for (int n = 0; n < coorArrays.size(); n++) {
				ArrayList coors = (ArrayList)coorArrays.get(n);
				JsCoor coor = (JsCoor)coors.get(0);
				setColorCb(cb, n);
				float totalLen = ((JsCoor)coors.get(coors.size() - 1)).len;
				float posX = (dstx - orgx) * coor.len / totalLen;
				cb.moveTo(posX + orgx, (coor.runtime - minGrid) * gain + hOfs);
				for (int k = 1; k < coors.size(); k++) {
					if (k < coors.size() - 1) {
						if (((JsCoor)coors.get(k + 1)).time - ((JsCoor)coors.get(k)).time < 0.002f) {
							continue;
						}
						if (((JsCoor)coors.get(k)).time - ((JsCoor)coors.get(k - 1)).time < 0.002f) {
							continue;
						}
					}
					coor = (JsCoor)coors.get(k);
					posX = (dstx - orgx) * coor.len / totalLen;
					cb.lineTo(posX + orgx, (coor.runtime - minGrid) * gain + hOfs);
				}
				cb.stroke();
			}

			// 前後Gグラフ
			hOfs = hOfs - graphGap;
			// G graphs use a fixed 0.5 G step. The cast truncates toward zero: maxGx 0.8 gives
			// maxGrid 1.0, and minGx -1.2 gives -1.0-0.5 = -1.5, so at gain 100 the graph is 250
			// pt tall.
			step = 0.5f;
			maxGrid = (int)(maxGx / step) * step + step;
			minGrid = (int)(minGx / step) * step - step;
			gain = 100f;
			orgx = leftMargin;
			dstx = document.getPageSize().getWidth() - rightMargin;
			hOfs = drawGraphGrid(document, hOfs, cb, pecLenArray, step, maxGrid, minGrid, gain, orgx, dstx, "Lon.[G]");
			cb.setLineWidth(1f);
			for (int n = 0; n < coorArrays.size(); n++) {
				ArrayList coors = (ArrayList)coorArrays.get(n);
				JsCoor coor = (JsCoor)coors.get(0);
				setColorCb(cb, n);
				float totalLen = ((JsCoor)coors.get(coors.size() - 1)).len;
				float posX = (dstx - orgx) * coor.len / totalLen;
				cb.moveTo(posX + orgx, (coor.gx - minGrid) * gain + hOfs);
				for (int k = 1; k < coors.size(); k++) {
					if (k < coors.size() - 1) {
						if (((JsCoor)coors.get(k + 1)).time - ((JsCoor)coors.get(k)).time < 0.002f) {
							continue;
						}
						if (((JsCoor)coors.get(k)).time - ((JsCoor)coors.get(k - 1)).time < 0.002f) {
							continue;
						}
					}
					coor = (JsCoor)coors.get(k);
					posX = (dstx - orgx) * coor.len / totalLen;
					cb.lineTo(posX + orgx, (coor.gx - minGrid) * gain + hOfs);
				}
				cb.stroke();
			}

			// 横Gグラフ
			hOfs = hOfs - graphGap;
			step = 0.5f;
			maxGrid = (int)(maxGy / step) * step + step;
			minGrid = (int)(minGy / step) * step - step;
			gain = 50f;
			orgx = leftMargin;
			dstx = document.getPageSize().getWidth() - rightMargin;
			hOfs = drawGraphGrid(document, hOfs, cb, pecLenArray, step, maxGrid, minGrid, gain, orgx, dstx, "Lat.[G]");
			cb.setLineWidth(1f);
			for (int n = 0; n < coorArrays.size(); n++) {
				ArrayList coors = (ArrayList)coorArrays.get(n);
				JsCoor coor = (JsCoor)coors.get(0);
				setColorCb(cb, n);
				float totalLen = ((JsCoor)coors.get(coors.size() - 1)).len;
				float posX = (dstx - orgx) * coor.len / totalLen;
				cb.moveTo(posX + orgx, (coor.gy - minGrid) * gain + hOfs);
				for (int k = 1; k < coors.size(); k++) {
					if (k < coors.size() - 1) {
						if (((JsCoor)coors.get(k + 1)).time - ((JsCoor)coors.get(k)).time < 0.002f) {
							continue;
						}
						if (((JsCoor)coors.get(k)).time - ((JsCoor)coors.get(k - 1)).time < 0.002f) {
							continue;
						}
					}
					coor = (JsCoor)coors.get(k);
					posX = (dstx - orgx) * coor.len / totalLen;
					cb.lineTo(posX + orgx, (coor.gy - minGrid) * gain + hOfs);
				}
				cb.stroke();
			}

			// ラップタイム表
			try {
				// The graphs were drawn straight on the canvas, which does not move the document's
				// text flow, so a fixed-height empty cell pushes the flow down to about 10 pt
				// below hOfs before the tables.
				Paragraph blank = new Paragraph(" ", g10black);
				float spaceHeight = document.getPageSize().getHeight() - hOfs - 10f - document.topMargin();
				PdfPCell spaceCell = getCell(" ", g10black);
				spaceCell.setFixedHeight(spaceHeight);
				spaceCell.setBorderWidth(0f);
				PdfPTable spaceTable = new PdfPTable(1);
				spaceTable.addCell(spaceCell);
				document.add(spaceTable);
				document.add(blank);
				// Titles and tables were appended in the same order, so index k in one list
				// belongs to index k in the other.
				for (int k = 0; k < tableArray.size(); k++) {
					PdfPTable table = (PdfPTable)tableArray.get(k);
					Chunk title = (Chunk)titleArray.get(k);
					document.add(title);
					table.setSpacingAfter(5f);
					document.add(table);
				}
			} catch (DocumentException) {
			}
		}

		/// <summary>
		/// The column count comes from the first row of the lap-time info. Each later cell string
		/// is "time,rank", and ranks 1 to 3 get darkening shades. Alignment codes: 1 centre, 2
		/// right, 5 middle. The header row repeats on page breaks.
		/// </summary>
		protected internal virtual PdfPTable prepareLapTimeTable(Font g10black, ArrayList bestTimeArray)
		{
			PdfPTable table = new PdfPTable(((ArrayList)laptimeMgr.toArrayStringLaptimeInfo().get(0)).size());
			table.setWidthPercentage(100f);
			table.setHorizontalAlignment(1);
			table.setHeaderRows(1);
			table.addCell(getCell("Clock time", g10black, 1, 5));
			table.addCell(getCell("Lap time", g10black, 1, 5));
			for (int col = 2; col < ((ArrayList)laptimeMgr.toArrayStringLaptimeInfo().get(0)).size(); col++) {
				table.addCell(getCell("SCT." + (col - 1), g10black, 1, 5));
			}
			for (int row = 0; row < laptimeMgr.toArrayStringLaptimeInfo().size(); row++) {
				ArrayList lap = (ArrayList)laptimeMgr.toArrayStringLaptimeInfo().get(row);
				for (int col = 0; col < lap.size(); col++) {
					// Columns after the first must carry a comma, because values[1] is read for
					// them.
					string[] values = ((string)lap.get(col)).Split(',');
					bool added = false;
					PdfPCell cell = getCell(new Phrase(secToLaptime(values[0]), g10black), 2, 5);
					if (col == 0) {
						cell.setHorizontalAlignment(1);
					}
					// secToLaptime shows such values as "-", which is centred.
					if (values[0].Contains("-")) {
						cell.setHorizontalAlignment(1);
					}
					if (col > 0) {
						// 順位による背景色
						if (string.Equals(values[1], "1")) {
							if (mIsColor) {
								cell.setBackgroundColor(new Color(255, 128, 128));
							} else {
								cell.setBackgroundColor(new Color(160, 160, 160));
							}
							table.addCell(cell);
							added = true;
							if (col == 1) {
								bestTimeArray.add(values[0]);
							}
						}
						if (string.Equals(values[1], "2")) {
							if (mIsColor) {
								cell.setBackgroundColor(new Color(255, 160, 160));
							} else {
								cell.setBackgroundColor(new Color(204, 204, 204));
							}
							table.addCell(cell);
							added = true;
						}
						if (string.Equals(values[1], "3")) {
							if (mIsColor) {
								cell.setBackgroundColor(new Color(255, 204, 204));
							} else {
								cell.setBackgroundColor(new Color(230, 230, 230));
							}
							table.addCell(cell);
							added = true;
						}
					}
					if (!added) {
						table.addCell(cell);
					}
				}
			}
			return table;
		}

		/// <summary>
		/// Same header as the lap table, with one row of plain time strings without ranks; column
		/// 1, the lap time, is appended to bestTimeArray.
		/// </summary>
		protected internal virtual PdfPTable prepareBestBestTable(Font g10black, ArrayList bestTimeArray)
		{
			PdfPTable table = new PdfPTable(((ArrayList)laptimeMgr.toArrayStringLaptimeInfo().get(0)).size());
			table.setWidthPercentage(100f);
			table.setHorizontalAlignment(1);
			table.setHeaderRows(1);
			table.addCell(getCell("Clock time", g10black, 1, 5));
			table.addCell(getCell("Lap time", g10black, 1, 5));
			int columnNum = ((ArrayList)laptimeMgr.toArrayStringLaptimeInfo().get(0)).size();
			for (int col = 2; col < columnNum; col++) {
				table.addCell(getCell("SCT." + (col - 1), g10black, 1, 5));
			}
			for (int col = 0; col < laptimeMgr.toArrayStringBestBestTimeInfo().size(); col++) {
				string time = (string)laptimeMgr.toArrayStringBestBestTimeInfo().get(col);
				PdfPCell cell = getCell(new Phrase(secToLaptime(time), g10black), 2, 5);
				if (col == 1) {
					bestTimeArray.add(time);
				}
				if (col == 0) {
					cell.setHorizontalAlignment(1);
				}
				table.addCell(cell);
			}
			return table;
		}

		/// <summary>
		/// Any "-" yields "-". A number is formatted to three decimals, and an unparsable string is
		/// returned unchanged. Above 60 s it becomes minutes'seconds with seconds padded to six
		/// characters: "83.456" gives 1'23.456 and "65.2" gives 1'05.200, while exactly 60 stays
		/// 60.000.
		/// </summary>
		private string secToLaptime(string time)
		{
			double sec = 0d;
			string result;
			if (time.Contains("-")) {
				result = "-";
			} else {
				try {
					sec = java.lang.Double.parseDouble(time);
					result = java.lang.String.format("%.3f", new object[] { java.lang.Double.valueOf(sec) });
				} catch (Exception) {
					result = time;
				}
			}
			if (sec > 60d) {
				int minutes = (int)(sec / 60d);
				sec = sec - minutes * 60d;
				result = java.lang.String.format("%d'%06.3f", new object[] { java.lang.Integer.valueOf(minutes), java.lang.Double.valueOf(sec) });
			}
			return result;
		}

		/// <summary>
		/// At 72 dpi the result is PDF points; for example, 20 mm gives 20*72/25.4 ≈ 56.69.
		/// </summary>
		private static float mm2pixel(float mm, float dpi)
		{
			return mm * dpi / 25.4f;
		}

		/// <summary>
		/// Each configuration after the first starts a new page. With no configuration it returns
		/// 0, which sends the first graph to a new page in drawGraphGrid.
		/// </summary>
		protected internal virtual float drawCourceFig(Document doc, PdfContentByte cb)
		{
			CourseDef courseDef = new CourseDef();
			int configNum = courseDef.getCourseConfigNum(poi);
			float hOfs = 0f;
			for (int n = 0; n < configNum; n++) {
				double[] config = courseDef.getCourseConfig(poi, n);
				if (n > 0) {
					doc.newPage();
				}
				hOfs = drawCourceFigSub(doc, cb, courseDef, config, configNum);
			}
			return hOfs;
		}

		/// <summary>
		/// Formats range/divide in scientific notation and picks 1, 2 or 5 nearest to the absolute
		/// mantissa, keeping the earlier one on a tie. For example, 140/10 = 1.4e+01 gives 10,
		/// 0.7/8 = 8.75e-02 gives 0.05, and a zero range gives 1.
		/// </summary>
		private double getGridYGap(double range, double divide)
		{
			double[] candidates = new double[] { 1d, 2d, 5d };
			string[] parts = java.lang.String.format("%e", new object[] { java.lang.Double.valueOf(range / divide) }).Split('e');
			double mantissa = java.lang.Double.parseDouble(parts[0]);
			double exponent = java.lang.Double.parseDouble("1e" + parts[1]);
			double minDiff = 1e+20;
			int index = 0;
			for (int n = 0; n < candidates.Length; n++) {
				double diff = Math.Abs(Math.Abs(mantissa) - candidates[n]);
				if (diff < minDiff) {
					minDiff = diff;
					index = n;
				}
			}
			if (index > candidates.Length - 1) {
				index = candidates.Length - 1;
			}
			return candidates[index] * exponent;
		}

		/// <summary>
		/// Reserves gain*(maxGrid-minGrid) points below hOfs. If that passes the bottom margin, it
		/// starts a new page 40 pt below the top. Then it draws labelled grid lines, the rotated
		/// title, section dividers and a frame, and returns the graph's bottom y.
		/// </summary>
		protected internal virtual float drawGraphGrid(Document doc, float hOfs, PdfContentByte cb, ArrayList pecLenForGraphArray, float step, float maxGrid, float minGrid, float gain, float orgx, float dstx, string title)
		{
			BaseFont helvetica = null;
			try {
				helvetica = BaseFont.createFont("Helvetica", "Cp1252", false);
			} catch (DocumentException e) {
				e.printStackTrace();
			} catch (IOException e) {
				e.printStackTrace();
			}
			hOfs = hOfs - gain * (maxGrid - minGrid);
			if (hOfs < doc.bottomMargin()) {
				hOfs = doc.getPageSize().getHeight();
				doc.newPage();
				hOfs = hOfs - 40f;
				hOfs = hOfs - gain * (maxGrid - minGrid);
			}
			cb.setLineWidth(0.1f);
			cb.setRGBColorStroke(128, 128, 128);
			string format = "%.0f";
			if (step < 0.1f) {
				format = "%.2f";
			} else if (step < 1f) {
				format = "%.1f";
			}
			// 目盛り
			// Half a step of slack absorbs the error that adding a fractional step builds up.
			for (float value = minGrid; value <= maxGrid + step / 2f; value = value + step) {
				// A value within half a step of zero counts as the zero line, drawn in black
				// instead of grey.
				if (Math.Abs(value) < step / 2f) {
					cb.setRGBColorStroke(0, 0, 0);
					cb.setLineWidth(0.3f);
				} else {
					cb.setRGBColorStroke(128, 128, 128);
					cb.setLineWidth(0.3f);
				}
				float posY = (value - minGrid) * gain + hOfs;
				cb.moveTo(orgx - 5f, posY);
				cb.lineTo(dstx, posY);
				cb.stroke();
				cb.beginText();
				cb.setFontAndSize(helvetica, 8f);
				// Alignment 2 right-aligns each tick label 8 pt left of the plot.
				cb.showTextAligned(2, java.lang.String.format(format, new object[] { java.lang.Float.valueOf(value + 0f) }), orgx - 8f, posY, 0f);
				cb.endText();
			}
			cb.beginText();
			cb.setFontAndSize(helvetica, 8f);
			cb.showTextAligned(1, title, orgx * 0.6f, 0.5f * (maxGrid - minGrid) * gain + hOfs, 90f);
			cb.endText();

			// セクション区切り線
			cb.setLineWidth(0.3f);
			if (mIsColor) {
				cb.setRGBColorStroke(255, 128, 128);
			} else {
				cb.setRGBColorStroke(128, 128, 128);
			}
			float bottom = hOfs;
			float top = (maxGrid - minGrid) * gain + hOfs;
			// Dividers are scaled by the real-best total length, so they line up exactly only with
			// the real-best trace, since each series is stretched by its own length.
			float totalLen = ((JsCoor)jsCoorAryRealBest.get(jsCoorAryRealBest.size() - 1)).len;
			for (int n = 0; n < pecLenForGraphArray.size(); n++) {
				float posX = (dstx - orgx) * ((java.lang.Float)pecLenForGraphArray.get(n)).floatValue() / totalLen;
				cb.moveTo(posX + orgx, bottom);
				cb.lineTo(posX + orgx, top);
				cb.stroke();
			}

			// 枠
			cb.setRGBColorStroke(0, 0, 0);
			cb.moveTo(orgx, bottom);
			cb.lineTo(orgx, top);
			cb.lineTo(dstx, top);
			cb.lineTo(dstx, bottom);
			cb.lineTo(orgx, bottom);
			cb.stroke();
			return hOfs;
		}

		/// <summary>
		/// Palette index to stroke colour; indices 4 and above are light grey. setTextColorCb below
		/// maps the same indices to fill colours.
		/// </summary>
		private void setColorCb(PdfContentByte cb, int index)
		{
			if (mIsColor) {
				switch (index) {
				case 0:
					cb.setRGBColorStroke(COLOR_1_R, COLOR_1_G, COLOR_1_B);
					break;
				case 1:
					cb.setRGBColorStroke(COLOR_2_R, COLOR_2_G, COLOR_2_B);
					break;
				case 2:
					cb.setRGBColorStroke(COLOR_3_R, COLOR_3_G, COLOR_3_B);
					break;
				case 3:
					cb.setRGBColorStroke(COLOR_4_R, COLOR_4_G, COLOR_4_B);
					break;
				default:
					cb.setRGBColorStroke(192, 192, 192);
					break;
				}
			} else {
				switch (index) {
				case 0:
					cb.setRGBColorStroke(COLOR_1_R_M, COLOR_1_G_M, COLOR_1_B_M);
					break;
				case 1:
					cb.setRGBColorStroke(COLOR_2_R_M, COLOR_2_G_M, COLOR_2_B_M);
					break;
				case 2:
					cb.setRGBColorStroke(COLOR_3_R_M, COLOR_3_G_M, COLOR_3_B_M);
					break;
				case 3:
					cb.setRGBColorStroke(COLOR_4_R_M, COLOR_4_G_M, COLOR_4_B_M);
					break;
				default:
					cb.setRGBColorStroke(192, 192, 192);
					break;
				}
			}
		}

		private void setTextColorCb(PdfContentByte cb, int index)
		{
			if (mIsColor) {
				switch (index) {
				case 0:
					cb.setRGBColorFill(COLOR_1_R, COLOR_1_G, COLOR_1_B);
					break;
				case 1:
					cb.setRGBColorFill(COLOR_2_R, COLOR_2_G, COLOR_2_B);
					break;
				case 2:
					cb.setRGBColorFill(COLOR_3_R, COLOR_3_G, COLOR_3_B);
					break;
				case 3:
					cb.setRGBColorFill(COLOR_4_R, COLOR_4_G, COLOR_4_B);
					break;
				default:
					cb.setRGBColorFill(192, 192, 192);
					break;
				}
			} else {
				switch (index) {
				case 0:
					cb.setRGBColorFill(COLOR_1_R_M, COLOR_1_G_M, COLOR_1_B_M);
					break;
				case 1:
					cb.setRGBColorFill(COLOR_2_R_M, COLOR_2_G_M, COLOR_2_B_M);
					break;
				case 2:
					cb.setRGBColorFill(COLOR_3_R_M, COLOR_3_G_M, COLOR_3_B_M);
					break;
				case 3:
					cb.setRGBColorFill(COLOR_4_R_M, COLOR_4_G_M, COLOR_4_B_M);
					break;
				default:
					cb.setRGBColorFill(192, 192, 192);
					break;
				}
			}
		}

		/// <summary>
		/// Defaults to alignment 0 horizontally and 5 (middle) vertically.
		/// </summary>
		private PdfPCell getCell(string text, Font font)
		{
			return getCell(text, font, 0, 5);
		}

		private PdfPCell getCell(string text, Font font, float borderWidth)
		{
			return getCell(text, font, 0, 5, borderWidth);
		}

		private PdfPCell getCell(string text, Font font, int horizontalAlignment, int verticalAlignment)
		{
			PdfPCell cell = new PdfPCell();
			cell.setHorizontalAlignment(horizontalAlignment);
			cell.setVerticalAlignment(verticalAlignment);
			cell.setPhrase(new Phrase(text, font));
			return cell;
		}

		private PdfPCell getCell(Phrase phrase, int horizontalAlignment, int verticalAlignment)
		{
			PdfPCell cell = new PdfPCell();
			cell.setHorizontalAlignment(horizontalAlignment);
			cell.setVerticalAlignment(verticalAlignment);
			cell.setPhrase(phrase);
			return cell;
		}

		private PdfPCell getCell(string text, Font font, int horizontalAlignment, int verticalAlignment, float borderWidth)
		{
			PdfPCell cell = new PdfPCell();
			cell.setHorizontalAlignment(horizontalAlignment);
			cell.setVerticalAlignment(verticalAlignment);
			cell.setPhrase(new Phrase(text, font));
			cell.setBorderWidth(0f);
			return cell;
		}

		/// <summary>
		/// config[0] is the base scale, [1] the course width used to fit 90% of the page width, [3]
		/// and [4] offsets, and [5] a rotation in degrees. Points are rotated by x' = x·cos − y·sin
		/// and y' = x·sin + y·cos; outline and run-line coordinates are divided by 10, divider
		/// coordinates are not.
		/// </summary>
		protected internal virtual float drawCourceFigSub(Document doc, PdfContentByte cb, CourseDef def, double[] config, int num)
		{
			int[][][] lines = def.getCourseLine(poi);
			double[][] pecs = def.getCoursePec(poi);
			float centerX = doc.getPageSize().getWidth() / 2f;
			double scale = config[0];
			double courseWidth = config[1];
			double offsetX = config[3];
			double offsetY = config[4];
			double angle = config[5];
			double rad = angle * 2d * Math.PI / 360d;
			double cos = Math.Cos(rad);
			double sin = Math.Sin(rad);
			double pageWidth = doc.getPageSize().getWidth();
			double fit = pageWidth / courseWidth;
			fit = fit * 0.9;
			scale = scale * fit;
			centerX = (float)(centerX + fit * offsetX);
			float hOfs = doc.getPageSize().getHeight();

			// コース図の上下端
			double minY = doc.getPageSize().getHeight();
			double maxY = -1d * minY;
			if (lines != null) {
				for (int n = 0; n < lines.Length; n++) {
					for (int k = 1; k < lines[n].Length; k++) {
						double y = scale * (lines[n][k][0] * sin + lines[n][k][1] * cos) / 10d;
						if (y < minY) {
							minY = y;
						}
						if (y > maxY) {
							maxY = y;
						}
					}
				}
			}
			double ofsRealY = -0.0 * (maxY - minY);
			double topMargin = doc.topMargin();
			// Puts the outline's top 15 pt below the top margin; for example, A4 height 841.89,
			// maxY 200 and margin 56.69 give 570.2. ofsRealY stays 0 for a single configuration;
			// otherwise the figure shifts up by config[4].
			hOfs = (float)(hOfs - (maxY - minY * 0f + topMargin + 15d));
			if (num > 1) {
				ofsRealY = -1d * offsetY;
			}
			java.lang.System.@out.println("centerx, hofs, ofsrealY" + centerX + "," + hOfs + "," + ofsRealY);

			// コース線
			if (lines != null) {
				cb.setLineWidth(3f);
				cb.setRGBColorStroke(192, 192, 192);
				for (int n = 0; n < lines.Length; n++) {
					double px = scale * (lines[n][0][0] * cos - lines[n][0][1] * sin) / 10d + centerX;
					double py = scale * (lines[n][0][0] * sin + lines[n][0][1] * cos) / 10d + hOfs - ofsRealY;
					cb.moveTo((float)px, (float)py);
					for (int k = 1; k < lines[n].Length; k++) {
						px = scale * (lines[n][k][0] * cos - lines[n][k][1] * sin) / 10d + centerX;
						py = scale * (lines[n][k][0] * sin + lines[n][k][1] * cos) / 10d + hOfs - ofsRealY;
						cb.lineTo((float)px, (float)py);
					}
					cb.stroke();
				}
			}

			// セクション区切り
			if (pecs != null) {
				cb.setLineWidth(3f);
				if (mIsColor) {
					cb.setRGBColorStroke(255, 128, 128);
				} else {
					cb.setRGBColorStroke(128, 128, 128);
				}
				for (int n = 0; n < pecs.Length; n++) {
					cb.moveTo((float)(scale * (pecs[n][0] * cos - pecs[n][1] * sin) + centerX), (float)(scale * (pecs[n][0] * sin + pecs[n][1] * cos) + hOfs - ofsRealY));
					cb.lineTo((float)(scale * (pecs[n][2] * cos - pecs[n][3] * sin) + centerX), (float)(scale * (pecs[n][2] * sin + pecs[n][3] * cos) + hOfs - ofsRealY));
					cb.stroke();
				}
			}

			// 走行ライン
			cb.setLineWidth(1f);
			cb.setRGBColorStroke(0, 0, 0);
			// Run lines use the same palette order as the graphs: real best 0, best-best 1,
			// comparisons from 2.
			if (jsCoorAryRealBest != null) {
				setColorCb(cb, 0);
				drawRunline(centerX, (float)(hOfs - ofsRealY), (float)scale, cos, sin, cb, jsCoorAryRealBest);
			}
			if (jsCoorAryBestBest != null) {
				setColorCb(cb, 1);
				drawRunline(centerX, (float)(hOfs - ofsRealY), (float)scale, cos, sin, cb, jsCoorAryBestBest);
			}
			if (compareResultHelperArray != null) {
				for (int n = 0; n < compareResultHelperArray.size(); n++) {
					ResultHelper compare = (ResultHelper)compareResultHelperArray.get(n);
					setColorCb(cb, n + 2);
					drawRunline(centerX, (float)(hOfs - ofsRealY), (float)scale, cos, sin, cb, compare.jsCoorAryRealBest);
				}
			}
			// Returns 20 pt below the lowest outline point; the ofsRealY shift is not included.
			hOfs = (float)(hOfs - (20d - minY));
			def.dispose();
			return hOfs;
		}

		/// <summary>
		/// Samples with gx &gt; 0 are joined straight. Other samples are drawn as a zigzag in
		/// quarter-pitch steps whose sideways offset is ±gx·amplitude/2. Pitch and amplitude divide
		/// by the scale, so on the page one wave spans 70/10 = 7 pt and the offset is 7.5·gx pt,
		/// for example 3 pt at gx -0.4.
		/// </summary>
		protected internal virtual void drawRunline(float centerX, float centerY, float gamp, double cos, double sin, PdfContentByte cb, ArrayList jscoor)
		{
			double runLen = 0d;
			double restLen = 0d;
			int phase = 0;
			double pitch = 70f / gamp;
			double amplitude = 150f / gamp;
			if (jscoor != null) {
				JsCoor coor = (JsCoor)jscoor.get(0);
				cb.moveTo(gamp * (float)(coor.x * cos - coor.y * sin) / 10f + centerX, gamp * (float)(coor.x * sin + coor.y * cos) / 10f + centerY);
				JsCoor prev = coor;
				for (int k = 1; k < jscoor.size(); k++) {
					coor = (JsCoor)jscoor.get(k);
					if (coor.gx > 0f) {
						cb.lineTo(gamp * (float)(coor.x * cos - coor.y * sin) / 10f + centerX, gamp * (float)(coor.x * sin + coor.y * cos) / 10f + centerY);
						runLen = 0d;
						phase = 0;
						restLen = 0d;
						prev = coor;
					} else {
						// 減速区間は波線で描く
						double dist = Math.Sqrt(Math.Pow(coor.x - prev.x, 2d) + Math.Pow(coor.y - prev.y, 2d));
						// Rounds the run length down to a quarter-pitch multiple. Steps are drawn
						// while pos < end − quarter; for example, quarter 2.5 and dist 10 give
						// three points.
						double start = (long)(runLen / (pitch / 4d)) * (pitch / 4d);
						double end = runLen + dist;
						double deg = getDegBy2Point(prev, coor);
						double direction = -2d * Math.PI * (deg / 360d);
						double side = 0d;
						double forward = -restLen;
						for (double pos = start; pos < end - pitch / 4d; pos = pos + pitch / 4d) {
							// Phases 0 to 3 give offsets 0, +, 0, −, and the phase carries across
							// samples until a straight sample resets it.
							switch (phase) {
							case 0:
								side = 0d;
								break;
							case 1:
								side = coor.gx * amplitude / 2d;
								break;
							case 2:
								side = 0d;
								break;
							case 3:
								side = -1d * coor.gx * amplitude / 2d;
								break;
							}
							forward = forward + pitch / 4d;
							if (gamp < 0.1) {
								side = 0d;
								forward = 0d;
							}
							// Rotates the (side, forward) offset by the travel direction. For
							// example, deg 90 (toward +x) makes px = forward, so the zigzag
							// advances toward coor.
							double px = Math.Cos(direction) * side - Math.Sin(direction) * forward;
							double py = Math.Sin(direction) * side + Math.Cos(direction) * forward;
							px = px + prev.x;
							py = py + prev.y;
							cb.lineTo(gamp * (float)(px * cos - py * sin) / 10f + centerX, gamp * (float)(px * sin + py * cos) / 10f + centerY);
							phase++;
							if (phase > 3) {
								phase = 0;
							}
							// The next zigzag segment starts its forward offset at minus this
							// value.
							restLen = dist - forward;
						}
						runLen = runLen + dist;
						prev = coor;
					}
				}
				cb.stroke();
			}
		}

		/// <summary>
		/// dx and dy end up as dst minus org, and Atan2(dx, dy) measures the angle from the +y axis
		/// toward +x, in degrees. For example, a step toward +x gives 90 and a step toward −y gives
		/// 180.
		/// </summary>
		public static double getDegBy2Point(JsCoor as_org, JsCoor as_dst)
		{
			double dx = Math.Abs(as_org.x - as_dst.x);
			double dy = Math.Abs(as_org.y - as_dst.y);
			if (as_org.x > as_dst.x) {
				dx = dx * -1d;
			}
			if (as_org.y > as_dst.y) {
				dy = dy * -1d;
			}
			return Math.Atan2(dx, dy) * 360d / (2d * Math.PI);
		}
	}
}
