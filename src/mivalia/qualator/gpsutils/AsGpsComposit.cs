using System;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.nio;
using java.nio.channels;
using java.nio.charset;
using java.util;

namespace jp.mivalia.qualator.gpsutils {
    /// <summary>
    /// Buffers RMC sentences into a work file and writes them out as a binary track with a fixed
    /// 256-byte header.
    /// </summary>
    public class AsGpsComposit : AutoStatus
    {
        static AsGpsComposit()
        {
			AsGpsComposit.m_bytes = null;
			AsGpsComposit.mRAF = null;
		}

        [LineNumberTable(new byte[] { 159, 156, 232, 160, 173, 231, 160, 69, 231, 69, 103, 103, 235, 160, 67, 103, 235, 158, 197, 107 })]
        public AsGpsComposit()
        {
            this.m_workFileInfo = null;
            this.mIsLiveMode = false;
            this.m_current_pos = 0;
            this.m_mivalia_current_pos = 0;
            this.m_zeroOrgRmcAry = new java.util.ArrayList();
            this.m_rmc_current = null;
            this.m_LoggerMacAddress = "";
            this.m_LoggerMacAddress = "";
        }

        [LineNumberTable(new byte[] { 160, 76, 167, 144, 159, 2, 166 })]
        public virtual void reserveWorkFile(string workFilePath)
        {
			try
            {
				this.m_current_pos = 0;
				// The handle is static, so reserving a work file in one instance replaces the
				// handle every other instance writes through.
				AsGpsComposit.mRAF = new java.io.RandomAccessFile(workFilePath, "rw");
				this.m_workFileInfo = new java.io.File(workFilePath);
			}
			catch (java.io.FileNotFoundException)
            {
				throw;
			}
        }

        public virtual void setLoggerMacAddress(string mac)
        {
			this.m_LoggerMacAddress = mac;
		}

