/*
 * Drives a battle panel that shows one party member's job icon, HP widgets and burst gauge, and
 * switches the layout among three states. The nested group keeps the widget references and turns
 * whole sets on or off by state. The panel reads the member's gauge value and burst state from the
 * BattleParamMgr singleton and feeds them to the bar, label and effect updaters. Gauge changes run
 * through a Lerp that Update advances each frame, while state changes go through SetBuddy or
 * changeBurstGaugeState, which also create or destroy the 2D effects tracked in the panel's
 * fields.
 */
using UnityEngine;
using battle;

namespace ui.battle {
	/// <summary>
	/// アーサーパネル.
	/// </summary>
	public class ArthurPanelBuddyGroup : INSMonoBehaviour {
		/// <summary> UI配置グループ(NGUI_Sprite). </summary>
		[System.Serializable]
		protected class BuddyChangeUIGroup {
			/// <summary>
			/// Widget references set in the inspector. SetType uses some of them, such as hpCover
			/// and the four bar widgets, without a null check, so those must be assigned.
			/// </summary>
			public UISprite jobIcon;
			public UISprite hpBase;
			public UISprite hpCover;
			public UILabel burstGaugeLabel;
			public ui.common.BarBase beforeBurstBar;
			public ui.common.BarBase afterBurstBar;
			public UISprite dmyBurstBar;
			public UISprite breakBurstBar;
			public UISprite burstBarBase;
			public UISprite burstBarCover;
			public UISprite hpBaseBuddy;
			public UISprite hpCoverBuddy;
			public UISprite jobIconBuddy;
			public UISprite faceBaseBuddy;
			/// <summary>
			/// Composite format for the cover sprite name. SetType fills slot {0} with 0 for
			/// Transformable and 1 for AfterTransformation, and only when the format is non-empty.
			/// </summary>
			public string BurstGaugeSpriteFormat;
			public UISprite emblem;
			public UISprite burstEmblem;

			/// <summary> タイプ取得. </summary>
			public ArthurPanelBuddyGroup.Type type { get; private set; }

