/*
 * Groups the DiffTime splits of one lap and computes the lap time from the first split's start
 * crossing to the last split's end crossing. It renders the lap either as bracketed quoted text or
 * as a list of strings. addDiffTime appends splits until a split ending at the Pec with id 0
 * closes the lap, after which mIsFixed blocks further additions. Unusable times map to the same
 * 2.6784E+09 sentinel that DiffTime uses, shown as " - ". The copy constructor deep-copies each
 * split, and serialization goes through the IKVM runtime's Java serialization helpers.
 */
namespace jp.mivalia.qualator.gpsutils {
    
    
    [global::System.Serializable()]
    [IKVM.Attributes.ImplementsAttribute(new string[] {
                "java.io.Serializable"})]
    public class LapTime : java.lang.Object, java.io.Serializable.__Interface, global::System.Runtime.Serialization.ISerializable {
        
        // Splits in the order they were added; the first split's mFrom and the last split's mTo
        // bound the lap.
        [IKVM.Attributes.SignatureAttribute("Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/DiffTime;>;")]
        public java.util.ArrayList mDiffArray;
        
        // Lap rank, 999999999 until set.
        public int mRank;
        
        // Set once the closing split is added; addDiffTime ignores every later split.
        public bool mIsFixed;
        
        // Crossing times in milliseconds from the last successful getLaptime. They keep their
        // previous values when getLaptime returns the sentinel.
        public double laptimeFromUnixTimeMillis;
        
        public double laptimeToUnixTimeMillis;
        
        private const long serialVersionUID = 1;
        
