/*
 * Base of the visitors that AutoStatusElements takes; the internal constructor keeps subclasses
 * inside this assembly.
 */
using java.lang;

namespace jp.mivalia.qualator.gpsutils
{

[IKVM.Attributes.SourceFileAttribute("AutoStatusElements.java")]
public abstract class ASVisitor : java.lang.Object
{
	public abstract void visit(AutoStatusElements elements);

	[IKVM.Attributes.LineNumberTableAttribute(231)]
	internal ASVisitor()
	{
	}
}
}
