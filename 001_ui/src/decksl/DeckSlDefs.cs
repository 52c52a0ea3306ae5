/*
 * Static helpers that compare the current DeckSl scene's open type or display against a value,
 * returning false when no DeckSl instance exists.
 */
namespace decksl
{
	public sealed class DeckSlDefs
	{
		/// <summary> 表示しているモードの判定 </summary>
		public static bool isOpenType( OpenType mode )
		{
			if( TSceneBaseBehaviourSingleton<DeckSl>.instance == null ){
				return false;
			}
			else{
				return mode == TSceneBaseBehaviourSingleton<DeckSl>.instance.CurrentOpenType ? true : false;
			}
		}

		/// <summary>
		/// Makes the same check against the Display field.
		/// </summary>
		public static bool isDisplay( DISPLAY disp )
		{
			if( TSceneBaseBehaviourSingleton<DeckSl>.instance == null ){
				return false;
			}
			else{
				return disp == TSceneBaseBehaviourSingleton<DeckSl>.instance.Display ? true : false;
			}
		}
	}
}
