/*
 * Draws one or two CSV runs as stacked line graphs on landscape A4 PDF pages, one graph per column
 * named in a comma-separated legend string. CsvHolder instances are loaded from the given paths,
 * getMinMax scans every holder to find each column's range, and getGridYGap turns that range into
 * a round grid step. drawGraphGrid then draws each plot frame and moves the shared vertical cursor
 * hOfs down the page. The data polylines are stroked on top, with the first run in colour slot 0
 * and the second in slot 1. createPdf plots against "time[sec]", while createPdfXLen plots against
 * distance normalised to 0..1, which it integrates from "[km/h]". createPdfXLen also adds a graph
 * of the time difference between the two runs at equal distance, and the whole PDF is buffered in
 * memory before it is written to owner + ".pdf".
 */
using System;
using java.util;
using com.lowagie.text;
using com.lowagie.text.awt;
using com.lowagie.text.pdf;

namespace jp.mivalia.qualator.gpsutils
{
    public class CsvGrapher
    {
        /// <summary>
        /// RGB components for the first run: its name underline and its polyline (setColorCb slot
        /// 0) both use COLOR_1, so the legend matches the line.
        /// </summary>
        public static int COLOR_1_R = 0x36;
        public static int COLOR_1_G = 0x60;
        public static int COLOR_1_B = 0x92;
        public static int COLOR_3_R = 0x76;
        public static int COLOR_3_G = 0x92;
        public static int COLOR_3_B = 0x3c;

        /// <summary>
        /// COLOR_2 underlines the second run's name and is stroked for slot 1, so COLOR_2 and
        /// COLOR_3 swap places in setColorCb's numbering.
        /// </summary>
        public static int COLOR_2_R = 0xc0;
        public static int COLOR_2_G = 0x00;
        public static int COLOR_2_B = 0x00;

        public static int COLOR_4_R = 0x5f;
        public static int COLOR_4_G = 0x49;
        public static int COLOR_4_B = 0x7a;

        /// <summary>
        /// Layout sizes in PDF points (1/72 inch). Each plot is exactly graphHeight tall, because
        /// gain is always chosen as graphHeight / (maxGrid - minGrid).
        /// </summary>
        internal float graphTopmargine = 10;
        internal float graphLeftmargine = 80;
        internal float graphRightmargine = 40;
        internal float graphHeight = 140;
        /// <summary>
        /// A4 rotated to landscape: 842 points wide by 595 high, so the plot area spans x from 80
        /// to 802.
        /// </summary>
        internal Rectangle pageRect = PageSize.A4.rotate();
        internal float graph2graphGap = 15;
        /// <summary>
        /// Target number of y divisions passed to getGridYGap; the value range divided by this
        /// becomes the rough step that is then rounded to 1, 2 or 5 times a power of ten.
        /// </summary>
        internal int gridNum = 5;
        /// <summary>
        /// Set by getPdfWriter and read by the create methods through getDirectContent, so
        /// getPdfWriter has to run first.
        /// </summary>
        internal PdfWriter _writer = null;
        internal BaseFont _bf = null;
        /// <summary>
        /// Cache of BaseFont per font type key, filled lazily by getFont so each CJK font is
        /// created once per instance.
        /// </summary>
        internal HashMap fontMap = null;
        /// <summary>
        /// Receives the whole PDF while it is built; its bytes are only written to disk after
        /// doc.close().
        /// </summary>
        internal java.io.ByteArrayOutputStream _baos;
        public const int FONT_GOSICK = 1;
        public const int FONT_MINCHO = 2;

        /*
         * get min and max values of requested column in array of CsvHolder
         * min and max pair is returned by an ArrayList with two elements
         */
        private ArrayList getMinMax(string label, ArrayList al)
        {
            // Sentinels: if no row is read from any holder, min stays at double.MaxValue and null
            // is returned, which callers use to skip that column.
            double min = double.MaxValue;
            double max = double.MinValue;

            for (int n = 0; n < al.size(); n++)
            {
                CsvHolder ch = (CsvHolder) al.get(n);
                // Rewinds before and after the scan, so the holder is left at row 0 for the
                // drawing loops that follow.
                ch.setIndex(0);

                while (ch.hasNext())
                {
                    double val = ch.get(label);
                    if (val < min)
                    {
                        min = val;
                    }
                    if (val > max)
                    {
                        max = val;
                    }
                    ch.fetch();
                }
                ch.setIndex(0);
            }

            if (min == double.MaxValue)
            {
                return null;
            }
            if (max == double.MinValue)
            {
                return null;
            }

            ArrayList ret = new ArrayList();
            ret.add(java.lang.Double.valueOf(min));
            ret.add(java.lang.Double.valueOf(max));
            return ret;
        }

