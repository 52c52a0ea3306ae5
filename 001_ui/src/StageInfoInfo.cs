/*
 * Fills the stage information panel for the selected stage's raid boss and opens a shared reward
 * window on demand. SetData hands off to four inspector-serialized sections: the stage header with
 * boss name, picture, stage type, HP bar and points; the clear reward; the total attack reward;
 * and the bonus-time icons. The reward window is loaded asynchronously on the first reward click,
 * reused on later clicks, and destroyed together with this object.
 */
using UnityEngine;

public class StageInfoInfo : UI_InOutObject {
	[SerializeField]
	private StageInfoInfo.StageInfo m_stage_info;					// Stage情報のインスペクタ
	[SerializeField]
	private StageInfoInfo.FallRewardInfo m_fall_reward_info;		// 撃墜報酬情報のインスペクタ
	[SerializeField]
	private StageInfoInfo.OrbitingRewardInfo   m_orbitin_reward_info;	// 総撃墜報報酬情報のインスペクタ

	[SerializeField]
	private StageInfoInfo.BonusTimeInfos bonusTimeInfo;

	/// <summary>
	/// Stays null until the first successful load in OpenWindow; OnDestroy destroys and clears it.
	/// </summary>
	private StageInfoRewardWindow m_reward_window;				// 報酬画面

	/// <summary>
	/// opjの破棄の前に呼ばれる関数
	/// </summary>
	protected override void OnDestroy()
	{
		// 報酬ウィンドウを破棄する
		if (m_reward_window != null)
		{
			// Destroy is passed the window's GameObject.
			GameObject.Destroy(m_reward_window.gameObject);
			m_reward_window = null;
		}

		base.OnDestroy();
	}

	/// <summary>
	/// データをセットする
	/// </summary>
	public void SetData()
	{
		m_stage_info.SetData();
		m_fall_reward_info.SetData();
		m_orbitin_reward_info.SetData();
		bonusTimeInfo.SetData();
	}

