/*
 * Converts a binary GPS log into CrCarInfo points. The file is read through a RandomAccessFile.
 * prepare must run first: it opens the file and sets the shared buffers to little-endian. It then
 * reads a field mask at offset 2 and turns each set bit into a ParseInfo entry in the list ary, in
 * a fixed bit order. After that, prepare positions the file at the first record found by scanning
 * for a marker. Each getCrCarInfo call then walks ary in order, letting each entry's parser
 * consume its bytes, and builds one CrCarInfo from the decoded values. close releases the file.
 */
namespace jp.mivalia.dp3x
{
    using System;
    using System.Runtime.CompilerServices;
    using IKVM.Attributes;
    using IKVM.Runtime;
    using jp.mivalia.cr.model;

    using Modifiers = IKVM.Attributes.Modifiers;

    /// <summary>
    /// Keeps one open file and the decoded field layout as instance state, so a single converter
    /// reads one file at a time from its current file position.
    /// </summary>
    public class DsMtkConverter : java.lang.Object
    {
        /// <summary>
        /// Null until prepare opens a file and again after close; getCrCarInfo and seekNodeOrigine
        /// dereference it without a null check.
        /// </summary>
        private java.io.RandomAccessFile raf;
        /// <summary>
        /// Ordered list of ParseInfo entries, one per set bit of the header mask; its order is the
        /// order fields are read from each record.
        /// </summary>
        [Signature("Ljava/util/ArrayList<Ljp/mivalia/dp3x/DsMtkConverter$ParseInfo;>;")]
        private java.util.ArrayList ary;
        /// <summary>
        /// Scratch buffers shared by read and every parser of this converter, sized 1, 2, 4, 4 and
        /// 8 bytes; prepare switches all of them to little-endian, so values decoded before prepare
        /// use the default big-endian order.
        /// </summary>
        internal java.nio.ByteBuffer buf1;
        internal java.nio.ByteBuffer buf2;
        internal java.nio.ByteBuffer buf3;
        internal java.nio.ByteBuffer buf4;
        internal java.nio.ByteBuffer buf8;
        /// <summary>
        /// Any exception from closing is swallowed and raf is set to null either way, so calling
        /// close twice is harmless and prepare can open a new file afterwards.
        /// </summary>
        [LineNumberTable(new byte[] { 160, 101, 139, 127, 17, 135 }), MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void close()
        {
            if (this.raf != null)
            {
                try
                {
                    this.raf.close();
                }
                catch (java.lang.Exception)
                {
                }
                this.raf = null;
            }
        }

        /// <summary>
        /// Reads parseInfo.size bytes from the file into the given buffer, decodes them as a signed
        /// integer using the buffer's byte order, stores the result in parseInfo.val and returns
        /// it.
        /// </summary>
        [LineNumberTable(new byte[] { 160, 
            110, 103, 103, 99, 159, 3, 0x74, 0x69, 0x85, 
            0x74, 0x68, 0x85, 0x74, 0x68, 0x85, 0x74, 0xa8, 0x69
         }), MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "java.io.IOException" })]
        private long read(java.nio.ByteBuffer byteBuffer, java.io.RandomAccessFile randomAccessFile, ParseInfo parseInfo)
        {
            // Resetting position to 0 and limit to capacity lets the get calls below decode from
            // the start of the backing array just filled.
            byteBuffer.rewind();
            byteBuffer.clear();
            long value = 0L;
            // Sizes other than 1 to 4 match no case, so nothing is read and 0 is stored and
            // returned.
            switch (parseInfo.size)
            {
                case 1:
                    randomAccessFile.read(byteBuffer.array(), 0, parseInfo.size);
                    // The byte is taken as signed and widened, so for example 0xFF gives -1 rather
                    // than 255.
                    value = (sbyte) byteBuffer.get();
                    break;

                case 2:
                    randomAccessFile.read(byteBuffer.array(), 0, parseInfo.size);
                    value = byteBuffer.getShort();
                    break;

                // The three bytes go to indexes 1 to 3 of the array and getInt then decodes four
                // bytes from index 0, so the buffer passed here must hold at least four bytes.
                case 3:
                    randomAccessFile.read(byteBuffer.array(), 1, parseInfo.size);
                    value = byteBuffer.getInt();
                    break;

                case 4:
                    randomAccessFile.read(byteBuffer.array(), 0, parseInfo.size);
                    value = byteBuffer.getInt();
                    break;
            }
            // The value is kept on the entry as well as returned; prepare uses only the return
            // value.
            parseInfo.val = value;
            return value;
        }

