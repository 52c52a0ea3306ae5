/*
 * Draws one row of the difficulty picker, either a boss difficulty or a story record, and handles
 * its selection and decision. Each refresh asks the parent list for the row's ID and whether it is
 * a story, then finds the matching entry in the first raid boss's group and fills in the labels,
 * markers and rule icons. The background sprite name's last character is switched between 0 and 1
 * to follow the selection state. Selecting a boss row selects that difficulty. Deciding a boss row
 * moves to it, while deciding a story row opens a confirmation dialog that starts the story team
 * battle.
 */
using UnityEngine;
using System;
using ui.common;

public class StageInfoDifficultyListItem : DynamicPickerItem {
	[SerializeField] private UILabel m_difficulty_label;		// 難易度のラベル
	[SerializeField] private UILabel m_cost_label;				// コストのラベル
	[SerializeField] private GameObject m_new_obj;				// Newオブジェクト
	[SerializeField] private GameObject m_clear_obj;			// Clearオブジェクト
	[SerializeField] private GameObject m_key_obj;				// 鍵オブジェクト
	[SerializeField] private UISprite m_bg_sprite;				// BGスプライト
	[SerializeField] private UISprite m_story_bg_sprite;		// ストーリーの記録BGスプライト
	[SerializeField] private UISprite m_unopened_sprite;		// 記録の場合の開封スプライト
	[SerializeField] private GameObject m_boss_obj;
	/// <summary>
	/// Supplies each row's ID and story flag through GetID and IsStory, using the row's index.
	/// </summary>
	[SerializeField] private StageInfoDifficulty m_parent_list;	// 自身を管理しているリスト

	[SerializeField] TeamSlStChallengeProgressIcon m_challengeProgressIcon;

	[SerializeField]
	private GameObject[] rouleObj;
	[SerializeField]
	private UILabel turnLabel;

	public enum RULE_TYPE{
		MY_DECK,
		TURN,
		CONTINUE,
		sizeof_RULE_TYPE
	};

	/// <summary>
	/// -1 means no background sprite has been applied since the last updateItem; otherwise it holds
	/// 0 or 1, the digit last written into the sprite name.
	/// </summary>
	private int m_bg_sprite_idx = 0;							// 選択状態を保存するインデックス
	private bool m_is_story;									// ストーリーかどうか

	/// <summary>
	/// One layout slot per rule type, with three slots in total; it is filled in Awake from the
	/// positions the rule icons start with.
	/// </summary>
	private Vector3[] defaultPos = new Vector3[(int)RULE_TYPE.sizeof_RULE_TYPE];

	/// <summary>
	/// 生成時に実行される
	/// </summary>
	protected override void Awake()
	{
		// タイトルはフォーカスしないので、非表示にしておく
		m_unopened_sprite.gameObject.SetActive(false);
		
		//デフォルトポジション取っておく
		for(int i=0;i<rouleObj.Length;i++){
			// Slot i records where icon i sits at start-up, so UpdateBossInfo can later move the
			// visible icons into the first free slots.
			defaultPos[i] = rouleObj[i].transform.localPosition;
		}
		
		//他のAwakeでなんかしてるかもしれないので呼んであげます。
		base.Awake();
	}

	/// <summary>
	/// アイテムを更新する
	/// </summary>
	/// <returns></returns>
	protected override bool updateItem()
	{
		var boss_group = GetBossGroupInfo();

		if (boss_group == null)
		{
			// With no boss group the row is not refreshed and base.updateItem is not reached.
			return false;
		}

		m_is_story = m_parent_list.IsStory(index);

		if (m_is_story)
		{
			UpdateStoryInfo(System.Array.Find(boss_group.stories, x => m_parent_list.GetID(index) == x.story_teambattleid));
		}
		else
		{
			UpdateBossInfo(System.Array.Find(boss_group.bosses, x => m_parent_list.GetID(index) == x.bossid));
		}

		// -1 never equals 0 or 1, so the SetBaseSprite call below always rewrites the sprite name
		// for the newly shown entry.
		m_bg_sprite_idx = -1;

		m_bg_sprite.gameObject.SetActive(!m_is_story);
		m_story_bg_sprite.gameObject.SetActive(m_is_story);
		m_boss_obj.SetActive(!m_is_story);

		SetBaseSprite();

		return base.updateItem();
	} // updateItem()

