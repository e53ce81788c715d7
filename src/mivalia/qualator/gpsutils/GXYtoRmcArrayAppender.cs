/*
 * Derives per-sample longitudinal and lateral acceleration, in units of g, from a list of GPS RMC
 * samples and writes them into each sample's mGx and mGy fields. setCarStatusArray stores the list
 * and runs updateGX, which differentiates speed over time, then updateGY. For each interior
 * sample, updateGY calls getYG_check to fit a circle through the points two samples before and
 * after. It turns speed and radius into v²/r, signs the result by the change in heading and
 * smooths it. Some smoothing state lives in locals that reset on each pass; m_preSpd, m_preTime,
 * preGy and check_count are fields that carry over between calls on the same instance.
 */
using System;

namespace jp.mivalia.qualator.gpsutils
{

	public class GXYtoRmcArrayAppender : java.lang.Object
	{

		/// <summary>
		/// Weight of the previous value in the first-order filters; against a new-sample weight of
		/// 0.2, a value of 0.4 makes each new value count for one third.
		/// </summary>
		protected internal double m_filter;

		/// <summary>
		/// Neighbour distance in samples for the circle fit; samples closer than this to either end
		/// of the list get mGy 0.
		/// </summary>
		protected internal int m_ofs;

		private double m_preSpd;

		private double m_preTime;

		private double preGy;

		internal java.util.ArrayList m_ary;

		private int check_count;

		public GXYtoRmcArrayAppender()
		{
			//  調整項
			m_filter = 0.4;

			// -1 marks that no previous sample has been seen, so the first sample handled by
			// updateGX gets mGx 0.
			m_preSpd = -1;
			m_preTime = -1;
			m_ofs = 2;
			preGy = 0;
			m_ary = null;
			check_count = 0;
		}

		/// <summary>
		/// Computes both axes in place on the given list; the list must not be empty, because
		/// updateGX reads element 0 unconditionally.
		/// </summary>
		public virtual void setCarStatusArray(java.util.ArrayList ary)
		{
			m_ary = ary;
			updateGX();
			updateGY();
		}

		/// <summary>
		/// Converts speed from km/h to m/s by dividing by 3.6, divides by the time step and by 9.8
		/// to give g, then smooths. Example: 36 to 39.6 km/h over 0.2 s is 5 m/s², about 0.51 g;
		/// with preRR 0 the filter gives 0.17 g. m_preSpd and m_preTime are fields, so a later call
		/// starts from the last sample of the earlier list.
		/// </summary>
		protected internal virtual void updateGX()
		{
			int size = m_ary.size();
			double preRR = 0;
			AsGpsRmcLeaf jj = (AsGpsRmcLeaf)m_ary.get(0);
			for (int i = 0; i < size; i++)
			{
				AsGpsRmcLeaf tmp = (AsGpsRmcLeaf)m_ary.get(i);

				double sp = (tmp.getSpdKmh());
				double sec = tmp.getGpsMillis() / 1000.0;
				if (m_preSpd == -1)
				{
					tmp.mGx = 0;
				}
				else
				{
					// minus g;
					double dsec = (sec - m_preTime);
					// A repeated timestamp would divide by zero, so the nominal 0.2 s step is used
					// instead.
					if (sec - m_preTime == 0)
					{
						dsec = 0.2;
					}
					double ret = (sp - m_preSpd) / 3.6 / dsec;
					ret = ret / 9.8;

					// filter;
					ret = ((0.2 * ret + m_filter * preRR) / (m_filter + 0.2));

					preRR = ret;

					tmp.mGx = (float)ret;
				}

				m_preSpd = sp;
				m_preTime = sec;
			}
		}

		/// <summary>
		/// preSpd and preRR are passed into getYG_check and replaced by its outputs, which chains
		/// the speed and radius filters across samples. The result is negated before it is stored
		/// in mGy, and the first ten results over the instance's lifetime are printed along with
		/// the filtered radius.
		/// </summary>
		protected internal virtual void updateGY()
		{
			int size = m_ary.size();

			double preSpd = 0;
			double preRR = 1;
			GxyOutParam @out = new GxyOutParam(this);
			for (int i = 0; i < size; i++)
			{
				AsGpsRmcLeaf tmp = (AsGpsRmcLeaf)m_ary.get(i);

				// With m_ofs 2 and 10 samples, indices 0, 1, 8 and 9 get 0 and indices 2 through 7
				// are computed, so every i ± 2 read stays inside the list.
				if (i < m_ofs || i >= (size - m_ofs))
				{
					tmp.mGy = 0;
				}
				else
				{
					@out.spd = 0;
					@out.gy = 0;
					preRR = getYG_check(preSpd, preRR, i, tmp, @out);
					tmp.mGy = (float)(-1D * @out.gy);

					preSpd = @out.spd;
					if (check_count < 10)
					{
						check_count++;
						java.lang.System.@out.println("R\t" + java.lang.Float.toString(tmp.mGy) + "\t" + java.lang.Double.toString(preRR));
					}
				}
			}
		}

