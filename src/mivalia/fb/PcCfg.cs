/*
 * A plain mutable settings holder with a count limit, a period selector taking one of six int
 * constants, three int settings, and a list of user ids. The constructor fills in defaults, and
 * each getter and setter pair reads or writes its public field directly without checks, so callers
 * can also bypass them and use the fields themselves.
 */
using System;
using IKVM.Attributes;
using System.Runtime.CompilerServices;

namespace jp
{
	
	namespace mivalia
	{
		namespace fb
		{


			public class PcCfg : global::java.lang.Object
			{
				/// <summary>
				/// The six constants 0 to 5 are the values meant for dulationType, but
				/// setDulationType stores any int without a range check.
				/// </summary>
				public const int DUL_ALL_3MANTH = 0;

				public const int DUL_ALL_6MANTH = 1;

				public const int DUL_ALL_1YEAR = 2;

				public const int DUL_1M_PREV_NEXT_1YEAR = 3;

				public const int DUL_1M_PREV_NEXT_ALLYEAR = 4;

				public const int DUL_ALL_ALL = 5;

				public int limitnum;

				public int dulationType;

				public int isGroupByUser;

				public int isGetMyself;

				[Modifiers(Modifiers.Public)]
				public virtual int getDulationType()
				{
					return this.dulationType;
				}

				[Modifiers(Modifiers.Public)]
				public virtual void setDulationType(int dulationType)
				{
					this.dulationType = dulationType;
				}

				public int isAutoLoad;

				[LineNumberTable(new byte[]
					{
						159, 147, 104, 103, 
						103, 103, 103, 231, 
						71, 235, 52
					}), MethodImpl(MethodImplOptions.NoInlining)]
				[Modifiers(Modifiers.Public)]
				public PcCfg() : base()
				{
					// Defaults are a limit of 3, the DUL_ALL_3MANTH period, and 0 for the three
					// int settings.
					this.limitnum = 3;
					this.dulationType = DUL_ALL_3MANTH;
					this.isGroupByUser = 0;
					this.isGetMyself = 0;
					this.isAutoLoad = 0;
					// Each instance starts with its own empty list, so two configs share a list
					// only if one is passed to setPriolityUserId on both.
					this.priolityUserId = new global::java.util.ArrayList();
				}

				[Modifiers(Modifiers.Public)]
				public virtual int getLimitnum()
				{
					return this.limitnum;
				}

				[Modifiers(Modifiers.Public)]
				public virtual void setLimitnum(int limitnum)
				{
					this.limitnum = limitnum;
				}

				[Modifiers(Modifiers.Public)]
				public virtual int getIsGroupByUser()
				{
					return this.isGroupByUser;
				}

				[Modifiers(Modifiers.Public)]
				public virtual void setIsGroupByUser(int isGroupByUser)
				{
					this.isGroupByUser = isGroupByUser;
				}

				[Modifiers(Modifiers.Public)]
				public virtual int getIsGetMyself()
				{
					return this.isGetMyself;
				}

				[Modifiers(Modifiers.Public)]
				public virtual void setIsGetMyself(int isGetMyself)
				{
					this.isGetMyself = isGetMyself;
				}

				[Modifiers(Modifiers.Public)]
				public virtual int getIsAutoLoad()
				{
					return this.isAutoLoad;
				}

				[Modifiers(Modifiers.Public)]
				public virtual void setIsAutoLoad(int isAutoLoad)
				{
					this.isAutoLoad = isAutoLoad;
				}

				[Signature("Ljava/util/ArrayList<Ljava/lang/Long;>;")]
				public global::java.util.ArrayList priolityUserId;

				[Signature("()Ljava/util/ArrayList<Ljava/lang/Long;>;")]
				[Modifiers(Modifiers.Public)]
				public virtual global::java.util.ArrayList getPriolityUserId()
				{
					// This returns the stored list itself, so adding or removing ids through it
					// changes this config.
					return this.priolityUserId;
				}

				[Modifiers(Modifiers.Public)]
				[Signature("(Ljava/util/ArrayList<Ljava/lang/Long;>;)V")]
				public virtual void setPriolityUserId(global::java.util.ArrayList priolityUserId)
				{
					// The reference is stored as given, not copied, and null is accepted.
					this.priolityUserId = priolityUserId;
				}
			}
		}
	}
}
