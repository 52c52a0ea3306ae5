/*
 * Drives one battle hand icon that shows a card or a sphere slot from the player's hand data,
 * keyed by a card type and sphere slot pair where both NONE means empty. set, clear and change
 * store that pair and call update, which looks up the hand slot through BattleParamMgr and
 * refreshes visibility, state effects, the requirement label, the filter, cost, decide, target and
 * play-log marks. Mouse messages wired in initialize reach onMouseOver, onMouseOut and onClick,
 * and the lock flag gates all three. Hovering sets a flag that Update turns into a skill info
 * panel once a drag is reported and skill parameters are cached. Effects load asynchronously, and
 * each callback stores its object into the slot it was started for.
 */
namespace ui.battle {
	public class Hand : INSMonoBehaviour {
		/// <summary>
		/// Turn counter widget: obj is shown only when updateTurnCounter finds a remaining state
		/// turn above zero, and num displays that count.
		/// </summary>
		[System.Serializable]
		private struct TURNCOUNTER_GROUP {
			public UnityEngine.GameObject					obj;
			public ui.common.NumberTipSpriteLong			num;
		}
		
		/// <summary>
		/// Sphere requirement widget: update shows it with a usable text or a turn condition text,
		/// and hides it for cards.
		/// </summary>
		[System.Serializable]
		private struct SPHEREREQUIREMENT_GROUP {
			public UnityEngine.GameObject					obj;
			public UILabel									lbl;
		}
		
		/// <summary>
		/// Play-log marker: obj is shown while the player's play log is playing, and icon is lit
		/// only for hands flagged is_playlog.
		/// </summary>
		[System.Serializable]
		private struct PLAYLOG_GROUP {
			public UnityEngine.GameObject					obj;
			public UISprite									icon;
		}
		
		[UnityEngine.SerializeField] private ui.common.BattleCardIcon						m_icon					= null;
		[UnityEngine.SerializeField] private UnityEngine.GameObject							m_skillinfolink_obj		= null;
		[UnityEngine.SerializeField] private TURNCOUNTER_GROUP								m_turncounter_grp		= default(TURNCOUNTER_GROUP);
		[UnityEngine.SerializeField] private SPHEREREQUIREMENT_GROUP						m_sphererequirement_grp	= default(SPHEREREQUIREMENT_GROUP);
		[UnityEngine.SerializeField] private PLAYLOG_GROUP									m_playlog_grp			= default(PLAYLOG_GROUP);
		/// <summary>
		/// Dimming overlay, enabled by updateFilter for grail spheres, for sealed hands, or for
		/// non-targets while a burst skill target choice is active.
		/// </summary>
		[UnityEngine.SerializeField] private UISprite										m_filter				= null;

		private HandSlot		m_parentslot		= null;
		private BATTLE5_CARD_TYPE
								m_card_type			= BATTLE5_CARD_TYPE.NONE;
		private BATTLE5_SPHR_SLOT
								m_sphr_slot			= BATTLE5_SPHR_SLOT.NONE;
		/// <summary>
		/// Starts true, and initialize and release set it true again; while true, every mouse
		/// handler returns at once, so setLock(false) must be called before the icon reacts.
		/// </summary>
		private bool			m_is_lock			= true;
		/// <summary>
		/// Set by onMouseOver and cleared by onMouseOut, set, clear, release and the completion of
		/// a panel show; Update polls it.
		/// </summary>
		private bool			m_update_skillinfo	= false;
		
		/// <summary>
		/// Last applied target state; the private setTarget returns early when asked for the same
		/// state, so effects are rebuilt only on a real change.
		/// </summary>
		private global::battle.TARGET_STATE
								m_target_state		= global::battle.TARGET_STATE.OFF;
		private UnityEngine.GameObject
								m_target_fx			= null;
		private UnityEngine.GameObject
								m_num_fx			= null;
		private bool			m_is_target			= false;

		/// <summary>
		/// Row 0 holds card effects and row 1 sphere effects, matching the type computed in
		/// updateState; the column index is cast to BATTLE_CARD_STATE, so columns 0 to 2 track the
		/// first three card states.
		/// </summary>
		private UnityEngine.GameObject[][]
								m_state_fxs			= new UnityEngine.GameObject[][]{
															new UnityEngine.GameObject[3],
															new UnityEngine.GameObject[3],
														};
		/// <summary>
		/// Same row layout as m_state_fxs, with one column cast to BATTLE_CARD_HAND_SLOT_STATE.
		/// </summary>
		private UnityEngine.GameObject[][]
								m_handslotstate_fxs	= new UnityEngine.GameObject[][]{
															new UnityEngine.GameObject[1],
															new UnityEngine.GameObject[1],
														};
		
		private static readonly string UP_ANIM_NAME										= "Card40_All_UP_00";
		private static readonly string DOWN_ANIM_NAME									= "Card40_All_Down_00";
		private static readonly string CARDPLAY_FX_NAME									= "ef_Btl_2D_CardChoice_01";
		private static readonly string STATE_SEAL_FX_NAME								= "ef_Btl_2D_SealCard00";
		private static readonly string STATE_TRAP_FX_NAME								= "ef_Btl_2D_TrapCard00";
		private static readonly string STATE_BURST_FX_NAME								= "ef_Btl_TranceAbilityLoop00";
		private static readonly string HANDSLOTSTATE_DARKNESS_FX_NAME					= "ef_Btl_2D_DarknessHand00";
		private static readonly string TARGET00_FX_NAME									= "ef_Btl_Target_03";
		/// <summary>
		/// The target order index fills two digits, so index 0 yields "ef_Btl_CardNumber00" and
		/// index 3 yields "ef_Btl_CardNumber03".
		/// </summary>
		private static readonly string NUM_FX_NAME_FMT									= "ef_Btl_CardNumber{0:d2}";
		
