/*
 * Shows the player's buddy icon in the battle UI and, while the cursor is over it during a drag,
 * opens the shared skill info panel for that buddy. The owning slot sets the buddy type through
 * set, clear or update; the icon is shown only when that type is not NONE and the player's hand
 * data holds a slot for it. UIButtonMessage components added in initialize forward the icon's
 * mouse over and out events to onMouseOver and onMouseOut. Those handlers only set or clear a
 * flag. Update acts on the flag by caching skill parameters asynchronously and then showing the
 * panel. A lock flag, set from outside through setLock, blocks both mouse handlers.
 */
using battle;
using proto;
using System;
using UnityEngine;

namespace ui.battle
{
	public class Buddy : INSMonoBehaviour
	{
		//===========================================================
		// <T>バディアイコンを返す.</T> 
		//===========================================================
		public ui.common.BattleBuddyIcon icon { get { return m_icon; } }

		/// <summary>
		/// バディーCSVデータを返す.
		/// </summary>
		public BuddyCsvData buddyCsvData { get { return m_icon.buddyCsvData; } }

		//===========================================================
		// <T>バディ情報を返す.</T> 
		//===========================================================
		public proto.BuddyInfo buddyInfo
		{
			get { return m_icon.buddyInfo; }
		}

		//===========================================================
		// <T>バディタイプを返す.</T> 
		//===========================================================
		public BATTLE5_BUDDY_TYPE buddyType
		{
			get { return m_buddy_type; }
		}





		//===========================================================
		// 
		// MonoBehaviourBased variable.
		// 
		//===========================================================
		// バディアイコン.
		[SerializeField]
		private ui.common.BattleBuddyIcon m_icon = null;
		// スキルインフォパネルの補正位置.
		[SerializeField]
		private Vector3 m_skillinfo_revise_pos = Vector3.zero;





		//===========================================================
		// 
		// Non-MonoBehaviourBased variable.
		// 
		//===========================================================
		// 親スロット.
		private BuddySlot m_parentslot = null;
		// バディステータスタイプ.
		private BATTLE5_BUDDY_TYPE m_buddy_type = BATTLE5_BUDDY_TYPE.NONE;
		// スキル情報を更新するかのフラグ.
		private bool m_update_skillinfo = false;
		// ロックかのフラグ.
		private bool m_is_lock = true;





		/// <summary>
		/// Runs each frame, but acts only after onMouseOver has set the flag and the input manager
		/// reports a drag, so hovering alone opens nothing.
		/// </summary>
		protected void Update()
		{
			// スキル情報が更新可能なら.
			if (m_update_skillinfo == true && TSingleton<InputMgr>.Instance.isDrag() == true)
			{
				// キャッシュ情報の取得.
				CacheSkillParameter(() => {
					showSkillInfo(true);
					// The flag is cleared only inside the completion callback, after the panel has
					// been shown, so it stays set while the cache is still being built.
					m_update_skillinfo = false;
				});
			}
		}





		//===========================================================
		/// <summary>
		/// スキル情報をキャッシュする.
		/// </summary>
		//===========================================================
		private void CacheSkillParameter(Action onComplete)
		{
			Action callback = onComplete;

			// The first lambda builds the cache contents and the last lambda receives a bool
			// result; that result is ignored and onComplete always runs.
			global::battle.SkillParameterCacheRunner.Start((SkillParameterCacheBase cache)=> {

				SkillParameterCacheBase param = cache;

				// データ生成.
				var data = param.CreateCacheInfo();

				// 全スキル取得.
				TSingleton<BattleParamMgr>.Instance.GetSkillDataAllForSkillInfoPanel((SkillData skilldata)=> {

					// バディのスキルに未所持はない.
					if(skilldata.skill_base.skillid == 0)
					{
						// A skill id of 0 marks an empty entry, so it is left out of the cache.
						return;
					}

					// Each cached entry is keyed by skill id plus level, so the same skill at two
					// levels gives two entries.
					data.Add(new CacheSkillInfo(skilldata.skill_base.skillid, skilldata.lv));
				});

				return data;
			},
			this,
			(bool result) =>
			{
				//完了.
				callback();
			});
		}





		//===========================================================
		/// <summary>
		/// 初期化を行う.
		/// </summary>
		/// <returns>TRUEが返った場合は正常に終了、FALSEが返った場合は異常終了.</returns>
		//===========================================================
		public bool initialize(BuddySlot parentslot)
		{
			// Release first removes any UIButtonMessage components already on the icon, so calling
			// initialize again leaves only one over handler and one out handler.
			release();
			var onmouseover_msg = m_icon.gameObject.AddComponent<UIButtonMessage>();
			onmouseover_msg.target = base.gameObject;
			onmouseover_msg.trigger = UIButtonMessage.Trigger.OnMouseOver;
			// UIButtonMessage calls the target by name, so these strings must match the
			// onMouseOver and onMouseOut methods exactly.
			onmouseover_msg.functionName = "onMouseOver";
			var onmouseout_msg = m_icon.gameObject.AddComponent<UIButtonMessage>();
			onmouseout_msg.target = base.gameObject;
			onmouseout_msg.trigger = UIButtonMessage.Trigger.OnMouseOut;
			onmouseout_msg.functionName = "onMouseOut";
			m_parentslot = parentslot;
			// The buddy starts locked and hidden; it stays inactive until update finds a hand slot
			// for a set type.
			setLock(true);
			base.gameObject.SetActive(false);
			return true;
		}

