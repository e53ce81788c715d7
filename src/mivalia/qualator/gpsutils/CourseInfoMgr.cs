/*
 * Loads course and POI tables from the "json.txt" entry of a zip archive ("poi.dat" by default)
 * into one cached instance, and reads per-key ".dvp" text entries from the same archive.
 * getInstance decodes the JSON with JSONIC into the public maps and then records the archive path
 * that getDvpString reopens. updatePoiIfNeeds starts a PoiWorker thread, which calls
 * _updatePoiIfNeeds. That method posts a position and, on result "1", zips a log file with a
 * coordinate line and uploads the zip. Failures either go to err or are printed as stack traces.
 */
using java.lang;
using java.io;
using net.arnx.jsonic;
using jp.mivalia.qualator.gpsutils;

namespace jp.mivalia.qualator.gpsutils {
    public class CourseInfoMgr : java.lang.Object {
        /// <summary>
        /// Set only by getInstance. It stays null when loading throws before the decode, so a later
        /// call tries to load again.
        /// </summary>
        private static CourseInfoMgr instance = null;
        /// <summary>
        /// Copy buffer used by _updatePoiIfNeeds to stream the log file into the zip, 1024 bytes at
        /// a time.
        /// </summary>
        internal static byte[] buf = new byte[1024];
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]
	{
		30, 123, 134, 113,
		103, 160, 104, 108,
		239, 70, 104, 105,
		160, 105, 108, 255,
		3, 60, 226, 70,
		103, 103, 102, 191,
		5, 103, 135
	})]
        public virtual string getDvpString(string pec)
        {
            // The entry name is the key plus ".dvp", so pec "A1" looks for "A1.dvp".
            string dvpFilename = new java.lang.StringBuilder().append(pec).append(".dvp").toString();
            java.lang.StringBuffer sb = new java.lang.StringBuffer();
            java.io.FileInputStream fis = null;
            try {
                fis = new java.io.FileInputStream(this.poiDatPath);
                java.util.zip.ZipInputStream zis = new java.util.zip.ZipInputStream(fis);
                java.util.zip.ZipEntry ent;
                // Scans the entries until one has exactly that name, which leaves the stream at
                // the start of that entry's data. If no entry matches, the loop ends after the
                // last entry and nothing is read, so the result is "".
                while ((ent = zis.getNextEntry()) != null) {
                    if (java.lang.String.instancehelper_compareTo(ent.getName(),dvpFilename) == 0) {
                        break;
                    }
                }
                java.io.InputStreamReader isr = new java.io.InputStreamReader(zis);
                java.io.BufferedReader br2 = new java.io.BufferedReader(isr);
                string s;
                // Each line is appended with a trailing "*" in place of its line break. Lines "a"
                // and "b" give "a*b*".
                for (; ; ) {
                    s = br2.readLine();
                    if (s == null) {
                        break;
                    }

                    sb.append(new java.lang.StringBuilder().append(s).append("*").toString());
                }
                br2.close();
                isr.close();
                zis.close();
                fis.close();
            } catch (java.io.IOException ex) {
                java.lang.Throwable.instancehelper_printStackTrace(ex);
            }
            return sb.toString();
        }
        [IKVM.Attributes.LineNumberTableAttribute(122)]
        public static CourseInfoMgr getInstance()
        {
            // The default path is relative to the process working directory.
            return CourseInfoMgr.getInstance("poi.dat");
        }
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]
	{
		0, 208, 103, 103,
		160, 103, 107, 242,
		69, 117, 107, 102,
		127, 3, 103, 135
	})]
        public static CourseInfoMgr getInstance(string poiDatFilePath)
        {
            // Once an instance exists it is returned for any path, so the first successful load
            // decides which archive is used.
            if (CourseInfoMgr.instance != null) {
                return CourseInfoMgr.instance;
            }

            try {
                java.io.FileInputStream fis = new java.io.FileInputStream(poiDatFilePath);
                java.util.zip.ZipInputStream zis = new java.util.zip.ZipInputStream(fis);
                java.util.zip.ZipEntry ent;
                while ((ent = zis.getNextEntry()) != null) {
                    // Positions the stream at the JSON entry before decoding.
                    if (java.lang.String.instancehelper_compareTo(ent.getName(),"json.txt") == 0) {
                        break;
                    }
                }
                // JSONIC decodes from the stream's current entry into a new CourseInfoMgr, filling
                // the public fields by name.
                CourseInfoMgr.instance = (CourseInfoMgr)JSON.decode(zis, ikvm.@internal.ClassLiteral<CourseInfoMgr>.Value);
                // The archive path is set after decoding so that getDvpString can reopen the same
                // archive.
                CourseInfoMgr.instance.poiDatPath = poiDatFilePath;
                zis.close();
                fis.close();
            } catch (java.io.IOException ex) {
                java.lang.Throwable.instancehelper_printStackTrace(ex);
            }
            // Returns null if an IOException happened before the instance was assigned.
            return CourseInfoMgr.instance;
        }
        [IKVM.Attributes.LineNumberTableAttribute(126)]
        public virtual string toJson()
        {
            // The second argument asks JSONIC for indented output.
            return JSON.encode(this, true);
        }
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]
	{
		90, 116, 102
	})]
        public virtual void updatePoiIfNeeds(double lonxdeg, double latydeg, double lonxdeg2, double latydeg2, string filePath, string workDir)
        {
            // The work runs on a new thread and this call returns at once. The outcome is visible
            // only through err and console output.
            CourseInfoMgr.PoiWorker poiWorker = new CourseInfoMgr.PoiWorker(this, lonxdeg, latydeg, lonxdeg2, latydeg2, filePath, workDir);
            poiWorker.start();
        }
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]
	{
		25, 232, 36, 235,
		160, 81, 107, 107,
		107, 235, 160, 70,
		235, 159, 132
	})]
        private CourseInfoMgr()
        {
            // These empty maps and strings are the values left when the JSON does not supply a
            // field.
            this.poiDatPath = "";
            this.coursePoiMap = new java.util.HashMap();
            this.courseIndexMap = new java.util.HashMap();
            this.pecPoiMap = new java.util.HashMap();
            this.cfgPoiMap = new java.util.HashMap();
            this.err = "";
        }
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]
	{
		95, 102, 102, 125,
		125, 108, 108, 103,
		107, 113, 127, 1,
		129, 177, 127, 7,
		146, 173, 105, 96,
		127, 9, 108, 101,
		140, 105, 147, 110,
		109, 239, 61, 226,
		69, 167, 108, 105,
		103, 127, 51, 127,
		2, 127, 26, 103,
		127, 43, 98, 223,
		38, 183, 103
	})]
        private void _updatePoiIfNeeds(double lonxdeg, double latydeg, double lonxdeg2, double latydeg2, string filePath, string workDir)
        {
            Dp3HttpClient dhc = new Dp3HttpClient();
            java.util.HashMap map = new java.util.HashMap();
            // Only the first coordinate pair is sent with the query, as decimal strings built by
            // StringBuilder.
            map.put("lon", new java.lang.StringBuilder().append(lonxdeg).toString());
            map.put("lat", new java.lang.StringBuilder().append(latydeg).toString());
            dhc.post("http://poi-server.example/poi/index.cgi", map);
            string res = dhc.getResponseByKey("result");
            // A missing result ends the update without recording anything in err.
            if (res == null) {
                return;
            }

            java.lang.System.@out.println(res);
            // A client error replaces err with a "client err:" message and stops before any file
            // is written.
            if (dhc.err.Length > 0) {
                this.err = new java.lang.StringBuilder().append("client err:").append(dhc.err).toString();
                return;
            }

            // Only the exact result "1" goes on to build and upload the archive.
            if (java.lang.String.instancehelper_compareTo(res,"1") != 0) {
                return;
            }

            // workDir is joined with no separator, so "work/" gives "work/.lapwork". Any file
            // already at that path is removed first.
            java.io.File uploadFile = new java.io.File(new java.lang.StringBuilder().append(workDir).append(".lapwork").toString());
            if (uploadFile.exists()) {
                uploadFile.delete();
            }

            try {
                java.util.zip.ZipOutputStream fz = new java.util.zip.ZipOutputStream(new java.io.FileOutputStream(uploadFile));
                java.io.File f = new java.io.File(filePath);
                java.util.zip.ZipEntry ent;
                // The log entry name depends only on whether the file name contains ".dp3x".
                if (f.getName().Contains(".dp3x")) {
                    ent = new java.util.zip.ZipEntry("log.dp3x");
                } else {
                    ent = new java.util.zip.ZipEntry("log.mivalia");
                }
                fz.putNextEntry(ent);
                java.io.BufferedInputStream bis = new java.io.BufferedInputStream(new java.io.FileInputStream(f));
                int length;
                // Copies the log file in chunks until read returns -1 at end of file.
                while ((length = bis.read(CourseInfoMgr.buf)) >= 0) {
                    fz.write(CourseInfoMgr.buf, 0, length);
                }
                bis.close();
                ent = new java.util.zip.ZipEntry("pec.dvp");
                fz.putNextEntry(ent);
                java.lang.StringBuilder sb = new java.lang.StringBuilder();
                // The second entry is one line, "0,lon1,lat1,lon2,lat2", for example
                // "0,139.7,35.6,139.8,35.7". It is encoded with the platform default charset.
                sb.append(new java.lang.StringBuilder().append("0,").append(lonxdeg).append(",").append(latydeg).append(",").append(lonxdeg2).append(",").append(latydeg2).toString());
                fz.write(java.lang.String.instancehelper_getBytes(sb.toString()), 0, java.lang.String.instancehelper_getBytes(sb.toString()).Length);
                fz.close();
            } catch (java.io.FileNotFoundException ex) {
                this.err += ex.getMessage() + "\n" + ex.toString();
            } catch (java.io.IOException ex) {
                this.err += ex.getMessage() + "\n" + ex.toString();
            }
            // The zip goes to the https form of the same URL with the same lon/lat map, and the
            // temporary file is deleted once uploadFile returns.
            dhc.uploadFile(uploadFile.getAbsolutePath(), "zip", "https://poi-server.example/poi/index.cgi", map);
            uploadFile.delete();
        }
        [IKVM.Attributes.InnerClassAttribute(null, IKVM.Attributes.Modifiers.Public)]
        [IKVM.Attributes.SourceFileAttribute("CourseInfoMgr.java")]
        public class PoiWorker : java.lang.Thread {
            /// <summary>
            /// Holds copies of the arguments passed to updatePoiIfNeeds for use on the worker
            /// thread.
            /// </summary>
            internal double lonxdeg = 0;
            internal double latydeg = 0;
            internal double lonxdeg2 = 0;
            internal double latydeg2 = 0;
            internal string filePath = "";
            internal string workDir = "";
            /// <summary>
            /// The manager whose _updatePoiIfNeeds the thread calls.
            /// </summary>
            internal CourseInfoMgr outer;
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160, 151, 102
		})]
            public override void start()
            {
                base.start();
            }
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160, 156, 127, 16,
			111
		})]
            public override void run()
            {
                // Runs the whole update on this thread and prints "done" whether or not it
                // succeeded.
                this.outer._updatePoiIfNeeds(this.lonxdeg, this.latydeg, this.lonxdeg2, this.latydeg2, this.filePath, this.workDir);
                java.lang.System.@out.println("done");
            }
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160, 141, 39, 232,
			58, 108, 108, 108,
			108, 107, 171, 105,
			105, 106, 106, 104,
			104
		})]
            public PoiWorker(CourseInfoMgr cim, double lonxdeg, double latydeg, double lonxdeg2, double latydeg2, string filePath, string workDir)
            {
                this.outer = cim;
                // These defaults are overwritten a few lines below by the constructor arguments.
                this.lonxdeg = 0;
                this.latydeg = 0;
                this.lonxdeg2 = 0;
                this.latydeg2 = 0;
                this.filePath = "";
                this.workDir = "";
                this.lonxdeg = lonxdeg;
                this.latydeg = latydeg;
                this.lonxdeg2 = lonxdeg2;
                this.latydeg2 = latydeg2;
                this.filePath = filePath;
                this.workDir = workDir;
            }
        }
        [IKVM.Attributes.InnerClassAttribute(null, IKVM.Attributes.Modifiers.Public)]
        [IKVM.Attributes.SourceFileAttribute("CourseInfoMgr.java")]
        public class CfgPoi : java.lang.Object {
            internal CourseInfoMgr outer;
            [IKVM.Attributes.SignatureAttribute("Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/CourseInfoMgr$CfgPoiInfo;>;")]
            public java.util.ArrayList ary;
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160, 117, 111
		})]
            public CfgPoi(CourseInfoMgr cim)
            {
                this.outer = cim;
                this.ary = new java.util.ArrayList();
            }
        }
        [IKVM.Attributes.SourceFileAttribute("CourseInfoMgr.java")]
        [IKVM.Attributes.InnerClassAttribute(null, IKVM.Attributes.Modifiers.Public)]
        public class CfgPoiInfo : java.lang.Object {
            internal CourseInfoMgr outer;
            public double amp;
            public double width;
            public double height;
            public double ofsx;
            public double ofsy;
            public double rotate;
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160, 120, 111, 108,
			112, 112, 108, 108
		})]
            public CfgPoiInfo(CourseInfoMgr cim)
            {
                this.outer = cim;
                // Defaults are scale 1, a 940 by 650 area, no offset and no rotation. Values in
                // the decoded JSON replace them.
                this.amp = 1;
                this.width = 940;
                this.height = 650;
                this.ofsx = 0;
                this.ofsy = 0;
                this.rotate = 0;
            }
        }
        [IKVM.Attributes.InnerClassAttribute(null, IKVM.Attributes.Modifiers.Public)]
        [IKVM.Attributes.SourceFileAttribute("CourseInfoMgr.java")]
        public class CourseIndex : java.lang.Object {
            internal CourseInfoMgr outer;
            [IKVM.Attributes.SignatureAttribute("Ljava/util/ArrayList<Ljava/lang/Integer;>;")]
            public java.util.ArrayList ary;
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160, 103, 111
		})]
            public CourseIndex(CourseInfoMgr cim)
            {
                this.outer = cim;
                this.ary = new java.util.ArrayList();
            }
        }
        [IKVM.Attributes.SourceFileAttribute("CourseInfoMgr.java")]
        [IKVM.Attributes.InnerClassAttribute(null, IKVM.Attributes.Modifiers.Public)]
        public class CoursePOI : java.lang.Object {
            internal CourseInfoMgr outer;
            /// <summary>
            /// Two longitude/latitude pairs, in degrees.
            /// </summary>
            public double lonXDeg1;
            public double latYDeg1;
            public double lonXDeg2;
            public double latYDeg2;
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160, 96, 111, 108,
			108, 108
		})]
            public CoursePOI(CourseInfoMgr cim)
            {
                this.outer = cim;
                this.lonXDeg1 = 0;
                this.latYDeg1 = 0;
                this.lonXDeg2 = 0;
                this.latYDeg2 = 0;
            }
        }
        [IKVM.Attributes.InnerClassAttribute(null, IKVM.Attributes.Modifiers.Public)]
        [IKVM.Attributes.SourceFileAttribute("CourseInfoMgr.java")]
        public class PecPoi : java.lang.Object {
            internal CourseInfoMgr outer;
            [IKVM.Attributes.SignatureAttribute("Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/CourseInfoMgr$PecPoiLine;>;")]
            public java.util.ArrayList ary;
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160, 107, 111
		})]
            public PecPoi(CourseInfoMgr cim)
            {
                this.outer = cim;
                this.ary = new java.util.ArrayList();
            }
        }
        [IKVM.Attributes.SourceFileAttribute("CourseInfoMgr.java")]
        [IKVM.Attributes.InnerClassAttribute(null, IKVM.Attributes.Modifiers.Public)]
        public class PecPoiLine : java.lang.Object {
            internal CourseInfoMgr outer;
            /// <summary>
            /// The end points of one segment, (x1, y1) to (x2, y2).
            /// </summary>
            public double x1;
            public double y1;
            public double x2;
            public double y2;
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160, 110, 111, 108,
			108, 108
		})]
            public PecPoiLine(CourseInfoMgr cim)
            {
                this.outer = cim;
                this.x1 = 0;
                this.y1 = 0;
                this.x2 = 0;
                this.y2 = 0;
            }
        }
        /// <summary>
        /// Not filled from the JSON. getInstance sets it after decoding, and getDvpString reads it.
        /// </summary>
        private string poiDatPath;
        [IKVM.Attributes.SignatureAttribute("Ljava/util/HashMap<Ljava/lang/String;Ljp/mivalia/qualator/gpsutils/CourseInfoMgr$CoursePOI;>;")]
        public java.util.HashMap coursePoiMap;
        [IKVM.Attributes.SignatureAttribute("Ljava/util/HashMap<Ljava/lang/String;Ljp/mivalia/qualator/gpsutils/CourseInfoMgr$CourseIndex;>;")]
        public java.util.HashMap courseIndexMap;
        [IKVM.Attributes.SignatureAttribute("Ljava/util/HashMap<Ljava/lang/String;Ljp/mivalia/qualator/gpsutils/CourseInfoMgr$PecPoi;>;")]
        public java.util.HashMap pecPoiMap;
        [IKVM.Attributes.SignatureAttribute("Ljava/util/HashMap<Ljava/lang/String;Ljp/mivalia/qualator/gpsutils/CourseInfoMgr$CfgPoi;>;")]
        public java.util.HashMap cfgPoiMap;
        /// <summary>
        /// Holds the text of errors from _updatePoiIfNeeds: a client error replaces it, while zip
        /// errors are appended.
        /// </summary>
        public string err;
        private const string POI_DAT = "poi.dat";
        private const string JSON_FILENAME = "json.txt";
        /// <summary>
        /// _updatePoiIfNeeds writes its URLs as full literals with this host and path.
        /// </summary>
        private const string POIMGR_DOM = "poi-server.example";
        private const string POIMGR_URI = "/poi/index.cgi";
    }
}
