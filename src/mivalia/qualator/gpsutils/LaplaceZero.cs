/*
 * Corrects a recorded track against reference lines. The constructor checks that the track file
 * and the reference CSV exist and sets stat, and doZero or doZeroCircuit runs only when stat is
 * STAT_INIT. Either method loads the points into m_RmcArray and reads the CSV into pecAry. It then
 * finds each pair of consecutive points that crosses a line and whose crossing time lies within 2
 * seconds of a recorded time, and takes the offset between the line's reference point and the
 * point interpolated at that time. calibrate spreads these offsets over the points between
 * crossings and records its last span in preCalibrateIndex and the post offsets; postCalibrate
 * carries the last offset forward. saveCalibratedData then writes a header and all points to the
 * output path.
 */
using System;
using java.io;

namespace jp.mivalia.qualator.gpsutils
{
	public class LaplaceZero : java.lang.Object
	{
		/// <summary>
		/// Path of the track file read by parseDp3File; it stays empty when the constructor rejects
		/// its inputs.
		/// </summary>
		private string input;
		/// <summary>
		/// Path written by saveCalibratedData; the constructor stores it without checking it.
		/// </summary>
		private string output;
		/// <summary>
		/// Path of the reference CSV read by doZero and doZeroCircuit.
		/// </summary>
		private string peccsv;
		/// <summary>
		/// One of the STAT_ constants. Only the constructor sets it, and doZero and doZeroCircuit
		/// return at once unless it is STAT_INIT.
		/// </summary>
		private int stat = STAT_NO_INIT;
		/// <summary>
		/// Set by doZero when a crossing is matched to a bracketing segment, and by doZeroCircuit
		/// when a span is calibrated; getIsModified reports it.
		/// </summary>
		private bool isModified = false;

		/// <summary>
		/// Crossings collected by doZeroCircuit in the order found, which is by rising point index;
		/// the second pass of doZeroCircuit picks its neighbours by position in this list.
		/// </summary>
		[global::IKVM.Attributes.SignatureAttribute(
			"Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/LaplaceZero$DiffHolder;>;")]
		private global::java.util.ArrayList diffArray = new global::java.util.ArrayList();
		/// <summary>
		/// End index of the last span calibrate applied, or -1 before any span. calibrate uses it
		/// in its back-fill test, and postCalibrate starts from it.
		/// </summary>
		private int preCalibrateIndex = -1;
		/// <summary>
		/// Offsets at the end of the last calibrated span, in the same units as the point
		/// coordinates; postCalibrate adds them to the trailing points.
		/// </summary>
		private int postDlonX128;
		private int postDlatY128;

		/// <summary>
		/// Reference lines with their recorded times, rebuilt from the CSV at the start of each
		/// doZero or doZeroCircuit.
		/// </summary>
		[global::IKVM.Attributes.SignatureAttribute("Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/LaplaceZero$PecCalibrateData;>;")]
		private global::java.util.ArrayList pecAry;

		/// <summary>
		/// Track points in file order. Each parseDp3File call replaces the list, and every
		/// correction edits these point objects in place before ToDp3Binary writes them.
		/// </summary>
		[global::IKVM.Attributes.SignatureAttribute("Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/AsGpsRmcLeaf;>;")]
		private global::java.util.ArrayList m_RmcArray;

		/// <summary>
		/// Negative codes the constructor leaves in stat when the track file or the CSV file is
		/// missing; the track file is checked first.
		/// </summary>
		public const int STAT_ERR_INPUT_FILE_NOT_EXIST = -1;
		public const int STAT_ERR_PEC_FILE_NOT_EXIST = -2;

		/// <summary>
		/// stat holds STAT_NO_INIT only until the constructor finishes, because every path through
		/// the constructor replaces it.
		/// </summary>
		public const int STAT_NO_INIT = 0;
		public const int STAT_OK = 1;
		public const int STAT_INIT = 2;

		/// <summary>
		/// Track file name without its extension; ToDp3Binary writes its first 13 characters into
		/// the header.
		/// </summary>
		private string fileNameNoExt;
		/// <summary>
		/// Read from the track header by parseDp3File.
		/// </summary>
		private string macAddress;

