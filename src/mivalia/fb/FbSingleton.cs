namespace jp.mivalia.fb
{
	/// <summary>The user's key for the friend-list service.</summary>
	public class FbSingleton : java.lang.Object
	{
		/// <summary>The request key of a user id: the MD5 hex of the id.</summary>
		public static string getDigest(long id)
		{
			return new jp.mivalia.qualator.gpsutils.MessageDigestAdapter("MD5").digest(java.lang.String.valueOf(id));
		}
	}
}
