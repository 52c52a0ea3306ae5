/*
 * Drives the battle cost bar. It is a row of slot sprites: how many are shown gives the player's
 * maximum cost, the last two characters of each sprite name mark a slot as available or spent, and
 * the first block_cost slots carry a lock effect. updateCost reads the maximum from the player's
 * member data, then cascades into updateUse for the remaining count and into updateState for the
 * lock effects. The heal, add and use plays spawn effects asynchronously and keep them in
 * m_fx_list so that clear and release can destroy them, while lock effects are held one per slot
 * in m_state_fxs. initialize must run before any state update, because setBlockCost indexes
 * m_state_fxs without a null check.
 */
using UnityEngine;
using System.Collections.Generic;
using battle;
using rhyme;
using ui.common;

namespace ui.battle
{
	/**
	 * <summary>バトルUI/コスト設定クラス</summary>
	 */
	public class CostSet : TMonoBehaviourSingleton<CostSet>
	{
		//----------------------------------------------
		// パブリック関数
		//----------------------------------------------
		/**
		* @brief 初期化
		*/
		public bool initialize()
		{
			// Calling release first means a repeated initialize destroys the effects left from the
			// previous run; the existing m_state_fxs array is kept and its entries are nulled by
			// release.
			this.release();

			if (m_state_fxs == null) {
				// One row per cost slot up to BATTLE5_MEMBER_COST_MAX, each holding a single lock
				// effect at index 0, which is the only index setBlockCost uses.
				m_state_fxs = new GameObject[Const.BATTLE5_MEMBER_COST_MAX][];
				for (int d = 0; d < m_state_fxs.Length; d++) {
					m_state_fxs[d] = new GameObject[1];
					for (int d2 = 0; d2 < m_state_fxs[d].Length; d2++) {
						m_state_fxs[d][d2] = null;
					}
				}
			}
			
			return true;
		}
		
		/**
		 * @brief 終了
		 */
		public void release()
		{
			// Destroys every heal, add and use effect, then also destroys and nulls the lock
			// effects, unlike clear, which leaves the lock effects alone.
			for (int id = 0; id < m_fx_list.Count; id++) {
				Destroy(m_fx_list[id]);
			}
			m_fx_list.Clear();

			if (m_state_fxs != null) {
				for (int i = 0; i < m_state_fxs.Length; i++) {
					for (int j = 0; j < m_state_fxs[i].Length; j++) {
						Destroy(m_state_fxs[i][j]);
						m_state_fxs[i][j] = null;
					}
				}
			}
		}
		
		/**
		* @brief 演出のクリア
		*/
		public void clear()
		{
			for (int id = 0; id < m_fx_list.Count; id++) {
				Destroy(m_fx_list[id]);
			}
			m_fx_list.Clear();
		}

		/**
		 * @brief コストの更新
		 */
		public void updateCost()
		{
			MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
			// Slots at or beyond the maximum are hidden; for example, a cost of 3 with five images
			// shows images 0 to 2 and hides 3 and 4.
			m_cost_maxnum.num = md.arthur.hands_data.cost.cost;
			for (int i = 0; i < m_cost_imgs.Length; i++) {
				UISprite img = m_cost_imgs[i];
				img.enabled = (i < m_cost_maxnum.num);
			}
			updateUse();
		}

		/**
		* @brief コストの消費状態の更新
		*/
		public void updateUse()
		{
			MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
			// Remaining equals the maximum minus the cost used by the current hands; with a
			// maximum of 5 and 2 used, slots 0 to 2 get the available suffix and slots 3 and 4 get
			// the spent one.
			int useNum = m_cost_maxnum.num - md.arthur.hands_data.getUseCost();
			m_cost_num.num = useNum;
			for (int i = 0; i < m_cost_maxnum.num; i++) {
				UISprite img = m_cost_imgs[i];
				this.setEnableCost(img, (i < useNum));
			}
			this.updateState();
		}

