/*
 * Collects GPS RMC fixes from NMEA 0183 sentences into a binary work file, then turns that file
 * into one output stream that starts with a 256-byte header. reserveWorkFile must be called first,
 * because every stored fix is appended to the static RandomAccessFile mRAF that it opens.
 * parseNMEA0183 filters the fixes, and RmcArray_add serializes each one and counts it in
 * m_current_pos. ToDp3Binary reads the records back by index in two passes: one builds the
 * header's date table and the other writes the records grouped by time. It then calls dispose,
 * which closes mRAF and deletes the work file.
 */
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
    public class AsGpsComposit : AutoStatus
    {
        /// <summary>
        /// Both static fields start out null, and mRAF stays null until some instance calls
        /// reserveWorkFile.
        /// </summary>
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
        }

        [LineNumberTable(new byte[] { 160, 76, 167, 144, 159, 2, 166 })]
        public virtual void reserveWorkFile(string workFilePath)
        {
			// The record count restarts at zero for the new file. mRAF is static, so opening it
			// here replaces the file used by every instance.
			this.m_current_pos = 0;
			AsGpsComposit.mRAF = new java.io.RandomAccessFile(workFilePath, "rw");
			this.m_workFileInfo = new java.io.File(workFilePath);
        }

        public virtual void setLoggerMacAddress(string mac)
        {
			// Only the first 13 characters reach the header, and each is written as the low byte
			// of its char.
			this.m_LoggerMacAddress = mac;
		}

        [LineNumberTable(new byte[] { 160, 152, 191, 1, 103, 103, 139, 103, 195, 141, 107, 109, 129, 173, 96, 103, 167, 247, 61, 242, 69, 171, 103, 229, 69, 103, 173 })]
        public virtual void parseNMEA0183(string msg)
        {
            // Any sentence that contains "RMC" anywhere is taken as a fix; other sentences are
            // ignored.
            if (msg.Contains("RMC"))
            {
				AsGpsRmcLeaf rmc = new AsGpsRmcLeaf(msg);
                // The latest fix is kept here whether or not it ends up stored.
                this.m_rmc_current = rmc;
                if (this.mIsLiveMode)
                {
					// In live mode each fix is stored at once, with no speed filter.
					this.RmcArray_add(rmc);
				}
                else
                {
                    // Outside live mode, a fix with m_SpdKmhx10 below 20 counts as stopped. The
                    // hold-back list is reset to hold only this fix, so just the most recent
                    // stopped fix is kept as a lead-in.
                    if (rmc.m_SpdKmhx10 < 20)
                    {
                        this.m_zeroOrgRmcAry.clear();
                        this.m_zeroOrgRmcAry.add(rmc);
					}
                    else
                    {
                        // Above 25 the fix is stored, after the held-back fixes in their arrival
                        // order. Example with one-second steps: speeds 10, 22 and 30 store all
                        // three. If 22 arrives two seconds after 10, the list is cleared first, so
                        // only 22 and 30 are stored.
                        if (rmc.m_SpdKmhx10 > 25)
                        {
                            this.resetIfStopOver1sec(rmc);
                            for (int i = 0; i < this.m_zeroOrgRmcAry.size(); i++)
                            {
								this.RmcArray_add((AsGpsRmcLeaf)this.m_zeroOrgRmcAry.get(i));
                            }
                            this.m_zeroOrgRmcAry.clear();
                            this.RmcArray_add(rmc);
						}
                        else
                        {
                            // A fix from 20 to 25 inclusive is held back until a later fix exceeds
                            // 25. A gap of more than a second from the newest held fix drops the
                            // earlier held fixes.
                            this.resetIfStopOver1sec(rmc);
                            this.m_zeroOrgRmcAry.add(rmc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Equals the number of records in the work file; ToDp3Binary uses it as the record count.
        /// </summary>
        public virtual int RmcArray_size()
        {
            return this.m_current_pos;
        }

        [LineNumberTable(337)]
        public virtual AsGpsRmcLeaf RmcArray_get(int i)
        {
            // Each call builds a new leaf from the index alone; nothing is cached here.
            return new AsGpsRmcLeaf(i);
        }

        [LineNumberTable(new byte[] { 159, 167, 103, 103, 104, 107, 107, 107, 139 })]
        private byte[] flip4(int a)
        {
			// Returns the int in little-endian order: ByteBuffer writes big-endian, and the bytes
			// are copied out reversed. For example, 256 is 00 00 01 00 and comes out as 00 01 00
			// 00.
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
            // The record is serialized into memory first and then written as one block at mRAF's
            // file pointer, so successive records lie back to back in the order they were added.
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
                // Errors end here with a printed stack trace, so parseNMEA0183 carries on with the
                // next fix.
                e.printStackTrace();
            }
            catch (IOException e2)
            {
                e2.printStackTrace();
            }
        }

        [LineNumberTable(new byte[] { 160, 198, 145, 126, 109, 117, 122, 115, 110, 119, 123, 118, 140, 171 })]
        private void resetIfStopOver1sec(AsGpsRmcLeaf a)
        {
			if (this.m_zeroOrgRmcAry.size() > 0)
            {
				// Only the newest held fix is compared, because earlier calls keep the list's
				// neighbours no more than a second apart.
				AsGpsRmcLeaf stop = (AsGpsRmcLeaf)this.m_zeroOrgRmcAry.get(this.m_zeroOrgRmcAry.size() - 1);
                // m_timex10 is split as hhmmss plus tenths of a second. For example, 1234567 gives
                // hour 12, minute 34 and 567 tenths, so the time is 12*36000 + 34*600 + 567 =
                // 452967 tenths since midnight.
                int stopHour = stop.m_timex10 / 100000;
                int stopMinute = (stop.m_timex10 - stopHour * 100000) / 1000;
                int stopSecx10 = stop.m_timex10 - 1000 * (stop.m_timex10 / 1000);
                int stopTime = stopHour * 36000 + stopMinute * 600 + stopSecx10;
                int hour = a.m_timex10 / 100000;
                int minute = (a.m_timex10 - hour * 100000) / 1000;
                int secx10 = a.m_timex10 - 1000 * (a.m_timex10 / 1000);
                int time = hour * 36000 + minute * 600 + secx10;
                // 10 tenths is one second. A fix earlier in the day than the stop comes after
                // midnight, which also clears the list.
                if (time > stopTime + 10 || time < stopTime)
                {
                    this.m_zeroOrgRmcAry.clear();
                }
            }
        }

        [LineNumberTable(new byte[] { 159, 180, 96, 98, 102, 102, 104, 103, 147, 114, 109, 99, 136, 104, 135, 106, 133, 137, 191, 0, 136, 5, 241, 69, 146, 115, 173, 167, 109, 244, 36, 243, 99, 99, 128, 119, 115, 115, 127, 2, 136, 8, 203, 102, 136, 8, 203, 166, 109, 136, 110, 107, 230, 60, 237, 73, 137, 103, 230, 61, 239, 70, 119, 113, 180, 104, 99, 137, 135, 137, 123, 116, 255, 11, 60, 236, 70, 137, 109, 237, 61, 255, 16, 70, 101, 130, 231, 71, 105, 103, 110, 104, 136, 104, 135, 106, 133, 137, 191, 1, 136, 122, 127, 4, 232, 60, 241, 71, 167, 110, 244, 40, 243, 93, 102 })]
        public override void ToDp3Binary(DataOutputStream bw)
        {
            // The first pass only measures. It walks the stored records, groups runs that share
            // one m_timex10, and adds 16 bytes per record of each closed group to offset, which is
            // the position after the header of the group starting at record i.
            int offset = 0;
            ArrayList dates = new ArrayList();
            ArrayList dateOffsets = new ArrayList();
            // Record 0 opens the first group, and its date is the first entry of the date table,
            // at offset 0.
            AsGpsRmcLeaf prev = this.RmcArray_get(0);
            ArrayList group = new ArrayList();
            group.add(Integer.valueOf(prev.getIndex()));
            dates.add(Long.valueOf(prev.m_date));
            dateOffsets.add(Integer.valueOf(offset));
            AsGpsRmcLeaf cur = null;
            for (int i = 1; i < this.m_current_pos; i++)
            {
                this.m_mivalia_current_pos = i;
                // cur is created once and then refilled in place for each index, and the same
                // object carries over into the second pass.
                if (cur == null)
                {
                    cur = this.RmcArray_get(i);
                }
                else
                {
                    cur.loadFromStaticBytes(i);
                }
                if (group.size() > 0 && prev.m_timex10 != cur.m_timex10)
                {
                    // Example: records 0 and 1 share a time and record 2 does not. At i = 2,
                    // offset becomes 32, and if record 2's date differs, the table gets that date
                    // with offset 32. A date change inside a group of equal times adds no entry.
                    offset += 16 * group.size();
                    if (cur.m_date != prev.m_date)
                    {
                        dates.add(Long.valueOf(cur.m_date));
                        dateOffsets.add(Integer.valueOf(offset));
                    }
                    group.clear();
                }
                // prev is refilled with the record just handled, so each record is compared with
                // the one before it.
                prev.loadFromRandomAccessFile(cur.getIndex());
                group.add(Integer.valueOf(cur.getIndex()));
            }
            try
            {
                // i counts header bytes: 16 for four ints, 16 for two runs of eight '0'
                // characters, up to 13 address bytes, zero padding up to 128, 8 for two more ints
                // and 120 for 15 date entries. That makes 256, the same 256 added to every record
                // offset.
                int i = 0;
                bw.write(this.flip4(256));
                i += 4;
                bw.write(this.flip4(0));
                i += 4;
                bw.write(this.flip4(0));
                i += 4;
                bw.write(this.flip4(16 * this.m_current_pos + 256));
                i += 4;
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
                    // Stops after index 12, so at most 13 characters are written.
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
                int eofAddress = 256 + 16 * this.m_current_pos;
                bw.write(this.flip4(eofAddress));
                i += 4;
                int dateCount = dates.size();
                int firstDate = 0;
                // The table has room for 15 dates; when there are more, only the last 15 are
                // written.
                if (dateCount > 15)
                {
                    firstDate = dateCount - 15;
                }
                for (int m = firstDate; m < dateCount; m++)
                {
                    // Adding 20000000 puts 20 in front of a six-digit stored date to form
                    // yyyymmdd. Each entry pairs that date with the absolute position of the
                    // date's first record, which is 256 plus the first-pass offset.
                    int yyyymmdd = 20000000 + (int)((Long)dates.get(m)).longValue();
                    bw.write(this.flip4(yyyymmdd));
                    i += 4;
                    bw.write(this.flip4(256 + ((Integer)dateOffsets.get(m)).intValue()));
                    i += 4;
                }
                // Unused slots are filled with zero pairs, so the table always has 15 entries of 8
                // bytes. When there are more than 15 dates, this loop does not run.
                for (int m = dateCount; m < 15; m++)
                {
                    bw.writeInt(0);
                    i += 4;
                    bw.writeInt(0);
                    i += 4;
                }
            }
            catch (global::System.Exception ex)
            {
                // A header error that maps to java.lang.Exception is printed, and the records are
                // still written afterwards; any other exception is rethrown.
                java.lang.Exception e = ByteCodeHelper.MapException<java.lang.Exception>(ex, ByteCodeHelper.MapFlags.None);
                if (e == null)
                {
                    throw;
                }
                e.printStackTrace();
            }
            // The second pass repeats the same grouping from record 0 and writes each group as it
            // closes, so records come out in stored order.
            prev = this.RmcArray_get(0);
            group = new ArrayList();
            group.add(Integer.valueOf(0));
            // One leaf is reused to load and write every record.
            AsGpsRmcLeaf record = new AsGpsRmcLeaf(0);
            for (int i = 1; i < this.m_current_pos; i++)
            {
                this.m_mivalia_current_pos = i;
                if (cur == null)
                {
                    cur = this.RmcArray_get(i);
                }
                else
                {
                    cur.loadFromStaticBytes(i);
                }
                if (group.size() > 0 && prev.m_timex10 != cur.m_timex10)
                {
                    this.writeTimeGroup(bw, record, group);
                    group.clear();
                }
                prev.loadFromRandomAccessFile(cur.getIndex());
                group.add(Integer.valueOf(cur.getIndex()));
            }
            // The group still open when the loop ends is the last time group.
            this.writeTimeGroup(bw, record, group);
            // After this call the work file is closed and deleted, so the stored records cannot be
            // read a second time.
            this.dispose();
        }

        /// <summary>
        /// Records that share a time are spread across that second in integer steps of 10 / group
        /// size tenths. A group of 3 gets +0, +3 and +6, a group of 2 gets +0 and +5, and a group
        /// larger than 10 gets a step of 0.
        /// </summary>
        private void writeTimeGroup(DataOutputStream bw, AsGpsRmcLeaf record, ArrayList group)
        {
            for (int j = 0; j < group.size(); j++)
            {
                record.loadFromRandomAccessFile(((Integer)group.get(j)).intValue());
                record.m_timex10 = record.m_timex10 + j * (10 / group.size());
                record.ToDp3BinaryByMemberVals(bw);
            }
        }

        [LineNumberTable(new byte[] { 160, 89, 170, 106, 123, 198, 139, 108, 135 })]
        public virtual void dispose()
        {
            // mRAF is static, so this closes the file for every instance. If close throws, the
            // error is ignored and mRAF stays set.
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

        /// <summary>
        /// Reports the index that ToDp3Binary last reached. It counts up twice, once for each pass.
        /// </summary>
        public virtual int RmcToDp3TaskPos()
        {
            return this.m_mivalia_current_pos;
        }

        public virtual void setIsLiveMode(bool isLive)
        {
            this.mIsLiveMode = isLive;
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

        /// <summary>
        /// When true, every RMC fix is stored without the speed filter.
        /// </summary>
        private bool mIsLiveMode;

        private int m_current_pos;

        /// <summary>
        /// Progress index written by both passes of ToDp3Binary.
        /// </summary>
        private int m_mivalia_current_pos;

        /// <summary>
        /// Fixes held back while the speed is at most 25, in arrival order and no more than a
        /// second apart. They are written only when a later fix exceeds 25.
        /// </summary>
        [Signature("Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/AsGpsRmcLeaf;>;")]
        private ArrayList m_zeroOrgRmcAry;

        /// <summary>
        /// The most recent RMC fix parsed, whether or not it was stored.
        /// </summary>
        internal AsGpsRmcLeaf m_rmc_current;

        internal string m_LoggerMacAddress;
    }
}
