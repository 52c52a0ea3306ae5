/*
 * Singleton front that creates one result-command handler for the battle mode and forwards every
 * call to it. initialize first releases any earlier handler, then creates the handler for the mode
 * and returns that handler's initialize result. EXPLORE and STORY share the solo handler. A mode
 * outside the switch leaves no handler, so initialize returns false. Until a handler exists, every
 * other method does nothing, or returns false from isDirect.
 */
namespace battle
{
	/// <summary>
	/// バトルの結果コマンド群を管理するクラス
	/// </summary>
	public class BattleResultCmdMgr : TSingleton<BattleResultCmdMgr>
	{
		private BattleResultCmdFunctionBase m_function;

		public BattleResultCmdMgr()
		{
		}

		public bool initialize(BATTLE5_MODE mode, bool is_restart)
		{
			// 初期化
			if(m_function != null)
			{
				m_function.release();
				m_function = null;
			}

			// バトル種別によって結果コマンド制御クラスを生成
			switch(mode)
			{
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY:
				m_function = new BattleResultCmdSoloFunction();
				break;
			case BATTLE5_MODE.TEAMBATTLE:
				m_function = new BattleResultCmdTeamFunction();
				break;
			case BATTLE5_MODE.PVP:
				m_function = new BattleResultCmdPvPFunction();
				break;
			case BATTLE5_MODE.PVP_ONLINE:
				m_function = new BattleResultCmdPvPOnlineFunction();
				break;
			case BATTLE5_MODE.TEAMRACE:
				m_function = new BattleResultCmdTeamRaceFunction();
				break;
			}
			// For any mode not listed above, m_function stays null here.
			if(m_function != null)
			{
				return m_function.initialize();
			}
			return false;
		}

		public void release()
		{
			// 解放
			if(m_function != null)
			{
				m_function.release();
				m_function = null;
			}

			delete();
		}

		public void clear()
		{
			if(m_function == null) return;

			m_function.clear();
		}

		public void update()
		{
			if(m_function == null) return;

			m_function.update();
		}

		public void add(string grp_name, string[] result_cmd_list, bool is_self_only, bool is_self, bool is_send)
		{
			if(m_function == null) return;

			m_function.add(grp_name, result_cmd_list, is_self_only, is_self, is_send);
		}

		public bool isDirect()
		{
			if(m_function == null) return false;

			return m_function.isDirect();
		}

		public void notifyDirectionEnd()
		{
			if(m_function == null) return;

			m_function.notifyDirectionEnd();
		}

		public void notifyRoomComeback()
		{
			if(m_function == null) return;

			m_function.notifyRoomComeback();
		}

		/// <summary>
		/// Received data arrives as one flat string. ConvertString2ResultList turns it into a list,
		/// which then goes through add. Like add, it is dropped while no handler exists.
		/// </summary>
		public void onRecvAdd(string grp_name, string result_cmd_str, bool is_self_only, bool is_self, bool is_send)
		{
			this.add(
				grp_name,
				BattlePlugin.ConvertString2ResultList(result_cmd_str),
				is_self_only,
				is_self,
				is_send);
		}
		
		public void execPreComeback()
		{
			if(m_function == null) return;
			
			m_function.execPreComeback();
		}
		
		public void execComeback()
		{
			if(m_function == null) return;
			
			m_function.execComeback();
		}
	}
}
