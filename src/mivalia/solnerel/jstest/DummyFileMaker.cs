/*
 * Generates three test files of 10,800 one-second samples from a fixed start time: a CSV, a JSON
 * encoding of node objects, and a JSON encoding of plain string lists. It then reads each file
 * back, keeps the samples inside a one-hour window, writes that subset to a new JSON file and
 * prints the elapsed time. Each parse method reads the file its matching create method wrote in
 * the working directory, so createCsv must run before parseCsv, createJson before parseJson and
 * createPoJson before parsePoJson. The early exits in the parse methods rely on samples being
 * stored in ascending time order.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using System;
using System.Runtime.CompilerServices;

namespace jp.mivalia.solnerel.jstest
{
    /// <summary>
    /// Holds no state besides the shared formatter, so one instance can run the create and parse
    /// methods in any order that respects the file dependencies.
    /// </summary>
    public class DummyFileMaker : java.lang.Object
    {
        /// <summary>
        /// Parses and formats in the default time zone, so absolute instants shift with the
        /// machine's zone, but create and parse runs under the same zone still agree on offsets.
        /// </summary>
        internal java.text.SimpleDateFormat format;

        [LineNumberTable(new byte[] { 159, 156, 136, 16 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DummyFileMaker()
        {
            this.format = new java.text.SimpleDateFormat("yyyy/MM/dd HH:mm:ss");
        }

        [LineNumberTable(new byte[] { 159, 162, 134, 150, 112, 135, 129, 127, 3, 42, 5, 197, 102, 233, 57, 236, 73, 127, 6, 134 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void createCsv()
        {
            // The current time returned here is replaced at once by the fixed start time.
            java.util.Calendar instance = java.util.Calendar.getInstance();
            try
            {
                instance.setTime(this.format.parse("2015/12/10 10:00:00"));
                // Creates or overwrites the file relative to the working directory.
                java.io.BufferedWriter bufferedWriter = new java.io.BufferedWriter(new java.io.FileWriter("1.csv"));
                // 10,800 rows at one per second cover three hours, offsets 0 to 10,799 seconds
                // from the start.
                for (int index = 0; index < 10800; ++index)
                {
                    // Each line holds the whole-second timestamp followed by five constant fields,
                    // six comma-separated fields in all, which parseCsv reads as fields 0 to 5.
                    bufferedWriter.write(new java.lang.StringBuilder(java.lang.String.valueOf((int)(instance.getTimeInMillis() / 1000L))).append(",").append("142.513603,43.6923114,0,12.3,456").toString());
                    bufferedWriter.newLine();
                    // Each row is one second later than the last. Every later read relies on rows
                    // being in ascending time order.
                    instance.add(java.util.Calendar.SECOND, 1);
                }
                bufferedWriter.close();
            }
            catch (global::System.Exception ex)
            {
                // Java exceptions such as a parse or I/O failure are dropped without any report,
                // possibly leaving a partial file; other exceptions are rethrown.
                if (ByteCodeHelper.MapException<global::java.lang.Exception>(ex, ByteCodeHelper.MapFlags.Unused) == null)
                    throw;
            }
        }

        [LineNumberTable(new byte[] { 159, 183, 134, 150, 102, 135, 102, 103, 114, 19, 165, 109, 233, 57, 236, 73, 113, 105, 105, 127, 7, 134 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void createJson()
        {
            java.util.Calendar instance = java.util.Calendar.getInstance();
            try
            {
                instance.setTime(this.format.parse("2015/12/10 10:00:00"));
                GeoJsonDmy geoJsonDmy = new GeoJsonDmy();
                for (int index = 0; index < 10800; ++index)
                {
                    GeoJsonDmyNode geoJsonDmyNode = new GeoJsonDmyNode();
                    // parseJson reads each node's time back through dateString and the shared
                    // format, so the time stored here must round-trip through that pattern.
                    geoJsonDmyNode.put(instance.getTime(), 142.513603, 43.6923114, 0, 12.3, 456.0);
                    geoJsonDmy.ary.add(geoJsonDmyNode);
                    instance.add(java.util.Calendar.SECOND, 1);
                }
                // The whole list is built in memory first and written once as compact,
                // non-indented JSON.
                java.io.BufferedWriter bufferedWriter = new java.io.BufferedWriter(new java.io.FileWriter("1.json"));
                string data = net.arnx.jsonic.JSON.encode(geoJsonDmy, false);
                bufferedWriter.write(data);
                bufferedWriter.close();
            }
            catch (global::System.Exception ex)
            {
                if (ByteCodeHelper.MapException<global::java.lang.Exception>(ex, ByteCodeHelper.MapFlags.Unused) == null)
                    throw;
            }
        }

        [LineNumberTable(new byte[] { 14, 134, 150, 102, 135, 102, 111, 125, 113, 113, 113, 113, 113, 109, 233, 53, 239, 77, 113, 105, 105, 127, 7, 134 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void createPoJson()
        {
            java.util.Calendar instance = java.util.Calendar.getInstance();
            try
            {
                instance.setTime(this.format.parse("2015/12/10 10:00:00"));
                GeoJsonDmy geoJsonDmy = new GeoJsonDmy();
                for (int index = 0; index < 10800; ++index)
                {
                    GeoJsonDmyNode geoJsonDmyNode = new GeoJsonDmyNode();
                    // Seconds are kept as a long here, unlike createCsv, which narrows them to
                    // int.
                    long timeInMillis = instance.getTimeInMillis() / 1000L;
                    // Six strings in the same order as a CSV row; parsePoJson reads only element 0
                    // as the timestamp.
                    geoJsonDmyNode.nodes.add(new java.lang.StringBuilder().append(timeInMillis).toString());
                    geoJsonDmyNode.nodes.add("142.513603");
                    geoJsonDmyNode.nodes.add("43.6923114");
                    geoJsonDmyNode.nodes.add("0");
                    geoJsonDmyNode.nodes.add("12.3");
                    geoJsonDmyNode.nodes.add("456");
                    geoJsonDmy.ary.add(geoJsonDmyNode);
                    instance.add(java.util.Calendar.SECOND, 1);
                }
                java.io.BufferedWriter bufferedWriter = new java.io.BufferedWriter(new java.io.FileWriter("1.po.json"));
                string data = net.arnx.jsonic.JSON.encode(geoJsonDmy, false);
                bufferedWriter.write(data);
                bufferedWriter.close();
            }
            catch (global::System.Exception ex)
            {
                if (ByteCodeHelper.MapException<global::java.lang.Exception>(ex, ByteCodeHelper.MapFlags.Unused) == null)
                    throw;
            }
        }

        [LineNumberTable(new byte[] { 41, 96, 128, 113, 113, 110, 142, 135, 135, 108, 105, 105, 133, 111, 107, 104, 103, 110, (byte)127, 1, 113, 113, 113, 113, 113, (byte)143, 109, 233, 48, 231, 83, 103, 135, 113, 106, 105, 135, 135, (byte)191, 46, 103, 135 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void parseCsv()
        {
            try
            {
                // The window starts 3,600 and ends 7,200 seconds after the generated start. Both
                // ends are inclusive, so 3,601 of the 10,800 samples are kept.
                java.util.Date date1 = this.format.parse("2015/12/10 11:00:00");
                java.util.Date date2 = this.format.parse("2015/12/10 12:00:00");
                long fromSec = date1.getTime() / 1000L;
                long toSec = date2.getTime() / 1000L;
                GeoJsonDmy geoJsonDmy = new GeoJsonDmy();
                // Timing starts after the bounds are parsed, so it covers reading, filtering,
                // encoding and writing.
                long nanoTime1 = java.lang.System.nanoTime();
                java.io.FileReader fileReader = new java.io.FileReader("1.csv");
                java.io.BufferedReader bufferedReader = new java.io.BufferedReader(fileReader);
                string line;
                while ((line = bufferedReader.readLine()) != null)
                {
                    // A limit of 2 splits off only the timestamp, which avoids a full split for
                    // rows outside the window.
                    string[] fields = java.lang.String.instancehelper_split(line, ",", 2);
                    long sec = global::java.lang.Long.parseLong(fields[0]);
                    // Both ends are inclusive, as in the other parsers.
                    if (sec >= fromSec && sec <= toSec)
                    {
                        GeoJsonDmyNode geoJsonDmyNode = new GeoJsonDmyNode();
                        // A full split is done only for kept rows, giving the six fields of a
                        // generated line.
                        fields = java.lang.String.instancehelper_split(line, ",");
                        global::java.util.Date date3 = new global::java.util.Date(sec * 1000L);
                        // The text form depends on the default locale and zone, so this first
                        // element differs from the raw seconds kept by parsePoJson.
                        geoJsonDmyNode.nodes.add(date3.toLocaleString());
                        for (int index = 1; index < 6; ++index)
                            geoJsonDmyNode.nodes.add(fields[index]);
                        geoJsonDmy.ary.add(geoJsonDmyNode);
                    }
                    // Rows are ascending, so the first row at offset 7,201 ends the loop and the
                    // remaining rows are never read.
                    if (sec > toSec)
                        break;
                }
                bufferedReader.close();
                fileReader.close();
                java.io.BufferedWriter bufferedWriter = new java.io.BufferedWriter(new java.io.FileWriter("1.csv.json"));
                string data = net.arnx.jsonic.JSON.encode(geoJsonDmy, false);
                bufferedWriter.write(data);
                bufferedWriter.close();
                long nanoTime2 = java.lang.System.nanoTime();
                // Dividing nanoseconds by 1000 prints microseconds after a tab, with no label.
                java.lang.System.@out.println(new java.lang.StringBuilder("\t").append((nanoTime2 - nanoTime1) / 1000L));
            }
            catch (global::System.Exception ex)
            {
                // Java exceptions are printed and swallowed; any other exception is rethrown.
                global::java.lang.Exception exception = ByteCodeHelper.MapException<global::java.lang.Exception>(ex, ByteCodeHelper.MapFlags.None);
                if (exception == null)
                    throw;
                global::java.lang.Throwable.instancehelper_printStackTrace(exception);
            }
        }

        [LineNumberTable(new byte[] { 94, 96, 128, 113, 113, 103, 103, 135, 135, 155, 136, 117, 116, 105, 109, 109, 239, 57, 246, 74, 113, 106, 105, 135, 135, 159, 46, 103, 135 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void parseJson()
        {
            try
            {
                java.util.Date date1 = this.format.parse("2015/12/10 11:00:00");
                java.util.Date date2 = this.format.parse("2015/12/10 12:00:00");
                // Bounds stay in milliseconds because each node's time is parsed to a full Date
                // below.
                long fromMillis = date1.getTime();
                long toMillis = date2.getTime();
                GeoJsonDmy geoJsonDmy = new GeoJsonDmy();
                long nanoTime1 = java.lang.System.nanoTime();
                // The entire file is decoded into memory before filtering, so the early break
                // below saves only per-node parsing, not reading.
                GeoJsonDmy decoded = (GeoJsonDmy)net.arnx.jsonic.JSON.decode(new java.io.FileInputStream("1.json"), ikvm.@internal.ClassLiteral<GeoJsonDmy>.Value);
                for (int index = 0; index < decoded.ary.size(); ++index)
                {
                    GeoJsonDmyNode geoJsonDmyNode = (GeoJsonDmyNode)decoded.ary.get(index);
                    // A node whose text does not match the pattern throws a parse exception. That
                    // exception ends the method before any output file is written.
                    global::java.util.Date date3 = this.format.parse(geoJsonDmyNode.dateString());
                    long nodeMillis = date3.getTime();
                    if (nodeMillis >= fromMillis)
                    {
                        // The end check sits inside the start check, so nodes before the window
                        // are skipped and the first node past the end stops the loop.
                        if (nodeMillis > toMillis)
                            break;
                        // Nodes are added as decoded, so the output keeps the input's node shape.
                        geoJsonDmy.ary.add(geoJsonDmyNode);
                    }
                }
                // Creates or overwrites the output beside the input in the working directory.
                java.io.BufferedWriter bufferedWriter = new java.io.BufferedWriter(new java.io.FileWriter("1.js.json"));
                string data = net.arnx.jsonic.JSON.encode(geoJsonDmy, false);
                bufferedWriter.write(data);
                bufferedWriter.close();
                long nanoTime2 = java.lang.System.nanoTime();
                java.lang.System.@out.println(new java.lang.StringBuilder("\t").append((nanoTime2 - nanoTime1) / 1000L));
            }
            catch (global::System.Exception ex)
            {
                global::java.lang.Exception exception = ByteCodeHelper.MapException<global::java.lang.Exception>(ex, ByteCodeHelper.MapFlags.None);
                if (exception == null)
                    throw;
                global::java.lang.Throwable.instancehelper_printStackTrace(exception);
            }
        }

        [LineNumberTable(new byte[] { 160, 68, 96, 128, 113, 113, 110, 110, 135, 135, 155, 136, 117, 116, 105, 109, 109, 239, 57, 246, 74, 113, 106, 105, 135, 135, 159, 46, 103, 135 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void parsePoJson()
        {
            try
            {
                java.util.Date date1 = this.format.parse("2015/12/10 11:00:00");
                java.util.Date date2 = this.format.parse("2015/12/10 12:00:00");
                long fromSec = date1.getTime() / 1000L;
                long toSec = date2.getTime() / 1000L;
                GeoJsonDmy geoJsonDmy = new GeoJsonDmy();
                long nanoTime1 = java.lang.System.nanoTime();
                // Element 0 of each decoded node is the seconds string written by createPoJson.
                GeoJsonDmy decoded = (GeoJsonDmy)net.arnx.jsonic.JSON.decode(new java.io.FileInputStream("1.po.json"), ikvm.@internal.ClassLiteral<GeoJsonDmy>.Value);
                for (int index = 0; index < decoded.ary.size(); ++index)
                {
                    GeoJsonDmyNode geoJsonDmyNode = (GeoJsonDmyNode)decoded.ary.get(index);
                    string str = (string)geoJsonDmyNode.nodes.get(0);
                    // A non-numeric first element throws a number format exception, which is
                    // caught below and printed.
                    long sec = global::java.lang.Long.parseLong(str);
                    if (sec >= fromSec)
                    {
                        // Same inclusive window as the other parsers: offset 7,200 is kept and
                        // 7,201 stops the loop.
                        if (sec > toSec)
                            break;
                        geoJsonDmy.ary.add(geoJsonDmyNode);
                    }
                }
                // Only the kept nodes are encoded; with a complete input this is 3,601 entries.
                java.io.BufferedWriter bufferedWriter = new java.io.BufferedWriter(new java.io.FileWriter("1.po.js.json"));
                string data = net.arnx.jsonic.JSON.encode(geoJsonDmy, false);
                bufferedWriter.write(data);
                bufferedWriter.close();
                long nanoTime2 = java.lang.System.nanoTime();
                java.lang.System.@out.println(new java.lang.StringBuilder("\t").append((nanoTime2 - nanoTime1) / 1000L));
            }
            catch (global::System.Exception ex)
            {
                global::java.lang.Exception exception = ByteCodeHelper.MapException<global::java.lang.Exception>(ex, ByteCodeHelper.MapFlags.None);
                if (exception == null)
                    throw;
                global::java.lang.Throwable.instancehelper_printStackTrace(exception);
            }
        }
    }
}
