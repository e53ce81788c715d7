/*
 * Sits between registered GpsCommand objects and a raw, line-oriented GPS stream. Outbound, each
 * registered command's text is queued and later handed out one at a time, framed as "$text*hh\r\n"
 * where hh is an XOR checksum. Inbound, raw chunks are joined with any leftover fragment, split on
 * CRLF and checked against their trailing checksum. Each valid line goes to every registered
 * command's recv, while a mismatch calls palityErrorOccored on all commands instead. The command
 * list, send queue, id counter and leftover fragment are per-instance state shared by these calls.
 */
namespace jp.mivalia.qualator.gpsutils {
    
    
    public class GpsMessageManager : java.lang.Object {
        
        /// <summary>
        /// Registered commands in registration order; every valid inbound line reaches all of them.
        /// </summary>
        [IKVM.Attributes.SignatureAttribute("Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/GpsCommand;>;")]
        internal java.util.ArrayList m_GpsCommandArray;
        
        /// <summary>
        /// FIFO of unframed outbound texts; fetchGpsSendMessage takes from the front.
        /// </summary>
        [IKVM.Attributes.SignatureAttribute("Ljava/util/ArrayList<Ljava/lang/String;>;")]
        internal java.util.ArrayList m_GpsSendMessageArray;
        
        /// <summary>
        /// Last id handed out. Ids start at 1 and grow by one per registration, including
        /// registrations that queue no message.
        /// </summary>
        internal int m_CurrentId;
        
        /// <summary>
        /// The most recent line that had no checksum marker, prepended to the next chunk in
        /// appendGpsRawMessage.
        /// </summary>
        private string m_restmsg;
        
        internal java.util.regex.Pattern pattern;
        
