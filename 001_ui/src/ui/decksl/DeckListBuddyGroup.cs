/*
 * Shows a deck's buddies. Each slot in the buddy slot array gets the deck's data and a level
 * badge, while the buddy at index 0 alone drives the limit gauge and the skill icons. initialize
 * must run first, because it hands every slot its index together with this class's click and
 * long-press handlers. setData then takes either a DeckInfo, whose buddy unique ids are resolved
 * through CardMgr, or parallel id and level arrays for a support deck. A long press opens
 * BuddyInfoScene, and for the player's own deck the close callback refreshes the slots from
 * CardMgr.
 */
using System;
using UnityEngine;
using proto;
using ui.common;
using ui.buddyinfo;

namespace ui.decksl
{
	/// <summary>
	/// バディーデッキリスト用のパネル.
	/// </summary>
	public class DeckListBuddyGroup : INSMonoBehaviour
	{
		#region SerializeFields

		/// <summary>
		/// バディースロット.
		/// </summary>
		[SerializeField]
		private DeckSlBuddyList[] buddyslots = null;

		/// <summary>バディーレベル数字画像.</summary>
		[SerializeField]
		private NumberTipSpriteLong[] levelNumSprites = null;

		/// <summary>レベル数字台座.</summary>
		[SerializeField]
		private UISprite[] levelBases = null;

		/// <summary>
		/// リミットゲージ.
		/// </summary>
		[SerializeField]
		private BuddyInfoOverPower limit = null;

		/// <summary>
		/// スキルアイコン.
		/// </summary>
		[SerializeField]
		private BurstSkillImage[] skillIconImages = null;
		#endregion SerializeFields

		private bool m_initialized = false;





		// ------------------------------------------------
		// public methods

		/// <summary>
		/// 依存する他の Component の初期化処理.
		/// </summary>
		/// <param name="a_cardgroup"></param>
		/// <param name="action"></param>
		public void initialize( DeckList a_cardgroup, System.Action action = null )
		{
			for( int i=0; i<buddyslots.Length; ++i )
			{
				// Each slot keeps its index i, which comes back as the index argument of
				// onClickBuddy and onPressBuddy.
				buddyslots[i].initialize( a_cardgroup, i, onClickBuddy, onPressBuddy );
			}

			m_initialized = true;

			if (action != null)
			{
				// The action runs synchronously after every slot is set up, so isInitialized
				// already reads true inside it.
				action.Invoke();
			}
		}

		/// <summary>
		/// バディースロットのデータの反映.
		/// </summary>
		public void setData( DeckInfo deck, CardIcon20_00.ViewMode mode, bool is_blackout )
		{
			setVisible( true );
			for( int i=0; i<buddyslots.Length; ++i ) {
				buddyslots[i].setData( deck, mode, is_blackout );
				// buddy_uniqid is read by slot position, so it needs an entry for every slot; a
				// null deck or id array gives each slot level 0 and buddy id 0.
				BuddyInfo buddyinfo = deck != null && deck.buddy_uniqid != null ? TSingleton<CardMgr>.Instance.GetBuddyInfo( deck.buddy_uniqid[i] ) : null;
				if (buddyinfo != null) {
					LevelVisible (buddyinfo.lv, buddyinfo.buddyid, i, mode);
				} else {
					LevelVisible (0, 0, i, mode);
				}
			}

			// Only the first buddy feeds the limit gauge and skill icons; without one the gauge
			// gets a count of 0 and the null csv hides every skill icon.
			BuddyInfo buddy = deck != null && deck.buddy_uniqid != null ? TSingleton<CardMgr>.Instance.GetBuddyInfo (deck.buddy_uniqid [0]) : null;
			BuddyCsvData csv_data = buddy != null ? TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData (buddy.buddyid) : null;
			int limit_count = csv_data != null ? csv_data.limit_count : 0;
			limit.SetLimitGauge (limit_count, "GachaRe_BuddyRarity_01_{0:d2}");
			if (buddy == null) {
				SetSkillIcon (csv_data, 0);
			} else {
				SetSkillIcon (csv_data, buddy.lv);
			}
		}

