/*
 * Represents a line segment between two points, stored as whole 1/128 arc-second longs (degrees ×
 * 3600 × 128), and tests whether a move between two position fixes crosses it. Coordinates come
 * from comma text through setPecByString, or from setPecByDeg and setPecBy128, which also
 * recompute the centre. Each getCrossTime call hands the segment and both fixes to the shared
 * FLSingleton. On a positive time it stores the crossing point, the distance from each fix to that
 * point and the to fix's time of day. That stored time makes the next call starting at the same
 * fix return -1, so one crossing counts once.
 */
using System;
using System.Linq;
using jp.mivalia.cr.model;
namespace jp.mivalia.qualator.gpsutils
{
	[global::IKVM.Attributes.Implements(new string[] {
		"java.io.Serializable"
	})]
	[global::System.Serializable]
	public class Pec : java.lang.Object, global::java.io.Serializable.__Interface, global::System.Runtime.Serialization.ISerializable
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			95,
			134,
			146,
			112,
			133,
			159,
			8,
			144,
			108,
			108,
			97,
			110,
			14,
			171,
			97,
			110,
			14,
			203,
			109,
			133,
			112,
			112,
			103,
			135
		})]
		public virtual double getCrossTime(CrCarInfo rmcFrom, CrCarInfo rmcTo)
		{
			FLSingleton fLSingleton = FLSingleton.getInstance();
			// The previous crossing ended at this from fix, so the move starting there is not
			// tested again. Trace: a crossing on fix A to fix B stores B's time. The call for B to
			// C lands here and returns -1, and the else branch below resets the stored time to -1,
			// so C to D is tested normally.
			if (this.mPreCrossToTimeX10 == this.getTimeX10(rmcFrom))
			{
				this.mCrossTimeMillis = -1.0;
			}
			else
			{
				// FLSingleton tests the move against the four endpoint coordinates. A result of
				// zero or less is handled below as no crossing.
				this.mCrossTimeMillis = fLSingleton.getCrossTime(rmcFrom, rmcTo, this.mLonX1_128, this.mLatY1_128, this.mLonX2_128, this.mLatY2_128);
			}
			if (this.mCrossTimeMillis > 0.0)
			{
				// The point is read from no-argument getters on the shared FLSingleton, so it
				// belongs to the getCrossTime call just made. Keep these reads right after that
				// call.
				this.mLonXCross_128 = fLSingleton.getCrossPointLonX128();
				this.mLatYCross_128 = fLSingleton.getCrossPointLatY128();
				// These are the distances from each fix to the crossing point, as measured by
				// getLineLength128 on 1/128 arc-second input.
				this.mLenFrom2Cross = FLSingleton.getLineLength128(rmcFrom.getLonX128(), rmcFrom.getLatY128(), this.mLonXCross_128, this.mLatYCross_128);
				this.mLenCross2To = FLSingleton.getLineLength128(rmcTo.getLonX128(), rmcTo.getLatY128(), this.mLonXCross_128, this.mLatYCross_128);
				// Only the time of day is kept, so the skip test compares it and ignores the date.
				// This overload leaves mCrossToIndex as it was when a crossing is found.
				this.mPreCrossToTimeX10 = this.getTimeX10(rmcTo);
			}
			else
			{
				// With no crossing, the lengths and the index go back to their -1 sentinels, and
				// clearing mPreCrossToTimeX10 lets the next call be tested.
				this.mLenFrom2Cross = -1.0;
				this.mLenCross2To = -1.0;
				this.mCrossToIndex = -1;
				this.mPreCrossToTimeX10 = -1;
			}
			return this.mCrossTimeMillis;
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			160,
			155,
			95,
			120
		})]
		public override string toString()
		{
			// Prints only the four endpoints, converted back to degrees with %f's six decimals.
			// Direction, speed, centre and id are left out. Example: 64281600 gives 139.500000.
			return java.lang.String.format("%f,%f,%f,%f", new object[]
			{
				java.lang.Double.valueOf(this.mLonX1_128 / 3600.0 / 128.0),
				java.lang.Double.valueOf(this.mLatY1_128 / 3600.0 / 128.0),
				java.lang.Double.valueOf(this.mLonX2_128 / 3600.0 / 128.0),
				java.lang.Double.valueOf(this.mLatY2_128 / 3600.0 / 128.0)
			});
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			159,
			183,
			232,
			37,
			103,
			104,
			104,
			104,
			104,
			104,
			104,
			104,
			104,
			112,
			112,
			112,
			103,
			103,
			103,
			107,
			235,
			69,
			103,
			231,
			160,
			94,
			107,
			235,
			159,
			168,
			103
		})]
		public Pec(string pec)
		{
			// The public constructors all start from these defaults: coordinates 0, results and
			// tolerances -1, and mode 1, the value of PEC. Null, empty or fewer than four fields
			// leaves them as they are.
			this.mPecId = -1;
			this.mLonX1_128 = 0L;
			this.mLatY1_128 = 0L;
			this.mLonX2_128 = 0L;
			this.mLatY2_128 = 0L;
			this.mLonXC_128 = 0L;
			this.mLatYC_128 = 0L;
			this.mLonXCross_128 = 0L;
			this.mLatYCross_128 = 0L;
			this.mLenFrom2Cross = -1.0;
			this.mLenCross2To = -1.0;
			this.mCrossTimeMillis = -1.0;
			this.mCrossToIndex = -1;
			this.mDirection = -1;
			this.mDirWidth = -1;
			this.mSpdKmh = -1f;
			this.mSpdKmhWidth = -1f;
			this.mMode = 1;
			this.mPreCrossToTimeX10 = -1;
			this.dt = new global::java.util.Date();
			// Each Pec owns the Calendar that getTimeX10 uses. Calendar.getInstance takes the
			// default time zone and locale.
			this.cal = global::java.util.Calendar.getInstance();
			this.setPecByString(pec);
		}
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			24,
			108,
			108,
			108,
			108,
			108,
			108,
			108,
			108,
			108,
			108,
			108,
			108,
			108,
			108,
			108,
			109,
			109,
			108,
			109
		})]
		public static void copy(Pec from, Pec to)
		{
			// Copies every coordinate, tolerance and result field, including the skip state
			// mPreCrossToTimeX10, so the copy skips the same next move. dt and cal are not copied,
			// and the target keeps its own.
			to.mPecId = from.mPecId;
			to.mPreCrossToTimeX10 = from.mPreCrossToTimeX10;
			to.mLonX1_128 = from.mLonX1_128;
			to.mLatY1_128 = from.mLatY1_128;
			to.mLonX2_128 = from.mLonX2_128;
			to.mLatY2_128 = from.mLatY2_128;
			to.mLonXC_128 = from.mLonXC_128;
			to.mLatYC_128 = from.mLatYC_128;
			to.mLonXCross_128 = from.mLonXCross_128;
			to.mLatYCross_128 = from.mLatYCross_128;
			to.mDirection = from.mDirection;
			to.mDirWidth = from.mDirWidth;
			to.mSpdKmh = from.mSpdKmh;
			to.mSpdKmhWidth = from.mSpdKmhWidth;
			to.mMode = from.mMode;
			to.mLenFrom2Cross = from.mLenFrom2Cross;
			to.mLenCross2To = from.mLenCross2To;
			to.mCrossToIndex = from.mCrossToIndex;
			to.mCrossTimeMillis = from.mCrossTimeMillis;
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			160,
			118,
			103,
			108,
			108,
			105,
			191,
			1,
			113,
			48,
			133,
			133,
			113,
			48,
			165,
			168,
			110,
			127,
			4,
			102,
			103,
			167,
			168,
			110,
			127,
			4,
			102,
			107,
			171
		})]
		public virtual void setPecByString(string pec)
		{
			if (pec == null)
			{
				return;
			}
			if (java.lang.String.instancehelper_length(pec) == 0)
			{
				return;
			}
			// Java's split drops trailing empty fields, so "1,2,3,4,," has four fields. The layout
			// is lon1,lat1,lon2,lat2[,direction,dirWidth[,speed,speedWidth]].
			string[] array = java.lang.String.instancehelper_split(pec, ",");
			if (array.Length < 4)
			{
				return;
			}
			// A '.' in the four coordinates picks degrees for all of them; without one they are
			// read as whole 1/128 arc-second values. The optional speed fields do not count.
			if (java.lang.String.instancehelper_contains(array[0] + array[1] + array[2] + array[3], global::java.lang.CharSequence.Cast(".")))
			{
				// A NumberFormatException from a bad coordinate reaches the caller in both
				// branches. Only the optional fields below are guarded.
				this.setPecByDeg(java.lang.Double.parseDouble(array[0]), java.lang.Double.parseDouble(array[1]), java.lang.Double.parseDouble(array[2]), java.lang.Double.parseDouble(array[3]));
			}
			else
			{
				this.setPecBy128(java.lang.Long.parseLong(array[0]), java.lang.Long.parseLong(array[1]), java.lang.Long.parseLong(array[2]), java.lang.Long.parseLong(array[3]));
			}
			// Direction needs both fields, so with five fields neither is read. If either fails to
			// parse, both go back to -1, even when the first had already been set. Example:
			// ",90,30" after the coordinates gives direction 90 and width 30.
			if (array.Length >= 6)
			{
				try
				{
					this.mDirection = java.lang.Integer.parseInt(array[4]);
					this.mDirWidth = java.lang.Integer.parseInt(array[5]);
				}
				catch (java.lang.NumberFormatException)
				{
					this.mDirection = -1;
					this.mDirWidth = -1;
				}
			}
			// The speed pair likewise needs eight fields and is reset as a pair on a parse
			// failure.
			if (array.Length >= 8)
			{
				try
				{
					this.mSpdKmh = java.lang.Float.parseFloat(array[6]);
					this.mSpdKmhWidth = java.lang.Float.parseFloat(array[7]);
				}
				catch (java.lang.NumberFormatException)
				{
					this.mSpdKmh = -1f;
					this.mSpdKmhWidth = -1f;
				}
			}
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			84,
			96,
			113,
			115,
			51,
			129,
			16,
			161,
			240,
			61,
			194
		})]
		private int getTimeX10(CrCarInfo rmcInfo)
		{
			// Packs the fix's time of day, in the default time zone, into one int as HHMMSS plus
			// tenths of a second. Example: 12:34:56.789 gives 12×100000 + 34×1000 + 56×10 + 7 =
			// 1234567. The date is dropped, so fixes on different days at the same tenth of a
			// second give equal values.
			this.cal.setTimeInMillis(rmcInfo.getUnixtime());
			int result = this.cal.get(global::java.util.Calendar.HOUR_OF_DAY) * 100000 + this.cal.get(global::java.util.Calendar.MINUTE) * 1000 + this.cal.get(global::java.util.Calendar.SECOND) * 10 + this.cal.get(global::java.util.Calendar.MILLISECOND) / 100;
			return result;
		}
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			160,
			113,
			118,
			118
		})]
		private void calcCenterPoint()
		{
			// Integer division truncates toward zero, so (3 + 4) / 2 gives 3 and (-3 + -4) / 2
			// gives -3.
			this.mLonXC_128 = (this.mLonX1_128 + this.mLonX2_128) / 2L;
			this.mLatYC_128 = (this.mLatY1_128 + this.mLatY2_128) / 2L;
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			160,
			105,
			127,
			2,
			127,
			2,
			127,
			2,
			159,
			3,
			102
		})]
		public virtual void setPecByDeg(double degLonX1, double degLatY1, double degLonX2, double degLatY2)
		{
			// 3600 × 128 = 460800 units per degree. d2l truncates toward zero like a Java long
			// cast, so 35.5 gives 16358400 and any fraction of a unit is lost.
			this.mLonX1_128 = global::IKVM.Runtime.ByteCodeHelper.d2l(degLonX1 * 128.0 * 3600.0);
			this.mLatY1_128 = global::IKVM.Runtime.ByteCodeHelper.d2l(degLatY1 * 128.0 * 3600.0);
			this.mLonX2_128 = global::IKVM.Runtime.ByteCodeHelper.d2l(degLonX2 * 128.0 * 3600.0);
			this.mLatY2_128 = global::IKVM.Runtime.ByteCodeHelper.d2l(degLatY2 * 128.0 * 3600.0);
			this.calcCenterPoint();
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			160,
			96,
			103,
			103,
			103,
			136,
			102
		})]
		public virtual void setPecBy128(long lonX1_128, long latY1_128, long lonX2_128, long latY2_128)
		{
			this.mLonX1_128 = lonX1_128;
			this.mLatY1_128 = latY1_128;
			this.mLonX2_128 = lonX2_128;
			this.mLatY2_128 = latY2_128;
			// The centre is refreshed only by these setters. Assigning the public coordinate
			// fields directly leaves mLonXC_128 and mLatYC_128 stale.
			this.calcCenterPoint();
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			159,
			179,
			232,
			41,
			103,
			104,
			104,
			104,
			104,
			104,
			104,
			104,
			104,
			112,
			112,
			112,
			103,
			103,
			103,
			107,
			235,
			69,
			103,
			231,
			160,
			94,
			107,
			235,
			159,
			162
		})]
		public Pec()
		{
			// These are the same defaults with nothing parsed, so the segment runs from 0,0 to 0,0
			// until a setter is called.
			this.mPecId = -1;
			this.mLonX1_128 = 0L;
			this.mLatY1_128 = 0L;
			this.mLonX2_128 = 0L;
			this.mLatY2_128 = 0L;
			this.mLonXC_128 = 0L;
			this.mLatYC_128 = 0L;
			this.mLonXCross_128 = 0L;
			this.mLatYCross_128 = 0L;
			this.mLenFrom2Cross = -1.0;
			this.mLenCross2To = -1.0;
			this.mCrossTimeMillis = -1.0;
			this.mCrossToIndex = -1;
			this.mDirection = -1;
			this.mDirWidth = -1;
			this.mSpdKmh = -1f;
			this.mSpdKmhWidth = -1f;
			this.mMode = 1;
			this.mPreCrossToTimeX10 = -1;
			this.dt = new global::java.util.Date();
			this.cal = global::java.util.Calendar.getInstance();
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			159,
			180,
			232,
			40,
			103,
			104,
			104,
			104,
			104,
			104,
			104,
			104,
			104,
			112,
			112,
			112,
			103,
			103,
			103,
			107,
			235,
			69,
			103,
			231,
			160,
			94,
			107,
			235,
			159,
			164,
			103
		})]
		public Pec(Pec pec)
		{
			this.mPecId = -1;
			this.mLonX1_128 = 0L;
			this.mLatY1_128 = 0L;
			this.mLonX2_128 = 0L;
			this.mLatY2_128 = 0L;
			this.mLonXC_128 = 0L;
			this.mLatYC_128 = 0L;
			this.mLonXCross_128 = 0L;
			this.mLatYCross_128 = 0L;
			this.mLenFrom2Cross = -1.0;
			this.mLenCross2To = -1.0;
			this.mCrossTimeMillis = -1.0;
			this.mCrossToIndex = -1;
			this.mDirection = -1;
			this.mDirWidth = -1;
			this.mSpdKmh = -1f;
			this.mSpdKmhWidth = -1f;
			this.mMode = 1;
			this.mPreCrossToTimeX10 = -1;
			this.dt = new global::java.util.Date();
			this.cal = global::java.util.Calendar.getInstance();
			// The defaults above are all replaced by the source's values. This object keeps its
			// own fresh Date and Calendar.
			Pec.copy(pec, this);
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			159,
			131,
			99,
			232,
			33,
			103,
			104,
			104,
			104,
			104,
			104,
			104,
			104,
			104,
			112,
			112,
			112,
			103,
			103,
			103,
			107,
			235,
			69,
			103,
			231,
			160,
			94,
			107,
			235,
			159,
			172,
			134,
			141,
			127,
			4,
			102,
			135,
			105,
			133,
			135
		})]
		public Pec(string pec, bool isDvp)
		{
			this.mPecId = -1;
			this.mLonX1_128 = 0L;
			this.mLatY1_128 = 0L;
			this.mLonX2_128 = 0L;
			this.mLatY2_128 = 0L;
			this.mLonXC_128 = 0L;
			this.mLatYC_128 = 0L;
			this.mLonXCross_128 = 0L;
			this.mLatYCross_128 = 0L;
			this.mLenFrom2Cross = -1.0;
			this.mLenCross2To = -1.0;
			this.mCrossTimeMillis = -1.0;
			this.mCrossToIndex = -1;
			this.mDirection = -1;
			this.mDirWidth = -1;
			this.mSpdKmh = -1f;
			this.mSpdKmhWidth = -1f;
			this.mMode = 1;
			this.mPreCrossToTimeX10 = -1;
			this.dt = new global::java.util.Date();
			this.cal = global::java.util.Calendar.getInstance();
			if (isDvp)
			{
				// Limit 2 splits off only the first field as the id and keeps the rest whole.
				// Example: "7,1,2,3,4" gives id 7 and "1,2,3,4". The text needs at least one
				// comma, since array[1] is read without a check.
				string[] array = java.lang.String.instancehelper_split(pec, ",", 2);
				try
				{
					this.mPecId = java.lang.Integer.parseInt(array[0]);
				}
				catch (java.lang.NumberFormatException)
				{
					// A bad id does not stop parsing; the coordinates are still read, with the id
					// left at -1.
					this.mPecId = -1;
				}
				this.setPecByString(array[1]);
				return;
			}
			this.setPecByString(pec);
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			13,
			102,
			102,
			173,
			95,
			39,
			144
		})]
		public static string getCrossHHMMSSString(double millis)
		{
			string str = "";
			global::java.util.Calendar calendar = global::java.util.Calendar.getInstance();
			// millis is read as milliseconds since the epoch with its fraction dropped. Its time
			// of day in the default time zone is shown as 24-hour HH:MM:SS, without date or
			// milliseconds.
			calendar.setTimeInMillis(global::IKVM.Runtime.ByteCodeHelper.d2l(millis));
			str += java.lang.String.format("%02d:%02d:%02d", new object[]
			{
				java.lang.Integer.valueOf(calendar.get(global::java.util.Calendar.HOUR_OF_DAY)),
				java.lang.Integer.valueOf(calendar.get(global::java.util.Calendar.MINUTE)),
				java.lang.Integer.valueOf(calendar.get(global::java.util.Calendar.SECOND))
			});
			return str;
		}
		[global::IKVM.Attributes.LineNumberTable(96)]
		public static double timeDiffMillsec(Pec from, Pec to)
		{
			// The result means something only when both Pecs hold a positive time from their last
			// getCrossTime. No check is made, so a -1 sentinel on either side goes straight into
			// the difference.
			return to.mCrossTimeMillis - from.mCrossTimeMillis;
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			51,
			102,
			145,
			112,
			133,
			159,
			8,
			144,
			108,
			108,
			97,
			110,
			14,
			171,
			97,
			110,
			14,
			171,
			108,
			108,
			133,
			112,
			112,
			103,
			135
		})]
		public virtual double getCrossTime(AsGpsRmcLeaf rmcFrom, AsGpsRmcLeaf rmcTo)
		{
			FLSingleton fLSingleton = FLSingleton.getInstance();
			// The skip rule is the same as in the CrCarInfo overload, but it uses the fix's own
			// m_timex10 field instead of getTimeX10.
			if (this.mPreCrossToTimeX10 == rmcFrom.m_timex10)
			{
				this.mCrossTimeMillis = -1.0;
			}
			else
			{
				this.mCrossTimeMillis = fLSingleton.getCrossTime(rmcFrom, rmcTo, this.mLonX1_128, this.mLatY1_128, this.mLonX2_128, this.mLatY2_128);
			}
			if (this.mCrossTimeMillis > 0.0)
			{
				this.mLonXCross_128 = fLSingleton.getCrossPointLonX128();
				this.mLatYCross_128 = fLSingleton.getCrossPointLatY128();
				this.mLenFrom2Cross = FLSingleton.getLineLength128(rmcFrom.m_LonX128, rmcFrom.m_LatY128, this.mLonXCross_128, this.mLatYCross_128);
				this.mLenCross2To = FLSingleton.getLineLength128(rmcTo.m_LonX128, rmcTo.m_LatY128, this.mLonXCross_128, this.mLatYCross_128);
				// Only this overload records the to fix's index in mCrossToIndex.
				this.mCrossToIndex = rmcTo.getIndex();
				this.mPreCrossToTimeX10 = rmcTo.m_timex10;
			}
			else
			{
				this.mLenFrom2Cross = -1.0;
				this.mLenCross2To = -1.0;
				this.mCrossToIndex = -1;
				this.mPreCrossToTimeX10 = -1;
			}
			return this.mCrossTimeMillis;
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			160,
			64,
			134,
			146,
			112,
			133,
			159,
			8,
			144,
			108,
			108,
			97,
			110,
			14,
			171,
			97,
			110,
			14,
			203,
			109,
			133,
			112,
			112,
			103,
			135
		})]
		public virtual double getCrossTime2(CrCarInfo rmcFrom, CrCarInfo rmcTo)
		{
			// Runs the same steps as getCrossTime for CrCarInfo, reading and updating the same
			// fields.
			FLSingleton fLSingleton = FLSingleton.getInstance();
			if (this.mPreCrossToTimeX10 == this.getTimeX10(rmcFrom))
			{
				this.mCrossTimeMillis = -1.0;
			}
			else
			{
				this.mCrossTimeMillis = fLSingleton.getCrossTime(rmcFrom, rmcTo, this.mLonX1_128, this.mLatY1_128, this.mLonX2_128, this.mLatY2_128);
			}
			if (this.mCrossTimeMillis > 0.0)
			{
				this.mLonXCross_128 = fLSingleton.getCrossPointLonX128();
				this.mLatYCross_128 = fLSingleton.getCrossPointLatY128();
				this.mLenFrom2Cross = FLSingleton.getLineLength128(rmcFrom.getLonX128(), rmcFrom.getLatY128(), this.mLonXCross_128, this.mLatYCross_128);
				this.mLenCross2To = FLSingleton.getLineLength128(rmcTo.getLonX128(), rmcTo.getLatY128(), this.mLonXCross_128, this.mLatYCross_128);
				this.mPreCrossToTimeX10 = this.getTimeX10(rmcTo);
			}
			else
			{
				this.mLenFrom2Cross = -1.0;
				this.mLenCross2To = -1.0;
				this.mCrossToIndex = -1;
				this.mPreCrossToTimeX10 = -1;
			}
			return this.mCrossTimeMillis;
		}
		[global::IKVM.Attributes.HideFromJava]
		public static implicit operator global::java.io.Serializable(Pec value)
		{
			return global::java.io.Serializable.Cast(value);
		}
		[global::System.Security.SecurityCritical, global::IKVM.Attributes.HideFromJava]
		protected virtual void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			// Saving goes through IKVM's Java-style writeObject, and the protected constructor
			// below reads the fields back with readObject.
			global::ikvm.@internal.Serialization.writeObject(this, info);
		}
		void global::System.Runtime.Serialization.ISerializable.GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			this.GetObjectData(info, context);
		}
		[global::IKVM.Attributes.HideFromJava]
		protected Pec(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			global::ikvm.@internal.Serialization.readObject(this, info);
		}
		// Endpoints 1 and 2 are in 1/128 arc-seconds. X is longitude and Y latitude, as
		// setPecByDeg's parameter names show.
		public long mLonX1_128;
		public long mLatY1_128;
		public long mLonX2_128;
		public long mLatY2_128;
		public int mPecId;
		// The midpoint of the two endpoints, kept in step by calcCenterPoint.
		public long mLonXC_128;
		public long mLatYC_128;
		// The crossing point from the last positive getCrossTime. A later call that finds no
		// crossing leaves it as it was.
		public long mLonXCross_128;
		public long mLatYCross_128;
		public double mLenFrom2Cross;
		public double mLenCross2To;
		// The result of the last getCrossTime call, -1 when that call was skipped or found no
		// crossing.
		public double mCrossTimeMillis;
		public int mCrossToIndex;
		// The direction and speed pairs from the optional text fields, -1 when absent or
		// unparsable.
		public int mDirection;
		public int mDirWidth;
		public float mSpdKmh;
		public float mSpdKmhWidth;
		public int mMode;
		// The packed time of day of the last crossing's to fix, or -1. It drives the skip rule in
		// the getCrossTime methods.
		private int mPreCrossToTimeX10;
		private global::java.util.Date dt;
		internal global::java.util.Calendar cal;
		private const long serialVersionUID = 1L;
		// NODEF equals the -1 used as the "not set" value in the fields above.
		public const short NODEF = -1;
		public const int ORIGIN = 0;
		public const int PEC = 1;
		public const int CTRL_LINE = 2;
	}
}