			/// <summary> タイプ設定. </summary>
			public void SetType(ArthurPanelBuddyGroup.Type arg_type) {
				// Each case sets the full visible set for its state, so switching between states
				// leaves no widgets from the previous layout showing.
				switch (arg_type) {
				case Type.Normal:
					if (jobIcon!=null) {
						jobIcon.gameObject.SetActive(true);
					}
					if (hpBase!=null) {
						hpBase.gameObject.SetActive(true);
					}
					hpCover.gameObject.SetActive(true);
					if (burstGaugeLabel!=null) {
						burstGaugeLabel.gameObject.SetActive(false);
					}
					beforeBurstBar.gameObject.SetActive(false);
					afterBurstBar.gameObject.SetActive(false);
					dmyBurstBar.gameObject.SetActive(false);
					breakBurstBar.gameObject.SetActive(false);
					burstBarBase.gameObject.SetActive(false);
					if (burstBarCover!=null) {
						burstBarCover.gameObject.SetActive(false);
					}
					if (hpBaseBuddy!=null) {
						hpBaseBuddy.gameObject.SetActive(false);
					}
					if (hpCoverBuddy!=null) {
						hpCoverBuddy.gameObject.SetActive(false);
					}
					if (jobIconBuddy!=null) {
						jobIconBuddy.gameObject.SetActive(false);
					}
					if (faceBaseBuddy!=null) {
						faceBaseBuddy.gameObject.SetActive(false);
					}
					if (emblem!=null) {
						emblem.gameObject.SetActive(true);
					}
					if (burstEmblem!=null) {
						burstEmblem.gameObject.SetActive(false);
					}
					break;

				// Transformable keeps the member's own icon and HP, and adds the
				// pre-transformation gauge with its label, base and cover.
				case Type.Transformable:
					if (jobIcon!=null) {
						jobIcon.gameObject.SetActive(true);
					}
					if (hpBase!=null) {
						hpBase.gameObject.SetActive(true);
					}
					hpCover.gameObject.SetActive(true);
					if (burstGaugeLabel!=null) {
						burstGaugeLabel.gameObject.SetActive(true);
					}
					beforeBurstBar.gameObject.SetActive(true);
					afterBurstBar.gameObject.SetActive(false);
					dmyBurstBar.gameObject.SetActive(false);
					breakBurstBar.gameObject.SetActive(false);
					burstBarBase.gameObject.SetActive(true);
					if (burstBarCover!=null) {
						burstBarCover.gameObject.SetActive(true);
						UISprite sprite = burstBarCover.GetComponent<UISprite>();
						if (sprite!=null && BurstGaugeSpriteFormat.Length>0) {
							sprite.spriteName = string.Format(BurstGaugeSpriteFormat, 0);
						}
					}
					if (hpBaseBuddy!=null) {
						hpBaseBuddy.gameObject.SetActive(false);
					}
					if (hpCoverBuddy!=null) {
						hpCoverBuddy.gameObject.SetActive(false);
					}
					if (jobIconBuddy!=null) {
						jobIconBuddy.gameObject.SetActive(false);
					}
					if (faceBaseBuddy != null) {
						faceBaseBuddy.gameObject.SetActive(false);
					}
					if (emblem!=null) {
						emblem.gameObject.SetActive(true);
					}
					if (burstEmblem!=null) {
						burstEmblem.gameObject.SetActive(false);
					}
					break;

				// After transformation the member's own icon and HP are hidden. The buddy's icon,
				// HP and face, the post-transformation bar, its dummy frame and the burst emblem
				// are shown instead.
				case Type.AfterTransformation:
					if (jobIcon!=null) {
						jobIcon.gameObject.SetActive(false);
					}
					if (hpBase!=null) {
						hpBase.gameObject.SetActive(false);
					}
					hpCover.gameObject.SetActive(false);
					if (burstGaugeLabel!=null) {
						burstGaugeLabel.gameObject.SetActive(true);
					}
					beforeBurstBar.gameObject.SetActive(false);
					afterBurstBar.gameObject.SetActive(true);
					dmyBurstBar.gameObject.SetActive(true);
					breakBurstBar.gameObject.SetActive(false);
					burstBarBase.gameObject.SetActive(true);
					if (burstBarCover!=null) {
						burstBarCover.gameObject.SetActive(true);
						UISprite sprite = burstBarCover.GetComponent<UISprite>();
						if (sprite!=null && BurstGaugeSpriteFormat.Length>0) {
							sprite.spriteName = string.Format(BurstGaugeSpriteFormat, 1);
						}
					}
					if (hpBaseBuddy!=null) {
						hpBaseBuddy.gameObject.SetActive(true);
					}
					if (hpCoverBuddy!=null) {
						hpCoverBuddy.gameObject.SetActive(true);
					}
					if (jobIconBuddy!=null) {
						jobIconBuddy.gameObject.SetActive(true);
					}

					if (faceBaseBuddy != null) {
						faceBaseBuddy.gameObject.SetActive(true);
					}

					if (emblem!=null) {
						emblem.gameObject.SetActive(false);
					}
					if (burstEmblem!=null) {
						burstEmblem.gameObject.SetActive(true);
					}
					break;

				// An unknown value changes no widget but is still stored as the current type
				// below.
				default:
					break;
				}
				type = arg_type;
			}//public void SetType()

			/// <summary>
			/// パーティタイプから登場キャラのランクIconの表示/非表示変更.
			/// </summary>
			/// <param name="isBuddy">バディを連れていればtrue.</param>
			public void SetJobIcon(bool isBuddy) {
				// Exactly one of the two icons is shown: the buddy's when isBuddy is true, the
				// member's own otherwise.
				if (jobIcon != null) {
					jobIcon.gameObject.SetActive(!isBuddy);
				}

				if (jobIconBuddy != null) {
					jobIconBuddy.gameObject.SetActive(isBuddy);
				}
			}
		}//protected class BuddyChangeUIGroup

		/// <summary> 状態タイプ. </summary>
		public enum Type {
			Normal,
			Transformable,
			AfterTransformation
		}


		/// <summary> バースト発動時のエフェクト名. </summary>
		protected static readonly string BURST_GAUGE_START02_FX_NAME = "ef_Btl_2D_TranceGaugeStart02";
		/// <summary> ブレイクしたときのエフェクト名. </summary>
		protected static readonly string BURST_GAUGE_BREAK_FX_NAME = "ef_Btl_2D_TranceGaugeBreak";
		/// <summary> アイコンの前のエフェクト名(マーク) </summary>
		protected static readonly string ARTHUR_ICON_BURST_FX_NAME = "ef_Btl_TranceArthurMark{0:d2}";

