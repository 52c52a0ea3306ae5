/*
 * Runs a team race battle on top of BattleTeamFunction. Setup creates the gimmick skill container,
 * loads gimmick icons through the team race manager, creates battle objects and then attempts the
 * start. Starting marks the battle active, opens the synchro wait and reports setup finished to
 * the battle server manager. Room member info comes from the race room for the current room id,
 * and release frees the gimmick skill container before the base.
 */
namespace battle
{
    /// <summary>
    /// チーム対抗戦の戦闘処理
    /// </summary>
    public class BattleTeamRaceFunction : BattleTeamFunction
    {
    	public BattleTeamRaceFunction()
    	{
    	}
    
    	public override void release()
    	{
    		if (TSingleton<GimmickSkillContainer>.instance != null)
    		{
    			TSingleton<GimmickSkillContainer>.instance.release();
    		}
    
    		base.release();
    	}
    
    	public override void updateContinueMode()
    	{
    
    	}
    
    	public override void battleEnd()
    	{
    		base.battleEnd();
    
    		if (TSingleton<BattlesvMgr>.instance != null)
    		{
    			// After the base ends the battle, m_is_battle takes the server manager's flag when
    			// that manager exists.
    			m_is_battle = TSingleton<BattlesvMgr>.instance.m_is_battle;
    		}
    	}
    
    
    	protected override void cbBattleSetup()
    	{
    		TSingleton<GimmickSkillContainer>.createInstance().initialize(loadGimmickIcon);
    	}
    
    	protected override void _battleStart()
    	{
    		m_is_battle_setup_end = true;
    
    		if (!m_is_preload_end)
    		{
    			return;
    		}
    		if (!m_is_battle_setup_end)
    		{
    			return;
    		}
            
    		m_is_battle = true;
    
    		TSingleton<BattleDirectionMgr>.instance.notifyOpenSynchroWait();
    
    		if (m_battle_count > 0)
    		{
    			// From the second battle on, loading is flagged as finished on the server manager
    			// before the setup-finished message is sent.
    			TSingleton<BattlesvMgr>.instance.m_loading_finish = true;
    		}
    		TSingleton<BattlesvMgr>.instance.SendGameStartSetupFinish();
    	}
    
    	protected override RoomMemberInfo getRoomMemberInfo(BATTLE5_MEMBER_TYPE in_member_type)
    	{
    		// Looks up the member in the race room named by TeamRaceMgr.RoomId instead of the base
    		// room lookup.
    		return TSingleton<BattlesvMgr>.instance.GetRaceRoomMemberInfo(in_member_type, TSingleton<TeamRaceMgr>.instance.RoomId);
    	}
    
    	private void loadGimmickIcon(bool error)
    	{
    		// The error flag from the container initialize is not checked; icon loading always
    		// follows.
    		TSingleton<TeamRaceMgr>.instance.loadGimmickIcon(endLoadGimmickIcon);
    	}
    	
    	private void endLoadGimmickIcon(bool error)
    	{
    		_createBattleObject(() =>
    		{
    			if (TSingleton<BattleMgr>.instance.continueMode == 0)
    			{
    				_battleStart();
    			}
    			else
    			{
    				_battleStart();
    			}
    		});
    	}
    }
}
