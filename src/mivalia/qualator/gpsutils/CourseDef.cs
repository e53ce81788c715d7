/*
 * Turns per-POI course data held by the CourseInfoMgr singleton into plain arrays: configuration
 * rows of six doubles, line segments of four doubles, and point sequences read from the binary
 * file l4j.dat at byte offsets listed for the POI. Each lookup uses the poi string as the key into
 * one of the singleton's maps. An absent key gives null, except in getCourseConfigNum, which
 * returns 1. getCourseLine stores its result in the static course field, so the last loaded lines
 * are shared by all instances until the next load or dispose clears them.
 */
namespace jp.mivalia.qualator.gpsutils {
    
    
    public class CourseDef : java.lang.Object {
        
        /// <summary>
        /// Indices into the six-element array returned by getCourseConfig: CFG_GAMP through CFG_ROT
        /// line up with slots 0 to 5, holding amp, width, height, ofsx, ofsy and rotate.
        /// </summary>
        public const int CFG_GAMP = 0;
        
        public const int CFG_WIDTH = 1;
        
        public const int CFG_HEIGHT = 2;
        
        public const int CFG_OFSX = 3;
        
        public const int CFG_OFSY = 4;
        
        public const int CFG_ROT = 5;
        
        /// <summary>
        /// Static, so it is shared across instances; getCourseLine resets it to null on entry and
        /// dispose clears it.
        /// </summary>
        private static int[][][] course = null;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(((ushort)(15)))]
        public CourseDef() {
        }
        
