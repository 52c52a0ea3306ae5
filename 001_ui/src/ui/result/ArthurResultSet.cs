/*
 * Drives the result screen after an Arthur battle. initialize fills labels and bars from
 * ResultMgr.ResultData and starts async creation of the shared level-up effect. The caller then
 * calls updateDirection every frame, stepping m_direction through LOAD, EXP, LV, DROP,
 * UNLOCK_ARTHUR and END. The experience bar fills in small increments and plays a level-up
 * animation at each wrap. Drops open one at a time, and new cards or buddies get their own
 * animation and info window. Finally, one dialog appears per unlocked Arthur. A touch skips ahead,
 * isDirectionEnd reports completion, and PETIT_RAID results skip the drop list entirely.
 */
using UnityEngine;

namespace ui.result {
	/// <summary>
	/// アーサー戦闘リザルト
	/// </summary>
	public class ArthurResultSet : TMonoBehaviourSingleton<ArthurResultSet> {
		/// <summary>
		/// 演出の処理仕込んだ奴
		/// </summary>
		struct DIRECTION {
			/// <summary>
			/// Single mutable state block shared by updateDirection and the drop helpers; reset by
			/// initDirection.
			/// </summary>
			public STEP step;
			/// <summary>
			/// Remaining bar fraction still to animate. It can exceed 1.0, since each whole level
			/// adds 1.0.
			/// </summary>
			public float expper_value;
			/// <summary>
			/// Fraction currently drawn on the experience bar, from 0 to 1.
			/// </summary>
			public float expper_now;
			public float rest_time;
			/// <summary>
			/// Index of the next drop to open; once it reaches rewards.Length, all drops are open.
			/// </summary>
			public int open_idx;
			/// <summary>
			/// Index of the most recently opened drop, checked for the new-item animation. It
			/// starts at -1, meaning none has been opened yet.
			/// </summary>
			public int last_open_idx;
			public int unlock_arthur_idx;
		}

		/// <summary>
		/// ステップ区分
		/// </summary>
		enum STEP {
			/// <summary>
			/// No case in updateDirection handles LOAD, so the screen waits here until the
			/// create2DAsync callback sets EXP.
			/// </summary>
			LOAD,
			EXP,
			LV,
			DROP,
			UNLOCK_ARTHUR,
			END
		}

		// 定数
		const float EXPPER_ADD_VALUE = 0.01f;				// 一度に進む経験値
		const float OPEN_DROP_INTERVAL = 1.0f;				// ドロップアイテムを開ける間隔(カード以外)

		const string UI_IN01_ANIM00_NAME = "Cmn_Std_In01_00";			// UIを出す
		const string UI_OUT01_ANIM00_NAME = "Cmn_Std_Out01_00";			// UIを消す
		const string CHR_IN_ANIM00_NAME = "Result_SlideChr_In_00";		// 表示アニメ00
		const string CHR_OUT_ANIM00_NAME = "Result_SlideChr_Out_00";	// 非表示アニメ00
		const string LVUP_ANIM00_NAME = "Result_LevelUp_Disp_00";		// レベルアップのアニメ00

		// メンバ
		[SerializeField]
		private ui.common.ArthurImage m_arthur_img = null;		// アーサーの画像
		[SerializeField]
		private GameObject m_getpoint_obj = null;			// ポイント獲得のオブジェクト
		[SerializeField]
		private GameObject m_getlevelup_obj = null;			// レベルアップのオブジェクト
		[SerializeField]
		private UILabel m_get_money_lbl = null;				// 獲得金
		[SerializeField]
		private UILabel m_get_bp_lbl = null;				// 獲得BP
		[SerializeField]
		private UILabel m_bp_lbl = null;					// BP
		[SerializeField]
		private UILabel m_get_exp_lbl = null;				// 獲得経験値
		[SerializeField]
		private UILabel m_nextlv_exp_lbl = null;			// 次のレベルまでの経験値
		[SerializeField]
		private ui.common.BarBase m_exp_bar = null;			// 経験値バー
		[SerializeField]
		private ui.common.BarBase m_bp_bar = null;			// BPバー
		[SerializeField]
		private ui.common.DynamicList m_dropitem_list = null;	// ドロップアイテムリスト
		[SerializeField]
		private NewCardAnimSet m_newcardanim_set = null;		// 新規カードのアニメ製造機
		[SerializeField]
		private NewBuddyAnimSet m_newbuddyanim_set = null;	// 新規相棒のアニメ製造機
		[SerializeField]
		private AutoFusionInfoLabel autoFusionInfoLabel = null;	// 自動合成/自動ラブヘルオーラ上げ情報ラベル