		/// <summary>
		/// サポデッキのバディースロットのデータの反映.
		/// </summary>
		/// <param name="buddyIDs"></param>
		/// <param name="buddyLvs"></param>
		/// <param name="mode"></param>
		/// <param name="is_blackout"></param>
		public void setData( int[] buddyIDs, int[] buddyLvs, CardIcon20_00.ViewMode mode, bool is_blackout )
		{
			setVisible(true);
			for( int i = 0; i < buddyslots.Length; ++i )
			{
				// The loop stops at the shorter of the slot count and buddyIDs, and buddyLvs is
				// read at the same index, so it must be at least as long as buddyIDs; slots past
				// the end keep what they showed before.
				if (buddyIDs.Length <= i)
				{
					break;
				}

				buddyslots[i].setData(buddyIDs[i], buddyLvs[i], mode, is_blackout);
				LevelVisible (buddyLvs [i], buddyIDs [i], i, mode);
			}
				
			// With no ids the limit gauge and skill icons are left untouched.
			if (buddyIDs.Length <= 0)
			{
				return;
			}

			BuddyCsvData csv_data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddyIDs[0]);
			int limit_count = (csv_data != null) ? csv_data.limit_count : 0;
			limit.SetLimitGauge(limit_count, "GachaRe_BuddyRarity_01_{0:d2}");

			SetSkillIcon (csv_data, buddyLvs[0]);
		}

		/// <summary>
		/// バディースロットの表示・非表示.
		/// </summary>
		public void setVisible( bool is_visible )
		{
			for( int i=0; i<buddyslots.Length; ++i )
			{
				buddyslots[ i ].gameObject.SetActive( is_visible );
			}
		}

		/// <summary>
		/// GroupBuddy が初期化済みか.
		/// </summary>
		public new bool isInitialized()
		{
			return m_initialized;
		}

		/// <summary>
		/// フィルタ.
		/// </summary>
		/// <param name="is_enable"></param>
		public void setColorFilter( bool is_enable )
		{
			for (int i=0;i<buddyslots.Length;++i)
			{
				buddyslots[i].setColorFilter(is_enable);
			}
		}





		// ------------------------------------------------
		// private methods

		private void LevelHide(int i) {
			levelBases [i].gameObject.SetActive (false);
			levelNumSprites [i].gameObject.SetActive (false);
		}

		private void LevelVisible(int lv, int buddyid, int i, CardIcon20_00.ViewMode mode) {
			// Slot 0 shows its level badge in every view mode; other slots show it only in Level
			// mode and are hidden otherwise.
			if ((mode == CardIcon20_00.ViewMode.Level) || (i == 0)) {
				BuddyCsvData csv_data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData (buddyid);
				// With no csv row for the id, for instance buddy id 0 from an empty slot, slot 0
				// still shows the plain base with 0 and other slots hide.
				if (csv_data == null) {
					if (i == 0) {
						levelBases [i].gameObject.SetActive (true);
						levelBases [i].spriteName = "Card20_Bottom_01_01";
						levelNumSprites [i].gameObject.SetActive (true);
						levelNumSprites [i].number = 0;
					} else {
						LevelHide (i);
					}
				} else {
					levelNumSprites [i].number = lv;

					// Below lv_max the plain base shows the number; at or above it the second base
					// replaces the digits, e.g. lv_max 50 and lv 50 shows Card20_Bottom_01_02
					// without a number.
					if (lv < csv_data.lv_max) {
						levelBases [i].gameObject.SetActive (true);
						levelBases [i].spriteName = "Card20_Bottom_01_01";
						levelNumSprites [i].gameObject.SetActive (true);
						levelNumSprites [i].number = lv;
					} else {
						levelBases [i].gameObject.SetActive (true);
						levelBases [i].spriteName = "Card20_Bottom_01_02";
						levelNumSprites [i].gameObject.SetActive (false);
					}
				}
			} else if (i != 0) {
				LevelHide (i);
			}
		}