		/**
		* @brief コストの状態の更新
		*/
		public void updateState()
		{
			MemberData md = BattleParamMgr.getInstance().getMemberData(BattleDefs.getPlayerMemberType());
			// Slots below block_cost get a lock effect; every other slot up to the maximum has any
			// lock effect it holds ended.
			int blockCost = md.arthur.hands_data.cost.block_cost;
			for (int i = 0; i < m_cost_maxnum.num; i++) {
				this.setBlockCost(i, (i < blockCost));
			}
		}

		/**
		* @brief インアウト
		*/
		public void inout(bool ain)
		{
			if (ain) {
				// The IsPlaying check avoids restarting an animation that is already running, and
				// Stop cuts off the opposite direction's animation.
				if (!GetComponent<Animation>().IsPlaying(IN_ANIM_NAME)) {
					GetComponent<Animation>().Stop();
					GetComponent<Animation>().Play(IN_ANIM_NAME);
				}
			}
			else {
				if( !GetComponent<Animation>().IsPlaying(OUT_ANIM_NAME)) {
					GetComponent<Animation>().Stop();
					GetComponent<Animation>().Play(OUT_ANIM_NAME);
				}
			}
		}

		/**
		* @brief コスト回復演出再生
		*/
		public bool playCostHeal()
		{
			if (this.isCostMax()) {//既に全てのコストが貯まっている
				return false;
			}
			
			// m_cost_num.num is the index of the next empty slot; it is incremented before the
			// effect loads, so two calls in the same frame target consecutive slots.
			GameObject obj = m_cost_objs[m_cost_num.num];
			UISprite img = m_cost_imgs[m_cost_num.num];
			m_cost_num.num++;
			
			//獲得
			EffectMgr.getInstance().create2DAsync(COST_HEAL_FX_NAME, obj.transform, 0.0f, (GameObject a_obj) => {
				// The slot is lit only once the effect arrives, so the number can run ahead of the
				// sprites for a moment.
				img.enabled = true;
				this.setEnableCost(img, true);
				m_fx_list.Add(a_obj);
			});
			
			return true;
		}

		/**
		 * @brief コスト追加演出再生
		 */
		public bool playCostAdd()
		{
			if (!this.isCostAdd()) {//これ以上コストは増やせない
				return false;
			}

			// The new slot sits at the old maximum index, and remaining is set equal to the new
			// maximum, so every shown slot counts as available.
			GameObject obj = m_cost_objs[m_cost_maxnum.num];
			UISprite img = m_cost_imgs[m_cost_maxnum.num];
			m_cost_maxnum.num++;
			m_cost_num.num = m_cost_maxnum.num;

			//獲得
			EffectMgr.getInstance().create2DAsync(COST_ADD_FX_NAME, obj.transform, 0.0f, (GameObject a_obj) => {
				img.enabled = true;
				this.setEnableCost(img, true);
				m_fx_list.Add(a_obj);
			});
			
			return true;
		}

		/**
		 * @brief コスト消費演出再生
		 */
		public bool playCostUse()
		{
			this.clear();

			MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
			HandsData.HandSlot selectHandSlot = md.arthur.hands_data.getLastSelectHandSlot();
			// Only a hand that is still selected contributes its cost; otherwise useCost is 0 and
			// the loop spawns nothing.
			int useCost = ((selectHandSlot != null) && selectHandSlot.hand.isSelect()) ? selectHandSlot.hand.cost : 0;

			int blockCost = md.arthur.hands_data.cost.block_cost;
			// Use effects start just after the locked slots: with block_cost 1 and a hand cost of
			// 2, they play on slots 1 and 2.
			for (int i = blockCost, endSlot = useCost + blockCost; i < endSlot; i++) {
				GameObject obj = m_cost_objs[i];
				//獲得
				EffectMgr.getInstance().create2DAsync(COST_USE_FX_NAME, obj.transform, 0.0f, (GameObject a_obj) => {
					if (a_obj == null) {
						return;
					}
					m_fx_list.Add(a_obj);
				});
			}

			return true;
		}

