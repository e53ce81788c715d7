/*
 * Hashes a string or an InputStream with one java.security.MessageDigest, picked by algorithm name
 * in the constructor, and returns the raw bytes or lowercase hex text. Every public method is
 * synchronized on the instance because they all share that one digest object. Each method resets
 * the digest once it finishes, so calls never mix data. The hex forms call the matching byte-array
 * method and then toHexString.
 */
using System.Runtime.CompilerServices;
using java.io;
using java.lang;
using java.security;
using IKVM.Attributes;

namespace jp.mivalia.qualator.gpsutils
{
    public class MessageDigestAdapter : Object
    {
        private MessageDigest digest_;

        [LineNumberTable(new byte[] {
            159, 151, 136, 108
        })]
        [Throws(new string[] { "java.security.NoSuchAlgorithmException" })]
        public MessageDigestAdapter(string algorithm)
        {
            // getInstance throws NoSuchAlgorithmException for an unknown name, so no instance
            // exists without a working digest.
            this.digest_ = java.security.MessageDigest.getInstance(algorithm);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        [LineNumberTable((ushort)19)]
        public virtual string digest(string str)
        {
            return this.toHexString(this.digestArray(str));
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        [LineNumberTable(new byte[] {
            159, 166, 107, 96, 101, 46, 191, 12, 102, 135,
            108, 107
        })]
        [Throws(new string[] { "java.io.IOException" })]
        public virtual byte[] digestArray(InputStream @in)
        {
            byte[] data;
            int length;
            try
            {
                data = new byte[4096];
                // Reads in 4096-byte chunks until read returns a negative count at end of stream,
                // feeding only the bytes actually read.
                while ((length = @in.read(data, 0, data.Length)) >= 0)
                {
                    this.digest_.update(data, 0, length);
                }
            }
            catch (IOException)
            {
                // Reset so a failed read leaves nothing behind for the next digest.
                this.digest_.reset();
                throw;
            }
            // Finishing the digest and resetting it leaves the shared object ready for the next
            // call.
            data = this.digest_.digest();
            this.digest_.reset();
            return data;
        }

        [LineNumberTable(new byte[]
	    {
	        159, 186, 111, 103, 105, 108, 140, 232, 59, 233, 
	        71
	    })]
        private string toHexString(byte[] b)
        {
            StringBuffer stringBuffer = new StringBuffer(b.Length * 2);
            for (int i = 0; i < b.Length; i++)
            {
                // A C# byte is 0 to 255, so this yields one or two hex digits. For example, 10
                // gives "a" and is padded to "0a", keeping every byte at two characters.
                string s = java.lang.Integer.toHexString(b[i]);
                if (String.instancehelper_length(s) == 1)
                {
                    stringBuffer.append("0");
                }
                stringBuffer.append(s);
            }
            return stringBuffer.toString();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        [LineNumberTable(new byte[] {
            159, 180, 114, 107
        })]
        public virtual byte[] digestArray(string str)
        {
            // The string is turned into bytes with the platform default encoding, so the same text
            // can hash differently on machines with different defaults.
            byte[] array = this.digest_.digest(String.instancehelper_getBytes(str));
            this.digest_.reset();
            return array;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        [LineNumberTable((ushort)15)]
        [Throws(new string[] { "java.io.IOException" })]
        public virtual string digest(InputStream @in)
        {
            return this.toHexString(this.digestArray(@in));
        }
    }
}