		//===========================================================
		/// <summary>
		/// リリースを行う.
		/// </summary>
		//===========================================================
		public void release()
		{
			// バディデータを設定.
			if (m_icon != null)
			{
				// Passing null clears the icon's data before the type is reset to NONE.
				m_icon.setDataFromBuddyInfo(null);

				// Removes every UIButtonMessage on the icon, including any not added by
				// initialize.
				var msg = m_icon.gameObject.GetComponents<UIButtonMessage>();
				for (int i = 0; i < msg.Length; ++i)
				{
					Destroy(msg[i]);
				}
			}
			m_buddy_type = BATTLE5_BUDDY_TYPE.NONE;
			m_update_skillinfo = false;
			setLock(true);
		}

		//===========================================================
		/// <summary>
		/// クリアを行う.
		/// </summary>
		//===========================================================
		public void clear()
		{
			m_buddy_type = BATTLE5_BUDDY_TYPE.NONE;
			// With the type set to NONE, update always takes the empty branch, which hides this
			// object and resets the icon.
			update();
			m_update_skillinfo = false;
		}

		//===========================================================
		/// <summary>
		/// 設定を行う.
		/// </summary>
		//===========================================================
		public void set(HandsData.BuddySlot slot)
		{
			if (slot != null)
			{
				// Only the slot's buddy type is stored; update reads the rest of the data from the
				// hand again by that type.
				m_buddy_type = slot.buddy.buddy_type;
			}
			else
			{
				m_buddy_type = BATTLE5_BUDDY_TYPE.NONE;
			}
			update();
			m_update_skillinfo = false;
		}

		//===========================================================
		/// <summary>
		/// 更新を行う.
		/// </summary>
		//===========================================================
		public void update()
		{
			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			HandsData.BuddySlot slot = null;
			bool empty = true;
			// Two checks must pass before the buddy counts as present: the type is not NONE, and
			// the hand data returns a slot for that type.
			if (!isEmpty())
			{
				slot = data.arthur.hands_data.getBuddySlot(buddyType);
				if (slot != null)
				{
					empty = false;
				}
			}

			if (!empty)
			{
				gameObject.SetActive(true);
				m_icon.setDataForBattle(BattleDefs.getPlayerMemberType(), buddyType);
			}
			else
			{
				gameObject.SetActive(false);
				// When empty, the icon is still given data, with type NONE, so it does not keep
				// showing the previous buddy.
				m_icon.setDataForBattle(BattleDefs.getPlayerMemberType(), BATTLE5_BUDDY_TYPE.NONE);
			}
		}

		//===========================================================
		/// <summary>
		/// ロックを設定する.
		/// </summary>
		//===========================================================
		public void setLock(bool isLock)
		{
			m_is_lock = isLock;
		}

		//===========================================================
		/// <summary>
		/// スキル情報を表示する.
		/// </summary>
		//===========================================================
		public void showSkillInfo(bool show)
		{
			// Nothing happens if the panel manager singleton does not exist.
			if (TSingleton<SkillInfoPanelMgr>.Instance == null) { return; }
			// The panel is bound to this buddy whether it is being shown or hidden.
			TSingleton<SkillInfoPanelMgr>.Instance.setFromBuddy(this);
			if (show == true)
			{
				// Subtracting -24 adds 24, so y sits 24 above -Global.UISCREEN_HH and x is
				// Global.UISCREEN_WH; the inspector offset m_skillinfo_revise_pos is then added.
				var pos = new Vector3(Global.UISCREEN_WH, -Global.UISCREEN_HH - -24f, 0.0f);
				pos += m_skillinfo_revise_pos;
				TSingleton<SkillInfoPanelMgr>.Instance.initPos();
				TSingleton<SkillInfoPanelMgr>.Instance.setTransform(Global.getAnchor(Global.ANCHOR.LT).transform, true, true);
				TSingleton<SkillInfoPanelMgr>.Instance.setLocalPos(pos);
				TSingleton<SkillInfoPanelMgr>.Instance.addRevisePos();
			}
			// This runs for show and for hide; only the placement above depends on show.
			TSingleton<SkillInfoPanelMgr>.Instance.showBurstBuff(show);
		}

		//===========================================================
		/// <summary>
		/// 空かを返す.
		/// </summary>
		/// <return>空の場合はtrueが返る.</return>
		//===========================================================
		public bool isEmpty()
		{
			if (buddyType == BATTLE5_BUDDY_TYPE.NONE)
			{
				return true;
			}

			return false;
		}

		//===========================================================
		/// <summary>
		/// アニメの終了を返す.
		/// </summary>
		//===========================================================
		public bool isAnimEnd()
		{
			// Expects an Animation component on the icon object; returns true once no clip is
			// playing.
			var anim = m_icon.GetComponent<Animation>();

			if(anim.isPlaying == false)
			{
				return true;
			}

			return false;
		}

		//===========================================================
		/// <summary>
		/// カーソルオーバー時.
		/// </summary>
		/// <returns>なし.</returns>
		//===========================================================
		public void onMouseOver()
		{
			// ロック中.
			if (m_is_lock == true) { return; }

			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			HandsData.BuddySlot slot = null;
			if (!isEmpty())
			{
				// Uses the same lookup as update, so a buddy that update would hide never arms the
				// skill info.
				slot = data.arthur.hands_data.getBuddySlot(buddyType);
			}
			
			if (slot == null) { return; }

			m_update_skillinfo = true;
		}

		//===========================================================
		/// <summary>
		/// カーソルアウト時.
		/// </summary>
		/// <returns>なし.</returns>
		//===========================================================
		public void onMouseOut()
		{
			// ロック中.
			if (m_is_lock == true) { return; }
			// Clearing the flag here also stops a pending Update from opening the panel; any open
			// panel is then hidden.
			m_update_skillinfo = false;

			if (TSingleton<SkillInfoPanelMgr>.Instance == null) { return; }
			TSingleton<SkillInfoPanelMgr>.Instance.hide();
		}
	}
}
