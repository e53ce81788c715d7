/*
 * Reads the spd value of a JsCoor for code that works through JsCoorWrapper, so the subclass
 * chosen decides which float is read.
 */
using jp.mivalia.qualator.gpsutils;
namespace jp.mivalia.solnerel.ac
{
	public class JsCoorSpd : JsCoorWrapper
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(5)]
		public JsCoorSpd()
		{
		}
		[global::IKVM.Attributes.LineNumberTable(9)]
		public override float getValue(JsCoor jscoor)
		{
			return jscoor.spd;
		}
	}
}