        /// <summary>
        /// Scans forward byte by byte from the current file position for a marker int followed by
        /// an int other than a second sentinel value. It returns the offset just past the marker,
        /// or -1 at end of file or when the scan leaves a window of 0x2800 bytes. On return the
        /// file pointer is left wherever the last read or seek put it, so callers seek to the
        /// returned offset themselves.
        /// </summary>
        [LineNumberTable(new byte[] { 
            0x6f, 0x60, 0x60, 0x60, 0x6c, 0xe9, 0x56, 0x6c, 0x7f, 2, 
            0x86, 0x63, 0x85, 150, 0x65, 0xa5, 0x65, 0x71, 0x88, 0x71, 
            0x63, 0x85, 0xec, 0x16, 0xe5, 0x6c
         }), MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "java.io.IOException" })]
        private long seekNodeOrigine()
        {
            long filePointer = this.raf.getFilePointer();
            // Window end; the search stops once a read has moved the pointer past this offset.
            long limit = filePointer + 0x2800L;
            while (true)
            {
                int marker;
                int next;
                try
                {
                    // RandomAccessFile.readInt is big-endian, unlike the little-endian
                    // ByteBuffers, so the marker constants are compared in that byte order; eight
                    // bytes are consumed per attempt.
                    marker = this.raf.readInt();
                    next = this.raf.readInt();
                }
                catch (java.io.EOFException)
                {
                    filePointer = -1L;
                    break;
                }
                // On a match, filePointer still holds the offset where the marker begins, so
                // adding 4 yields the first byte after it. Example: marker at 100 gives a return
                // of 104.
                if ((marker == -1145324613) && (next != -1431655766))
                {
                    filePointer += 4L;
                    break;
                }
                // The next candidate starts one byte later, so markers at any alignment are found.
                filePointer += 1L;
                // After a successful eight-byte read the pointer is candidate + 8, so this guard
                // only stops the loop if the file position failed to move ahead of the candidate.
                if (filePointer >= this.raf.getFilePointer())
                {
                    filePointer = -1L;
                    break;
                }
                // Example: starting at 0 the limit is 10240; the last candidate examined is the
                // one whose eight-byte read ends at or before 10240.
                if (this.raf.getFilePointer() > limit)
                {
                    filePointer = -1L;
                    break;
                }
                this.raf.seek(filePointer);
            }
            return filePointer;
        }

        /// <summary>
        /// Decodes the record at the current file position into a CrCarInfo, or returns null when
        /// no record can be found or a required value is NaN. On success the file pointer ends just
        /// after the record's trailing two bytes, ready for the next call.
        /// </summary>
        [LineNumberTable(new byte[] { 
            0x26, 0x6c, 0x6c, 0xb2, 0x67, 0x88, 0x6c, 0xc9, 0xa2, 140, 
            0x66, 0x67, 0x67, 0x67, 0x67, 0x67, 0x88, 0x74, 0xb0, 150, 
            0x63, 0x65, 150, 100, 0x65, 150, 100, 0x65, 150, 100, 
            0x65, 150, 100, 0x65, 150, 100, 0x9b, 0xe4, 0x25, 0xf8, 0x5e, 
            0x8c, 0x7f, 0, 0x9f, 3, 0x67, 0x75, 0x69, 0x7f, 3, 
            0x7f, 3, 0x6a, 170
         }), MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "java.io.IOException" })]
        public virtual CrCarInfo getCrCarInfo()
        {
            long start = this.raf.getFilePointer();
            int first = this.raf.readInt();
            // A leading int of -1 or the sentinel value means no record starts here. The search
            // resumes from four bytes later, and the method calls itself at the found offset, so
            // several such blocks in a row cost one recursion level each.
            if ((first == -1) || (first == -1431655766))
            {
                long origin;
                // A negative result from the scan ends the read with null, which callers can use
                // to stop iterating.
                if ((origin = this.seekNodeOrigine()) >= 0L)
                {
                    this.raf.seek(origin);
                    return this.getCrCarInfo();
                }
                return null;
            }
            // Returns to the record start so the first field is read from the same four bytes just
            // examined.
            this.raf.seek(start);
            double utc = 0.0;
            double ms = 0.0;
            double lat = 0.0;
            double lon = 0.0;
            double speed = 0.0;
            double height = 0.0;
            // Every entry is parsed, even those whose value is not kept (for example track or
            // nsat), because their bytes must be consumed to stay aligned with the next field.
            for (int i = 0; i < this.ary.size(); i++)
            {
                ParseInfo info = (ParseInfo) this.ary.get(i);
                // Values that no entry supplies keep their 0.0 default; for example, without the
                // ms bit the timestamp has no millisecond part.
                double value = info.parse(this.raf);
                if (java.lang.String.instancehelper_compareTo(info.key, "utc") == 0)
                {
                    utc = value;
                    continue;
                }
                if (java.lang.String.instancehelper_compareTo(info.key, "latitude") == 0)
                {
                    lat = value;
                    continue;
                }
                if (java.lang.String.instancehelper_compareTo(info.key, "longitude") == 0)
                {
                    lon = value;
                    continue;
                }
                if (java.lang.String.instancehelper_compareTo(info.key, "speed") == 0)
                {
                    speed = value;
                    continue;
                }
                if (java.lang.String.instancehelper_compareTo(info.key, "ms") == 0)
                {
                    ms = value;
                    continue;
                }
                if (java.lang.String.instancehelper_compareTo(info.key, "height") == 0)
                {
                    height = value;
                }
            }
            // Consumes two trailing bytes after the fields. Example: with utc, latitude, longitude
            // and speed present a record spans 4+8+8+4+2 = 26 bytes.
            this.raf.readShort();
            // Only these four values are checked; a NaN height passes through as a NaN float.
            if ((double.IsNaN(utc) || double.IsNaN(lat)) || (double.IsNaN(lon) || double.IsNaN(speed)))
            {
                return null;
            }
            CrCarInfo carInfo = new CrCarInfo();
            // utc is taken as seconds and ms added after scaling. Example: utc 1000 and ms 250
            // give 1000250; d2l truncates toward zero.
            long unixtime = ByteCodeHelper.d2l((utc * 1000.0) + ms);
            carInfo.setUnixtime(unixtime);
            // Degrees become 1/128 arc-seconds. Example: 35.0 × 3600 × 128 = 16128000.
            carInfo.setLatY128(ByteCodeHelper.d2l(lat * 3600.0 * 128.0));
            carInfo.setLonX128(ByteCodeHelper.d2l(lon * 3600.0 * 128.0));
            carInfo.setSpdKmh((float) speed);
            carInfo.setHeight((float) height);
            return carInfo;
        }

        /// <summary>
        /// Allocates the scratch buffers once per converter; no file is open and no layout exists
        /// until prepare.
        /// </summary>
        [LineNumberTable(new byte[] { 0x9f, 0x9b, 0x88, 0x67, 0x87, 0x6c, 0x6c, 0x6c, 0x6c, 0xec, 0x37 }), MethodImpl(MethodImplOptions.NoInlining)]
        public DsMtkConverter()
        {
            this.raf = null;
            this.ary = null;
            this.buf1 = java.nio.ByteBuffer.allocate(1);
            this.buf2 = java.nio.ByteBuffer.allocate(2);
            this.buf3 = java.nio.ByteBuffer.allocate(4);
            this.buf4 = java.nio.ByteBuffer.allocate(4);
            this.buf8 = java.nio.ByteBuffer.allocate(8);
        }
        /// <summary>
        /// Opens path read-only, reads the field mask and builds ary, then moves the file pointer
        /// to the first record for getCrCarInfo. Any open file is closed first, so one converter
        /// can be reused for several files. IOExceptions from opening or seeking propagate to the
        /// caller.
        /// </summary>
        [LineNumberTable(new byte[] { 
            0x9f, 0xa9, 0x71, 0x91, 0x71, 0x71, 0x71, 0x71, 0x91, 0x8d, 
            0x67, 0x6b, 0x87, 0x74, 0x9f, 4, 0x6b, 0x62, 0x7f, 4, 
            0x7f, 8, 0x7f, 8, 0x7f, 8, 0x7f, 8, 0x7f, 8, 
            0x7f, 8, 0x7f, 8, 0x7f, 8, 0x7f, 8, 0x7f, 8, 
            0x7f, 8, 0x7f, 8, 0x7f, 8, 0x7f, 8, 0x7f, 8, 
            0x7f, 8, 0x7f, 8, 0x9f, 8, 
            0x87, 0x1f, 1, 0xf2, 70, 0x6d, 0x88, 0x6a, 0xed, 0x48
         }), MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "java.io.IOException" })]
        public virtual void prepare(string path)
        {
            if (this.raf != null)
            {
                this.close();
            }
            this.raf = new java.io.RandomAccessFile(path, "r");
            // Every parser and read decode through these buffers, so this must happen before any
            // field is read.
            this.buf1.order(java.nio.ByteOrder.LITTLE_ENDIAN);
            this.buf2.order(java.nio.ByteOrder.LITTLE_ENDIAN);
            this.buf3.order(java.nio.ByteOrder.LITTLE_ENDIAN);
            this.buf4.order(java.nio.ByteOrder.LITTLE_ENDIAN);
            this.buf8.order(java.nio.ByteOrder.LITTLE_ENDIAN);
            // The mask is the four bytes at offsets 2 to 5, decoded little-endian by read as a
            // signed int.
            this.raf.seek(2L);
            ParseInfo info = new ParseInfo(this);
            info.key = "header";
            info.size = 4;
            long mask = this.read(this.buf4, this.raf, info);
            java.lang.System.@out.println(java.lang.String.format("header: 0x%X", new object[] { java.lang.Long.valueOf(mask) }));
            this.ary = new java.util.ArrayList();
            // Bits are tested from bit 0 upward, and each set bit appends one entry, so record
            // field order follows bit order. Example: mask 0x2D sets bits 0, 2, 3 and 5, giving
            // utc, latitude, longitude and speed. Bits above 18 are ignored.
            int bit = 1;
            if ((mask & bit) > 0L)
            {
                // Each size given here equals the byte width the matching parser reads, though
                // parsing itself uses only the parser.
                this.ary.add(new ParseInfo(this, "utc", 4));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "valid", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "latitude", 8));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "longitude", 8));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "height", 4));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "speed", 4));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "track", 4));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "dsta", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "dage", 4));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "pdop", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "hdop", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "vdop", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "nsat", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "sid", 4));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "ele", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "azi", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "snr", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "rcr", 2));
            }
            bit = bit << 1;
            if ((mask & bit) > 0L)
            {
                this.ary.add(new ParseInfo(this, "ms", 2));
            }
            for (int i = 0; i < this.ary.size(); i++)
            {
                java.lang.System.@out.println(((ParseInfo) this.ary.get(i)).key);
            }
            // The scan restarts from the file start, so a marker inside the header area can also
            // match.
            this.raf.seek(0L);
            long origin = this.seekNodeOrigine();
            // When no marker is found the pointer is left where the scan stopped, and the next
            // getCrCarInfo reads from there.
            if (origin != -1L)
            {
                this.raf.seek(origin);
            }
        }

        /// <summary>
        /// Base decoder; the subclasses override parse to read a fixed number of bytes from the
        /// current file position.
        /// </summary>
        [SourceFile("DsMtkConverter.java")]
        [InnerClass(null, Modifiers.Public)]
        public class Parser : java.lang.Object
        {
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal DsMtkConverter converter;

            [LineNumberTable(0x11f), MethodImpl(MethodImplOptions.NoInlining)]
            public Parser(DsMtkConverter dmc)
            {
                this.converter = dmc;
            }

            /// <summary>
            /// The base version reads nothing and returns 0.0.
            /// </summary>
            [Throws(new string[] { "java.io.IOException" })]
            public virtual double parse(java.io.RandomAccessFile raf)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Reads two bytes into the converter's two-byte buffer and returns them decoded with
        /// getShort.
        /// </summary>
        [SourceFile("DsMtkConverter.java"), InnerClass(null, Modifiers.Public)]
        public class I2 : Parser
        {
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal DsMtkConverter outer;

            [LineNumberTable(0x130), MethodImpl(MethodImplOptions.NoInlining)]
            public I2(DsMtkConverter dmc) : base(dmc)
            {
                this.outer = dmc;
            }

            [LineNumberTable(new byte[] { 160, 0xc3, 0x71, 0x71, 0x79 }), MethodImpl(MethodImplOptions.NoInlining)]
            [Throws(new string[] { "java.io.IOException" })]
            public override double parse(java.io.RandomAccessFile raf)
            {
                // Rewind and clear put the position back to 0 so getShort decodes the bytes just
                // read into the backing array.
                this.outer.buf2.rewind();
                this.outer.buf2.clear();
                raf.read(this.outer.buf2.array(), 0, 2);
                // Uses the byte order prepare set on buf2; the read's byte count is not checked,
                // so a short read leaves older bytes in the buffer.
                return this.outer.buf2.getShort();
            }
        }

        /// <summary>
        /// Describes one record field: its key, byte size, the last value read by the converter's
        /// read method, and the parser that getCrCarInfo uses to decode it.
        /// </summary>
        [InnerClass(null, Modifiers.Private), SourceFile("DsMtkConverter.java")]
        internal sealed class ParseInfo : java.lang.Object
        {
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal DsMtkConverter converter;
            public string key;
            public int size;
            public double val;
            public DsMtkConverter.Parser parser;

            /// <summary>
            /// Builds an empty entry with no parser; prepare fills in key and size by hand and uses
            /// it only with the converter's read method.
            /// </summary>
            [LineNumberTable(new byte[] { 160, 140, 0x27, 0xe8, 60, 0x6b, 0x67, 0x6c, 0xa7 }), MethodImpl(MethodImplOptions.NoInlining)]
            public ParseInfo(DsMtkConverter dmc)
            {
                this.converter = dmc;
                this.key = "";
                this.size = 0;
                this.val = 0.0;
                this.parser = null;
            }

            /// <summary>
            /// Chooses the parser from the key. The checks are independent and the keys distinct,
            /// so at most one matches; an unknown key leaves parser null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(new byte[] { 
                160, 0x8f, 0x27, 0xe8, 0x39, 0x6b, 0x67, 0x6c, 0xe7, 70, 
                0x67, 0x87, 0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 
                0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 0x7c, 
                0x7c
             })]
            public ParseInfo(DsMtkConverter dmc, string key, int size)
            {
                this.converter = dmc;
                this.key = "";
                this.size = 0;
                this.val = 0.0;
                this.parser = null;
                this.key = key;
                this.size = size;
                if (java.lang.String.instancehelper_compareTo(key, "utc") == 0)
                {
                    this.parser = new DsMtkConverter.I4(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "valid") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "latitude") == 0)
                {
                    this.parser = new DsMtkConverter.R8(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "longitude") == 0)
                {
                    this.parser = new DsMtkConverter.R8(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "height") == 0)
                {
                    this.parser = new DsMtkConverter.R4(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "speed") == 0)
                {
                    this.parser = new DsMtkConverter.R4(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "track") == 0)
                {
                    this.parser = new DsMtkConverter.R4(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "dsta") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "dage") == 0)
                {
                    this.parser = new DsMtkConverter.R4(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "pdop") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "hdop") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "vdop") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "nsat") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "sid") == 0)
                {
                    this.parser = new DsMtkConverter.U4(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "ele") == 0)
                {
                    this.parser = new DsMtkConverter.I2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "azi") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "snr") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "rcr") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
                if (java.lang.String.instancehelper_compareTo(key, "ms") == 0)
                {
                    this.parser = new DsMtkConverter.U2(dmc);
                }
            }

            /// <summary>
            /// With no parser, returns 0.0 without consuming any bytes, so such an entry does not
            /// advance the file.
            /// </summary>
            [Throws(new string[] { "java.io.IOException" }), LineNumberTable(new byte[] { 160, 0xa9, 0x71 }), MethodImpl(MethodImplOptions.NoInlining)]
            public double parse(java.io.RandomAccessFile raf)
            {
                if (this.parser == null)
                {
                    return 0.0;
                }
                return this.parser.parse(raf);
            }
        }

        /// <summary>
        /// Reads four bytes into the converter's four-byte buffer and returns them decoded with
        /// getInt, widened to double.
        /// </summary>
        [SourceFile("DsMtkConverter.java"), InnerClass(null, Modifiers.Public)]
        public class I4 : DsMtkConverter.Parser
        {
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal DsMtkConverter outer;

            [MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(0x125)]
            public I4(DsMtkConverter dmc) : base(dmc)
            {
                this.outer = dmc;
            }

            [Throws(new string[] { "java.io.IOException" }), LineNumberTable(new byte[] { 160, 0xb8, 0x71, 0x71, 0x79 }), MethodImpl(MethodImplOptions.NoInlining)]
            public override double parse(java.io.RandomAccessFile raf)
            {
                this.outer.buf4.rewind();
                this.outer.buf4.clear();
                raf.read(this.outer.buf4.array(), 0, 4);
                return this.outer.buf4.getInt();
            }
        }

        /// <summary>
        /// Reads four bytes into the converter's four-byte buffer and returns them decoded with
        /// getFloat, widened to double.
        /// </summary>
        [InnerClass(null, Modifiers.Public), SourceFile("DsMtkConverter.java")]
        public class R4 : DsMtkConverter.Parser
        {
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal DsMtkConverter outer;

            [LineNumberTable(0x15c), MethodImpl(MethodImplOptions.NoInlining)]
            public R4(DsMtkConverter dmc) : base(dmc)
            {
                this.outer = dmc;
            }

            [MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "java.io.IOException" }), LineNumberTable(new byte[] { 160, 0xef, 0x71, 0x71, 0x79 })]
            public override double parse(java.io.RandomAccessFile raf)
            {
                this.outer.buf4.rewind();
                this.outer.buf4.clear();
                raf.read(this.outer.buf4.array(), 0, 4);
                return this.outer.buf4.getFloat();
            }
        }

        /// <summary>
        /// Reads eight bytes into the converter's eight-byte buffer and returns them decoded with
        /// getDouble; latitude and longitude use this decoder.
        /// </summary>
        [InnerClass(null, Modifiers.Public), SourceFile("DsMtkConverter.java")]
        public class R8 : DsMtkConverter.Parser
        {
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal DsMtkConverter outer;

            [MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(0x151)]
            public R8(DsMtkConverter dmc) : base(dmc)
            {
                this.outer = dmc;
            }

            [MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "java.io.IOException" }), LineNumberTable(new byte[] { 160, 0xe4, 0x71, 0x71, 0x79 })]
            public override double parse(java.io.RandomAccessFile raf)
            {
                this.outer.buf8.rewind();
                this.outer.buf8.clear();
                raf.read(this.outer.buf8.array(), 0, 8);
                return this.outer.buf8.getDouble();
            }
        }

        /// <summary>
        /// Reads two bytes into the shared two-byte buffer and returns the getShort result, with
        /// the same decoding as I2.
        /// </summary>
        [SourceFile("DsMtkConverter.java"), InnerClass(null, Modifiers.Public)]
        public class U2 : DsMtkConverter.Parser
        {
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal DsMtkConverter outer;

            [MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(0x146)]
            public U2(DsMtkConverter dmc) : base(dmc)
            {
                this.outer = dmc;
            }

            [Throws(new string[] { "java.io.IOException" }), MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(new byte[] { 160, 0xd9, 0x71, 0x71, 0x79 })]
            public override double parse(java.io.RandomAccessFile raf)
            {
                this.outer.buf2.rewind();
                this.outer.buf2.clear();
                raf.read(this.outer.buf2.array(), 0, 2);
                return this.outer.buf2.getShort();
            }
        }

        /// <summary>
        /// Reads four bytes into the shared four-byte buffer and returns the getInt result, with
        /// the same decoding as I4.
        /// </summary>
        [SourceFile("DsMtkConverter.java"), InnerClass(null, Modifiers.Public)]
        public class U4 : DsMtkConverter.Parser
        {
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal DsMtkConverter outer;

            [LineNumberTable(0x13b), MethodImpl(MethodImplOptions.NoInlining)]
            public U4(DsMtkConverter dmc) : base(dmc)
            {
                this.outer = dmc;
            }

            [Throws(new string[] { "java.io.IOException" }), MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(new byte[] { 160, 0xce, 0x71, 0x71, 0x79 })]
            public override double parse(java.io.RandomAccessFile raf)
            {
                this.outer.buf4.rewind();
                this.outer.buf4.clear();
                raf.read(this.outer.buf4.array(), 0, 4);
                return this.outer.buf4.getInt();
            }
        }
    }
}