	/// <summary>
	/// 報酬画面を開く
	/// </summary>
	/// <param name="reward_type">報酬の種類</param>
	private void OpenWindow(StageInfoRewardWindow.TYPE reward_type)
	{
		if (m_reward_window == null)
		{
			// 生成が終わるまでは操作できないようにする
			TSingleton<ScreenEffectMgr>.Instance.createWall();
			UIMgr.create2DAsync("Stage_RewardWindow", Global.getAnchor(Global.ANCHOR.C).transform, (obj) =>
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					if (obj == null)
					{
						return;
					}

					m_reward_window = obj.GetComponent<StageInfoRewardWindow>();
					if (m_reward_window == null)
					{
						// A loaded object without the window component is destroyed and
						// m_reward_window stays null, so the next click tries the load again.
						GameObject.Destroy(obj);
						return;
					}

					m_reward_window.Initialize();
					m_reward_window.OpenAndSetInfo(reward_type);
				}, this);
		}
		else
		{
			// After the first load the same window is reused and only switched to the requested
			// reward type.
			m_reward_window.OpenAndSetInfo(reward_type);
		}
	}

	/// <summary>
	/// 撃破報酬がクリックされた時
	/// </summary>
	private void OnClickFallReward()
	{
		OpenWindow(StageInfoRewardWindow.TYPE.CLEAR);
	}

	/// <summary>
	/// 総撃墜報酬がクリックされた時
	/// </summary>
	private void OnClickOrbitingReward()
	{
		OpenWindow(StageInfoRewardWindow.TYPE.ATTACK);
	}

	[System.Serializable]
	public class StageInfo
	{
		[SerializeField]
		private UILabel m_name_label;						// 名前のラベル
		[SerializeField]
		private UITexture m_stage_tex;						// テクスチャ
		[SerializeField]
		private ui.common.NumberTipSpriteLong m_stage_num;	// ステージ番号表示
		[SerializeField]
		private GameObject m_stage_obj;						// ステージオブジェ
		[SerializeField]
		private GameObject m_boss_obj;						// ボスオブジェ
		[SerializeField]
		private GameObject m_extra_obj;						// エクストラオブジェ
		[SerializeField]
		private ui.common.SpriteBar m_hp_bar;				// HPバー
		[SerializeField]
		private UILabel m_point_label;						// 獲得ポイント表示
		[SerializeField]
		private UISprite m_fall_sprite;						// 撃墜済みの場合に表示するスプライト

		public void SetData()
		{
			proto.StageQuestRaidBoss raid = TSingleton<StageMgr>.Instance.select_stage.raid_boss;

			// The boss counts as defeated when its HP rate is 0 or below, or when the stage's
			// clear flag is non-zero; the HP bar and the defeated sprite both follow this flag.
			bool boss_done = (raid.hp_rate <= 0 || TSingleton<StageMgr>.Instance.select_stage.data.is_clear_done != 0);

			// 表示の更新
			m_name_label.text = raid.boss_group.name;									// 名前
			int pict_id = raid.boss_group.bosses[0].pictid;
			// The texture stays hidden until the asynchronous load returns a non-null texture, so
			// the previous picture is not shown meanwhile.
			m_stage_tex.enabled = false;
			TextureMgr.loadCardIconPictIDAsync(pict_id, 20, -1, (tex) =>
				{
					if (tex != null)
					{
						m_stage_tex.enabled = true;
						m_stage_tex.mainTexture = tex;
					}
				}, this);

			proto.StageQuestObject stagequest = TSingleton<StageMgr>.Instance.select_stage.data;
			m_boss_obj.SetActive(false);
			m_extra_obj.SetActive(false);
			m_stage_obj.SetActive(false);
			if(stagequest.stage_type == Const.STAGE_QUEST_TYPE_BOSS)
			{
				// ボス
				m_boss_obj.SetActive(true);
			}
			else if(stagequest.stage_type == Const.STAGE_QUEST_TYPE_EXTRA)
			{
				m_extra_obj.SetActive(true);
			}
			else
			{
				// ボス以外はステージ番号を出す
				m_stage_obj.SetActive(true);
				// stage_select_idx is zero-based, so index 0 is shown as stage 1.
				m_stage_num.updateNumber( TSingleton<StageMgr>.Instance.stage_select_idx + 1 );
			}

			if(!m_hp_bar.initialized)
			{
				m_hp_bar.initialize();
			}
			// Checked again because initialize may not succeed, and setValue is called only on an
			// initialized bar.
			if(m_hp_bar.initialized)
			{
				// hp_rate is in thousandths, e.g. 750 gives a bar at 0.75; a defeated boss always
				// shows an empty bar.
				float value = boss_done ? 0.0f : (raid.hp_rate / 1000.0f);
				m_hp_bar.setValue( value );
			}

			m_fall_sprite.gameObject.SetActive(boss_done);								// 撃墜済みかどうか
			m_point_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 20, 1, raid.point);		// 獲得ポイント
		}
	}

	[System.Serializable]
	public class FallRewardInfo
	{
		[SerializeField]
		private UILabel m_desc_label;						// 撃破報酬説明のラベル
		[SerializeField]
		private UILabel m_conditions_label;					// 条件のラベル
		[SerializeField]
		private UISprite m_achievement_sprite;				// 達成状態を表すスプライト

		public void SetData()
		{
			proto.StageQuestRaidBoss stages = TSingleton<StageMgr>.Instance.select_stage.raid_boss;
			if (stages.clear_reward != null)
			{
				// Uses the same defeat test as the stage header; only the first clear reward entry
				// is used.
				bool boss_done = (stages.hp_rate <= 0 || TSingleton<StageMgr>.Instance.select_stage.data.is_clear_done != 0);

				if (boss_done == false)
				{
					m_desc_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 10, 0);							// 撃破報酬説明
					m_conditions_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 10, 1, stages.clear_reward[0].need_point);	// 条件
					m_achievement_sprite.gameObject.SetActive(false);															// 達成
				}
				else
				{
					m_desc_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 10, 10, stages.clear_reward[0].need_point);	// 撃破報酬説明
					// After defeat the reward counts as reached only when the earned points are at
					// least need_point; otherwise the condition text is shown again without the
					// achieved sprite.
					if (stages.point < stages.clear_reward[0].need_point)
					{
						m_conditions_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 10, 1, stages.clear_reward[0].need_point);	// 条件
						m_achievement_sprite.gameObject.SetActive(false);
					}
					else
					{
						m_conditions_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 10, 11);												// 条件
						m_achievement_sprite.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				// Without clear rewards both labels are blanked and the achieved sprite is hidden.
				m_desc_label.text = string.Empty;					// 説明
				m_conditions_label.text = string.Empty;				// 条件
				m_achievement_sprite.gameObject.SetActive(false);	// 達成
			}
		}
	}

	[System.Serializable]
	public class OrbitingRewardInfo
	{
		[SerializeField]
		private UILabel m_conditions_label;					// 条件のラベル
		[SerializeField]
		private UILabel m_point_label;						// 獲得ポイント表示
		[SerializeField]
		private UISprite m_achievement_sprite;				// 達成状態を表すスプライト

		public void SetData()
		{
			proto.StageQuestRaidBoss stages = TSingleton<StageMgr>.Instance.select_stage.raid_boss;
			if (stages.attack_reward != null)
			{
				// Stays -1 when the points already meet every need_point, which the check below
				// treats as all rewards reached.
				int temp = -1;

				// 獲得ポイントに対する条件ポイントを探す
				foreach (var reward in stages.attack_reward)
				{
					// Takes the first entry in array order whose need_point is above the current
					// points, e.g. need points 100, 300 and 500 with 320 points give 500.
					if (stages.point < reward.need_point)
					{
						temp = reward.need_point;
						break;
					}
				}

				// A target was found, so it is shown as the next condition and the achieved sprite
				// is hidden.
				if (0 < temp)
				{
					m_conditions_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 20, 0, temp);	// 条件
					m_achievement_sprite.gameObject.SetActive(false);								// 達成
				}
				else
				{
					m_conditions_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 20, 10);										// 条件
					m_achievement_sprite.gameObject.SetActive(true);
				}
				m_point_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 20, 1, stages.point);						// 獲得ポイント
			}
			else
			{
				m_conditions_label.text = string.Empty;				// 条件
				m_point_label.text = string.Empty;					// ポイント
				m_achievement_sprite.gameObject.SetActive(false);	// 達成
			}
		}
	}

	//ボーナスタイム
	[System.Serializable]
	public class BonusTimeInfos
	{
		[SerializeField]
		UISprite[] bonusIcons;

		public void SetData()
		{
			// When this is null the icons are left exactly as they were.
			var bonusTarget = TSingleton<StageMgr>.Instance.select_stage.team_bt_boss_data;

			if (bonusTarget != null)
			{
				var bi = bonusTarget.GetBonusInfos();

				for (int i = 0; i < bonusIcons.Length; i++)
				{
					// Icon i shows only while bonusState is 0 and a bonus exists at i; every other
					// icon is disabled.
					if (i < bi.Length && bonusTarget.bonusState == 0)
					{
						bonusIcons[i].enabled = true;
						// The sprite suffix is the bonus value plus one, so a value of 0 selects
						// suffix 1.
						UISpriteEx.ChangeSuffix(bonusIcons[i], ((int)bi[i]) + 1);
					}
					else
					{
						bonusIcons[i].enabled = false;
					}
				}
			}
		}
	}
} // StageInfoInfo
