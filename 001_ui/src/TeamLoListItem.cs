/*
 * Fills one room row of the team battle lobby list from TeamBtMgr's mmultiRoomInfo.rooms at this
 * item's m_index. updateItem writes the host's name, comment, fame, friend and rookie marks, rank
 * sprite and leader card, then the member and host slot sprites. It also writes the boss group's
 * stage, difficulty and limits, the challenge progress stars and the rule badges. The leader card
 * icon is loaded asynchronously once per item and destroyed in OnDestroy. A click passes m_index
 * to the TeamLo scene's notifySelectRoom.
 */
using UnityEngine;
using proto;
using ui.common;
using ui.teamsl;
using System.Collections.Generic;

/// <summary>
/// チーム戦ロビーリストのアイテム
/// </summary>
public class TeamLoListItem : ui.common.DynamicPickerItem
{
	/// <summary>
	/// ゲームルールの種類
	/// </summary>
	public enum RULE_TYPE
	{
		CONTINUE,
		TURN,
		sizeof_RULE_TYPE,
	}

	// ホストのランクのスプライト
	[SerializeField]
	private UISprite m_deck_rank_sprite = null;

	// フレンドかどうかを見えるか
	[SerializeField]
	private UISprite m_friend_mark_sprite = null;

	// ホストのコメント
	[SerializeField]
	private UILabel m_comment_label = null;

	// ホストの名前
	[SerializeField]
	private UILabel m_host_name_label = null;

	// ホストのフェイム
	[SerializeField]
	private UILabel m_fame_label = null;

	// ホストがビギナーかどうか
	[SerializeField]
	private GameObject m_rookie_obj = null;

	// リーダーカードのアイコンを展開させるための親transform
	[SerializeField]
	private Transform m_link_card_trans = null;

	// 表示対象のカードアイコン
	private CardIcon20_00 m_card_icon = null;

	// カードアイコンの読み込み中かどうか
	private bool m_card_icon_loading = false;

	// 最後に要求されたリーダーカード
	private proto.PartnerCardInfo m_leader_card;

	// 編成メンバーの状態を見えるUISprite配列
	[SerializeField]
	private UISprite[] m_member_sprite = null;

	// 編成メンバーの国を見えるUISprite配列
	[SerializeField]
	private UISprite[] m_host_sprite = null;

	// ルールのタイプ
	[SerializeField]
	private UISprite m_stage_type_sprite = null;

	// デッキのランク制限
	[SerializeField]
	private GameObject m_limit_deck_rank = null;

	// デッキのランク制限のスプライト
	[SerializeField]
	private UISprite m_limit_deck_rank_sprite = null;

	// ルールの難易度
	[SerializeField]
	private UILabel m_difficulty_label = null;

	// 敵グループ名
	[SerializeField]
	private UILabel m_enemy_label = null;

	// 制限のHP
	[SerializeField]
	private UILabel m_limit_hp_label = null;

	// 制限のフェイム
	[SerializeField]
	private UILabel m_limit_fame_label = null;

	/// <summary>
	/// 攻略状況アイコン
	/// </summary>
	[SerializeField]
	private TeamLoChallengeProgressIcon m_progress_icon = null;

	[SerializeField]
	private GameObject[] rouleObj = null;
	[SerializeField]
	private UILabel turnLabel = null;
	private Vector3[] defaultPos = new Vector3[2];

	protected override void Awake()
	{
		// defaultPos has two slots, so this expects at most two rule objects; the saved positions
		// are reused later to pack visible rules to the front.
		for(int i=0; i < rouleObj.Length; ++i)
		{
			defaultPos[i] = rouleObj[i].transform.localPosition;
		}

		// Entry i is used for member slot i when that member is in burst state, so the order here
		// follows slot order.
		jobTList.Add("TeamLo_T_Job01_01");
		jobTList.Add("TeamLo_T_Job02_01");
		jobTList.Add("TeamLo_T_Job03_01");
        jobTList.Add("TeamLo_T_Job04_01");
        base.Awake();
	}

	protected override void OnDestroy()
	{
		if (null != this.m_card_icon)
		{
			GameObject.Destroy(this.m_card_icon.gameObject);
			this.m_card_icon = null;
		}
		base.OnDestroy();
	}

	List<string> jobTList = new List<string>();