		private ResultMgr.ResultData m_res_data = null;		// リザルト情報
		private DIRECTION m_direction = new DIRECTION();	// 演出の処理仕込んだ奴
		private ui.cmn.CmnLevelUp m_lvup_direct = null;		// レベルアップの演出オブジェクト

		private bool isSkip = false;						// アイテム情報のスキップか.

		// 破棄
		protected override void OnDestroy() {
			// The level-up object comes from create2DAsync, not from this object's serialized
			// fields, so it is destroyed explicitly here.
			if (m_lvup_direct != null) {
				Destroy( m_lvup_direct.gameObject );
				m_lvup_direct = null;
			}
			base.OnDestroy();
		}

		//////////////////////////////////////////////////////////////0/
		// set/ get
		//////////////////////////////////////////////////////////////0/
		// 項目情報の設定
		public bool initialize( ResultMgr.ResultData res_data ) {
			// Returns false and leaves every field untouched when no result data is given.
			if (res_data == null) {
				return false;
			}

			m_res_data = res_data;

			// おーさーの画像
			m_arthur_img.initialize( 80, 30, -1 );
			setArthurImage( m_res_data.arthur.select_arthur_type, m_res_data.arthur.costume_id );

			// 獲得金
			setGetMoney( res_data.money.get_money );

			// 獲得BP
			setGetBP( res_data.bp.get_bp );

			// 獲得経験値
			setGetExp( res_data.exp.get_exp );

			// 次のレベルまでの経験値
			setNextLvExp( res_data.exp.now.nextlv_exp );

			// 経験値バー
			m_exp_bar.initialize();
			// Both bars use a 0 to 100 range; setExpBar and setBpBar multiply fractions by 100 to
			// match.
			m_exp_bar.setRange( 0.0, 100.0 );

			// BPバー
			m_bp_bar.initialize();
			m_bp_bar.setRange( 0.0, 100.0 );

			// BP
			setBp();
			// The current BP to max BP ratio, clamped into 0 to 1 before drawing.
			setBpBar( Mathf.Clamp( ( float )TSingleton<GameMgr>.Instance.userInfo.bp / ( float )TSingleton<GameMgr>.Instance.userInfo.bp_max, 0.0f, 1.0f ) );

			// 経験値のバー
			setExpBar( res_data.exp.old.expper );

			// レベルアップの製造機
			UIMgr.create2DAsync( "Cmn_LevelUp", Global.ANCHOR.C, Global.LAYER.N, 
				( GameObject a_root ) => {
					// Without a root object, this callback does not change the step.
					if (a_root == null) {
						return;
					}

					m_lvup_direct = a_root.GetComponent<ui.cmn.CmnLevelUp>();
					if (m_lvup_direct != null) {
						m_lvup_direct.initialize( res_data );
						m_lvup_direct.gameObject.SetActive( false );
					}

					// ステップを遷移
					m_direction.step = STEP.EXP;
				}, 
				this);

			// ドロップアイテムリスト
			if (m_res_data.kind == ResultMgr.RESULT_KIND.PETIT_RAID) {
				// ドロップアイテムリストを非表示
				m_dropitem_list.gameObject.SetActive( false );
			} else {
				// ドロップアイテムリストを初期化
				m_dropitem_list.setItemCount( res_data.drop.rewards.Length );
				// Starts with no drop opened and positions the list on the first entry.
				m_direction.open_idx = 0;
				m_direction.last_open_idx = -1;
				setDropItemIdx( m_direction.open_idx, false );
			}

			// 演出の初期化
			initDirection();

			return true;
		}

