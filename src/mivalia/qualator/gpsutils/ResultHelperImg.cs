/*
 * Builds the output for one lap-analysis result. It collects coordinate lists for the real best,
 * second-best and best-best laps, along with the real-best lists of other helpers added for
 * comparison. doPdf feeds these, the lap times and the time differences into a GraphGenerator and
 * draws object-only output. It then saves that output as a zip under basedir, in a folder named by
 * year and week of year, with a file name taken from an MD5 of the lap info. A prepare method must
 * run before appendJsCoor, and setLaptimeMgr before doPdf. On success getObjFilesPath lists the
 * saved zip.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.util;
using java.util.regex;

namespace jp.mivalia.qualator.gpsutils
{
    public class ResultHelperImg : ResultHelper
    {
        /// <summary>
        /// Points at whichever list the last prepare call created, and appendJsCoor adds to that
        /// list.
        /// </summary>
        internal ArrayList jsCoorAryWork;
        internal ArrayList jsCoorAryRealBest;
        internal ArrayList jsCoorAryReal2ndBest;
        internal ArrayList jsCoorAryBestBest;
        internal ArrayList compareResultHelperArray;
        internal string poi;
        internal LaplaceAnalyzer.LaptimeMgr laptimeMgr;
        internal bool mIsColor;
        private GraphGenerator gen;
        private string basedir;
        private ArrayList objFiles;
        internal string name;
        internal ByteArrayOutputStream _baos;
        public const bool D = false;

        [LineNumberTable(new byte[] {
            159, 179, 232, 50, 103, 103, 103, 103, 103, 107,
            199, 135, 235, 160, 76, 235, 73, 235, 159, 175
        })]
        public ResultHelperImg()
        {
            this.jsCoorAryWork = null;
            this.jsCoorAryRealBest = null;
            this.jsCoorAryReal2ndBest = null;
            this.jsCoorAryBestBest = null;
            this.compareResultHelperArray = null;
            this.poi = "";
            this.laptimeMgr = null;
            this.mIsColor = true;
            this.gen = new GraphGenerator();
            this.basedir = "";
            this.objFiles = new java.util.ArrayList();
        }

        public override void setIsColor(bool isColor)
        {
            int isColor2 = isColor ? 1 : 0;
            this.mIsColor = (isColor2 != 0);
        }

        public override void setName(string name)
        {
            this.name = name;
        }

        [LineNumberTable(new byte[] {
            32, 107, 139, 109
        })]
        public virtual void appendCompareResultHelper(ResultHelperImg resultHelper)
        {
            // The list is created on first use, so it stays null when no comparison helper was
            // added and doPdf skips it.
            if (this.compareResultHelperArray == null)
            {
                this.compareResultHelperArray = new ArrayList();
            }
            this.compareResultHelperArray.add(resultHelper);
        }

        [LineNumberTable(new byte[] { 38, 107, 108 })]
        public override void prepareRealBest()
        {
            this.jsCoorAryRealBest = new ArrayList();
            // Calling a prepare method again replaces the earlier list of that kind, dropping its
            // coordinates.
            this.jsCoorAryWork = this.jsCoorAryRealBest;
        }

        [LineNumberTable(new byte[] { 42, 107, 108 })]
        public override void prepareReal2ndBest()
        {
            this.jsCoorAryReal2ndBest = new ArrayList();
            this.jsCoorAryWork = this.jsCoorAryReal2ndBest;
        }

        [LineNumberTable(new byte[] { 47, 107, 108 })]
        public override void prepareBestBest()
        {
            this.jsCoorAryBestBest = new ArrayList();
            this.jsCoorAryWork = this.jsCoorAryBestBest;
        }

        [LineNumberTable(new byte[] { 51, 103, 109 })]
        public virtual void appendJsCoor(string jsCoor)
        {
            JsCoor jc = new JsCoor(jsCoor);

            // jsCoorAryWork starts null, so one of the prepare methods must be called first.
            this.jsCoorAryWork.add(jc);
        }

        public override void setPoi(string poi)
        {
            this.poi = poi;
        }

        public override void setLaptimeMgr(LaplaceAnalyzer.LaptimeMgr laptimeMgr)
        {
            this.laptimeMgr = laptimeMgr;
        }

        [LineNumberTable(new byte[] { 64, 103, 159, 36, 159, 10 })]
        public virtual void setBaseDir(string dir)
        {
            this.basedir = dir;
            // The pattern matches a whole string that ends with the quoted separator. On a system
            // using "/", "out" becomes "out/" and "out/" is left as is.
            string pattern = new java.lang.StringBuilder().append(".*").append(Pattern.quote(File.separator)).append("$").toString();
            object obj = this.basedir;

            if (!Pattern.matches(pattern, java.lang.CharSequence.Cast(obj)))
            {
                this.basedir = new java.lang.StringBuilder().append(String.valueOf(this.basedir)).append(File.separator).toString();
            }
        }

        public virtual ArrayList getObjFilesPath()
        {
            return this.objFiles;
        }

        [LineNumberTable(new byte[] {
            75, 139, 113, 124, 124, 124, 127, 7, 159, 7,
            139, 135, 114, 252, 61, 242, 70, 123, 108, 139,
            140, 107, 113, 145, 97, 95, 42, 37, 231, 70,
            103, 141, 95, 20, 167, 159, 16, 159, 29, 105,
            145, 141, 109, 127, 14, 230, 69
        })]
        public override void doPdf(OutputStream os)
        {
            // Cleared first so that, after a failed run, the list holds no path.
            this.objFiles.clear();
            try
            {
                this.gen.setPoi(this.poi);
                if (this.jsCoorAryRealBest != null)
                {
                    // Lists are added in a fixed order: real best, second best, best-best, then
                    // comparison helpers.
                    this.gen.appendJsCoor(this.jsCoorAryRealBest);
                }
                if (this.jsCoorAryReal2ndBest != null)
                {
                    this.gen.appendJsCoor(this.jsCoorAryReal2ndBest);
                }
                if (this.jsCoorAryBestBest != null)
                {
                    this.gen.appendJsCoor(this.jsCoorAryBestBest);
                }
                // setLaptimeMgr must be called before this; laptimeMgr starts out null.
                if (this.laptimeMgr.mLapTimeArray != null)
                {
                    this.gen.appendAryListLapTime(this.laptimeMgr.mLapTimeArray);
                }
                if (this.laptimeMgr.mBestBest != null)
                {
                    this.gen.setBestBestLaptime(this.laptimeMgr.mBestBest);
                }
                if (this.compareResultHelperArray != null)
                {
                    for (int i = 0; i < this.compareResultHelperArray.size(); i++)
                    {
                        ResultHelperImg resultHelper = (ResultHelperImg)this.compareResultHelperArray.get(i);
                        // Only the real-best list of each comparison helper is drawn.
                        if (resultHelper.jsCoorAryRealBest != null)
                        {
                            this.gen.appendJsCoor(resultHelper.jsCoorAryRealBest);
                        }
                    }
                }
                this.gen.setDiffTimeArray(this.laptimeMgr.getRealBest().mDiffArray);
                this.gen.setObjOnly(true);
                this.gen.drawGraph();

                this.laptimeMgr.toStringLaptimeInfo();
                MessageDigestAdapter d = new MessageDigestAdapter("MD5");

                this.laptimeMgr.mRealBest.getLaptimeString();

                // The lap start time in milliseconds, which picks the year and week folder.
                double tm = this.laptimeMgr.mRealBest.laptimeFromUnixTimeMillis;
                // The hash input is the start time, the lap info text and the end time, joined by
                // spaces. MD5 gives 16 bytes, so the name is 32 hex characters.
                string hash = d.digest(String.format("%f %s %f", new object[]
                    {
                        java.lang.Double.valueOf(this.laptimeMgr.mRealBest.laptimeFromUnixTimeMillis),
                        this.laptimeMgr.toStringLaptimeInfo(),
                        java.lang.Double.valueOf(this.laptimeMgr.mRealBest.laptimeToUnixTimeMillis)
                    }));

                Calendar calendar = Calendar.getInstance();
                // d2l turns the double time into whole milliseconds for the calendar.
                calendar.setTimeInMillis(ByteCodeHelper.d2l(tm));

                // Week 5 gives the four-digit year followed by "05" and a separator.
                string dirSuffix = String.format("%04d%02d%s", new object[]
                    {
                        java.lang.Integer.valueOf(calendar.get(Calendar.YEAR)),
                        java.lang.Integer.valueOf(calendar.get(Calendar.WEEK_OF_YEAR)),
                        File.separator
                    });
                // The path is basedir, then year and week with a separator, then hash plus ".zip",
                // for example "out/" + yyyyww + "/" + hash + ".zip".
                string zipPath = new java.lang.StringBuilder().append(String.valueOf(this.basedir)).append(dirSuffix).append(hash).append(".zip").toString();
                // Prints the generator result, a comma, and the path relative to basedir without
                // the ".zip" extension.
                java.lang.System.@out.println(String.valueOf(this.gen.getResult()) + "," + dirSuffix + hash);

                java.io.File zip = new java.io.File(zipPath);
                // Creates the year-week folder when it is missing, so saveTo has a directory to
                // write into.
                if (!zip.getParentFile().exists())
                {
                    zip.getParentFile().mkdirs();
                }
                this.gen.saveTo(zipPath);
                // The path is recorded only after saveTo returns, so getObjFilesPath lists only a
                // saved zip.
                this.objFiles.add(zipPath);
            }
            catch (System.Exception ex)
            {
                // Exceptions that map to java.lang.Exception are swallowed and leave objFiles
                // empty. Any other exception is rethrown.
                if (ByteCodeHelper.MapException<java.lang.Exception>(ex, ByteCodeHelper.MapFlags.Unused) == null)
                {
                    throw;
                }
            }
        }
    }
}
