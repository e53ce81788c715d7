/*
 * Provides a command-line entry point that turns one log file into image output, plus a small
 * option parser. main takes its first argument as a log path, converts a .mivalia file to a .dp3x
 * file beside it, derives the output folder and base name, and runs a RunDetector through its
 * steps in a fixed order. The parser reads dash-named options in option/value pairs into map and
 * sets status from which options are present. getStr, getInt and printArgs read that map, so parse
 * must run before them.
 */
using System;
using System.Text;
using System.Reflection.Emit;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.runtime;
using java.io;
using java.lang;
using java.util;
using jp.mivalia.socket;
using jp.mivalia.solnerel.ac;
using jp.mivalia.dp3x;
using java.util.regex;

namespace jp.mivalia.qualator.gpsutils {
    public class ObjWrapper : java.lang.Object
    {

        [LineNumberTable(new byte[] { 159, 166, 232, 160, 126, 231, 159, 130 })]
        public ObjWrapper()
        {
            status = TYPE_UNKOWN;
        }

        [LineNumberTable(new byte[] { 88, 107, 108, 135, 123, 113, 249, 60, 235, 70, 102 })]
        [Signature("([Ljava/lang/String;)Ljava/util/HashMap<Ljava/lang/String;Ljava/lang/String;>;")]
        public virtual HashMap parse(string[] args) 
        {
            // Each call starts a new map, dropping any options from an earlier call.
            map = new java.util.HashMap();
            // The whole token must be a dash followed by letters or digits.
            Pattern pattern = Pattern.compile("-([a-z\\d]*)", Pattern.CASE_INSENSITIVE);
            // Arguments are taken two at a time. A pair whose first token is not an option is
            // skipped whole, and an odd last argument is ignored. For "-b x -o1 out" the map holds
            // b=x and o1=out, and a repeated option keeps its last value.
            for(int i = 0; i < args.Length - 1; i += 2)
            {
                // Matching ignores case but the key keeps it, so "-B" is stored as "B" and does
                // not satisfy modeCheck's test for "b".
                Matcher matcher = pattern.matcher(java.lang.CharSequence.Cast(args[i]));
                if (!matcher.matches())
                {
                    continue;
                }
                map.put(matcher.group(1), args[i + 1]);
            }
            modeCheck();
            return map;
        }

        [LineNumberTable(124)]
        public virtual string getStr(string key)
        {
            // Returns null for an absent key.
            return ((string)this.map.get(key));
        }

        [LineNumberTable(125)]
        public virtual int getInt(string key)
        {
            // Throws NumberFormatException when the key is absent or its value is not a decimal
            // integer.
            return Integer.parseInt((string)this.map.get(key));
        }

        [LineNumberTable(new byte[] { 103, 118, 159, 53, 103, 129, 149, 103, 129, 149, 103, 129 })]
        private void modeCheck()
        {
            // With no "b" option the status stays TYPE_UNKOWN, whatever other options are given.
            if (!this.map.containsKey("b"))
            {
                return;
            }
            // The compare case is tested before the o1 case because it also contains o1. With -b,
            // -o1 and -i together, the result is TYPE_CREATE_GRAPH.
            if (this.map.containsKey("t1") && this.map.containsKey("o1") && this.map.containsKey("t2") && this.map.containsKey("o2"))
            {
                this.status = TYPE_CREATE_GRAPH_COMPARE;
                return;
            }
            if (this.map.containsKey("o1"))
            {
                this.status = TYPE_CREATE_GRAPH;
                return;
            }
            if (this.map.containsKey("i"))
            {
                this.status = TYPE_CREATE_OBJ;
                return;
            }
        }

        [LineNumberTable(new byte[] { 159, 179, 143, 205, 132, 127, 6, 127, 4, 140, 127, 4, 104, 131, 127, 4, 99, 150, 104, 103, 103, 106, 103, 163, 141, 134, 102, 141, 110, 124, 49, 201, 193, 103, 169, 159, 0, 115, 107, 103, 106, 116, 165, 103, 115, 115, 103, 165, 103, 115, 127, 24, 103, 165, 111, 111, 111, 111, 111, 175 }), Throws(new string[] { "java.io.IOException" })]
        public static void main(string[] args) 
        {
            Logger.getLogger().setConsoleLevel(Logger.OFF);
            // Throws when no argument is given. The first argument is the log path, and the output
            // folder is its parent plus a separator.
            string logPath = args[0];
            string outDir = new java.lang.StringBuilder().append(new File(logPath).getAbsoluteFile().getParent()).append(File.separator).toString();
            Pattern pattern = Pattern.compile("(.*)\\.mivalia$", Pattern.CASE_INSENSITIVE);
            Matcher matcher = pattern.matcher(java.lang.CharSequence.Cast(logPath));
            // The match ignores case, so "logs/run.MIVALIA" is converted to "logs/run.dp3x", and
            // that file is used from here on.
            if (matcher.matches())
            {
                string dp3xPath = new java.lang.StringBuilder().append(matcher.group(1)).append(".dp3x").toString();
                Dp3xManager.convertDp3ToDp3x(logPath, dp3xPath);
                logPath = dp3xPath;
            }
            // Takes the base name after the last backslash or slash, if there is one.
            pattern = Pattern.compile("(?:.*[\\\\/])?(.*)\\.dp3x$", Pattern.CASE_INSENSITIVE);
            matcher = pattern.matcher(java.lang.CharSequence.Cast(logPath));
            // If the path does not end in .dp3x, the whole path, folders included, serves as the
            // base name.
            string baseName = logPath;
            if (matcher.matches())
            {
                baseName = matcher.group(1);
            }
            // main uses neither parse nor map. The detector steps run in this fixed order, and
            // only createAcImageAs receives the output folder and base name.
            RunDetector runDetector = new RunDetector(logPath);
            runDetector.doCheck();
            runDetector.prepareJsCoor();
            runDetector.createAcImageAs(outDir, baseName);
            runDetector.close();
        }

        [LineNumberTable(new byte[] { 78, 113, 133, 108, 255, 27, 61, 232, 69 })]
        public virtual void printArgs()
        {
            // HashMap iteration order is unspecified, so the lines may come out in any order.
            Iterator iterator = this.map.keySet().iterator();
            while (iterator.hasNext())
            {
                string key = (string)iterator.next();
                java.lang.System.@out.println(new java.lang.StringBuilder().append(key).append(" => ").append((string)this.map.get(key)).toString());
            }
        }

        public const int TYPE_UNKOWN = 0;

        public const int TYPE_CREATE_OBJ = 1;

        public const int TYPE_CREATE_GRAPH = 2;

        public const int TYPE_CREATE_GRAPH_COMPARE = 3;

        /// <summary>
        /// Set by modeCheck during parse, and TYPE_UNKOWN until then.
        /// </summary>
        internal int status;

        [Signature("Ljava/util/HashMap<Ljava/lang/String;Ljava/lang/String;>;")]
        internal HashMap map;
    }
}