        public virtual void parseCsv(string filepath)
        {
        }

        private void d(string s)
        {
            java.lang.System.@out.println(s);
        }

        /// <summary>
        /// Creates the Document over a fresh in-memory buffer, attaches _writer to it and opens it;
        /// any exception is swallowed, and the Document built so far is returned.
        /// </summary>
        private Document getPdfWriter(string directfilepath)
        {
            _baos = new java.io.ByteArrayOutputStream();

            Document document = null;

            try
            {
                // マージナル：15mm
                document = new Document(pageRect, mm2pixel(15, 72), mm2pixel(15, 72), mm2pixel(20, 72), mm2pixel(20, 72));
                _writer = PdfWriter.getInstance(document, _baos);
                document.addAuthor("mivalia entity to pdf converter v0.01");
                document.addSubject(directfilepath);
                document.open();
            }
            catch (Exception)
            {
            }

            return document;
        }

        /// <summary>
        /// Returns a Font of the given size and colour on a cached CJK BaseFont; FONT_GOSICK and
        /// FONT_MINCHO map to two Heisei fonts that are not embedded. Any other fontType leaves _bf
        /// null and throws DocumentException before anything is cached.
        /// </summary>
        private Font getFont(int size, int fontType, int cr, int cg, int cb)
        {
            if (fontMap == null)
            {
                fontMap = new HashMap();
            }
            _bf = null;
            if (fontMap.containsKey(java.lang.Integer.valueOf(fontType)))
            {
                _bf = (BaseFont) fontMap.get(java.lang.Integer.valueOf(fontType));
            }
            else
            {
                switch (fontType)
                {
                    case FONT_GOSICK: _bf = BaseFont.createFont("HeiseiKakuGo-W5", "UniJIS-UCS2-H", BaseFont.NOT_EMBEDDED); break;
                    case FONT_MINCHO: _bf = BaseFont.createFont("HeiseiMin-W3", "UniJIS-UCS2-HW-H", BaseFont.NOT_EMBEDDED); break;
                }
                if (_bf == null)
                {
                    throw new DocumentException();
                }
                fontMap.put(java.lang.Integer.valueOf(fontType), _bf);
            }
            Font f = new Font(_bf, size);
            f.setColor(cr, cg, cb);

            return f;
        }

        /// <summary>
        /// Draws one plot's y grid, labels, rotated title, vertical grid and frame, and returns the
        /// plot's bottom edge. PDF y grows upward, so the caller passes the previous bottom edge
        /// and receives the new one to draw data against. For example, with hOfs starting at 515,
        /// graphs land at 375, then 375 - 15 - 140 = 220, then 65. A fourth graph would reach -90,
        /// which is below the 20 mm bottom margin (≈56.7), so it starts a new page at 595 - 40 -
        /// 140 = 415.
        /// </summary>
        protected internal virtual float drawGraphGrid(
            Document doc,
            float hOfs,
            PdfContentByte cb,
            ArrayList pecLenForGraphArray,
            float step,
            float maxGrid,
            float minGrid,
            float gain,
            float orgx,
            float dstx,
            string title,
            double maxX,
            float subGridStep)
        {
            BaseFont bf = null;

            try
            {
                bf = BaseFont.createFont("HeiseiKakuGo-W5", "UniJIS-UCS2-H", BaseFont.NOT_EMBEDDED);
            }
            catch (DocumentException e)
            {
                e.printStackTrace();
            }
            catch (java.io.IOException e)
            {
                e.printStackTrace();
            }

            // gain * (maxGrid - minGrid) is the plot height, so this moves the cursor from the
            // plot's top to its bottom.
            hOfs -= (gain * (maxGrid - minGrid));
            d("hOfs:" + hOfs + " doc#btmMargine:" + doc.bottomMargin());
            if (hOfs < doc.bottomMargin())
            {
                d("-- hOfs over, create new page. --");
                hOfs = doc.getPageSize().getHeight();
                doc.newPage();
                hOfs -= 40;
                hOfs -= (gain * (maxGrid - minGrid));
            }

            cb.setLineWidth(.1f);
            cb.setRGBColorStroke(0x80, 0x80, 0x80);

            // print y axis
            string format = "%.0f";
            // Label precision follows the step: a step of 0.05 prints "%.2f", 0.5 prints "%.1f",
            // and 2 or more prints whole numbers.
            if (step < 0.1f)
            {
                format = "%.2f";
            }
            else if (step < 1)
            {
                format = "%.1f";
            }

            // Half a step of slack absorbs the error that adding a fractional step builds up.
            for (float y = minGrid; y <= maxGrid + step / 2; y += step)
            {
                // The grid line within half a step of zero is drawn black, so the zero level
                // stands out from the grey lines.
                if (Math.Abs(y) < step / 2)
                {
                    cb.setRGBColorStroke(0, 0, 0);
                }
                else
                {
                    cb.setRGBColorStroke(0x80, 0x80, 0x80);
                }
                cb.setLineWidth(.3f);
                cb.moveTo(orgx - 5, ((y - minGrid) * gain) + hOfs);
                cb.lineTo(dstx, ((y - minGrid) * gain) + hOfs);
                cb.stroke();
                cb.beginText();
                cb.setFontAndSize(bf, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "" + java.lang.String.format(format, new object[] { java.lang.Float.valueOf(y + 0f) }), orgx - 8, ((y - minGrid) * gain) + hOfs, 0);
                cb.endText();
            }

            // print graph title, it's like x axis title.
            cb.beginText();
            cb.setFontAndSize(bf, 8);
            // The title is rotated 90 degrees, centred vertically on the plot and placed at 0.6 *
            // orgx (48 points for orgx 80), to the left of the tick labels.
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER, title, orgx * 0.6f, (.5f * (maxGrid - minGrid) * gain) + hOfs, 90);
            cb.endText();
            cb.setLineWidth(.3f);