        /// <summary>
        /// Reports how many configurations exist for poi. An unknown poi counts as 1 rather than 0,
        /// yet getCourseConfig returns null for that same poi, so callers looping up to this count
        /// must handle a null row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    63, 
                    102, 
                    114, 
                    104})]
        public virtual int getCourseConfigNum(string poi) {
            CourseInfoMgr mgr = CourseInfoMgr.getInstance();
            CourseInfoMgr.CfgPoi cp = ((CourseInfoMgr.CfgPoi)(mgr.cfgPoiMap.get(poi)));
            if ((cp == null)) {
                return 1;
            }
            return cp.ary.size();
        }
        
        /// <summary>
        /// Copies configuration row index for poi into a new six-slot array ordered as the CFG_
        /// constants. Returns null for an unknown poi or for an index at or past the row count; a
        /// negative index is not checked here and goes straight to the list's get.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    44, 
                    102, 
                    114, 
                    104, 
                    113, 
                    130, 
                    114, 
                    103, 
                    105, 
                    105, 
                    105, 
                    105, 
                    105, 
                    105})]
        public virtual double[] getCourseConfig(string poi, int index) {
            double[] res;
            
            CourseInfoMgr mgr = CourseInfoMgr.getInstance();
            CourseInfoMgr.CfgPoi cp = ((CourseInfoMgr.CfgPoi)(mgr.cfgPoiMap.get(poi)));
            if ((cp == null)) {
                return null;
            }
            if ((index >= cp.ary.size())) {
                return null;
            }
            CourseInfoMgr.CfgPoiInfo info = ((CourseInfoMgr.CfgPoiInfo)(cp.ary.get(index)));
            res = new double[6];
            res[0] = info.amp;
            res[1] = info.width;
            res[2] = info.height;
            res[3] = info.ofsx;
            res[4] = info.ofsy;
            res[5] = info.rotate;
            return res;
        }
        
        /// <summary>
        /// Loads the point sequences for poi. The index list holds ascending byte offsets into
        /// l4j.dat, and each pair of neighbouring offsets bounds one sequence of 8-byte records,
        /// each record being two ints. Example: offsets 100, 180 and 260 give 2 sequences of
        /// (180-100)/8 = 10 points each. k offsets yield k-1 sequences, so a single offset produces
        /// an empty outer array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    163, 
                    102, 
                    128, 
                    102, 
                    114, 
                    104, 
                    146, 
                    113, 
                    103, 
                    57, 
                    210, 
                    165, 
                    108, 
                    107, 
                    136, 
                    102, 
                    104, 
                    105, 
                    255, 
                    21, 
                    59, 
                    235, 
                    71, 
                    108, 
                    136, 
                    102, 
                    104, 
                    99, 
                    137, 
                    117, 
                    117, 
                    230, 
                    60, 
                    236, 
                    59, 
                    235, 
                    76, 
                    127, 
                    8, 
                    107, 
                    161})]
        public virtual int[][][] getCourseLine(string poi) {
            // Clearing first means a missing file returns null, because the stream constructor
            // throws before course is assigned.
            course = null;
            CourseInfoMgr mgr = CourseInfoMgr.getInstance();
            CourseInfoMgr.CourseIndex ci = ((CourseInfoMgr.CourseIndex)(mgr.courseIndexMap.get(poi)));
            if ((ci == null)) {
                return null;
            }
            if ((ci.ary.size() == 0)) {
                return null;
            }
            int[] indexData = new int[ci.ary.size()];
            int i = 0;
            for (; (i < ci.ary.size()); i++) {
                indexData[i] = ((java.lang.Integer)(ci.ary.get(i))).intValue();
            }
            // i now counts sequences, one fewer than the offsets.
            i = (indexData.Length - 1);
            try {
                java.io.FileInputStream fis = new java.io.FileInputStream("l4j.dat");
                // All rows are sized before any reading, so every point slot exists when the
                // second pass fills it.
                course = new int[i][][];
                int j = 0;
                for (; (j < i); j++) {
                    int s = indexData[j];
                    int e = indexData[(j + 1)];
                    int n = ((int)((e - s) 
                                / 8));
                    course[j] = new int[n][];
                    for (int m = 0; (m < n); m++) {
                        course[j][m] = new int[2];
                    }
                }
                // Only the first offset is skipped to; the reading loop never seeks again, so it
                // relies on each sequence starting exactly where the previous one ended.
                fis.skip(indexData[0]);
                j = 0;
                for (; (j < i); j++) {
                    int s = indexData[j];
                    int e = indexData[(j + 1)];
                    int n = 0;
                    // k walks the byte span in 8-byte steps, one point per step, while n indexes
                    // the point within the sequence.
                    for (int k = s; (k < e); k = (k + 8)) {
                        course[j][n][0] = this.readInt(fis);
                        course[j][n][1] = this.readInt(fis);
                        n = (n + 1);
                    }
                }
                fis.close();
            }
            catch (java.io.FileNotFoundException) {
            }
            catch (java.io.IOException) {
            }
            // After an I/O failure that happens past allocation, the partly filled array is still
            // returned and unread points stay 0.
            return course;
        }
        
        /// <summary>
        /// Copies the segment list for poi into rows of {x1, y1, x2, y2}; returns null when the poi
        /// is unknown or has no segments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    71, 
                    102, 
                    114, 
                    104, 
                    114, 
                    127, 
                    16, 
                    104, 
                    126, 
                    126, 
                    126, 
                    254, 
                    60, 
                    248, 
                    70})]
        public virtual double[][] getCoursePec(string poi) {
            CourseInfoMgr mgr = CourseInfoMgr.getInstance();
            CourseInfoMgr.PecPoi pp = ((CourseInfoMgr.PecPoi)(mgr.pecPoiMap.get(poi)));
            if ((pp == null)) {
                return null;
            }
            if ((pp.ary.size() == 0)) {
                return null;
            }
            double[][] x = new double[pp.ary.size()][];
            for (int i = 0; (i < pp.ary.size()); i++) {
                x[i] = new double[4];
            }
            for (int i = 0; (i < pp.ary.size()); i++) {
                x[i][0] = ((CourseInfoMgr.PecPoiLine)(pp.ary.get(i))).x1;
                x[i][1] = ((CourseInfoMgr.PecPoiLine)(pp.ary.get(i))).y1;
                x[i][2] = ((CourseInfoMgr.PecPoiLine)(pp.ary.get(i))).x2;
                x[i][3] = ((CourseInfoMgr.PecPoiLine)(pp.ary.get(i))).y2;
            }
            return x;
        }
        
        /// <summary>
        /// Releases the shared point data; because course is static, this affects every instance.
        /// </summary>
        public virtual void dispose() {
            course = null;
        }
        
        /// <summary>
        /// Shorthand for the first configuration row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(((ushort)(90)))]
        public virtual double[] getCourseConfig(string poi) {
            return getCourseConfig(poi, 0);
        }
        
        /// <summary>
        /// Reads four bytes and decodes them as one int. ByteBuffer defaults to big-endian order,
        /// so the bytes 00 00 01 02 give 258.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    19, 
                    96, 
                    103, 
                    106, 
                    103, 
                    104, 
                    104})]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                    "java.io.IOException"})]
        protected internal virtual int readInt(java.io.FileInputStream fis) {
            byte[] x = new byte[4];
            fis.read(x, 0, 4);
            java.nio.ByteBuffer bb = java.nio.ByteBuffer.allocate(4);
            bb.put(x);
            int n = bb.getInt(0);
            return n;
        }
    }
}