		#region-property-
		/// <summary> 設定されてるメンバータイプの取得 </summary>
		public BATTLE5_MEMBER_TYPE getSetMemberType {
			get {
				return m_member_type;
			}
		}

		/// <summary> 現在の状態取得. </summary>
		public Type type {
			get {
				return m_buddy_ui_grp.type;
			}
		}
		#endregion//property

		#region-data-
		/// <summary> UI配置グループ. </summary>
		[SerializeField]
		protected BuddyChangeUIGroup m_buddy_ui_grp = null;

		/// <summary> エフェクト根本オブジェクト. </summary>
		[SerializeField]
		protected GameObject m_fx_base_obj = null;

		/// <summary> エフェクト大きさ変更. </summary>
		[SerializeField]
		protected Vector3 m_burst_gauge_fx_scale;

		/// <summary> エフェクト表示位置オフセット. </summary>
		[SerializeField]
		protected Vector3 m_burst_gauge_fx_offset = Vector3.zero;

		/// <summary> バーストゲージLerp. </summary>
		protected Lerp m_burstbar_lerp = new Lerp();

		/// <summary> バーストゲージ画像用パス. </summary>
		protected string m_burstbar_spritename_fmt = null;

		/// <summary> ゲージのループfx. </summary>
		protected GameObject m_burstgauge_loopfx = null;

		/// <summary> 満タンエフェクトを作成済みなら true. </summary>
		protected bool m_burstgauge_maxfx_created = false;

		/// <summary> ゲージのループfx用状態. </summary>
		protected USER_BURST_GAUGE_STATE m_burstgauge_fx_state = USER_BURST_GAUGE_STATE.NONE;

		/// <summary> アーサーアイコンのループエフェクト. </summary>
		protected GameObject m_arthur_icon_fx = null;

		/// <summary> 現在のキャラのメンバータイプ. </summary>
		protected BATTLE5_MEMBER_TYPE m_member_type;

		/// <summary>
		/// Label colours. updateBurstPerText applies the normal pair on every call and switches to
		/// the break pair only in BURST with a gauge of 0 or less.
		/// </summary>
		[SerializeField]
		protected Color m_guage_normal_num_base_color = Color.white;		/// <summary> バースト前の値のベースの色. </summary>
		[SerializeField]
		protected Color m_guage_normal_num_outline_color = Color.black;		/// <summary> バースト前の値のアウトラインの色. </summary>
		[SerializeField]
		protected Color m_guage_break_num_base_color = Color.red;			/// <summary> ゲージ切れ時の値のベースの色. </summary>
		[SerializeField]
		protected Color m_guage_break_num_outline_color = Color.white;		/// <summary> ゲージ切れ時の値のアウトラインの色. </summary>
		#endregion//data

		#region-method-
		/// <summary>
		/// 初期化処理.
		/// </summary>
		/// <param name="member_type">メンバータイプ.</param>
		public bool initialize(BATTLE5_MEMBER_TYPE member_type) {
			// The before-bar is initialised first so that any WidgetChildColorChange on the panel
			// can rebuild its widget list with the bar included.
			if (m_buddy_ui_grp.beforeBurstBar!=null) {
				m_buddy_ui_grp.beforeBurstBar.initialize();
				WidgetChildColorChange color_change = GetComponent<WidgetChildColorChange>();
				if (color_change!=null) {
					//強制更新.
					color_change.updateWidgetList();
				}
			}

			if (m_buddy_ui_grp.afterBurstBar!=null) {
				m_buddy_ui_grp.afterBurstBar.initialize();

				{//次回以降のために差し替え用画像パスを探す.
					// The last two characters of the sprite name are dropped and replaced with a
					// two-digit slot. For example, "gauge01" becomes "gauge{0:d2}", so layer 3
					// renders as "gauge03".
					UISprite sprite = m_buddy_ui_grp.afterBurstBar.gameObject.GetComponent<UISprite>();
					m_burstbar_spritename_fmt = (sprite != null)? (sprite.spriteName.Substring(0, sprite.spriteName.Length - 2)) : string.Empty;
					m_burstbar_spritename_fmt += "{0:d2}";
				}
			}

			m_member_type = member_type;

			return true;
		}//initialize()

