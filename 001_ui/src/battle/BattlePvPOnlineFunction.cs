/*
 * Online variant of the PvP battle. The field comes from the online entry data and the user's
 * member type from the server manager, and the operate mode can be read and written through its
 * backing field. Setup skips the battle plugin. Once the field container and objects load, it
 * marks setup as done and reports loading finished to the server manager instead of starting the
 * plugin. Characters are created starting with the opponent from the room info, then for the
 * remaining ENEMY1–ENEMY3 slots that have no model yet. A room comeback restores the battle flags,
 * replays result commands and refreshes the battle UI.
 */
using static battle.BATTLE5_PARTY_GEN;
namespace battle
{
    public class BattlePvPOnlineFunction : BattlePvPFunction
    {
    	/// <summary>
    	/// Placement slot for the next created model. It starts at ENEMY1 and advances once per
    	/// model, apart from which member is being loaded.
    	/// </summary>
    	private BATTLE5_MEMBER_TYPE m_place_member_type = BATTLE5_MEMBER_TYPE.ENEMY1;
    	
    	public BattlePvPOnlineFunction()
    	{
    	}
    
    	public override ARTHUR_OPERATE_MODE arthur_operate_mode
    	{
    		// Unlike the base, the value is read from and stored in m_arthur_operate_mode.
    		get { return m_arthur_operate_mode; }
    		set { m_arthur_operate_mode = value; }
    	}
    
    	/// <summary>
    	/// Unlike the base, this sets no turn limit, seed, first input command or operate mode.
    	/// </summary>
    	protected override void DoInitialize()
    	{
    		m_field_id = TSingleton<PvPMgr>.instance.pvpOnlineEntryData.fieldid;
    
    		// 自分
    		BattleDefs.setSelfMemberType(TSingleton<PvPsvMgr>.instance.SelectMemberType);
    
    		//プレイヤー
    		BattleDefs.setPlayerMemberType(BattleDefs.getSelfMemberType());
    
    		// ユーザーデータ設定
    		TSingleton<BattleParamMgr>.instance.setupUserMemberdata();
    
    		//入力コマンド
    		m_input_cmds = new string[BATTLE5_PARTY_GEN_NUM];
    		for (int i = 0; i < BATTLE5_PARTY_GEN_NUM; i++)
    		{
    			m_input_cmds[i] = string.Empty;
    		}
    
    		m_enemy_dead_bits = new int[BATTLE5_PARTY_GEN_NUM];
    		for (int i = 0; i < BATTLE5_PARTY_GEN_NUM; i++)
    		{
    			m_enemy_dead_bits[i] = 0;
    		}
    
    		calcProgressCount();
    	}
    
    	protected override void cbBattleSetup()
    	{
    		// The field callback ignores its flag. The object-creation flag is true on success,
    		// and only then is setup marked done and the start attempted.
    		TSingleton<PvPFieldContainer>.instance.initialize( (bool error) =>
    		{
    			createObjec( (bool create_error) =>
    			{
    				if (create_error)
    				{
    					m_is_battle_setup_end = true;
    					_battleStart();
    				}
    				else
    				{
    					
    				}
    			});
    		});
    	}
    
    	protected override void cbRoomComeback()
    	{
    		TSingleton<ScreenEffectMgr>.instance.clearFadeOther( new Global.LAYER[] { Global.LAYER.FADE } );
    	
    		// Marks the battle active and set up, then lets direction prepare before result
    		// commands are replayed. Hand, panels and enemies are refreshed only after that.
    		m_is_battle = true;
    		m_is_battle_setup_end = true;
    
    		TSingleton<BattleDirectionMgr>.instance.notifyPreExecComeback();
    		TSingleton<BattleResultCmdMgr>.instance.execComeback();
    
    		TMonoBehaviourSingleton<ui.battle.HandSlotSet>.instance.notifyRoomComeback();
    		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.notifyRoomComeback();
    		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.changePlayerDead();
    		TMonoBehaviourSingleton<ui.battle.EnemySet>.instance.notifyRoomComeback();
    
    		base.cbRoomComeback();
    	}
    
    	protected override void _battleStart()
    	{
    		if (!m_is_preload_end)
    		{
    			return;
    		}
    		if (!m_is_battle_setup_end)
    		{
    			return;
    		}
    		
    		// Instead of starting the plugin, this flags the battle as active and reports loading
    		// finished to the server manager.
    		m_is_battle = true;
    
    		TSingleton<PvPsvMgr>.instance.SendLoadingFinish();
    	}
    
