/*
 * Writes debug text to debuglog.txt in the working directory through one shared instance that is
 * created on the first print call. Each print appends CRLF, writes the string's bytes and flushes,
 * so every line reaches the file as soon as it is printed. Opening the file with FileOutputStream
 * replaces any content left from an earlier run.
 */
using System;
using System.IO;
namespace jp.mivalia.qualator.gpsutils
{
	public class Log : java.lang.Object
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			159,
			159,
			106,
			138,
			156,
			117,
			127,
			5,
			134
		})]
		public static void print(string msg)
		{
			if (Log.instance == null)
			{
				Log.instance = new Log();
			}
			// CRLF is appended whatever the platform's own line separator is.
			msg += "\r\n";
			try
			{
				// If the file could not be opened, fos is null and nothing is logged. Write errors
				// are dropped without notice.
				if (Log.instance.fos == null)
				{
					return;
				}
				Log.instance.fos.write(java.lang.String.instancehelper_getBytes(msg));
				Log.instance.fos.flush();
			}
			catch (java.io.IOException)
			{
			}
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			159,
			152,
			8,
			199,
			127,
			6,
			134
		})]
		private Log()
		{
			this.fos = null;
			try
			{
				this.fos = new global::java.io.FileOutputStream("debuglog.txt");
			}
			catch (global::java.io.FileNotFoundException)
			{
			}
		}
		private global::java.io.FileOutputStream fos;
		private static Log instance = null;
	}
}
