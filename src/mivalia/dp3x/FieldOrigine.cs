namespace jp.mivalia.dp3x
{
	/// <summary>The start of one field of a .dp3x log: the time of its first sample.</summary>
	public class FieldOrigine : java.lang.Object
	{
		public long unixtimems;
	}
}