		/// <summary>
		/// Loads the track file into a new m_RmcArray, one point per readPointAsRmc call, until the
		/// parser returns an empty string. A missing file or a read error is swallowed and leaves
		/// the points read so far, possibly none, so callers go on with a shorter or empty track.
		/// fileNameNoExt is set even when the file cannot be opened.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[] {
				161, 248, 113, 103, 113, 113, 135, 107, 128, 103, 103, 103, 140, 104, 133, 115, 232,
				61, 234, 69, 127, 7, 107, 129})]
		private void parseDp3File()
		{
			File file = new File(input);

			// Strips a trailing .mivalia or .MIVALIA; the unescaped dot matches any character.
			string file_name_no_ext = file.getName();
			file_name_no_ext = global::java.lang.String.instancehelper_replaceAll(
				file_name_no_ext, ".mivalia$", "");
			file_name_no_ext = global::java.lang.String.instancehelper_replaceAll(
				file_name_no_ext, ".MIVALIA$", "");
			fileNameNoExt = file_name_no_ext;

			m_RmcArray = new global::java.util.ArrayList();

			try
			{
				FileInputStream fXML = new FileInputStream(file);
				Dp3BinParser dbp = new Dp3BinParser(fXML);
				dbp.parseHeader();
				macAddress = dbp.getMacAddressString();

				String rmcLine = dbp.readPointAsRmc();
				while (rmcLine.Length > 0)
				{
					m_RmcArray.add(new global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf(rmcLine));
					rmcLine = dbp.readPointAsRmc();
				}
				fXML.close();
			}
			catch (FileNotFoundException)
			{
			}
			catch (IOException)
			{
			}
		}

		/// <summary>
		/// Adds to the points from iLonIdx up to, but not including, iLatIdx an offset that moves
		/// linearly from (preDlon, preDlat) to (postDlon, postDlat). For example, iLonIdx 10,
		/// iLatIdx 14, preDlon 0 and postDlon 8 give a step of 2, so points 10 to 13 move by 0, 2,
		/// 4 and 6. Point 14 is left to the next span, which starts at it. The int cast truncates
		/// each sum toward zero.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[] {
				161, 100, 101, 108, 106, 107, 127, 16, 127, 2, 31, 30, 229, 69,
				143, 125, 138, 116, 127, 0, 124, 116, 111, 240, 57, 238, 74, 136, 116, 126, 255, 0,
				60, 235, 70, 103, 104, 104
			})]
		private void calibrate(int iLonIdx, int iLatIdx, int preDlon, int preDlat, int postDlon, int postDlat)
		{
			// Span length in points, with iLonIdx as the start index and iLatIdx as the end index.
			// A span of zero or less returns without changing anything and does not update
			// preCalibrateIndex.
			double tDiffIndex = iLatIdx - iLonIdx;
			if (tDiffIndex <= 0)
			{
				return;
			}
			// The division is done in double, so the step per point can be fractional.
			double incLonPerIndex = (postDlon - preDlon) / tDiffIndex;
			double incLatPerIndex = (postDlat - preDlat) / tDiffIndex;
			// Trace line on standard output; it does not affect the result.
			global::java.lang.System.@out.println("calibrate:" + iLonIdx + "-" + iLatIdx + "  " + preDlon + "," + preDlat + " // " + postDlon + "," + postDlat + " // " +
			                                      global::java.lang.String.valueOf(incLonPerIndex) + "," + global::java.lang.String.valueOf(incLatPerIndex));
			// When more than 25 points lie between the previous span's end and this start, the
			// start offset is also applied backwards. The loop goes down from iLonIdx - 1 and
			// stops before index preCalibrateIndex + 1, before index 0, or at the first point more
			// than 5 seconds from the start point's time. While preCalibrateIndex is -1, this
			// happens for any start index above 24.
			if ((iLonIdx - preCalibrateIndex) > 25)
			{
				double preCalibStartTime =
					global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf.convTimex10ToAbsSec(
						((AsGpsRmcLeaf) m_RmcArray.get(iLonIdx)).getTimeX10());
				for (int i = iLonIdx - 1; i > 0; --i)
				{
					if (i <= (preCalibrateIndex + 1))
					{
						break;
					}
					double absSec = global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf.convTimex10ToAbsSec(((AsGpsRmcLeaf) m_RmcArray.get(i)).getTimeX10());
					// The distance is measured from the span's start point, not from the
					// neighbouring point.
					if (global::java.lang.Math.abs(absSec - preCalibStartTime) > 5)
					{
						break;
					}
					global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf rmcLeaf = (AsGpsRmcLeaf) m_RmcArray.get(i);
					rmcLeaf.m_LonX128 = rmcLeaf.m_LonX128 + preDlon;
					rmcLeaf.m_LatY128 = rmcLeaf.m_LatY128 + preDlat;
				}
			}
			for (int i = iLonIdx; i < iLatIdx; ++i)
			{
				global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf rmcLeaf =
					(global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf) m_RmcArray.get(i);
				rmcLeaf.m_LonX128 = (int) (rmcLeaf.m_LonX128 + (preDlon + (incLonPerIndex*(i - iLonIdx))));
				rmcLeaf.m_LatY128 = (int) (rmcLeaf.m_LatY128 + (preDlat + (incLatPerIndex*(i - iLonIdx))));
			}

			// Kept for postCalibrate and for the back-fill test in the next call.
			preCalibrateIndex = iLatIdx;
			postDlonX128 = postDlon;
			postDlatY128 = postDlat;
		}

		/// <summary>
		/// Adds the last span's end offsets to the point at preCalibrateIndex and the points after
		/// it, stopping at the first gap of more than 5 seconds between consecutive points. The
		/// point at preCalibrateIndex is included because calibrate leaves the end point of its
		/// span unchanged. Callers run this only when preCalibrateIndex is not -1, since get(-1)
		/// would throw.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[]
			{
				161, 80, 127, 3, 140, 119, 104, 118, 133, 115, 116, 116, 226, 54, 245, 76
			})]
		private void postCalibrate()
		{
			double absSecPre = global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf.convTimex10ToAbsSec(
				((AsGpsRmcLeaf) m_RmcArray.get(preCalibrateIndex)).getTimeX10());
			for (int i = preCalibrateIndex; i < m_RmcArray.size(); ++i)
			{
				int t10 =
					((global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf) m_RmcArray.get(i)).getTimeX10();
				double absSec = global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf.convTimex10ToAbsSec(t10);
				// absSecPre moves forward with each point, so the gap is measured between
				// neighbours. A track with no such gap is shifted all the way to its last point.
				if (global::java.lang.Math.abs(absSec - absSecPre) > 5)
				{
					break;
				}
				global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf rmcLeaf =
					(global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf) m_RmcArray.get(i);
				rmcLeaf.m_LonX128 = rmcLeaf.m_LonX128 + postDlonX128;
				rmcLeaf.m_LatY128 = rmcLeaf.m_LatY128 + postDlatY128;
				absSecPre = absSec;
			}
		}

		/// <summary>
		/// Rebuilds targetDiff's offset from two parts: the component of its own offset across its
		/// reference line, and the component of helperDiff's offset along that line. If the line's
		/// two ends share y and the first end has the larger x, the angle is 0. Then target (10, 4)
		/// with helper (7, -3) gives (7, 4). targetDiff is changed in place and returned; a null
		/// helper returns it unchanged.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[]
			{
				161, 31, 104, 102, 102, 102, 102, 155, 109, 109, 133, 109, 141, 155, 109, 109, 133,
				109, 141, 125, 61, 231, 78, 127, 34, 127, 34, 127, 34, 127, 35, 116, 149
			})]
		private DiffHolder updateDiffHolderByHelperInfo(DiffHolder targetDiff, DiffHolder helperDiff)
		{
			if (helperDiff == null)
			{
				return targetDiff;
			}

			// Angle of the reference line from the x axis, signed, so that a falling line is not
			// mirrored into a rising one.
			double lineRad = global::java.lang.Math.atan2(targetDiff.pec.mLatY1_128 - targetDiff.pec.mLatY2_128,
				targetDiff.pec.mLonX1_128 - targetDiff.pec.mLonX2_128);
			// psx and psy project the target offset onto the line's normal (-sin, cos), using sin
			// times cos equal to half of sin of twice the angle.
			double psx = (targetDiff.diffLonX128*global::java.lang.Math.pow(global::java.lang.Math.sin(lineRad), 2) -
			              0.5*targetDiff.diffLatY128*global::java.lang.Math.sin(2*lineRad));
			double psy = (targetDiff.diffLatY128*global::java.lang.Math.pow(global::java.lang.Math.cos(lineRad), 2) -
			              0.5*targetDiff.diffLonX128*global::java.lang.Math.sin(2*lineRad));
			// pex and pey project the helper offset onto the line's direction (cos, sin).
			double pex = (helperDiff.diffLonX128*global::java.lang.Math.pow(global::java.lang.Math.cos(lineRad), 2) +
			              0.5*helperDiff.diffLatY128*global::java.lang.Math.sin(2*lineRad));
			double pey = (helperDiff.diffLatY128*global::java.lang.Math.pow(global::java.lang.Math.sin(lineRad), 2) +
			              0.5*helperDiff.diffLonX128*global::java.lang.Math.sin(2*lineRad));

			// The cast truncates each sum toward zero.
			targetDiff.diffLonX128 = (int) (psx*1.0 + pex);
			targetDiff.diffLatY128 = (int) (psy*1.0 + pey);

			return targetDiff;
		}

		/// <summary>
		/// Writes a 256-byte header followed by the point records from org up to, but not
		/// including, dst. The header holds little-endian ints from flip4, two 8-byte runs of the
		/// character '0', and up to 13 file-name characters padded with zero bytes to byte 128.
		/// After these come the data start and end positions and a table of 15 date entries. org
		/// must be a valid index of m_RmcArray.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[]
			{
				161, 147, 102, 102, 127, 3, 109, 135, 114, 117, 146, 115, 241, 57, 234, 77, 98,
				96, 117, 113, 113, 124, 136, 8, 203, 100, 136, 8, 203, 164, 109, 136, 110, 107,
				228, 60, 237, 73, 136, 103, 228, 61, 239, 70, 117, 110, 178, 104, 99, 137, 135,
				137, 123, 114, 255, 9, 60, 236, 70, 137, 107, 235, 61, 255, 16, 70, 101, 130, 199,
				135, 23, 200
			})]
		public virtual void ToDp3Binary(global::java.io.DataOutputStream bw, int org, int dst)
		{
			// Lists the date of org and of each point whose date differs from its predecessor,
			// with that point's position counted from org. The two lists stay paired entry for
			// entry.
			global::java.util.ArrayList dateArray =
				new global::java.util.ArrayList();
			global::java.util.ArrayList offsSecArray =
				new global::java.util.ArrayList();
			dateArray.add((global::java.lang.Long.valueOf(((global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf) m_RmcArray.get(org))
				.m_date)));
			offsSecArray.add(global::java.lang.Integer.valueOf(0));
			int j;
			// j stops at dst - 2, so j + 1 reaches the last point written.
			for (j = org; j < dst - 1; ++j)
			{
				global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf iRmc = (AsGpsRmcLeaf) m_RmcArray.get(j);
				global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf jRmc = (AsGpsRmcLeaf) m_RmcArray.get(j + 1);
				if (iRmc.m_date != jRmc.m_date)
				{
					dateArray.add(global::java.lang.Long.valueOf(jRmc.m_date));
					offsSecArray.add(global::java.lang.Integer.valueOf(j + 1 - org));
				}
			}

			try
			{
				int allsize = 0;
				bw.write(flip4(256));
				allsize += 4;
				bw.write(flip4(0));
				allsize += 4;
				bw.write(flip4(0));
				allsize += 4;
				// 256 plus 16 per point; 100 points give 1856, the same value as lastPntPosition
				// below.
				bw.write(flip4((16*(dst - org)) + 256));
				allsize += 4;
				for (int b = 0; b < 8; ++b)
				{
					// write(int) keeps only the low byte, so this writes the character '0', not a
					// zero byte.
					bw.write('0');
				}
				allsize += 8;
				for (int b = 0; b < 8; ++b)
				{
					bw.write('0');
				}
				allsize += 8;
				char[] c_ar = this.fileNameNoExt.ToCharArray();
				for (int b = 0; b < c_ar.Length; ++b)
				{
					// Stops after index 12, so at most 13 characters are written, each reduced to
					// its low byte.
					if (b > 12)
					{
						break;
					}
					bw.write(c_ar[b]);
					allsize++;
				}
				// Pads with zero bytes from the end of the name up to byte 128. After the 32 fixed
				// bytes, a 5-character name gets 91 bytes of padding.
				for (int b = allsize; b < 128; ++b)
				{
					bw.write(0);
					allsize++;
				}
				bw.write(flip4(256));
				allsize += 4;
				// 256 is where the first point starts, and lastPntPosition adds 16 per point.
				int lastPntPosition = 256 + (dst - org)*16;
				bw.write(flip4(lastPntPosition));
				allsize += 4;

				// Only the last 15 dates fit. With 18 dates, from is 3, so the first three dates
				// and their offsets are dropped.
				int ai_max_size = dateArray.size();
				int from = 0;
				if (ai_max_size > 15)
				{
					from = ai_max_size - 15;
				}
				for (int i = from; i < ai_max_size; ++i)
				{
					// Each date is written as 20000000 plus m_date, cast to int.
					int ymd = 20000000;
					ymd += (int) ((global::java.lang.Long) (dateArray.get(i))).longValue();
					bw.write(flip4(ymd));
					allsize += 4;
					// Offsets are stored as the byte address of the record, 256 + 16 per point from
					// org, so a date change at the third point is written as 288.
					bw.write(flip4(256 + 16 * ((global::java.lang.Integer) (offsSecArray.get(i))).intValue()));
					allsize += 4;
				}
				// Fills the unused slots with zeros, so the table always takes 15 entries of 8
				// bytes and the header ends at byte 256.
				for (int i = ai_max_size; i < 15; ++i)
				{
					bw.writeInt(0);
					allsize += 4;
					bw.writeInt(0);
					allsize += 4;
				}
			}
			catch (global::System.Exception t)
			{
				// An exception that maps to a Java exception is printed and swallowed, and the
				// point records below are still written; one that maps to null is rethrown.
				global::java.lang.Exception ex =
					global::IKVM.Runtime.ByteCodeHelper.MapException<global::java.lang.Exception>(
						t, global::IKVM.Runtime.ByteCodeHelper.MapFlags.None);
				if (ex == null)
				{
					throw;
				}
				global::java.lang.Exception e = ex;
				e.printStackTrace();
			}
			// This loop is outside the try, so a failure while writing points reaches the caller.
			for (int i = org; i < dst; ++i)
			{
				((global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf) m_RmcArray.get(i))
					.ToDp3BinaryByMemberVals(bw);
			}
		}

		/// <summary>
		/// Returns the int's four bytes least significant first, reversing ByteBuffer's default
		/// big-endian order; 256 becomes 00 01 00 00.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[] {161, 235, 103, 103, 104, 107, 107, 107, 139})]
		private byte[] flip4(int a)
		{
			byte[] aa = new byte[4];
			global::java.nio.ByteBuffer tb = global::java.nio.ByteBuffer.allocate(4);
			tb.putInt(a);
			aa[0] = unchecked((byte) tb.array()[3]);
			aa[1] = unchecked((byte) tb.array()[2]);
			aa[2] = unchecked((byte) tb.array()[1]);
			aa[3] = unchecked((byte) tb.array()[0]);
			return aa;
		}

		/// <summary>
		/// Checks that the track file exists, then the CSV file. Only when both exist are all three
		/// paths stored and stat set to STAT_INIT. Otherwise stat gets the matching negative code
		/// and the paths stay empty.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[]
			{
				159, 172, 232, 51, 107, 107, 235, 70, 103, 231, 161, 165, 235, 81, 103, 103, 231,
				158, 78, 103, 107, 103, 129, 103, 107, 104, 129, 103, 103, 103, 103
			})]
		public LaplaceZero(string input, string output, string peccsv)
			: base()
		{
			// The paths start empty, so a rejected instance keeps none of the given paths.
			this.input = "";
			this.output = "";
			this.peccsv = "";

			File tmpInFile = new File(input);
			if (!(tmpInFile.exists()))
			{
				stat = STAT_ERR_INPUT_FILE_NOT_EXIST;
				return;
			}

			tmpInFile = new File(peccsv);
			if (!(tmpInFile.exists()))
			{
				stat = STAT_ERR_PEC_FILE_NOT_EXIST;
				return;
			}

			this.input = input;
			this.output = output;
			this.peccsv = peccsv;
			stat = STAT_INIT;
		}

		/// <summary>
		/// Matches each crossing of a reference line to a nearby recorded time. When two matched
		/// crossings are less than 300 seconds apart, calibrate interpolates offsets between them,
		/// and points after the last span get postCalibrate. The offset at a crossing is the line's
		/// C point minus the track point interpolated at the recorded time.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[]
			{
				3, 141, 102, 113, 107, 130, 103, 103, 104, 133, 238, 70, 147, 134, 141, 137, 133, 134,
				170, 232, 41, 228, 89, 134, 141, 102, 127, 7, 107, 129, 99, 103, 99, 99, 136, 116, 118,
				108, 108, 136, 115, 146, 140, 127, 18, 49, 133, 103, 110, 159, 26, 18, 167, 142, 121,
				99, 99, 142, 137, 116, 118, 121, 153, 133, 99, 227, 54, 247, 76, 133, 139, 116,
				118, 121, 153, 133, 99, 227, 54, 235, 78, 127, 13, 135, 103, 127, 28, 109, 135, 127, 31,
				127, 31, 255, 23, 69, 106, 119, 151, 147, 105, 36, 197, 100, 100, 100, 132, 133, 239,
				159, 175, 248, 58, 250, 160, 94, 140, 134
			})]
		public virtual void doZero()
		{
			if (!(this.stat.Equals(STAT_INIT)))
			{
				return;
			}

			parseDp3File();

			File peccsvFile = new File(peccsv);

			pecAry = new java.util.ArrayList();
			PecCalibrateData pecCalibrateData = null;

			try
			{
				FileReader fr = new FileReader(peccsvFile);
				BufferedReader br = new BufferedReader(fr);
				String line = br.readLine();
				// A line whose first field is not exactly "0" starts a new reference line built
				// from the whole line. A line starting with "0" adds its second field as a time to
				// the current reference line, and such lines before any other line are ignored. A
				// read failure is swallowed and leaves pecAry with whatever was read.
				while (!(line == null))
				{
					String[] curPecStr = global::java.lang.String.instancehelper_split(line, ",");
					if (0 != String.CompareOrdinal(curPecStr[0], "0"))
					{
						if ((!(pecCalibrateData == null)))
						{
							pecAry.add(pecCalibrateData);
						}
						pecCalibrateData = new PecCalibrateData(this, line);
					}
					else if ((!(pecCalibrateData == null)))
					{
						// A time that fails to parse throws out of doZero, because only file
						// errors are caught here.
						pecCalibrateData.appendTimeWithTimeShift(curPecStr[1]);
					}
					line = br.readLine();
				}
				if ((!(pecCalibrateData == null)))
				{
					// The last reference line has no following line to trigger its add, so it is
					// added after the loop.
					pecAry.add(pecCalibrateData);
				}
				br.close();
				fr.close();
			}
			catch (FileNotFoundException)
			{
			}
			catch (IOException)
			{
			}

			// dLonX128 holds the point index of the previous matched crossing, dTime its absolute
			// second, and preDlon and preDlat its offsets.
			int dLonX128 = -1;
			double dTime = 0;
			int preDlon = 0, preDlat = 0;
			// Each segment from point i to point i + 1 is tested against every reference line.
			for (int i = 0; i < m_RmcArray.size() - 1; ++i)
			{
				AsGpsRmcLeaf aRmcLeaf = (AsGpsRmcLeaf) m_RmcArray.get(i);
				AsGpsRmcLeaf bRmcLeaf = (AsGpsRmcLeaf) m_RmcArray.get(i + 1);
				if ((aRmcLeaf == null))
				{
					continue;
				}
				if ((bRmcLeaf == null))
				{
					continue;
				}
				for (int j = 0; j < pecAry.size(); ++j)
				{
					pecCalibrateData = (PecCalibrateData) pecAry.get(j);
					double tmpCross =
						pecCalibrateData.pec.getCrossTime(aRmcLeaf, bRmcLeaf);
					// A positive result from getCrossTime is taken as a crossing time in
					// milliseconds.
					if (0f < tmpCross)
					{
						global::java.lang.System.@out.println(aRmcLeaf.getTimeX10(
							) + "\t" + global::java.lang.String.valueOf(tmpCross) + "\t" + Pec.getCrossHHMMSSString(tmpCross));

						// Turns the crossing's milliseconds into an HHMMSS number in the default
						// time zone; 13:05:07.250 gives "130507.250", parsed as 130507.25.
						global::java.util.Calendar cal = global::java.util.Calendar.getInstance();
						cal.setTimeInMillis(((long) tmpCross));
						String hhmmss = global::java.lang.String.format("%02d%02d%06.3f", new object[] {
							global::java.lang.Integer.valueOf(cal.get(global::java.util.Calendar.HOUR_OF_DAY)),
							global::java.lang.Integer.valueOf(cal.get(global::java.util.Calendar.MINUTE)),
							global::java.lang.Double.valueOf(cal.get(global::java.util.Calendar.SECOND) + cal.get(global::java.util.Calendar.MILLISECOND) / 1000.0)});
						double pecHHMMSS = global::java.lang.Double.parseDouble(hhmmss);

						// The recorded time nearest the crossing within 2 seconds, or NOHIT (-1).
						double isExistNearCrossTime =
							pecCalibrateData.isExistNearCrossTime(global::java.lang.Double.valueOf(pecHHMMSS), global::java.lang.Double.valueOf(2));
						AsGpsRmcLeaf t0_rmc = null, t1_rmc = null;
						// A recorded time at or after the crossing is searched forward from
						// segment i, and an earlier one backward, for a segment whose two point
						// times bracket it. getTimeX10()/10.0 is compared directly with the HHMMSS
						// value. NOHIT is below any crossing time, so it takes the backward
						// branch. If no segment brackets the time, both ends end up null.
						if (pecHHMMSS <= isExistNearCrossTime)
						{
							for (int k = i; k < (m_RmcArray.size() - 1); ++k)
							{
								t0_rmc = (AsGpsRmcLeaf) m_RmcArray.get(k);
								t1_rmc = (AsGpsRmcLeaf) m_RmcArray.get(k + 1);
								if (((t1_rmc.getTimeX10()/10.0) >= isExistNearCrossTime) &&
								    ((t0_rmc.getTimeX10()/10.0) <= isExistNearCrossTime))
								{
									break;
								}
								t0_rmc = t1_rmc = null;
							}
						}
						else
						{
							// The backward search starts at the crossing's own segment, i to i + 1.
							for (int k = i; k >= 0; --k)
							{
								t0_rmc = (AsGpsRmcLeaf) m_RmcArray.get(k);
								t1_rmc = (AsGpsRmcLeaf) m_RmcArray.get(k + 1);
								if (((t1_rmc.getTimeX10()/10.0) >= isExistNearCrossTime) &&
								    ((t0_rmc.getTimeX10()/10.0) <= isExistNearCrossTime))
								{
									break;
								}

								t0_rmc = t1_rmc = null;
							}
						}
						global::java.lang.System.@out.print(global::java.lang.String.valueOf(pecHHMMSS) + "\t" + global::java.lang.String.valueOf(isExistNearCrossTime));

						if ((null != t1_rmc))
						{
							// Set for any bracketing segment, even when no calibration follows.
							isModified = true;
							global::java.lang.System.@out.println("\t" + t0_rmc.getTimeX10() + " - " + t1_rmc.getTimeX10());
							AsGpsRmcLeaf pRmcLeaf =
								AsGpsRmcLeaf.getIntermidiate(isExistNearCrossTime,
									t0_rmc, t1_rmc);
							if ((pRmcLeaf != null))
							{
								global::java.lang.System.@out.println(global::java.lang.String.valueOf(pecCalibrateData.pec.mLonXC_128) + "," +
								                  global::java.lang.String.valueOf(pecCalibrateData.pec.mLatYC_128));
								global::java.lang.System.@out.println(global::java.lang.String.valueOf(pecCalibrateData.pec.mLonXCross_128) +
								                  "," + global::java.lang.String.valueOf(pecCalibrateData.pec.mLatYCross_128));
								global::java.lang.System.@out.println(global::java.lang.String.valueOf(pRmcLeaf.getLonX128()) + "," +
								                  global::java.lang.String.valueOf(pRmcLeaf.getLatY128()));

								double absSec =
									AsGpsRmcLeaf.convHHMMSS_msToAbsSec(isExistNearCrossTime);
								// Offset from the interpolated point to the line's C point,
								// truncated to int.
								int p = (int) ((pecCalibrateData.pec.mLonXC_128
								                - pRmcLeaf.getLonX128()));
								int q = (int) ((pecCalibrateData.pec.mLatYC_128
								                - pRmcLeaf.getLatY128()));
								// For crossings matched at 36000 and 36090 seconds, the gap is 90,
								// so the points between them are shifted. A gap of 300 or more
								// only records this crossing as the start of the next span.
								if ((absSec - dTime) < 300)
								{
									calibrate(dLonX128, i, preDlon, preDlat, p, q);
								}
								// Stored whether or not calibrate ran, so each matched crossing
								// becomes the start of the next span.
								dTime = absSec;
								dLonX128 = i;
								preDlon = p;
								preDlat = q;
							}
						}
						else
						{
							global::java.lang.System.@out.println("");
						}
					}
				}
			}

			// postCalibrate needs at least one applied span.
			if (preCalibrateIndex != -1)
			{
				postCalibrate();
			}
		}

		/// <summary>
		/// Uses the same loading, CSV parsing and crossing search as doZero, but first stores every
		/// matched crossing in diffArray, with its offset to the line's Cross point rather than its
		/// C point. A second pass then calibrates only between crossings of lines whose mPecId is
		/// 1. Before that, it corrects each crossing's along-line part from its nearest
		/// neighbouring crossing in time. There is no 300-second limit between spans.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[]
			{
				160, 88, 141, 102, 113, 107, 130, 103, 103, 104, 133, 110, 147, 134, 141, 137, 133,
				134, 170, 232, 46, 228, 84, 134, 141, 102, 127, 7, 107, 129, 96, 102, 99, 99, 136,
				116, 118, 108, 108, 136, 115, 146, 140, 127, 18, 49, 133, 103, 110, 159, 26, 18, 167,
				142, 121, 99, 99, 142, 137, 116, 118, 121, 153, 133, 99, 227, 54, 247, 76, 133, 139,
				116, 118, 121, 153, 133, 99, 227, 54, 235, 78, 127, 13, 135, 127, 28, 109, 135, 127,
				31, 127, 31, 255, 23, 69, 170, 119, 247, 72, 109, 154, 99, 99, 100, 132, 133, 239, 159,
				171, 248, 58, 250, 160, 99, 99, 136, 116, 119, 107, 107, 99, 99, 136, 118, 159, 2,
				148, 118, 159, 2, 137, 140, 137, 172, 136, 99, 105, 201, 110, 46, 229, 71, 105, 105, 233,
				20, 248, 113, 140, 134
			})]
		public virtual void doZeroCircuit()
		{
			if (!(this.stat.Equals(STAT_INIT)))
			{
				return;
			}

			parseDp3File();

			File peccsvFile = new File(peccsv);

			pecAry = new java.util.ArrayList();
			PecCalibrateData pecCalibrateData = null;

			try
			{
				FileReader fr = new FileReader(peccsvFile);
				BufferedReader br = new BufferedReader(fr);
				String line = br.readLine();
				while (!(line == null))
				{
					String[] curPecStr = global::java.lang.String.instancehelper_split(line, ",");
					if (0 != String.CompareOrdinal(curPecStr[0], "0"))
					{
						if ((!(pecCalibrateData == null)))
						{
							pecAry.add(pecCalibrateData);
						}
						pecCalibrateData = new PecCalibrateData(this, line);
					}
					else if ((!(pecCalibrateData == null)))
					{
						// As in doZero, a time that fails to parse throws to the caller.
						pecCalibrateData.appendTimeWithTimeShift(curPecStr[1]);
					}
					line = br.readLine();
				}
				if ((!(pecCalibrateData == null)))
				{
					pecAry.add(pecCalibrateData);
				}
				br.close();
				fr.close();
			}
			catch (FileNotFoundException)
			{
			}
			catch (IOException)
			{
			}

			int dLonX128 = 0, dLatY128 = 0;
			for (int i = 0; i < (m_RmcArray.size() - 1); ++i)
			{
				AsGpsRmcLeaf aRmcLeaf = (AsGpsRmcLeaf) m_RmcArray.get(i);
				AsGpsRmcLeaf bRmcLeaf = (AsGpsRmcLeaf) m_RmcArray.get(i + 1);
				if ((aRmcLeaf == null))
				{
					continue;
				}
				if ((bRmcLeaf == null))
				{
					continue;
				}
				for (int j = 0; j < pecAry.size(); ++j)
				{
					pecCalibrateData = (PecCalibrateData) pecAry.get(j);
					double tmpCross =
						pecCalibrateData.pec.getCrossTime(aRmcLeaf, bRmcLeaf);
					if (0f < tmpCross)
					{
						global::java.lang.System.@out.println(aRmcLeaf.getTimeX10(
							) + "\t" + global::java.lang.String.valueOf(tmpCross) + "\t" + Pec.getCrossHHMMSSString(tmpCross));

						global::java.util.Calendar cal = global::java.util.Calendar.getInstance();
						cal.setTimeInMillis(((long) tmpCross));
						String hhmmss = global::java.lang.String.format("%02d%02d%06.3f", new object[] {
							global::java.lang.Integer.valueOf(cal.get(global::java.util.Calendar.HOUR_OF_DAY)),
							global::java.lang.Integer.valueOf(cal.get(global::java.util.Calendar.MINUTE)),
							global::java.lang.Double.valueOf(cal.get(global::java.util.Calendar.SECOND) + cal.get(global::java.util.Calendar.MILLISECOND) / 1000.0)});
						double pecHHMMSS = global::java.lang.Double.parseDouble(hhmmss);

						double isExistNearCrossTime =
							pecCalibrateData.isExistNearCrossTime(global::java.lang.Double.valueOf(pecHHMMSS), global::java.lang.Double.valueOf(2));
						AsGpsRmcLeaf t0_rmc = null, t1_rmc = null;
						if (pecHHMMSS <= isExistNearCrossTime)
						{
							for (int k = i;
							     k < (m_RmcArray.size() - 1);
							     ++k)
							{
								t0_rmc = (AsGpsRmcLeaf) m_RmcArray.get(k);
								t1_rmc = (AsGpsRmcLeaf) m_RmcArray.get(k + 1);
								if (((t1_rmc.getTimeX10()/10.0) >= isExistNearCrossTime) &&
								    ((t0_rmc.getTimeX10()/10.0) <= isExistNearCrossTime))
								{
									break;
								}
								t0_rmc = t1_rmc = null;
							}
						}
						else
						{
							for (int k = i; k >= 0; --k)
							{
								t0_rmc = (AsGpsRmcLeaf) m_RmcArray.get(k);
								t1_rmc = (AsGpsRmcLeaf) m_RmcArray.get(k + 1);
								if (((t1_rmc.getTimeX10()/10.0) >= isExistNearCrossTime) &&
								    ((t0_rmc.getTimeX10()/10.0) <= isExistNearCrossTime))
								{
									break;
								}
								t0_rmc = t1_rmc = null;
							}
						}
						global::java.lang.System.@out.print(global::java.lang.String.valueOf(pecHHMMSS) + "\t" + global::java.lang.String.valueOf(isExistNearCrossTime));

						if ((null != t1_rmc))
						{
							global::java.lang.System.@out.println("\t" + t0_rmc.getTimeX10() + " - " +
							                  t1_rmc.getTimeX10());
							AsGpsRmcLeaf pRmcLeaf =
								AsGpsRmcLeaf.getIntermidiate(isExistNearCrossTime,
									t0_rmc, t1_rmc);
							if ((pRmcLeaf != null))
							{
								global::java.lang.System.@out.println(global::java.lang.String.valueOf(pecCalibrateData.pec.mLonXC_128) +
								                  "," + global::java.lang.String.valueOf(pecCalibrateData.pec.mLatYC_128));
								global::java.lang.System.@out.println(global::java.lang.String.valueOf(pecCalibrateData.pec.mLonXCross_128) +
								                  "," +
								                  global::java.lang.String.valueOf(pecCalibrateData.pec.mLatYCross_128));
								global::java.lang.System.@out.println(global::java.lang.String.valueOf(pRmcLeaf.getLonX128()) + "," +
								                  global::java.lang.String.valueOf(pRmcLeaf.getLatY128()));

								// Offset from the interpolated point to the line's Cross point; i
								// is the index of the segment's first point.
								int dx =
									(int)
										(pecCalibrateData.pec.mLonXCross_128 - pRmcLeaf.getLonX128());
								int dy =
									(int)
										(pecCalibrateData.pec.mLatYCross_128 - pRmcLeaf.getLatY128());
								// The holder keeps a new Pec constructed from the line's Pec, and
								// the second pass reads mPecId and mCrossTimeMillis from it.
								Pec newp = new Pec(pecCalibrateData.pec);
								diffArray.add(new DiffHolder(this, i, dx, dy, newp));
								dLonX128 = dx;
								dLatY128 = dy;
							}
						}
						else
						{
							global::java.lang.System.@out.println("");
						}
					}
				}
			}

			// preI is the start index of the next span, -1 until the first crossing with mPecId 1
			// is seen.
			int preI = -1;
			for (int i = 0; i < diffArray.size(); ++i)
			{
				DiffHolder diffHolder = (DiffHolder) diffArray.get(i);
				// Crossings of other lines are never calibration points, but they can still act as
				// helpers for neighbouring entries.
				if (diffHolder.getPec().mPecId != 1)
				{
					continue;
				}

				// A missing neighbour keeps a distance of one day, 86400000 ms, so the neighbour
				// that exists is chosen.
				double time_diff_pre = (24*60*60*1000);
				double time_diff_post = (24*60*60*1000);
				DiffHolder diffHolder_pre = null, diffHolder_post = null;
				if (i > 0)
				{
					diffHolder_pre = (DiffHolder) diffArray.get(i - 1);
					time_diff_pre =
						global::java.lang.Math.abs(diffHolder.pec.mCrossTimeMillis - diffHolder_pre.pec.mCrossTimeMillis);
				}
				if (i < (diffArray.size() - 1))
				{
					diffHolder_post = (DiffHolder) diffArray.get(i + 1);
					time_diff_post =
						global::java.lang.Math.abs(diffHolder.pec.mCrossTimeMillis - diffHolder_post.pec.mCrossTimeMillis);
				}

				// The neighbour nearer in time becomes the helper; 3000 ms before against 12000 ms
				// after picks the earlier one. Equal distances pick neither and leave the offset
				// as it is. The adjustment writes into the stored holder, so a later entry that
				// uses this one as its helper reads the adjusted offset.
				if (time_diff_pre < time_diff_post)
				{
					diffHolder = updateDiffHolderByHelperInfo(diffHolder, diffHolder_pre);
				}
				if (time_diff_post < time_diff_pre)
				{
					diffHolder = updateDiffHolderByHelperInfo(diffHolder, diffHolder_post);
				}

				// For the first crossing with mPecId 1, the span starts at point 0 with start and
				// end offsets both equal to its own. All points below its index therefore get that
				// constant offset.
				if (preI == -1)
				{
					preI = 0;
					dLonX128 = diffHolder.diffLonX128;
					dLatY128 = diffHolder.diffLatY128;
				}

				isModified = true;
				// Each span starts where the previous one ended, so the back-fill branch in
				// calibrate is not reached from here.
				calibrate(preI, diffHolder.i, dLonX128, dLatY128, diffHolder.diffLonX128,
					diffHolder.diffLatY128);
				preI = diffHolder.i;
				dLonX128 = diffHolder.diffLonX128;
				dLatY128 = diffHolder.diffLatY128;
			}

			if (preCalibrateIndex != -1)
			{
				postCalibrate();
			}
		}

		/// <summary>
		/// Must follow doZero or doZeroCircuit, which load m_RmcArray. It writes every point from
		/// index 0 to the end, whether corrected or not.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(
			new byte[] {161, 135, 114, 103, 115, 123, 134}
		)]
		public virtual void saveCalibratedData()
		{
			try
			{
				// Overwrites the output file. A failed save is thrown on to the caller.
				FileOutputStream aout = new FileOutputStream(output, false);
				DataOutputStream bw = new DataOutputStream(aout);
				this.ToDp3Binary(bw, 0, m_RmcArray.size());
				bw.close();
			}
			catch (IOException)
			{
				throw;
			}
		}

		/// <summary>
		/// True once doZero matches a crossing to a bracketing segment or doZeroCircuit calibrates
		/// a span.
		/// </summary>
		public virtual bool getIsModified()
		{
			return isModified;
		}

		/// <summary>
		/// STAT_INIT after a successful constructor, otherwise a negative STAT_ code; the zeroing
		/// methods do not change it.
		/// </summary>
		public virtual int getStat()
		{
			return stat;
		}

		/// <summary>
		/// One matched crossing from doZeroCircuit: the start index i of the segment, the offset
		/// from the interpolated point to the reference Cross point, and the line's Pec. The second
		/// pass may overwrite the offset through updateDiffHolderByHelperInfo.
		/// </summary>
		[global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Public)]
		[global::IKVM.Attributes.SourceFile("LaplaceZero.java")]
		public class DiffHolder : global::java.lang.Object
		{
			internal int diffLonX128 = 0;

			internal int diffLatY128 = 0;

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Final |
			                                   global::IKVM.Attributes.Modifiers.Synthetic)]
			internal LaplaceZero owner;

			internal Pec pec = null;
			internal int i = 0;

			/// <summary>
			/// Fields are reset to their defaults and then set from the arguments; lz is kept as
			/// owner.
			/// </summary>
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(
				new byte[]
				{
					162, 87, 39, 232, 48, 103, 103, 231, 71, 231, 73, 103, 103, 104, 104
				})]

			public DiffHolder(LaplaceZero lz, int i, int diffLonX128, int diffLatY128, Pec pec)
				: base()
			{
				owner = lz;
				this.pec = null;
				this.i = 0;
				this.diffLonX128 = 0;
				this.diffLatY128 = 0;
				this.i = i;
				this.diffLonX128 = diffLonX128;
				this.diffLatY128 = diffLatY128;
				this.pec = pec;
			}

			public virtual Pec getPec()
			{
				return pec;
			}

			public virtual int getDiffLonX128()
			{
				return diffLonX128;
			}

			public virtual void setDiffLonX128(int diffLonX128)
			{
				this.diffLonX128 = diffLonX128;
			}

			public virtual int getDiffLatY128()
			{
				return diffLatY128;
			}

			public virtual void setDiffLatY128(int diffLatY128)
			{
				this.diffLatY128 = diffLatY128;
			}

			public virtual void setI(int i)
			{
				this.i = i;
			}

			public virtual int getI()
			{
				return i;
			}

			public virtual void setPec(Pec pec)
			{
				this.pec = pec;
			}
		}

		/// <summary>
		/// One reference line parsed from a CSV line, together with the recorded times listed under
		/// it, each stored as an HHMMSS number.
		/// </summary>
		[global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Private)]
		[global::IKVM.Attributes.SourceFile("LaplaceZero.java")]
		internal sealed class PecCalibrateData : global::java.lang.Object
		{
			public Pec pec = null;

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Final |
			                                   global::IKVM.Attributes.Modifiers.Synthetic)]
			internal LaplaceZero owner;

			[global::IKVM.Attributes.SignatureAttribute("Ljava/util/ArrayList<Ljava/lang/Double;>;")]
			private global::java.util.ArrayList timeAry = null;
			/// <summary>
			/// Returned by isExistNearCrossTime when no recorded time is close enough.
			/// </summary>
			public const double NOHIT = -1d;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(
				new byte[] {162, 26, 39, 136, 109, 107})]

			public PecCalibrateData(LaplaceZero a, String pecParams)
				: base()
			{
				owner = a;
				// The whole CSV line, first field included, is passed to Pec.
				pec = new Pec(pecParams, true);
				timeAry = new global::java.util.ArrayList();
			}

			/// <summary>
			/// Parses "HH:MM:SS" with fractional seconds, adds 0.6 seconds, wraps past 24 hours and
			/// stores the result as an HHMMSS number. For "12:59:59.7" the sum is 46800.3 seconds,
			/// giving 13, 0 and 0.3, stored as 130000.3. A string without three colon-separated
			/// fields, or a field that does not parse, throws.
			/// </summary>
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(
				new byte[]
				{
					162, 33, 108, 105, 105, 142, 127, 18, 117, 184, 119, 121, 124, 187, 110
				})]

			public void appendTimeWithTimeShift(String timeStr)
			{
				String[] HHMMSS = global::java.lang.String.instancehelper_split(timeStr, ":");
				int HH = global::java.lang.Integer.parseInt(HHMMSS[0]);
				int MM = global::java.lang.Integer.parseInt(HHMMSS[1]);
				global::java.lang.Double SS = global::java.lang.Double.valueOf(global::java.lang.Double.parseDouble(HHMMSS[2]));
				global::java.lang.Double time =
					global::java.lang.Double.valueOf((HH*3600 + MM*60 + (SS.doubleValue() + 0.6)));
				// Only a sum above 86400 wraps. 23:59:59.5 becomes 86400.1 and then 0.1, while a
				// sum of exactly 86400 stays and yields hour 24.
				if (time.doubleValue() > (24*60*60))
				{
					time = global::java.lang.Double.valueOf((time.doubleValue() - (24*60*60)));
				}
				HH = (int) (time.doubleValue()/3600);
				// The int cast applies before the division, so the minutes are whole; 0.3
				// remaining seconds give 0.
				MM = (int) (time.doubleValue() - 3600*HH)/60;
				SS = global::java.lang.Double.valueOf(time.doubleValue() - 3600*HH - 60*MM);
				global::java.lang.Double vl =
					global::java.lang.Double.valueOf((HH*10000 + MM*100 + SS.doubleValue()));
				timeAry.add(vl);
			}


			/// <summary>
			/// Returns the stored time closest to hhmmss whose distance is strictly less than the
			/// absolute value of maxDiffSec seconds, or NOHIT when there is none. Each hit narrows
			/// the limit, so a later time must be strictly closer than the best so far, and an
			/// equal distance keeps the earlier time. With a limit of 2 and hhmmss 130507.25, a
			/// stored 130504.0 is 3.25 s away and skipped, while 130506.0 is 1.25 s away and
			/// returned.
			/// </summary>
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(
				new byte[]
				{
					162, 54, 106, 109, 109, 135, 159, 5, 108, 98, 248, 58, 242, 72
				})]


			public double isExistNearCrossTime(global::java.lang.Double hhmmss, global::java.lang.Double maxDiffSec)
			{
				double fcrossSec = NOHIT;
				if ((timeAry == null))
				{
					return NOHIT;
				}

				double cossSec = global::java.lang.Math.abs(maxDiffSec.doubleValue());

				for (int i = 0; i < timeAry.size(); ++i)
				{
					// HHMMSS-encoded values are turned into seconds of the day before they are
					// compared, so that times on either side of a minute are seconds apart.
					double dSec =
						global::java.lang.Math.abs(AsGpsRmcLeaf.convHHMMSS_msToAbsSec(hhmmss.doubleValue()) - AsGpsRmcLeaf.convHHMMSS_msToAbsSec(((global::java.lang.Double) (timeAry.get(i))).doubleValue()));
					if (cossSec <= dSec)
					{
						continue;
					}
					cossSec = dSec;
					fcrossSec = ((global::java.lang.Double) (timeAry.get(i))).doubleValue();
				}

				return fcrossSec;
			}
		}
	}
}