            // print gram data
            if (pecLenForGraphArray != null)
            {
                // When explicit x positions are given, a vertical line is drawn at each one,
                // scaled by maxX across the plot width.
                cb.setRGBColorStroke(0xff, 0x80, 0x80);
                for (int n = 0; n < pecLenForGraphArray.size(); n++)
                {
                    float xofs = ((dstx - orgx) * ((java.lang.Float) pecLenForGraphArray.get(n)).floatValue()) / (float) maxX;

                    cb.moveTo(xofs + orgx, ((maxGrid - minGrid) * gain) * 0 + hOfs);
                    cb.lineTo(xofs + orgx, ((maxGrid - minGrid) * gain) * 1 + hOfs);
                    cb.stroke();
                }
            }
            else
            {
                // Otherwise grey lines run every subGridStep from 0 up to, but not including,
                // maxX; for example, a step of 20 over 600 seconds gives lines at 0, 20 … 580.
                cb.setRGBColorStroke(0xc0, 0xc0, 0xc0);
                for (float n = 0; n < maxX; n += subGridStep)
                {
                    float xofs = ((dstx - orgx) * n) / (float) maxX;

                    cb.moveTo(xofs + orgx, ((maxGrid - minGrid) * gain) * 0 + hOfs);
                    cb.lineTo(xofs + orgx, ((maxGrid - minGrid) * gain) * 1 + hOfs);
                    cb.stroke();
                }
            }

            // The black frame is drawn last so it sits over the grid line ends.
            cb.setRGBColorStroke(0, 0, 0);
            cb.moveTo(orgx, ((maxGrid - minGrid) * gain) * 0 + hOfs);
            cb.lineTo(orgx, ((maxGrid - minGrid) * gain) * 1 + hOfs);
            cb.lineTo(dstx, ((maxGrid - minGrid) * gain) * 1 + hOfs);
            cb.lineTo(dstx, ((maxGrid - minGrid) * gain) * 0 + hOfs);
            cb.lineTo(orgx, ((maxGrid - minGrid) * gain) * 0 + hOfs);
            cb.stroke();

            return hOfs;
        }

        /// <summary>
        /// Picks the stroke colour for the run at index n in csvArray; any index from 4 on falls
        /// back to grey.
        /// </summary>
        private void setColorCb(PdfContentByte cb, int n)
        {
            switch (n)
            {
                case 0: cb.setRGBColorStroke(COLOR_1_R, COLOR_1_G, COLOR_1_B); break;
                case 1: cb.setRGBColorStroke(COLOR_2_R, COLOR_2_G, COLOR_2_B); break;
                case 2: cb.setRGBColorStroke(COLOR_3_R, COLOR_3_G, COLOR_3_B); break;
                case 3: cb.setRGBColorStroke(COLOR_4_R, COLOR_4_G, COLOR_4_B); break;
                default: cb.setRGBColorStroke(0xc0, 0xc0, 0xc0); break;
            }
        }