		public ui.common.BattleCardIcon				icon				{ get { return m_icon; } }
		public CardCsvData							cardDefine			{ get { return m_icon.Data; } }
		public proto.CardInfo						cardInfo			{ get { return m_icon.Info; } }
		public BATTLE5_CARD_TYPE					cardType			{ get { return m_card_type; } }
		public BATTLE5_SPHR_SLOT					sphrSlot			{ get { return m_sphr_slot; } }
		public global::battle.TARGET_STATE			targetState			{ get { return m_target_state; } }
		
		/// <summary>
		/// Skill info is shown only after hovering and while InputMgr reports a drag. The callback
		/// checks the flag again because onMouseOut may clear it before caching finishes, and in
		/// that case no panel appears.
		/// </summary>
		protected void Update() {
			if(m_update_skillinfo) {
				if(TSingleton<InputMgr>.Current.isDrag() == true) {
					CacheSkillParameter(delegate() {
						if(m_update_skillinfo == false) {
							return;
						}
						showSkillInfo(true);
						m_update_skillinfo = false;
					});
				}
			}
		}
		
		/// <summary>
		/// Collects every skill that BattleParamMgr lists for the skill info panel into a set
		/// handed to the cache runner, with this component passed as its owner. The completion
		/// ignores the runner's bool, so on_complete runs whether or not caching succeeded.
		/// </summary>
		private void CacheSkillParameter(System.Action on_complete) {
			var callback = on_complete;
			global::battle.SkillParameterCacheRunner.Start(delegate(global::battle.SkillParameterCacheBase cache) {
				System.Collections.Generic.HashSet<global::battle.CacheSkillInfo> param = cache.CreateCacheInfo();
				TSingleton<global::battle.BattleParamMgr>.Current.GetSkillDataAllForSkillInfoPanel(delegate(global::battle.SkillData skill) {
					// Entries with skill id 0 are skipped and never cached.
					if(skill.skill_base.skillid == 0) {
						return;
					}
					param.Add(new global::battle.CacheSkillInfo(skill.skill_base.skillid, skill.lv));
				});
				return param;
			}, this, delegate(bool result) {
				callback();
			});
		}
 		
		/// <summary>
		/// release runs first and destroys any UIButtonMessage on the icon, so repeated initialize
		/// calls do not stack handlers. The three messages call methods by name, so renaming
		/// onMouseOver, onMouseOut or onClick silently breaks input. The hand ends locked, inactive
		/// and untargeted, and the method always returns true.
		/// </summary>
		public bool initialize(HandSlot parentslot) {
			release();
			
			UIButtonMessage btnmsg = ((UnityEngine.Component)m_icon).gameObject.AddComponent<UIButtonMessage>();
			btnmsg.target = gameObject;
			btnmsg.trigger = UIButtonMessage.Trigger.OnMouseOver;
			btnmsg.functionName = "onMouseOver";

			btnmsg = ((UnityEngine.Component)m_icon).gameObject.AddComponent<UIButtonMessage>();
			btnmsg.target = gameObject;
			btnmsg.trigger = UIButtonMessage.Trigger.OnMouseOut;
			btnmsg.functionName = "onMouseOut";

			btnmsg = ((UnityEngine.Component)m_icon).gameObject.AddComponent<UIButtonMessage>();
			btnmsg.target = gameObject;
			btnmsg.trigger = UIButtonMessage.Trigger.OnClick;
			btnmsg.functionName = "onClick";
			
			m_parentslot	= parentslot;
			
			setLock(true);
			gameObject.SetActive(false);
			
			// A null skill makes checkTarget return true, so this only forces the OFF state and
			// clears any target effects.
			setTarget(global::battle.TARGET_STATE.OFF);
			
			return true;
		}
		
		/// <summary>
		/// Clears icon data and removes every UIButtonMessage on the icon object, including any
		/// added elsewhere, then destroys all state effects and hides the filter. It leaves
		/// m_target_fx, m_num_fx and m_target_state untouched.
		/// </summary>
		public void release() {
			if(m_icon != null) {
				m_icon.setDataFromCardInfo(null);
				
				UIButtonMessage[] btnmsgs = m_icon.gameObject.GetComponents<UIButtonMessage>();
				foreach(UIButtonMessage it in btnmsgs) {
					UnityEngine.GameObject.Destroy(it);
				}
			}
			
			m_parentslot	= null;
			m_card_type		= BATTLE5_CARD_TYPE.NONE;
			m_sphr_slot		= BATTLE5_SPHR_SLOT.NONE;
			m_update_skillinfo	= false;
			
			setLock(true);
			
			foreach(UnityEngine.GameObject[] fxs in m_state_fxs) {
				for(int j = 0; j < fxs.Length; ++j) {
					UnityEngine.GameObject.Destroy(fxs[j]);
					fxs[j] = null;
				}
			}
			
			foreach(UnityEngine.GameObject[] fxs in m_handslotstate_fxs) {
				for(int j = 0; j < fxs.Length; ++j) {
					UnityEngine.GameObject.Destroy(fxs[j]);
					fxs[j] = null;
				}
			}
			
			if(m_filter != null) {
				m_filter.enabled = false;
			}
		}
		
