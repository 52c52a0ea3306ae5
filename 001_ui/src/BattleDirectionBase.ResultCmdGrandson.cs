/*
 * Applies the effects of child result commands raised during a skill presentation to the battle UI
 * and, for some commands, to the member data behind it. Each command is decoded from positional
 * arguments read through the ResultCmd indexer, and argument 0 is always converted to a member
 * type. The command then goes either to that member's panel from ArthurPanelSet on the user side
 * or to the object from EnemySet on the enemy side. Card, sphere and hold commands update the
 * MemberData from BattleParamMgr before touching the UI. Commands that start a presentation script
 * add it to m_direct_list and register cbActionDirectEnd, so they finish through the shared end
 * handling.
 */
using UnityEngine;
using System.Collections.Generic;

using battle;
using ui;
using ui.battle;

public abstract partial class BattleDirectionBase
{
	//============================================================
	// スキル演出用 ResultCmdの孫関数
	//------------------------------------------------------------
	protected void execResultCmdGrandson(ScriptorBase scriptor, ResultCmd parent, ResultCmd cmd)
	{
		// A null command is ignored, so callers can pass an optional child straight through.
		if(cmd == null)
		{
			return;
		}

		// Any command type not handled below has no effect here.
		switch(cmd.cmd)
		{
		case BATTLE5_RESULT_CMD.HP:
			//-------------------------------------------------
			#region HP
			BATTLE5_MEMBER_TYPE member_type1				= BattleDefs.cnvMemberType((int)cmd[0]);
			// HP argument layout: 0 member, 1 old HP, 2 new HP, 3 reason.
			long hp_old1									= (long)cmd[1];
			long hp_new1									= (long)cmd[2];
			BATTLE_HP_REASON reason1						= (BATTLE_HP_REASON)cmd[3];



			// A member that is neither a user nor an enemy member gets no UI update at all.
			if(BattleDefs.isUserMember(member_type1))
			{
				ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type1);
				if(arthur_panel != null)
				{
					// The dead state is read before setHP changes the panel, so the revive
					// presentation can compare the state before and after.
					bool dead_old = !arthur_panel.isAlive;

					arthur_panel.setHP(hp_new1, hp_old1);

					switch(reason1)
					{
					case BATTLE_HP_REASON.MEDIC:
						{
							Scriptor direct = null;

							// The call gets "was dead" and "is dead now"; for example, a member
							// healed from 0 to 120 HP passes true, false.
							direct = arthur_panel.directContinueRevive(dead_old, !arthur_panel.isAlive);
							if(direct != null)
							{
								m_direct_list.Add(direct);
								direct.setEndFunc(this.cbActionDirectEnd);
							}
							else
							{
								// With no script, the end callback is called at once with null, so
								// a MEDIC heal still reaches the same end handling as a finished
								// script.
								cbActionDirectEnd(null);
							}
						}
						break;

					case BATTLE_HP_REASON.PARTS_DAMAGE:
						{
							MemberData md = BattleParamMgr.Instance.getMemberData(member_type1);

							// When no BattleDirectionMgr instance exists, the code treats the
							// battle as being directed and still plays the voice.
							bool is_director = (BattleDirectionMgr.Instance != null) ? BattleDirectionMgr.Instance.isDirect() : true;
							// The defeat voice plays only for part damage that leaves HP at zero
							// or below.
							if(is_director && hp_new1 <= 0)
							{
								// やられボイス
								int costume_id;
								// In burst state the costume id comes from the buddy model CSV row
								// instead of the user's chosen costume.
								if(md.arthur.isBurst())
								{
									costume_id = md.arthur.buddymodel_csvdata.id;
								}
								else
								{
									costume_id = md.arthur.user_data.costume_id;
								}
								Sound.onShotArthurVoice("LOSE", md.arthur.user_data.arthur_type, costume_id, 1f);
							}
						}
						break;
					}
				}

			}
			else if(BattleDefs.isEnemyMember(member_type1))
			{
				ui.battle.Enemy enemy = EnemySet.Instance.getEnemyForMemberType(member_type1);
				if(enemy != null)
				{
					switch(reason1)
					{
					case BATTLE_HP_REASON.PARTS_DAMAGE:
						{
							// Part damage on an enemy goes through setDamage with a zero damage
							// amount and the new HP, instead of a plain HP set.
							enemy.setDamage(0L, hp_new1, ATTR.NULL, 0, 0);
						}
						break;

					default:
						{
							// Every other reason sets the enemy's HP from the new and old values.
							enemy.setHP(hp_new1, hp_old1);
						}
						break;
					}
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.BASE_PARAM:
			//-------------------------------------------------
			#region BASE_PARAM
			BATTLE5_MEMBER_TYPE member_type2				= BattleDefs.cnvMemberType((int)cmd[0]);
			// BASE_PARAM argument layout: 1 HP, 2 attack, 3 defense, 4 to 9 resistances in the
			// order fire, aqua, wind, earth, light, dark.
			long hp_new2									= (long)cmd[1];
			long attack_new									= (long)cmd[2];
			long defense_new								= (long)cmd[3];
			long resist_fire								= (long)cmd[4];
			long resist_aqua								= (long)cmd[5];
			long resist_wind								= (long)cmd[6];
			long resist_earth								= (long)cmd[7];
			long resist_light								= (long)cmd[8];
			long resist_dark								= (long)cmd[9];



			if(BattleDefs.isUserMember(member_type2))
			{
				ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type2);
				if(arthur_panel != null)
				{
					// The new HP fills both of the first two parameters of setParam.
					arthur_panel.setParam(hp_new2,
										  hp_new2,
										  attack_new,
										  defense_new,
										  resist_fire,
										  resist_aqua,
										  resist_wind,
										  resist_earth,
										  resist_light,
										  resist_dark);
				}

			}
			else if(BattleDefs.isEnemyMember(member_type2))
			{
				ui.battle.Enemy enemy = EnemySet.Instance.getEnemyForMemberType(member_type2);
				if(enemy != null)
				{
					// Enemies take only the HP from this command, passed for both arguments;
					// attack, defense and resistances are not applied to them here.
					enemy.setHP(hp_new2, hp_new2);
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.BATTLE_PARAM:
			//-------------------------------------------------
			#region BATTLE_PARAM
			BATTLE5_MEMBER_TYPE member_type3				= BattleDefs.cnvMemberType((int)cmd[0]);
			// BATTLE_PARAM argument layout: 1 HP, 2 max HP, 3 attack bonus, 4 to 9 resistance
			// bonuses, 10 sp.
			long hp_new3									= (long)cmd[1];
			long hp_max_new3								= (long)cmd[2];
			long attack_bonus								= (long)cmd[3];
			long resist_fire_bonus							= (long)cmd[4];
			long resist_aqua_bonus							= (long)cmd[5];
			long resist_wind_bonus							= (long)cmd[6];
			long resist_earth_bonus							= (long)cmd[7];
			long resist_light_bonus							= (long)cmd[8];
			long resist_dark_bonus							= (long)cmd[9];
			long sp										= (long)cmd[10];



			if(BattleDefs.isUserMember(member_type3))
			{
				ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type3);
				if(arthur_panel != null)
				{
					arthur_panel.setBattleParam(hp_new3,
												hp_max_new3,
												attack_bonus,
												resist_fire_bonus,
												resist_aqua_bonus,
												resist_wind_bonus,
												resist_earth_bonus,
												resist_light_bonus,
												resist_dark_bonus,
												sp);
				}

			}
			else if(BattleDefs.isEnemyMember(member_type3))
			{
				ui.battle.Enemy enemy = EnemySet.Instance.getEnemyForMemberType(member_type3);
				if(enemy != null)
				{
					// Enemies take only the HP and max HP from this command.
					enemy.setHP(hp_new3, hp_max_new3);
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE:
			//-------------------------------------------------
			#region ENEMY_TRANCE_GAUGE_STATE
			BATTLE5_MEMBER_TYPE	member_type4				= BattleDefs.cnvMemberType((int)cmd[0]);
			// Trance argument layout: 1 gauge state, 2 new value, 3 old value, 4 max value.
			ENEMY_TRANCE_GAUGE_STATE gauge_state			= (ENEMY_TRANCE_GAUGE_STATE)cmd[1];
			int trance_value_new							= (int)cmd[2]; 
			int trance_value_old							= (int)cmd[3]; 
			int trance_value_max							= (int)cmd[4];

			ui.battle.Enemy ene4 = EnemySet.Instance.getEnemyForMemberType(member_type4);

			// The gauge is set only on an enemy that has an hpset.
			if(ene4!=null && ene4.hpset != null)
			{
				// Only the new value and the max are passed, with 0 as the last argument.
				ene4.setTrance(gauge_state, trance_value_new, trance_value_max, 0);
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.CARD_STATE:
			//-------------------------------------------------
			#region CARD_STATE
			BATTLE5_MEMBER_TYPE member_type5				= BattleDefs.cnvMemberType((int)cmd[0]);
			BATTLE5_CARD_TYPE card_type5					= (BATTLE5_CARD_TYPE)cmd[1];

			// Member data and panel are both looked up by member type; the member data is used
			// only inside the panel branch below.
			MemberData md5 = BattleParamMgr.Instance.getMemberData(member_type5);
			ui.battle.ArthurPanelBase arthur_panel5 = ArthurPanelSet.Instance.getArthurPanel(member_type5);

			// For the local player, the hand slot row is also refreshed for this card type, with
			// no sphere slot.
			if(BattleDefs.isPlayerMemberType(member_type5))
			{
				// プレイヤー本人なら他にも適用する
				HandSlotSet.Instance.updateHandSlot(card_type5, BATTLE5_SPHR_SLOT.NONE);
			}

			if(arthur_panel5 != null)
			{
				// カード更新
				HandsData.HandSlot[] slots = md5.arthur.hands_data.getDecideHandSlots();
				if(slots.Length > 0)
				{
					for(int index = 0, max = slots.Length; index < max; index++)
					{
						HandsData.HandSlot slot = slots[index];

						// State更新は手番カードのみ
						if(slot.hand.card_type == card_type5)
						{
							// Both the slot's state flags and the hand's own state flags go to the
							// panel.
							arthur_panel5.setCardState(slot.hand.card_type,
													   slot.hand.sphr_slot,
													   slot.state.flags,
													   slot.hand.state.flags);
						}
					}
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.CARD_UPDATE:
			//-------------------------------------------------
			#region CARD_UPDATE
			BATTLE5_MEMBER_TYPE member_type6				= BattleDefs.cnvMemberType((int)cmd[0]);
			BATTLE5_CARD_TYPE card_type6					= (BATTLE5_CARD_TYPE)cmd[1];

			// Unlike CARD_STATE, nothing is updated, not even the player's hand slot row, unless
			// the member data and its arthur exist.
			MemberData mmd6 = BattleParamMgr.Instance.getMemberData(member_type6);
			if(mmd6 != null)
			{
				if(mmd6.arthur != null)
				{
					if(BattleDefs.isUserMember(member_type6))
					{
						ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type6);

						if(BattleDefs.isPlayerMemberType(member_type6))
						{
							// プレイヤー本人なら他にも適用する
							HandSlotSet.Instance.updateHandSlot(card_type6, BATTLE5_SPHR_SLOT.NONE);
						}

						if(arthur_panel != null)
						{
							arthur_panel.updateCard(card_type6, BATTLE5_SPHR_SLOT.NONE);
						}
					}
					else if(BattleDefs.isEnemyMember(member_type6))
					{
						// The enemy side is treated as an EnemyArthur here, because updateCard is
						// called on that type.
						ui.battle.EnemyArthur enemy = (ui.battle.EnemyArthur)EnemySet.Instance.getEnemyForMemberType(member_type6);

						if(enemy != null)
						{
							enemy.updateCard(card_type6, BATTLE5_SPHR_SLOT.NONE);
						}
					}
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.CARD_UPDATE2:
			//-------------------------------------------------
			#region CARD_UPDATE2
			BATTLE5_MEMBER_TYPE member_type7				= BattleDefs.cnvMemberType((int)cmd[0]);
			BATTLE5_CARD_TYPE card_type7					= (BATTLE5_CARD_TYPE)cmd[1];
			int power7										= (int)cmd[2];
			// CARD_UPDATE2 reads the power from argument 2 and a count from argument 4; the count
			// is passed on to the hold methods below.
			int all7 = (int)cmd[4];

			MemberData mmd7 = BattleParamMgr.Instance.getMemberData(member_type7);
			if(mmd7 != null)
			{
				if(mmd7.arthur != null)
				{
					// Data comes before UI: the full argument array feeds setHandUpdate2, then the
					// same power is written to the hand and to the territory hold.
					mmd7.arthur.hands_data.setHandUpdate2(cmd.args, card_type7, BATTLE5_SPHR_SLOT.NONE);
					mmd7.arthur.hands_data.setHandPower(power7, card_type7, BATTLE5_SPHR_SLOT.NONE);
					mmd7.arthur.territory_data.setHoldPower(power7, card_type7, BATTLE5_SPHR_SLOT.NONE, all7);

					if(BattleDefs.isUserMember(member_type7))
					{
						ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type7);

						if(arthur_panel != null)
						{
							// The user panel's updateCard2 runs only when isExistHoldRemaind
							// reports no remaining hold for this card and count; otherwise the
							// panel is left as it is.
							if(!mmd7.arthur.territory_data.isExistHoldRemaind(card_type7, BATTLE5_SPHR_SLOT.NONE, all7))
							{
								arthur_panel.updateCard2(card_type7, BATTLE5_SPHR_SLOT.NONE);
							}
						}
					}
					else if(BattleDefs.isEnemyMember(member_type7))
					{
						ui.battle.EnemyArthur enemy = (ui.battle.EnemyArthur)EnemySet.Instance.getEnemyForMemberType(member_type7);

						if(enemy != null)
						{
							// On the enemy side updateCard2 runs without the hold check.
							enemy.updateCard2(card_type7, BATTLE5_SPHR_SLOT.NONE);
						}
					}
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.SPHR_UPDATE:
			//-------------------------------------------------
			#region SPHR_UPDATE
			BATTLE5_MEMBER_TYPE member_type8				= BattleDefs.cnvMemberType((int)cmd[0]);
			// SPHR_UPDATE mirrors CARD_UPDATE but is keyed by sphere slot, with the card type set
			// to NONE.
			BATTLE5_SPHR_SLOT sphr_slot8					= (BATTLE5_SPHR_SLOT)cmd[1];

			MemberData mmd8 = BattleParamMgr.Instance.getMemberData(member_type8);
			if(mmd8 != null)
			{
				if(mmd8.arthur != null)
				{
					if(BattleDefs.isUserMember(member_type8))
					{
						ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type8);

						if(BattleDefs.isPlayerMemberType(member_type8))
						{
							// プレイヤー本人なら他にも適用する
							HandSlotSet.Instance.updateHandSlot(BATTLE5_CARD_TYPE.NONE, sphr_slot8);
						}

						if(arthur_panel != null)
						{
							arthur_panel.updateCard(BATTLE5_CARD_TYPE.NONE, sphr_slot8);
						}
					}
					else if(BattleDefs.isEnemyMember(member_type8))
					{
						ui.battle.EnemyArthur enemy = (ui.battle.EnemyArthur)EnemySet.Instance.getEnemyForMemberType(member_type8);

						if(enemy != null)
						{
							enemy.updateCard(BATTLE5_CARD_TYPE.NONE, sphr_slot8);
						}
					}
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.SPHR_UPDATE2:
			//-------------------------------------------------
			#region SPHR_UPDATE2
			BATTLE5_MEMBER_TYPE member_type10				= BattleDefs.cnvMemberType((int)cmd[0]);
			BATTLE5_SPHR_SLOT sphr_slot10					= (BATTLE5_SPHR_SLOT)cmd[1];
			int power10										= (int)cmd[2];

			MemberData mmd10 = BattleParamMgr.Instance.getMemberData(member_type10);
			if(mmd10 != null)
			{
				if(mmd10.arthur != null)
				{
					// SPHR_UPDATE2 mirrors CARD_UPDATE2 for a sphere slot, but calls setHandUpdate
					// and passes 0 where CARD_UPDATE2 passes its count argument.
					mmd10.arthur.hands_data.setHandUpdate(cmd.args, BATTLE5_CARD_TYPE.NONE, sphr_slot10);
					mmd10.arthur.hands_data.setHandPower(power10, BATTLE5_CARD_TYPE.NONE, sphr_slot10);
					mmd10.arthur.territory_data.setHoldPower(power10, BATTLE5_CARD_TYPE.NONE, sphr_slot10, 0);

					if(BattleDefs.isUserMember(member_type10))
					{
						ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type10);

						if(arthur_panel != null)
						{
							// As in CARD_UPDATE2, the user panel is refreshed only when no hold
							// remains for the slot.
							if(!mmd10.arthur.territory_data.isExistHoldRemaind(BATTLE5_CARD_TYPE.NONE, sphr_slot10, 0))
							{
								arthur_panel.updateCard2(BATTLE5_CARD_TYPE.NONE, sphr_slot10);
							}
						}
					}
					else if(BattleDefs.isEnemyMember(member_type10))
					{
						ui.battle.EnemyArthur enemy = (ui.battle.EnemyArthur)EnemySet.Instance.getEnemyForMemberType(member_type10);

						if(enemy != null)
						{
							enemy.updateCard2(BATTLE5_CARD_TYPE.NONE, sphr_slot10);
						}
					}
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.HOLD_LOST:
			//-------------------------------------------------
			#region HOLD_LOST
			BATTLE5_MEMBER_TYPE member_type9				= BattleDefs.cnvMemberType((int)cmd[0]);
			BATTLE5_CARD_TYPE card_type9					= (BATTLE5_CARD_TYPE)cmd[1];
			BATTLE5_SPHR_SLOT sphr_slot9					= (BATTLE5_SPHR_SLOT)cmd[2];
			// HOLD_LOST argument layout: 1 card type, 2 sphere slot, 3 amount.
			int n9											= (int)cmd[3];

			MemberData md9 = BattleParamMgr.Instance.getMemberData(member_type9);
			if(md9 != null)
			{
				if(md9.arthur != null)
				{
					// The hold is removed from the territory data first; the UI below is updated
					// even when no member data exists.
					md9.arthur.territory_data.removeHold(card_type9, sphr_slot9, n9);
				}
			}


			if(BattleDefs.isUserMember(member_type9))
			{
				ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type9);
				if(arthur_panel != null)
				{
					// User panels and enemies receive the same hold arguments and the same two
					// flags.
					arthur_panel.setHold(card_type9, sphr_slot9, n9, false, true);
				}

			}
			else if(BattleDefs.isEnemyMember(member_type9))
			{
				ui.battle.Enemy enemy = EnemySet.Instance.getEnemyForMemberType(member_type9);
				if(enemy != null)
				{
					enemy.setHold(card_type9, sphr_slot9, n9, false, true);
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.REWRITE:
			//-------------------------------------------------
			#region REWRITE
			BATTLE5_MEMBER_TYPE member_type11				= BattleDefs.cnvMemberType((int)cmd[0]);
			ATTR attr11										= (ATTR)cmd[1];


			if(BattleDefs.isUserMember(member_type11))
			{
				ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type11);
				if(arthur_panel != null)
				{
					arthur_panel.updateAttr(attr11);
				}

			}
			else if(BattleDefs.isEnemyMember(member_type11))
			{
				// The enemy attribute change waits for getNotifyInitialize; the lambda captures
				// the member type and attribute and looks up the enemy only when the callback
				// runs.
				EnemySet.Instance.getNotifyInitialize(() => {
					ui.battle.Enemy enemy = EnemySet.Instance.getEnemyForMemberType(member_type11);
					if(enemy != null)
					{
						enemy.updateAttr(attr11);
					}
				});
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
			//-------------------------------------------------
			#region BUFF_EFFECT_COUNT
			BATTLE5_MEMBER_TYPE member_type15				= BattleDefs.cnvMemberType((int)cmd[0]);
			// BUFF_EFFECT_COUNT argument layout: 1 buff, 2 count, 3 attribute.
			BATTLE_BUFF buff_type15							= (BATTLE_BUFF)cmd[1];
			int count15										= (int)cmd[2];
			ATTR attr15										= (ATTR)cmd[3];

			// The member is registered as a target of the skill direction before the side check,
			// so this also happens for members that are neither user nor enemy.
			m_skilldirection.addTarget(cmd.cmd, 0, member_type15);

			if(BattleDefs.isUserMember(member_type15))
			{
				ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type15);
				if(arthur_panel != null)
				{
					Scriptor direct = null;

					// The attribute becomes a single-bit mask; for example, an attribute value of
					// 3 gives 1 << 3 = 8.
					arthur_panel.setBuffCount(BATTLE5_BUFFLIST_TYPE.NORMAL,
											  buff_type15,
											  0,
											  1 << (int)attr15,
											  new int[]{-1,-1,-1,-1},
											  (int)count15);

					// The buff count above is always applied, but a presentation runs only when
					// directBuffEffectCount returns a script.
					direct = arthur_panel.directBuffEffectCount(buff_type15, count15);
					if(direct != null)
					{
						switch(buff_type15)
						{
						case BATTLE_BUFF.ATTACK_BARRIER:
							{
								int direct_damage = 0;
								// For an attack barrier, the damage shown is argument 2 of the
								// parent only when the parent is a DMG command; otherwise it stays
								// 0. For example, a DMG parent with 350 in argument 2 shows 350.
								if(parent!=null && parent.cmd==BATTLE5_RESULT_CMD.DMG)
								{
									direct_damage = (int)parent[2];
								}
								direct.setValue(DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableInt(direct_damage));
							}
							break;
						}
						// The script gets this command as result variable 0 and the parent as
						// variable 1; the parent can be null here.
						direct.setValue(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, 0), new ScriptorVariableResultCmd(cmd));
						direct.setValue(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, 1), new ScriptorVariableResultCmd(parent));
						// Adding the script to m_direct_list and setting its end callback is how
						// the caller learns when this presentation ends.
						m_direct_list.Add(direct);
						direct.setEndFunc(this.cbActionDirectEnd);
					}
				}

			}
			else if(BattleDefs.isEnemyMember(member_type15))
			{
				ui.battle.Enemy enemy = EnemySet.Instance.getEnemyForMemberType(member_type15);
				if(enemy != null)
				{
					Scriptor direct = null;

					enemy.setBuffCount(BATTLE5_BUFFLIST_TYPE.NORMAL,
									   buff_type15,
									   0,
									   1 << (int)attr15,
									   new int[]{-1,-1,-1,-1},
									   (int)count15);

					// Enemies follow the same path as user panels: the count is set first, then an
					// optional script is set up with the same variables.
					direct = enemy.directBuffEffectCount(buff_type15, count15);
					if(direct != null)
					{
						switch(buff_type15)
						{
						case BATTLE_BUFF.ATTACK_BARRIER:
							{
								int direct_damage = 0;
								if(parent!=null && parent.cmd==BATTLE5_RESULT_CMD.DMG)
								{
									direct_damage = (int)parent[2];
								}
								direct.setValue(DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableInt(direct_damage));
							}
							break;
						}
						direct.setValue(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, 0), new ScriptorVariableResultCmd(cmd));
						direct.setValue(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, 1), new ScriptorVariableResultCmd(parent));
						m_direct_list.Add(direct);
						direct.setEndFunc(this.cbActionDirectEnd);
					}
				}
			}

			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.BUFF_LOST:
			//-------------------------------------------------
			#region BUFF_LOST
			BATTLE5_MEMBER_TYPE member_type16				= BattleDefs.cnvMemberType((int)cmd[0]);
			// BUFF_LOST argument layout: 1 buff list type, 2 buff, 3 end turn, 4 count; the final
			// false is passed to setBuff on both sides.
			BATTLE5_BUFFLIST_TYPE buff_type16				= (BATTLE5_BUFFLIST_TYPE)cmd[1];
			BATTLE_BUFF buff16								= (BATTLE_BUFF)cmd[2];

			int end_turn16									= (int)cmd[3];
			int count16										= (int)cmd[4];



			if(BattleDefs.isUserMember(member_type16))
			{
				ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type16);
				if(arthur_panel != null)
				{
					arthur_panel.setBuff(buff_type16, buff16, end_turn16, count16, new int[]{-1,-1,-1,-1}, false);
				}

			}
			else if(BattleDefs.isEnemyMember(member_type16))
			{
				ui.battle.Enemy enemy = EnemySet.Instance.getEnemyForMemberType(member_type16);
				if(enemy != null)
				{
					enemy.setBuff(buff_type16, buff16, end_turn16, count16, new int[]{-1,-1,-1,-1}, false);
				}
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_REACTION:
			//-------------------------------------------------
			#region ENEMY_TRANCE_GAUGE_REACTION
			BATTLE5_MEMBER_TYPE	member_type17				= BattleDefs.cnvMemberType((int)cmd[0]);
			// The reaction value goes into the first argument of reactionTrance, with 0 as the
			// second.
			int value17										= (int)cmd[1];

			ui.battle.Enemy ene17 = EnemySet.Instance.getEnemyForMemberType(member_type17);
			if(ene17 != null)
			{
				ene17.reactionTrance(value17, 0);
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.ENEMY_OVER_HEAT_REMAINDER:
			//-------------------------------------------------
			#region ENEMY_OVER_HEAT_REMAINDER
			BATTLE5_MEMBER_TYPE member_type20				= BattleDefs.cnvMemberType((int)cmd[0]);
			int onepoint20									= (int)cmd[1];

			ui.battle.Enemy ene20 = EnemySet.Instance.getEnemyForMemberType(member_type20);

			if(ene20!=null)
			{
				// The over-heat remainder uses the same reactionTrance call, with 0 as the value
				// and the remainder as the second argument.
				ene20.reactionTrance(0, onepoint20);
			}
			#endregion
			//-------------------------------------------------
			break;

		case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_REACTION:
			{
				BATTLE5_MEMBER_TYPE member_type19				= BattleDefs.cnvMemberType((int)cmd[0]);
				int value19										= (int)cmd[1];

				if(BattleDefs.isUserMember(member_type19))
				{
					ui.battle.ArthurPanelBase arthur_panel = ArthurPanelSet.Instance.getArthurPanel(member_type19);
					if(arthur_panel != null)
					{
						arthur_panel.setBurstGauge(value19, true);
					}

				}
				else if(BattleDefs.isEnemyMember(member_type19))
				{
					// As with the card commands, an enemy receiving a burst gauge is handled as an
					// EnemyArthur.
					ui.battle.EnemyArthur enemy = (ui.battle.EnemyArthur)EnemySet.Instance.getEnemyForMemberType(member_type19);
					if(enemy != null)
					{
						enemy.setBurstGauge(value19, true);
					}
				}
			}
			break;
		}

	}

	//============================================================
	// スキル演出用 ResultCmdの孫関数
	//------------------------------------------------------------
	protected void execResultCmdGrandson(ScriptorBase scriptor, ResultCmd parent, List<ResultCmd> list)
	{
		// A null list is ignored in the same way as a null command.
		if(list==null)
		{
			return ;
		}
		// The count is read once, and each element runs in list order with the same parent; null
		// elements are skipped by the single-command overload.
		int n = list.Count;
		for(int i=0; i<n; i++){
			execResultCmdGrandson(scriptor, parent, list[i]);
		}
	}

}