		//////////////////////////////////////////////////////////////0/
		// 更新
		//////////////////////////////////////////////////////////////0/
		// 演出の更新
		public void updateDirection() {

				
			// なりゆきステップ処理
			switch (m_direction.step) {
			case STEP.EXP: {
				// 経験値
				if (m_direction.expper_value <= 0.0f) {
					// Once all experience is drawn, the screen waits for the UI animations to
					// finish, including a running level-up animation. If the level-up effect is
					// valid, it then overrides the next step with LV.
					if (isAnimEnd()) {
						// OKなら次へ
						if (m_res_data.kind == ResultMgr.RESULT_KIND.PETIT_RAID) {
							m_direction.step = STEP.END;
						} else {
							m_direction.step = STEP.DROP;
						}

						// レベルアップするなら
						if (m_lvup_direct.isValid()) {
							m_lvup_direct.gameObject.SetActive( true );
							m_lvup_direct.play();
							m_direction.step = STEP.LV;
						}
					}
				} else {
					float add_value = 0.0f;
					// The bar advances at most 0.01 per frame. For example, 0.035 remaining takes
					// four frames: 0.01, 0.01, 0.01, then 0.005.
					if (m_direction.expper_value > EXPPER_ADD_VALUE) {
						add_value = EXPPER_ADD_VALUE;
					} else {
						add_value = m_direction.expper_value;
					}
					m_direction.expper_now += add_value;
					m_direction.expper_value -= add_value;

					// 1より多いなら
					if (m_direction.expper_now > 1.0f) {
						// Overflow past 1.0 is pushed back into the remaining amount, so no
						// experience is lost when a level wraps. For example, 0.995 plus 0.01
						// leaves the bar at 1.0 and returns 0.005.
						m_direction.expper_value += (m_direction.expper_now - 1.0f);
						m_direction.expper_now = 1.0f;
					}

					setExpBar( m_direction.expper_now );
					// Each time the bar reaches exactly full, the level-up animation plays and the
					// bar restarts at 0 for the next level.
					if (m_direction.expper_now == 1.0f) {
						// レベルアップアニメ開始
						lvupAnim();
						m_direction.expper_now = 0.0f;
					}
				}
			}
				break;

			case STEP.LV: {
				// レベル
				if (m_lvup_direct.isPlayEnd()) {
					if (m_res_data.kind == ResultMgr.RESULT_KIND.PETIT_RAID) {
						m_direction.step = STEP.END;
					} else {
						// Gives a one second pause before the first drop opens.
						m_direction.rest_time = 1.0f;
						m_direction.step = STEP.DROP;
					}
				}
			}
				break;

			case STEP.DROP: {
				// ドロップ
				if (m_newcardanim_set.isPlay() == false &&
					m_newbuddyanim_set.isPlay() == false &&
					isOpenDropItemInfo() == false) {
					// Only proceeds while no new-item animation is playing and no info window is
					// open. When the countdown has run out, it opens the next drop and restarts
					// the one second wait. When openDropItem reports that everything is open, it
					// moves on to the Arthur unlocks.
					if (m_direction.rest_time <= 0.0f) {
						if (openDropItem( false ) == true) {
							// 開きました
							m_direction.rest_time = 1.0f;
						} else {
							// おーさーアンロックへ
							m_direction.step = STEP.UNLOCK_ARTHUR;
						}
					} else {
						m_direction.rest_time -= Time.deltaTime;

						// カードまたは相棒の解放演出
						if (m_direction.rest_time <= 0.0f && isOpenDropItemNew() == true) {
							// 情報を開く
							proto.ResultRewardInfo reward = m_res_data.drop.rewards[m_direction.last_open_idx];
							switch ((REWARD_TYPE)reward.reward.type) {
							case REWARD_TYPE.CARD:
							case REWARD_TYPE.CARD_STACK: {
								// アニメ開始
								long card_uniq_id = ( reward.uniqid != null ) ? reward.uniqid[ 0 ] : 0;
								m_newcardanim_set.setInfo( CardUtility.GetCardInfoFromID( card_uniq_id, reward.reward.reward_typeid ) );
								m_newcardanim_set.setHonor( TSingleton<HonorMgr>.Instance.GetHonorNewHonorIDs( reward, true ) );
								m_newcardanim_set.play( cbOpenNewCardInfo );
								// Clearing isSkip here allows touch-skipping again once the
								// animation for the item where the skip stopped has started.
								isSkip = false;
							}
								break;

							case REWARD_TYPE.BUDDY:
								// アニメ開始
								m_newbuddyanim_set.setInfo( reward.reward.reward_typeid );
								m_newbuddyanim_set.setHonor( TSingleton<HonorMgr>.Instance.GetHonorNewHonorIDs( reward, true ) );
								m_newbuddyanim_set.play( cbOpenNewBuddyInfo );
								isSkip = false;
								break;
							}
						}
					}
				}
			}
				break;

			case STEP.UNLOCK_ARTHUR: {
				// アーサー
				if (m_res_data.unlock_buddy_arthur_types != null) {
					if (DialogMgr.Instance.isOpenBeltDialog() == false) {
						if (m_direction.unlock_arthur_idx < m_res_data.unlock_buddy_arthur_types.Length) {
							DialogMgr.Instance.openBeltDialog( 
								StrTable.getString( StrTable.MAIN_ID.RESULT, 10, 1 ), 
								null, 
								() => {
									m_direction.unlock_arthur_idx++;
								}, 
								null);
						} else {
							m_direction.step = STEP.END;
						}
					}
				} else {
					m_direction.step = STEP.END;
				}
			}
				break;
			}

			// タッチで演出飛ばし
			if (InputMgr.Instance.isPush() == true) {
				switch (m_direction.step) {
				case STEP.EXP:
					// Skipping EXP draws the final bar value at once and clears the remaining
					// amount. It then plays the level-up effect if there is one; otherwise it
					// jumps through the drops.
					setExpBar( m_res_data.exp.now.expper );
					m_direction.expper_value = 0.0f;

					// レベルアップするなら
					if (m_lvup_direct.isValid()) {
						m_lvup_direct.gameObject.SetActive( true );
						m_lvup_direct.play();
						m_direction.step = STEP.LV;
					} else {
						openNewDropItem();
					}
					break;

				case STEP.DROP:
					// Skips during DROP only when nothing is animating, no info window is open, a
					// previous skip has not yet reached its new item's animation, and the
					// last-opened drop is not new.
					if (m_newcardanim_set.isPlay() == false &&
						m_newbuddyanim_set.isPlay() == false &&
						isOpenDropItemInfo() == false && isSkip == false &&
						isOpenDropItemNew() == false) {
						openNewDropItem();
					}
					break;
				}
			}
		}