        /// <summary>
        /// Loads the owner CSV and the optional koushi CSV, then draws one time-based graph per
        /// legend column into the PDF. File names lose their last four characters for the heading,
        /// so each path needs at least four characters; "run1.csv" is shown as "run1".
        /// </summary>
        public virtual void createPdf(string owner, string koushi, string legends)
        {
            CsvHolder ownerCh = new CsvHolder();
            ownerCh.loadCsv(owner);

            ArrayList csvArray = new ArrayList();
            csvArray.add(ownerCh);

            CsvHolder koushiCh = null;
            if (koushi != null)
            {
                koushiCh = new CsvHolder();
                koushiCh.loadCsv(koushi);
                csvArray.add(koushiCh);
            }

            // divide by comma
            string[] lg = java.lang.String.instancehelper_split(legends, ",");

            // store range of row values
            HashMap minmaxMap = new HashMap();

            // Columns that yield no values in any holder get no map entry, and the drawing loop
            // skips them.
            for (int n = 0; n < lg.Length; n++)
            {
                ArrayList minmax = getMinMax(lg[n], csvArray);

                if (minmax == null)
                {
                    continue;
                }

                d(lg[n] + " min,max " + minmax);
                minmaxMap.put(lg[n], minmax);
            }

            // The x range comes from "time[sec]" across both runs; only its maximum is used later,
            // so x = 0 always sits at the left edge.
            ArrayList timeMinmax = getMinMax("time[sec]", csvArray);

            d("time[sec] min,max " + timeMinmax);
            minmaxMap.put("time[sec]", timeMinmax);

            Document doc = getPdfWriter("checkout");
            PdfContentByte cb = _writer.getDirectContent();

            // The first plot's top starts 80 points below the page top, leaving room for the
            // heading chunks.
            float hOfs = doc.getPageSize().getHeight() - 80;

            Font fg1 = getFont(10, FONT_GOSICK, 0, 0, 0);

            Chunk chs1r = new Chunk("   ", fg1);

            Chunk chs1 = new Chunk(owner.Substring(0, owner.Length - 4), fg1);
            chs1.setUnderline(new Color(COLOR_1_R, COLOR_1_G, COLOR_1_B), 1.5f, 0f, -3, 0f, PdfContentByte.LINE_CAP_BUTT);
            doc.add(chs1);
            doc.add(chs1r);

            if (koushi != null)
            {
                Chunk chs2 = new Chunk(koushi.Substring(0, koushi.Length - 4), fg1);
                chs2.setUnderline(new Color(COLOR_2_R, COLOR_2_G, COLOR_2_B), 1.5f, 0f, -3, 0f, PdfContentByte.LINE_CAP_BUTT);
                doc.add(chs2);
            }

            ArrayList xminmaxPair = (ArrayList) minmaxMap.get("time[sec]");

            for (int n = 0; n < lg.Length; n++)
            {
                string bindVariableName = lg[n];

                ArrayList minmaxPair = (ArrayList) minmaxMap.get(bindVariableName);
                if (minmaxPair == null)
                {
                    continue;
                }

                float min = ((java.lang.Double) minmaxPair.get(0)).floatValue();
                float max = ((java.lang.Double) minmaxPair.get(1)).floatValue();

                // For min 12.3 and max 87.6, the range is 75.3; 75.3 / 5 = 15.06 becomes a step of
                // 20. That gives maxGrid = 4 * 20 + 20 = 100, minGrid = 0 * 20 - 20 = -20 and gain
                // = 140 / 120 ≈ 1.17. The int cast truncates toward zero, and the extra step on
                // each side still keeps every value inside the grid when values are negative.
                float step = (float) getGridYGap(((java.lang.Double) minmaxPair.get(1)).doubleValue() - ((java.lang.Double) minmaxPair.get(0)).doubleValue(), gridNum);

                float maxGrid = (((int) (max / step)) * step) + step;
                float minGrid = (((int) (min / step)) * step) - step;

                float gain = graphHeight / (maxGrid - minGrid);

                float orgx = graphLeftmargine;

                d(maxGrid + "," + minGrid);

                // t is the plot's right edge; a time tp maps to orgx + (t - orgx) * tp / xmax.
                // With a 722-point width and xmax 600, tp = 300 lands at 80 + 361 = 441.
                float xmax = ((java.lang.Double) xminmaxPair.get(1)).floatValue();
                float t = doc.getPageSize().getWidth() - graphRightmargine;

                hOfs = drawGraphGrid(
                    doc,
                    hOfs,
                    cb,
                    null,
                    step,
                    maxGrid,
                    minGrid,
                    gain,
                    orgx,
                    t,
                    bindVariableName,
                    xmax,
                    20);

                cb.setLineWidth(.4f);

                for (int e = 0; e < csvArray.size(); e++)
                {
                    CsvHolder ch = (CsvHolder) csvArray.get(e);

                    ch.setIndex(0);

                    // The first row is read without advancing, so it supplies the moveTo point and
                    // is then drawn again by the first lineTo inside the loop.
                    float v = (float) ch.get(bindVariableName);
                    float tp = (float) ch.get("time[sec]");

                    setColorCb(cb, e);

                    float tx = xmax;
                    float tt = (((t - orgx) * tp) / tx);

                    cb.moveTo(tt + orgx, (((v - minGrid) * gain) + (float) hOfs));

                    while (ch.hasNext())
                    {
                        v = (float) ch.get(bindVariableName);
                        tp = (float) ch.get("time[sec]");

                        tt = (((t - orgx) * tp) / tx);

                        cb.lineTo(tt + orgx, (((v - minGrid) * gain) + (float) hOfs));

                        ch.fetch();
                    }

                    cb.stroke();
                }

                // A gap is inserted only between plots, not after the last one.
                if (n < lg.Length - 1)
                {
                    hOfs -= graph2graphGap;
                }
            }

            // Closing finishes the PDF in _baos; only then are its bytes complete enough to write
            // out.
            doc.close();

            // The output name appends ".pdf" to the full input path, so "run1.csv" becomes
            // "run1.csv.pdf".
            java.io.FileOutputStream fp = new java.io.FileOutputStream(owner + ".pdf");
            try
            {
                fp.write(_baos.toByteArray());
            }
            finally
            {
                fp.close();
            }
        }