		/**
		 * @brief これ以上回復できない状態か
		 */
		public bool isCostMax()
		{
			return (m_cost_num.num >= m_cost_maxnum.num);
		}

		/**
		 * @brief コストを追加できる状態か
		 */
		public bool isCostAdd()
		{
			MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
			return (m_cost_maxnum.num < md.arthur.hands_data.cost.cost);
		}

		/**
		* @brief バディの稼働状態を通知
		*/
		public void SetBuddy(bool enable)
		{
			m_normal_base.enabled = !enable;
			m_buddy_base.enabled = enable;
		}

		/**
		* @brief ルーム復帰時に状態を更新させる
		*/
		public void notifyRoomComeback()
		{
			this.updateCost();
		}
		
		//----------------------------------------------
		// プライベート関数
		//----------------------------------------------
		private void setEnableCost(UISprite img, bool able)
		{
			
			// Replaces the last two characters of the name with "01" when available or "00" when
			// spent; a name ending in "00" becomes one ending in "01" for true.
			img.spriteName = string.Format("{0}{1:d2}", img.spriteName.Substring(0, img.spriteName.Length - 2), (able ? 1 : 0));
		
		}
		
		private void setBlockCost(int idx, bool able)
		{
			if (able) {
				if( m_state_fxs[ idx][0] == null) {
					GameObject obj = m_cost_objs[idx];
					EffectMgr.getInstance().create2DAsync(COST_BLOCK_FX_NAME, obj.transform, 0.0f, (GameObject a_obj_block1) => {
						// Drops the effect when the slot was unlocked while it was loading.
						MemberData md = BattleParamMgr.getInstance().getMemberData(BattleDefs.getPlayerMemberType());
						if (idx >= md.arthur.hands_data.cost.block_cost) {
							Destroy(a_obj_block1);
							return;
						}
						// Any lock effect already stored for the slot is destroyed before the new
						// one replaces it, so each slot references at most one.
						Destroy(m_state_fxs[idx][0]);
						m_state_fxs[idx][0] = a_obj_block1;
					});
				}
			}
			else {
				if(m_state_fxs[ idx][0] != null) {
					// Ending an effect re-activates it and sets LoopEnd, then drops the reference;
					// the object itself is not destroyed here.
					m_state_fxs[idx][0].SetActive(true);
					rymFX fx = m_state_fxs[idx][0].GetComponent<rymFX>();
					fx.LoopEnd = true;
					m_state_fxs[idx][0] = null;
				}
			}
		}
		
		
		
		//----------------------------------------------
		// メンバー定数
		//----------------------------------------------
		private static readonly string IN_ANIM_NAME = "Battle_CpBar_In_00";
		private static readonly string OUT_ANIM_NAME = "Battle_CpBar_Out_00";
		
		//演出名
		// コスト回復
		private static readonly string COST_HEAL_FX_NAME = "ef_Btl_CostAdd00";
		// コスト追加
		private static readonly string COST_ADD_FX_NAME = "ef_Btl_CostAdd00";
		// コスト消耗
		private static readonly string COST_USE_FX_NAME = "ef_Btl_CostUse00";
		// コストロック
		private static readonly string COST_BLOCK_FX_NAME = "ef_Btl_CostLock00";
		
		//----------------------------------------------
		// inspector
		//----------------------------------------------
		[SerializeField] private GameObject[] m_cost_objs;
		[SerializeField] private UISprite[] m_cost_imgs;
		[SerializeField] private NumberTipSpriteLong m_cost_num;
		[SerializeField] private NumberTipSpriteLong m_cost_maxnum;

		//Buddyに変更した際に変更するUI
		[SerializeField] private UISprite m_normal_base = null;
		[SerializeField] private UISprite m_buddy_base  = null;

		//----------------------------------------------
		// メンバー変数
		//----------------------------------------------
		private List<GameObject> m_fx_list = new List<GameObject>();
		private GameObject[][] m_state_fxs;
	}
}
