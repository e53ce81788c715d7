using jp.mivalia.cr.model;
using jp.mivalia.qualator.gpsutils;

namespace jp.mivalia.dp3x
{
	/// <summary>
	/// A .dp3x log, a text file: a header of lines "dp3x,1", "hw,&lt;hardware id&gt;",
	/// "fields,&lt;id&gt;,..." and "interval,&lt;ms&gt;", then fields, each a line "field,&lt;origin ms&gt;"
	/// followed by one CrCarInfo line a sample, the samples "interval" ms apart from the origin.
	/// A file that exists is read into memory; one that does not is written on close(), the
	/// appended samples resampled onto the interval, a gap of more than GAP_MS starting a new field.
	/// </summary>
	public class Dp3xManager : java.lang.Object
	{
		public const int INTERVAL_MS = 200;

		private const long GAP_MS = 2000L;

		private string path;

		private bool isWriting;

		private string hwId = "";

		private java.util.ArrayList fieldIds = new java.util.ArrayList();

		private int interval = INTERVAL_MS;

		/// <summary>Fields as ArrayLists of CrCarInfo samples; when writing, the samples as appended.</summary>
		private java.util.ArrayList fields = new java.util.ArrayList();

		public Dp3xManager(java.io.File f)
		{
			path = f.getAbsolutePath();
			isWriting = !f.exists();
			if (isWriting)
			{
				return;
			}
			java.io.BufferedReader br = new java.io.BufferedReader(new java.io.FileReader(f));
			java.util.ArrayList field = null;
			for (string line = br.readLine(); line != null; line = br.readLine())
			{
				string[] cols = java.lang.String.instancehelper_split(line, ",");
				if (line.StartsWith("hw,"))
				{
					hwId = line.Substring(3);
				}
				else if (line.StartsWith("fields,"))
				{
					for (int i = 1; i < cols.Length; i++)
					{
						fieldIds.add(java.lang.Integer.valueOf(cols[i]));
					}
				}
				else if (line.StartsWith("interval,"))
				{
					interval = java.lang.Integer.parseInt(cols[1]);
				}
				else if (line.StartsWith("field,"))
				{
					field = new java.util.ArrayList();
					fields.add(field);
				}
				else if (field != null && cols.Length >= 15)
				{
					field.add(new CrCarInfo(line));
				}
			}
			br.close();
		}

		public virtual void appendFieldId(int id)
		{
			fieldIds.add(java.lang.Integer.valueOf(id));
		}

		public virtual void appendHwId(string id)
		{
			hwId = id;
		}

		public virtual void prepareHeader()
		{
			fields.clear();
		}

		public virtual void createNewField(CrCarInfo first)
		{
			java.util.ArrayList field = new java.util.ArrayList();
			field.add(new CrCarInfo(first));
			fields.add(field);
		}

		public virtual void append(CrCarInfo next)
		{
			if (fields.size() == 0)
			{
				createNewField(next);
				return;
			}
			((java.util.ArrayList)fields.get(fields.size() - 1)).add(new CrCarInfo(next));
		}

		public virtual int getInterval()
		{
			return interval;
		}

		public virtual string getFileAbsolutePath()
		{
			return path;
		}

		public virtual java.util.ArrayList getFieldOrigineAry()
		{
			java.util.ArrayList ary = new java.util.ArrayList();
			for (int i = 0; i < fields.size(); i++)
			{
				FieldOrigine origine = new FieldOrigine();
				origine.unixtimems = ((CrCarInfo)((java.util.ArrayList)fields.get(i)).get(0)).getUnixtime();
				ary.add(origine);
			}
			return ary;
		}

		/// <summary>The field that holds time t and the index of the sample at or before t, or null.</summary>
		private java.util.ArrayList find(long t, out int index)
		{
			index = -1;
			for (int i = 0; i < fields.size(); i++)
			{
				java.util.ArrayList field = (java.util.ArrayList)fields.get(i);
				long origin = ((CrCarInfo)field.get(0)).getUnixtime();
				if (t >= origin && t <= origin + (long)(field.size() - 1) * interval)
				{
					index = (int)((t - origin) / interval);
					return field;
				}
			}
			return null;
		}

