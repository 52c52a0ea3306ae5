/*
 * Runs an offline PvP battle that is played back from result commands, with the operate mode fixed
 * to PLAY_RESCMD_LOG. Initialization takes the turn limit, field, own party index and random seed
 * from the PvP manager's start data. Setup configures the battle plugin (web or native). After the
 * field container initializes, it chains camera point, map and character loading through callbacks
 * whose bool is true on success, and the battle starts only when every step succeeds. Per-battle
 * command strings and enemy dead bits are collected into arrays indexed by m_battle_idx for later
 * retrieval. release frees the PvP-specific singletons before the base class.
 */
using System.Collections.Generic;
using static battle.BATTLE5_PARTY_GEN;

namespace battle
{
public class BattlePvPFunction : BattleFunctionBase
{
	/// <summary>
	/// One command string per party generation slot, filled by setReport and sized to
	/// BATTLE5_PARTY_GEN_NUM.
	/// </summary>
	protected string[] m_input_cmds;
	/// <summary>
	/// Enemy dead bit mask per slot, kept parallel to m_input_cmds.
	/// </summary>
	protected int[] m_enemy_dead_bits;
	protected int m_field_id;
	/// <summary>
	/// Command text that is only accepted while m_battle_count is 0 and is prefixed to that
	/// battle's report.
	/// </summary>
	protected string m_first_input_cmd = string.Empty;

	public BattlePvPFunction()
	{
	}

	public override ARTHUR_OPERATE_MODE arthur_operate_mode
	{
		// Always reports PLAY_RESCMD_LOG; assignments have no effect.
		get { return ARTHUR_OPERATE_MODE.PLAY_RESCMD_LOG; }
		set
		{
		}
	}

	public override bool initialize(BATTLE5_MODE battle_mode, bool debug_mode)
	{
		// DoInitialize runs only after the base initialize succeeds.
		if (!base.initialize(battle_mode, debug_mode))
			return	false;

		DoInitialize();
		return	true;
	}

	protected virtual void DoInitialize()
	{
		// PvPMaxTurnの適用
		TSingleton<BattlePluginMgr>.instance.PvPMaxTurnSet(TSingleton<PvPMgr>.instance.pvpStartData.turn_max);

		// The field id is read here and later used by loadMap to look up the map.
		m_field_id = TSingleton<PvPMgr>.instance.pvpStartData.fieldid;

		// 自身のパーティ番号
		BattleDefs.setSelfMemberType((BATTLE5_MEMBER_TYPE)TSingleton<PvPMgr>.instance.vs_user_party);
		// The acting player is the user's own member, taken from vs_user_party.
		BattleDefs.setPlayerMemberType(BattleDefs.getSelfMemberType());

		// ユーザーデータ設定
		TSingleton<BattleParamMgr>.instance.setupUserMemberdata();

		// 乱数の初期値
		TSingleton<BattleParamMgr>.instance.seed = TSingleton<PvPMgr>.instance.pvpStartData.seed;

		// Cleared on every initialize, so a first command from an earlier session is not reused.
		m_first_input_cmd = string.Empty;

		// Slots start as empty strings, so getInputCmds returns empty strings rather than nulls
		// for battles that never reported.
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

		// The backing field is set too, although the property getter ignores it.
		m_arthur_operate_mode = ARTHUR_OPERATE_MODE.PLAY_RESCMD_LOG;
	}

	public override void release()
	{
		// Each PvP singleton is released only if it is present, and all of them are released
		// before base.release.
		if (TSingleton<PvPModelMgr>.instance != null)
		{
			TSingleton<PvPModelMgr>.instance.release();
		}

		if (TSingleton<CameraMgr>.instance != null)
		{
			TSingleton<CameraMgr>.instance.release();
		}

		if (TSingleton<PvPFieldContainer>.instance != null)
		{
			TSingleton<PvPFieldContainer>.instance.release();
		}

		if (TSingleton<FieldGimmickContainer>.instance != null)
		{
			TSingleton<FieldGimmickContainer>.instance.release();
		}

		base.release();
	}

	public override void battleEnd()
	{
		// Plugin End runs only while a battle is active; otherwise base.battleEnd is skipped as
		// well.
		if (!m_is_battle)
		{
			return;
		}
		TSingleton<BattlePluginMgr>.instance.End();
		base.battleEnd();
	}