		/// <summary>
		/// Resetting the pair before update makes update hide the object. setTarget(OFF) then goes
		/// through the empty branch, which destroys the target and number effects.
		/// </summary>
		public void clear() {
			m_card_type		= BATTLE5_CARD_TYPE.NONE;
			m_sphr_slot		= BATTLE5_SPHR_SLOT.NONE;
			
			update();
			m_update_skillinfo	= false;
			setTarget(global::battle.TARGET_STATE.OFF);
		}
		
		/// <summary>
		/// A null slot empties the icon. update redraws from the new pair, and the hover flag is
		/// cleared so a stale hover does not open a panel for the new content.
		/// </summary>
		public void @set(global::battle.HandsData.HandSlot hand_slot) {
			if(hand_slot != null) {
				m_card_type	= hand_slot.hand.card_type;
				m_sphr_slot	= hand_slot.hand.sphr_slot;
			} else {
				m_card_type	= BATTLE5_CARD_TYPE.NONE;
				m_sphr_slot	= BATTLE5_SPHR_SLOT.NONE;
			}
			
			update();
			m_update_skillinfo	= false;
		}
		
		/// <summary>
		/// The icon stays visible only when the hand slot exists and its hand is unused, or when it
		/// is a grail sphere. In every case it then refreshes cost-over, decide, target and
		/// play-log marks, even when hidden.
		/// </summary>
		public void update() {
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			
			bool hide_f = true;
			global::battle.HandsData.HandSlot hand = null;
			if(!isEmpty()) {
				hand	= memberdata.arthur.hands_data.getHandSlot(cardType, sphrSlot);
				if(hand != null) {
					if(hand.hand.isUsed() == false) {
						hide_f = false;
					}
					
					// Grail spheres stay visible even after they are used.
					if(isSphr() == true && isGrailSphr() == true) {
						hide_f = false;
					}
				}
			}
			
			// hide_f is false only inside the hand != null branch, so hand is non-null everywhere
			// in this block.
			if(hide_f == false) {
				gameObject.SetActive(true);
				
				// updateState runs before the icon data is set, so state effects follow the
				// current pair.
				updateState();
				m_icon.setDataForBattle(global::battle.BattleDefs.getPlayerMemberType(), cardType, sphrSlot, 0);
				
				if(isCard()) {
					m_sphererequirement_grp.obj.SetActive(false);
				} else if(isSphr()) {
					// A usable sphere shows text 11/0. An unusable one shows 11/1 with the turn
					// parameter for TURN_AFTER, or hides the label for NONE. Any other condition
					// leaves the label as it was.
					if(hand.hand.isUse()) {
						m_sphererequirement_grp.obj.SetActive(true);
						m_sphererequirement_grp.lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 11, 0);
					} else {
						switch(hand.hand.play_cond.cond) {
							case SPHR_PLAY_CONDITION.TURN_AFTER:
								m_sphererequirement_grp.obj.SetActive(true);
								m_sphererequirement_grp.lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 11, 1,
																				   hand.hand.play_cond.param);
								break;
							case SPHR_PLAY_CONDITION.NONE:
								m_sphererequirement_grp.obj.SetActive(false);
								break;
						}
					}
				}
				
				updateFilter();
				// A hand drawn this turn is fully set up and then hidden again.
				if(hand.hand.is_draw_turn == true) {
					gameObject.SetActive(false);
				}
			} else {
				// Hidden path: state effects are still refreshed so stale ones get hidden or
				// ended, and the icon is set to an empty card.
				gameObject.SetActive(false);
				updateState();
				m_icon.setDataForBattle(global::battle.BattleDefs.getPlayerMemberType(), BATTLE5_CARD_TYPE.NONE, BATTLE5_SPHR_SLOT.NONE, 0);
			}
			
			updateCostOver();
			
			updateDecide();
			updateTarget();
			
