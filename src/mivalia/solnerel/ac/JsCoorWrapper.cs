/*
 * Abstract base class that reduces a JsCoor to one float through getValue, so callers can process
 * a chosen field of many samples without knowing which field it is.
 */
using System;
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
				public abstract class JsCoorWrapper : global::java.lang.Object
				{
					[Modifiers(Modifiers.Public | Modifiers.Abstract)]
					public abstract float getValue(global::jp.mivalia.qualator.gpsutils.JsCoor jc);

					[LineNumberTable((ushort)5), MethodImpl(MethodImplOptions.NoInlining)]
					[Modifiers(Modifiers.Public)]
					public JsCoorWrapper() : base()
					{
					}
				}
			}
		}
	}
}