	/// <summary>
	/// ボスの情報を更新
	/// </summary>
	/// <param name="boss">ボス情報</param>
	protected void UpdateBossInfo(proto.TeamBattleBossInfo boss)
	{
		m_difficulty_label.text = boss.difficulty;
		// Solo play shows bp_use, and every other play mode shows bp_use_half.
		m_cost_label.text = (TSingleton<TeamBtMgr>.Instance.mplayMode == TeamBtMgr.PLAY_MODE.SOLO ? boss.bp_use : boss.bp_use_half).ToString();

		// 表示状態を切り替える
		m_clear_obj.gameObject.SetActive(boss.state == 2);		// クリアオブジェクト
		m_new_obj.gameObject.SetActive(boss.state == 0);		// 新規オブジェクト
		m_key_obj.gameObject.SetActive(boss.IsExistLockCondition());	// 鍵オブジェクト

		bool isChallenge = (boss.challenge != null);
		m_challengeProgressIcon.gameObject.SetActive( isChallenge );
		if( isChallenge )
		{
			m_challengeProgressIcon.updateIcon( boss.challenge[0] );
		}

		// The my-deck-only icon shows when is_only_my_deck is non-zero, the turn icon when
		// end_turn is non-zero, and the continue icon only when is_continue is 0.
		rouleObj[(int)RULE_TYPE.MY_DECK].SetActive(boss.is_only_my_deck != 0);

		turnLabel.text = boss.end_turn.ToString();
		rouleObj[(int)RULE_TYPE.TURN].SetActive(boss.end_turn != 0);

		rouleObj[(int)RULE_TYPE.CONTINUE].SetActive(boss.is_continue == 0);

		// 表示中のルールアイコンを前から詰めて並べる
		int idx = 0;
		for(int i=0;i<rouleObj.Length;i++){
			if( rouleObj[i].activeSelf ){
				// Example: with MY_DECK hidden and TURN and CONTINUE shown, TURN moves to slot 0
				// and CONTINUE moves to slot 1.
				rouleObj[i].transform.localPosition = defaultPos[idx++];
			}
		}
	} // UpdateBossInfo()

	/// <summary>
	/// ストーリーの記録情報を更新
	/// </summary>
	/// <param name="story">記録</param>
	protected void UpdateStoryInfo(proto.StoryTeamBattleInfo story)
	{
		m_new_obj.gameObject.SetActive(Global.bit_and(story.state_flag, 0));	// 新規オブジェクト
		m_clear_obj.gameObject.SetActive(Global.bit_and(story.state_flag, 1));	// クリアオブジェクト

		// Story rows show the story title in the difficulty label and do not set the cost label.
		m_difficulty_label.text = story.title;
		m_key_obj.gameObject.SetActive(false);									// ストーリーは鍵は使わないので無効にしておく

		// ストーリーではルール表示は使わないので全て非表示にする
		for(int i=0;i<rouleObj.Length;i++){
			rouleObj[i].SetActive(false);
		}
	} // UpdateStoryInfo()

	/// <summary>
	/// ボス情報の取得
	/// </summary>
	protected proto.TeamBattleBossGroupInfo GetBossGroupInfo()
	{
		// Each step returns null when its value is missing, so callers only need to check the
		// final result.
		var quest = TSingleton<StageMgr>.Instance.select_stage.data;
		if(quest == null)
		{
			return null;
		}

		if (quest.raid_boss == null)
		{
			return null;
		}

		// IDに関係なくレイドボスは0番目にいるので固定する
		var raid = quest.raid_boss[0];
		if (raid == null)
		{
			return null;
		}

		if (raid.boss_group == null)
		{
			return null;
		}

		return raid.boss_group;
	}

	/// <summary>
	/// 状態に応じたBGのスプライトを設定する
	/// </summary>
	protected void SetBaseSprite()
	{
		// 1 while this row is selected, otherwise 0.
		int sprite_idx = m_is_select ? 1 : 0;

		// 状態に応じて変更する
		if (m_parent_list.IsStory(index))
		{
			// ストーリー記録画像は少し違うので、記号で判定しておく
			if (m_bg_sprite_idx != sprite_idx)
			{
				string tmp = m_story_bg_sprite.spriteName;
				// Replaces only the last character of the current name with the digit, so a name
				// ending in "_0" becomes "_1" when the row is selected. The name is rewritten only
				// when the digit changes.
				m_story_bg_sprite.spriteName = string.Format("{0}{1:D1}", tmp.Substring(0, tmp.Length - 1), sprite_idx);
				m_bg_sprite_idx = sprite_idx;
			}
		}
		else
		{
			if (m_bg_sprite_idx != sprite_idx)
			{
				string tmp = m_bg_sprite.spriteName;
				m_bg_sprite.spriteName = string.Format("{0}{1:D1}", tmp.Substring(0, tmp.Length - 1), sprite_idx);
				m_bg_sprite_idx = sprite_idx;
			}
		}
	} // SetBaseSprite()