        [LineNumberTable(new byte[] { 160, 152, 191, 1, 103, 103, 139, 103, 195, 141, 107, 109, 129, 173, 96, 103, 167, 247, 61, 242, 69, 171, 103, 229, 69, 103, 173 })]
        public virtual void parseNMEA0183(string msg)
        {
            // Any sentence containing "RMC" is taken as a position fix; all other sentences are
            // dropped.
            if (msg.Contains("RMC"))
            {
				AsGpsRmcLeaf asGpsRmcLeaf = new AsGpsRmcLeaf(msg);
                this.m_rmc_current = asGpsRmcLeaf;
                // Live mode keeps every fix, with no stop filtering.
                if (this.mIsLiveMode)
                {
					this.RmcArray_add(asGpsRmcLeaf);
				}
                else
                {
                    // Speed is in tenths of km/h, so below 20 (2.0 km/h) counts as stopped. Only
                    // the latest stopped fix is kept, as the point where the next run starts.
                    if (asGpsRmcLeaf.m_SpdKmhx10 < 20)
                    {
                        this.m_zeroOrgRmcAry.clear();
                        this.m_zeroOrgRmcAry.add(asGpsRmcLeaf);
					}
                    else
                    {
                        // Above 2.5 km/h the held fixes are written ahead of this one, so a run
                        // starts from its last stop point.
                        if (asGpsRmcLeaf.m_SpdKmhx10 > 25)
                        {
                            this.resetIfStopOver1sec(asGpsRmcLeaf);
                            for (int i = 0; i < this.m_zeroOrgRmcAry.size(); i++)
                            {
								this.RmcArray_add((AsGpsRmcLeaf)this.m_zeroOrgRmcAry.get(i));
                            }
                            this.m_zeroOrgRmcAry.clear();
                            this.RmcArray_add(asGpsRmcLeaf);
						}
                        else
                        {
                            this.resetIfStopOver1sec(asGpsRmcLeaf);
                            this.m_zeroOrgRmcAry.add(asGpsRmcLeaf);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts fixes written to the work file, not those still held.
        /// </summary>
        public virtual int RmcArray_size()
        {
            return this.m_current_pos;
        }

        [LineNumberTable(337)]
        public virtual AsGpsRmcLeaf RmcArray_get(int i)
        {
            return new AsGpsRmcLeaf(i);
        }

        [LineNumberTable(new byte[] { 159, 167, 103, 103, 104, 107, 107, 107, 139 })]
        private byte[] flip4(int a)
        {
			byte[] array = new byte[4];
			ByteBuffer byteBuffer = ByteBuffer.allocate(4);
			byteBuffer.putInt(a);
			array[0] = byteBuffer.array()[3];
			array[1] = byteBuffer.array()[2];
			array[2] = byteBuffer.array()[1];
			array[3] = byteBuffer.array()[0];
			return array;
		}

        [LineNumberTable(new byte[] { 160, 106, 142, 96, 96, 102, 135, 167, 102, 102, 103, 110, 102, 96, 102, 96, 127, 17, 103, 108, 98, 167 })]
        private void RmcArray_add(AsGpsRmcLeaf g)
        {
            // The count is raised after the write, so it leaves out a record whose write failed.
            ByteArrayOutputStream byteArrayOutputStream = new ByteArrayOutputStream();
            DataOutputStream dataOutputStream = new DataOutputStream(byteArrayOutputStream);
            g.ToDp3BinaryAppendDate(dataOutputStream);
            try
            {
                dataOutputStream.flush();
                byteArrayOutputStream.flush();
                byte[] array = byteArrayOutputStream.toByteArray();
                AsGpsComposit.mRAF.write(array, 0, array.Length);
                this.m_current_pos++;
                dataOutputStream.close();
                byteArrayOutputStream.close();
            }
            catch (FileNotFoundException e)
            {
                e.printStackTrace();
            }
            catch (IOException e2)
            {
                e2.printStackTrace();
            }
        }

        /// <summary>
        /// Clears the held fixes when more than one second has passed since the last one, so an old
        /// stop point is not joined to a new run.
        /// </summary>
        [LineNumberTable(new byte[] { 160, 198, 145, 126, 109, 117, 122, 115, 110, 119, 123, 118, 140, 171 })]
        private void resetIfStopOver1sec(AsGpsRmcLeaf a)
        {
			if (this.m_zeroOrgRmcAry.size() > 0)
            {
				AsGpsRmcLeaf asGpsRmcLeaf = (AsGpsRmcLeaf)this.m_zeroOrgRmcAry.get(this.m_zeroOrgRmcAry.size() - 1);
                // Time is hhmmss in tenths of a second, e.g. 1234567 is 12:34:56.7. It becomes
                // tenths since midnight: 12*36000 + 34*600 + 567 = 452967.
                int num = asGpsRmcLeaf.m_timex10 / 100000;
                int num2 = (asGpsRmcLeaf.m_timex10 - num * 100000) / 1000;
                int num3 = asGpsRmcLeaf.m_timex10 - 1000 * (asGpsRmcLeaf.m_timex10 / 1000);
                int num4 = num * 36000 + num2 * 600 + num3;
                int num5 = a.m_timex10 / 100000;
                int num6 = (a.m_timex10 - num5 * 100000) / 1000;
                int num7 = a.m_timex10 - 1000 * (a.m_timex10 / 1000);
                int num8 = num5 * 36000 + num6 * 600 + num7;
                // 10 tenths is one second. A fix earlier in the day than the stop comes after
                // midnight, which also clears the list.
                if (num8 > num4 + 10 || num8 < num4)
                {
                    this.m_zeroOrgRmcAry.clear();
                }
            }
        }

        /// <summary>
        /// Two passes: the first finds where each date starts in the record area for the header,
        /// the second writes the records.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 180, 96, 98, 102, 102, 104, 103, 147, 114, 109, 99, 136, 104, 135, 106, 133, 137, 191, 0, 136, 5, 241, 69, 146, 115, 173, 167, 109, 244, 36, 243, 99, 99, 128, 119, 115, 115, 127, 2, 136, 8, 203, 102, 136, 8, 203, 166, 109, 136, 110, 107, 230, 60, 237, 73, 137, 103, 230, 61, 239, 70, 119, 113, 180, 104, 99, 137, 135, 137, 123, 116, 255, 11, 60, 236, 70, 137, 109, 237, 61, 255, 16, 70, 101, 130, 231, 71, 105, 103, 110, 104, 136, 104, 135, 106, 133, 137, 191, 1, 136, 122, 127, 4, 232, 60, 241, 71, 167, 110, 244, 40, 243, 93, 102 })]
        public override void ToDp3Binary(DataOutputStream bw)
        {
            int num = 0;
            ArrayList arrayList = new ArrayList();
            ArrayList arrayList2 = new ArrayList();
            AsGpsRmcLeaf asGpsRmcLeaf = this.RmcArray_get(0);
            ArrayList arrayList3 = new ArrayList();
            arrayList3.add(Integer.valueOf(asGpsRmcLeaf.getIndex()));
            arrayList.add(Long.valueOf(asGpsRmcLeaf.m_date));
            arrayList2.add(Integer.valueOf(num));
            AsGpsRmcLeaf asGpsRmcLeaf2 = null;
            for (int i = 1; i < this.m_current_pos; i++)
            {
                this.m_mivalia_current_pos = i;
                if (asGpsRmcLeaf2 == null)
                {
                    asGpsRmcLeaf2 = this.RmcArray_get(i);
                }
                else
                {
                    asGpsRmcLeaf2.loadFromStaticBytes(i);
                }
                // A record's offset advances only when the time changes, so fixes that share a
                // time stay together in one group.
                if (arrayList3.size() > 0 && asGpsRmcLeaf.m_timex10 != asGpsRmcLeaf2.m_timex10)
                {
                    for (int j = 0; j < arrayList3.size(); j++)
                    {
                        num += 16;
                    }
                    // A new date starts a header entry at the byte offset of its first record;
                    // each record is 16 bytes.
                    if (asGpsRmcLeaf2.m_date != asGpsRmcLeaf.m_date)
                    {
                        arrayList.add(Long.valueOf(asGpsRmcLeaf2.m_date));
                        arrayList2.add(Integer.valueOf(num));
                    }
                    arrayList3.clear();
                }
                asGpsRmcLeaf.loadFromRandomAccessFile(asGpsRmcLeaf2.getIndex());
                arrayList3.add(Integer.valueOf(asGpsRmcLeaf2.getIndex()));
            }
            try
            {
                int i = 0;
                // Header integers are little-endian through flip4, except the zero padding, which
                // uses big-endian writeInt and is the same for zeros.
                bw.write(this.flip4(256));
                i += 4;
                bw.write(this.flip4(0));
                i += 4;
                bw.write(this.flip4(0));
                i += 4;
                bw.write(this.flip4(16 * this.m_current_pos + 256));
                i += 4;
                // Writes ASCII '0', not zero bytes.
                for (int k = 0; k < 8; k++)
                {
                    bw.write(48);
                }
                i += 8;
                for (int k = 0; k < 8; k++)
                {
                    bw.write(48);
                }
                i += 8;
                char[] array = this.m_LoggerMacAddress.ToCharArray();
                for (int l = 0; l < array.Length; l++)
                {
                    // At most 13 characters of the address are written, then zeros pad the header
                    // to 128 bytes.
                    if (l > 12)
                    {
                        break;
                    }
                    bw.write((int)array[l]);
                    i++;
                }
                for (int l = i; l < 128; l++)
                {
                    bw.write(0);
                    i++;
                }
                bw.write(this.flip4(256));
                i += 4;
                int num2 = 256 + 16 * this.m_current_pos;
                bw.write(this.flip4(num2));
                i += 4;
                int num3 = arrayList.size();
                int num4 = 0;
                // The header holds up to 15 dates; when there are more, only the last 15 are kept.
                if (num3 > 15)
                {
                    num4 = num3 - 15;
                }
                for (int m = num4; m < num3; m++)
                {
                    // The stored date gets 20000000 added, e.g. 240315 becomes 20240315.
                    int num5 = 20000000 + (int)((Long)arrayList.get(m)).longValue();
                    bw.write(this.flip4(num5));
                    i += 4;
                    bw.write(this.flip4(256 + ((Integer)arrayList2.get(m)).intValue()));
                    i += 4;
                }
                // Pads unused date slots to 15. The loop starts at the full date count, so no
                // padding is written when there are more than 15 dates.
                for (int m = num3; m < 15; m++)
                {
                    bw.writeInt(0);
                    i += 4;
                    bw.writeInt(0);
                    i += 4;
                }
            }
            catch (global::System.Exception ex)
            {
                java.lang.Exception e = ByteCodeHelper.MapException<java.lang.Exception>(ex, ByteCodeHelper.MapFlags.None);
                if (e == null)
                {
                    throw;
                }
                e.printStackTrace();
            }
            AsGpsRmcLeaf asGpsRmcLeaf3 = this.RmcArray_get(0);
            ArrayList arrayList4 = new ArrayList();
            arrayList4.add(Integer.valueOf(0));
            AsGpsRmcLeaf asGpsRmcLeaf4 = new AsGpsRmcLeaf(0);
            for (int i = 1; i < this.m_current_pos; i++)
            {
                this.m_mivalia_current_pos = i;
                if (asGpsRmcLeaf2 == null)
                {
                    asGpsRmcLeaf2 = this.RmcArray_get(i);
                }
                else
                {
                    asGpsRmcLeaf2.loadFromStaticBytes(i);
                }
                if (arrayList4.size() > 0 && asGpsRmcLeaf3.m_timex10 != asGpsRmcLeaf2.m_timex10)
                {
                    this.writeTimeGroup(bw, asGpsRmcLeaf4, arrayList4);
                    arrayList4.clear();
                }
                asGpsRmcLeaf3.loadFromRandomAccessFile(asGpsRmcLeaf2.getIndex());
                arrayList4.add(Integer.valueOf(asGpsRmcLeaf2.getIndex()));
            }
            // The group still open when the loop ends is the last time group.
            this.writeTimeGroup(bw, asGpsRmcLeaf4, arrayList4);
            // Closes the shared handle and deletes the work file, so this can be called only once
            // per work file.
            this.dispose();
        }

        private void writeTimeGroup(DataOutputStream bw, AsGpsRmcLeaf asGpsRmcLeaf4, ArrayList arrayList4)
        {
            for (int j = 0; j < arrayList4.size(); j++)
            {
                asGpsRmcLeaf4.loadFromRandomAccessFile(((Integer)arrayList4.get(j)).intValue());
                // Fixes that share a time are spread across the second, e.g. 3 fixes get
                // +0, +3 and +6 tenths.
                asGpsRmcLeaf4.m_timex10 = asGpsRmcLeaf4.m_timex10 + j * (10 / arrayList4.size());
                asGpsRmcLeaf4.ToDp3BinaryByMemberVals(bw);
            }
        }

        [LineNumberTable(new byte[] { 160, 89, 170, 106, 123, 198, 139, 108, 135 })]
        public virtual void dispose()
        {
            if (AsGpsComposit.mRAF != null)
            {
                try
                {
                    AsGpsComposit.mRAF.close();
                    AsGpsComposit.mRAF = null;
                }
                catch (IOException)
                {
                }
            }
            if (this.m_workFileInfo != null)
            {
                this.m_workFileInfo.delete();
                this.m_workFileInfo = null;
            }
        }

        public virtual int RmcToDp3TaskPos()
        {
            return this.m_mivalia_current_pos;
        }

        public virtual void setIsLiveMode(bool isLive)
        {
            // Converts through an int; the result is just the argument.
            int num = isLive ? 1 : 0;
            this.mIsLiveMode = (num != 0);
        }

        public override string ToString()
        {
            return null;
        }

        [HideFromReflection]
        protected internal static void build8(DataOutputStream a, long b)
        {
            AutoStatus.build8(a, b);
        }

        [HideFromReflection]
        protected internal static void build4(DataOutputStream a, int b)
        {
            AutoStatus.build4(a, b);
        }

        [HideFromReflection]
        protected internal static void build2(DataOutputStream a, short b)
        {
            AutoStatus.build2(a, b);
        }

        public static RandomAccessFile mRAF;

        public static byte[] m_bytes;

        public java.io.File m_workFileInfo;

        private bool mIsLiveMode;

        private int m_current_pos;

        private int m_mivalia_current_pos;

        [Signature("Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/AsGpsRmcLeaf;>;")]
        private ArrayList m_zeroOrgRmcAry;

        internal AsGpsRmcLeaf m_rmc_current;

        internal string m_LoggerMacAddress;
    }
}