    	/// <summary>
    	/// Same on-demand creation as the base, but without BattleActionMgr or
    	/// FieldGimmickContainer.
    	/// </summary>
    	protected override bool createMgrInstance()
    	{
    		if (TSingleton<BattleParamMgr>.instanceNoCreate == null)
    		{
    			TSingleton<BattleParamMgr>.createInstance().initialize(BattleMode);
    		}
    
    		if (TSingleton<BattleResultCmdMgr>.instanceNoCreate == null)
    		{
    			TSingleton<BattleResultCmdMgr>.createInstance().initialize(BattleMode, Is2D);
    		}
    
    		if (!Is2D)
    		{
    			if (TSingleton<BattleDamageMgr>.instanceNoCreate == null)
    			{
    				TSingleton<BattleDamageMgr>.createInstance().initialize();
    			}
    		}
    
    		if (TSingleton<BattleDirectionMgr>.instanceNoCreate == null)
    		{
    			TSingleton<BattleDirectionMgr>.createInstance().initialize(BattleMode, Is2D);
    		}
    
    		if (TSingleton<PvPModelMgr>.instanceNoCreate == null) {
    			TSingleton<PvPModelMgr>.createInstance().initialize();
    		}
    
    		if (TSingleton<CameraMgr>.instanceNoCreate == null) {
    			TSingleton<CameraMgr>.createInstance().initialize();
    			TSingleton<CameraMgr>.instance.addCameraControl( "PvPCamera", new PvPCameraControl() );
    			TSingleton<CameraMgr>.instance.setCameraControl(  "PvPCamera" );
    		}
    
    		if (TSingleton<PvPFieldContainer>.instanceNoCreate == null) {
    			TSingleton<PvPFieldContainer>.createInstance().initialize(null);
    		}
    
    		if (TSingleton<PvPRankContainer>.instanceNoCreate == null) {
    			TSingleton<PvPRankContainer>.createInstance().initialize(null);
    		}
    
    		return	true;
    	}
    
    	protected override void loadCharacter(System.Action<bool> end_callback)
    	{
    		// Loading begins with the opponent's member type from the room info rather than
    		// ENEMY1.
    		loadCharacter(TSingleton<PvPsvMgr>.instance.getEnemyRoomMemberInfo().member_type, end_callback);
    	}
    
    	protected override void loadCharacter(BATTLE5_MEMBER_TYPE member_type, System.Action<bool> end_callback)
    	{
    		if (member_type > BATTLE5_MEMBER_TYPE.ENEMY3)
    		{
    			return;
    		}
    		MemberData md = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
    		ARTHUR_TYPE arthur_id = md.arthur.user_data.arthur_type;
    		int costume_id = md.arthur.user_data.costume_id;
    		int[] avatar = new int[7];
    		avatar[0] = md.arthur.user_data.avatar_parts0_id;
    		avatar[1] = md.arthur.user_data.avatar_parts1_id;
    		avatar[2] = md.arthur.user_data.avatar_parts2_id;
    		avatar[3] = md.arthur.user_data.avatar_parts3_id;
    		avatar[4] = md.arthur.user_data.avatar_parts4_id;
    		avatar[5] = md.arthur.user_data.avatar_parts5_id;
    		avatar[6] = md.arthur.user_data.avatar_parts6_id;
    
    		// member_type chooses whose data is modelled, and m_place_member_type chooses where
    		// the model stands.
    		TSingleton<PvPModelMgr>.instance.createPlayer(member_type, m_place_member_type, arthur_id, costume_id, avatar, (bool error) =>
    		{
    			if (!error)
    			{
    				end_callback(false);
    			}
    			else
    			{
    				bool	break_flag = true;
    				// After each model, this finds the first of ENEMY1 to ENEMY3 that is not the
    				// opponent and for which getPlayerModel returns null. For example, with
    				// opponent ENEMY2, ENEMY1 is picked if it has no model, then ENEMY3; when none
    				// is left, success is reported.
    				for (BATTLE5_MEMBER_TYPE i = BATTLE5_MEMBER_TYPE.ENEMY1; i <= BATTLE5_MEMBER_TYPE.ENEMY3; i++)
    				{
    					if (i == TSingleton<PvPsvMgr>.instance.getEnemyRoomMemberInfo().member_type)
    					{
    						continue;
    					}
    					if (TSingleton<PvPModelMgr>.instance.getPlayerModel(i) == null) {
    						break_flag = false;
    						member_type = i;
    						break;
    					}
    				}
    
    				if (!break_flag) {
    					// Placement advances so that the next model takes the next slot.
    					m_place_member_type++;
    					loadCharacter(member_type, end_callback);
    				}else{
    					end_callback(true);
    				}
    			}
    		});
    	}
    }
}
