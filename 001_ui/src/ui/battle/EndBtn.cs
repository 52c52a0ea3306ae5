/*
 * Controls the end-of-turn button, which switches between pass, select, decide and finish looks
 * for the player's Arthur. A strategy object is chosen from BattleMgr's operate mode in Start and
 * again in onChangeAction: AllArthurMode for ALL_MANUAL, OneArthurMode otherwise. In update, that
 * strategy works out the player's next MODE and calls back into changeMode, which stores it in
 * m_mode, rebuilds sprite names, plays change animations and refreshes the cancel button. Sprite
 * names are built from prefixes taken in Start from the pass sprites' initial names, followed by
 * the MODE number, so Start must run before any mode change. EndBtnAnimKey turns animation event
 * strings into pass or go visibility calls.
 */
using UnityEngine;
using battle;
using ui.common;

namespace ui.battle
{
	/**
	 * <summary>バトルUI/終了ボタン制御クラス</summary>
	 */
	public class EndBtn : TMonoBehaviourSingleton<EndBtn>
	{
		/*!
		* @class 
		* 
		* @brief 
		* 
		* @li:アーサー毎のボタン状態指定
		* 
		* @retval [select] 選択中
		* @retval [deside] 選択終了可能
		* @retval [pass] 行動無し
		* @retval [finish] 行動終了ボタン
		**/

		//----------------------------------------------
		// セッター/ゲッター
		//----------------------------------------------
		public MODE nowMode {//現在のアーサーの状態
			// Mirrors m_mode for the player's own Arthur and is refreshed at the end of update.
			get { return this.fxm; }
			private set { this.fxm = value; }
		}

		//----------------------------------------------
		// パブリック関数
		//----------------------------------------------
		protected void Start()
		{
			if( TSingleton<BattleMgr>.getInstance().arthur_operate_mode == ARTHUR_OPERATE_MODE.ALL_MANUAL) {
				m_mode_action = new AllArthurMode();
			}
			else {
				m_mode_action = new OneArthurMode();
			}

			
			// Set before initialize and reset so that the property holds PASS from the start.
			this.nowMode = MODE.PASS;
			m_mode_action.initialize( this);

			// Each prefix is the initial sprite name minus its last two characters; for example, a
			// name ending in "03" loses the "03", and a MODE number is appended later.
			m_sprite_name = m_pass_sprite.spriteName.Substring(0, m_pass_sprite.spriteName.Length - 2);
			m_sprite_buddy_name = m_pass_buddy_sprite.spriteName.Substring(0, m_pass_buddy_sprite.spriteName.Length - 2);
			// reset comes after the prefixes are taken, and both strategies simply set every entry
			// to PASS.
			this.reset();
		}
		protected override void OnDestroy()
		{
			// Drops the strategy's back-reference to this button before the singleton teardown.
			m_mode_action.finalize();
			base.OnDestroy();
		}
		
		/**
		 * @brief リセット
		 */
		public void reset()
		{
			// Every user slot up to BATTLE5_USER_MAX is reset through the current strategy.
			for (int i = 0; i < (int)(Const.BATTLE5_USER_MAX); i++) {
				m_mode_action.reset( ref this.m_mode[i]);
			}
		}

		/**
		 * @brief 更新
		 */
		public void update()
		{
			// The strategy may call changeMode, so the player's entry is read only afterwards.
			m_mode_action.update( ref m_mode, ref m_anim_objs);
			
			MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
			// arthur_type is treated as 1-based: type 1 maps to m_mode[0].
			int actorIdx = (int)md.arthur.user_data.arthur_type - 1;
			this.nowMode = m_mode[actorIdx];
		}