			updatePlaylog();
		}
		
		public void updateCostOver() {
			m_icon.updateCostOver(global::battle.BattleDefs.getPlayerMemberType(), cardType, sphrSlot);
		}
		
		public void updateDecide() {
			m_icon.updateDecide(global::battle.BattleDefs.getPlayerMemberType(), cardType, sphrSlot);
		}
		
		public void updateTarget() {
			m_icon.updateTarget(global::battle.BattleDefs.getPlayerMemberType(), cardType, sphrSlot);
		}
		
		/// <summary>
		/// Unlike the other methods, this one tolerates a missing BattleParamMgr or player data and
		/// then just hides the marker.
		/// </summary>
		public void updatePlaylog() {
			global::battle.MemberData memberdata = null;
			if(TSingleton<global::battle.BattleParamMgr>.Current != null) {
				memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			}
			
			global::battle.HandsData.HandSlot hand = null;
			if(memberdata != null && memberdata.arthur != null) {
				hand = memberdata.arthur.hands_data.getHandSlot(cardType, sphrSlot);
			}
			
			// While the log plays, the group stays visible for every existing hand, and only the
			// inner icon tells whether this hand was logged.
			if(hand != null && memberdata.arthur.playlog.isPlayPlayLog() == true) {
				m_playlog_grp.obj.SetActive(true);
				m_playlog_grp.icon.enabled = (hand.hand.is_playlog == true && true);
				return;
			}
			
			m_playlog_grp.obj.SetActive(false);
		}
		
		/// <summary>
		/// type is 0 for a card, 1 for a sphere and -1 for empty. If both parts are set, the sphere
		/// lookup runs second and wins. Effect rows that do not match type are deactivated rather
		/// than destroyed, so switching back re-shows them, while -1 deactivates every row. The
		/// turn counter is refreshed last from the same hand.
		/// </summary>
		public void updateState() {
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			
			global::battle.HandsData.HandSlot hand = null;
			int					type = -1;
			if(!isEmpty()) {
				if(isCard()) {
					hand = memberdata.arthur.hands_data.getHandSlot(cardType, BATTLE5_SPHR_SLOT.NONE);
					type = 0;
				}
				if(isSphr()) {
					hand = memberdata.arthur.hands_data.getHandSlot(BATTLE5_CARD_TYPE.NONE, sphrSlot);
					type = 1;
				}
			}
			
			for(int i = 0; i < m_handslotstate_fxs.Length; ++i) {
				if(i == type) {
#region PARAM
					// Only DARKNESS gets an effect here; any other hand slot state creates
					// nothing.
					for(int j = 0; j < m_handslotstate_fxs[i].Length; ++j) {
						BATTLE_CARD_HAND_SLOT_STATE	state	= (BATTLE_CARD_HAND_SLOT_STATE)j;
						if(hand != null && hand.isState(state)) {
							switch(state) {
								case BATTLE_CARD_HAND_SLOT_STATE.DARKNESS:
									// Darkness shows its own effect only when no card state other
									// than BURST is active. For example, a sealed and darkened
									// card ends the darkness effect so the seal effect stands
									// alone.
									bool normal_eff_f = true;
									for(int k = 0; k < m_state_fxs[i].Length; ++k) {
										BATTLE_CARD_STATE	state2	= (BATTLE_CARD_STATE)k;
										if(state2 == BATTLE_CARD_STATE.BURST) {
											continue;
										}
										if(hand != null && hand.hand.isState(state2)) {
											normal_eff_f	= false;
											break;
										}
									}
									
						            if(normal_eff_f == true) {
										if(m_handslotstate_fxs[i][j] == null) {
											// The indices are copied so the async callback writes
											// into the slot it was started for. The callback
											// destroys whatever already sits there before storing,
											// so a second request made before the first finishes
											// replaces the first result.
											int fx_i = i;
											int fx_j = j;
											TSingleton<EffectMgr>.Instance.create2DAsync(HANDSLOTSTATE_DARKNESS_FX_NAME, m_icon.transform, 0f,
																						 delegate(UnityEngine.GameObject fx) {
																							UnityEngine.Object.Destroy(m_handslotstate_fxs[fx_i][fx_j]);
																							m_handslotstate_fxs[fx_i][fx_j]	= fx;
																						 }
											);
										} else {
											m_handslotstate_fxs[i][j].SetActive(true);
										}
									} else {
										// Ending an effect: it is activated, told to finish its
										// loop via rymFX.LoopEnd, and then forgotten, so this
										// component no longer tracks or destroys it.
										if(m_handslotstate_fxs[i][j] != null) {
											m_handslotstate_fxs[i][j].SetActive(true);
											
											rhyme.rymFX	fx = m_handslotstate_fxs[i][j].GetComponent<rhyme.rymFX>();
											fx.LoopEnd	= true;
											
											m_handslotstate_fxs[i][j] = null;
										}
									}
									break;
								default:
									break;
							}
						} else {
							if(m_handslotstate_fxs[i][j] != null) {
								m_handslotstate_fxs[i][j].SetActive(true);
								
								rhyme.rymFX	fx = m_handslotstate_fxs[i][j].GetComponent<rhyme.rymFX>();
								fx.LoopEnd	= true;
								
								m_handslotstate_fxs[i][j] = null;
							}
						}
					}
#endregion
				} else {
					for(int j = 0; j < m_handslotstate_fxs[i].Length; ++j) {
						if(m_handslotstate_fxs[i][j] != null) {
							m_handslotstate_fxs[i][j].SetActive(false);
						}
					}
				}
			}
			
			for(int i = 0; i < m_state_fxs.Length; ++i) {
				if(i == type) {
#region PARAM
					for(int j = 0; j < m_state_fxs[i].Length; ++j) {
						BATTLE_CARD_STATE	state	= (BATTLE_CARD_STATE)j;
						// Only SEAL, TRAP and BURST create effects. BURST gets one only when
						// cardbuff_data reports a cost-down for this card type; otherwise the name
						// stays empty, nothing is created, and the slot stays null so the next
						// update checks again.
						if(hand != null && hand.hand.isState(state)) {
							switch(state) {
								case BATTLE_CARD_STATE.SEAL:
								case BATTLE_CARD_STATE.TRAP:
								case BATTLE_CARD_STATE.BURST:
									if(m_state_fxs[i][j] == null) {
										string			fx_name	= string.Empty;
										switch(state) {
											case BATTLE_CARD_STATE.SEAL:	fx_name	= STATE_SEAL_FX_NAME;	break;
											case BATTLE_CARD_STATE.TRAP:	fx_name	= STATE_TRAP_FX_NAME;	break;
											default:
												if(memberdata.arthur.cardbuff_data.CostDownCheck(hand.hand.card_type) == true) {
													fx_name	= STATE_BURST_FX_NAME;
												}
												break;
										}
										
										if(string.IsNullOrEmpty(fx_name) == false) {
											int fx_i = i;
											int fx_j = j;
											TSingleton<EffectMgr>.Instance.create2DAsync(fx_name, m_icon.transform, 0f,
																						 delegate(UnityEngine.GameObject fx) {
																							UnityEngine.Object.Destroy(m_state_fxs[fx_i][fx_j]);
																							m_state_fxs[fx_i][fx_j] = fx;
																							// state is declared inside the loop body, so each
																							// callback sees its own value. A seal effect
																							// arriving late re-applies the filter once stored.
																							switch(state) {
																								case BATTLE_CARD_STATE.SEAL:
																									updateFilter();
																									break;
																								default:
																									break;
																							}
																						 }
														);
										}
									} else {
										m_state_fxs[i][j].SetActive(true);
										switch(state) {
											case BATTLE_CARD_STATE.SEAL:
												updateFilter();
												break;
											default:
												break;
										}
									}
									break;
								default:
									break;
							}
						} else {
							// When a state ends, a BURST effect is destroyed immediately, other
							// rymFX effects are allowed to finish their loop, and objects without
							// rymFX are destroyed. The reference is then cleared, and ending a
							// seal re-applies the filter.
							if(m_state_fxs[i][j] != null) {
								rhyme.rymFX	fx	= m_state_fxs[i][j].GetComponent<rhyme.rymFX>();
								if(fx != null) {
									switch(state) {
										case BATTLE_CARD_STATE.BURST:
											UnityEngine.GameObject.Destroy(m_state_fxs[i][j]);
											break;
										default:
											m_state_fxs[i][j].SetActive(true);
											fx.LoopEnd	= true;
											break;
									}
								} else {
									UnityEngine.GameObject.Destroy(m_state_fxs[i][j]);
								}
								m_state_fxs[i][j] = null;
								switch(state) {
									case BATTLE_CARD_STATE.SEAL:
										updateFilter();
										break;
									default:
										break;
								}
							}
						}
					}
#endregion
				} else {
					// Effects for the other row are only hidden, and a hidden seal effect still
					// refreshes the filter.
					for(int j = 0; j < m_state_fxs[i].Length; ++j) {
						BATTLE_CARD_STATE	state	= (BATTLE_CARD_STATE)j;
						if(m_state_fxs[i][j] != null) {
							m_state_fxs[i][j].SetActive(false);
							switch(state) {
								case BATTLE_CARD_STATE.SEAL:
									updateFilter();
									break;
								default:
									break;
							}
						}
					}
				}
			}
			
			updateTurnCounter(hand, type);
		}
		
		/// <summary>
		/// Snaps the icon to the raised pose if the hand is selected and to the lowered pose
		/// otherwise, with no visible animation. Empty icons and missing slots are ignored.
		/// </summary>
		public void updateSelect() {
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			
			global::battle.HandsData.HandSlot hand = null;
			if(!isEmpty()) {
				hand	= memberdata.arthur.hands_data.getHandSlot(cardType, sphrSlot);
			}
			if(hand == null) {
				return;
			}
			
			playPosAnim(hand.hand.isSelect() == true && true, true);
		}
		
		/// <summary>
		/// Does nothing when both the new and current slots are absent, or when both refer to the
		/// same card_hand_slot. Otherwise the new slot is stored and the pose snapped to its
		/// selection state.
		/// </summary>
		public void change(global::battle.HandsData.HandSlot hand_slot) {
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			
			global::battle.HandsData.HandSlot hand = null;
			if(!isEmpty()) {
				hand	= memberdata.arthur.hands_data.getHandSlot(cardType, sphrSlot);
			}
			
			if(hand_slot == null	&&	hand == null) {
				return;
			} else
			if(hand_slot != null	&&	hand != null		&&	hand_slot.card_hand_slot == hand.card_hand_slot) {
				return;
			}
			
			@set(hand_slot);
			updateSelect();
		}
		
		/// <summary>
		/// ON and ON_LOW drop to OFF when the skill cannot target this hand. The computed
		/// targetability is passed on as is_target for every state, including SELECT and OFF.
		/// </summary>
		public void setTarget(global::battle.TARGET_STATE state, SkillCsvData skill = null) {
			bool targetable = checkTarget(skill);
			switch(state) {
				case global::battle.TARGET_STATE.ON_LOW:
				case global::battle.TARGET_STATE.ON:
					if(!targetable) {
						state = global::battle.TARGET_STATE.OFF;
					}
					break;
				default:
					break;
			}
			
			setTarget(state, targetable);
		}
		
		/// <summary>
		/// Target effects created through this overload call onClickTarget when clicked.
		/// </summary>
		public void setTarget(global::battle.TARGET_STATE state, bool is_target) {
			setTarget(state, is_target, "onClickTarget");
		}
		
		public void setLock(bool is_lock) {
			m_is_lock	= is_lock;
		}
		
		/// <summary>
		/// Marks the hand selected in the hand data and plays the full raise animation with the
		/// select sound; cancel below mirrors this with a lowering animation.
		/// </summary>
		public void decide() {
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			memberdata.arthur.hands_data.setHandSelect(true, cardType, sphrSlot);
			playPosAnim(true, false);
			
			Sound.onShotSE(Sound.SE_ID.BATTLE_HAND_SELECT, 1f);
		}
		
		public void cancel() {
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			memberdata.arthur.hands_data.setHandSelect(false, cardType, sphrSlot);
			playPosAnim(false, false);
			
			Sound.onShotSE(Sound.SE_ID.BATTLE_HAND_SELECT, 1f);
		}
		
		/// <summary>
		/// Spheres only snap down. For cards the lowering waits until the play effect has loaded;
		/// the effect is then moved under the top-left anchor before the icon drops.
		/// </summary>
		public void cardplay() {
			if(!isCard()) {
				playPosAnim(false, true);
				return;
			}
			
			TSingleton<EffectMgr>.Instance.create2DAsync(CARDPLAY_FX_NAME, m_icon.transform, 0f,
														 delegate(UnityEngine.GameObject fx) {
															GameObjectMgr.setTransform(ref fx, Global.getAnchor(Global.ANCHOR.LT).transform, false, true);
															playPosAnim(false, true);
														 }
			);
		}
		
		/// <summary>
		/// Skipping sets the clip time to its length, so the icon lands on the final pose. For
		/// example, a raise skipped this way shows the raised position without the motion in
		/// between.
		/// </summary>
		public void playPosAnim(bool is_up, bool is_skip) {
			string	animname	= is_up ? UP_ANIM_NAME : DOWN_ANIM_NAME;
			
			m_icon.GetComponent<UnityEngine.Animation>().Stop();
			m_icon.GetComponent<UnityEngine.Animation>().Play(animname);
			if(is_skip) {
				UnityEngine.AnimationState	anim	= m_icon.GetComponent<UnityEngine.Animation>()[animname];
				if(anim != null) {
					anim.time	= anim.length;
				}
			}
		}
		
		/// <summary>
		/// Does nothing without a panel manager. Otherwise this hand is always registered as the
		/// source; when showing, the panel is reset, placed via m_skillinfolink_obj, moved under
		/// the top-left anchor and offset before show is called.
		/// </summary>
		public void showSkillInfo(bool is_show) {
			if(TSingleton<SkillInfoPanelMgr>.Current == null) {
				return;
			}
			
			TSingleton<SkillInfoPanelMgr>.Current.setFromHand(this);
			if(is_show) {
				TSingleton<SkillInfoPanelMgr>.Current.initPos();
				TSingleton<SkillInfoPanelMgr>.Current.setTransform(m_skillinfolink_obj.transform, true, true);
				TSingleton<SkillInfoPanelMgr>.Current.setTransform(Global.getAnchor(Global.ANCHOR.LT).transform, false, true);
				TSingleton<SkillInfoPanelMgr>.Current.addRevisePos();
			}
			TSingleton<SkillInfoPanelMgr>.Current.show(is_show, cardType);
		}
		
		public bool isEmpty() {
			return(cardType == BATTLE5_CARD_TYPE.NONE	&&		sphrSlot == BATTLE5_SPHR_SLOT.NONE	&&	true);
		}
		
		public bool isCard() {
			return(cardType != BATTLE5_CARD_TYPE.NONE	&&	true);
		}
		
		public bool isSphr() {
			return(sphrSlot != BATTLE5_SPHR_SLOT.NONE	&&	true);
		}
		
		/// <summary>
		/// Returns false for cards and for sphere slots without battle data, and true only when the
		/// sphere data is valid and its csv entry is a grail.
		/// </summary>
		public bool isGrailSphr() {
			if(isSphr() == false) {
				return false;
			}
			
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			
			global::battle.DeckData.SphrBattleData sphr_data	= memberdata.arthur.deck_data.getSphrBattleData(sphrSlot);
			if(sphr_data == null) {
				return false;
			}
			
			return(sphr_data.isValid()	&&	sphr_data.csvdata.isGrail()	&&	true);
		}
		
		public bool isTarget() {
			return(m_is_target == true	&&	true);
		}
		
		/// <summary>
		/// True as soon as the icon's Animation component stops playing; decide and cancel play
		/// without skipping, so this is the way to wait for them.
		/// </summary>
		public bool isAnimEnd() {
			return((m_icon.GetComponent<UnityEngine.Animation>().isPlaying	==	false)	||	false);
		}
		
		/// <summary>
		/// Hovering only sets the flag, and Update opens the panel later. Locked, empty, missing or
		/// darkened hands leave the flag unchanged.
		/// </summary>
		public void onMouseOver() {
			if(m_is_lock) {
				return;
			}
			
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			
			global::battle.HandsData.HandSlot hand = null;
			if(!isEmpty()) {
				hand	= memberdata.arthur.hands_data.getHandSlot(cardType, sphrSlot);
			}
			if(hand == null) {
				return;
			}
			
			if(hand.isState(BATTLE_CARD_HAND_SLOT_STATE.DARKNESS) == true) {
				return;
			}
				
			m_update_skillinfo	= true;
		}

		/// <summary>
		/// Clears the pending hover and hides any open panel, unless the icon is locked.
		/// </summary>
		public void onMouseOut() {
			if(m_is_lock) {
				return;
			}
			
			m_update_skillinfo	= false;
			if(TSingleton<SkillInfoPanelMgr>.Current != null) {
				TSingleton<SkillInfoPanelMgr>.Current.hide();
			}
		}
		
		/// <summary>
		/// The guards run in order: lock, then an ongoing drag so releasing a drag is not taken as
		/// a click, then a missing hand, then grail spheres ignored silently, then an error sound
		/// for unusable or sealed hands. Only the IN and UP modes act, and each toggles selection
		/// through HandSlotSet.
		/// </summary>
		public void onClick() {
			if(m_is_lock) {
				return;
			}
			
			if(TSingleton<InputMgr>.Current.isDrag() == true) {
				return;
			}
			
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			
			global::battle.HandsData.HandSlot hand = null;
			if(!isEmpty()) {
				hand	= memberdata.arthur.hands_data.getHandSlot(cardType, sphrSlot);
			}
			if(hand == null) {
				return;
			}
			
			if(isGrailSphr()) {
				return;
			}
			
			if(hand.hand.isUse() == false		||
			   hand.hand.isState(BATTLE_CARD_STATE.SEAL)) {
				Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR, 1f);
				return;
			}
			
			switch(TMonoBehaviourSingleton<HandSlotSet>.Instance.mode) {
				case HandSlotSet.MODE.IN:
					if(!hand.hand.isSelect()) {
						TMonoBehaviourSingleton<HandSlotSet>.Instance.selectDecide(this);
					} else {
						TMonoBehaviourSingleton<HandSlotSet>.Instance.selectCancel(this);
					}
					break;
				case HandSlotSet.MODE.UP:
					// In UP mode the click is ignored while a burst skill target choice is in
					// progress, and BuddyBtn is told to refresh before the selection changes.
					if(memberdata.arthur.hands_data.burstskill_decide.isSelect()) {
						return;
					}
				
					TMonoBehaviourSingleton<BuddyBtn>.Instance.notifyChangeDisplay();
					
					if(!hand.hand.isSelect()) {
						TMonoBehaviourSingleton<HandSlotSet>.Instance.selectDecide(this);
					} else {
						TMonoBehaviourSingleton<HandSlotSet>.Instance.selectCancel(this);
					}
					break;
			}
		}
		
		/// <summary>
		/// Only ON and SELECT react: ON adds this card type as a target and SELECT removes it.
		/// ON_LOW and OFF effects never exist, so clicks cannot arrive from them.
		/// </summary>
		public void onClickTarget() {
			switch(m_target_state) {
				case global::battle.TARGET_STATE.ON:
					TMonoBehaviourSingleton<HandSlotSet>.Instance.selectTarget(cardType);
					break;
				case global::battle.TARGET_STATE.SELECT:
					TMonoBehaviourSingleton<BuddySlotSet>.Instance.removeTarget(cardType);
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// A listed hand is pushed through OFF and then SELECT so its number effect is rebuilt with
		/// the current index; for example, if it moves from index 2 to 1, the effect becomes
		/// "ef_Btl_CardNumber01". An unlisted hand in ON or SELECT drops to OFF once the target
		/// maximum is reached, or to ON_LOW otherwise.
		/// </summary>
		public void notifyUpdateTarget() {
			global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
			
			// Targets are stored as ints, so the card type is cast before comparison; FindIndex
			// gives -1 when the card type is absent.
			int index = memberdata.arthur.hands_data.burstskill_decide.target_value_list.FindIndex(value => value == (int)cardType && true);
			if(index >= 0) {
				setTarget(global::battle.TARGET_STATE.OFF, true);
				setTarget(global::battle.TARGET_STATE.SELECT, true);
			} else {
				switch(m_target_state) {
					case global::battle.TARGET_STATE.ON:
					case global::battle.TARGET_STATE.SELECT:
						setTarget((memberdata.arthur.hands_data.burstskill_decide.isTargetMax() ? global::battle.TARGET_STATE.OFF : global::battle.TARGET_STATE.ON_LOW), true);
						break;
				}
			}
		}
		
		/// <summary>
		/// Grail spheres are always dimmed. Otherwise a seal dims the icon, but while a burst skill
		/// target choice is selected the result is replaced by "not a target". For example, a
		/// sealed card that is a target shows undimmed during that choice.
		/// </summary>
		private void updateFilter(global::battle.TARGET_STATE state) {
			if(m_filter == null) {
				return;
			}
			
			bool off = false;
			if(!isGrailSphr()) {
				global::battle.MemberData memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
				
				global::battle.HandsData.HandSlot hand = null;
				if(!isEmpty()) {
					if(isCard()) {
						hand	= memberdata.arthur.hands_data.getHandSlot(cardType, BATTLE5_SPHR_SLOT.NONE);
					}
					if(isSphr()) {
						hand	= memberdata.arthur.hands_data.getHandSlot(BATTLE5_CARD_TYPE.NONE, sphrSlot);
					}
				}
				if(hand != null && hand.hand.isState(BATTLE_CARD_STATE.SEAL)) {
					off = true;
				}
				
				if(memberdata.arthur.hands_data.burstskill_decide.isSelect()) {
					off = (m_is_target == false && true);
				}
			} else {
				off = true;
			}
			
			m_filter.enabled = (off == true && true);
		}
		
		private void updateFilter() {
			updateFilter(m_target_state);
		}
		
		/// <summary>
		/// The target flag is stored before the filter is refreshed, so updateFilter reads the new
		/// value.
		/// </summary>
		private void enableTarget(global::battle.TARGET_STATE state, bool is_target) {
			m_is_target	= is_target;
			updateFilter(state);
		}
		
		/// <summary>
		/// A null skill, or any target kind other than HAND_SELECT and HAND_ALL, counts as
		/// targetable; only those two kinds ask BattleDefs.isTargetHand with this icon's data.
		/// </summary>
		private bool checkTarget(SkillCsvData skill) {
			if(skill == null) {
				return true;
			}
			
			switch(skill.target) {
				case SKILL_TARGET.HAND_SELECT:
				case SKILL_TARGET.HAND_ALL:
					return global::battle.BattleDefs.isTargetHand(skill, icon.Data, icon.skill_data);
				default:
					return true;
			}
		}
		
		/// <summary>
		/// The target flag and filter are updated before any early return, so they change even when
		/// the state does not. Empty hands are forced to OFF and lose both effects. On a real
		/// change both effects are destroyed and one is recreated for ON or SELECT.
		/// </summary>
		private void setTarget(global::battle.TARGET_STATE state, bool is_target, string function_name) {
			enableTarget(state, is_target);
			
			if(isEmpty()) {
				m_target_state	= global::battle.TARGET_STATE.OFF;
				
				UnityEngine.GameObject.Destroy(m_target_fx);
				m_target_fx	= null;
				
				UnityEngine.GameObject.Destroy(m_num_fx);
				m_num_fx	= null;
				return;
			}
			
			if(state	==	m_target_state) {
				return;
			}
			
			m_target_state	= state;
			
			UnityEngine.GameObject.Destroy(m_target_fx);
			m_target_fx	= null;
			
			UnityEngine.GameObject.Destroy(m_num_fx);
			m_num_fx	= null;
			
			switch(m_target_state) {
				case global::battle.TARGET_STATE.ON:
					{
						// The position is taken now, not when the effect loads, and z is set to
						// -50 before it is applied in the callback.
						var		pos		= Global.convPos3DToRoot2DAnchor(m_icon.transform.position, Global.ANCHOR.LT);
						pos.z	= -50f;
						TSingleton<EffectMgr>.Instance.create2DAsync(TARGET00_FX_NAME, Global.ANCHOR.LT, Global.LAYER.N, 0f,
																	 delegate(UnityEngine.GameObject fx) {
																		if(fx == null) {
																			return;
																		}
																		
																		UnityEngine.GameObject.Destroy(m_target_fx);
																		// An effect that loads after the state has moved off
																		// ON is destroyed instead of kept, and a null result
																		// is ignored.
																		if(m_target_state == global::battle.TARGET_STATE.ON) {
																			m_target_fx	= fx;
																			
																			m_target_fx.transform.localPosition	= pos;
																			
																			UIButtonMessage btnmsg = m_target_fx.AddComponent<UIButtonMessage>();
																			btnmsg.target = gameObject;
																			btnmsg.trigger = UIButtonMessage.Trigger.OnClick;
																			btnmsg.functionName = function_name;
																		} else {
																			UnityEngine.GameObject.Destroy(fx);
																		}
																	 }
						);
					}
					break;
				case global::battle.TARGET_STATE.SELECT:
					{
						var		memberdata = TSingleton<global::battle.BattleParamMgr>.Current.getPlayerMemberData();
						// The number effect name comes from this card's position in the target
						// list at request time.
						int 	index = memberdata.arthur.hands_data.burstskill_decide.target_value_list.FindIndex(value => value == (int)cardType && true);
						
						var		pos		= Global.convPos3DToRoot2DAnchor(m_icon.transform.position, Global.ANCHOR.LT);
						pos.z	= -50f;
						TSingleton<EffectMgr>.Instance.create2DAsync(string.Format(NUM_FX_NAME_FMT, index), Global.ANCHOR.LT, Global.LAYER.N, 0f,
																	 delegate(UnityEngine.GameObject fx) {
																		if(fx == null) {
																			return;
																		}
																		
																		UnityEngine.GameObject.Destroy(m_num_fx);
																		if(m_target_state == global::battle.TARGET_STATE.SELECT) {
																			m_num_fx	= fx;

																			m_num_fx.transform.localPosition	= pos;
																			
																			UIButtonMessage btnmsg = m_num_fx.AddComponent<UIButtonMessage>();
																			btnmsg.target = gameObject;
																			btnmsg.trigger = UIButtonMessage.Trigger.OnClick;
																			btnmsg.functionName = function_name;
																		} else {
																			UnityEngine.GameObject.Destroy(fx);
																		}
																	 }
						);
					}
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Shows the longest remaining turn among the active states in the matching row. For
		/// example, SEAL with 2 turns and TRAP with 3 shows 3. With type -1 or no active state the
		/// count is 0 and the widget is hidden.
		/// </summary>
		private void updateTurnCounter(global::battle.HandsData.HandSlot hand, int type) {
			int				stateturn	= 0;
			for(int i = 0; i < m_state_fxs.Length; ++i) {
				if(i == type) {
					for(int j = 0; j < m_state_fxs[i].Length; ++j) {
						BATTLE_CARD_STATE	state	= (BATTLE_CARD_STATE)j;
						if(hand != null && hand.hand.isState(state)) {
							int	stateturn2	= hand.hand.getStateTurn(state);
							if(stateturn <  stateturn2) {
								stateturn	= stateturn2;
							}
						}
					}
				}
			}
			
			m_turncounter_grp.num.updateNumber(stateturn);
			m_turncounter_grp.obj.SetActive(stateturn > 0 && true);
		}
	}
}
