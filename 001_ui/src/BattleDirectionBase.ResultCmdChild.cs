/*
 * Turns one battle result command into its on-screen effect. A ResultCmd's cmd picks a case, and
 * its integer slots carry the data; the case then finds the matching ally ArthurPanelBase from
 * ArthurPanelSet or Enemy from EnemySet. Most cases first register the target on the shared
 * m_skilldirection. They then decide, from flags on the parent scriptor and from the skill
 * direction, whether a message and burst skill apply, and write the message decision back onto
 * that parent. Effect scriptors built by panels and enemies get the result data as variables, go
 * into m_direct_list and report their end through cbActionDirectEnd; some are started here and
 * others only get the end callback through setEndFunc. Most cases then hand the same result to
 * execResultCmdGrandson.
 */
using battle;
using ui.battle;
using System.Collections.Generic;

public abstract partial class BattleDirectionBase{
    /// <summary>
    /// Turns one battle result command into its on-screen effect on the matching ally panel or
    /// enemy. Most effects are returned as a Scriptor, which is added to m_direct_list and given
    /// cbActionDirectEnd so its end is reported back to the battle flow. A null res is ignored.
    /// After the effect is queued, most cases call execResultCmdGrandson for the child commands of
    /// the same result.
    /// </summary>
    protected void execResultCmdChild( ScriptorBase scriptor, ResultCmd res, List<ResultCmd> results ) {
        // The check has to come before the switch, because every case reads res.cmd and indexes
        // into res. The scriptor argument may be null, and each case guards its own reads and
        // writes on it. A cmd value with no case below skips the whole switch: no target is
        // registered, no effect is queued and no children are handled.
        if( res == null ) {
            return;
        }

        // Each case reads res by fixed index, so the slot layout per command must match the
        // producer of ResultCmd. Index 0 is always the member type raw value, and it goes through
        // cnvMemberType before use.
        switch( res.cmd ) {
        // カード保留.
        case BATTLE5_RESULT_CMD.HOLD_SET: {
                // Slot 1 is the index into the current skill's role list. The target name lookup
                // below uses it on role_csvdata.roles.
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[0] );
                // idx serves two roles. It picks the role out of role_csvdata.roles for the target
                // name, and it is the key under which addTarget and judgeDispMsg file this target
                // for the current command.
                int                 idx            = res[1];
                // Slot 2 is cast straight to the card type with no range check. Whether the
                // command does anything at all depends only on the isAppendCard test further down.
                BATTLE5_CARD_TYPE   type           = (BATTLE5_CARD_TYPE)res[2];
                // slot and skill_act_plan are used only by setHold. space, act, rate and time go
                // only to directAppendHoldStore, which takes them in the order space, act, rate,
                // rate's neighbour time last. That call order differs from the slot order, so keep
                // the two apart when changing either side.
                BATTLE5_SPHR_SLOT   slot           = (BATTLE5_SPHR_SLOT)res[3];
                int                 space          = res[4];
                int                 skill_act_plan = res[5];
                int                 time           = res[6];
                int                 act            = res[7];
                int                 rate           = res[ 8 ];
                // isDispMsg and isBSkill start false. They stay false for passive skills, and
                // membertext stays empty unless a message is actually shown, so in that case the
                // effect receives an empty name.
                bool                isDispMsg      = false;
                var                 membertext     = string.Empty;
                // When there is no parent scriptor, a zero value stands in, so messages are not
                // suppressed and burst skill is off.
                var                 valueIgnoreMsg = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME ) : new ScriptorVariableInt( 0 );
                // isBSkill is passed to the effect call alongside the message data. It is the only
                // use of the burst flag in this case.
                bool                isBSkill       = false;
                var                 valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_BURST_SKILL_VALUE_NAME ) : new ScriptorVariableInt( 0 );

                // Only append cards get a hold effect. For any other card type nothing is
                // registered, and execResultCmdGrandson is never reached for this command.
                if( BattleDefs.isAppendCard( type ) ) {
                    // The target is registered before the message decision and before any effect
                    // is built. The other cases that register a target keep the same order: target
                    // first, then the message decision, then the effect.
                    this.m_skilldirection.addTarget( res.cmd, idx, memberType );
                    // スキルの生演出ではヒットエフェクト再生.
                    this.m_skilldirection.is_play_hit_fx = this.m_is_play_hit_fx;

                    // Passive skills never show a message and never count as burst skill, whatever
                    // the parent scriptor says.
                    if( !m_skilldirection.is_passive ) {
                        // A missing ignore flag counts as not ignored. The message is shown only
                        // when the skill direction also agrees for this command and target index.
                        isDispMsg =( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd, idx ) ;
                        // The two parent flags have opposite defaults. A missing ignore flag lets
                        // the message through, but a missing burst flag means no burst skill. For
                        // example, when the parent holds neither value and judgeDispMsg agrees,
                        // the message shows and isBSkill stays false.
                        isBSkill = valueBSkill != null && valueBSkill.getBool();
                    }

                    // CO要員のメッセージ作成.
                    if( isDispMsg ) {
                        // This runs only when isDispMsg is set, and that needs a non-passive
                        // skill. It reads role_csvdata.roles[idx], so role data must be present
                        // whenever a message can show.
                        membertext =getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType ); 
                    }
                    
                    // The decision is written back into the parent scriptor so that its own script
                    // can tell whether a message was shown for this step.
                    if( scriptor != null ) {
                        scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                    }