        /// <summary>
        /// XORs every character of msg into a running value and prints it as at least two uppercase
        /// hex digits. Example: "AB" gives 0x41 ^ 0x42 = 0x03, printed as "03". The ushort cast
        /// keeps the value within 16 bits, and for ASCII input it stays below 0x100.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    17, 
                    98, 
                    135, 
                    104, 
                    229, 
                    61, 
                    237, 
                    69, 
                    98})]
        public static string GetCheckSum(string msg) {
            int n = 0;
            for (int i = 0; i < java.lang.String.instancehelper_length(msg); i++) {
                int ii = java.lang.String.instancehelper_charAt(msg, i);
                n = unchecked(((int)(((ushort)((n ^ ii))))));
            }
            return java.lang.String.format("%02X", new object[] {
                        java.lang.Integer.valueOf(n)});
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(((ushort)(63)))]
        public virtual string getCheckSum(string msg) {
            return GetCheckSum(msg);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    157, 
                    232, 
                    58, 
                    103, 
                    103, 
                    103, 
                    235, 
                    69, 
                    107, 
                    139, 
                    112})]
        public GpsMessageManager() {
            m_GpsCommandArray = null;
            m_GpsSendMessageArray = null;
            m_CurrentId = 0;
            m_restmsg = "";
            m_GpsCommandArray = new java.util.ArrayList();
            m_GpsSendMessageArray = new java.util.ArrayList();
            // Matches an asterisk followed by exactly two uppercase hex digits anywhere in a line;
            // lowercase digits do not count as a marker.
            pattern = java.util.regex.Pattern.compile("\\*[0-9A-F]{2}");
        }
        
        /// <summary>
        /// Gives cmd the next id and registers it for inbound lines. Its command text is queued
        /// unless that text is null or empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    166, 
                    108, 
                    110, 
                    108, 
                    173, 
                    103, 
                    103, 
                    108, 
                    109})]
        public virtual void setGpsCommand(GpsCommand cmd) {
            if ((m_GpsCommandArray == null)) {
                return;
            }
            m_CurrentId = (m_CurrentId + 1);
            cmd.setId(m_CurrentId);
            m_GpsCommandArray.add(cmd);
            string s = cmd.getCommand();
            if ((s == null)) {
                return;
            }
            if ((java.lang.String.instancehelper_length(s) == 0)) {
                return;
            }
            m_GpsSendMessageArray.add(s);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    179, 
                    109})]
        public virtual int getMessageSize() {
            if ((m_GpsSendMessageArray == null)) {
                return 0;
            }
            return m_GpsSendMessageArray.size();
        }
        
        /// <summary>
        /// Removes and returns the oldest queued text framed with its checksum, so "AB" becomes
        /// "$AB*03\r\n". An empty queue returns "".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    159, 
                    184, 
                    113, 
                    118, 
                    114, 
                    109})]
        public virtual string fetchGpsSendMessage() {
            if ((m_GpsSendMessageArray == null)) {
                return "";
            }
            if ((m_GpsSendMessageArray.size() == 0)) {
                return "";
            }
            string s = ((string)(m_GpsSendMessageArray.get(0)));
            m_GpsSendMessageArray.remove(0);
            return new java.lang.StringBuilder("$").append(s).append("*").append(getCheckSum(s)).append("\r\n").toString();
        }
        
        /// <summary>
        /// Removes only the first registered command for which isSame(cmd) is true; the break also
        /// stops the loop before it would skip the element that shifts into slot i.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    0, 
                    108, 
                    135, 
                    114, 
                    145, 
                    109, 
                    229, 
                    58, 
                    242, 
                    73})]
        public virtual void removeGpsCommand(GpsCommand cmd) {
            if ((m_GpsCommandArray == null)) {
                return;
            }
            for (int i = 0; (i < m_GpsCommandArray.size()); i = (i + 1)) {
                GpsCommand command = ((GpsCommand)(m_GpsCommandArray.get(i)));
                if (command.isSame(cmd).booleanValue()) {
                    m_GpsCommandArray.remove(i);
                    break;
                }
            }
        }
        
        /// <summary>
        /// Example: the chunk "$AB*03\r\n$CD" delivers "$AB*03" now and keeps "$CD" as leftover. A
        /// later chunk "*07\r\n" joins with it into "$CD*07", whose sum 0x43 ^ 0x44 = 0x07 matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    30, 
                    98, 
                    145, 
                    124, 
                    98, 
                    133, 
                    130, 
                    107, 
                    108, 
                    135, 
                    149, 
                    167, 
                    127, 
                    3, 
                    172, 
                    99, 
                    136, 
                    108, 
                    137, 
                    133, 
                    137, 
                    133, 
                    232, 
                    53, 
                    242, 
                    77, 
                    101, 
                    119, 
                    23, 
                    133, 
                    15, 
                    194, 
                    108, 
                    137, 
                    136, 
                    23, 
                    223, 
                    36, 
                    129, 
                    129, 
                    161, 
                    136, 
                    26, 
                    213, 
                    165, 
                    233, 
                    18, 
                    236, 
                    113})]
        public virtual void appendGpsRawMessage(string msg) {
            string line;
            if ((java.lang.String.instancehelper_length(m_restmsg) > 0)) {
                line = new java.lang.StringBuilder(m_restmsg).append(msg).toString();
            }
            else {
                line = msg;
            }
            // Cleared before splitting, so only a fragment from this chunk can survive to the next
            // call.
            m_restmsg = "";
            // Java's split drops trailing empty strings, so a chunk ending in CRLF leaves no empty
            // last element.
            string[] lines = java.lang.String.instancehelper_split(line, "\r\n");
            for (int j = 0; (j < lines.Length); j = (j + 1)) {
                java.util.regex.Matcher mt = pattern.matcher(java.lang.CharSequence.Cast(lines[j]));
                if (mt.find()) {
                    // The computed sum skips every '$' and stops at the first '*', so for "$AB*03"
                    // it covers only "AB".
                    int sum = 0;
                    for (int k = 0; (k < java.lang.String.instancehelper_length(lines[j])); k = (k + 1)) {
                        int ch = java.lang.String.instancehelper_charAt(lines[j], k);
                        if ((ch == '$')) {
                            continue;
                        }
                        if ((ch == '*')) {
                            break;
                        }
                        sum = unchecked(((int)(((ushort)((sum ^ ch))))));
                    }
                    // The received checksum comes from the last two characters rather than from
                    // the matched marker, so a line passes only if it ends right after its two hex
                    // digits.
                    int length = java.lang.String.instancehelper_length(lines[j]);
                    // Stripping a leading zero does not change the parsed value: "03" becomes "3",
                    // which is still 3 in base 16.
                    string received = java.lang.String.instancehelper_replaceAll(new java.lang.StringBuilder().append(java.lang.String.instancehelper_charAt(lines[j], (length - 2))).append(java.lang.String.instancehelper_charAt(lines[j], (length - 1))).toString(), "^0", "");
                    try {
                        int receivedSum = unchecked(((int)(((ushort)(java.lang.Integer.parseInt(received, 16))))));
                        // A mismatch notifies every command and drops this line; later lines in
                        // the same call are still read.
                        if ((sum != receivedSum)) {
                            for (int ii = 0; (ii < m_GpsCommandArray.size()); ii = (ii + 1)) {
                                ((GpsCommand)(m_GpsCommandArray.get(ii))).palityErrorOccored();
                            }
                            continue;
                        }
                    }
                    catch (java.lang.Exception) {
                        // An unparsable checksum also drops this line, without notifying commands.
                        continue;
                    }
                    // Valid lines go to each registered command in list order.
                    for (int r = 0; (r < m_GpsCommandArray.size()); r = (r + 1)) {
                        ((GpsCommand)(m_GpsCommandArray.get(r))).recv(lines[j]);
                    }
                }
                else {
                    // Each unmarked line overwrites the previous leftover, so only the last such
                    // line in the chunk is kept.
                    m_restmsg = lines[j];
                }
            }
        }
    }
}