		//////////////////////////////////////////////////////////////0/
		public void uiInOut( bool is_in ) {
			// Stops running animations first so the next Play starts from the beginning.
			m_arthur_img.GetComponent<Animation>().Stop();
			m_getpoint_obj.GetComponent<Animation>().Stop();
			if (is_in == true) {
				// UI表示
				if (m_res_data.kind != ResultMgr.RESULT_KIND.PETIT_RAID) {
					// PETIT_RAID results do not slide the Arthur image in, but the slide-out below
					// still plays for every kind.
					m_arthur_img.GetComponent< Animation >().Play( CHR_IN_ANIM00_NAME );
				}
				m_getpoint_obj.GetComponent<Animation>().Play( UI_IN01_ANIM00_NAME );

				// 自動合成や愛情上限突破に利用した場合は、情報を表示する
				if( m_res_data.drop.HasUsedAutoFusion() || m_res_data.drop.HasUsedAutoLoveup() )
				{
					autoFusionInfoLabel.Open();
					// When both auto features were used, the label shows both messages on two
					// lines; otherwise it shows just the one that applies.
					if( m_res_data.drop.HasUsedAutoFusion() && m_res_data.drop.HasUsedAutoLoveup() )
					{
						autoFusionInfoLabel.SetText( StrTable.getString( StrTable.MAIN_ID.RESULT, 120, 0 ) + "\n" + StrTable.getString( StrTable.MAIN_ID.RESULT, 120, 1 ));
					}
					else if( m_res_data.drop.HasUsedAutoFusion() )
					{
						autoFusionInfoLabel.SetText( StrTable.getString( StrTable.MAIN_ID.RESULT, 120, 0 ) );
					}
					else
					{
						autoFusionInfoLabel.SetText( StrTable.getString( StrTable.MAIN_ID.RESULT, 120, 1 ) );
					}
				}
			} else {
				// UI非表示
				m_arthur_img.GetComponent<Animation>().Play( CHR_OUT_ANIM00_NAME );
				m_getpoint_obj.GetComponent<Animation>().Play( UI_OUT01_ANIM00_NAME );

				autoFusionInfoLabel.Close();
			}

		}