		/// <summary>The stored sample at or before t in the field that holds t, the same object each time; null outside every field.</summary>
		public virtual CrCarInfo get(long t)
		{
			java.util.ArrayList field = find(t, out int index);
			return field == null ? null : (CrCarInfo)field.get(index);
		}

		/// <summary>A new sample interpolated at exactly t, or null outside every field.</summary>
		public virtual CrCarInfo getIntermidi(long t)
		{
			java.util.ArrayList field = find(t, out int index);
			if (field == null)
			{
				return null;
			}
			CrCarInfo result = new CrCarInfo((CrCarInfo)field.get(index));
			if (result.getUnixtime() != t)
			{
				CrCarInfo.intermidiate(result, (CrCarInfo)field.get(index + 1), t);
				result.setUnixtime(t);
			}
			return result;
		}

		/// <summary>Samples on the interval from one field's appended samples; a gap of more than GAP_MS starts a new field.</summary>
		private java.util.ArrayList resample(java.util.ArrayList raw)
		{
			java.util.ArrayList result = new java.util.ArrayList();
			java.util.ArrayList field = null;
			CrCarInfo a = null;
			long t = 0L;
			for (int i = 0; i < raw.size(); i++)
			{
				CrCarInfo b = (CrCarInfo)raw.get(i);
				if (a != null && b.getUnixtime() <= a.getUnixtime())
				{
					continue;
				}
				if (a == null || b.getUnixtime() - a.getUnixtime() > GAP_MS)
				{
					field = new java.util.ArrayList();
					result.add(field);
					t = (b.getUnixtime() + interval - 1) / interval * interval;
					a = b;
				}
				for (; t <= b.getUnixtime(); t += interval)
				{
					CrCarInfo c = new CrCarInfo(a);
					if (b != a)
					{
						CrCarInfo.intermidiate(c, b, t);
					}
					c.setUnixtime(t);
					field.add(c);
				}
				a = b;
			}
			return result;
		}

		private void save()
		{
			java.io.FileWriter fw = new java.io.FileWriter(path);
			java.io.BufferedWriter bw = new java.io.BufferedWriter(fw);
			bw.write("dp3x,1");
			bw.newLine();
			bw.write("hw," + hwId);
			bw.newLine();
			string ids = "fields";
			for (int i = 0; i < fieldIds.size(); i++)
			{
				ids += "," + fieldIds.get(i);
			}
			bw.write(ids);
			bw.newLine();
			bw.write("interval," + interval);
			bw.newLine();
			for (int i = 0; i < fields.size(); i++)
			{
				java.util.ArrayList field = (java.util.ArrayList)fields.get(i);
				bw.write("field," + ((CrCarInfo)field.get(0)).getUnixtime());
				bw.newLine();
				for (int j = 0; j < field.size(); j++)
				{
					bw.write(((CrCarInfo)field.get(j)).toString());
					bw.newLine();
				}
			}
			bw.close();
		}

		public virtual void close()
		{
			if (!isWriting)
			{
				return;
			}
			java.util.ArrayList raw = fields;
			fields = new java.util.ArrayList();
			for (int i = 0; i < raw.size(); i++)
			{
				java.util.ArrayList part = resample((java.util.ArrayList)raw.get(i));
				for (int j = 0; j < part.size(); j++)
				{
					if (((java.util.ArrayList)part.get(j)).size() > 0)
					{
						fields.add(part.get(j));
					}
				}
			}
			save();
			isWriting = false;
		}

		/// <summary>Moves the positions of the samples from fromMs to toMs by dx metres east and dy metres north.</summary>
		public static void offsetDp3xFile(string path, long fromMs, long toMs, double dx, double dy)
		{
			Dp3xManager mgr = new Dp3xManager(new java.io.File(path));
			for (int i = 0; i < mgr.fields.size(); i++)
			{
				java.util.ArrayList field = (java.util.ArrayList)mgr.fields.get(i);
				for (int j = 0; j < field.size(); j++)
				{
					CrCarInfo ci = (CrCarInfo)field.get(j);
					if (ci.getUnixtime() < fromMs || ci.getUnixtime() > toMs)
					{
						continue;
					}
					LatLon128 latLon = new LatLon128();
					latLon.mLonX128 = ci.getLonX128();
					latLon.mLatY128 = ci.getLatY128();
					FLSingleton.getInstance().convMeterToLatLon128(dx, dy, latLon);
					ci.setLonX128((long)System.Math.Round(latLon.mLonX128));
					ci.setLatY128((long)System.Math.Round(latLon.mLatY128));
				}
			}
			mgr.save();
		}

