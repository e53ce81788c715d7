/*
 * Holds one split between two Pec crossings and converts it to seconds or to display text, with a
 * rank attached. A missing end point or a negative difference yields the sentinel 2.6784E+09
 * seconds, which getLaptimeString renders as " - ". Instances serialize through the IKVM runtime's
 * Java serialization helpers.
 */
namespace jp.mivalia.qualator.gpsutils {
    
    
    [global::System.Serializable()]
    [IKVM.Attributes.ImplementsAttribute(new string[] {
                "java.io.Serializable"})]
    public class DiffTime : java.lang.Object, java.io.Serializable.__Interface, global::System.Runtime.Serialization.ISerializable {
        
        // Start and end crossings; either may be null, which makes the split undefined.
        public Pec mFrom;
        
        public Pec mTo;
        
        // Defaults to 999999999 in both constructors until assigned.
        public int mRank;
        
        private const long serialVersionUID = 1;
        
        // Divides Pec.timeDiffMillsec(mFrom, mTo) by 1000, so 12345 ms becomes 12.345 s. The
        // sentinel is a float literal widened to double, and callers compare against the same
        // literal, so the test stays consistent.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    171, 
                    117, 
                    117, 
                    125, 
                    139, 
                    138})]
        public virtual double getDiffTimeSec() {
            if ((mFrom == null)) {
                return 2.6784E+09F;
            }
            if ((mTo == null)) {
                return 2.6784E+09F;
            }
            double t = Pec.timeDiffMillsec(mFrom, mTo) / 1000d;
            if ((t < 0)) {
                return 2.6784E+09F;
            }
            return t;
        }
        
        // Any value at or above the sentinel prints " - "; anything else prints with three
        // decimals, so 12.345 prints "12.345" and 7.5 prints "7.500".
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    182, 
                    104, 
                    143, 
                    134})]
        public virtual string getLaptimeString() {
            double laptime;
            
            laptime = getDiffTimeSec();
            if ((laptime >= 2.6784E+09F)) {
                return " - ";
            }
            return java.lang.String.format("%.3f", new object[] {
                        java.lang.Double.valueOf(laptime)});
        }
        
        // Copies the rank and builds new Pec objects for both ends, so later changes to the copy's
        // points do not reach the source; null ends stay null.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    161, 
                    232, 
                    56, 
                    107, 
                    103, 
                    231, 
                    72, 
                    108, 
                    107, 
                    113, 
                    107, 
                    113})]
        public DiffTime(DiffTime diffTime) {
            mRank = 999999999;
            mFrom = null;
            mTo = null;
            mRank = diffTime.mRank;
            if ((diffTime.mFrom != null)) {
                mFrom = new Pec(diffTime.mFrom);
            }
            if ((diffTime.mTo != null)) {
                mTo = new Pec(diffTime.mTo);
            }
        }
        
        // Stores the given Pec references without copying them, so the caller's objects stay
        // shared; the rank keeps its default.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    156, 
                    232, 
                    61, 
                    107, 
                    103, 
                    167, 
                    103, 
                    103})]
        public DiffTime(Pec from, Pec to) {
            mRank = 999999999;
            mFrom = null;
            mTo = null;
            mFrom = from;
            mTo = to;
        }
        
        [IKVM.Attributes.HideFromJavaAttribute()]
        public static implicit operator java.io.Serializable(DiffTime value) {
            return java.io.Serializable.Cast(value);
        }
        
        // Hands the fields to the IKVM runtime so that .NET serialization follows the Java
        // serialized form; the protected constructor below restores them the same way.
        [IKVM.Attributes.HideFromJavaAttribute()]
        [System.Security.SecurityCritical()]
        protected virtual void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            ikvm.@internal.Serialization.writeObject(this, info);
        }
        
        void global::System.Runtime.Serialization.ISerializable.GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            this.GetObjectData(info, context);
        }
        
        [IKVM.Attributes.HideFromJavaAttribute()]
        protected DiffTime(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) {
            ikvm.@internal.Serialization.readObject(this, info);
        }
    }
}