	protected override void addSoundList(ref List<string> sound_list, MemberData member_data)
	{
		// A member with an Arthur adds its voice file plus, when one is found, a costume voice.
		// Members without an Arthur fall back to the base list.
		if (member_data.arthur != null)
		{
			int arthur_id = (int)member_data.arthur.user_data.arthur_type;
			int costume_id = member_data.arthur.user_data.costume_id;

			// Arthur声
			string cpk_fname = string.Format(SoundMgr.ARTHUR_VOICE_FILE_NAME_FORMAT, arthur_id);
			// The Exists check keeps each file name in the list only once.
			if (!sound_list.Exists((string file_name)=>{ return string.Compare(file_name, cpk_fname) == 0; }))
			{
				sound_list.Add(cpk_fname);
			}

			if (TSingleton<CostumeContainer>.instance != null)
			{
				// A nonzero costume id selects that costume's voice. With no costume, a set buddy
				// selects the voice of the costume that m_burst_arthur_id lists for this Arthur
				// type.
				if (costume_id != 0)
				{
					CostumeCsvData costume_data = TSingleton<CostumeContainer>.instance.getData(costume_id);
					if (costume_data != null)
					{
						cpk_fname = string.Format(SoundMgr.ARTHUR_VOICE_FILE_NAME_FORMAT, costume_data.voice_id);
						if (!sound_list.Exists((string file_name)=>{ return string.Compare(file_name, cpk_fname) == 0; }))
						{
							sound_list.Add(cpk_fname);
						}
					}
				}
				else if (member_data.arthur.isSetBuddy())
				{
					CostumeCsvData costume_data = TSingleton<CostumeContainer>.instance.getData(m_burst_arthur_id[arthur_id]);
					if (costume_data != null)
					{
						cpk_fname = string.Format(SoundMgr.ARTHUR_VOICE_FILE_NAME_FORMAT, costume_data.voice_id);
						if (!sound_list.Exists((string file_name)=>{ return string.Compare(file_name, cpk_fname) == 0; }))
						{
							sound_list.Add(cpk_fname);
						}
					}
				}
			}
		}
		else
		{
			base.addSoundList(ref sound_list, member_data);
		}
	}

	public override void setFirstInputCmd(string cmd)
	{
		// Ignored after the first battle, since only battle count 0 uses it.
		if(m_battle_count != 0) return;

		m_first_input_cmd = cmd;
	}

	public override void setReport(string cmd, int enemy_dead_bit)
	{
		// A missing array or an out-of-range m_battle_idx drops the report with no error.
		if (m_input_cmds == null)
		{
			return;
		}
		if (m_battle_idx >= m_input_cmds.Length)
		{
			return;
		}
		if (m_enemy_dead_bits == null)
		{
			return;
		}
		if (m_battle_idx >= m_enemy_dead_bits.Length)
		{
			return;
		}
		
		
		if (m_battle_count == 0)
		{
			// Trailing NUL characters are trimmed from both parts. In the first battle the stored
			// first command is prepended; for example, first "A\0\0" and cmd "B\0" store "AB".
			m_input_cmds[m_battle_idx] = m_first_input_cmd.TrimEnd(new char[] { (char)0x00 }) + cmd.TrimEnd(new char[] { (char)0x00 });
		}
		else
		{
			m_input_cmds[m_battle_idx] = cmd.TrimEnd(new char[] { (char)0x00 });
		}

		m_enemy_dead_bits[m_battle_idx] = enemy_dead_bit;
	}

	public override void updateReport()
	{
		if (!m_is_battle)
		{
			return;
		}
		// A report is requested only while a battle runs and the plugin manager exists.
		if (TSingleton<BattlePluginMgr>.instance == null)
		{
			return;
		}
		TSingleton<BattlePluginMgr>.instance.Report();
	}

	public override string[] getInputCmds()
	{
		// Returns the field's array itself, so callers see later writes made by setReport.
		return m_input_cmds;
	}

	public override int[] getEnemyDeadBits()
	{
		return m_enemy_dead_bits;
	}

	public override bool isGameEnd()
	{
		if (TSingleton<BattleParamMgr>.instance == null)
		{
			return false;
		}
		// one_more from the parameter manager decides the game end; with no manager, the game does
		// not end.
		return TSingleton<BattleParamMgr>.instance.one_more;
	}

