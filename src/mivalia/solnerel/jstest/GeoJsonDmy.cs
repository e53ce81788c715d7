/*
 * Holds a list whose generic signature declares GeoJsonDmyNode entries, exposed through getAry and
 * setAry as a bean property. The constructor starts with an empty list, and setAry replaces the
 * list reference instead of copying items.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
namespace jp.mivalia.solnerel.jstest
{
	public class GeoJsonDmy : java.lang.Object
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			147,
			104,
			43
		})]
		public GeoJsonDmy()
		{
			this.ary = new java.util.ArrayList();
		}

		[Signature("()Ljava/util/ArrayList<Ljp/mivalia/solnerel/jstest/GeoJsonDmyNode;>;")]
		public virtual java.util.ArrayList getAry()
		{
			return this.ary;
		}

		[Signature("(Ljava/util/ArrayList<Ljp/mivalia/solnerel/jstest/GeoJsonDmyNode;>;)V")]
		public virtual void setAry(java.util.ArrayList ary)
		{
			this.ary = ary;
		}

		[Signature("Ljava/util/ArrayList<Ljp/mivalia/solnerel/jstest/GeoJsonDmyNode;>;")]
		public java.util.ArrayList ary;
	}
}