		/// <summary>
		/// UIのアニメが終わったか
		/// </summary>
		/// <returns>true:終わった</returns>
		/// <c>false</c>
		public bool isAnimEnd() {
			// Includes the level-up object, so EXP also waits for any level-up animation started
			// by lvupAnim.
			return (m_arthur_img.GetComponent<Animation>().isPlaying == false &&
					m_getpoint_obj.GetComponent<Animation>().isPlaying == false &&
					m_getlevelup_obj.GetComponent<Animation>().isPlaying == false);
		}


		/// <summary>
		/// 演出終わったか
		/// </summary>
		/// <returns>true:終わった</returns>
		/// <c>false</c>
		public bool isDirectionEnd() {
			return (m_direction.step == STEP.END);
		}

		//////////////////////////////////////////////////////////////0/
		// コールバック
		//////////////////////////////////////////////////////////////0/
		// 新規カードの情報を開く
		public void cbOpenNewCardInfo() {
			// Does nothing while a card or buddy info window is still open.
			if (isOpenDropItemInfo() == true) {
				return;
			}

			proto.ResultRewardInfo reward = m_res_data.drop.rewards[m_direction.last_open_idx];

			long card_uniq_id = ( reward.uniqid != null ) ? reward.uniqid[ 0 ] : 0;
			// The close callback is set before open, so closing the window hides the card
			// animation and restores the wall.
			TMonoBehaviourSingleton< ui.cardinfo.CardInfoWindow >.Instance.close_end_cb = cbCloseNewCardInfo;
			TMonoBehaviourSingleton< ui.cardinfo.CardInfoWindow >.Instance.set(
				CardUtility.GetCardInfoFromID( card_uniq_id, reward.reward.reward_typeid ),
                false, ARTHUR_TYPE.NULL, JOB_TYPE.NULL
            );
			TMonoBehaviourSingleton< ui.cardinfo.CardInfoWindow >.Instance.open( ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.OK );
			// clearWall removes the ScreenEffectMgr wall while the window is shown;
			// cbCloseNewCardInfo and cbCloseNewBuddyInfo put it back with wall().
			TSingleton<ScreenEffectMgr>.Instance.clearWall();
		}

		// 新規相棒の情報を開く
		public void cbOpenNewBuddyInfo() {
			if (isOpenDropItemInfo() == true) {
				return;
			}

			proto.ResultRewardInfo reward = m_res_data.drop.rewards[m_direction.last_open_idx];

			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.onClose += cbCloseNewBuddyInfo;
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.Open( reward.reward, true, false );
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.SetDecideBtnType( ui.buddyinfo.BuddyInfoDecideBtn.MODE.OK );
			TSingleton<ScreenEffectMgr>.Instance.clearWall();
		}