		/**
		* @brief インアウト
		*/
		public void inout(bool ain)
		{
			if (ain) {
				if( !GetComponent<Animation>().IsPlaying(IN_ANIM_NAME)) {
					GetComponent<Animation>().Stop();
					GetComponent<Animation>().Play(IN_ANIM_NAME);

					MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
					int actorIdx = (int)md.arthur.user_data.arthur_type - 1;
					// Each slide-in forces PASS and skips the change animation to its end, then
					// update moves the button to the mode the current hands call for.
					this.changeMode(actorIdx, MODE.PASS, true, true);
					this.update();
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
		 * @brief 状態変更
		 */
		public void changeMode(int actor_idx, MODE next_mode, bool ENABLE_NEXTANIM = false, bool is_force = false)
		{
			// In solo ONE_MANUAL play, every request is turned into FINISH, including SELECT and
			// DECIDE requests, so pass never appears there.
			if (!BattleDefs.isMultiBattle()) {//ソロならパスは無い
				if (BattleMgr.getInstance().arthur_operate_mode == ARTHUR_OPERATE_MODE.ONE_MANUAL) {
					next_mode = MODE.FINISH;
				}
			}

			// is_force replays the setup and animation even when the mode is unchanged.
			bool mode_changed = is_force || (next_mode != m_mode[actor_idx]);
			if (mode_changed) {//前回と同じなら変更不要
				// Both animation objects are put back to unit scale before the new mode's
				// animation starts.
				m_anim_objs[0].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				m_anim_objs[1].transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f);

				m_mode[actor_idx] = next_mode;
				
				//以下アニメ処理などの仕込み
				switch (m_mode[actor_idx]) {
					case MODE.SELECT: {
						m_anim_objs[0].GetComponent<Animation>().Stop();
						m_anim_objs[0].GetComponent<Animation>().Play(  CHANGE_ANIM00_NAME);
						// SELECT names carry a second field with actor index + 1; SELECT (4) for
						// actor 0 appends "04_01".
						m_go_sprite.spriteName = (m_sprite_name + string.Format( "{0:d2}_{1:d2}", (int)(m_mode[actor_idx]), (actor_idx + 1)));
						m_go_buddy_sprite.spriteName = (m_sprite_buddy_name + string.Format( "{0:d2}_{1:d2}", (int)(m_mode[actor_idx]), (actor_idx + 1)));
					}
					break;
					
					case MODE.DECIDE: {
						// DECIDE shows the pass sprite of the pair chosen by m_is_buddy and hides
						// both go sprites, but names them with the DECIDE number.
						m_pass_sprite.gameObject.SetActive(!m_is_buddy);
						m_pass_buddy_sprite.gameObject.SetActive(m_is_buddy);
						m_go_sprite.gameObject.SetActive(false);
						m_go_buddy_sprite.gameObject.SetActive(false);
						m_pass_sprite.spriteName = (m_sprite_name + string.Format( "{0:d2}", (int)(m_mode[actor_idx])));
						m_pass_buddy_sprite.spriteName = (m_sprite_buddy_name + string.Format( "{0:d2}", (int)(m_mode[actor_idx])));
					}
					break;
					
					case MODE.PASS: {
						m_anim_objs[0].GetComponent<Animation>().Stop();
						m_anim_objs[0].GetComponent<Animation>().Play(  CHANGE_ANIM01_NAME);
						m_pass_sprite.spriteName = (m_sprite_name + string.Format( "{0:d2}", (int)(m_mode[actor_idx])));
						m_pass_buddy_sprite.spriteName = (m_sprite_buddy_name + string.Format( "{0:d2}", (int)(m_mode[actor_idx])));
					}
					break;
					
					case MODE.FINISH: {
						m_anim_objs[0].GetComponent<Animation>().Stop();
						// In multi battles FINISH plays the change animation; in solo play it
						// shows the go sprite directly and hides the pass pair.
						if (BattleDefs.isMultiBattle()) {
							m_anim_objs[0].GetComponent<Animation>().Play(  CHANGE_ANIM00_NAME);
						}
						else {
							m_pass_sprite.gameObject.SetActive(false);
							m_pass_buddy_sprite.gameObject.SetActive(false);
							m_go_sprite.gameObject.SetActive(!m_is_buddy);
							m_go_buddy_sprite.gameObject.SetActive(m_is_buddy);
						}
						m_go_sprite.spriteName = (m_sprite_name + string.Format( "{0:d2}", (int)( m_mode[actor_idx])));
						m_go_buddy_sprite.spriteName = (m_sprite_buddy_name + string.Format( "{0:d2}", (int)( m_mode[actor_idx])));
					}
					break;
				}
			}
			
			//次アニメ要求ならそっちを時間0に
			if (ENABLE_NEXTANIM) {
				Animation p = m_anim_objs[0].GetComponent<Animation>();
				if ( p.isPlaying) {
					string[] anim_names = {CHANGE_ANIM00_NAME, CHANGE_ANIM01_NAME};
					for (int i = 0; i < anim_names.Length; i++) {
						if (p.IsPlaying(anim_names[i]))	{
							AnimationState a_state = p[ anim_names[i]];
							// Moves the running change animation to its full length, so the new
							// look appears at once instead of after the transition.
							a_state.time = a_state.length;
							break;
						}
					}
				}
			}
			
			// On a mode change, or while hands can still be selected, the second animation object
			// is parked at its first frame; it runs only when an update mode sets speed back to 1.
			MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
			if (mode_changed || (md.arthur.hands_data.getCountRestCanSelectHand() > 0)) {
				foreach (AnimationState a in m_anim_objs[1].GetComponent<Animation>()) {
					a.time = 0.0f;
					a.speed = 0.0f;
				}
			}
			
			//キャンセルボタンの状態更新
			this.UpdateCanselBtnState();
		}
		
		/**
		* @brief バディの稼働状態を通知
		*/
		public void SetBuddy(bool enable)
		{
			// Reads which of the pass and go pairs is visible under the old buddy flag, then
			// carries that visibility over to the normal or buddy variant for the new flag, so
			// switching keeps the same button on screen.
			bool passActive;

			if (m_is_buddy) {
				passActive = m_pass_buddy_sprite.gameObject.activeSelf;
			}
			else {
				passActive = m_pass_sprite.gameObject.activeSelf;
			}

			bool goActive;

			if (m_is_buddy) {
				goActive = m_go_buddy_sprite.gameObject.activeSelf;
			}
			else {
				goActive = m_go_sprite.gameObject.activeSelf;
			}

			m_pass_sprite.gameObject.SetActive(!enable && passActive);
			m_pass_buddy_sprite.gameObject.SetActive(enable && passActive);
			m_go_sprite.gameObject.SetActive(!enable && goActive);
			m_go_buddy_sprite.gameObject.SetActive(enable && goActive);

			m_is_buddy = enable;
		}

		/**
		 * @brief クリック通知
		 */
		public void onClick()
		{
			// Clicks are ignored when HandSlotSet is missing, when it is not in input mode, or
			// when the Arthur is not manually operated.
			if( TMonoBehaviourSingleton<HandSlotSet>.getInstance() == null) {
				return;
			}
			
			if( !TMonoBehaviourSingleton<HandSlotSet>.getInstance().isInputMode()) {
				return;
			}
			//キー入力モード
			if( !BattleDefs.isManualArthurOperateMode()) {
				return;
			}
			
			//ボタン演出停止
			m_anim_objs[1].GetComponent<Animation>().Stop();
			
			// The strategy decides which selection-end notification HandSlotSet receives, after
			// which the cancel button is re-evaluated.
			m_mode_action.onClick();
			this.UpdateCanselBtnState();
		}

		/**
		 * @brief アーサー毎の行動変更通知
		 */
		public void onChangeAction()
		{
			if(  TSingleton<BattleMgr>.getInstance().arthur_operate_mode == ARTHUR_OPERATE_MODE.ALL_MANUAL) {
				// The strategy is rebuilt from the current operate mode and bound to this button
				// before the cancel button is refreshed.
				m_mode_action = new AllArthurMode();
			}
			else {
				m_mode_action = new OneArthurMode();
			}
			m_mode_action.initialize( this);
			
			this.UpdateCanselBtnState();
		}

		/**
		 * @brief パスボタンの表示切替
		 */
		public void OnPassActive(bool active)
		{
			// At most one sprite of the pair is shown, picked by m_is_buddy; false hides both.
			m_pass_sprite.gameObject.SetActive(active && !m_is_buddy);
			m_pass_buddy_sprite.gameObject.SetActive(active && m_is_buddy);
		}

		/**
		 * @brief 終了ボタンの表示切替
		 */
		public void OnGoActive(bool active)
		{
			m_go_sprite.gameObject.SetActive(active && !m_is_buddy);
			m_go_buddy_sprite.gameObject.SetActive(active && m_is_buddy);
		}
		
		//----------------------------------------------
		// プライベート関数
		//----------------------------------------------
		/**
		 * @brief キャンセルボタンの状態更新
		 */
		private void UpdateCanselBtnState()
		{
			MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
			int actorIdx = (int)md.arthur.user_data.arthur_type - 1;
			// Uses AutoBtn's buffered operate mode rather than BattleMgr's current one.
			if( TMonoBehaviourSingleton<AutoBtn>.getInstance().getModeBuf() == ARTHUR_OPERATE_MODE.ALL_MANUAL) {//プレイヤー手動の場合
				if( md.arthur.hands_data.is_selected) {
					// The cancel button shows only for a manual player who has selected, during
					// the input steps from USER_PHASE_INPUTSTART up to but not including
					// USER_PHASE_INPUTEND, and while the Arthur panel is not held.
					if( ((int)(TSingleton<BattleDirectionMgr>.getInstance().direction.step) >= (int)(BattleDirectionBase.STEP.USER_PHASE_INPUTSTART)) &&
					   (((int)(TSingleton<BattleDirectionMgr>.getInstance().direction.step) <  (int)(BattleDirectionBase.STEP.USER_PHASE_INPUTEND)))) {
						if( (int)(TMonoBehaviourSingleton<ArthurPanelSet>.getInstance().display) != (int)(ArthurPanelSet.DISPLAY.HOLD)) {
							TMonoBehaviourSingleton<CancelBtn>.getInstance().SetVisible( true);
							return;
						}
					}
				}
			}
			
			// Every path that does not return early hides the cancel button.
			TMonoBehaviourSingleton<CancelBtn>.getInstance().SetVisible( false);
		}
		
		//----------------------------------------------
		// 派生クラス
		//----------------------------------------------
		public enum MODE {
			/// <summary>
			/// The values double as sprite-name numbers and are not in declaration order; SELECT is
			/// 4.
			/// </summary>
			FINISH = 0,
			SELECT = 4,
			DECIDE = 2,
			PASS   = 3,
		}

		/**
		 * @class 
		 * 
		 * @brief 
		 * 
		 * @li:一人限定アーサー
		 * 
		 * @return 
		 **/
		private class OneArthurMode : BaseMode
		{
			//----------------------------------------------
			// オーバーライド関数
			//----------------------------------------------
			public override void reset( ref MODE mode)
			{
				mode = MODE.PASS;
			}
			
			//----------------------------------------------
			// オーバーライド関数
			//----------------------------------------------
			public override void update( ref MODE[] modes, ref GameObject[] anim_objs)
			{
				MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
				int actorIdx = (int)md.arthur.user_data.arthur_type - 1;
				// Any decided hand slot moves the button to FINISH; once no selectable hands
				// remain, the second animation object runs at speed 1 again, after changeMode had
				// parked it at speed 0.
				if (md.arthur.hands_data.getDecideHandSlots().Length > 0) {
					this.m_end_btn.changeMode( actorIdx, MODE.FINISH);
					if (md.arthur.hands_data.getCountRestCanSelectHand() <= 0) {
						foreach (AnimationState state in anim_objs[1].GetComponent<Animation>()) {
							state.speed = 1.0f;
						}
						anim_objs[1].GetComponent<Animation>().Play();
					}
				}
				else {
					this.m_end_btn.changeMode( actorIdx, MODE.PASS);
				}
			}
			

			//----------------------------------------------
			// オーバーライド関数
			//----------------------------------------------
			public override void onClick()
			{
				// A click ends hand selection straight away through HandSlotSet.
				TMonoBehaviourSingleton<HandSlotSet>.getInstance().notifySelectEnd();
			}
		}
		
		/**
		 * @class 
		 * 
		 * @brief 
		 * 
		 * @li:全員手動
		 * 
		 * @return 
		 **/
		private class AllArthurMode : BaseMode
		{

			//----------------------------------------------
			// オーバーライド関数
			//----------------------------------------------
			public override void reset( ref MODE mode)
			{
				mode = MODE.PASS;
			}
			
			//----------------------------------------------
			// オーバーライド関数
			//----------------------------------------------
			public override void update( ref MODE[] modes, ref GameObject[] anim_objs)
			{
				MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
				int actorIdx = (int)md.arthur.user_data.arthur_type - 1;
				// The checks go in a fixed order: all members selected comes first, then the
				// player's own is_selected flag, then whether any hand slot is decided.
				if (BattleParamMgr.getInstance().isHandSelectedMember()) {//全員アーサーの選択終えている
					this.m_end_btn.changeMode( actorIdx, MODE.FINISH);
					if( md.arthur.hands_data.getCountRestCanSelectHand() <= 0) {
						foreach (AnimationState state in anim_objs[1].GetComponent<Animation>()) {
							state.speed = 1.0f;
						}
						anim_objs[1].GetComponent<Animation>().Play();
					}
				}
				else if (md.arthur.hands_data.is_selected) {// 選択完了済み
					this.m_end_btn.changeMode( actorIdx, MODE.DECIDE);
				}
				else {// ハンドの選択状態は解除されている、未選択なのでハンドが選択されているかにより判断
					MODE next_mode;
					if (md.arthur.hands_data.getDecideHandSlots().Length > 0) {
						next_mode = MODE.SELECT;
					}
					else {
						next_mode = MODE.PASS;
					}
					// When going from DECIDE back to PASS, the go sprites are renamed to the
					// DECIDE look here, because changeMode's PASS case renames only the pass
					// sprites.
					if( modes[actorIdx] == MODE.DECIDE) {
						if( next_mode == MODE.PASS) {
							this.m_end_btn.m_go_sprite.spriteName = (this.m_end_btn.m_sprite_name + string.Format( "{0:d2}", (int)( MODE.DECIDE)));
							this.m_end_btn.m_go_buddy_sprite.spriteName = (this.m_end_btn.m_sprite_buddy_name + string.Format( "{0:d2}", (int)( MODE.DECIDE)));
						}
					}
					this.m_end_btn.changeMode( actorIdx, next_mode);
				}
			}

			//----------------------------------------------
			// オーバーライド関数
			//----------------------------------------------
			public override void onClick()
			{
				MemberData md = BattleParamMgr.getInstance().getPlayerMemberData();
				bool isSelected = md.arthur.hands_data.is_selected;
				// The flag is set before the motion check, so it stays set even when the click
				// returns early while a motion is updating.
				md.arthur.hands_data.is_selected = true;
				//Motionの対応
				if (TMonoBehaviourSingleton<ArthurPanelSet>.getInstance().isMotionUpdating()) {
					return;
				}
				if (BattleParamMgr.getInstance().isHandSelectedMember()) {//ハンド選択済み
					TMonoBehaviourSingleton<HandSlotSet>.getInstance().notifySelectEnd();
				}
				else {//ハンド未選択
					// Passes true only when this click is the one that first marked the Arthur as
					// selected.
					TMonoBehaviourSingleton<HandSlotSet>.getInstance().notifyArthurSelectEnd(!isSelected);
				}
			}
		}
		
		
		//----------------------------------------------
		// メンバー定数
		//----------------------------------------------
		private static readonly string IN_ANIM_NAME = "Cmn_Std_In02_00";
		private static readonly string OUT_ANIM_NAME = "Cmn_Std_Out02_00";

		// アーサーの状態が変化した際の各ボタンに掛ける汎用変化アニメ
		private static readonly string CHANGE_ANIM00_NAME = "Battle_EndBtn_Change_00";
		// アーサーの状態が変化した際の各ボタンに掛ける汎用変化アニメ
		private static readonly string CHANGE_ANIM01_NAME = "Battle_EndBtn_Change_01";

		[SerializeField]private  UISprite  m_pass_sprite;
		[SerializeField]private  UISprite  m_pass_buddy_sprite;
		[SerializeField]private  UISprite  m_go_sprite;
		[SerializeField]private  UISprite  m_go_buddy_sprite;

		/// <summary>
		/// Chooses which sprite of each normal/buddy pair is shown.
		/// </summary>
		private bool m_is_buddy = false;

		[SerializeField] private GameObject[] m_anim_objs;

		private string m_sprite_name = string.Empty;
		private string m_sprite_buddy_name = string.Empty;

		private BaseMode   m_mode_action;
		private MODE       fxm;
		/// <summary>
		/// One mode per user slot, indexed by arthur_type - 1.
		/// </summary>
		private MODE[]	   m_mode = new MODE[(int)Const.BATTLE5_USER_MAX];

		/**
		 * @class BaseMode
		 * 
		 * @brief 
		 * 
		 * @li:モードの基底
		 * 
		 * @return 
		 **/
		private class BaseMode
		{
			//----------------------------------------------
			// パブリック関数
			//----------------------------------------------
			public virtual void initialize(EndBtn p)
			{
				// The back-reference lets subclasses call changeMode and write EndBtn's private
				// sprite fields, which a nested class can reach.
				m_end_btn = p;
			}
			public virtual void finalize()
			{
				m_end_btn = null;
			}
			
			//----------------------------------------------
			// パブリック関数
			//----------------------------------------------
			public virtual void reset( ref MODE mode)
			{}

			//----------------------------------------------
			// パブリック関数
			//----------------------------------------------
			public virtual void update( ref MODE[] modes, ref GameObject[] anim_objs)
			{}
			
			//----------------------------------------------
			// パブリック関数
			//----------------------------------------------
			public virtual void onClick()
			{}
			
			//----------------------------------------------
			// メンバー変数
			//----------------------------------------------
			protected EndBtn m_end_btn;
		}

	}

	/*
	 * アニメーションキー用
	 */
	public class EndBtnAnimKey : INSMonoBehaviour
	{
		//----------------------------------------------
		// イベントハンドラ
		//----------------------------------------------
		private void OnPassActive(string param_str)
		{
			// Only the exact string "on" enables; null or any other value hides.
			bool active = ((param_str != null) && (param_str == "on"));
			// Events are dropped while no EndBtn is assigned in the inspector.
			if (this.endBtn != null) {
				this.endBtn.OnPassActive(active);
			}
		}

		private void OnGoActive(string param_str)
		{
			bool active = ((param_str != null) && (param_str == "on"));
			if (this.endBtn != null) {
				this.endBtn.OnGoActive(active);
			}
		}

		//----------------------------------------------
		// uinspector
		//----------------------------------------------
		[SerializeField] private EndBtn endBtn = null;
	}
}
