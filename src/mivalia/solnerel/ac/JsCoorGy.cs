/*
 * Picks the gy value out of each sample, so code that works through JsCoorWrapper can read that
 * one field from a series of JsCoor objects.
 */
using IKVM.Attributes;
using jp.mivalia.qualator.gpsutils;
using System.Runtime.CompilerServices;

namespace jp
{
	namespace mivalia
	{
		namespace solnerel
		{
			namespace ac
			{
				public class JsCoorGy : global::jp.mivalia.solnerel.ac.JsCoorWrapper
				{
					[LineNumberTable((ushort)5), MethodImpl(MethodImplOptions.NoInlining)]
					[Modifiers(Modifiers.Public)]
					public JsCoorGy() : base()
					{
					}

					[LineNumberTable((ushort)9), Modifiers(Modifiers.Public)]
					public override float getValue(global::jp.mivalia.qualator.gpsutils.JsCoor jscoor)
					{
						return jscoor.gy;
					}
				}
			}
		}
	}
}