		// 新規カードの情報を閉じる
		public void cbCloseNewCardInfo() {
			m_newcardanim_set.hide();
			TSingleton< ScreenEffectMgr >.Instance.wall();
		}

		// 新規相棒の情報を閉じる
		public void cbCloseNewBuddyInfo() {
			m_newbuddyanim_set.hide();
			TSingleton<ScreenEffectMgr>.Instance.wall();
		}

		//////////////////////////////////////////////////////////////0/
		// プライベート関数
		//////////////////////////////////////////////////////////////0/
		/// <summary>
		/// 演出の値を初期化
		/// </summary>
		private void initDirection() {
			// Starts at EXP only if the level-up effect has already loaded; otherwise it waits in
			// LOAD.
			m_direction.step = ( m_lvup_direct != null ) ? STEP.EXP : STEP.LOAD;
			m_direction.rest_time = 0.0f;
			m_direction.open_idx = 0;
			m_direction.last_open_idx = -1;
			m_direction.expper_now = m_res_data.exp.old.expper;
			m_direction.unlock_arthur_idx = 0;

			// Same level: remaining = now minus old. On a level up, remaining = (1 minus old) +
			// now + 1.0 for each full level in between. For example, going from level 3 at 0.6 to
			// level 5 at 0.25 gives 0.4 + 0.25 + 1.0 = 1.65, which produces two wraps.
			if (m_res_data.exp.old.lv == m_res_data.exp.now.lv) {
				m_direction.expper_value = m_res_data.exp.now.expper - m_res_data.exp.old.expper;
			} else if (m_res_data.exp.old.lv < m_res_data.exp.now.lv) {
				m_direction.expper_value = ( 1.0f - m_res_data.exp.old.expper );
				m_direction.expper_value += m_res_data.exp.now.expper;
				m_direction.expper_value += ( 1.0f * ( m_res_data.exp.now.lv - ( m_res_data.exp.old.lv + 1 ) ) );
			}
		}

		// アーサーの画像
		private void setArthurImage( ARTHUR_TYPE arthur_type, int costume_idx ) {
			m_arthur_img.setType( ( int )arthur_type );
			m_arthur_img.setCostume( costume_idx );
		}

		// 獲得金
		private void setGetMoney( int get_money ) {
			m_get_money_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 0, 0, get_money );
		}