		/// <summary>
		/// バディがやられた時に呼ぶ処理.
		/// </summary>
		public virtual void SetBuddy() {
			// Without member data, or with a state not listed below, the panel falls back to the
			// plain Normal layout.
			Type type = Type.Normal;

			// instanceNoCreate is checked first so this call does not create the singleton just to
			// read data.
			global::battle.MemberData data = TSingleton<global::battle.BattleParamMgr>.instanceNoCreate != null
												? TSingleton<global::battle.BattleParamMgr>.getInstance().getMemberData(getSetMemberType) : null;
			if (data!=null && data.arthur!=null) {
				// NORMAL and BREAK both use the pre-transformation layout. Only BURST switches to
				// the buddy layout.
				switch (data.arthur.burst_state) {
				case USER_BURST_GAUGE_STATE.NORMAL:
				case USER_BURST_GAUGE_STATE.BREAK:
					type = Type.Transformable;
					break;

				case USER_BURST_GAUGE_STATE.BURST:
					type = Type.AfterTransformation;
					break;
				}
			}

			// The layout must be set before the effects and gauge are refreshed, because
			// updateBurstGauge and updateBurstPerText read the current type.
			m_buddy_ui_grp.SetType(type);
			if (data != null && data.arthur != null) {
				updateBurstGaugeLoopFx(data.arthur);
				changeBurstGaugeState(data);
			}
		}

		/// <summary>
		/// ゲージ設定.
		/// </summary>
		/// <param name="value">値.</param>
		/// <param name="is_animate">アニメーションする場合 true.</param>
		public virtual void setBurstGauge(long value, bool is_animate = true) {
			global::battle.MemberData data = TSingleton<global::battle.BattleParamMgr>.getInstance().getMemberData(getSetMemberType);
			if (data == null) {
				return;
			}

			// The animated path starts from the value currently shown, so a new target in
			// mid-animation continues smoothly. The span is 0.3 and Update advances it by
			// Time.deltaTime.
			if (is_animate) {
				double start = m_burstbar_lerp.getValue();
				m_burstbar_lerp.reset();
				m_burstbar_lerp.init(start, value, 0.3f);
			} else {
				// Start and end are the same with a zero span, and the bar is drawn at once
				// instead of waiting for Update.
				m_burstbar_lerp.reset();
				m_burstbar_lerp.init(value, value, 0f);
				updateBurstGauge(value);
			}
			// The label shows the target value at once, even while the bar is still animating
			// toward it.
			updateBurstPerText(value, data.arthur.burst_state);
		}//setBurstGauge()

		/// <summary>
		/// Redraws the label, loop effect, icon effect and bar from the member's stored gauge and
		/// state, without going through the Lerp.
		/// </summary>
		public virtual void changeBurstGaugeState(global::battle.MemberData data) {
			updateBurstPerText(data.arthur.burst_gauge, data.arthur.burst_state);
			updateBurstGaugeLoopFx(data.arthur);
			UpdateArthurIconFx(data);
			updateBurstGauge(data.arthur.burst_gauge);
		}

		/// <summary>
		/// ランクIconの表示/非表示変更.
		/// </summary>
		/// <param name="isBuddy"></param>
		public void SetJobIcon(bool isBuddy) {
			m_buddy_ui_grp.SetJobIcon(isBuddy);
		}

		/// <summary>
		/// 更新.
		/// </summary>
		protected virtual void Update() {
			// Runs only while an animation is in progress. Each frame it redraws the bar at the
			// interpolated value, truncated to long, and checks whether the full-gauge effect
			// should fire.
			if (!m_burstbar_lerp.isEnd()) {
				m_burstbar_lerp.update(Time.deltaTime);
				updateBurstGauge((long)m_burstbar_lerp.getValue());
				updateBurstGaugeMaxFx((long)m_burstbar_lerp.getValue());
			}
		}