        /// <summary>
        /// Same layout as createPdf, but x is each run's travelled distance normalised to 0..1, so
        /// runs of different duration line up by position. With two runs, an extra "Runtime[sec]"
        /// graph shows how far the first run is ahead of or behind the second at each point.
        /// </summary>
        public virtual void createPdfXLen(string owner, string koushi, string legends)
        {
            string velocity = "[km/h]";

            CsvHolder ownerCh = new CsvHolder();
            ownerCh.loadCsv(owner);

            ArrayList csvArray = new ArrayList();
            csvArray.add(ownerCh);

            CsvHolder koushiCh = null;
            if (koushi != null)
            {
                koushiCh = new CsvHolder();
                koushiCh.loadCsv(koushi);
                csvArray.add(koushiCh);
            }

            // divide by comma
            string[] lg = java.lang.String.instancehelper_split(legends, ",");

            // store range of row values
            HashMap minmaxMap = new HashMap();

            for (int n = 0; n < lg.Length; n++)
            {
                ArrayList minmax = getMinMax(lg[n], csvArray);

                if (minmax == null)
                {
                    continue;
                }

                d(lg[n] + " min,max " + minmax);
                minmaxMap.put(lg[n], minmax);
            }

            ArrayList timeMinmax = getMinMax("time[sec]", csvArray);

            d("time[sec] min,max " + timeMinmax);
            minmaxMap.put("time[sec]", timeMinmax);

            // dist holds one list per holder, in csvArray order, with one cumulative distance per
            // row, so dist[e][i] matches row i of holder e.
            ArrayList dist = new ArrayList();

            for (int n = 0; n < csvArray.size(); n++)
            {
                ArrayList u = new ArrayList();
                dist.add(u);

                CsvHolder ch = (CsvHolder) csvArray.get(n);

                ch.setIndex(0);

                double l = 0;
                // The -1 marker makes the first row's interval zero, so distance starts at 0.
                double t = -1;

                while (ch.hasNext())
                {
                    double v = (double) ch.get(velocity);
                    double p = (double) ch.get("time[sec]");

                    if (t == -1)
                    {
                        t = p;
                    }

                    // km/h divided by 3.6 gives m/s, which is multiplied by the seconds since the
                    // previous row, using the current row's speed. Rows at 0 s/36 km/h, 2 s/36
                    // km/h and 4 s/72 km/h give 0, 20 and 60 m.
                    l += ((v / 3.6) * (p - t));
                    t = p;

                    u.add(java.lang.Double.valueOf(l));

                    ch.fetch();
                }

                // Dividing by the total maps the example to 0, 0.333 and 1; a run with no distance
                // keeps its raw zeros.
                if (l > 0)
                {
                    for (int o = 0; o < u.size(); o++)
                    {
                        u.set(o, java.lang.Double.valueOf(((java.lang.Double) u.get(o)).doubleValue() / l));
                    }
                }

                d("length: " + l);
            }

            Document doc = getPdfWriter("checkout");
            PdfContentByte cb = _writer.getDirectContent();

            float hOfs = doc.getPageSize().getHeight() - 80;

            Font fg1 = getFont(10, FONT_GOSICK, 0, 0, 0);

            Chunk chs1r = new Chunk("   ", fg1);

            Chunk chs1 = new Chunk(owner.Substring(0, owner.Length - 4), fg1);
            chs1.setUnderline(new Color(COLOR_1_R, COLOR_1_G, COLOR_1_B), 1.5f, 0f, -3, 0f, PdfContentByte.LINE_CAP_BUTT);
            doc.add(chs1);
            doc.add(chs1r);

            if (koushi != null)
            {
                Chunk chs2 = new Chunk(koushi.Substring(0, koushi.Length - 4), fg1);
                chs2.setUnderline(new Color(COLOR_2_R, COLOR_2_G, COLOR_2_B), 1.5f, 0f, -3, 0f, PdfContentByte.LINE_CAP_BUTT);
                doc.add(chs2);
            }

            ArrayList xminmaxPair = (ArrayList) minmaxMap.get("time[sec]");
            // Overwrites the stored time range with 0..1, so xmax becomes 1 and the sub-grid step
            // of .1 marks tenths of the distance.
            xminmaxPair.set(0, java.lang.Double.valueOf((double) 0));
            xminmaxPair.set(1, java.lang.Double.valueOf((double) 1));

            for (int n = 0; n < lg.Length; n++)
            {
                string bindVariableName = lg[n];

                ArrayList minmaxPair = (ArrayList) minmaxMap.get(bindVariableName);
                if (minmaxPair == null)
                {
                    continue;
                }

                float min = ((java.lang.Double) minmaxPair.get(0)).floatValue();
                float max = ((java.lang.Double) minmaxPair.get(1)).floatValue();

                float step = (float) getGridYGap(((java.lang.Double) minmaxPair.get(1)).doubleValue() - ((java.lang.Double) minmaxPair.get(0)).doubleValue(), gridNum);

                float maxGrid = (((int) (max / step)) * step) + step;
                float minGrid = (((int) (min / step)) * step) - step;

                float gain = graphHeight / (maxGrid - minGrid);

                float orgx = graphLeftmargine;

                d(maxGrid + "," + minGrid);

                float xmax = ((java.lang.Double) xminmaxPair.get(1)).floatValue();
                float t = doc.getPageSize().getWidth() - graphRightmargine;

                hOfs = drawGraphGrid(
                    doc,
                    hOfs,
                    cb,
                    null,
                    step,
                    maxGrid,
                    minGrid,
                    gain,
                    orgx,
                    t,
                    bindVariableName,
                    xmax,
                    .1f);

                cb.setLineWidth(.4f);

                for (int e = 0; e < csvArray.size(); e++)
                {
                    CsvHolder ch = (CsvHolder) csvArray.get(e);
                    ArrayList distRow = (ArrayList) dist.get(e);

                    ch.setIndex(0);

                    float v = (float) ch.get(bindVariableName);
                    // The first point is placed at distance 0; inside the loop, distRow[u]
                    // supplies the x value for row u.
                    float tp = (float) 0;

                    setColorCb(cb, e);

                    float tx = xmax;
                    float tt = (((t - orgx) * tp) / tx);

                    cb.moveTo(tt + orgx, (((v - minGrid) * gain) + (float) hOfs));

                    int u = 0;

                    while (ch.hasNext())
                    {
                        v = (float) ch.get(bindVariableName);
                        tp = ((java.lang.Double) distRow.get(u)).floatValue();

                        tt = (((t - orgx) * tp) / tx);

                        cb.lineTo(tt + orgx, (((v - minGrid) * gain) + (float) hOfs));

                        ch.fetch();

                        u++;
                    }

                    cb.stroke();
                }

                if (n < lg.Length - 1)
                {
                    hOfs -= graph2graphGap;
                }
            }

            // The runtime comparison needs both runs, and it measures the first run against the
            // second.
            if (dist.size() > 1)
            {
                ArrayList currDist = (ArrayList) dist.get(0);
                ArrayList compDist = (ArrayList) dist.get(1);
                CsvHolder currData = (CsvHolder) csvArray.get(0);
                CsvHolder compData = (CsvHolder) csvArray.get(1);

                currData.setIndex(0);
                compData.setIndex(0);

                // compIdx only moves forward, which relies on distances never decreasing as rows
                // advance.
                int compIdx = 0;
                double compDistValue = ((java.lang.Double) compDist.get(compIdx)).doubleValue();

                ArrayList retVal = new ArrayList();

                try
                {
                    for (int n = 0; n < currDist.size(); n++)
                    {
                        double currDistValue = ((java.lang.Double) currDist.get(n)).doubleValue();

                        currData.setIndex(n);
                        double currTime = (double) currData.get("time[sec]");

                        double nextCompDistValue = ((java.lang.Double) compDist.get(compIdx)).doubleValue();

                        // Advances to the first comparison row whose distance is not less than the
                        // current one; compDistValue trails as the distance of the row before it.
                        while (nextCompDistValue < currDistValue)
                        {
                            compIdx++;
                            compDistValue = nextCompDistValue;
                            nextCompDistValue = ((java.lang.Double) compDist.get(compIdx)).doubleValue();
                        }

                        // Before any advance, compIdx is 0, the previous time is 0 and both
                        // distances are equal, so the slope stays 0 and the interpolated time is
                        // 0.
                        double compPrevTime = 0;

                        if (compIdx > 0)
                        {
                            compData.setIndex(compIdx - 1);
                            compPrevTime = (double) compData.get("time[sec]");
                        }

                        compData.setIndex(compIdx);

                        double compCurrentTime = (double) compData.get("time[sec]");

                        double targetDeltaTime = 0;
                        double targetPrevTime = compPrevTime;

                        // Seconds per unit of normalised distance between the two bracketing
                        // comparison rows; equal distances leave it at 0 instead of dividing by
                        // zero.
                        if (compDistValue != nextCompDistValue)
                        {
                            targetDeltaTime = (compCurrentTime - compPrevTime) / (nextCompDistValue - compDistValue);
                        }

                        // Comparison rows at 0.4/40 s and 0.6/50 s give a slope of 50. A current
                        // row at 0.5 then interpolates to 50 * 0.1 + 40 = 45 s; at 48 s the delta
                        // is +3, meaning the first run reached that point 3 s later.
                        double interpolateTime = (targetDeltaTime * (currDistValue - compDistValue)) + targetPrevTime;

                        double deltaTime = currTime - interpolateTime;

                        d("" + currDistValue + "\t" + currTime + "\t" + nextCompDistValue + "\t" + compCurrentTime + " " + compPrevTime + "\t" + deltaTime);

                        retVal.add(java.lang.Double.valueOf(deltaTime));
                    }
                }
                catch (Exception)
                {
                }

                double delta = double.MaxValue;
                // Starting at double.Epsilon means an all-negative delta list still gives a
                // maximum just above zero, so the range always reaches zero.
                double deltaMax = double.Epsilon;

                for (int n = 0; n < retVal.size(); n++)
                {
                    double val = ((java.lang.Double) retVal.get(n)).doubleValue();

                    if (val < delta)
                    {
                        delta = val;
                    }

                    if (val > deltaMax)
                    {
                        deltaMax = val;
                    }
                }

                float deltaMin = (float) delta;
                float deltaMax2 = (float) deltaMax;

                // The range of the deltas is gridded the same way as the data columns before the
                // extra plot is drawn.
                float step = (float) getGridYGap(deltaMax - delta, gridNum);

                float max = (((int) (deltaMax2 / step)) * step) + step;
                float min = (((int) (deltaMin / step)) * step) - step;

                float gain = graphHeight / (max - min);

                float orgx = graphLeftmargine;

                d(max + "," + min);

                float xmax = ((java.lang.Double) xminmaxPair.get(1)).floatValue();
                float t = doc.getPageSize().getWidth() - graphRightmargine;

                hOfs = drawGraphGrid(
                    doc,
                    hOfs,
                    cb,
                    null,
                    step,
                    max,
                    min,
                    gain,
                    orgx,
                    t,
                    "Runtime[sec]",
                    xmax,
                    .1f);

                cb.setLineWidth(.4f);

                // Deltas are indexed like the first run's rows, so they are plotted against that
                // run's normalised distances.
                ArrayList ch = (ArrayList) dist.get(0);

                float v = ((java.lang.Double) retVal.get(0)).floatValue();
                float tp = (float) 0;

                setColorCb(cb, 0);

                float tx = xmax;
                float tt = (((t - orgx) * tp) / tx);

                cb.moveTo(tt + orgx, (((v - min) * gain) + (float) hOfs));

                for (int u = 0; u < retVal.size(); u++)
                {
                    v = ((java.lang.Double) retVal.get(u)).floatValue();
                    tp = ((java.lang.Double) ch.get(u)).floatValue();

                    tt = (((t - orgx) * tp) / tx);

                    cb.lineTo(tt + orgx, (((v - min) * gain) + (float) hOfs));
                }

                cb.stroke();
            }

            doc.close();

            java.io.FileOutputStream fp = new java.io.FileOutputStream(owner + ".pdf");
            try
            {
                fp.write(_baos.toByteArray());
            }
            finally
            {
                fp.close();
            }
        }

