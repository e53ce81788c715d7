/*
 * Keeps a document of friends and friend groups, and lets a caller change its ticks on a separate
 * working copy before saving them. The constructor adds a group holding every friend, unless a
 * group with that id already exists, and then ticks the group whose id equals shareListId.
 * createWorkInstance builds work by encoding json to text and decoding it back. Check updates,
 * merging and sorting then act on work, while json stays as it was until comitWorkChanges copies
 * work back the same way. updatePermission and updateMeJson send the user id and a key to a server
 * and turn the HTTP status into one of the STAT_ codes.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using IKVM.Attributes;
using jp.mivalia.qualator.gpsutils;
using net.arnx.jsonic;
using java.lang;
using java.util;

namespace jp.mivalia.fb
{
	public class PermissionMgr : Object
	{
		/// <summary>
		/// The saved document. comitWorkChanges replaces it, and the two server methods read it.
		/// </summary>
		private Dp3Json json;

		/// <summary>
		/// Working copy that the check updates, the merge and the sort act on. It is null until
		/// createWorkInstance runs. getMargedFriends creates it on demand, but the two update
		/// methods do not.
		/// </summary>
		public Dp3Json work;

		public const long ID_ALL_USERS = 0L;

		/// <summary>
		/// Id given to the group that prepareAllFriends builds. Any existing friendlist with this
		/// id stops that group from being built.
		/// </summary>
		public const long ID_ALL_FRIERNDS = 1L;

		/// <summary>
		/// Return codes of updatePermission and updateMeJson: -1 when json.id is 0, -2 for a 4xx
		/// status, -3 for 5xx and above, and 0 otherwise.
		/// </summary>
		public const int STAT_NO_USERID_SET = -1;

		public const int STAT_OK = 0;

		public const int STAT_NOT_FOUND = -2;

		public const int STAT_SERVER_ERROR = -3;

		[LineNumberTable(new byte[]
		{
			159,
			169,
			108,
			113,
			135,
			159,
			3,
			225,
			60,
			247,
			72,
			102,
			107,
			104,
			107,
			135,
			119,
			107,
			247,
			60,
			247,
			70,
			114
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void prepareAllFriends()
		{
			if (this.json == null)
			{
				return;
			}
			if (this.json.friendlists == null)
			{
				return;
			}
			// Returning when a list with id 1 already exists means repeated calls add the group
			// only once.
			for (int i = 0; i < this.json.friendlists.size(); i++)
			{
				if (((FriendsList)this.json.friendlists.get(i)).id == ID_ALL_FRIERNDS)
				{
					return;
				}
			}
			// Example: friends with ids 10 and 20 give a group named All friends, with id 1 and
			// members [10, 20], appended after the existing lists.
			FriendsList allFriends = new FriendsList();
			allFriends.name = "All friends";
			allFriends.id = ID_ALL_FRIERNDS;
			allFriends.members = new ArrayList();
			// json.friends is read without a null check, so it must be non-null here; the
			// constructor checks this before calling.
			for (int j = 0; j < this.json.friends.size(); j++)
			{
				Friend friend = (Friend)this.json.friends.get(j);
				// Null entries in friends are skipped, so members can hold fewer ids than friends
				// has entries.
				if (friend == null)
				{
					continue;
				}
				allFriends.members.add(Long.valueOf(friend.id));
			}
			this.json.friendlists.add(allFriends);
		}

		[LineNumberTable(new byte[]
		{
			1,
			113,
			135,
			119,
			123,
			103,
			229,
			59,
			247,
			71
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void prepareFriendsListCheck()
		{
			if (this.json.friendlists == null)
			{
				return;
			}
			for (int i = 0; i < this.json.friendlists.size(); i++)
			{
				FriendsList friendlist = (FriendsList)this.json.friendlists.get(i);
				// Only the first list whose id equals shareListId is ticked; the other lists keep
				// their current check value.
				if (friendlist.id == this.json.shareListId)
				{
					friendlist.check = true;
					break;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			118,
			108,
			127,
			1
		})]
		public virtual void createWorkInstance()
		{
			if (this.json == null)
			{
				return;
			}
			// The encode/decode round trip yields a new Dp3Json built from text, so edits to work
			// leave json unchanged. Only what JSON.encode writes out survives the copy.
			this.work = (Dp3Json)JSON.decode(JSON.encode(this.json), ikvm.@internal.ClassLiteral<Dp3Json>.Value);
		}

		[LineNumberTable(new byte[]
		{
			107,
			109,
			135,
			119,
			113,
			226,
			60,
			247,
			70
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Friend getFriendByIdFromWork(long id)
		{
			if (this.work == null)
			{
				return null;
			}
			// Linear search that returns the first friend with a matching id, or null. Callers
			// make sure work.friends is non-null first.
			for (int j = 0; j < this.work.friends.size(); j++)
			{
				Friend toFriend = (Friend)this.work.friends.get(j);
				if (toFriend.id == id)
				{
					return toFriend;
				}
			}
			return null;
		}

		[LineNumberTable(new byte[]
		{
			159,
			160,
			232,
			60,
			103,
			231,
			69,
			103,
			113,
			102,
			102
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PermissionMgr(Dp3Json json)
		{
			this.work = null;
			this.json = json;
			if (this.json.friends == null)
			{
				return;
			}
			// The all-friends group is added before ticking, so a shareListId of 1 ticks that
			// group.
			this.prepareAllFriends();
			this.prepareFriendsListCheck();
		}

		[LineNumberTable(new byte[]
		{
			159,
			126,
			163,
			108,
			113,
			135,
			119,
			145,
			103,
			225,
			58,
			247,
			72
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void updateGroupCheck(long id, bool isCheck)
		{
			int num = isCheck ? 1 : 0;
			// Does nothing until createWorkInstance has run, and changes only the first group with
			// the given id.
			if (this.work == null)
			{
				return;
			}
			if (this.work.friendlists == null)
			{
				return;
			}
			for (int j = 0; j < this.work.friendlists.size(); j++)
			{
				FriendsList friendlist = (FriendsList)this.work.friendlists.get(j);
				if (friendlist.getId() == id)
				{
					friendlist.check = (num != 0);
					break;
				}
			}
		}

		[LineNumberTable(new byte[]
		{
			159,
			121,
			99,
			108,
			113,
			135,
			119,
			145,
			103,
			225,
			58,
			247,
			72
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void updateFriendCheck(long id, bool isCheck)
		{
			int num = isCheck ? 1 : 0;
			// Like updateGroupCheck, this changes only work. getMargedFriends later clears this
			// tick for any friend who is not in a ticked group.
			if (this.work == null)
			{
				return;
			}
			if (this.work.friends == null)
			{
				return;
			}
			for (int j = 0; j < this.work.friends.size(); j++)
			{
				Friend f = (Friend)this.work.friends.get(j);
				if (f.getId() == id)
				{
					f.check = (num != 0);
					break;
				}
			}
		}

		[LineNumberTable(new byte[]
		{
			51,
			109,
			113,
			178,
			102,
			135,
			119,
			112,
			242,
			60,
			247,
			72,
			102,
			168,
			159,
			13,
			133,
			121,
			113,
			136,
			154,
			138,
			146,
			233,
			56,
			246,
			55,
			253,
			86,
			136,
			121,
			146,
			232,
			59,
			250,
			72,
			108
		}), Signature("()Ljava/util/ArrayList<Ljp/mivalia/fb/Friend;>;"), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ArrayList getMargedFriends()
		{
			// Returns null if there is no json, or if work has no friendlists or friends. Otherwise the
			// result is the union of members of every ticked group, with no duplicates and sorted
			// by name. As a side effect, the ticks on work.friends are changed.
			if (this.json == null)
			{
				return null;
			}
			if (this.work == null)
			{
				this.createWorkInstance();
			}
			if (this.work.friendlists == null || this.work.friends == null)
			{
				return null;
			}
			// Ids are gathered first, so the next loop also merges any list that shares an id with
			// a ticked list, whether or not that list is ticked itself.
			ArrayList checkedListIdArray = new ArrayList();
			for (int i = 0; i < this.work.friendlists.size(); i++)
			{
				FriendsList friendlist = (FriendsList)this.work.friendlists.get(i);
				if (friendlist.check)
				{
					checkedListIdArray.add(Long.valueOf(friendlist.id));
				}
			}
			ArrayList margedFriendList = new ArrayList();
			int k = 0;
			while (k < this.work.friendlists.size())
			{
				if (checkedListIdArray.contains(Long.valueOf(((FriendsList)this.work.friendlists.get(k)).id)))
				{
					FriendsList friendlist = (FriendsList)this.work.friendlists.get(k);
					if (friendlist.members != null)
					{
						for (int j = 0; j < friendlist.members.size(); j++)
						{
							long toFriendId = ((Long)friendlist.members.get(j)).longValue();
							Friend toFriend = this.getFriendByIdFromWork(toFriendId);
							// getFriendByIdFromWork returns null for a member id not in
							// work.friends; such a member is left out.
							if (toFriend != null && !margedFriendList.contains(toFriend))
							{
								// contains uses equals, which Friend does not override, so
								// duplicates are found by identity. This holds because every entry
								// comes from work.friends through getFriendByIdFromWork.
								margedFriendList.add(toFriend);
							}
						}
					}
				}
				k++;
			}
			// Example: groups A (ticked, members 5 and 7), B (ticked, 7 and 9) and C (unticked, 3)
			// give friends 5, 7 and 9 once each, and friend 3 has its tick cleared here.
			k = 0;
			while (k < this.work.friends.size())
			{
				Friend toFriend = (Friend)this.work.friends.get(k);
				if (!margedFriendList.contains(toFriend))
				{
					toFriend.check = false;
				}
				k++;
			}
			// Collections.sort is stable, so friends with equal names keep the order in which they
			// were merged.
			Collections.sort(margedFriendList, new PermissionMgr.FriendAsciiComparetor(this));
			return margedFriendList;
		}

		[LineNumberTable(new byte[]
		{
			101,
			109,
			118
		}), Signature("()Ljava/util/ArrayList<Ljp/mivalia/fb/FriendsList;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ArrayList getIdSortedFriendsListWork()
		{
			if (this.work == null)
			{
				return null;
			}
			// Sorts work.friendlists in place by ascending id and returns that same list, so
			// changes the caller makes to it also change work.
			Collections.sort(this.work.friendlists, new PermissionMgr.FriendsListIdComparetor(this));
			return this.work.friendlists;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			123,
			108,
			127,
			1
		})]
		public virtual void comitWorkChanges()
		{
			if (this.work == null)
			{
				return;
			}
			// Overwrites json with a fresh copy of work. work remains the same object, so later
			// edits reach json only through another commit.
			this.json = (Dp3Json)JSON.decode(JSON.encode(this.work), ikvm.@internal.ClassLiteral<Dp3Json>.Value);
		}

		[LineNumberTable(new byte[]
		{
			160,
			85,
			116,
			134,
			107,
			63,
			37,
			134,
			103,
			113,
			150,
			131,
			139,
			131
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int updatePermission(long friendslistid)
		{
			int result;
			// No request is sent when json.id is 0.
			if (this.json.id == 0)
			{
				result = -1;
			}
			else
			{
				Dp3HttpClient httpClient = new Dp3HttpClient();
				string jsonResponseBody = httpClient.get("https://callback.example/fbcallback/updateShareListId.cgi?id=" + this.json.id + "&key=" + FbSingleton.getDigest(this.json.id) + "&listid=" + friendslistid);
				int statusCode = httpClient.getStatusCode();
				// Example: 404 gives -2, 503 gives -3, and 200 or any other code below 400 gives
				// 0.
				if (statusCode >= 400 && statusCode < 500)
				{
					result = -2;
				}
				else
				{
					if (statusCode >= 500)
					{
						result = -3;
					}
					else
					{
						result = 0;
					}
				}
			}
			return result;
		}

		[LineNumberTable(new byte[]
		{
			160,
			104,
			116,
			134,
			102,
			127,
			7,
			127,
			7,
			127,
			7,
			124,
			108,
			103,
			150,
			131,
			139,
			131
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int updateMeJson()
		{
			int result;
			if (this.json.id == 0)
			{
				result = -1;
			}
			else
			{
				Dp3HttpClient httpClient = new Dp3HttpClient();
				HashMap postParams = new HashMap();
				// Values become strings by concatenation. The key comes from FbSingleton.getDigest
				// for the same id used in the request.
				postParams.put("id", "" + this.json.id);
				postParams.put("expires", "" + this.json.expires);
				// json is posted, not work, so edits made on work reach the server only after
				// comitWorkChanges.
				postParams.put("json", "" + JSON.encode(this.json));
				postParams.put("key", FbSingleton.getDigest(this.json.id));
				httpClient.post("https://callback.example/fbcallback/updateme.cgi", postParams);
				int statusCode = httpClient.getStatusCode();
				// Status codes map to results the same way as in updatePermission.
				if (statusCode >= 400 && statusCode < 500)
				{
					result = -2;
				}
				else
				{
					if (statusCode >= 500)
					{
						result = -3;
					}
					else
					{
						result = 0;
					}
				}
			}
			return result;
		}

		[InnerClass((string)null, Modifiers.Public)]
		[SourceFile("PermissionMgr.java")]
		[Implements(new string[]
		{
			"java.util.Comparator"
		}), Signature("Ljava/lang/Object;Ljava/util/Comparator<Ljp/mivalia/fb/Friend;>;")]
		public class FriendAsciiComparetor : Object, Comparator
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal PermissionMgr mgr;

			[LineNumberTable(185)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public FriendAsciiComparetor(PermissionMgr pm)
			{
				this.mgr = pm;
			}

			[LineNumberTable(188)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual int compare(Friend o1, Friend o2)
			{
				// String compareTo orders by UTF-16 code units, so uppercase names sort before
				// lowercase ones: Zoe comes before adam.
				return java.lang.String.instancehelper_compareTo(o1.getName(), o2.getName());
			}

			[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
			[LineNumberTable(1), EditorBrowsable(EditorBrowsableState.Never)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual int compare(object obj1, object obj2)
			{
				// Untyped overload that Collections.sort calls; it casts both arguments to Friend.
				return this.compare((Friend)obj1, (Friend)obj2);
			}

			[HideFromJava]
			bool Comparator.equals(object a)
			{
				// Equality is identity, as for any Object.
				return Object.instancehelper_equals(this, a);
			}
		}

		[InnerClass((string)null, Modifiers.Public)]
		[SourceFile("PermissionMgr.java")]
		[Implements(new string[]
		{
			"java.util.Comparator"
		}), Signature("Ljava/lang/Object;Ljava/util/Comparator<Ljp/mivalia/fb/FriendsList;>;")]
		public class FriendsListIdComparetor : Object, Comparator
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal PermissionMgr mgr;

			[LineNumberTable(177)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public FriendsListIdComparetor(PermissionMgr pm)
			{
				this.mgr = pm;
			}

			[LineNumberTable(new byte[]
			{
				160,
				66,
				115,
				115
			})]
			public virtual int compare(FriendsList o1, FriendsList o2)
			{
				// Comparing instead of subtracting keeps the sign right for any long ids, which
				// casting a long difference to int could not.
				if (o1.id > o2.id)
				{
					return 1;
				}
				if (o2.id > o1.id)
				{
					return -1;
				}
				return 0;
			}

			[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
			[LineNumberTable(1), EditorBrowsable(EditorBrowsableState.Never)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual int compare(object obj1, object obj2)
			{
				// Untyped overload used by Collections.sort in getIdSortedFriendsListWork.
				return this.compare((FriendsList)obj1, (FriendsList)obj2);
			}

			[HideFromJava]
			bool Comparator.equals(object a)
			{
				return Object.instancehelper_equals(this, a);
			}
		}
	}

	public class Dp3Json : Object
	{
		[Signature("Ljava/util/ArrayList<Ljp/mivalia/fb/Friend;>;")]
		public ArrayList friends;

		[Signature("Ljava/util/ArrayList<Ljp/mivalia/fb/FriendsList;>;")]
		public ArrayList friendlists;

		public long shareListId;

		public long id;

		public long expires;

		public PcCfg pccfg;

		[LineNumberTable(new byte[]
		{
			159,
			147,
			104,
			107,
			107,
			107,
			104,
			104,
			232,
			58
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Dp3Json()
		{
			// Both lists start empty and non-null, so a new document passes the constructor's
			// friends check and gets the all-friends group.
			this.friends = new ArrayList();
			this.friendlists = new ArrayList();
			this.pccfg = new PcCfg();
			this.id = 0L;
			this.expires = 0L;
			this.shareListId = 0L;
		}

		[Signature("()Ljava/util/ArrayList<Ljp/mivalia/fb/Friend;>;")]
		public virtual ArrayList getFriends()
		{
			return this.friends;
		}

		[Signature("(Ljava/util/ArrayList<Ljp/mivalia/fb/Friend;>;)V")]
		public virtual void setFriends(ArrayList friends)
		{
			this.friends = friends;
		}

		[Signature("()Ljava/util/ArrayList<Ljp/mivalia/fb/FriendsList;>;")]
		public virtual ArrayList getFriendlists()
		{
			return this.friendlists;
		}

		[Signature("(Ljava/util/ArrayList<Ljp/mivalia/fb/FriendsList;>;)V")]
		public virtual void setFriendlists(ArrayList friendlists)
		{
			this.friendlists = friendlists;
		}

		public virtual long getId()
		{
			return this.id;
		}

		public virtual void setId(long id)
		{
			this.id = id;
		}

		public virtual long getExpires()
		{
			return this.expires;
		}

		public virtual void setExpires(long expires)
		{
			this.expires = expires;
		}

		public virtual long getShareListId()
		{
			return this.shareListId;
		}

		public virtual void setShareListId(long shareListId)
		{
			this.shareListId = shareListId;
		}

		public virtual PcCfg getPccfg()
		{
			return this.pccfg;
		}

		public virtual void setPccfg(PcCfg pccfg)
		{
			this.pccfg = pccfg;
		}
	}

	public class FriendsList : Object
	{
		public long id;

		public string name;

		[Signature("Ljava/util/ArrayList<Ljava/lang/Long;>;")]
		public ArrayList members;

		public bool check;

		[LineNumberTable(new byte[]
		{
			159,
			147,
			104,
			103,
			107,
			135,
			232,
			59
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FriendsList()
		{
			// members starts null, and getMargedFriends skips groups whose members are null.
			// prepareAllFriends always fills it for the group it builds.
			this.members = null;
			this.name = "";
			this.check = false;
			this.id = 0L;
		}

		public virtual long getId()
		{
			return this.id;
		}

		[Signature("()Ljava/util/ArrayList<Ljava/lang/Long;>;")]
		public virtual ArrayList getMembers()
		{
			return this.members;
		}

		[Signature("(Ljava/util/ArrayList<Ljava/lang/Long;>;)V")]
		public virtual void setMembers(ArrayList members)
		{
			this.members = members;
		}

		public virtual string getName()
		{
			return this.name;
		}

		public virtual void setName(string name)
		{
			this.name = name;
		}

		public virtual void setId(long id)
		{
			this.id = id;
		}

		public virtual bool isCheck()
		{
			return this.check;
		}

		public virtual void setCheck(bool check)
		{
			int num = check ? 1 : 0;
			this.check = (num != 0);
		}
	}

	public class Friend : Object
	{
		public long id;

		public bool check;

		public string name;

		public virtual long getId()
		{
			return this.id;
		}

		public virtual string getName()
		{
			return this.name;
		}

		[LineNumberTable(new byte[]
		{
			159,
			145,
			104,
			104,
			107,
			231,
			61
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Friend()
		{
			this.id = 0L;
			this.name = "";
			this.check = false;
		}

		public virtual void setId(long id)
		{
			this.id = id;
		}

		public virtual void setName(string name)
		{
			this.name = name;
		}

		public virtual bool isCheck()
		{
			return this.check;
		}

		public virtual void setCheck(bool check)
		{
			int num = check ? 1 : 0;
			this.check = (num != 0);
		}
	}
}