		/// <summary>
		/// ゲージ設定.
		/// </summary>
		/// <param name="value">値.</param>
		protected void updateBurstGauge(long value) {
			global::battle.MemberData data = TSingleton<global::battle.BattleParamMgr>.getInstance().getMemberData(getSetMemberType);
			if (data == null) {
				return;
			}

			// In BREAK the white break bar covers the gauge and nothing else is redrawn.
			bool is_break = (data.arthur.burst_state == USER_BURST_GAUGE_STATE.BREAK);

			//ブレイク中は白
			if (m_buddy_ui_grp.breakBurstBar != null) {
				m_buddy_ui_grp.breakBurstBar.gameObject.SetActive(is_break);
			}
			if (is_break) {
				return;
			}

			//画像が正しくなければ抜ける
			if (m_buddy_ui_grp.afterBurstBar != null && (!m_buddy_ui_grp.afterBurstBar.initialized || m_buddy_ui_grp.afterBurstBar.max <= 0))
				return;
			if (m_buddy_ui_grp.beforeBurstBar != null && (!m_buddy_ui_grp.beforeBurstBar.initialized || m_buddy_ui_grp.beforeBurstBar.max <= 0))
				return;


			// Number of filled layers to show behind the after-bar. It stays 0 when the before-bar
			// is active, which resets it below.
			int dummy_gauge_framenum = 0;		//バースト時にafterだけ置いてるので、
			if (m_buddy_ui_grp.afterBurstBar != null) {
				//いくつゲージが溜まっているか
				long t_over = value / (long)m_buddy_ui_grp.afterBurstBar.max;		//バースト回数分
				long value2 = value % (long)m_buddy_ui_grp.afterBurstBar.max;	//１ゲージでの値

				// An exact multiple shows as a full bar on the lower layer, not an empty bar on
				// the next one. With value 200, t_over 2 and value2 0 become t_over 1 and value2
				// 100, so layer 2 is full.
				if (value2 == 0 && t_over > 0) {
					t_over -= 1;
					value2 = (long)m_buddy_ui_grp.afterBurstBar.max;
				}

				//Bar設定
				m_buddy_ui_grp.afterBurstBar.setValue(value2);

				UISprite spr = m_buddy_ui_grp.afterBurstBar.gameObject.GetComponent<UISprite>();
				if (spr != null) {
					// Layer numbers start at 1, so t_over + 1 names the layer currently being
					// filled.
					spr.spriteName = string.Format(m_burstbar_spritename_fmt, t_over + 1);
				}
				//トランス中フレームが見えるように
				if (m_buddy_ui_grp.afterBurstBar.gameObject.activeSelf) {
					// The dummy bar then shows layer t_over, the one just below, so the layer
					// under the partial bar stays visible.
					dummy_gauge_framenum = (int)t_over;
				}
			}

			if (m_buddy_ui_grp.beforeBurstBar != null) {
				long t_over;
				long value2;
				//ゲージが最大値を超えない時で、ゲージの減り方がうごいてない時は固定にする
				if ((data.arthur.burst_state == USER_BURST_GAUGE_STATE.NORMAL || type == Type.Transformable) && value >= (long)m_buddy_ui_grp.beforeBurstBar.max) {
					t_over = 0;
					value2 = (long)m_buddy_ui_grp.beforeBurstBar.max;
				} else {

					//いくつゲージが溜まっているか
					t_over = value / (long)m_buddy_ui_grp.beforeBurstBar.max;		//バースト回数分
					value2 = value % (long)m_buddy_ui_grp.beforeBurstBar.max;	//１ゲージでの値

					if (value2 == 0 && t_over > 0) {
						t_over -= 1;
						value2 = (long)m_buddy_ui_grp.beforeBurstBar.max;
					}
				}

				UISprite spr = m_buddy_ui_grp.beforeBurstBar.GetComponent<UISprite>();
				if (spr != null) {
					spr.color = Color.white;
				}

				//Bar設定
				m_buddy_ui_grp.beforeBurstBar.setValue(value2);
				if (m_buddy_ui_grp.beforeBurstBar.gameObject.activeSelf) {
					// When the before-bar is visible, no layer is drawn behind it.
					dummy_gauge_framenum = 0;
				}
			}

			if (m_buddy_ui_grp.dmyBurstBar != null) {
				// With no full layer underneath, the dummy frame is hidden.
				m_buddy_ui_grp.dmyBurstBar.gameObject.SetActive((dummy_gauge_framenum > 0));
				if (dummy_gauge_framenum > 0) {		//１フレーム以上あるなら、gaugeframeを表示する
					m_buddy_ui_grp.dmyBurstBar.spriteName = string.Format(m_burstbar_spritename_fmt, dummy_gauge_framenum);
				}
			}
		}//updateBurstGauge()

