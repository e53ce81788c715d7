/*
 * Loads a CSV file whose first line is a quoted header and whose other lines are numeric rows,
 * then offers a forward cursor over those rows with lookup by column name. loadCsv reads the
 * header through getHeader, then parses each remaining line with getValue, keeping only rows whose
 * field count matches the header. fetch moves the shared index forward while hasNext reports more
 * rows, and get reads a named column from the row at that index. setIndex jumps the cursor to any
 * existing row.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.io;
using java.lang;
using java.util;
using File = java.io.File;
using IOException = java.io.IOException;
using Object = System.Object;
using String = System.String;

namespace jp.mivalia.qualator.gpsutils
{
	public class CsvHolder : java.lang.Object
	{
		/// <summary>
		/// Row cursor; -1 means before the first row.
		/// </summary>
		private int index;
		
		/// <summary>
		/// One list of doubles per kept row, in file order; null until loadCsv runs.
		/// </summary>
		[Signature("Ljava/util/ArrayList<Ljava/util/ArrayList<Ljava/lang/Double;>;>;")]
		private ArrayList values;
		
		/// <summary>
		/// Column names from the header line; null until loadCsv runs.
		/// </summary>
		[Signature("Ljava/util/ArrayList<Ljava/lang/String;>;")]
		private ArrayList header;
		
		[LineNumberTable(new byte[]{159, 151, 168, 103, 231, 90, 231, 34})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CsvHolder()
		{
			this.index = - 1;
			this.values = null;
			this.header = null;
		}
		
		[LineNumberTable(new byte[]{159, 158, 103, 96, 128, 108, 103, 141, 171, 103, 107, 105, 242, 59, 226, 72, 102, 134, 135})]
		[ThrowsAttribute(new string[]{"java.io.IOException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  loadCsv(System.String path)
		{
			File file = new File(path);
			java.io.FileReader fr = new java.io.FileReader(file.getAbsoluteFile());
			java.io.BufferedReader br = new java.io.BufferedReader(fr);
			System.String line = br.readLine();
			// The first line is taken as the header; getHeader must run before getValue, which
			// checks each row's length against it.
			getHeader(line);
			this.values = new ArrayList();
			// Skipped rows leave no gap, so indices count kept rows rather than file lines.
			while ((line = br.readLine()) != null)
			{
				ArrayList tmpValues = getValue(line);
				if (tmpValues != null)
				{
					this.values.add(tmpValues);
				}
			}
			br.close();
			fr.close();
			// The cursor starts before row 0, so the first fetch moves onto the first row.
			this.index = - 1;
		}
		
		[LineNumberTable(new byte[]{48, 108, 104, 116, 103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  setIndex(int index)
		{
			// Calls before loading or outside 0 to size - 1 are ignored and leave the cursor
			// unchanged.
			if (this.values == null)
			{
				return ;
			}
			if (index < 0)
			{
				return ;
			}
			if (index > this.values.size() - 1)
			{
				return ;
			}
			this.index = index;
		}
		
		[LineNumberTable(new byte[]{30, 135, 127, 2, 255, 10, 61, 242, 69})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual double get(System.String key)
		{
			// Linear scan in header order, so with duplicate names the first match wins; an
			// unknown key returns -1, the same as a stored -1.
			for (int i = 0; i < this.header.size(); i++)
			{
				if (java.lang.String.instancehelper_compareTo(key, (System.String) this.header.get(i)) != 0)
					continue;
				// Requires the cursor to be on a row, by fetch or setIndex; after loadCsv it stands
				// before the first row.
				return ((java.lang.Double) ((ArrayList) this.values.get(this.index)).get(i)).doubleValue();
			}
			return - 1;
		}
		
		[LineNumberTable(new byte[]{39, 139, 110, 130})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool fetch()
		{
			if (hasNext())
			{
				this.index++;
				return true;
			}
			return false;
		}
		
		[LineNumberTable(new byte[]{24, 109, 122})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool hasNext()
		{
			if (this.values == null)
			{
				return false;
			}
			// The cursor is on the last row when index + 1 equals the row count. With no rows
			// (size 0, index -1) this matches at once, so fetch never advances.
			if (this.values.size() == index + 1)
			{
				return false;
			}
			return true;
		}

		[Signature("(Ljava/lang/String;)Ljava/util/ArrayList<Ljava/lang/String;>;")]
		[LineNumberTable(new byte[]{159, 184, 98, 110, 112, 108, 107, 135, 15, 201})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual ArrayList getHeader(System.String header)
		{
			System.String tmpHeader = header;
			// Drops the first and last characters as the outer quotes, then splits on
			// quote-comma-quote: "a","b" becomes a","b, then [a, b].
			tmpHeader = java.lang.String.instancehelper_substring(tmpHeader, 1, java.lang.String.instancehelper_length(tmpHeader));
			tmpHeader = java.lang.String.instancehelper_substring(tmpHeader, 0, java.lang.String.instancehelper_length(tmpHeader) - 1);
			System.String[] headers = java.lang.String.instancehelper_split(tmpHeader, "\",\"");
			this.header = new ArrayList();
			for (int i = 0; i < headers.Length; i++)
			{
				this.header.add((System.Object) headers[i]);
			}
			return this.header;
		}

		[Signature("(Ljava/lang/String;)Ljava/util/ArrayList<Ljava/lang/Double;>;")]
		[LineNumberTable(new byte[]{5, 98, 108, 116, 102, 167, 127, 20, 251, 60, 233, 70})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual ArrayList getValue(System.String line)
		{
			System.String tmpLine = line;
			// Plain comma split with no quote handling; Java's split drops trailing empty fields,
			// so "1,2," yields two values.
			System.String[] values = java.lang.String.instancehelper_split(tmpLine, ",");
			if (values.Length != this.header.size())
			{
				return null;
			}
			ArrayList tmpValues = new ArrayList();
			for (int i = 0; i < values.Length; i++)
			{
				try
				{
					tmpValues.add(java.lang.Double.valueOf(java.lang.Double.parseDouble(values[i])));
				}
				catch (java.lang.Exception)
				{
					// A field that does not parse is stored as -1, so "1,x" becomes [1.0, -1.0].
					tmpValues.add(java.lang.Double.valueOf(- 1));
				}
			}
			return tmpValues;
		}

		[LineNumberTable(new byte[]{19, 109})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int getSize()
		{
			if (this.values == null)
			{
				// -1 separates never-loaded from a loaded file with no kept rows, which returns 0.
				return - 1;
			}
			return this.values.size();
		}
		
		public virtual int getIndex()
		{
			return this.index;
		}
	}
}