	protected override void cbBattleSetup()
	{
		// Plugin setup runs synchronously before the field load. The field callback ignores its
		// flag and always moves on to object creation.
		SetupBattlePlugin();
		TSingleton<PvPFieldContainer>.instance.initialize((bool error) =>
		{
			OnPvPFieldFieldInitialize();
		});
	}

	private void SetupBattlePlugin()
	{
		if (BattlePlugin.IsEnableWeb(BattleMode))
		{
			SetupBattlePluginWeb();
		}
		else
		{
			SetupBattlePluginNative();
		}
	}

	private void SetupBattlePluginNative()
	{
		// User, NPC AI and field skills are set only for the first battle; each later battle sets
		// only enemies. A false result skips the remaining steps.
		if (m_battle_count == 0)
		{
			if (!TSingleton<BattlePluginMgr>.instance.UserSet())
			{
				return;
			}
			if (!TSingleton<BattlePluginMgr>.instance.NpcAISet())
			{
				return;
			}
			if (!TSingleton<BattlePluginMgr>.instance.FieldSkillSet())
			{
				return;
			}
		}
		if (!TSingleton<BattlePluginMgr>.instance.EnemySet())
		{
			return;
		}
	}

	private void SetupBattlePluginWeb()
	{
		if (m_battle_count == 0)
		{
			// The web plugin is initialized once, on the first battle.
			TSingleton<BattlePluginMgr>.instance.InitBattle(BattleMode);
		}
	}

	private void OnPvPFieldFieldInitialize()
	{
		createObjec((bool error) =>
		{
			OnCreateBattleObjectEnd(error);
		});
	}

	private void OnCreateBattleObjectEnd(bool error)
	{
		// True here means every load step succeeded. With the web plugin, DoBattleStart is handed
		// to SetCallbackFinishAllDelay; natively it runs at once. On false nothing starts.
		if (error)
		{
			if (BattlePlugin.IsEnableWeb(BattleMode))
			{
				TSingleton<BattlePluginMgr>.instance.SetCallbackFinishAllDelay(DoBattleStart);
			}
			else
			{
				DoBattleStart();
			}
		}
		else { }
	}

	private void DoBattleStart()
	{
		// Marks setup as done before calling _battleStart, which needs both this flag and preload
		// completion.
		m_is_battle_setup_end = true;
		_battleStart();
	}

	protected override void _battleStart()
	{
		// Returns without starting if either preload or setup is unfinished.
		if (!m_is_preload_end)
		{
			return;
		}
		if (!m_is_battle_setup_end)
		{
			return;
		}
		base._battleStart();
		TSingleton<BattlePluginMgr>.instance.Start();
	}


	protected override bool createMgrInstance()
	{
		// Each manager is created only when none exists yet, so repeated calls keep the existing
		// instances.
		if (TSingleton<BattleParamMgr>.instanceNoCreate == null)
		{
			TSingleton<BattleParamMgr>.createInstance().initialize(BattleMode);
		}

		if (TSingleton<BattleResultCmdMgr>.instanceNoCreate == null)
		{
			TSingleton<BattleResultCmdMgr>.createInstance().initialize(BattleMode, Is2D);
		}

		// In 2D mode no damage or action managers are created.
		if (!Is2D)
		{
			if (TSingleton<BattleDamageMgr>.instanceNoCreate == null)
			{
				TSingleton<BattleDamageMgr>.createInstance().initialize();
			}

			if (TSingleton<BattleActionMgr>.instanceNoCreate == null)
			{
				TSingleton<BattleActionMgr>.createInstance().initialize();
			}
		}

		if (TSingleton<BattleDirectionMgr>.instanceNoCreate == null)
		{
			TSingleton<BattleDirectionMgr>.createInstance().initialize(BattleMode, Is2D);
		}

		if (TSingleton<PvPModelMgr>.instanceNoCreate == null)
		{
			TSingleton<PvPModelMgr>.createInstance().initialize();
		}

		if (TSingleton<CameraMgr>.instanceNoCreate == null)
		{
			TSingleton<CameraMgr>.createInstance().initialize();
			// The PvP camera control is registered and made current here. loadCameraPoint later
			// casts camera_control to PvPCameraControl and depends on this.
			TSingleton<CameraMgr>.instance.addCameraControl("PvPCamera", new PvPCameraControl());
			TSingleton<CameraMgr>.instance.setCameraControl("PvPCamera");
		}

		if (TSingleton<PvPFieldContainer>.instanceNoCreate == null)
		{
			TSingleton<PvPFieldContainer>.createInstance().initialize(null);
		}

		if (TSingleton<PvPRankContainer>.instanceNoCreate == null)
		{
			TSingleton<PvPRankContainer>.createInstance().initialize(null);
		}

		if (TSingleton<FieldGimmickContainer>.instanceNoCreate == null)
		{
			TSingleton<FieldGimmickContainer>.createInstance().initialize(null);
		}

		return true;
	}

