/*
 * Holds one point as a list of strings in a fixed order: date, longitude, latitude, flag, speed
 * and altitude. put clears the list and refills it, so each call replaces the earlier point.
 * dateString returns the first entry, or an empty string when the list is empty.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
namespace jp.mivalia.solnerel.jstest
{
	public class GeoJsonDmyNode : java.lang.Object
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			148,
			104,
			43
		})]
		public GeoJsonDmyNode()
		{
			this.nodes = new java.util.ArrayList();
		}

		[Signature("()Ljava/util/ArrayList<Ljava/lang/String;>;")]
		public virtual java.util.ArrayList getNodes()
		{
			return this.nodes;
		}

		[Signature("(Ljava/util/ArrayList<Ljava/lang/String;>;)V")]
		public virtual void setNodes(java.util.ArrayList nodes)
		{
			this.nodes = nodes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			162,
			107,
			114,
			115,
			115,
			125,
			116,
			116
		})]
		public virtual void put(java.util.Date dt, double lonx, double laty, int flg, double spd, double altitude)
		{
			this.nodes.clear();
			// toLocaleString uses the default locale and time zone, so the date text differs
			// between machines.
			this.nodes.add(dt.toLocaleString());
			this.nodes.add(java.lang.Double.toString(lonx));
			this.nodes.add(java.lang.Double.toString(laty));
			this.nodes.add(new java.lang.StringBuilder().append(flg).toString());
			this.nodes.add(java.lang.Double.toString(spd));
			this.nodes.add(java.lang.Double.toString(altitude));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			172,
			145,
			134
		})]
		public virtual string dateString()
		{
			// A list handed in through setNodes may hold anything; only emptiness is checked
			// before index 0 is cast and returned.
			if (this.nodes.size() < 1)
			{
				return "";
			}
			return (string)this.nodes.get(0);
		}

		[Signature("Ljava/util/ArrayList<Ljava/lang/String;>;")]
		public java.util.ArrayList nodes;
	}
}