		/// <summary>
		/// Carries results out of getYG and getYG_check: filtered speed in spd, lateral g in gy,
		/// radius in r (getYG_check) and heading change in degrees in tmpdeg (getYG).
		/// </summary>
		public sealed class GxyOutParam : java.lang.Object
		{
			private readonly GXYtoRmcArrayAppender outerInstance;

			internal GxyOutParam(GXYtoRmcArrayAppender @out) : base()
			{
				this.outerInstance = @out;
				spd = 0;
				gy = 0;
				r = 0;
				tmpdeg = 0;
			}

			internal double spd;

			internal double gy;

			internal double tmpdeg;

			internal double r;
		}

		/// <summary>
		/// Same computation as getYG_check, except that the radius is held in gy until it is
		/// converted, any zero radius becomes 100000 (not only one from zero area), and the heading
		/// change is left in tmpdeg.
		/// </summary>
		protected internal virtual double getYG(double preSpd, double preRR, int i, AsGpsRmcLeaf rmc, GxyOutParam @out)
		{
			@out.spd = rmc.getSpdKmh() * 0.2777777777777778;
			@out.gy = 0;

			AsGpsRmcLeaf L0 = (AsGpsRmcLeaf)m_ary.get(i - m_ofs);
			AsGpsRmcLeaf L1 = (AsGpsRmcLeaf)m_ary.get(i + m_ofs);
			double l0 = FLSingleton.getLineLength128(L0.getLongtitude128(), L0.getLatitude128(), rmc.getLongtitude128(), rmc.getLatitude128());
			double l1 = FLSingleton.getLineLength128(L1.getLongtitude128(), L1.getLatitude128(), rmc.getLongtitude128(), rmc.getLatitude128());
			double l2 = FLSingleton.getLineLength128(L0.getLongtitude128(), L0.getLatitude128(), L1.getLongtitude128(), L1.getLatitude128());
			double rum = java.lang.Math.sqrt(java.lang.Math.abs((l0 + l1 + l2) * (l1 + l2 - l0) * (l0 - l1 + l2) * (l0 + l1 - l2)));
			// l1 l0 l2
			double dst = 0;

			AsGpsRmcLeaf L00 = (AsGpsRmcLeaf)m_ary.get(i);
			AsGpsRmcLeaf L11 = (AsGpsRmcLeaf)m_ary.get(i + 1);

			dst = dst + FLSingleton.getLineLength128(L00.getLongtitude128(), L00.getLatitude128(), L11.getLongtitude128(), L11.getLatitude128());

			double tiz = 0.2;
			double v0 = dst / tiz;
			@out.spd = v0;
			// 補正する

			// R = ∠a/2π r=l2*l1*l0/ru
			// ru=√((l1+l2+l0)(l2+l0-l1)(l1-l2+l0)(l1+l2-l0))
			if (rum == 0)
			{
				@out.gy = 0;
			}
			else
			{
				@out.gy = (l0 * l1 * l2 / rum);
			}
			if (@out.gy == 0)
			{
				// 100000 makes v²/r, and so the lateral g, close to zero.
				@out.gy = 100000;
			}

			// filter;
			@out.gy = ((0.2 * @out.gy + 0.02 * preRR) / 0.22);

			preRR = @out.gy;

			@out.spd = ((0.2 * @out.spd + m_filter * preSpd) / (m_filter + 0.2));

			@out.gy = (@out.spd * @out.spd / @out.gy / 9.8);

			// 下方修正する
			AsGpsRmcLeaf L4 = (AsGpsRmcLeaf)m_ary.get(i - 2);
			AsGpsRmcLeaf L5 = (AsGpsRmcLeaf)m_ary.get(i + 0);
			// ここから角度の算出

			@out.tmpdeg = 0;
			double la = FLSingleton.getLineLength128(L4.getLongtitude128(), L4.getLatitude128(), L5.getLongtitude128(), L5.getLatitude128());
			double lb = FLSingleton.getLineLength128(L4.getLongtitude128(), L5.getLatitude128(), L5.getLongtitude128(), L5.getLatitude128());
			if (L4.getLongtitude128() > L5.getLongtitude128())
			{
				lb = lb * -1;
			}
			if (L4.getLatitude128() > L5.getLatitude128())
			{
				lb = lb * -1;
			}
			L4 = L5;
			L5 = (AsGpsRmcLeaf)m_ary.get(i + 2);
			double r0 = java.lang.Math.asin(lb / la);
			double lc = FLSingleton.getLineLength128(L4.getLongtitude128(), L4.getLatitude128(), L5.getLongtitude128(), L5.getLatitude128());
			double ld = FLSingleton.getLineLength128(L4.getLongtitude128(), L5.getLatitude128(), L5.getLongtitude128(), L5.getLatitude128());
			if (L4.getLongtitude128() > L5.getLongtitude128())
			{
				ld = ld * -1;
			}
			if (L4.getLatitude128() > L5.getLatitude128())
			{
				ld = ld * -1;
			}
			double rr = java.lang.Math.asin(ld / lc);

			@out.tmpdeg = 360 * ((rr - r0) / (2 * Math.PI));
			// 角度が大きすぎるときは調整
			if (@out.tmpdeg < -100)
			{
				@out.tmpdeg = @out.tmpdeg + 180;
			}
			if (@out.tmpdeg > 100)
			{
				@out.tmpdeg = @out.tmpdeg - 180;
			}

			if (@out.tmpdeg < 0)
			{
				@out.gy = -1 * System.Math.Abs(@out.gy);
			}

			// 調整する
			if (@out.gy > 2)
			{
				@out.gy = 2;
			}
            if (@out.gy < -2)
            {
                @out.gy = -2;
            }

            // Yはフィルターちょっときつめに;
            @out.gy = ((0.2 * @out.gy + 0.5 * m_filter * preGy) / (0.5 * m_filter + 0.2));

			preGy = @out.gy;

				return preRR;
		}