        // Builds text of the form ["<start>","65.432",3,"20.100",1,"45.332",2]. It holds the lap
        // start time, lap time and lap rank, then each split's time and rank. The start text comes
        // from Pec.getCrossHHMMSSString, and a null or empty split list gives "".
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    32, 
                    102, 
                    113, 
                    108, 
                    108, 
                    155, 
                    127, 
                    38, 
                    127, 
                    37, 
                    133, 
                    135, 
                    155, 
                    127, 
                    38, 
                    108, 
                    229, 
                    58, 
                    232, 
                    74, 
                    135, 
                    114, 
                    255, 
                    37, 
                    61, 
                    232, 
                    69, 
                    140})]
        public override string toString() {
            java.lang.StringBuilder buff;
            int l;
            int bsize;
            int j;
            
            buff = new java.lang.StringBuilder();
            if ((mDiffArray == null)) {
                return "";
            }
            bsize = mDiffArray.size();
            if ((bsize == 0)) {
                return "";
            }
            if ((((DiffTime)(mDiffArray.get(0))).mFrom != null)) {
                buff.append(new java.lang.StringBuilder("[\"").append(Pec.getCrossHHMMSSString(((DiffTime)(mDiffArray.get(0))).mFrom.mCrossTimeMillis)).append("\"").toString());
                buff.append(new java.lang.StringBuilder(",\"").append(getLaptimeString()).append(java.lang.String.format("\",%d", new object[] {
                                java.lang.Integer.valueOf(mRank)})).toString());
            }
            else {
                // When the first split has no start, the first split that has one supplies the
                // time. The lap time and rank are written as "-" and 9999, since getLaptime would
                // return the sentinel in this case anyway.
                for (l = 0; (l < bsize); l = (l + 1)) {
                    if ((((DiffTime)(mDiffArray.get(l))).mFrom != null)) {
                        buff.append(new java.lang.StringBuilder("[\"").append(Pec.getCrossHHMMSSString(((DiffTime)(mDiffArray.get(l))).mFrom.mCrossTimeMillis)).append("\"").toString());
                        buff.append(",\"-\",9999");
                        break;
                    }
                }
            }
            // Every split is listed, including a first split that lacked a start, which prints " -
            // ".
            for (j = 0; (j < bsize); j = (j + 1)) {
                DiffTime d = ((DiffTime)(mDiffArray.get(j)));
                buff.append(new java.lang.StringBuilder(",\"").append(d.getLaptimeString()).append(java.lang.String.format("\",%d", new object[] {
                                java.lang.Integer.valueOf(d.mRank)})).toString());
            }
            buff.append("]");
            return buff.toString();
        }
        
        // Same formatting as DiffTime.getLaptimeString, but over the whole lap.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    23, 
                    104, 
                    143, 
                    134})]
        public virtual string getLaptimeString() {
            double laptime;
            
            laptime = getLaptime();
            if ((laptime >= 2.6784E+09F)) {
                return " - ";
            }
            return java.lang.String.format("%.3f", new object[] {
                        java.lang.Double.valueOf(laptime)});
        }
        
        // Example: a first start at 1000000 ms and a last end at 1065432 ms give 65.432 s. The
        // sentinel comes back for any of these: a -1 crossing time, a missing start or end, or an
        // end earlier than the start. Only the first and last splits decide the result, so it is
        // final only once the lap is closed.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    7, 
                    122, 
                    127, 
                    6, 
                    127, 
                    18, 
                    124, 
                    111, 
                    106, 
                    127, 
                    9, 
                    111, 
                    106, 
                    113, 
                    104, 
                    104})]
        public virtual double getLaptime() {
            double from;
            double to;
            
            if ((mDiffArray.size() == 0)) {
                return 2.6784E+09F;
            }
            if ((((DiffTime)(mDiffArray.get(0))).mFrom == null)) {
                return 2.6784E+09F;
            }
            if ((((DiffTime)(mDiffArray.get((mDiffArray.size() - 1)))).mTo == null)) {
                return 2.6784E+09F;
            }
            from = ((DiffTime)(mDiffArray.get(0))).mFrom.mCrossTimeMillis;
            if ((from == -1)) {
                return 2.6784E+09F;
            }
            to = ((DiffTime)(mDiffArray.get((mDiffArray.size() - 1)))).mTo.mCrossTimeMillis;
            if ((to == -1)) {
                return 2.6784E+09F;
            }
            if ((from > to)) {
                return 2.6784E+09F;
            }
            // Stored only on success, as a side effect of every call, including the calls that
            // toString and toArrayString make.
            laptimeFromUnixTimeMillis = from;
            laptimeToUnixTimeMillis = to;
            return (to - from) / 1000;
        }
        
        // Deep copy: each split goes through DiffTime's copy constructor, so the source and the
        // copy share no Pec. The stored from and to times are not copied and restart at 0 until
        // getLaptime runs.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    163, 
                    232, 
                    55, 
                    107, 
                    103, 
                    103, 
                    108, 
                    236, 
                    71, 
                    108, 
                    108, 
                    107, 
                    107, 
                    135, 
                    31, 
                    3, 
                    242, 
                    69})]
        public LapTime(LapTime lapTime) {
            mRank = 999999999;
            mDiffArray = null;
            mIsFixed = false;
            laptimeFromUnixTimeMillis = 0F;
            laptimeToUnixTimeMillis = 0F;
            mRank = lapTime.mRank;
            mIsFixed = lapTime.mIsFixed;
            // A source with a null list leaves this copy's list null too.
            if ((lapTime.mDiffArray != null)) {
                mDiffArray = new java.util.ArrayList();
                for (int i = 0; (i < lapTime.mDiffArray.size()); i = (i + 1)) {
                    mDiffArray.add(new DiffTime(((DiffTime)(lapTime.mDiffArray.get(i)))));
                }
            }
        }
        
        // Starts with an empty, unfixed split list and the default rank.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    159, 
                    232, 
                    59, 
                    107, 
                    103, 
                    103, 
                    108, 
                    172, 
                    107})]
        public LapTime() {
            mRank = 999999999;
            mDiffArray = null;
            mIsFixed = false;
            laptimeFromUnixTimeMillis = 0F;
            laptimeToUnixTimeMillis = 0F;
            mDiffArray = new java.util.ArrayList();
        }
        
        // Wraps the two crossings in a new DiffTime without copying them, then applies the same
        // closing rule.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    2, 
                    104, 
                    103})]
        public virtual void addDiffTime(Pec from, Pec to) {
            DiffTime td;
            
            td = new DiffTime(from, to);
            addDiffTime(td);
        }
        
        // Example: splits ending at points 1, 2 and then 0, after a first split that had a start.
        // The third split sets mIsFixed and is still added, so it ends the lap; any later call is
        // ignored. A split ending at id 0 does not close the lap while the list is empty or its
        // first split has no start.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    177, 
                    103, 
                    140, 
                    139, 
                    112, 
                    113, 
                    187, 
                    167, 
                    109})]
        public virtual void addDiffTime(DiffTime diff) {
            if ((diff == null)) {
                return;
            }
            if (mIsFixed) {
                return;
            }
            if (((diff.mTo != null) 
                        && ((diff.mTo.mPecId == 0) 
                        && ((mDiffArray.size() > 0) 
                        && (((DiffTime)(mDiffArray.get(0))).mFrom != null))))) {
                mIsFixed = true;
            }
            mDiffArray.add(diff);
        }
        
        // Same content as toString, but as separate strings: the start time, then "laptime,rank",
        // then "split,rank" for each split. "-,9999" stands in when the first split lacks a start.
        // A null or empty split list gives an empty list.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.SignatureAttribute("()Ljava/util/ArrayList<Ljava/lang/String;>;")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    63, 
                    102, 
                    109, 
                    108, 
                    104, 
                    155, 
                    127, 
                    8, 
                    127, 
                    32, 
                    133, 
                    135, 
                    155, 
                    127, 
                    8, 
                    108, 
                    229, 
                    58, 
                    232, 
                    74, 
                    135, 
                    114, 
                    255, 
                    32, 
                    61, 
                    232, 
                    70})]
        public virtual java.util.ArrayList toArrayString() {
            java.util.ArrayList list;
            int l;
            int bsize;
            int j;
            
            list = new java.util.ArrayList();
            if ((mDiffArray == null)) {
                return list;
            }
            bsize = mDiffArray.size();
            if ((bsize == 0)) {
                return list;
            }
            if ((((DiffTime)(mDiffArray.get(0))).mFrom != null)) {
                list.add(Pec.getCrossHHMMSSString(((DiffTime)(mDiffArray.get(0))).mFrom.mCrossTimeMillis));
                list.add(new java.lang.StringBuilder(getLaptimeString()).append(java.lang.String.format(",%d", new object[] {
                                java.lang.Integer.valueOf(mRank)})).toString());
            }
            else {
                for (l = 0; (l < bsize); l = (l + 1)) {
                    if ((((DiffTime)(mDiffArray.get(l))).mFrom != null)) {
                        list.add(Pec.getCrossHHMMSSString(((DiffTime)(mDiffArray.get(l))).mFrom.mCrossTimeMillis));
                        list.add("-,9999");
                        break;
                    }
                }
            }
            for (j = 0; (j < bsize); j = (j + 1)) {
                DiffTime d = ((DiffTime)(mDiffArray.get(j)));
                list.add(new java.lang.StringBuilder(d.getLaptimeString()).append(java.lang.String.format(",%d", new object[] {
                                java.lang.Integer.valueOf(d.mRank)})).toString());
            }
            return list;
        }
        
        [IKVM.Attributes.HideFromJavaAttribute()]
        public static implicit operator java.io.Serializable(LapTime value) {
            return java.io.Serializable.Cast(value);
        }
        
        // Hands the fields to the IKVM runtime for .NET serialization in the Java serialized form;
        // the protected constructor below restores them.
        [IKVM.Attributes.HideFromJavaAttribute()]
        [System.Security.SecurityCritical()]
        protected virtual void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            ikvm.@internal.Serialization.writeObject(this, info);
        }
        
        void global::System.Runtime.Serialization.ISerializable.GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            this.GetObjectData(info, context);
        }
        
        [IKVM.Attributes.HideFromJavaAttribute()]
        protected LapTime(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            ikvm.@internal.Serialization.readObject(this, info);
        }
    }
}
