/*
 * Extension methods that read state flags and ids on story records from the proto namespace, plus
 * a holder for a list of sub-story sections. Story state comes from calls to Global.bit_and on
 * state_flag with small flag indexes. IsNew for sub-stories is derived from three of those flags,
 * while the main-story IsNew reads its own flag. ArrivalCount builds on the sub-story IsNew to
 * count stories across a character's sections.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using proto;

#region def StorySubInfo method

/// <summary>
/// story情報への拡張メソッド
/// </summary>
public static class StorySubInfoEx
{
	/// <summary>
	/// A sub-story counts as new only when it is not cleared, not locked and not event-locked, so
	/// setting any one of those flags hides it as new.
	/// </summary>
	public static bool IsNew( this proto.StorySubInfo hsi )
	{
		return !hsi.IsClear() && !hsi.IsLock() && !hsi.IsEventLock();
	}
	public static bool IsClear( this proto.StorySubInfo self )
	{
		return Global.bit_and( self.state_flag , 1 );
	}
	public static bool IsLock( this proto.StorySubInfo self )
	{
		return Global.bit_and( self.state_flag , 2 );
	}
	public static bool HasBattle( this proto.StorySubInfo self )
	{
		return Global.bit_and( self.state_flag , 3 );
	}
	public static bool IsEventLock( this proto.StorySubInfo hsi )
	{
		return Global.bit_and( hsi.state_flag , 4 );
	}
}
#endregion


#region def MainStoryInfo method
/// <summary>
/// story情報への拡張メソッド
/// </summary>
public static class StoryMainInfoEx
{
	public static bool IsNew( this proto.StoryMainInfo self )
	{
		// Unlike the sub-story version, main-story newness is read straight from flag index 0
		// rather than derived from the other flags.
		return Global.bit_and( self.state_flag , 0 );
	}
	public static bool IsClear( this proto.StoryMainInfo self)
	{
		return Global.bit_and( self.state_flag , 1 );
	}
	public static bool IsLock( this proto.StoryMainInfo self )
	{
		return Global.bit_and( self.state_flag , 2 );
	}
	public static bool HasBattle( this proto.StoryMainInfo self )
	{
		return Global.bit_and( self.state_flag , 3 );
	}
}

#endregion


#region def MainSectionInfo method
public static class StoryMainSectionInfoEx
{
	public static int Part( this proto.StoryMainSectionInfo self )
	{
		// The section id packs part and chapter as part*100+chapter, for example 305 gives part 3;
		// with C# integer division a negative id gives a negative part.
		return self.story_main_sectionid / 100;
	}
	public static int Chapter( this proto.StoryMainSectionInfo self )
	{
		// For 305 this gives chapter 5, so chapters above 99 cannot be represented.
		return self.story_main_sectionid % 100;
	}
}
#endregion


#region def Complete Reward
public static class StorySubEndReceiveDataEx
{
	public static bool hasReward( this proto.StorySubEndReceiveData self )
	{
		// Either non-empty clear rewards or non-empty unlock notices is enough; null and
		// zero-length arrays are both treated as nothing to show.
		return (self.clear_rewards != null && self.clear_rewards.Length > 0)
				|| (self.unlock_notice != null && self.unlock_notice.Length > 0);
	}
}

#endregion


#region def StorySubCharaInfo method

/// <summary>
/// story情報への拡張メソッド
/// </summary>
public static class StorySubCharaInfoEx
{
	public static int ArrivalCount( this proto.StorySubCharaInfo self )
	{
		// Sums, over every section, the stories whose IsNew holds; no sections gives 0, and LINQ
		// throws if sections or a section's stories is null.
		return self.sections.Sum( a => a.stories.Count( b => b.IsNew() ) );
	}
}
#endregion


#region def StoryEventShowReceiveData

namespace Detail
{
	public class StoryEventShowReceiveData
	{
		/// <summary>
		/// Starts as an empty list, so readers can iterate without a null check unless the public
		/// field is replaced.
		/// </summary>
		public List<StorySubSectionInfo> sections = new List<StorySubSectionInfo>();
	};
}
#endregion