		// 獲得BP
		private void setGetBP( int get_bp ) {
			m_get_bp_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 0, 0, get_bp );
		}

		// 獲得経験値
		private void setGetExp( int get_exp ) {
			m_get_exp_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 0, 0, get_exp );
		}

		// 次のレベルの経験値
		private void setNextLvExp( int nextlv_exp ) {
			m_nextlv_exp_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 10, 0, nextlv_exp );
		}

		// 経験値バー
		private void setExpBar( float expper ) {
			m_exp_bar.setValue( expper * 100.0f );
		}

		// BPバー
		private void setBpBar( float bpper ) {
			m_bp_bar.setValue( bpper * 100.0f );
		}

		// ドロップアイテムのインデックス
		private void setDropItemIdx( int idx, bool is_force_end ) {
			m_dropitem_list.setItemIndex( idx, is_force_end );
		}

		// BP
		private void setBp() {
			m_bp_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 0, 1, TSingleton<GameMgr>.Instance.userInfo.bp, TSingleton<GameMgr>.Instance.userInfo.bp_max );
		}

		/// <summary>
		/// レベルアップのアニメ
		/// </summary>
		private void lvupAnim() {
			// Stops first so the animation restarts on every wrap, even if the previous one is
			// still playing.
			m_getlevelup_obj.GetComponent<Animation>().Stop();
			m_getlevelup_obj.GetComponent<Animation>().Play( LVUP_ANIM00_NAME );
			Sound.onShotSE( Sound.SE_ID.ARTHUR_LVUP, 1.0f );
		}

		// 新しいドロップアイテムを見せる
		private bool openNewDropItem() {
			// PETIT_RAID has no drop list, so skipping here ends the whole sequence.
			if (m_res_data.kind == ResultMgr.RESULT_KIND.PETIT_RAID) {
				m_direction.rest_time = 0.0f;
				m_direction.step = STEP.END;
			} else {
				m_direction.step = STEP.DROP;

				// Scans forward from the last opened drop, marking each non-new drop as open. It
				// stops at the first new drop, leaving it unopened with rest_time 0 so the DROP
				// step opens it next frame and then plays its animation. isSkip then blocks
				// another skip until that happens.
				for (int i = m_direction.last_open_idx + 1 ; i < m_res_data.drop.rewards.Length ; i++) {
					// 新規ならここまで開けて演出も終わらせる。
					if (m_res_data.drop.is_news[ i ] == true) {
						m_direction.last_open_idx = i;
						m_dropitem_list.updateItems();
						setDropItemIdx( m_direction.open_idx, true );
						m_direction.rest_time = 0.0f;
						isSkip = true;
						return true;
					}

					// 全て開けた
					m_res_data.drop.is_opens[ i ] = true;
					m_direction.open_idx++;
					m_direction.last_open_idx = m_direction.open_idx;
				}

				// 全部終了
				m_dropitem_list.updateItems();
				// No new drop remains, so the list is moved to the last entry and the screen goes
				// on to the Arthur unlocks.
				setDropItemIdx( m_res_data.drop.rewards.Length - 1, false );
				m_direction.rest_time = 0.0f;
				m_direction.step = STEP.UNLOCK_ARTHUR;
			}

			return false;
		}

		// ドロップアイテムを開く
		private	bool openDropItem(bool is_open_all) {
			if (isOpenDropItemEnd() == true) {
				return false;
			}

			// The single-open path marks one drop and advances open_idx by one. The open-all path
			// marks every remaining drop and sets open_idx to rewards.Length; it clamps
			// last_open_idx to 0 when there are no drops.
			if (is_open_all == false) {
				m_direction.last_open_idx = m_direction.open_idx;
				m_res_data.drop.is_opens[m_direction.open_idx] = true;
				m_dropitem_list.updateItems();
				setDropItemIdx( m_direction.open_idx, true );
				m_direction.open_idx++;
			} else {
				m_direction.last_open_idx = ( m_res_data.drop.rewards.Length - 1 );
				if (m_direction.last_open_idx < 0) {
					m_direction.last_open_idx = 0;
				}

				for (int i = m_direction.open_idx ; i < m_res_data.drop.rewards.Length ; i++) {
					m_res_data.drop.is_opens[ i ] = true;
				}
				m_dropitem_list.updateItems();

				setDropItemIdx( m_res_data.drop.rewards.Length - 1, false );
				m_direction.open_idx = m_res_data.drop.rewards.Length;
			}

			return true;
		}

		// ドロップアイテムをすべて開けたか
		private	bool isOpenDropItemEnd() {
			return (m_direction.open_idx >= m_res_data.drop.rewards.Length);
		}

		// ドロップアイテムが新規解放か
		private bool isOpenDropItemNew() {
			// Bounds check needed because last_open_idx starts at -1 and may move past the end.
			if (m_direction.last_open_idx < 0 ||
				m_direction.last_open_idx >= m_res_data.drop.rewards.Length) {
				return false;
			}

			return m_res_data.drop.is_news[ m_direction.last_open_idx ];
		}

		// ドロップアイテムの情報を開いてる奴が閉じ終わってるか
		private bool isOpenDropItemInfo() {
			// True while the card info window has not finished closing or the buddy info scene is
			// active; the DROP step and the callbacks wait on this.
			return (TMonoBehaviourSingleton< ui.cardinfo.CardInfoWindow >.Instance.isCloseEnd() == false ||
                TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.isActive);
		}
	}
}