		private void SetSkillIcon(BuddyCsvData csv_data, int lv) {
			if (csv_data != null) {
				// skillIconImages is indexed by skill position, so it needs at least as many
				// entries as the csv skill list; icons past that list keep their state.
				for( int i = 0; i < csv_data.skill_id.skills.Length; ++i ) {
					// A skill shows only with a nonzero id once the level reaches its release
					// level: release_lv 10 hides it at lv 9 and shows it at lv 10.
					if ((csv_data.skill_id.skills [i].skillid != 0) && lv >= csv_data.skill_id.skills [i].release_lv) {
						skillIconImages [i].gameObject.SetActive (true);
						skillIconImages [i].setImage (csv_data.skill_id.skills [i].genre);
					} else {
						skillIconImages [i].gameObject.SetActive (false);
					}
				}
			} else {
				for (int i = 0; i < skillIconImages.Length; ++i) {
					skillIconImages [i].gameObject.SetActive (false);
				}
			}
		}







		// ------------------------------------------------
		// protected methods

		public void notifyScroll()
		{
			for (int i = 0; i < buddyslots.Length; i++)
			{
				buddyslots[i].notifyScroll();
			}
		}

		private void onClickBuddy( int index )
		{
			// The sound plays on every click, even when no Deck scene exists and nothing else
			// happens.
			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);

			if( TSceneBaseBehaviourSingleton<Deck>.Instance != null )
			{
				// 選択CBを実行 -> 閲覧以外で当関数が呼ばれていれば、バディーが選択されてること前提.
				TSceneBaseBehaviourSingleton<Deck>.Instance.OnEdit();
			}
			else
			{
				return;
			}
		}

		/// <summary>
		/// バディー情報を開く場合のクローズCB.
		/// </summary>
		private void onCloseBuddyInfo()
		{
			// Unsubscribing first makes this handler run once per Open instead of piling up across
			// opens.
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.onClose -= onCloseBuddyInfo;
			DeckSl current = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
			// The deck is fetched again so the slots reflect changes made in the buddy info
			// screen; unique id 0 marks an empty slot and is skipped.
			DeckInfo deck = TSingleton<CardMgr>.Instance.GetDeckInfo((sbyte)current.SelectedArthurType, (sbyte)current.SelectedDeckIndex);
			for( int i= 0, l = deck.buddy_uniqid.Length; i < l; ++i)
			{
				if (deck.buddy_uniqid[i] == 0)
				{
					continue;
				}
				buddyslots[i].UpdateBuddyData();
			}
		}

		/// <summary>
		/// 長押し時のコールバック.バディースロットから呼ばれる.
		/// </summary>
		/// <param name="index"></param>
		private void onPressBuddy( int index )
		{
			// 自分のデッキ.
			if( TSceneBaseBehaviourSingleton<Deck>.Instance != null )
			{
				TSceneBaseBehaviourSingleton<Deck>.Instance.OnOpenBuddyInfo(index);
				return;
			}

			DeckSl current = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
			// DeckSelect and MyDeckView show the player's own deck, looked up by unique id; any
			// other open type shows a partner's support deck read from DeckSl.
			if( global::decksl.DeckSlDefs.isOpenType( global::decksl.OpenType.DeckSelect ) || global::decksl.DeckSlDefs.isOpenType( global::decksl.OpenType.MyDeckView ) )
			{
				// 入れかえ前のデッキとマージ.
				var info = TSingleton<CardMgr>.Instance.GetDeckInfo( ( sbyte ) current.SelectedArthurType, ( sbyte ) current.SelectedDeckIndex );
				long buddy_uniq = info.buddy_uniqid[ index ];
				if( buddy_uniq != 0 )
				{
					// Only this path attaches the close handler, so only own-deck slots are
					// refreshed after the screen closes.
					TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.Open( buddy_uniq );
					TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.onClose += onCloseBuddyInfo;
				}
			}
			else
			{
				// サポートデッキ.
				var info = current.getPartnerDeckInfo( current.SelectedArthurType, current.SelectedDeckIndex );
				var buddy = info.buddys[ index ];
				if( buddy.buddyid != 0 )
				{
					// A partner buddy is opened from its data object instead of a unique id, with
					// the info button hidden.
					TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.Open( buddy );
					TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.SetVisibleInfoBtn( false );
				}
			}
		}	
	}
}