		/// <summary>
		/// ゲージがValueになったらエフェクトを表示.
		/// </summary>
		protected void updateBurstGaugeMaxFx(long value) {
			if (m_fx_base_obj == null) {
				return;
			}
			if (m_buddy_ui_grp.burstBarCover == null) {
				return;
			}
			// The full-gauge effect is spawned only from Update(), and only while the gauge is
			// NORMAL and the animated value is at least 100. It is spawned once, and again only
			// after the animated value has dropped below 100.
			if (value < 100) {
				m_burstgauge_maxfx_created = false;
				return;
			}

			global::battle.MemberData data = TSingleton<global::battle.BattleParamMgr>.getInstance().getMemberData(getSetMemberType);
			if (data == null) {
				return;
			}
			if (data.arthur.burst_state != USER_BURST_GAUGE_STATE.NORMAL) {
				return;
			}
			if (m_burstgauge_maxfx_created) {
				return;
			}
			m_burstgauge_maxfx_created = true;

			GameObject parent = m_fx_base_obj;
			// The effect is placed at the cover's position, one unit lower in z, and scaled in the
			// callback because the effect manager creates it at the parent's origin.
			Vector3 pos = m_buddy_ui_grp.burstBarCover.transform.localPosition;
			pos.z -= 1;
			TSingleton<EffectMgr>.getInstance().create2DAsync(
				 BURST_GAUGE_START02_FX_NAME,
				 parent.transform, 0.0f,
				 (GameObject obj) => {
					if (obj == null) {
						return;
					}
					//ゲージの座標が決まってるのでこっちで設定
					obj.transform.localScale = m_burst_gauge_fx_scale;
					obj.transform.localPosition = pos;
				}
			);
		}

		/// <summary>
		/// ABテキスト更新.
		/// </summary>
		protected void updateBurstPerText(long gauge, USER_BURST_GAUGE_STATE burst_state) {
			if (m_buddy_ui_grp.burstGaugeLabel == null) {
				return;
			}
			// The normal colours are restored first so that break colours from an earlier call do
			// not carry over.
			m_buddy_ui_grp.burstGaugeLabel.color = m_guage_normal_num_base_color;
			m_buddy_ui_grp.burstGaugeLabel.outlineColor = m_guage_normal_num_outline_color;

			switch (burst_state) {
			//!< ノーマル状態.
			case USER_BURST_GAUGE_STATE.NORMAL:
				// At 100 or more in NORMAL, string 1 of group 14 replaces the number.
				if (gauge >= 100) {
					m_buddy_ui_grp.burstGaugeLabel.text = StrTable.getString(StrTable.MAIN_ID.BATTLE_BURST, 14, 1);
					return;
				}
				break;
			//!< ブレイク状態.
			case USER_BURST_GAUGE_STATE.BREAK:
				m_buddy_ui_grp.burstGaugeLabel.text = StrTable.getString(StrTable.MAIN_ID.BATTLE_BURST, 14, 2);
				return;
			//!< トランス状態.
			case USER_BURST_GAUGE_STATE.BURST:
				// An empty gauge in BURST keeps the numeric text but switches to the break
				// colours.
				if (gauge <= 0) {
					m_buddy_ui_grp.burstGaugeLabel.color = m_guage_break_num_base_color;
					m_buddy_ui_grp.burstGaugeLabel.outlineColor = m_guage_break_num_outline_color;
				} else if (type == Type.Transformable) {
					//トランス状態:バディーにチェンジ時はNORMALと同じに.
					m_buddy_ui_grp.burstGaugeLabel.text = StrTable.getString(StrTable.MAIN_ID.BATTLE_BURST, 14, 1);
					return;
				}
				break;
			}
			// Default text: string 0 of group 14, formatted with the gauge number.
			m_buddy_ui_grp.burstGaugeLabel.text = StrTable.format(StrTable.MAIN_ID.BATTLE_BURST, 14, 0, gauge);
		}//updateBurstPerText()