		/// <summary>
		/// Returns the filtered radius for the caller to pass back as preRR; out.spd receives the
		/// filtered speed and out.gy the signed, clamped, smoothed lateral g. It reads samples i-2
		/// through i+2 (via m_ofs and fixed offsets of 2), so i must lie between 2 and size-3.
		/// </summary>
		protected internal virtual double getYG_check(double preSpd, double preRR, int i, AsGpsRmcLeaf rmc, GxyOutParam @out)
		{
			@out.spd = rmc.getSpdKmh() * 0.2777777777777778;
			@out.gy = 0;

			AsGpsRmcLeaf L0 = (AsGpsRmcLeaf)m_ary.get(i - m_ofs);
			AsGpsRmcLeaf L1 = (AsGpsRmcLeaf)m_ary.get(i + m_ofs);
			double l0 = FLSingleton.getLineLength128(L0.getLongtitude128(), L0.getLatitude128(), rmc.getLongtitude128(), rmc.getLatitude128());
			double l1 = FLSingleton.getLineLength128(L1.getLongtitude128(), L1.getLatitude128(), rmc.getLongtitude128(), rmc.getLatitude128());
			double l2 = FLSingleton.getLineLength128(L0.getLongtitude128(), L0.getLatitude128(), L1.getLongtitude128(), L1.getLatitude128());
			// rum is four times the triangle's area by Heron's formula, so l0*l1*l2/rum is the
			// radius of the circle through the three points; abs keeps the sqrt input
			// non-negative.
			double rum = java.lang.Math.sqrt(java.lang.Math.abs((l0 + l1 + l2) * (l1 + l2 - l0) * (l0 - l1 + l2) * (l0 + l1 - l2)));
			// l1 l0 l2
			double dst = 0;

			AsGpsRmcLeaf L00 = (AsGpsRmcLeaf)m_ary.get(i);
			AsGpsRmcLeaf L11 = (AsGpsRmcLeaf)m_ary.get(i + 1);

			dst = dst + FLSingleton.getLineLength128(L00.getLongtitude128(), L00.getLatitude128(), L11.getLongtitude128(), L11.getLatitude128());

			double tiz = 0.2;
			// Speed is taken from the distance to the next sample over an assumed 0.2 s step,
			// replacing the reported speed assigned above.
			double v0 = dst / tiz;

			@out.spd = v0;
			// 補正する

			if (rum == 0)
			{
				// Collinear points give zero area, so a large radius stands in and the resulting
				// lateral g is near zero.
				@out.r = 100000;
			}
			else
			{
				@out.r = (l0 * l1 * l2 / rum);
			}

			// filter;
			@out.r = ((0.2 * @out.r + 0.02 * preRR) / 0.22);

			// The filter above weights the new radius 0.2 against 0.02 for the previous one, so
			// the new value counts for about 91 percent.
			preRR = @out.r;

			@out.spd = ((0.2 * @out.spd + m_filter * preSpd) / (m_filter + 0.2));

			// Centripetal acceleration v²/r divided by 9.8 gives g; for example, 10 m/s on a 50 m
			// radius gives 2 m/s², about 0.2 g.
			@out.gy = (@out.spd * @out.spd / @out.r / 9.8);

			// 下方修正する
			AsGpsRmcLeaf L4 = (AsGpsRmcLeaf)m_ary.get(i - 2);
			AsGpsRmcLeaf L5 = (AsGpsRmcLeaf)m_ary.get(i + 0);
			// ここから角度の算出

			@out.tmpdeg = 0;
			double la = FLSingleton.getLineLength128(L4.getLongtitude128(), L4.getLatitude128(), L5.getLongtitude128(), L5.getLatitude128());
			// lb spans from L4's longitude to L5's longitude along L5's latitude, the east-west
			// part of the step. The two comparisons below set its sign, and asin(lb/la) then gives
			// the step's angle.
			double lb = FLSingleton.getLineLength128(L4.getLongtitude128(), L5.getLatitude128(), L5.getLongtitude128(), L5.getLatitude128());
			if (L4.getLongtitude128() > L5.getLongtitude128())
			{
				lb = lb * -1;
			}
			if (L4.getLatitude128() > L5.getLatitude128())
			{
				lb = lb * -1;
			}
			L4 = L5;
			L5 = (AsGpsRmcLeaf)m_ary.get(i + 2);
			double r0 = java.lang.Math.asin(lb / la);
			double lc = FLSingleton.getLineLength128(L4.getLongtitude128(), L4.getLatitude128(), L5.getLongtitude128(), L5.getLatitude128());
			double ld = FLSingleton.getLineLength128(L4.getLongtitude128(), L5.getLatitude128(), L5.getLongtitude128(), L5.getLatitude128());
			if (L4.getLongtitude128() > L5.getLongtitude128())
			{
				ld = ld * -1;
			}
			if (L4.getLatitude128() > L5.getLatitude128())
			{
				ld = ld * -1;
			}
			double rr = java.lang.Math.asin(ld / lc);

			// Heading change from the i-2→i step to the i→i+2 step, in degrees; because asin spans
			// only ±90, a difference beyond ±100 is shifted by 180, so -150 becomes 30.
			double degx = 360 * ((rr - r0) / (2 * Math.PI));
			// 角度が大きすぎるときは調整
			if (degx < -100)
			{
				degx = degx + 180;
			}
			if (degx > 100)
			{
				degx = degx - 180;
			}

			// Only a negative heading change flips the sign; otherwise gy keeps the sign of v²/r.
			if (degx < 0)
			{
				@out.gy = -1 * System.Math.Abs(@out.gy);
			}

			// 調整する
			if (@out.gy > 2)
			{
				@out.gy = 2;
			}
            if (@out.gy < -2)
            {
                @out.gy = -2;
            }

            // Yはフィルターちょっときつめに;
            @out.gy = ((0.2 * @out.gy + 0.5 * m_filter * preGy) / (0.5 * m_filter + 0.2));

			// With m_filter 0.4 the final filter averages the new and previous lateral g equally,
			// so 1.0 after 0 gives 0.5. preGy is a field, so this chain continues across calls and
			// is shared by getYG and getYG_check.
			preGy = @out.gy;

			return preRR;
		}

		// オリジナル
		// 進行方向を曲がっているときのみ見る仕様
		protected internal virtual void updateGY_org()
		{
			// Same loop as updateGY but drives getYG, clears tmpdeg before each call and prints
			// only the lateral g.
			int size = m_ary.size();
			AsGpsRmcLeaf jj = (AsGpsRmcLeaf)m_ary.get(0);

			double preSpd = 0;
			double preRR = 1;
			GxyOutParam @out = new GxyOutParam(this);
			for (int i = 0; i < size; i++)
			{
				AsGpsRmcLeaf tmp = (AsGpsRmcLeaf)m_ary.get(i);

				if (i < m_ofs || i >= (size - m_ofs))
				{
					tmp.mGy = 0;
				}
				else
				{
					@out.spd = 0;
					@out.gy = 0;
					@out.tmpdeg = 0;
					preRR = getYG(preSpd, preRR, i, tmp, @out);
					tmp.mGy = (float)(-1D * @out.gy);

					preSpd = @out.spd;
					if (check_count < 10)
					{
						check_count++;
						java.lang.System.@out.println("R:" + java.lang.Float.toString(tmp.mGy));
					}
				}
			}
		}
	}
}