	/// <summary>
	/// Chains camera point, then map, then characters. Any step reporting false ends the chain with
	/// end_callback(false), and the character step receives end_callback to report the final
	/// result.
	/// </summary>
	protected void createObjec(System.Action<bool> end_callback)
	{
		loadCameraPoint((bool load_error) =>
		{
			if (!load_error)
			{
				end_callback(false);
				return;
			}

			loadMap((bool load_map_error) =>
			{
				if (!load_map_error)
				{
					end_callback(false);
					return;
				}

				loadCharacter(end_callback);
			});
		});
	}

	protected void loadCameraPoint(System.Action<bool> end_callback)
	{
		PvPCameraControl cam_cont = (PvPCameraControl)TSingleton<CameraMgr>.instance.camera_control;
		cam_cont.loadCameraPoint("target", "Resources/text/Placement/PvP/Camera/target", (bool is_error) =>
		{
			if (!is_error)
			{
				end_callback(false);
				return;
			}

			// The camera moves to the loaded target point with zero duration before success is
			// reported.
			cam_cont.moveCameraPoint("target", 0f, null);

			end_callback(true);
		});
	}

	//-------------------------------------------------
	// マップ構築処理
	//-------------------------------------------------

	protected void loadMap(System.Action<bool> end_callback)
	{
		PvPFieldCsvData pvp_data = TSingleton<PvPFieldContainer>.instance.getData(m_field_id);
		// Falls back to map 1000 when the field id has no data.
		int map_id = (pvp_data != null) ? pvp_data.map_id : 1000;

		TSingleton<PvPModelMgr>.instance.createMap(map_id, (bool error) =>
		{
			if (!error)
			{
				end_callback(false);
				return;
			}
			// Placement data "default" is loaded only after the map has been created successfully.
			TSingleton<PvPModelMgr>.instance.loadPlacementData("default", (bool is_error) =>
			{
				if (!is_error)
				{
					end_callback(false);
					return;
				}

				end_callback(true);
			});
		});
	}

	protected virtual void loadCharacter(System.Action<bool> end_callback)
	{
		// Offline loading starts at ENEMY1 and walks member types upward.
		loadCharacter(BATTLE5_MEMBER_TYPE.ENEMY1, end_callback);
	}

	protected virtual void loadCharacter(BATTLE5_MEMBER_TYPE member_type, System.Action<bool> end_callback)
	{
		// Once past ENEMY3, every character has loaded, so success is reported.
		if (member_type > BATTLE5_MEMBER_TYPE.ENEMY3)
		{
			end_callback(true);
			return;
		}

		MemberData md = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);

		ARTHUR_TYPE arthur_id = md.arthur.user_data.arthur_type;
		int costume_id = md.arthur.user_data.costume_id;
		// Seven avatar part ids are copied in order into the array passed to createPlayer.
		int[] avatar = new int[7];
		avatar[0] = md.arthur.user_data.avatar_parts0_id;
		avatar[1] = md.arthur.user_data.avatar_parts1_id;
		avatar[2] = md.arthur.user_data.avatar_parts2_id;
		avatar[3] = md.arthur.user_data.avatar_parts3_id;
		avatar[4] = md.arthur.user_data.avatar_parts4_id;
		avatar[5] = md.arthur.user_data.avatar_parts5_id;
		avatar[6] = md.arthur.user_data.avatar_parts6_id;

		// The same member_type is used as both the model type and the placement type. On success
		// the next member type loads recursively: ENEMY1, then the following types up to ENEMY3.
		TSingleton<PvPModelMgr>.instance.createPlayer(member_type, member_type, arthur_id, costume_id, avatar, (bool error) =>
		{
			if (!error)
			{
				end_callback(false);
				return;
			}

			member_type++;
			loadCharacter(member_type, end_callback);
		});
	}
}
}