		/// <summary>
		/// 状態変更時にエフェクトを１つ作って管理する.
		/// </summary>
		/// <param name="arthur"></param>
		protected void updateBurstGaugeLoopFx(global::battle.MemberData.Arthur arthur) {
			if (m_buddy_ui_grp.burstBarCover == null) {
				return;
			}
			if (m_fx_base_obj == null) {
				return;
			}
			if (arthur == null) {
				return;
			}

			USER_BURST_GAUGE_STATE current_state = arthur.burst_state;
			string fx_name = string.Empty;
			// Only BREAK has a looping gauge effect. Every other state falls through with an empty
			// name and removes any existing one.
			switch (current_state) {
			//!< バーストエフェクトはゲージがMAX時に別途作成(updateBurstGaugeMaxFx)しているので、この処理ではなし.
			case USER_BURST_GAUGE_STATE.BREAK:
				// Staying in BREAK keeps the running effect instead of creating it again.
				if (m_burstgauge_fx_state == current_state) {
					return;
				}
				fx_name = BURST_GAUGE_BREAK_FX_NAME;
				break;
			}

			if (fx_name.Length <= 0) {
				m_burstgauge_fx_state = USER_BURST_GAUGE_STATE.NONE;
				if (m_burstgauge_loopfx != null) {
					Destroy(m_burstgauge_loopfx);
					m_burstgauge_loopfx = null;
				}
				return;
			}

			// The state is recorded before the async load starts, so the callback can tell whether
			// the state has changed since.
			m_burstgauge_fx_state = current_state;
			if (m_burstgauge_loopfx != null) {
				Destroy(m_burstgauge_loopfx);
				m_burstgauge_loopfx = null;
			}

			GameObject parent = m_fx_base_obj;
			//ゲージから少し浮かせて配置
			Vector3 pos = m_buddy_ui_grp.burstBarCover.transform.localPosition;
			pos.z -= 1;
			TSingleton<EffectMgr>.getInstance().create2DAsync(
				fx_name,
				parent.transform, 0.0f,
				(GameObject obj) => {
					if (obj == null) {
						return;
					}
					// The reference is stored only once loading finishes. An effect that
					// finishes loading after the state has left BREAK is destroyed at once, and
					// one stored by an earlier load is replaced.
					if (m_burstgauge_fx_state != current_state) {
						Destroy(obj);
						return;
					}
					if (m_burstgauge_loopfx != null) {
						Destroy(m_burstgauge_loopfx);
					}
					m_burstgauge_loopfx = obj;

					//ゲージの座標が決まってるのでこっちで設定
					m_burstgauge_loopfx.transform.localScale = m_burst_gauge_fx_scale;
					m_burstgauge_loopfx.transform.localPosition = pos;
				}
			);
		}

		/// <summary>
		/// アーサーアイコン切り替わりエフェクト(トランス時に発動).
		/// </summary>
		/// <param name="data"></param>
		protected void UpdateArthurIconFx(global::battle.MemberData data) {
			if (m_buddy_ui_grp.jobIconBuddy == null) {
				return;
			}
			if (data == null) {
				return;
			}

			// Any existing icon effect is removed first, so leaving BURST clears it and entering
			// BURST again creates a fresh one.
			if (m_arthur_icon_fx != null) {
				Destroy(m_arthur_icon_fx);
				m_arthur_icon_fx = null;
			}

			if (data.arthur.burst_state == USER_BURST_GAUGE_STATE.BURST) {
				Transform parent = m_buddy_ui_grp.jobIconBuddy.transform.parent;
				Vector3 pos = m_buddy_ui_grp.jobIconBuddy.transform.localPosition;
				pos.z -= 1;

				// arthur_type starts at 1, and the effect name needs a 0-based two-digit index.
				// Type 1 selects the name ending "00".
				int arthur_type = (int)data.arthur.user_data.arthur_type - 1;	//!< 0スタートになるので 1 からのENUMから -1.

				TSingleton<EffectMgr>.getInstance().create2DAsync(
					string.Format(ARTHUR_ICON_BURST_FX_NAME, arthur_type),
					parent.transform, 0.0f,
					(GameObject obj) => {
						if (obj == null) {
							return;
						}
						//この変数代入しておかないと、Destroyできない
						m_arthur_icon_fx = obj;

						//ジョブアイコンの位置決まってるのでこっちで設定
						m_arthur_icon_fx.transform.localScale = m_burst_gauge_fx_scale;
						m_arthur_icon_fx.transform.localPosition = pos;
					}
				);
			}
		}
		#endregion//method-
	}//public class ArthurPanelBuddyGroup : INSMonoBehaviour
}//namespace ui.battle