	/// <summary>
	/// 決定時は記録画面に移動
	/// </summary>
	/// <param name="isDecide">そのアイテムが選択されたか</param>
	public override void notifyClick(bool isDecide)
	{
		if(isDecide)
		{
			Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00, 1f );
			// Story rows get a confirmation dialog instead of a difficulty selection;
			// base.notifyClick runs afterwards for both kinds of row.
			if (m_parent_list.IsStory(index))
			{
				SelectStory();
			}
			else
			{
				// The second argument true also triggers the screen change, whereas notifySelect
				// passes false.
				TSceneBaseBehaviourSingleton<StageInfo>.Instance.SelectDifficulty(m_parent_list.GetID(index), true);	// 決定時は画面移動をする
			}
			SetBaseSprite();
		}

		base.notifyClick(isDecide);
	} // notifyClick(bool)

	/// <summary>
	/// タッチ時等にサイズを変更
	/// </summary>
	/// <param name="isSelect">そのアイテムが選択されたか</param>
	public override void notifySelect(bool isSelect)
	{
		if(isSelect)
		{
			if (!m_parent_list.IsStory(index))
			{
				// Story rows are skipped, so touching a story row leaves the current boss
				// selection as it is.
				TSceneBaseBehaviourSingleton<StageInfo>.Instance.SelectDifficulty(m_parent_list.GetID(index), false);	// ストーリー以外はボスを選択する(ストーリーは選択しない)
			}

			SetBaseSprite();
		}
	} // notifySelect()

	/// <summary>
	/// スクロール中にもサイズを変更
	/// </summary>
	public override void notifyScroll()
	{
		base.notifyScroll();

		SetBaseSprite();
	} // notifyScroll()

	/// <summary>
	/// Infoがクリックされた時
	/// </summary>
	void OnClickStageInfo()
	{
		proto.TeamBattleBossGroupInfo boss_group = GetBossGroupInfo();

		if(boss_group == null)
		{
			return;
		}

		// The boss ID is set in the team battle manager and the stage manager before the info
		// window opens for that boss's entry.
		TSingleton<TeamBtMgr>.Instance.SetBossSelectBossID(m_parent_list.GetID(index));
		TSingleton<StageMgr>.Instance.SelectBossFromID(m_parent_list.GetID(index));
		TSceneBaseBehaviourSingleton<StageInfo>.Instance.OpenStageInfoWindow(System.Array.Find(boss_group.bosses, v => m_parent_list.GetID(index) == v.bossid));
	}

	/// <summary>
	/// ストーリーを選択した際の処理
	/// </summary>
	protected void SelectStory()
	{
		// 確認ダイアログを表示する
		TSingleton<DialogMgr>.Instance.openTwoBtnDialog(
			StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13),
			StrTable.getString(StrTable.MAIN_ID.STORY, 30, 0),
			StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
			StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
			new System.Action(()=>{
				// Creates and initializes the story manager only if no instance exists yet.
				if( TSingleton<StoryMgr>.instanceNoCreate == null )
				{
					TSingleton<StoryMgr>.instance.initialize();
				}
				var quest = TSingleton<StageMgr>.Instance.select_stage.data;

				if (quest.raid_boss != null)
				{
					var raid = quest.raid_boss[0];
					var boss_group = raid.boss_group;                                                         // IDに関係なくレイドボスは0番目にいるので固定する
					var story = System.Array.Find(boss_group.stories, x => m_parent_list.GetID(index) == x.story_teambattleid);

					// チームバトルの遷移情報を設定
					proto.TeamBattleSceneTransitionInfo info = new proto.TeamBattleSceneTransitionInfo();
					// is_owner is 1 only when creating a room, and is_solo is 1 only in solo play;
					// any other mode leaves both at 0.
					info.is_owner = (TSingleton<TeamBtMgr>.Instance.mplayMode == TeamBtMgr.PLAY_MODE.ROOM_CREATE)?(sbyte)1:(sbyte)0;
					info.is_solo = (TSingleton<TeamBtMgr>.Instance.mplayMode == TeamBtMgr.PLAY_MODE.SOLO)?(sbyte)1:(sbyte)0;
					info.bossid = story.story_teambattleid;			// IDはstoryのIDだけどストーリーはボスがいないので
					info.stageid = quest.stageid;
					info.stage_areaid = TSingleton<StageMgr>.Instance.data.stage_quest.areaid;
					
					// The transition info and StoryId are set on the story manager before the
					// start request goes out with the story's ID.
					TSingleton<StoryMgr>.Instance.TeamBattleTransitionInfo = info;
					TSingleton<StoryMgr>.Instance.StoryId = story.talkid;
					TSingleton<StoryMgr>.Instance.StoryTeamBattleStartSend( story.story_teambattleid);
				}
			}),
			null,
			null,
			null,
			true,
			Global.LAYER.N
		);
	} // SelectStory()
} // StageInfoDifficultyListItem