	protected override bool updateItem()
	{
        // 情報がないので抜ける
		if (null == TSingleton<TeamBtMgr>.Instance)
		{
			// Any missing manager or room data, or an index past the end, leaves the row unchanged
			// and returns false.
			return false;
		}
		if (null == TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo)
		{
			return false;
		}
		if (null == TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo.rooms)
		{
			return false;
		}
		if (TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo.rooms.Length <= this.m_index)
		{
			return false;
		}

		// バトルルーム情報
		TeamBattleRoomInfo room = TSingleton<TeamBtMgr>.Instance.mmultiRoomInfo.rooms[this.m_index];

		// 項目展開
		{
			// ホストの情報
			PartnerInfo player_info = room.owner;

			this.m_host_name_label.text		= player_info.name;
			this.m_comment_label.text		= room.comment;
			this.m_fame_label.text			= room.owner_leader_card_fame.ToString();
			this.m_friend_mark_sprite.enabled	= FRIEND_STATE.FRIEND == (FRIEND_STATE)player_info.friend_state;
			this.m_rookie_obj.SetActive(0 != player_info.is_rookie_bonus);

			string deck_rank_sprite_base = this.m_deck_rank_sprite.spriteName;
			// Replaces the last two characters of the current sprite name with the host's rank as
			// two digits; e.g. a name ending "03" and rank 7 becomes one ending "07".
			this.m_deck_rank_sprite.spriteName = string.Format("{0}{1:D2}",deck_rank_sprite_base.Substring(0, deck_rank_sprite_base.Length - 2), player_info.deck_rank);

			this.m_leader_card = player_info.leader_card;
			// Starts at most one load; while it runs, later refreshes only update m_leader_card,
			// which the callback reads when it finishes.
			if (null == this.m_card_icon && !this.m_card_icon_loading)
			{
				this.m_card_icon_loading = true;
				UIMgr.create2DAsync("Card/Card20_00",
					this.m_link_card_trans,
					(GameObject obj) =>
					{
						this.m_card_icon_loading = false;
						if (null == obj)
						{
							return;
						}

						// The loaded icon gets its box collider disabled and is set to level view
						// mode before the card is shown.
						obj.GetComponent<BoxCollider>().enabled = false;
						this.m_card_icon = obj.GetComponent<CardIcon20_00>();
						this.m_card_icon.viewMode = CardIcon20_00.ViewMode.Level;

						// The most recently requested leader card is shown, even when the load
						// finishes late.
						SetCardIcon(this.m_leader_card);
                    }, this);
			}
			else if (null != this.m_card_icon)
			{
				// Once the icon exists, later refreshes set the card directly.
				SetCardIcon(player_info.leader_card);
			}
		}

		// 編成メンバー確認用
		int arthur = room.owner.arthur_type;
		// Expects entry_users and both sprite arrays to have at least ARTHUR_TYPE_MAX entries.
		for (int index = 0; index < Const.ARTHUR_TYPE_MAX; ++index)
		{
			string result = string.Empty;

			// 参加者の国データを持っていて、バーストタイプなら
			if (0 < room.entry_users[index].userid && 0 < room.entry_users[index].is_burst)
			{
				this.m_member_sprite[index].spriteName = this.jobTList[index];
			}
			else
			{
				result = this.m_member_sprite[index].spriteName;

				// Non-burst slots keep their sprite prefix and end in 01 when occupied and 00 when
				// empty; e.g. "Slot_00" with a user becomes "Slot_01".
				int occupied = 0 < room.entry_users[index].userid ? 1 : 0;
				this.m_member_sprite[index].spriteName = string.Format(
					"{0}{1:D2}",
					result.Substring(0, result.Length - 2),
					occupied);
			}

			if (0 < room.entry_users[index].is_burst)
			{
				this.m_host_sprite[index].spriteName = "TeamLo_T_Host";
			}
			else
			{
				this.m_host_sprite[index].spriteName = "TeamLo_Host";
			}

			// Only the slot whose 1-based position equals the host's arthur_type shows the host
			// mark; e.g. arthur_type 2 shows it at index 1.
			this.m_host_sprite[index].gameObject.SetActive(index + 1 == arthur);
		}

		// クエスト情報の表示
		proto.TeamBattleBossGroupInfo stage_info = room.boss_group;
		// Only the group's first boss supplies the difficulty, the progress and the rules.
		proto.TeamBattleBossInfo boss_info = stage_info.bosses[0];
		this.m_enemy_label.text = stage_info.name;
		this.m_difficulty_label.text = boss_info.difficulty;

		string limit_deck_rank_base = this.m_limit_deck_rank_sprite.spriteName;
		limit_deck_rank_base = limit_deck_rank_base.Substring(0, limit_deck_rank_base.Length - 2);
		this.m_limit_deck_rank_sprite.spriteName = string.Format("{0}{1:D2}", limit_deck_rank_base, room.need_deck_rank);
		this.m_limit_hp_label.text = room.need_hp.ToString();
		this.m_limit_fame_label.text = room.need_fame.ToString();

        // 部屋条件
        string stageTypeSprite			= this.m_stage_type_sprite.spriteName.Substring(0, this.m_stage_type_sprite.spriteName.Length - 5);
		// The stage type sprite loses its last five characters and is rebuilt as prefix, two-digit
		// number and "_01"; e.g. a name ending "02_01" for a NORMAL stage becomes one ending
		// "01_01".
		int heaven = 0;
		// Several stage types share one number; SOLO, GUERRILLA and any unlisted type all map to
		// 4.
		switch ((STAGE_TYPE)stage_info.stage_type)
		{
			case STAGE_TYPE.NORMAL:
				heaven = 1;
				break;
			case STAGE_TYPE.EVENT:
			case STAGE_TYPE.ROOKIE:
			case STAGE_TYPE.MAIN_EVENT:
				heaven = 3;
				break;
			case STAGE_TYPE.GUERRILLA:
				heaven = 4;
				break;
			case STAGE_TYPE.STAGE_QUEST:
			case STAGE_TYPE.SCORE:
			case STAGE_TYPE.MAIN_STAGE_QUEST:
			case STAGE_TYPE.MAIN_SCORE:
			case STAGE_TYPE.DECK_LIMIT:
				heaven = 5;
				break;
			case STAGE_TYPE.WEEKDAY_SUN:
			case STAGE_TYPE.WEEKDAY_MON:
			case STAGE_TYPE.WEEKDAY_TUE:
			case STAGE_TYPE.WEEKDAY_WED:
			case STAGE_TYPE.WEEKDAY_THU:
			case STAGE_TYPE.WEEKDAY_FRI:
			case STAGE_TYPE.WEEKDAY_SAT:
				heaven = 2;
				break;
			case STAGE_TYPE.SOLO:
				heaven = 4;
				break;
			default:
				heaven = 4;
				break;
		}

		// 部屋条件スプライト展開
		this.m_stage_type_sprite.spriteName = string.Format("{0}{1:D2}_01", stageTypeSprite, heaven);

		// 攻略状況
		bool visibleProgress = (null != boss_info.challenge);
		// Progress stars show only when the boss has challenge data, and only its first entry is
		// used.
		this.m_progress_icon.gameObject.SetActive(visibleProgress);
		if(visibleProgress)
		{
			this.m_progress_icon.updateIcon( boss_info.challenge[0] );
		}

		// 設定ターン数
		this.turnLabel.text = boss_info.end_turn.ToString();

		// ターン制限ルール
		this.rouleObj[1].SetActive(boss_info.end_turn != 0);

		// 継続ルール
		this.rouleObj[0].SetActive(boss_info.is_continue == 0);

		// ルール数を数える
		int visibleCnt = 0;
		// Visible rule badges take the saved positions in order, so when only the turn rule shows
		// it moves to the first slot's position.
		for(int index = 0; index < this.rouleObj.Length; ++index)
		{
			if (this.rouleObj[index].activeSelf)
			{
				this.rouleObj[index].transform.localPosition = this.defaultPos[visibleCnt++];
			}
		}

		return base.updateItem();
	}

	private void SetCardIcon(proto.PartnerCardInfo card_info)
	{
		// 表示するためのカードIDとレベルを設定
		this.m_card_icon.setDataFromID(card_info.cardid);
		this.m_card_icon.setLevel(card_info.lv);
	}

	/// <summary>
	/// 項目点击处理
	/// </summary>
	private void OnClick()
	{
		// The row index matches the room's position in mmultiRoomInfo.rooms.
		TSceneBaseBehaviourSingleton<TeamLo>.Instance.notifySelectRoom(this.m_index);
	}
}