		/// <summary>
		/// An RMC sentence of the sample, as Dp3BinParser writes one, with the time to the
		/// millisecond so that AsGpsRmcLeaf reads back the same time.
		/// </summary>
		public static string readPointAsRmc(CrCarInfo ci)
		{
			double latDeg = ci.getLatY128() / 460800.0;
			double latMin = ci.getLatY128() / 7680.0 - 60.0 * (long)latDeg;
			double lonDeg = ci.getLonX128() / 460800.0;
			double lonMin = ci.getLonX128() / 7680.0 - 60.0 * (long)lonDeg;
			java.util.Calendar cal = java.util.Calendar.getInstance();
			cal.setTimeInMillis(ci.getUnixtime());
			cal.add(java.util.Calendar.HOUR_OF_DAY, -9);
			string text = java.lang.String.format("RMC,%02d%02d%02d.%03d,A,%d%013.10f,N,%d%013.10f,E,%.4f,%d,%02d%02d%02d,,,A", new object[]
			{
				java.lang.Integer.valueOf(cal.get(java.util.Calendar.HOUR_OF_DAY)),
				java.lang.Integer.valueOf(cal.get(java.util.Calendar.MINUTE)),
				java.lang.Integer.valueOf(cal.get(java.util.Calendar.SECOND)),
				java.lang.Integer.valueOf(cal.get(java.util.Calendar.MILLISECOND)),
				java.lang.Long.valueOf((long)latDeg),
				java.lang.Double.valueOf(latMin),
				java.lang.Long.valueOf((long)lonDeg),
				java.lang.Double.valueOf(lonMin),
				java.lang.Double.valueOf(0.539956803 * ci.getSpdKmh()),
				java.lang.Integer.valueOf(ci.getDeg() < 0 ? 0 : ci.getDeg()),
				java.lang.Integer.valueOf(cal.get(java.util.Calendar.DAY_OF_MONTH)),
				java.lang.Integer.valueOf(cal.get(java.util.Calendar.MONTH) + 1),
				java.lang.Integer.valueOf(cal.get(java.util.Calendar.YEAR) - 2000)
			});
			return "$" + text + "*" + Dp3BinParser.GetCheckSum(text);
		}

		/// <summary>Writes the fixes of a DP3 (.mivalia) log as a .dp3x log.</summary>
		public static void convertDp3ToDp3x(string inDp3, string outDp3x)
		{
			java.io.File outFile = new java.io.File(outDp3x);
			if (outFile.exists())
			{
				outFile.delete();
			}
			Dp3xManager wManager = new Dp3xManager(outFile);
			wManager.appendFieldId(FieldDef.AF_BTGPS_SPDKMH());
			wManager.appendFieldId(FieldDef.AF_BTGPS_LAT());
			wManager.appendFieldId(FieldDef.AF_BTGPS_LON());
			java.io.FileInputStream fis = new java.io.FileInputStream(inDp3);
			Dp3BinParser mr = new Dp3BinParser(fis);
			mr.parseHeader();
			wManager.appendHwId(mr.getMacAddressString());
			wManager.prepareHeader();
			for (string line = mr.readPointAsRmc(); line != null && line.Length > 0; line = mr.readPointAsRmc())
			{
				AsGpsRmcLeaf leaf = new AsGpsRmcLeaf(line);
				if (leaf.mMillis == 0L)
				{
					break;
				}
				CrCarInfo ci = new CrCarInfo();
				ci.setUnixtime(leaf.mMillis);
				ci.setLatY128(leaf.getLatitude128());
				ci.setLonX128(leaf.getLongtitude128());
				ci.setSpdKmh(leaf.getSpdKmh());
				ci.setDeg(leaf.getDirectionDeg());
				wManager.append(ci);
			}
			mr.close();
			wManager.close();
		}
	}
}