                    // The member type decides the side: ally panels come from ArthurPanelSet and
                    // enemies from EnemySet. A type that is neither gets no hold and no effect,
                    // but by this point the target is already registered and the message flag
                    // already written back.
                    if( BattleDefs.isUserMember( memberType ) ) {
                        // When getArthurPanel gives null, no hold is set and no effect is queued.
                        // The children of this result are still handled after the side branches.
                        ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                        if( ap != null ) {
                            Scriptor        holdScriptor= null;
                            // The hold state is set on the panel before its effect script is
                            // built, so the effect sees the new hold.
                            ap.setHold( type, slot, skill_act_plan, true, false );
                            // The hold effect is queued with setEndFunc and not started here. The
                            // HOLD_RELEASE effect further down starts its scriptor at once.
                            holdScriptor                = ap.directAppendHoldStore( isDispMsg, membertext, type, space, act, rate , time, isBSkill );
                            // ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                            if( holdScriptor != null ) {
                                // The effect script raises the "TopDownMsg" signal to show the
                                // message that scrolls down from the top of the screen.
                                holdScriptor.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                                // The result command and the full result list are stored under
                                // slot 0 of the result variable name, so the effect script can
                                // read its own result.
                                holdScriptor.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                                // The effect joins m_direct_list with every other effect built in
                                // this method. cbActionDirectEnd is where each of them reports its
                                // end.
                                m_direct_list.Add( holdScriptor );
                                holdScriptor.setEndFunc( this.cbActionDirectEnd );
                            }
                        }
                    } else if( BattleDefs.isEnemyMember( memberType ) ) {
                        // The enemy branch mirrors the ally branch. It uses the same setHold flags
                        // and effect arguments, stores the result under the same variable, and
                        // also only sets the end callback instead of starting the effect.
                        Enemy           em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                        if( em != null ) {
                            Scriptor        holdScriptor= null;
                            // setHold receives true and false here. RESUME_HOLD calls the same
                            // method with true and true when a hold is restored instead of newly
                            // set.
                            em.setHold( type, slot, skill_act_plan, true, false );
                            holdScriptor                = em.directAppendHoldStore( isDispMsg, membertext, type, space, act, rate, time, isBSkill );
                            // ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                            if( holdScriptor != null ) {
                                holdScriptor.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                                holdScriptor.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                                m_direct_list.Add( holdScriptor );
                                holdScriptor.setEndFunc( this.cbActionDirectEnd );
                            }
                        }
                    }

                    // This runs only for append cards, because it sits inside the isAppendCard
                    // check.
                    this.execResultCmdGrandson( scriptor , res , results );
                }
            } break;
        // カード保留開放.
        case BATTLE5_RESULT_CMD.HOLD_RELEASE: {
                // HOLD_RELEASE reads a shorter slot layout than HOLD_SET. Slot 2 is the card type
                // and slot 3 the recast count; no sphere slot or timing values are read.
                BATTLE5_MEMBER_TYPE memberType      = BattleDefs.cnvMemberType( res[0] );
                int                 idx             = res[1];
                BATTLE5_CARD_TYPE   type            = (BATTLE5_CARD_TYPE)res[2];
                int                 recast        = res[3];
                // membertext stays empty unless a message is shown, as in HOLD_SET. The effect
                // call below receives it either way.
                var                 membertext      = string.Empty;
                var                 valueIgnoreMsg  = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME ) : new ScriptorVariableInt( 0 );
                bool                isDispMsg       = false;
                var                 valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_BURST_SKILL_VALUE_NAME ) : new ScriptorVariableInt( 0 );
                bool                isBSkill       = false;

                // The target is added whatever the card type. Unlike HOLD_SET, there is no append
                // card check here.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );
                // The && stops early. If the parent's ignore flag is 1, isDispMsg is false and
                // judgeDispMsg is not called at all. If the flag is absent or 0, the answer is
                // whatever judgeDispMsg returns for this command and idx.
                if( !m_skilldirection.is_passive ) {
                    isDispMsg =( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd , idx ) ;
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if( isDispMsg ) {
                    // getSkillTargetName builds the shown name from four inputs: the skill's tgt,
                    // this role's role_target, the caster's member_type and the member type of
                    // this command's target.
                    membertext = getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType ); 
                }
                if( scriptor != null ) {
                    scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                }
                // This test and its enemy counterpart only choose which object builds the release
                // effect. The card type and recast count are the same on both sides.
                if (BattleDefs.isUserMember (memberType)) {
                    ArthurPanelBase     ap = ArthurPanelSet.Instance.getArthurPanel (memberType);
                    if (ap != null)
                        {
                            Scriptor holdScriptor = null;
                            // directHoldRelease takes only the message data and the burst flag.
                            // The card type and recast count reach the effect script only through
                            // setHoldReleaseMsgValue below.
                            holdScriptor = ap.directHoldRelease (isDispMsg, membertext, isBSkill);
                            //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                            if (holdScriptor != null) {
                                holdScriptor.AddSignalFunc ("TopDownMsg", this.notifySignalDispTopdownMessage);
                                holdScriptor.setValue (string.Format (DIRECT_RESULTCMD_VALUE_NAME_FMT, 0), new ScriptorVariableResultCmd (res, results));
                                // The caster's member type and the role id go with the effect. The
                                // role id is -1 when the skill direction is not valid.
                                holdScriptor.setValue (DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt ((int)this.m_skilldirection.member_type));
                                holdScriptor.setValue (DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt (this.m_skilldirection.isValid () ? this.m_skilldirection.role_csvdata.id : -1));
                                // Adds the release message values, built from the card type and
                                // the recast count, to the effect script.
                                setHoldReleaseMsgValue( ref holdScriptor, type, recast );
                                // Whether to play the hit effect is decided per target by the
                                // skill direction.
                                holdScriptor.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                                // The effect is tracked in m_direct_list before it starts, so it
                                // is already in the list when start runs.
                                m_direct_list.Add (holdScriptor);
                                // Unlike HOLD_SET, the release effect starts right away, and the
                                // end callback is passed in with start.
                                holdScriptor.start( false , this.cbActionDirectEnd );
                            }
                        }
                    } else if (BattleDefs.isEnemyMember (memberType)) {
                        // The enemy release mirrors the ally one. It gets the same signal, result,
                        // owner type, role id, release message values and per-target hit effect
                        // flag, and it is started at once as well.
                        Enemy               em = EnemySet.Instance.getEnemyForMemberType (memberType);
                        if (em != null)
                        {
                            Scriptor holdScriptor = null;
                            holdScriptor = em.directHoldRelease (isDispMsg, membertext, isBSkill);
                            //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                            if (holdScriptor != null) {
                                holdScriptor.AddSignalFunc ("TopDownMsg", this.notifySignalDispTopdownMessage);
                                holdScriptor.setValue (string.Format (DIRECT_RESULTCMD_VALUE_NAME_FMT, 0), new ScriptorVariableResultCmd (res, results));
                                holdScriptor.setValue (DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt ((int)this.m_skilldirection.member_type));
                                holdScriptor.setValue (DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt (this.m_skilldirection.isValid  () ? this.m_skilldirection.role_csvdata.id : -1));
                                setHoldReleaseMsgValue( ref holdScriptor, type, recast );
                                holdScriptor.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                                m_direct_list.Add (holdScriptor);
                                holdScriptor.start( false , this.cbActionDirectEnd );
                            }
                        }
                    }

                    // This call sits inside the enemy branch, so children are handled only when
                    // the target is an enemy. An ally target skips them.
                    this.execResultCmdGrandson( scriptor , res , results );
                }
            // The brace before the execResultCmdGrandson call closes the enemy branch, and the
            // next one closes the case block. So for HOLD_RELEASE the children are handled
            // whatever the side, even when no panel or enemy was found.
            break;
        // ダメージ.
        case BATTLE5_RESULT_CMD.DMG:{
                BATTLE5_MEMBER_TYPE memberType  = BattleDefs.cnvMemberType( res[ 0 ] );
                int                 idx         = res[ 1 ];
                // Damage and current HP are read with long indices, so values beyond the int range
                // are kept. Slot 4 is not read by this case.
                long                damage      = res[ 2L ];
                long                current     = res[ 3L ];
                // Slot 5 is the attack attribute. It is passed to the damage effect and printed in
                // the log as type.
                ATTR                attr        = (ATTR)res[ 5 ];
                int                 combo       = res[ 6 ];
                int                 comboIdx    = res[ 7 ];
                // Slot 8 is the damage type. Slot 9 holds the attacker's raw member type, which
                // goes through the same cnvMemberType conversion as the target in slot 0.
                BATTLE_DMG_TYPE     damageType  = (BATTLE_DMG_TYPE)( res[ 8 ] );
                BATTLE5_MEMBER_TYPE attacker    = BattleDefs.cnvMemberType( res[ 9 ] );
                // valueType is the one value here that comes from skill data instead of from res.
                // It is passed to directDamage and labelled in the log.
                int                 valueType;
                // Slot 0 of the role's parameters gives the damage value type. It is -1 when no
                // skill role data is loaded, for example damage that does not come from a skill.
                // The log below prints -1 as UNKNOWN, 0 as PHYSIC and anything else as MAGIC.
                if( this.m_skilldirection.role_csvdata != null ) {
                    // idx must be a valid role index whenever role data is loaded, or this
                    // indexing throws.
                    valueType   = this.m_skilldirection.role_csvdata.roles[ idx ].role_params[ (int)ROLE_PARAM.VALUE_TYPE ];
                } else {
                    valueType   = -1;
                }

                // Unlike most message cases, DMG registers the target without copying
                // m_is_play_hit_fx. So the judgePlayHitFx calls below run with whatever
                // is_play_hit_fx already holds on the skill direction.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );

                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap  = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        Scriptor        damageScript    = null;
                        // member_cnt for this member type comes from the target entry that
                        // addTarget just registered, so addTarget must come first.
                        damageScript                    = ap.directDamage( damage, current, attr , combo , comboIdx , this.m_skilldirection.getTarget( res.cmd , idx ).member_cnt[ (int)memberType ] , valueType , damageType );
                        // A null damage effect means nothing is queued for the target. The
                        // attacker's act effect and the children are still handled afterwards.
                        if( damageScript != null ) {
                            // Each effect in this method gets some or all of four values: the
                            // result command and list under index 0, the caster's member type, the
                            // role id (or -1), and the hit effect decision. The cases below repeat
                            // this set, and some add their own message values on top.
                            damageScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            damageScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            damageScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            damageScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( damageScript );
                            // The damage effect only gets its end callback here and is not started
                            // in this method, like the HOLD_SET and HEAL effects.
                            damageScript.setEndFunc( this.cbActionDirectEnd );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    Enemy           em      = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        Scriptor        damageScript    = null;
                        // The enemy path reads the same member_cnt entry, indexed by the target's
                        // own member type, from the target entry registered for this command and
                        // idx.
                        damageScript                    = em.directDamage( damage, current, attr , combo , comboIdx , this.m_skilldirection.getTarget( res.cmd , idx ).member_cnt[ (int)memberType ] , valueType , damageType );
                        if( damageScript != null ) {
                            damageScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            damageScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            damageScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            damageScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( damageScript );
                            damageScript.setEndFunc( this.cbActionDirectEnd );
                        }
                    }
                }

                // The attacker gets its own action effect as well as the target's damage effect.
                // Both are queued and each one reports its end separately.
                if( BattleDefs.isUserMember( attacker ) ) {
                    // The attacker is looked up on its own, apart from the target. An ally hitting
                    // an enemy therefore queues an enemy damage effect and an ally act effect. If
                    // slot 9 is on neither side, only the damage effect is queued.
                    ArthurPanelBase ap  = ArthurPanelSet.Instance.getArthurPanel( attacker );
                    if( ap != null ) {
                        Scriptor        actScript   = null;
                        // directAct takes no arguments. The only data the act effect gets is the
                        // result command and list stored under index 0; it has no owner, role id
                        // or hit effect values.
                        actScript   = ap.directAct();
                        if( actScript != null ) {
                            actScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            m_direct_list.Add( actScript );
                            actScript.setEndFunc( this.cbActionDirectEnd );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( attacker ) ) {
                    // The enemy attacker path mirrors the ally one: an act effect with only the
                    // result stored on it, given the end callback and not started.
                    Enemy           em          = EnemySet.Instance.getEnemyForMemberType( attacker );
                    if( em != null ) {
                        Scriptor        actScript   = null;
                        actScript   = em.directAct();
                        if( actScript != null ) {
                            actScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            m_direct_list.Add( actScript );
                            actScript.setEndFunc( this.cbActionDirectEnd );
                        }
                    }
                }

                // Children are handled before the log line, so the log reflects the values read
                // here.
                this.execResultCmdGrandson( scriptor , res , results );
                

                // デバッグログ.
                Dbg.LogBattle( "【ログ】ダメージ: "+attacker+"->"+memberType+" damage=" + damage + "(" + (valueType < 0 ? "UNKNOWN" : (valueType == 0 ? "PHYSIC" : "MAGIC" )) + ") type=" + attr + " 残hp=" + current + " damage_type="+damageType , true );
                // DMG always reaches execResultCmdGrandson and the log, whether or not a panel,
                // enemy or effect was found for either side.
                break; }
        // A heal reads the heal amount and the current HP as longs, from slots 2 and 3.
        case BATTLE5_RESULT_CMD.HEAL:{
                BATTLE5_MEMBER_TYPE memberType  = BattleDefs.cnvMemberType( res[ 0 ] );
                // idx is used only to register the target. Unlike DMG, HEAL never reads role data,
                // so it does not depend on role_csvdata being loaded or on idx being a valid role
                // index.
                int                 idx         = res[ 1 ];
                long                healValue   = res[ 2L ];
                long                current     = res[ 3L ];

                // The target is registered before the panel is looked up, so judgePlayHitFx below
                // takes this target into account.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );

                // スキルの生演出ではヒットエフェクト再生.
                this.m_skilldirection.is_play_hit_fx = this.m_is_play_hit_fx;

                // 味方メンバーへ.
                if( BattleDefs.isUserMember( memberType ) ) {
                    // HEAL has no message. No ignore or burst flag is read, and the parent's
                    // message flag is not written, so HEAL leaves that flag as it was.
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        Scriptor        healScript  = null;
                        // directHeal receives the heal amount and the HP after healing. The effect
                        // is queued and not started here.
                        healScript  = ap.directHeal( healValue , current );
                        // As with the other effects, a null heal effect queues nothing, and the
                        // children are still handled below.
                        if( healScript != null ) {
                            healScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            healScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            healScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            healScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            // The heal effect only gets its end callback here and is not started
                            // in this method, the same as the damage and hold store effects.
                            m_direct_list.Add( healScript );
                            healScript.setEndFunc( this.cbActionDirectEnd );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    // The enemy heal mirrors the ally heal. It stores the same four values and is
                    // queued without being started.
                    Enemy           em      = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        Scriptor        healScript  = null;
                        healScript  = em.directHeal( healValue , current );
                        if( healScript != null ) {
                            healScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            healScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            healScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            healScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( healScript );
                            healScript.setEndFunc( this.cbActionDirectEnd );
                        }
                    }
                }

                // HEAL reaches the children for every target type, including one that is neither
                // ally nor enemy.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        // A buff effect shows the change. The buff is applied to the state either through the
        // "ApplyBuff" signal or, when there is no effect, by calling applyBuff directly.
        case BATTLE5_RESULT_CMD.BUFF:{
                // BUFF is one of the few cases that never calls execResultCmdGrandson. Children of
                // a buff result are not handled by this method.
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[ 0 ] );
                int                 idx            = res[ 1 ];
                // Any value other than 0 in slot 2 means passive. The local is not read again in
                // this case.
                bool                passive        = res[ 2 ] != 0 && true;
                // Slots 3 and 4 are the buff and its kind, which both the effect call and
                // setBuffMsgValue receive. Slots 5 to 10 hold the turn count, the value and four
                // rates, which only feed setBuffMsgValue.
                BATTLE_BUFF         buff           = (BATTLE_BUFF)( res[ 3 ] );
                BATTLE_BUFF_KIND    kind           = (BATTLE_BUFF_KIND)( res[ 4 ] );
                int                 turn           = res[ 5 ];
                int                 value          = res[ 6 ];
                int                 value_rate     = res[ 7 ];
                int                 chain_up_rate  = res[ 8 ];
                int                 chain_down_rate= res[ 9];
                int                 chain_max_rate = res[ 10];
                bool                isDispMsg      = false;
                var                 membertext     = string.Empty;
                // The parent flags are read up front. They only matter after the passive check,
                // since passive skills leave both decisions false.
                var                 valueIgnoreMsg = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME ) : new ScriptorVariableInt( 0 );

                var                 valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                bool                isBSkill       = false;
                
                // is_play_hit_fx is copied before any effect is built, so every judgePlayHitFx
                // call in this case runs after the copy.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );
                // スキルの生演出ではヒットエフェクト再生.
                this.m_skilldirection.is_play_hit_fx = this.m_is_play_hit_fx;

                if( !m_skilldirection.is_passive ) {
                    // Same rule as the other cases: an ignore flag of 1 on the parent hides the
                    // message even when judgeDispMsg would show it.
                    isDispMsg = ( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd , idx );
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if( isDispMsg ) {
                    membertext = getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType ); 
                }
                
                if( scriptor != null ) {
                    // The message decision is written back even when no panel or enemy is found
                    // later. The parent sees the flag whether or not an effect plays.
                    scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                }

                if( BattleDefs.isUserMember( memberType ) ) {
                    // When an ally has no panel, nothing happens at all: no effect and no direct
                    // applyBuff. The applyBuff fallback is reached only when a panel exists but
                    // returns no effect.
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        // Here false means this is not a failure message. DEBUFF_FAILED calls the
                        // same method with true.
                        var             buffScript  = ap.directBuff( isDispMsg , membertext , buff , kind, false, isBSkill );
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            // TopDownMsg is wired up even when isDispMsg is false. Whether the
                            // signal fires is up to the effect script.
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            // The effect script raises "ApplyBuff" at the moment the buff should
                            // take effect, so the state change lines up with the animation.
                            buffScript.AddSignalFunc( "ApplyBuff" , this.notifySignalApplyBuff );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            // The value rate and the three chain rates are passed in this fixed
                            // order, and setBuffMsgValue reads them by position.
                            setBuffMsgValue( ref buffScript , buff , kind , turn , value , new int[]{ value_rate , chain_up_rate , chain_down_rate , chain_max_rate } );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            // The buff effect is started at once, like the other buff effects. The
                            // buff itself takes hold when the script raises ApplyBuff, which
                            // notifySignalApplyBuff handles.
                            m_direct_list.Add( buffScript );
                            buffScript.start( false , this.cbActionDirectEnd );
                        //演出がない場合.
                        } else {
                            // When the panel returns no effect, the buff is applied at once so the
                            // battle state still changes.
                            this.applyBuff( scriptor , res , results );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    // The enemy branch keeps the same rule: a missing enemy gets neither an effect
                    // nor applyBuff, and an enemy with no effect gets applyBuff straight away.
                    Enemy           em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        // The log after both branches runs for every target type, so a buff on a
                        // type that is neither side is still logged.
                        var             buffScript  = em.directBuff( isDispMsg , membertext , buff , kind, false, isBSkill );
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.AddSignalFunc( "ApplyBuff" , this.notifySignalApplyBuff );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            setBuffMsgValue( ref buffScript , buff , kind , turn , value , new int[]{ value_rate , chain_up_rate , chain_down_rate , chain_max_rate } );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            buffScript.start( false , this.cbActionDirectEnd );
                        //演出がない場合.
                        } else {
                            // The enemy side follows the same rule: with no effect the buff is
                            // applied immediately.
                            this.applyBuff( scriptor , res , results);
                        }
                    }
                }

                //ログ(Direction時は別で出す.)
                Dbg.LogBattle( "【ログ】バフ: "+memberType+" buff="+buff+" kind="+kind , true ) ;
            }break;
        // HP cut is shown only on ally panels. An enemy target gets no effect, but its children
        // are still handled.
        case BATTLE5_RESULT_CMD.HP_CUT:{
                BATTLE5_MEMBER_TYPE memberType  = BattleDefs.cnvMemberType( res[ 0 ] );
                int                 idx         = res[ 1 ];
                // Slot 2 is the amount cut and slot 3 the HP afterwards. Both are read through the
                // long indexer, as with damage.
                long                cutValue    = res[ 2L ];
                long                current     = res[ 3L ];

                // The target is registered even for an enemy that gets no effect, so the skill
                // direction's target entries include it either way.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );

                // 味方メンバーへ.
                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        Scriptor        cutScript   = null;
                        // directHpCut gets the cut and the remaining HP. The effect only gets its
                        // end callback here and is not started.
                        cutScript   = ap.directHpCut( cutValue , current );
                        if( cutScript != null ) {
                            cutScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            cutScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            cutScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            cutScript.setValue(DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt(this.m_skilldirection.judgePlayHitFx() ? 1 : 0));
                            m_direct_list.Add( cutScript );
                            cutScript.setEndFunc( this.cbActionDirectEnd );
                        }
                    }
                }

                // HP_CUT reaches the children for allies and enemies alike.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        // デバフ失敗.
        case BATTLE5_RESULT_CMD.DEBUFF_FAILED:{
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[ 0 ] );
                int                 idx            = res[ 1 ];
                // Only slots 0 to 2 are read: the target type, idx and the buff that failed to
                // land.
                BATTLE_BUFF         buff           = (BATTLE_BUFF)( res[ 2 ] );
                var                 membertext     = string.Empty;
                bool                isDispMsg      = false;
                var                 valueIgnoreMsg = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME ) : new ScriptorVariableInt( 0 );
                
                var                 valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                bool                isBSkill       = false;
                
                // The failure path registers the target and decides the message in the same way as
                // a successful BUFF. It does not copy is_play_hit_fx, though.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );
                if( !m_skilldirection.is_passive ) {
                    isDispMsg = ( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd , idx );
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if( isDispMsg ) {
                    membertext = getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType ); 
                }
                
                if( scriptor != null ) {
                    // The parent sees a message decision for a failed debuff just as it would for
                    // a successful one.
                    scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                }

                // 味方メンバーへ.
                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        // A failed debuff uses the buff effect with kind NULL and the failure flag
                        // set. It carries no "ApplyBuff" signal, so there is nothing to apply.
                        var             buffScript  = ap.directBuff( isDispMsg , membertext , buff , BATTLE_BUFF_KIND.NULL , true, isBSkill );
                        if( buffScript != null ) {
                            // ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            // No setBuffMsgValue call is made here, so the failure effect gets no
                            // turn, value or rate data, unlike a successful BUFF.
                            m_direct_list.Add( buffScript );
                            // The failure effect is started at once. With no ApplyBuff signal, its
                            // end is the only thing reported back.
                            buffScript.start( false , this.cbActionDirectEnd );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    Enemy           em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        // The enemy failure mirrors the ally one, with kind NULL, the failure flag
                        // set and no ApplyBuff signal.
                        var             buffScript  = em.directBuff( isDispMsg , membertext , buff , BATTLE_BUFF_KIND.NULL , true, isBSkill );
                        // ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            buffScript.start( false , this.cbActionDirectEnd );
                        }
                    }
                }

                // Unlike BUFF, a failed debuff does hand its children on.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        // デバフ開放.
        case BATTLE5_RESULT_CMD.BUFF_RELEASE:{
                BATTLE5_MEMBER_TYPE             memberType         = BattleDefs.cnvMemberType( res[ 0 ] );
                int                             idx                = res[ 1 ];
                // Slots 2 to 4 hold the buff kinds and slots 5 to 7 the debuff kinds that were
                // released. Each array always has three entries.
                SKILL_ROLE_KIND_BUFF[]          rkBuffs            = new SKILL_ROLE_KIND_BUFF[]{
                    (SKILL_ROLE_KIND_BUFF)(res[ 2 ]),
                    (SKILL_ROLE_KIND_BUFF)(res[ 3 ]),
                    (SKILL_ROLE_KIND_BUFF)(res[ 4 ])
                };
                SKILL_ROLE_KIND_DEBUFF[]        rkDebuffs          = new SKILL_ROLE_KIND_DEBUFF[]{
                    (SKILL_ROLE_KIND_DEBUFF)(res[ 5 ]),
                    (SKILL_ROLE_KIND_DEBUFF)(res[ 6 ]),
                    (SKILL_ROLE_KIND_DEBUFF)(res[ 7 ])
                };
                var                         membertext         = string.Empty;
                bool                        isDispMsg          = false;
                var                         valueIgnoreMsg       = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME) : new ScriptorVariableInt(0);
                
                var                 valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                bool                isBSkill       = false;

                // BUFF_RELEASE, like BUFF, ends without execResultCmdGrandson, so children of a
                // release result are not handled by this method.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );
                if( !m_skilldirection.is_passive ) {
                    isDispMsg = ( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd , idx );
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if( isDispMsg ) {
                    membertext = getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType ); 
                }
                
                if( scriptor != null ) {
                    scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                }

                // 味方メンバーへ.
                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        // The same two arrays go to directBuffRelease and to
                        // setBuffReleaseMsgValue, so both see the same three buff kinds and three
                        // debuff kinds. false marks success.
                        var             buffScript  = ap.directBuffRelease( isDispMsg , membertext , rkBuffs , rkDebuffs, false, isBSkill );
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            // A release carries the ApplyBuff signal as well, so the removal takes
                            // effect when the script raises it, the same path a new buff uses.
                            buffScript.AddSignalFunc( "ApplyBuff" , this.notifySignalApplyBuff );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            setBuffReleaseMsgValue( ref buffScript , rkBuffs , rkDebuffs );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            // When the effect exists it is started here, and the release is left
                            // to the ApplyBuff signal instead of a direct applyBuff call.
                            buffScript.start( false , this.cbActionDirectEnd );
                        //演出がない場合.
                        } else {
                            // With no release effect, applyBuff takes the release straight away.
                            this.applyBuff( scriptor , res , results);
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    // The enemy release mirrors the ally one, including the applyBuff fallback
                    // when no effect is returned.
                    Enemy           em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        var             buffScript  = em.directBuffRelease( isDispMsg , membertext , rkBuffs , rkDebuffs, false, isBSkill);
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.AddSignalFunc( "ApplyBuff" , this.notifySignalApplyBuff );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            setBuffReleaseMsgValue( ref buffScript , rkBuffs , rkDebuffs );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            buffScript.start( false , this.cbActionDirectEnd );
                        //演出がない場合.
                        } else {
                            // A missing enemy, as opposed to a missing effect, gets neither an
                            // effect nor applyBuff.
                            this.applyBuff( scriptor , res , results);
                        }
                    }
                }
            } break;
        // The release failed, so there are no kinds to pass. Both arrays are null and the failure
        // flag is true.
        case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:{
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[ 0 ] );
                // Only the target type and idx are read. A failed release carries no buff or
                // debuff kinds.
                int                 idx            = res[ 1 ];
                var                 membertext     = string.Empty;
                bool                isDispMsg      = false;
                var                 valueIgnoreMsg = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME ) : new ScriptorVariableInt( 0 );
                
                var                 valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                bool                isBSkill       = false;

                // Target registration and the message decision match BUFF_RELEASE. is_play_hit_fx
                // is not copied here either.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );
                if( !m_skilldirection.is_passive ) {
                    isDispMsg = ( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd , idx );
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if( isDispMsg ) {
                    membertext = getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType ); 
                }
                
                if( scriptor != null ) {
                    scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                }

                // 味方メンバーへ.
                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        // With null arrays there is no setBuffReleaseMsgValue call and no
                        // ApplyBuff signal, so the effect changes no buff state.
                        var             buffScript  = ap.directBuffRelease( isDispMsg , membertext , null , null , true, isBSkill );
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            buffScript.start( false , this.cbActionDirectEnd );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    Enemy           em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        // The enemy failure mirrors the ally one: null arrays, failure flag true
                        // and no ApplyBuff wiring.
                        var             buffScript  = em.directBuffRelease( isDispMsg , membertext , null , null, true, isBSkill);
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            buffScript.start( false , this.cbActionDirectEnd );
                        }
                    }
                }

                // Unlike a successful release, the failed release hands its children on.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        // Slot 1 is not read, and no target is registered, so the skill direction never sees
        // revive targets.
        case BATTLE5_RESULT_CMD.SKILL_REVIVE:{
                // SKILL_REVIVE reads no parent flags and writes no message flag, and it does not
                // copy is_play_hit_fx.
                BATTLE5_MEMBER_TYPE memberType  = BattleDefs.cnvMemberType( res[ 0 ] );
                long                healValue   = res[ 2L ];
                long                current     = res[ 3L ];

                // 味方メンバーへ.
                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        Scriptor        healScript  = null;
                        // directRevive receives the amount restored and the HP after reviving.
                        healScript  = ap.directRevive( healValue , current );
                        if( healScript != null ) {
                            healScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            healScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            // The role id and the hit effect decision still come from
                            // m_skilldirection, even though no target was registered for this
                            // command.
                            healScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            healScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( healScript );
                            // The revive effect only gets its end callback here, like HEAL, and is
                            // not started in this method.
                            healScript.setEndFunc( this.cbActionDirectEnd );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    Enemy           em      = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        Scriptor        healScript  = null;
                        // The enemy revive mirrors the ally one, with the same four values stored.
                        healScript  = em.directRevive( healValue , current );
                        if( healScript != null ) {
                            healScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            healScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            healScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            healScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( healScript );
                            healScript.setEndFunc( this.cbActionDirectEnd );
                        }
                    }
                }

                // The children are handled whatever the side, including when no panel or enemy was
                // found.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        // A passive buff is applied with no effect at all, and its children are not handled.
        case BATTLE5_RESULT_CMD.PASSIVE_BUFF:{
                // applyBuff gets the parent scriptor, this result and the full list. Nothing is
                // registered on m_skilldirection and nothing joins m_direct_list.
                this.applyBuff( scriptor , res , results);
            } break;
        case BATTLE5_RESULT_CMD.BUFF_VALUE_UP:
        {
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[ 0 ] );
                // idx is used for registration, the message decision and the target name, as in
                // the other message cases.
                int                 idx            = res[ 1 ];
                // Effect amount of the buff value increase.
                int                 effect_num     = res[ 2 ];	//効果量
                // 0 means an absolute value and 1 means a rate.
                int                 value_type     = res[ 3 ];	//効果量タイプ (0=実数値、1=倍率)
                // The three chain rates follow in slots 4 to 6. They reach the effect only through
                // setBuffValueUpMsgValue, together with effect_num and value_type.
                int                 chain_up_rate  = res[ 4 ];
                int                 chain_down_rate= res[ 5 ];
                int                 chain_max_rate = res[ 6 ];

                bool                isDispMsg      = false;
                var                 membertext     = string.Empty;
                var                 valueIgnoreMsg = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME ) : new ScriptorVariableInt( 0 );
                
                var                 valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                bool                isBSkill       = false;

                // The target is registered and the hit effect flag copied before the message
                // decision, matching BUFF.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );
                // スキルの生演出ではヒットエフェクト再生.
                this.m_skilldirection.is_play_hit_fx = this.m_is_play_hit_fx;

                if( !m_skilldirection.is_passive )
                {
                    isDispMsg = ( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd , idx );
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if( isDispMsg ) {
                    membertext = getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType ); 
                }
                
                if( scriptor != null ) {
                    // The decision is written back whether or not an effect is built for the
                    // target.
                    scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                }

                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        // false marks success. BUFF_VALUE_UP_FAILED calls the same method with
                        // true.
                        var             buffScript  = ap.directBuffValueUp( isDispMsg , membertext , false, isBSkill);
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            // Unlike BUFF, no ApplyBuff signal is wired up for a value increase.
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            // The three chain rates are passed in this fixed order: up, down, max.
                            setBuffValueUpMsgValue( ref buffScript , effect_num , value_type , new int[]{ chain_up_rate , chain_down_rate , chain_max_rate } );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            // The effect is started at once, like the other buff related effects.
                            buffScript.start( false , this.cbActionDirectEnd );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    Enemy           em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        // The enemy branch mirrors the ally one, with the same message values and
                        // start.
                        var             buffScript  = em.directBuffValueUp( isDispMsg , membertext , false, isBSkill);
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            setBuffValueUpMsgValue( ref buffScript , effect_num , value_type , new int[]{ chain_up_rate , chain_down_rate , chain_max_rate } );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            buffScript.start( false , this.cbActionDirectEnd );
                        }
                    }
                }

                // The children are handled for every target type.
                this.execResultCmdGrandson( scriptor , res , results );
            }break;
        case BATTLE5_RESULT_CMD.BUFF_VALUE_UP_FAILED:{
                // Only the target type and idx are read. The failed effect gets no value data, so
                // no setBuffValueUpMsgValue call follows.
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[ 0 ] );
                int                 idx            = res[ 1 ];

                var                 valueIgnoreMsg = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME ) : new ScriptorVariableInt( 0 );
                
                var                 valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                bool                isBSkill       = false;
                
                // Unlike the success case, is_play_hit_fx is not copied before the effect is
                // built.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );

                var membertext = string.Empty;
                bool isDispMsg = false;
                if( !m_skilldirection.is_passive )
                {
                    // The message decision follows the same rule as every other case: passive
                    // forces false, and the ignore flag is checked before judgeDispMsg.
                    isDispMsg = ( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd , idx );
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if( isDispMsg ) {
                    membertext = getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType ); 
                }
                
                if( scriptor != null ) {
                    scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                }

                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        // true marks the failure. It is the same method BUFF_VALUE_UP calls with
                        // false.
                        var             buffScript  = ap.directBuffValueUp( isDispMsg , membertext , true, isBSkill);
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            buffScript.start( false , this.cbActionDirectEnd );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    Enemy           em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        // The enemy failure mirrors the ally one: started at once with the same
                        // four values.
                        var             buffScript  = em.directBuffValueUp( isDispMsg , membertext , true, isBSkill);
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( buffScript != null ) {
                            buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            buffScript.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( buffScript );
                            buffScript.start( false , this.cbActionDirectEnd );
                        }
                    }
                }

                // The children are handled for the failed increase as well.
                this.execResultCmdGrandson( scriptor , res , results );
            }break;
		// The overheat turn effect exists only for enemies. An ally target still has its target
		// registered and its message flag written, but gets no effect.
		case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD:
            {
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[ 0 ] );
                // Only slots 0 and 1 are read. The unconditional inner block below only scopes its
                // locals.
                int                 idx            = res[ 1 ];
                {
                    //情報メッセージ、演出はエネミーのみ

                    //スクリプター生成、登録.
                    this.m_skilldirection.addTarget(res.cmd, idx, memberType);
                    // スキルの生演出ではヒットエフェクト再生.
                    this.m_skilldirection.is_play_hit_fx = this.m_is_play_hit_fx;
                    // The message and burst decisions are made for any target type, before the
                    // enemy check.
                    bool isDispMsg = false;
                    var valueIgnoreMsg = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME) : new ScriptorVariableInt(0);
                    var member_text = string.Empty;
                    
                    var valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                    bool isBSkill       = false;
                    
                    if (!m_skilldirection.is_passive)
                    { 
                        // Same rule again: passive skills never show the message, and an ignore
                        // flag of 1 hides it without calling judgeDispMsg.
                        isDispMsg = (valueIgnoreMsg == null || !valueIgnoreMsg.getBool()) && m_skilldirection.judgeDispMsg(res.cmd, idx);
                        isBSkill = valueBSkill != null && valueBSkill.getBool();
                    }

                    // CO要員のメッセージ作成.
                    if (isDispMsg)
                    { 
                        // The name is built for an ally target too, even though no ally effect
                        // uses it.
                        member_text = getSkillTargetName(this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType);
                    }

                    if (scriptor != null)
                    {
                        scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt(isDispMsg ? 1 : 0));
                    }

                    // An ally target gets no effect and no fallback, but execResultCmdGrandson
                    // still runs for it below.
                    if (BattleDefs.isEnemyMember(memberType))
                    {
                        Enemy em = EnemySet.Instance.getEnemyForMemberType(memberType);
                        if (em != null)
                        {
                            // false marks success. The failed variant below passes true.
                            var buffScript = em.directOverHeatTurnAdd(isDispMsg, member_text, false, isBSkill);
                            //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                            if (buffScript != null)
                            {
                                // The effect gets the usual four values and is started at once.
                                buffScript.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                                buffScript.setValue(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, 0), new ScriptorVariableResultCmd(res, results));
                                buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                                buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                                buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                                m_direct_list.Add(buffScript);
                                buffScript.start(false, this.cbActionDirectEnd);
                            }
                        }
                    }

                    // The children are handled for every target type in this case.
                    this.execResultCmdGrandson(scriptor, res, results);
                }
            }
            break;
        // Unlike the success case, is_play_hit_fx is not set here.
        case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD_FAILED:
            {
                // Same layout and flow as the success case, except that the failure flag is passed
                // as true.
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[ 0 ] );
                int                 idx            = res[ 1 ];
                //情報メッセージ、演出はエネミーのみ

                //スクリプター生成、登録.
                this.m_skilldirection.addTarget(res.cmd, idx, memberType);
                bool isDispMsg = false;
                var valueIgnoreMsg = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME) : new ScriptorVariableInt(0);
                var member_text = string.Empty;

                var valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                bool isBSkill       = false;

                if (!m_skilldirection.is_passive)
                {
                    // The decision is the same as in the success case, so a failed overheat
                    // message is also hidden for passive skills.
                    isDispMsg = (valueIgnoreMsg == null || !valueIgnoreMsg.getBool()) && m_skilldirection.judgeDispMsg(res.cmd, idx);
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if (isDispMsg)
                {
                    member_text = getSkillTargetName(this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType);
                }

                if (scriptor != null)
                {
                    scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt(isDispMsg ? 1 : 0));
                }

                if (BattleDefs.isEnemyMember(memberType))
                {
                    Enemy em = EnemySet.Instance.getEnemyForMemberType(memberType);
                    if (em != null)
                    {
                        // true marks the failure when calling the same enemy method as the success
                        // case.
                        var buffScript = em.directOverHeatTurnAdd(isDispMsg, member_text, true, isBSkill);
                        //ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if (buffScript != null)
                        {
                            buffScript.AddSignalFunc("TopDownMsg" , this.notifySignalDispTopdownMessage);
                            buffScript.setValue(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, 0), new ScriptorVariableResultCmd(res, results));
                            buffScript.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            buffScript.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            buffScript.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add(buffScript);
                            buffScript.start(false, this.cbActionDirectEnd);
                        }
                    }
                }

                // As in the success case, the children are handled for allies and enemies alike.
                this.execResultCmdGrandson(scriptor, res, results);
            
            }
            break;
        // トランスゲージ加算.
        case BATTLE5_RESULT_CMD.TRANCE_GAUGE_ADD: {
                // TRANCE_GAUGE_ADD registers no target and reads or writes no parent flag.
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[ 0 ] );
                // Slot 1 is not read. Only enemies react, and the effect runs directly without a
                // queued scriptor.
                int                 trance         = res[ 2 ];
                // No side check is made. Whatever getEnemyForMemberType returns for slot 0 is
                // used, and a null result just skips the reaction.
                Enemy   em      = EnemySet.Instance.getEnemyForMemberType( memberType );
                if( em != null ) {
                    // The trance amount is shown with 0 as the second argument.
                    em.reactionTrance( trance , 0 );
                }

                // Nothing is added to m_direct_list here, so cbActionDirectEnd is never called for
                // this command.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        case BATTLE5_RESULT_CMD.APPEND_CARD_TURN_ADD:{
                BATTLE5_MEMBER_TYPE     memberType          = BattleDefs.cnvMemberType( res[ 0 ] );
                // idx feeds registration, the message decision and the target name, as in the
                // other message cases.
                int                     idx                 = res[ 1 ];
                // Slots 2 to 4 give the append card type, attribute and added turns. These feed
                // the message values only.
                BATTLE_APPEND_CARD_TYPE type                = (BATTLE_APPEND_CARD_TYPE)( res[ 2 ] );
                ATTR                    attr                = (ATTR)( res[ 3 ] );
                // plus is the number of turns added. Together with the card type and attribute, it
                // goes only to setAppendCardMsgValue.
                int                     plus                = res[ 4 ];
                bool                    isDispMsg           = false;
                var                     membertext          = string.Empty;
                var                     valueIgnoreMsg      = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME ) : new ScriptorVariableInt( 0 );
                
                var                     valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                bool                    isBSkill       = false;
                
                // The target is registered and the hit effect flag copied before the message
                // decision.
                this.m_skilldirection.addTarget( res.cmd , idx , memberType );
                // スキルの生演出ではヒットエフェクト再生.
                this.m_skilldirection.is_play_hit_fx = this.m_is_play_hit_fx;

                if( !m_skilldirection.is_passive ) {
                    isDispMsg =( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd , idx ) ;
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if( isDispMsg ) {
                    membertext =getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[idx].role_target, this.m_skilldirection.member_type, memberType ); 
                }
                
                if( scriptor != null ) {
                    scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                }

                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        Scriptor    holdScriptor    = null;
                        // The effect call itself takes only the message data and burst flag. The
                        // card type, attribute and turns reach the script only through
                        // setAppendCardMsgValue.
                        holdScriptor                = ap.directAppendCardTurnAdd( isDispMsg, membertext, isBSkill);
                        // ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( holdScriptor != null ) {
                            holdScriptor.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            holdScriptor.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            holdScriptor.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            holdScriptor.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            setAppendCardMsgValue( ref holdScriptor , type , attr , plus );
                            holdScriptor.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( holdScriptor );
                            // Unlike HOLD_SET's store effect, this effect is started here and not
                            // just given its end callback.
                            holdScriptor.start( false , this.cbActionDirectEnd );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    Enemy           em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        Scriptor        holdScriptor= null;
                        // The enemy branch mirrors the ally one, including the append card message
                        // values and the start.
                        holdScriptor                = em.directAppendCardTurnAdd( isDispMsg, membertext, isBSkill);
                        // ArthurPanelBaseが存在しない場合などはnullが返ってくる.
                        if( holdScriptor != null ) {
                            holdScriptor.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                            holdScriptor.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                            holdScriptor.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                            holdScriptor.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                            setAppendCardMsgValue( ref holdScriptor , type , attr , plus );
                            holdScriptor.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                            m_direct_list.Add( holdScriptor );
                            holdScriptor.start( false , this.cbActionDirectEnd );
                        }
                    }
                }

                // The children are handled for every target type.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        // トランスゲージ加算値.
        case BATTLE5_RESULT_CMD.BURST_GAUGE_VALUE: {
                // Named BURST_GAUGE_VALUE, this case shows the burst gauge effect.
                BATTLE5_MEMBER_TYPE     member_type         = BattleDefs.cnvMemberType( res[ 0 ] );
                // i works like idx in the other cases: it keys the target entry, the message
                // decision and the role for the target name.
                int                     i                   = res[ 1 ];
                int                     increase            = res[ 2 ];
                // Slot 3 is the action index. It is stored on the effect under
                // DIRECT_GAUGE_ADD_TYPE_VALUE_NAME as its int value.
                BATTLE_BURST_GAUGE_ACTION_INDEX    actionType          = (BATTLE_BURST_GAUGE_ACTION_INDEX)( res[ 3 ] );
                bool                    isDispMsg           = false;
                var                     target_text         = string.Empty;
                var                     valueIgnoreMsg      = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME ) : new ScriptorVariableInt( 0 );
                
                var                     valueBSkill    = scriptor != null ? scriptor.getValue<ScriptorVariableInt>(DIRECT_IS_BURST_SKILL_VALUE_NAME) : new ScriptorVariableInt(0);
                bool                    isBSkill       = false;

                // The target is registered and the hit effect flag copied before any effect is
                // built.
                this.m_skilldirection.addTarget( res.cmd , i , member_type );
                // スキルの生演出ではヒットエフェクト再生.
                this.m_skilldirection.is_play_hit_fx = this.m_is_play_hit_fx;

                if( !m_skilldirection.is_passive ) {
                    // Same message rule as the other cases, keyed by this command and i.
                    isDispMsg =( valueIgnoreMsg == null || !valueIgnoreMsg.getBool() ) && m_skilldirection.judgeDispMsg( res.cmd , i ) ;
                    isBSkill = valueBSkill != null && valueBSkill.getBool();
                }

                // CO要員のメッセージ作成.
                if( isDispMsg ) {
                    target_text =getSkillTargetName( this.m_skilldirection.tgt, this.m_skilldirection.role_csvdata.roles[i].role_target, this.m_skilldirection.member_type, member_type ); 
                }
                
                if( scriptor != null ) {
                    scriptor.setValue( DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( isDispMsg ? 1 : 0 ) );
                }

                if( BattleDefs.isUserMember( member_type ) ) {
                    var ap      = ArthurPanelSet.Instance.getArthurPanel( member_type );
                    if( ap != null ) {
                        // Unlike other cases, the returned scriptor is used without a null check,
                        // so directBurst must always return one.
                        var scriptor_t = ap.directBurst( isDispMsg , target_text, isBSkill);
                        scriptor_t.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                        // Of all the cases, only this one writes the gauge add type. The effect
                        // script receives the raw action index from slot 3.
                        scriptor_t.setValue( DIRECT_GAUGE_ADD_TYPE_VALUE_NAME , new ScriptorVariableInt( (int)actionType ) );
                        scriptor_t.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                        scriptor_t.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                        scriptor_t.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                        scriptor_t.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                        m_direct_list.Add( scriptor_t );
                        // The burst effect is started at once.
                        scriptor_t.start( false , this.cbActionDirectEnd );
                    }
                } else if( BattleDefs.isEnemyMember( member_type ) ) {
                    // An enemy target is cast to EnemyArthur. The cast throws if the enemy is of
                    // another subtype.
                    var ap      = (EnemyArthur)EnemySet.Instance.getEnemyForMemberType( member_type );
                    // The null check after the cast only covers a missing enemy, since casting
                    // null to EnemyArthur succeeds.
                    if( ap != null ) {
                        // As on the ally side, the returned effect is used without a null check.
                        var scriptor_t = ap.directBurst( isDispMsg , target_text, isBSkill);
                        scriptor_t.AddSignalFunc( "TopDownMsg" , this.notifySignalDispTopdownMessage );
                        scriptor_t.setValue( DIRECT_GAUGE_ADD_TYPE_VALUE_NAME , new ScriptorVariableInt( (int)actionType ) );
                        scriptor_t.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                        scriptor_t.setValue( DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)this.m_skilldirection.member_type ) );
                        scriptor_t.setValue( DIRECT_ROLE_ID_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.isValid() ? this.m_skilldirection.role_csvdata.id : -1 ) );
                        scriptor_t.setValue( DIRECT_IS_PLAY_HIT_FX_VALUE_NAME, new ScriptorVariableInt( this.m_skilldirection.judgePlayHitFx() ? 1 : 0 ) );
                        m_direct_list.Add( scriptor_t );
                        scriptor_t.start( false , this.cbActionDirectEnd );
                    }
                }

                // The children are handled for both sides.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        // カードバフ時.
        case BATTLE5_RESULT_CMD.CARD_BUFF:
            {                 
                // No effect is played for a card buff. Only the target is registered and the hit
                // effect flag is copied.
                BATTLE5_MEMBER_TYPE memberType = BattleDefs.cnvMemberType(res[0]);
                // idx only keys the target entry here. No role data or parent flag is read, and
                // the parent's message flag is left unchanged.
                int idx = res[1];     

                this.m_skilldirection.addTarget(res.cmd, idx, memberType);

                // スキルの生演出ではヒットエフェクト再生.
                this.m_skilldirection.is_play_hit_fx = this.m_is_play_hit_fx;

                // The children are handled even though no effect is played for the card buff.
                this.execResultCmdGrandson(scriptor, res, results);

            }break;            
        // パーツ破壊.
        case BATTLE5_RESULT_CMD.PARTS_BREAK:
        // Parts break and enemy break share this path. For each break, at most one drop, the one
        // with the highest reward_typeid among the material and card types, is chosen to be shown
        // by the break effect.
        case BATTLE5_RESULT_CMD.ENEMY_BREAK: {
                BATTLE5_MEMBER_TYPE memberType  = BattleDefs.cnvMemberType( res[ 0 ] );
                // The enemy object is needed only for the effect. The drop data comes separately
                // from BattleParamMgr, so drops are still marked as decided even when no enemy
                // object is found.
                Enemy               em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                // The member data lookup uses the same converted member type as the enemy lookup.
                MemberData          memberData  = TSingleton<BattleParamMgr>.Instance.getMemberData( memberType );
                // When there is no member data, the drop list is empty, so no reward is shown and
                // directBreak gets zeros.
                var                 dropDataList= memberData != null ? memberData.enemy.drop_data_list : new List<DropData>();

                // directReward stays null when no undecided drop of type CARD_STACK or CARD
                // remains.
                proto.RewardInfo    directReward= null;

                // 演出指定のドロップに関して設定.
                if( scriptor != null ) {
                    // The parent scriptor is given the highest reward_typeid among the eligible
                    // drops, including those already shown, or 0 if there are none. For example,
                    // eligible ids 3 and 7 give 7.
                    int directTypeId    = 0;
                    for( int i = 0 ; i < dropDataList.Count ; ++i ) {
                        var reward  = dropDataList[ i ].reward_info;
                        if( reward.type != (int)REWARD_TYPE.CARD_STACK && reward.type != (int)REWARD_TYPE.CARD ) {
                            continue;
                        }
                        if( reward.reward_typeid > directTypeId ) {
                            directTypeId    = reward.reward_typeid;
                        }
                    }
                    scriptor.setValue( DIRECT_DROP_VALUE_NAME , new ScriptorVariableInt( directTypeId ) );
                }

                // 演出指定のドロップを決める.
                for( int i = 0 ; i < dropDataList.Count ; ++i ) {
                    // The selection loop looks only at undecided drops, while the parent value
                    // above counted all eligible drops.
                    var dropData    = dropDataList[ i ];
                    // A drop already marked as shown is skipped, so each reward is shown by at
                    // most one break.
                    if( dropData.is_direct ) { // すでに演出決定済み.
                        continue;
                    }
                    var reward  = dropData.reward_info;
                    // Drops of any type other than CARD_STACK and CARD are never chosen.
                    if( reward.type != (int)REWARD_TYPE.CARD_STACK && reward.type != (int)REWARD_TYPE.CARD ) {
                        continue;
                    }
                    // The highest reward_typeid wins, and on a tie the earlier drop is kept. For
                    // example, ids 5, 9, 9 pick the first 9.
                    if( directReward == null ) {
                        // The first eligible drop starts the comparison. Later ones replace it
                        // only with a strictly higher reward_typeid.
                        directReward    = reward;
                    } else if( reward.reward_typeid > directReward.reward_typeid ) {
                        directReward    = reward;
                    }
                }
                
                // 演出指定のドロップ以外は演出決定済み.
                for( int i = 0 ; i < dropDataList.Count ; ++i ) {
                    // For example, take undecided drops of a card with id 5, a card with id 9 and
                    // a drop of another type. The id 9 reward is chosen, and this loop marks the
                    // id 5 card and the other drop as decided while the id 9 entry stays
                    // undecided.
                    var dropData    = dropDataList[ i ];
                    // Every other eligible or ineligible drop is marked as shown. Only the chosen
                    // reward stays unmarked, so a later break does not show them.
                    if( dropData.reward_info == directReward ) { // 演出指定限定.
                        // The test compares each entry's reward_info with the chosen reward. When
                        // directReward is null, every entry with a non-null reward_info is marked.
                        continue;
                    }
                    if( dropData.is_direct ) { // すでに演出決定済み.
                        continue;
                    }
                    // 決定済みにする.
                    dropData.is_direct  = true;
                }

                // directDeath runs for every found enemy right after the break effect is queued,
                // whether or not directBreak returned an effect. It is called directly and not
                // queued.
                if( em != null ) {
                    Scriptor    breakScriptor   = null;

                    // 演出指定のドロップあり.
                    if( directReward != null ) {
                        // The chosen reward's typeid, type and num are passed in that order.
                        breakScriptor   = em.directBreak( directReward.reward_typeid , directReward.type , directReward.num );
                    // 演出指定のドロップなし.
                    } else {
                        // Zeros mean the break effect shows no drop.
                        breakScriptor   = em.directBreak( 0 , 0 , 0 );
                    }

                    // 破壊演出.
                    if( breakScriptor != null ) {
                        // Without a parent, valueIsEasy is null, and the nested ternary below then
                        // stores 0.
                        var valueIsEasy = scriptor != null ? scriptor.getValue<ScriptorVariableInt>( DIRECT_IS_DIRECTION_EASY_VALUE_NAME ) : null;
                        // The easy direction flag is copied from the parent scriptor and defaults
                        // to 0 when it is absent.
                        breakScriptor.setValue( DIRECT_IS_DIRECTION_EASY_VALUE_NAME , new ScriptorVariableInt( valueIsEasy != null ? valueIsEasy.getBool() ? 1 : 0 : 0 ) ); // 省略生演出か.
                        breakScriptor.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res , results ) );
                        m_direct_list.Add( breakScriptor );
                        // The break effect only gets its end callback here and is not started,
                        // like the damage effect.
                        breakScriptor.setEndFunc( this.cbActionDirectEnd );
                    }

                    // エネミー本体の死亡演出.
                    em.directDeath();
                }
                
                // The children are handled even when the enemy or its effect is missing.
                this.execResultCmdGrandson( scriptor , res , results );

            } break;        
        // ゲームオーバー.
        case BATTLE5_RESULT_CMD.GAME_OVER: {
                // GAME_OVER leaves the method with return instead of break. Nothing follows the
                // switch, so the result is the same.
                BATTLE5_MEMBER_TYPE memberType  = BattleDefs.cnvMemberType( res[ 0 ] );
                // 味方なら.    
                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        // Only an ally panel is told about the game over. An enemy member type
                        // skips straight to closing the reserved icon.
                        ap.notifyGameOver();
                    }
                }

                // MP要求カード開放.
                SphrSelectWindow.Instance.CloseReservedIcon( memberType );
                
                // CloseReservedIcon has already run for any member type, ally or enemy, before the
                // children are handled.
                this.execResultCmdGrandson( scriptor , res , results );
            } return;
        // エネミー状態変化.
        case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE: {
                BATTLE5_MEMBER_TYPE     memberType  = BattleDefs.cnvMemberType( res[ 0 ] );
                // Slot 1 is the new gauge state. Slots 2 and 3 are the gauge value after the
                // change and the maximum.
                ENEMY_TRANCE_GAUGE_STATE state      = (ENEMY_TRANCE_GAUGE_STATE)res[ 1 ];
                int                     after       = res[ 2 ];
                int                     max         = res[ 3 ];
                // No side check is made. A null result from getEnemyForMemberType skips the
                // effect, and the children are still handled.
                var                     em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                if( em != null ) {
                    Scriptor    stateScriptor   = null;
                    // The state change is shown with 0 for the second argument, along with the
                    // gauge value after the change and the maximum.
                    stateScriptor               = em.directTranceStateChange( state , 0 , after , max );
                    if( stateScriptor != null ) {
                        // Only the result command is stored here, without the result list.
                        stateScriptor.setValue( string.Format( DIRECT_RESULTCMD_VALUE_NAME_FMT , 0 ) , new ScriptorVariableResultCmd( res ) );
                        m_direct_list.Add( stateScriptor );
                        // The state change effect is started at once.
                        stateScriptor.start( false , this.cbActionDirectEnd );
                    }
                }
                
                // The children are handled whether or not an effect was built.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;          
        
        // プレイヤーキャラ状態変化直接セット
        case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE:
			{
                BATTLE5_MEMBER_TYPE memberType      = BattleDefs.cnvMemberType( res[ 0 ] );
				// Slot 1 is the new burst gauge state. No gauge value is read in this variant.
				USER_BURST_GAUGE_STATE state		= (USER_BURST_GAUGE_STATE)res[ 1 ];
                
                
                // 味方なら.    
                if( BattleDefs.isUserMember( memberType ) ) {
                    // Only the player's own member refreshes the buddy slot set.
                    if( BattleDefs.isPlayerMemberType( memberType ) ) {
                        // BuddySlotSet.set runs before the panel update, and it runs even when
                        // ArthurPanelSet.Instance is null.
                        BuddySlotSet.Instance.set();
                    }
                    // 解放
                    if( ArthurPanelSet.Instance != null ) {
                        // The panel set instance is checked here before use, unlike in most other
                        // cases.
                        var ap = ArthurPanelSet.Instance.getArthurPanel( memberType );
                        if( null != ap ) {
                            // SetBuddy runs before the state change, so the new state applies to
                            // the refreshed buddy.
                            ap.SetBuddy();
                            // The state change is applied directly. Nothing is queued on
                            // m_direct_list, so cbActionDirectEnd is not called.
                            ap.changeBurstGaugeState( state );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    // 解放
                    if( EnemySet.Instance != null ) {
                        // The enemy side also casts to EnemyArthur, so the enemy must be of that
                        // type or the cast throws.
                        var ap = (EnemyArthur)EnemySet.Instance.getEnemyForMemberType( memberType );
                        if( null != ap ) {
                            // SetBuddy comes before the state change on the enemy side too.
                            ap.SetBuddy();
                            ap.changeBurstGaugeState( state );
                        }
                    }
                }
                
			}
			// This sits outside the case block, so children are handled for both ally and enemy
			// targets.
			this.execResultCmdGrandson( scriptor , res , results );
			// break ends the switch after the children are handled.
			break;
        
        // プレイヤーキャラの状態を初期化したい時
        case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE:
			{
                // This variant reads slot 2 as well and sets the gauge value after the state.
                // Otherwise it follows the state change case.
                BATTLE5_MEMBER_TYPE memberType      = BattleDefs.cnvMemberType( res[ 0 ] );
				USER_BURST_GAUGE_STATE state		= (USER_BURST_GAUGE_STATE)res[ 1 ];
				// Slot 2 is the gauge value to restore. It is set after the state change, with
				// false as the second argument.
				int val		= res[ 2 ];
                // 味方なら.    
                if( BattleDefs.isUserMember( memberType ) ) {
                    if( BattleDefs.isPlayerMemberType( memberType ) ) {
                        // As in the state change case, only the player's own member refreshes the
                        // buddy slot set.
                        BuddySlotSet.Instance.set();
                    }
                    // 解放
                    if( ArthurPanelSet.Instance != null ) {
                        var ap = ArthurPanelSet.Instance.getArthurPanel( memberType );
                        if( null != ap ) {
                            ap.SetBuddy();
                            ap.changeBurstGaugeState( state );
                            // setBurstGauge runs after changeBurstGaugeState, so the value is set
                            // once the new state is in place.
                            ap.setBurstGauge( val, false );
                        }
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    // 解放
                    var ap = (EnemyArthur)EnemySet.Instance.getEnemyForMemberType( memberType );
                    // The enemy result from getEnemyForMemberType is checked for null after the
                    // cast.
                    if( null != ap ) {
                        ap.SetBuddy();
                        ap.changeBurstGaugeState( state );
                        ap.setBurstGauge( val, false );
                    }
                }
                
			}
			// The children are handled for both sides, outside the case block.
			this.execResultCmdGrandson( scriptor , res , results );
			break;
        // 手札破棄.
        case BATTLE5_RESULT_CMD.HAND_DISCARD: {
                BATTLE5_MEMBER_TYPE memberType = BattleDefs.cnvMemberType( res[ 0 ] );
                // member is the data for the command's target. removeHand below changes its hand
                // data whether or not that target is the local player.
                var                 member     = TSingleton<BattleParamMgr>.Instance.getMemberData( memberType );
                // getSelfMemberData gives the local player's member, and comparing it with the
                // target decides whether the on-screen hand is touched.
                var                 memberSelf = TSingleton<BattleParamMgr>.Instance.getSelfMemberData();
                var                 isValid    = false;
                    
                // Without member data for the target or for the local player, nothing is
                // discarded, and children are not handled.
                if( member == null || memberSelf == null ) {
                    break;
                }

                // Hand slots on screen belong to the local player only, so the UI is updated only
                // when the target is that player.
                isValid = member.member_type == memberSelf.member_type;
                // Slots 1 to BATTLE5_CARD_HAND_MAX hold the card types to discard, and 0 marks an
                // empty slot.
                for( var i = 0 ; i < Const.BATTLE5_CARD_HAND_MAX ; ++i ) {
                    // For example, if slots 1 and 3 hold card types and every other slot holds 0,
                    // exactly those two cards are removed. The loop always reads
                    // BATTLE5_CARD_HAND_MAX slots, starting at 1.
                    BATTLE5_CARD_TYPE type      = (BATTLE5_CARD_TYPE)res[ 1 + i ];
                    // An empty slot is skipped without stopping the loop, so filled slots after a
                    // gap are still handled.
                    if( (int)type == 0 ) {
                        continue;
                    }
                
                    // 破棄
                    member.arthur.hands_data.removeHand( type );
                    // The hand is looked up with SPHR_SLOT.NONE for each discarded type, and the
                    // lookup may give null.
                    var hand    = ui.battle.HandSlotSet.Instance.getHand( type , BATTLE5_SPHR_SLOT.NONE );
                    if( isValid && hand != null ) {
                        // On screen, the slot is updated, played and then cleared, in that order.
                        hand.updateSelect();
                        hand.cardplay();
                        hand.clear();
                    }
                }

                // 選択状態解除.
                if( isValid ) {
                    // For the local player, the on-screen selection is cancelled. For anyone else,
                    // only the hand data's selection is cleared.
                    HandSlotSet.Instance.selectCancelAll( false );
                } else  {
                    member.arthur.hands_data.clearSelectAll();
                }
            
                // The children are handled only when both member data lookups succeeded.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        // A buff being restored is applied straight away, with no effect, and its children are not
        // handled.
        case BATTLE5_RESULT_CMD.RESUME_BUFF:{
                // Like PASSIVE_BUFF, this goes straight to applyBuff. Nothing is registered or
                // queued.
                this.applyBuff( scriptor , res , results );
            } break;
        case BATTLE5_RESULT_CMD.RESUME_ENEMY: {
                BATTLE5_MEMBER_TYPE memberType  = BattleDefs.cnvMemberType( res[ 0 ] );
                // No side check is made. A null result skips the HP and visibility update, but the
                // item display is still refreshed.
                Enemy               em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                if( em != null ) {
                    // An enemy being restored gets its HP refreshed and its visibility synced to
                    // is_active. The item display is then refreshed.
                    em.updateHP();
                    // SetActive uses is_active, so an enemy restored as inactive is hidden.
                    em.gameObject.SetActive( em.is_active );
                }
                // GetItemSet.update runs whether or not the enemy was found, and only its instance
                // is checked.
                if( GetItemSet.Instance != null ) {
                    GetItemSet.Instance.update( false );
                }
                
                this.execResultCmdGrandson( scriptor , res , results );
            } break;
        // ゲームオーバー.
        case BATTLE5_RESULT_CMD.RESUME_GAME_OVER: {
                // Same as GAME_OVER, including leaving through return.
                BATTLE5_MEMBER_TYPE memberType  = BattleDefs.cnvMemberType( res[ 0 ] );
                // 味方なら.    
                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        ap.notifyGameOver();
                    }
                }
                
                // MP要求カード開放.
                SphrSelectWindow.Instance.CloseReservedIcon( memberType );
                
                this.execResultCmdGrandson( scriptor , res , results );
            } return;
        // 保留情報リストア.
        case BATTLE5_RESULT_CMD.RESUME_HOLD: {
                BATTLE5_MEMBER_TYPE memberType     = BattleDefs.cnvMemberType( res[ 0 ] );
                // In the restore layout, slot 1 is the card type and slot 2 the sphere slot, not
                // an index as in HOLD_SET.
                BATTLE5_CARD_TYPE   type           = (BATTLE5_CARD_TYPE)res[ 1 ];
                // The sphere slot goes to setHold with the card type and the act value.
                BATTLE5_SPHR_SLOT   slot           = (BATTLE5_SPHR_SLOT)res[ 2 ];
                // In the restore data the act value sits in slot 6, while slots 3 to 5 are not
                // read here.
                int                 act            = res[ 6 ];

                // Only append cards are restored. Any other type leaves the switch without
                // handling children.
                if( !BattleDefs.isAppendCard( type ) ) {
                    // This break comes before execResultCmdGrandson, so a non-append card restores
                    // nothing and hands on no children.
                    break;
                }

                // Nothing is queued for a restore. The hold is set directly on the panel or enemy,
                // with no effect and no end callback.
                if( BattleDefs.isUserMember( memberType ) ) {
                    ArthurPanelBase ap          = ArthurPanelSet.Instance.getArthurPanel( memberType );
                    if( ap != null ) {
                        // The last argument true marks this as a restore, whereas HOLD_SET passes
                        // false.
                        ap.setHold( type, slot, act, true, true );
                    }
                } else if( BattleDefs.isEnemyMember( memberType ) ) {
                    // The enemy restore mirrors the ally one, with the same restore flags.
                    Enemy           em          = EnemySet.Instance.getEnemyForMemberType( memberType );
                    if( em != null ) {
                        em.setHold( type, slot, act, true, true );
                    }
                }
                
                // For an append card, the children are handled whatever the side, even when no
                // panel or enemy was found.
                this.execResultCmdGrandson( scriptor , res , results );
            } break;

        
		}

	}
}