        /// <summary>
        /// Shorthand for a left-aligned, vertically centred table cell.
        /// </summary>
        private PdfPCell getCell(string text, Font f)
        {
            return getCell(text, f, Element.__Fields.ALIGN_LEFT, Element.__Fields.ALIGN_MIDDLE);
        }

        /// <summary>
        /// Wraps text in a Phrase with the given font inside a PdfPCell, using the given alignment
        /// constants.
        /// </summary>
        private PdfPCell getCell(string text, Font f, int hAlign, int vAlign)
        {
            PdfPCell cell = new PdfPCell();
            cell.setHorizontalAlignment(hAlign);
            cell.setVerticalAlignment(vAlign);
            cell.setPhrase(new com.lowagie.text.Phrase(text, f));

            return cell;
        }

        /// <summary>
        /// Despite its name, max receives a value range; this returns range / valY rounded to the
        /// nearest of 1, 2 or 5 times a power of ten. For 75.3 / 5 = 15.06 the mantissa 1.506 is
        /// closer to 2 (0.494) than to 1 (0.506), giving 20. For 0.3 / 5 = 0.06 the mantissa 6
        /// picks 5, giving 0.05; a zero range has mantissa 0, which picks 1 with exponent 0.
        /// </summary>
        private double getGridYGap(double max, double valY)
        {
            double[] gapAry = { 1.0f, (double) 2.0f, (double) 5.0f };

            // "%e" splits the number into mantissa and exponent text, for example "1.506000e+01",
            // which is then split on "e".
            string strmm = java.lang.String.format("%e", new object[] { java.lang.Double.valueOf(max / valY) });

            string[] spl = java.lang.String.instancehelper_split(strmm, "e");

            string gg = spl[0];
            double t1 = java.lang.Double.parseDouble(gg);

            // Rebuilds the power of ten from the exponent part, for example "1e+01" gives 10.
            double t2 = java.lang.Double.parseDouble("1e" + spl[1]);

            double mad = 1e20;
            int arad = 0;

            for (int j = 0; j < gapAry.Length; j++)
            {
                double absGap = Math.Abs(Math.Abs(t1) - gapAry[j]);
                if (absGap < mad)
                {
                    mad = absGap;
                    arad = j;
                }
            }

            if (arad > gapAry.Length - 1)
            {
                arad = gapAry.Length - 1;
            }

            // The chosen factor times the power of ten is the grid step.
            return gapAry[arad] * t2;
        }

        /// <summary>
        /// Converts millimetres to dots at the given resolution; at 72 DPI those dots are PDF
        /// points.
        /// </summary>
        private static float mm2pixel(float mm, float DPI)
        {
            return (float)((mm * DPI) / 25.4f);
        }

        /// <summary>
        /// Splits a header line whose fields are all wrapped in double quotes. The outer quotes are
        /// cut off first, then the text is split on the quote-comma-quote separator, so
        /// "\"a\",\"b\"" gives [a, b]. The line needs at least two characters, or the second
        /// Substring fails.
        /// </summary>
        public virtual ArrayList getHeader(string header)
        {
            string s = header;
            s = s.Substring(1, s.Length - 1);
            s = s.Substring(0, s.Length - 1);

            string[] a = java.lang.String.instancehelper_split(s, "\",\"");

            ArrayList retVal = new ArrayList();

            for (int n = 0; n < a.Length; n++)
            {
                retVal.add(a[n]);
            }

            return retVal;
        }
    }
}
