/*
 * Drives a battle character model's body animation through a small status machine (STATUS) and
 * turns battle result commands into reactions and effects. Callers ask for a reaction through
 * playDirection or the play*Animation methods, and these all lead into playAnimation.
 * playAnimation refuses or reuses a request according to m_status, loads a missing clip
 * asynchronously, and hands off to onPlayAnimation, which switches the clip, syncs the event
 * animation and reports through the start callback. Each reaction stores the caller's end callback
 * in a field and gives a private End2* handler to the animation component. When the clip ends,
 * that handler fires the stored callback once and moves on to wait, a loop or the next stage.
 * Awake must run before initialize, which relies on the components Awake collects.
 */
using UnityEngine;
using battle;

public class ModelControlBase : UnityEngine.MonoBehaviour
{
	public enum TYPE
	{
		NONE = 0,
		PLAYER = 1,
		ENEMY = 2,
	}
	/// <summary>
	/// Reaction state that controls which animations playAnimation accepts without force; NONE is
	/// the idle state that clearStatus returns to. End2WaitCallback clears only STEP_BACK, DAMAGE
	/// and FREE, so DOWN, REVIVE, GAMEOVER, WIN and CANCEL stay until something sets another
	/// status.
	/// </summary>
	public enum STATUS
	{
		STEP_BACK = 0,
		DAMAGE = 1,
		CANCEL = 2,
		DOWN = 3,
		REVIVE = 4,
		GAMEOVER = 5,
		FREE = 6,
		WIN = 7,
		NONE = 8,
	}
	/// <summary>
	/// One battle result command plus the context playDirection needs to pick this model's reaction
	/// and effects.
	/// </summary>
	public class DirectionData
	{
		public BATTLE5_MEMBER_TYPE owner_member_type;
		public BATTLE5_MEMBER_TYPE member_type;
		/// <summary>
		/// Command that produced res_cmd, if any; it is read only for an ATTACK_BARRIER count, to
		/// take entry 2 of a parent DMG.
		/// </summary>
		public battle.ResultCmd res_cmd_parent;
		public battle.ResultCmd res_cmd;
		/// <summary>
		/// When set, an HP or DMG result never triggers the down animation, even at zero HP.
		/// </summary>
		public bool is_dummy;
		/// <summary>
		/// Skill role used to look up the hit effect; any negative value turns the hit effect off
		/// and makes a DMG or HP_CUT reaction count as dot in playDirection.
		/// </summary>
		public int role_id = -1;
		/// <summary>
		/// Passed on to playDamageAnimation as the offset from damage1.
		/// </summary>
		public int motion_no = -1;
		public bool is_play_hit_fx = true;
		public DirectionData()
		{
		}
		public bool isPlayHitFx()
		{
			return role_id >= 0 && is_play_hit_fx;
		}
		/// <summary>
		/// True when entry 0 of res_cmd names the owner itself, or, outside PvP, when owner and
		/// target are both enemy members. playDirection skips body reactions when this is true.
		/// Example: owner ENEMY1 and target ENEMY1 returns true at the first check.
		/// </summary>
		public bool isTargetSelf()
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(res_cmd[0]);
			if (owner_member_type == target_type)
			{
				return true;
			}
			if (!BattleDefs.isPvPMode() && BattleDefs.isEnemyMember(owner_member_type) && BattleDefs.isEnemyMember(target_type))
			{
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Replaces the common idle motion once set through ChangeWaitAnimation; a non-empty
	/// event_anim_name is started after the idle clip starts.
	/// </summary>
	public class WaitAnimData
	{
		public string anim_name;
		public string event_anim_name;
		public float fade_time;
		public WaitAnimData()
		{
		}
	}
	protected ModelControlBase.TYPE m_type;
	protected int m_enemy_id = -1;
	/// <summary>
	/// Both anim data components are only looked up in Awake, never added. The object must carry
	/// ModelCmnAnimData before any play method runs, while ChangeEventAnimation returns false when
	/// ModelEvAnimData is absent.
	/// </summary>
	protected ModelCmnAnimData m_cmn_anim_data;
	protected ModelEvAnimData m_ev_anim_data;
	protected ModelAnimation m_modelAnimation;
	protected AttachControl m_attach_control;
	protected AnimationExploreEventCall m_explore_event_call;
	protected AnimationBattleEventCall m_battle_event_call;
	/// <summary>
	/// Common animation type of the clip last started by onPlayAnimation; read by the
	/// same-animation check in playAnimation, by SettingWait2Free and by notifyGameOver.
	/// </summary>
	protected ModelCmnAnimData.ANIMATION_TYPE m_now_anim_type = ModelCmnAnimData.ANIMATION_TYPE.none;
	/// <summary>
	/// While set, Update rolls each frame to end the current event animation early;
	/// OnEventAnimationOmitEnd clears it.
	/// </summary>
	protected bool m_omit_random_end;
	protected ModelControlBase.STATUS m_status = ModelControlBase.STATUS.NONE;
	/// <summary>
	/// One-shot callbacks stored by the play* methods on a successful start; each is fired, then
	/// cleared, by its matching End2* or revival handler.
	/// </summary>
	protected System.Action m_end2wait_callback;
	protected System.Action m_win_end_callback;
	protected System.Action m_down_end_callback;
	protected System.Action m_revival_end_callback;
	/// <summary>
	/// Null means the common wait motion is used.
	/// </summary>
	protected ModelControlBase.WaitAnimData m_wait_anim_data;
	public ModelAnimation modelAnimation
	{
		get
		{
			return m_modelAnimation;
		}
	}
	public AttachControl attachControl
	{
		get
		{
			return m_attach_control;
		}
	}
	public AnimationExploreEventCall exploreEventCall
	{
		get
		{
			return m_explore_event_call;
		}
	}
	public AnimationBattleEventCall battleEventCall
	{
		get
		{
			return m_battle_event_call;
		}
	}
	public ModelCmnAnimData.ANIMATION_TYPE nowAnimType
	{
		get
		{
			return m_now_anim_type;
		}
	}
	public System.Action end2waitCallback
	{
		set
		{
			m_end2wait_callback = value;
		}
	}
	public System.Action downEndCallback
	{
		set
		{
			m_down_end_callback = value;
		}
	}
	public System.Action currentDownEndCallback
	{
		get
		{
			return m_down_end_callback;
		}
	}
	public ModelControlBase()
	{
	}
	/// <summary>
	/// Gets or adds ModelAnimation and AttachControl on this GameObject so initialize can rely on
	/// them.
	/// </summary>
	protected void Awake()
	{
		m_modelAnimation = base.gameObject.GetComponent<ModelAnimation>();
		if (m_modelAnimation == null)
		{
			m_modelAnimation = base.gameObject.AddComponent<ModelAnimation>();
		}
		m_attach_control = base.gameObject.GetComponent<AttachControl>();
		if (m_attach_control == null)
		{
			m_attach_control = base.gameObject.AddComponent<AttachControl>();
		}
		m_cmn_anim_data = base.gameObject.GetComponent<ModelCmnAnimData>();
		m_ev_anim_data = base.gameObject.GetComponent<ModelEvAnimData>();
	}
	protected void Update()
	{
		if (m_omit_random_end)
		{
			EventAnimationOmitRandomEnd();
		}
	}
	/// <summary>
	/// Returns false with no change to type or enemy id if Awake's components are missing or the
	/// model fails to load. On success it makes sure the loaded model carries ToonOutlineControl
	/// and resets type and enemy id, so setType and setEnemyID must be called after this.
	/// </summary>
	public bool initialize(string model_name)
	{
		if (m_modelAnimation == null)
		{
			return false;
		}
		if (m_attach_control == null)
		{
			return false;
		}
		if (!m_modelAnimation.Initialize(model_name))
		{
			return false;
		}
		if (m_modelAnimation.model.GetComponent<ToonOutlineControl>() == null)
		{
			m_modelAnimation.model.AddComponent<ToonOutlineControl>();
		}
		m_type = ModelControlBase.TYPE.NONE;
		m_enemy_id = -1;
		return true;
	}
	public void setType(ModelControlBase.TYPE type)
	{
		m_type = type;
	}
	public void setEnemyID(int id)
	{
		m_enemy_id = id;
	}
	/// <summary>
	/// Gets or adds the explore event receiver the first time; later calls change nothing.
	/// </summary>
	public void SetExploreEvent()
	{
		if (m_explore_event_call == null)
		{
			m_explore_event_call = base.gameObject.GetComponent<AnimationExploreEventCall>();
			if (m_explore_event_call == null)
			{
				m_explore_event_call = base.gameObject.AddComponent<AnimationExploreEventCall>();
			}
		}
	}
	/// <summary>
	/// Makes sure the battle event receiver exists, then points it, the model's event call and
	/// BattleActionMgr at the same owner and action tag; call it again whenever the owner or tag
	/// changes.
	/// </summary>
	public void SetBattleEvent(BATTLE5_MEMBER_TYPE owner_type, string action_tag)
	{
		if (m_battle_event_call == null)
		{
			m_battle_event_call = base.gameObject.GetComponent<AnimationBattleEventCall>();
			if (m_battle_event_call == null)
			{
				m_battle_event_call = base.gameObject.AddComponent<AnimationBattleEventCall>();
			}
		}
		if (m_battle_event_call != null)
		{
			m_battle_event_call._MemberType = owner_type;
			m_battle_event_call._ActionTag = action_tag;
			m_battle_event_call._Script = this;
		}
		if (m_modelAnimation.EventCall != null)
		{
			m_modelAnimation.EventCall.member_type = owner_type;
		}
		if (BattleActionMgr.i != null)
		{
			BattleActionMgr.i.SetActionTag(owner_type, action_tag);
		}
	}
	/// <summary>
	/// Does nothing when the active state already matches. Activating re-enters the loop that
	/// matches m_status; DOWN, REVIVE and GAMEOVER play forced so the status gate lets them
	/// through. WIN passes the gate for win_loop. The default wait is unforced, so it is refused in
	/// CANCEL, DAMAGE, FREE and STEP_BACK. Deactivating stops animation first, while the object is
	/// still active.
	/// </summary>
	public void SetActive(bool is_active)
	{
		if (base.gameObject.activeSelf == is_active)
		{
			return;
		}
		if (is_active)
		{
			base.gameObject.SetActive(is_active);
			switch (m_status)
			{
			case ModelControlBase.STATUS.DOWN:
			case ModelControlBase.STATUS.REVIVE:
				playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.down_loop, null, null, 0f, true);
				break;
			case ModelControlBase.STATUS.GAMEOVER:
				playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.death_loop, null, null, 0f, true);
				break;
			case ModelControlBase.STATUS.WIN:
				playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.win_loop, null, null, 0f, false);
				break;
			default:
				playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.wait, null, null, 0f, false);
				break;
			}
		}
		else
		{
			StopAnimation();
			base.gameObject.SetActive(is_active);
		}
	}
	/// <summary>
	/// Spawns an effect for member_type and returns false only for an empty name or the NONE
	/// member. Otherwise it returns true, even though the effect is created asynchronously. The
	/// position is this model's transform unless pos_type is TARGET and the member has a target
	/// transform; the rotation is always this model's.
	/// </summary>
	public bool playFx(string fx_name, BATTLE5_MEMBER_TYPE member_type, BUFF_EFFECT_POS pos_type)
	{
		if (string.IsNullOrEmpty(fx_name))
		{
			return false;
		}
		if (member_type == BATTLE5_MEMBER_TYPE.NONE)
		{
			return false;
		}
		Vector3 position = base.transform.position;
		Quaternion rotation = base.transform.rotation;
		float scale = 1f;
		switch (pos_type)
		{
		case BUFF_EFFECT_POS.TARGET:
			if (BattleParamMgr.i != null)
			{
				MemberData memberData = BattleParamMgr.i.getMemberData(member_type);
				Transform found_transform;
				if (memberData != null)
				{
					found_transform = memberData.target_transform;
				}
				else
				{
					found_transform = null;
				}
				Transform target_transform = found_transform;
				if (target_transform != null)
				{
					position = target_transform.position;
				}
			}
			break;
		}
		// Scale comes from the member's effect_scale only when both BattleMgr and BattleParamMgr
		// exist; otherwise it is 1. The callback captures it and multiplies the spawned object's
		// local scale by it, so 0.5 halves it.
		if (BattleMgr.i != null && BattleParamMgr.i != null)
		{
			MemberData scale_member = BattleParamMgr.i.getMemberData(member_type);
			if (scale_member != null)
			{
				scale = scale_member.effect_scale;
			}
		}
		EffectMgr.instance.create3DAsync(fx_name, position, rotation, null, 0f, delegate(GameObject obj)
		{
			if (obj != null)
			{
				obj.transform.localScale *= scale;
			}
		});
		return true;
	}
	public void playVoice(int motion_no, bool is_dot)
	{
	}
	public bool isDamageState()
	{
		ModelControlBase.STATUS status = m_status;
		if (status != ModelControlBase.STATUS.DAMAGE)
		{
		}
		else
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// GAMEOVER also counts as down, so every reaction skipped while down is also skipped after
	/// game over.
	/// </summary>
	public bool isDownState()
	{
		switch (m_status)
		{
		case ModelControlBase.STATUS.DOWN:
		case ModelControlBase.STATUS.GAMEOVER:
			return true;
		default:
			return false;
		}
	}
	public bool isGameOverState()
	{
		ModelControlBase.STATUS status = m_status;
		if (status != ModelControlBase.STATUS.GAMEOVER)
		{
		}
		else
		{
			return true;
		}
		return false;
	}
	public bool isReviveState()
	{
		ModelControlBase.STATUS status = m_status;
		if (status != ModelControlBase.STATUS.REVIVE)
		{
		}
		else
		{
			return true;
		}
		return false;
	}
	public void ClearAnimeClip()
	{
		m_modelAnimation.ClearAnimeClip();
	}
	public bool SetAnimation(string name, AnimationClip clip)
	{
		if (clip == null)
		{
			return false;
		}
		if (!m_modelAnimation.SetAnimation(name, clip))
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Plays clip name and falls back to def_name if that clip cannot be loaded. start_callback
	/// gets false whenever the request is refused or fails, and true once the clip runs;
	/// end_callback goes to the animation component. Without is_force, m_status and the clip
	/// already playing can refuse or absorb the request.
	/// </summary>
	public void playAnimation(string name, string def_name, System.Action<bool> start_callback = null, System.Action end_callback = null, float fade_time = 0f, bool is_force = false, ModelCmnAnimData.ANIMATION_TYPE anim_type = ModelCmnAnimData.ANIMATION_TYPE.none)
	{
		// An empty name counts as a failure and is reported at once.
		if (string.IsNullOrEmpty(name))
		{
			if (start_callback != null)
			{
				start_callback(false);
			}
			return;
		}
		// Worked out from the type as passed in, before the lookup below, so only callers that
		// name a common type get the paired event motion synced in onPlayAnimation.
		bool is_cmn_evmot_play = anim_type < ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE;
		// For a name outside the common types, finds the first common type whose motion number
		// matches the name's, so a raw name that is really a common motion still counts as that
		// type for the status gate. Types 0 through 23 are tried; with no match anim_type stays as
		// passed.
		if (anim_type >= ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE)
		{
			int motionNum = m_cmn_anim_data.GetMotionNum(name);
			for (int i = 0; i < 24; i++)
			{
				ModelCmnAnimData.ANIMATION_TYPE cmn_type = (ModelCmnAnimData.ANIMATION_TYPE)i;
				if (motionNum == m_cmn_anim_data.GetMotionNum(cmn_type))
				{
					anim_type = cmn_type;
					break;
				}
			}
		}
		if (!is_force)
		{
			// CANCEL, DOWN, REVIVE and GAMEOVER refuse every unforced request. STEP_BACK refuses
			// wait and damage1 to damage4, DAMAGE and FREE refuse wait, and WIN refuses all but
			// win_loop. Leaving FREE for any other animation first undoes the free setup through
			// CancelWaitFree.
			switch (m_status)
			{
			case ModelControlBase.STATUS.CANCEL:
			case ModelControlBase.STATUS.DOWN:
			case ModelControlBase.STATUS.REVIVE:
			case ModelControlBase.STATUS.GAMEOVER:
				if (start_callback != null)
				{
					start_callback(false);
				}
				return;
			case ModelControlBase.STATUS.STEP_BACK:
				switch (anim_type)
				{
				case ModelCmnAnimData.ANIMATION_TYPE.wait:
				case ModelCmnAnimData.ANIMATION_TYPE.damage1:
				case ModelCmnAnimData.ANIMATION_TYPE.damage2:
				case ModelCmnAnimData.ANIMATION_TYPE.damage3:
				case ModelCmnAnimData.ANIMATION_TYPE.damage4:
					if (start_callback != null)
					{
						start_callback(false);
					}
					return;
				}
				break;
			case ModelControlBase.STATUS.DAMAGE:
				if (anim_type == ModelCmnAnimData.ANIMATION_TYPE.wait)
				{
					if (start_callback != null)
					{
						start_callback(false);
					}
					return;
				}
				break;
			case ModelControlBase.STATUS.FREE:
				if (anim_type == ModelCmnAnimData.ANIMATION_TYPE.wait)
				{
					if (start_callback != null)
					{
						start_callback(false);
					}
					return;
				}
				CancelWaitFree();
				break;
			case ModelControlBase.STATUS.WIN:
				if (anim_type != ModelCmnAnimData.ANIMATION_TYPE.win_loop)
				{
					if (start_callback != null)
					{
						start_callback(false);
					}
					return;
				}
				break;
			}
			// An animation that is already playing and unfinished is not restarted: common types
			// compare against nowAnimType, other names against the current state's name. Only the
			// end callback is replaced, after CalcEndCallback(false) on the old one, and start
			// reports true.
			if (modelAnimation.CheckPlaying() && !modelAnimation.animation_end)
			{
				bool is_same = false;
				if (anim_type < ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE)
				{
					if (anim_type == nowAnimType)
					{
						is_same = true;
					}
				}
				else if (modelAnimation.now_state != null && modelAnimation.now_state.name.CompareTo(name) == 0)
				{
					is_same = true;
				}
				if (is_same)
				{
					modelAnimation.CalcEndCallback(false);
					modelAnimation.set_end_callback = end_callback;
					if (start_callback != null)
					{
						start_callback(true);
					}
					return;
				}
			}
		}
		// A clip not yet registered is loaded from the common anim data's path. On a null result
		// the request retries once with def_name and passes null as the next fallback, so the
		// retry cannot chain further.
		if (!m_modelAnimation.IsAnimation(name))
		{
			string path = m_cmn_anim_data.GetMotionPath(name);
			ServiceLocator<FileLoader>.i.loadAsync(path, delegate(string aid, UnityEngine.Object obj)
			{
				if (obj == null)
				{
					if (!string.IsNullOrEmpty(def_name))
					{
						playAnimation(def_name, null, start_callback, end_callback, fade_time, is_force, anim_type);
					}
					else if (start_callback != null)
					{
						start_callback(false);
					}
					return;
				}
				// The loaded object is registered under name before it plays; play continues
				// inside the loader callback, so start_callback may arrive after playAnimation has
				// returned.
				SetAnimation(name, obj as AnimationClip);
				onPlayAnimation(name, start_callback, end_callback, fade_time, anim_type, is_cmn_evmot_play);
			}, null, 0, false);
		}
		else
		{
			onPlayAnimation(name, start_callback, end_callback, fade_time, anim_type, is_cmn_evmot_play);
		}
	}
	/// <summary>
	/// Switches the clip, then brings the status and event animation in line with it. If the switch
	/// fails, start_callback gets false and status and nowAnimType are left untouched.
	/// </summary>
	protected void onPlayAnimation(string name, System.Action<bool> start_callback, System.Action end_callback, float fade_time, ModelCmnAnimData.ANIMATION_TYPE anim_type, bool is_ev_play)
	{
		if (!m_modelAnimation.ChangeAnimation(name, end_callback, fade_time))
		{
			if (start_callback != null)
			{
				start_callback(false);
			}
			return;
		}
		// Any animation other than damage1 to damage4 ends the DAMAGE status, so the next reaction
		// is not filtered by it; a damage clip keeps it.
		if (isDamageState())
		{
			switch (anim_type)
			{
			case ModelCmnAnimData.ANIMATION_TYPE.damage1:
			case ModelCmnAnimData.ANIMATION_TYPE.damage2:
			case ModelCmnAnimData.ANIMATION_TYPE.damage3:
			case ModelCmnAnimData.ANIMATION_TYPE.damage4:
				break;
			default:
				clearStatus();
				break;
			}
		}
		// A name containing death_loop starts 0.1 seconds before the clip's length, e.g. a length
		// of 2.0 sets the time to 1.9.
		if (name.Contains(ModelCmnAnimData.ANIMATION_TYPE.death_loop.ToString()))
		{
			AnimationState now_state = m_modelAnimation.now_state;
			now_state.time = now_state.length - 0.1f;
		}
		// For a common type the paired event motion starts, or the event animation stops when none
		// is defined; for any other type it stops.
		if (is_ev_play)
		{
			if (anim_type < ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE)
			{
				string eventMotionName = m_cmn_anim_data.GetEventMotionName(anim_type);
				if (0 < eventMotionName.Length)
				{
					ChangeEventAnimation(eventMotionName, false);
				}
				else
				{
					StopEventAnimation();
				}
			}
			else
			{
				StopEventAnimation();
			}
		}
		// nowAnimType changes only after a successful switch.
		m_now_anim_type = anim_type;
		if (start_callback != null)
		{
			start_callback(true);
		}
	}
	/// <summary>
	/// Looks up the motion name for a common type and passes the type along with no fallback name.
	/// </summary>
	public void playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE anim_type, System.Action<bool> start_callback = null, System.Action end_callback = null, float fade_time = 0f, bool is_force = false)
	{
		playAnimation(m_cmn_anim_data.GetMotionName(anim_type), null, start_callback, end_callback, fade_time, is_force, anim_type);
	}
	/// <summary>
	/// Without a custom WaitAnimData this plays the common wait. With is_my_turn it tries a fixed
	/// motion first and falls back to the common wait if that fails to load. A custom WaitAnimData
	/// plays its clip with its fade time and starts its event motion on success. The type is passed
	/// as none, and playAnimation's name lookup resolves it.
	/// </summary>
	public void playWaitAnimation(bool is_force = false, bool is_my_turn = false)
	{
		if (m_wait_anim_data == null)
		{
			string anim_name = m_cmn_anim_data.GetMotionName(ModelCmnAnimData.ANIMATION_TYPE.wait);
			string def_name = null;
			if (is_my_turn)
			{
				def_name = anim_name;
				anim_name = "mot_0101_matching";
			}
			playAnimation(anim_name, def_name, null, null, 0f, is_force, ModelCmnAnimData.ANIMATION_TYPE.none);
		}
		else
		{
			playAnimation(m_wait_anim_data.anim_name, null, delegate(bool result)
			{
				if (result && m_wait_anim_data.event_anim_name != null && 0 < m_wait_anim_data.event_anim_name.Length)
				{
					ChangeEventAnimation(m_wait_anim_data.event_anim_name, false);
				}
			}, null, m_wait_anim_data.fade_time, is_force, ModelCmnAnimData.ANIMATION_TYPE.none);
		}
	}
	/// <summary>
	/// Maps the cast type to fixed motion and event names, treating unknown types as an attack, and
	/// plays them forced. On start, status resets to NONE and end_callback is stored for
	/// End2WaitCallback, which returns to wait. On failure both callbacks run at once.
	/// </summary>
	public bool playCastAnimation(SKILL_CAST_TYPE cast_type, float speed, System.Action<bool> start_callback, System.Action end_callback)
	{
		string animation_name = string.Empty;
		string ev_animation_name = string.Empty;
		switch (cast_type)
		{
		case SKILL_CAST_TYPE.ATTACK:
		case SKILL_CAST_TYPE.DEBUFF:
			animation_name = "mot_1000_pvp_Attack00";
			ev_animation_name = "event_1000_pvp_Attack00";
			break;
		case SKILL_CAST_TYPE.BUFF:
			animation_name = "mot_1000_pvp_buff00";
			ev_animation_name = "event_1000_pvp_buff00";
			break;
		case SKILL_CAST_TYPE.READY:
			animation_name = "mot_1000_pvp_Ready00";
			ev_animation_name = "event_1000_pvp_Ready00";
			break;
		default:
			animation_name = "mot_1000_pvp_Attack00";
			ev_animation_name = "event_1000_pvp_Attack00";
			break;
		}
		playAnimation(animation_name, null, delegate(bool result)
		{
			if (result)
			{
				setStatus(ModelControlBase.STATUS.NONE);
				end2waitCallback = end_callback;
				if (!string.IsNullOrEmpty(ev_animation_name))
				{
					ChangeEventAnimation(ev_animation_name, false);
				}
				if (start_callback != null)
				{
					start_callback(result);
				}
			}
			else
			{
				if (start_callback != null)
				{
					start_callback(result);
				}
				if (end_callback != null)
				{
					end_callback();
				}
			}
		}, new System.Action(End2WaitCallback), speed, true, ModelCmnAnimData.ANIMATION_TYPE.none);
		return true;
	}
	/// <summary>
	/// The type is damage1 offset by motion_no, so 0 gives damage1. Play is forced, so no status
	/// refuses it. On start it sets DAMAGE, which End2WaitCallback clears when the clip ends. It
	/// always returns true, and the real result arrives through start_callback.
	/// </summary>
	public bool playDamageAnimation(int motion_no, bool is_dot, System.Action<bool> start_callback, System.Action end_callback)
	{
		ModelCmnAnimData.ANIMATION_TYPE anim_type = ModelCmnAnimData.ANIMATION_TYPE.damage1 + motion_no;
		playBaseAnimation(anim_type, delegate(bool result)
		{
			if (result)
			{
				setStatus(ModelControlBase.STATUS.DAMAGE);
				playVoice(motion_no, is_dot);
				end2waitCallback = end_callback;
				if (start_callback != null)
				{
					start_callback(result);
				}
			}
			else
			{
				if (start_callback != null)
				{
					start_callback(result);
				}
				if (end_callback != null)
				{
					end_callback();
				}
			}
		}, new System.Action(End2WaitCallback), 0f, true);
		return true;
	}
	/// <summary>
	/// Only DEBUFF and BAD_STATUS play a reaction, reusing the damage motion without dot; any other
	/// kind returns false so playDirection finishes the callbacks itself.
	/// </summary>
	public bool playBuffAnimation(BATTLE_BUFF_KIND kind, int motion_no, System.Action<bool> start_callback, System.Action end_callback)
	{
		switch (kind)
		{
		case BATTLE_BUFF_KIND.DEBUFF:
		case BATTLE_BUFF_KIND.BAD_STATUS:
			playDamageAnimation(motion_no, false, start_callback, end_callback);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Status becomes DOWN before the play request, so even a failed start leaves DOWN. When the
	/// down clip ends, End2DownLoopCallback fires end_callback and moves to the loop that fits the
	/// status at that moment.
	/// </summary>
	public bool playDownAnimation(System.Action<bool> start_callback = null, System.Action end_callback = null)
	{
		setStatus(ModelControlBase.STATUS.DOWN);
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.down, delegate(bool result)
		{
			if (result)
			{
				downEndCallback = end_callback;
				if (start_callback != null)
				{
					start_callback(result);
				}
			}
			else
			{
				if (start_callback != null)
				{
					start_callback(result);
				}
				if (end_callback != null)
				{
					end_callback();
				}
			}
		}, new System.Action(End2DownLoopCallback), 0f, true);
		return true;
	}
	/// <summary>
	/// Sets GAMEOVER and plays death, then death_loop through End2DeathLoopCallback; unlike the
	/// other reactions it takes no end callback.
	/// </summary>
	public bool playDeathAnimation(System.Action<bool> start_callback = null)
	{
		setStatus(ModelControlBase.STATUS.GAMEOVER);
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.death, start_callback, new System.Action(End2DeathLoopCallback), 0f, true);
		return true;
	}
	/// <summary>
	/// REVIVE is set first and holds until RevivalEndCallback clears it and returns to wait.
	/// </summary>
	public bool playRevivalAnimation(System.Action<bool> start_callback = null, System.Action end_callback = null)
	{
		setStatus(ModelControlBase.STATUS.REVIVE);
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.revival, delegate(bool result)
		{
			if (result)
			{
				m_revival_end_callback = end_callback;
				if (start_callback != null)
				{
					start_callback(result);
				}
			}
			else
			{
				if (start_callback != null)
				{
					start_callback(result);
				}
				if (end_callback != null)
				{
					end_callback();
				}
			}
		}, new System.Action(RevivalEndCallback), 0f, true);
		return true;
	}
	/// <summary>
	/// WIN is set first, after which the status gate lets only win_loop through unforced;
	/// End2WinWaitCallback loops win_loop once the clip ends.
	/// </summary>
	public bool playWinAnimation(System.Action<bool> start_callback, System.Action end_callback)
	{
		setStatus(ModelControlBase.STATUS.WIN);
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.win, delegate(bool result)
		{
			if (result)
			{
				m_win_end_callback = end_callback;
				if (start_callback != null)
				{
					start_callback(result);
				}
			}
			else
			{
				if (start_callback != null)
				{
					start_callback(result);
				}
				if (end_callback != null)
				{
					end_callback();
				}
			}
		}, new System.Action(End2WinWaitCallback), 0f, true);
		return true;
	}
	/// <summary>
	/// Charge and the three trance methods below share one pattern. Each plays forced, stores
	/// end_callback in end2waitCallback on success, runs both callbacks at once on failure, and
	/// returns to wait at the end. None of them changes m_status.
	/// </summary>
	public bool playChargeAnimation(System.Action<bool> start_callback = null, System.Action end_callback = null)
	{
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.charge, delegate(bool result)
		{
			if (result)
			{
				end2waitCallback = end_callback;
				if (start_callback != null)
				{
					start_callback(result);
				}
			}
			else
			{
				if (start_callback != null)
				{
					start_callback(result);
				}
				if (end_callback != null)
				{
					end_callback();
				}
			}
		}, new System.Action(End2WaitCallback), 0f, true);
		return true;
	}
	public bool playTranceEffectAnimation(System.Action<bool> start_callback = null, System.Action end_callback = null)
	{
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.trance_effect, delegate(bool result)
		{
			if (result)
			{
				end2waitCallback = end_callback;
				if (start_callback != null)
				{
					start_callback(result);
				}
			}
			else
			{
				if (start_callback != null)
				{
					start_callback(result);
				}
				if (end_callback != null)
				{
					end_callback();
				}
			}
		}, new System.Action(End2WaitCallback), 0f, true);
		return true;
	}
	public bool playTranceEntryAnimation(System.Action<bool> start_callback = null, System.Action end_callback = null)
	{
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.trance_entry, delegate(bool result)
		{
			if (result)
			{
				end2waitCallback = end_callback;
				if (start_callback != null)
				{
					start_callback(result);
				}
			}
			else
			{
				if (start_callback != null)
				{
					start_callback(result);
				}
				if (end_callback != null)
				{
					end_callback();
				}
			}
		}, new System.Action(End2WaitCallback), 0f, true);
		return true;
	}
	public bool playTranceBreakAnimation(System.Action<bool> start_callback = null, System.Action end_callback = null)
	{
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.trance_break, delegate(bool result)
		{
			if (result)
			{
				end2waitCallback = end_callback;
				if (start_callback != null)
				{
					start_callback(result);
				}
			}
			else
			{
				if (start_callback != null)
				{
					start_callback(result);
				}
				if (end_callback != null)
				{
					end_callback();
				}
			}
		}, new System.Action(End2WaitCallback), 0f, true);
		return true;
	}
	/// <summary>
	/// Takes effect at the next playWaitAnimation; null goes back to the common wait.
	/// </summary>
	public void ChangeWaitAnimation(ModelControlBase.WaitAnimData wait_data)
	{
		m_wait_anim_data = wait_data;
	}
	public bool SetEventAnimation(string name, AnimationClip clip)
	{
		return true;
	}
	/// <summary>
	/// Resolves name through ModelEvAnimData and starts that event clip. It returns false when the
	/// data or the entry is missing, and a failed start also stops any running event clip. With
	/// is_skip, both the event state and the body state jump to the entry's skip start value.
	/// </summary>
	public bool ChangeEventAnimation(string name, bool is_skip)
	{
		if (m_ev_anim_data == null)
		{
			return false;
		}
		ModelEvAnimData.EvAnimInfo info = m_ev_anim_data.GetInfo(name);
		if (info == null)
		{
			return false;
		}
		if (!m_modelAnimation.ChangeEventAnimation(info.name))
		{
			m_modelAnimation.StopEventAnimation();
			return false;
		}
		if (is_skip)
		{
			if (m_modelAnimation.EventAnimState != null)
			{
				m_modelAnimation.EventAnimState.time = info.skip_start_frame;
			}
			if (m_modelAnimation.now_state != null)
			{
				m_modelAnimation.now_state.time = info.skip_start_frame;
			}
		}
		// If an early end is armed, the new event animation is ended at once.
		if (m_omit_random_end)
		{
			OnEventAnimationOmitEnd();
		}
		return true;
	}
	/// <summary>
	/// Ends early with probability 0.3 per call; counting the immediate roll in
	/// OnEventAnimationOmitRandomEnd, that takes about 3.3 calls on average.
	/// </summary>
	private void EventAnimationOmitRandomEnd()
	{
		float roll = UnityEngine.Random.Range(0f, 1f);
		if (roll < 0.3f)
		{
			OnEventAnimationOmitEnd();
		}
	}
	/// <summary>
	/// Arms the random early end and rolls once right away; Update keeps rolling each frame until a
	/// roll succeeds.
	/// </summary>
	public void OnEventAnimationOmitRandomEnd()
	{
		m_omit_random_end = true;
		EventAnimationOmitRandomEnd();
	}
	/// <summary>
	/// The flag is cleared first because StopEventAnimation calls back here while it is set; this
	/// order stops the recursion. It then notifies BattleActionMgr, which must exist, stops the
	/// event clip and runs CalcEndCallback(true) on the body animation.
	/// </summary>
	public void OnEventAnimationOmitEnd()
	{
		m_omit_random_end = false;
		BattleActionMgr.i.OmitAction();
		StopEventAnimation();
		m_modelAnimation.CalcEndCallback(true);
	}
	/// <summary>
	/// Reads the Animation component on the ModelAnimation's object and returns false when there is
	/// none.
	/// </summary>
	public bool IsPlayAnimation()
	{
		if (modelAnimation.GetComponent<Animation>() == null)
		{
			return false;
		}
		return modelAnimation.GetComponent<Animation>().isPlaying;
	}
	public void SetCurrentTimeRandom()
	{
		modelAnimation.SetCurrentTimeRandom();
	}
	public void StopAnimation()
	{
		m_modelAnimation.StopAnimation();
	}
	public void StopEventAnimation()
	{
		m_modelAnimation.StopEventAnimation();
		if (m_omit_random_end)
		{
			OnEventAnimationOmitEnd();
		}
	}
	public void clearStatus()
	{
		setStatus(ModelControlBase.STATUS.NONE);
	}
	public void setStatus(ModelControlBase.STATUS status)
	{
		m_status = status;
	}
	/// <summary>
	/// Ignored in DOWN, REVIVE, GAMEOVER and WIN. cancel true sets CANCEL, which refuses every
	/// unforced play; cancel false clears only a CANCEL status and leaves any other as it is.
	/// </summary>
	public void CancelAction(bool cancel)
	{
		switch (m_status)
		{
		case ModelControlBase.STATUS.DOWN:
		case ModelControlBase.STATUS.REVIVE:
		case ModelControlBase.STATUS.GAMEOVER:
		case ModelControlBase.STATUS.WIN:
			return;
		}
		if (cancel)
		{
			setStatus(ModelControlBase.STATUS.CANCEL);
		}
		else if (m_status == ModelControlBase.STATUS.CANCEL)
		{
			clearStatus();
		}
	}
	/// <summary>
	/// Plays the reaction for one result command: an optional hit effect from the skill role, then
	/// a body animation and effects chosen by the command type. When no body animation was started,
	/// start_callback(true) and end_callback run before returning, so a command with no reaction
	/// still completes for the caller.
	/// </summary>
	public void playDirection(ModelControlBase.DirectionData data, System.Action<bool> start_callback = null, System.Action end_callback = null)
	{
		bool is_played = false;
		if (data.isPlayHitFx())
		{
			// Enemy roles come from the enemy table only outside PvP; in PvP every owner uses the
			// player table.
			SkillRoleCsvData skillRoleCsvData = null;
			if (SkillDataContainer.i != null)
			{
				if (BattleDefs.isEnemyMember(data.owner_member_type) && !BattleDefs.isPvPMode())
				{
					skillRoleCsvData = SkillDataContainer.i.getEnemySkillRoleCsvData(data.role_id);
				}
				else
				{
					skillRoleCsvData = SkillDataContainer.i.getPlayerSkillRoleCsvData(data.role_id);
				}
			}
			if (skillRoleCsvData != null)
			{
				BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.NONE;
				// The hit effect targets the member in entry 0; with an empty command the member
				// stays NONE and playFx does nothing.
				if (data.res_cmd.Length > 0)
				{
					member_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
				}
				playFx(skillRoleCsvData.direct.effect_fx_name, member_type, skillRoleCsvData.direct.effect_fx_pos);
			}
		}
		switch (data.res_cmd.cmd)
		{
		// Plays only a down animation, when hp in entry 2 is zero or less for a non-dummy member
		// whose arthur is set; it plays no effect and no damage motion.
		case BATTLE5_RESULT_CMD.HP:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			long hp = data.res_cmd[2L];
			MemberData found_member;
			if (BattleParamMgr.i != null)
			{
				found_member = BattleParamMgr.i.getMemberData(target_type);
			}
			else
			{
				found_member = null;
			}
			MemberData memberData = found_member;
			if (!data.is_dummy && memberData != null && memberData.arthur != null && hp <= 0L)
			{
				is_played = playDownAnimation(start_callback, end_callback);
			}
			break;
		}
		// Only append cards react. A curse card counts as DEBUFF and others as BUFF, which
		// playBuffAnimation ignores, so only a curse moves the body. The effect is keyed by card
		// type.
		case BATTLE5_RESULT_CMD.HOLD_SET:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)data.res_cmd[2];
			bool is_append_card = BattleDefs.isAppendCard(card_type);
			BattleFxCsvData battleFxCsvData = null;
			if (is_append_card)
			{
				if (!isDownState() && !data.isTargetSelf())
				{
					BATTLE_BUFF_KIND kind = (card_type != BATTLE5_CARD_TYPE.APPEND_CARD_CURSE) ? BATTLE_BUFF_KIND.BUFF : BATTLE_BUFF_KIND.DEBUFF;
					is_played = playBuffAnimation(kind, data.motion_no, start_callback, end_callback);
				}
				if (BattleFxDataContainer.i != null)
				{
					battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.APPEND_CARD, BattleDefs.getBattleFxTarget(target_type), new object[]
					{
						card_type
					});
				}
				if (battleFxCsvData != null)
				{
					playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
				}
			}
			break;
		}
		// Releasing a bless card counts as DEBUFF and plays a reaction, while other append cards
		// count as BUFF and play none. The release effect key is 1 for BUFF and 0 otherwise.
		case BATTLE5_RESULT_CMD.HOLD_RELEASE:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			BATTLE5_CARD_TYPE card_type = (BATTLE5_CARD_TYPE)data.res_cmd[2];
			bool is_append_card = BattleDefs.isAppendCard(card_type);
			BATTLE_BUFF_KIND kind = BATTLE_BUFF_KIND.BUFF;
			BattleFxCsvData battleFxCsvData = null;
			if (is_append_card)
			{
				if (card_type == BATTLE5_CARD_TYPE.APPEND_CARD_BLESS)
				{
					kind = BATTLE_BUFF_KIND.DEBUFF;
				}
				if (!isDownState() && !data.isTargetSelf())
				{
					is_played = playBuffAnimation(kind, data.motion_no, start_callback, end_callback);
				}
				if (BattleFxDataContainer.i != null)
				{
					battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.BUFF_RELEASE, BattleDefs.getBattleFxTarget(target_type), new object[]
					{
						(kind != BATTLE_BUFF_KIND.BUFF) ? 0 : 1
					});
				}
				if (battleFxCsvData != null)
				{
					playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
				}
			}
			break;
		}
		// Effect only, keyed by the buff in entry 2 and two -1 values.
		case BATTLE5_RESULT_CMD.BUFF_EFFECT:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			BATTLE_BUFF buff = (BATTLE_BUFF)data.res_cmd[2];
			BattleFxCsvData battleFxCsvData = null;
			if (BattleFxDataContainer.i != null)
			{
				battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.BUFF_EFFECT, BattleDefs.getBattleFxTarget(target_type), new object[]
				{
					(int)buff,
					-1,
					-1
				});
			}
			if (battleFxCsvData != null)
			{
				playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
			}
			break;
		}
		// Reacts only when not down, damage in entry 2 is negative and the target is not on the
		// owner's side. A lethal hit (hp in entry 3 at or below 0) on a non-dummy member with
		// arthur set plays down; otherwise the damage motion plays, counted as dot when the
		// direction has no role. Example: damage -120 and hp 0 on such a member gives the down
		// animation.
		case BATTLE5_RESULT_CMD.DMG:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			long damage = data.res_cmd[2L];
			long hp = data.res_cmd[3L];
			int critical = data.res_cmd[5];
			BATTLE_DMG_TYPE dmg_type = (BATTLE_DMG_TYPE)data.res_cmd[8];
			BATTLE5_MEMBER_TYPE actor_type = BattleDefs.cnvMemberType(data.res_cmd[9]);
			BattleFxCsvData battleFxCsvData = null;
			MemberData found_member;
			if (BattleParamMgr.i != null)
			{
				found_member = BattleParamMgr.i.getMemberData(target_type);
			}
			else
			{
				found_member = null;
			}
			MemberData memberData = found_member;
			if (!isDownState() && damage < 0L && !data.isTargetSelf())
			{
				if (!data.is_dummy && memberData != null && memberData.arthur != null && hp <= 0L)
				{
					is_played = playDownAnimation(start_callback, end_callback);
				}
				if (!is_played)
				{
					bool is_dot = data.role_id < 0;
					is_played = playDamageAnimation(data.motion_no, is_dot, start_callback, end_callback);
				}
			}
			if (BattleFxDataContainer.i != null)
			{
				battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.DAMAGE, BattleDefs.getBattleFxTarget(target_type), new object[]
				{
					damage,
					critical
				});
			}
			if (battleFxCsvData != null)
			{
				playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
			}
			// The actor in entry 9 also gets an ACT effect keyed by command and damage type. Its
			// control comes from BattleModelManage but is replaced by the PvP model manager's
			// result whenever that manager exists, even when that lookup returns null.
			ModelControlBase actor_control = null;
			if (BattleManageBase<BattleModelManage>.instance != null)
			{
				BattleModelManage.ModelInfo modelInfo = BattleManageBase<BattleModelManage>.instance.GetModelInfo(actor_type);
				ModelControlBase info_control;
				if (modelInfo != null)
				{
					info_control = modelInfo.modelControl;
				}
				else
				{
					info_control = null;
				}
				actor_control = info_control;
			}
			if (PvPModelMgr.i != null)
			{
				CharaModel playerModel = PvPModelMgr.i.getPlayerModel(actor_type);
				ModelControlBase player_control;
				if (playerModel != null)
				{
					player_control = playerModel.Control;
				}
				else
				{
					player_control = null;
				}
				actor_control = player_control;
			}
			if (actor_control != null)
			{
				if (BattleFxDataContainer.i != null)
				{
					battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.ACT, BattleDefs.getBattleFxTarget(actor_type), new object[]
					{
						data.res_cmd.cmd,
						dmg_type
					});
				}
				if (battleFxCsvData != null)
				{
					actor_control.playFx(battleFxCsvData.fx_name, actor_type, battleFxCsvData.effect_pos);
				}
			}
			break;
		}
		// A heal that leaves hp above 0 on a downed model, game over included, plays the revival
		// animation.
		case BATTLE5_RESULT_CMD.HEAL:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			long heal = data.res_cmd[2L];
			long hp = data.res_cmd[3L];
			BattleFxCsvData battleFxCsvData = null;
			if (isDownState() && hp > 0L && !data.isTargetSelf())
			{
				is_played = playRevivalAnimation(start_callback, end_callback);
			}
			if (BattleFxDataContainer.i != null)
			{
				battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.HEAL, BattleDefs.getBattleFxTarget(target_type), new object[]
				{
					heal
				});
			}
			if (battleFxCsvData != null)
			{
				playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
			}
			break;
		}
		// Kind comes from entry 4 and the buff from entry 3; only DEBUFF and BAD_STATUS move the
		// body.
		case BATTLE5_RESULT_CMD.BUFF:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			BATTLE_BUFF buff = (BATTLE_BUFF)data.res_cmd[3];
			BATTLE_BUFF_KIND kind = (BATTLE_BUFF_KIND)data.res_cmd[4];
			BattleFxCsvData battleFxCsvData = null;
			if (!isDownState() && !data.isTargetSelf())
			{
				is_played = playBuffAnimation(kind, data.motion_no, start_callback, end_callback);
			}
			if (BattleFxDataContainer.i != null)
			{
				battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.BUFF, BattleDefs.getBattleFxTarget(target_type), new object[]
				{
					(int)buff,
					-1,
					-1
				});
			}
			if (battleFxCsvData != null)
			{
				playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
			}
			break;
		}
		// Works like DMG, but with no is_dummy check before down, critical fixed at 0 in the
		// effect key, and no actor effect.
		case BATTLE5_RESULT_CMD.HP_CUT:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			long damage = data.res_cmd[2L];
			long hp = data.res_cmd[3L];
			BattleFxCsvData battleFxCsvData = null;
			MemberData found_member;
			if (BattleParamMgr.i != null)
			{
				found_member = BattleParamMgr.i.getMemberData(target_type);
			}
			else
			{
				found_member = null;
			}
			MemberData memberData = found_member;
			if (!isDownState() && damage < 0L && !data.isTargetSelf())
			{
				if (memberData != null && memberData.arthur != null && hp <= 0L)
				{
					is_played = playDownAnimation(start_callback, end_callback);
				}
				if (!is_played)
				{
					bool is_dot = data.role_id < 0;
					is_played = playDamageAnimation(data.motion_no, is_dot, start_callback, end_callback);
				}
			}
			if (BattleFxDataContainer.i != null)
			{
				battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.DAMAGE, BattleDefs.getBattleFxTarget(target_type), new object[]
				{
					damage,
					0
				});
			}
			if (battleFxCsvData != null)
			{
				playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
			}
			break;
		}
		// Any kind other than NONE among entries 2 to 4 makes the release a DEBUFF reaction; for
		// example NONE, X, NONE stops at index 1 with DEBUFF. All NONE keeps BUFF, which plays no
		// reaction.
		case BATTLE5_RESULT_CMD.BUFF_RELEASE:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			SKILL_ROLE_KIND_BUFF[] released_kinds = new SKILL_ROLE_KIND_BUFF[]
			{
				(SKILL_ROLE_KIND_BUFF)data.res_cmd[2],
				(SKILL_ROLE_KIND_BUFF)data.res_cmd[3],
				(SKILL_ROLE_KIND_BUFF)data.res_cmd[4]
			};
			BATTLE_BUFF_KIND kind = BATTLE_BUFF_KIND.BUFF;
			BattleFxCsvData battleFxCsvData = null;
			for (int i = 0; i < released_kinds.Length; i++)
			{
				if (released_kinds[i] != SKILL_ROLE_KIND_BUFF.NONE)
				{
					kind = BATTLE_BUFF_KIND.DEBUFF;
					break;
				}
			}
			if (!isDownState() && !data.isTargetSelf())
			{
				is_played = playBuffAnimation(kind, data.motion_no, start_callback, end_callback);
			}
			if (BattleFxDataContainer.i != null)
			{
				battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.BUFF_RELEASE, BattleDefs.getBattleFxTarget(target_type), new object[]
				{
					(kind != BATTLE_BUFF_KIND.BUFF) ? 0 : 1
				});
			}
			if (battleFxCsvData != null)
			{
				playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
			}
			break;
		}
		// Effect only; the revival animation comes from HEAL or notifyRevive, not from here.
		case BATTLE5_RESULT_CMD.SKILL_REVIVE:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			long heal = data.res_cmd[2L];
			BattleFxCsvData battleFxCsvData = null;
			if (BattleFxDataContainer.i != null)
			{
				battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.HEAL, BattleDefs.getBattleFxTarget(target_type), new object[]
				{
					heal
				});
			}
			if (battleFxCsvData != null)
			{
				playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
			}
			break;
		}
		// For ATTACK_BARRIER under a DMG parent, the parent's entry 2 joins the effect key;
		// otherwise that slot is -1.
		case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
		{
			BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
			BATTLE_BUFF buff = (BATTLE_BUFF)data.res_cmd[1];
			int count = data.res_cmd[2];
			int parent_value = -1;
			BattleFxCsvData battleFxCsvData = null;
			if (buff == BATTLE_BUFF.ATTACK_BARRIER)
			{
				if (data.res_cmd_parent != null)
				{
					BATTLE5_RESULT_CMD cmd = data.res_cmd_parent.cmd;
					if (cmd == BATTLE5_RESULT_CMD.DMG)
					{
						parent_value = data.res_cmd_parent[2];
					}
				}
			}
			if (BattleFxDataContainer.i != null)
			{
				battleFxCsvData = BattleFxDataContainer.i.getBattleFxCsvData(BattleFx.TYPE.BUFF_EFFECTCOUNT, BattleDefs.getBattleFxTarget(target_type), new object[]
				{
					(int)buff,
					count,
					parent_value
				});
			}
			if (battleFxCsvData != null)
			{
				playFx(battleFxCsvData.fx_name, target_type, battleFxCsvData.effect_pos);
			}
			break;
		}
		// Always a DEBUFF reaction when not down and not self-targeted.
		case BATTLE5_RESULT_CMD.BUFF_VALUE_UP:
			if (!isDownState() && !data.isTargetSelf())
			{
				is_played = playBuffAnimation(BATTLE_BUFF_KIND.DEBUFF, data.motion_no, start_callback, end_callback);
			}
			break;
		// Plays down only when the loader reports no .txt file for the play list named from the
		// target's action tag and enemy_death.
		case BATTLE5_RESULT_CMD.ENEMY_BREAK:
			if (!isDownState() && !data.isTargetSelf())
			{
				BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(data.res_cmd[0]);
				string actionTag = BattleActionMgr.i.GetActionTag(target_type);
				string playListName = BattleActionMgr.GetPlayListName(actionTag, "enemy_death");
				if (!ServiceLocator<FileLoader>.i.isExistFile(playListName + ".txt"))
				{
					is_played = playDownAnimation(start_callback, end_callback);
				}
			}
			break;
		// TRANCE plays charge and OVER_HEAT plays the damage motion without dot; any other gauge
		// state plays nothing.
		case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE:
			if (!isDownState() && !data.isTargetSelf())
			{
				ENEMY_TRANCE_GAUGE_STATE gauge_state = (ENEMY_TRANCE_GAUGE_STATE)data.res_cmd[1];
				switch (gauge_state)
				{
				case ENEMY_TRANCE_GAUGE_STATE.TRANCE:
					is_played = playChargeAnimation(start_callback, end_callback);
					break;
				case ENEMY_TRANCE_GAUGE_STATE.OVER_HEAT:
					is_played = playDamageAnimation(data.motion_no, false, start_callback, end_callback);
					break;
				}
			}
			break;
		}
		if (!is_played)
		{
			if (start_callback != null)
			{
				start_callback(true);
			}
			if (end_callback != null)
			{
				end_callback();
			}
		}
	}
	/// <summary>
	/// Arms a switch from the idle loop to the free motion at the end of the current idle cycle. It
	/// returns false unless the model is in wait, the clip exists and the loop time, reduced into
	/// one cycle, lies in the first half. Example: length 2 and time 5.0 reduce to 1.0, which is
	/// not over 1.0, so it goes on.
	/// </summary>
	public bool SettingWait2Free(System.Action callback)
	{
		if (m_now_anim_type != ModelCmnAnimData.ANIMATION_TYPE.wait)
		{
			return false;
		}
		if (m_modelAnimation.model_animation == null)
		{
			return false;
		}
		string motionName = m_cmn_anim_data.GetMotionName(ModelCmnAnimData.ANIMATION_TYPE.wait);
		if (string.IsNullOrEmpty(motionName))
		{
			return false;
		}
		AnimationState animationState = m_modelAnimation.model_animation[motionName];
		float time = animationState.time;
		while (time > animationState.length)
		{
			time -= animationState.length;
		}
		if (time > animationState.length * 0.5f)
		{
			return false;
		}
		// The wait clip is set to play once and restarted with ChangeWaitFree as its end callback;
		// the saved time is then restored so the cycle carries on where it was.
		animationState.wrapMode = WrapMode.Once;
		if (m_modelAnimation.ChangeAnimation(motionName, new System.Action(ChangeWaitFree), 0f))
		{
			setStatus(ModelControlBase.STATUS.FREE);
			end2waitCallback = callback;
			animationState.time = time;
		}
		return true;
	}
	/// <summary>
	/// Sets the wait clip to loop again, then plays free forced, falling back to a forced wait if
	/// free fails. End2WaitCallback later runs the callback given to SettingWait2Free, clears FREE
	/// and returns to wait.
	/// </summary>
	public void ChangeWaitFree()
	{
		string motionName = m_cmn_anim_data.GetMotionName(ModelCmnAnimData.ANIMATION_TYPE.wait);
		if (string.IsNullOrEmpty(motionName))
		{
			return;
		}
		m_modelAnimation.model_animation[motionName].wrapMode = WrapMode.Loop;
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.free, delegate(bool result)
		{
			if (!result)
			{
				playWaitAnimation(true, false);
			}
		}, new System.Action(End2WaitCallback), 0f, true);
	}
	/// <summary>
	/// Undoes SettingWait2Free while still FREE. The wait clip loops again, the pending
	/// ChangeWaitFree end callback and the stored callback are dropped without running, and status
	/// returns to NONE.
	/// </summary>
	public void CancelWaitFree()
	{
		if (m_status != ModelControlBase.STATUS.FREE)
		{
			return;
		}
		string motionName = m_cmn_anim_data.GetMotionName(ModelCmnAnimData.ANIMATION_TYPE.wait);
		if (string.IsNullOrEmpty(motionName))
		{
			return;
		}
		m_modelAnimation.model_animation[motionName].wrapMode = WrapMode.Loop;
		m_modelAnimation.set_end_callback = null;
		end2waitCallback = null;
		clearStatus();
	}
	/// <summary>
	/// Works only from NONE; otherwise res_callback gets false. STEP_BACK is set in the start
	/// callback even when the start failed.
	/// </summary>
	public void ChangeStepBack(System.Action<bool> res_callback)
	{
		if (m_status == ModelControlBase.STATUS.NONE)
		{
			playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.step_back, delegate(bool result)
			{
				setStatus(ModelControlBase.STATUS.STEP_BACK);
				if (res_callback != null)
				{
					res_callback(result);
				}
			}, new System.Action(End2StepBackWaitCallback), 0f, false);
		}
		else if (res_callback != null)
		{
			res_callback(false);
		}
	}
	/// <summary>
	/// Works only from STEP_BACK; the step-in clip ends in End2WaitCallback, which clears
	/// STEP_BACK.
	/// </summary>
	public void ChangeStepIn(System.Action<bool> res_callback)
	{
		if (m_status == ModelControlBase.STATUS.STEP_BACK)
		{
			playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.step_in, delegate(bool result)
			{
				if (res_callback != null)
				{
					res_callback(result);
				}
			}, new System.Action(End2WaitCallback), 0f, false);
		}
		else if (res_callback != null)
		{
			res_callback(false);
		}
	}
	/// <summary>
	/// Moves to the placement slot for USER1 to USER4 or ENEMY1; any other owner keeps its
	/// position. Does nothing without a placement manager.
	/// </summary>
	public void ReflectPlacement(BATTLE5_MEMBER_TYPE owner_type)
	{
		BattlePlacementManage placement = BattleManageBase<BattlePlacementManage>.instance;
		if (placement == null)
		{
			return;
		}
		Vector3 position = base.transform.position;
		switch (owner_type)
		{
		case BATTLE5_MEMBER_TYPE.USER1:
		case BATTLE5_MEMBER_TYPE.USER2:
		case BATTLE5_MEMBER_TYPE.USER3:
		case BATTLE5_MEMBER_TYPE.USER4:
			position = placement.GetPlayerPosition(owner_type);
			break;
		case BATTLE5_MEMBER_TYPE.ENEMY1:
			position = placement.GetEnemyPosition();
			break;
		}
		base.transform.position = position;
	}
	/// <summary>
	/// The stored callback is cleared before it runs, so a callback set during the run survives and
	/// the old one cannot run twice.
	/// </summary>
	private void End2WaitCallback()
	{
		if (m_end2wait_callback != null)
		{
			System.Action end2wait_callback = m_end2wait_callback;
			m_end2wait_callback = null;
			end2wait_callback();
		}
		// DAMAGE, STEP_BACK and FREE end with their clip; any other status carries on under the
		// forced wait that follows.
		switch (m_status)
		{
		case ModelControlBase.STATUS.STEP_BACK:
		case ModelControlBase.STATUS.DAMAGE:
		case ModelControlBase.STATUS.FREE:
			clearStatus();
			break;
		}
		playWaitAnimation(true, false);
	}
	/// <summary>
	/// A GAMEOVER set while the down clip played, as notifyGameOver does, leads on to the death
	/// clip instead of the down loop.
	/// </summary>
	private void End2DownLoopCallback()
	{
		if (m_down_end_callback != null)
		{
			System.Action down_end_callback = m_down_end_callback;
			m_down_end_callback = null;
			down_end_callback();
		}
		switch (m_status)
		{
		case ModelControlBase.STATUS.DOWN:
			playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.down_loop, null, null, 0f, true);
			break;
		case ModelControlBase.STATUS.GAMEOVER:
			playDeathAnimation(null);
			break;
		}
	}
	private void End2DeathLoopCallback()
	{
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.death_loop, null, null, 0f, true);
	}
	/// <summary>
	/// Plays wait first. Then, if the status is still STEP_BACK and the model root exists, it
	/// shifts this object 3 units backwards along its facing. STEP_BACK stays set so that
	/// ChangeStepIn can follow.
	/// </summary>
	private void End2StepBackWaitCallback()
	{
		playWaitAnimation(true, false);
		Transform root_transform = m_modelAnimation.model_root;
		ModelControlBase.STATUS status = m_status;
		if (status != ModelControlBase.STATUS.STEP_BACK)
		{
		}
		else
		{
			if (root_transform != null)
			{
				base.transform.position += base.transform.rotation * Vector3.back * 3f;
			}
		}
	}
	private void End2WinWaitCallback()
	{
		if (m_win_end_callback != null)
		{
			System.Action win_end_callback = m_win_end_callback;
			m_win_end_callback = null;
			win_end_callback();
		}
		playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.win_loop, null, null, 0f, true);
	}
	private void RevivalEndCallback()
	{
		if (m_revival_end_callback != null)
		{
			System.Action revival_end_callback = m_revival_end_callback;
			m_revival_end_callback = null;
			revival_end_callback();
		}
		clearStatus();
		playWaitAnimation(true, false);
	}
	/// <summary>
	/// Ignored while already reviving. A downed or game-over model plays revival; any other returns
	/// to NONE and a forced wait.
	/// </summary>
	public void notifyRevive()
	{
		if (isReviveState())
		{
			return;
		}
		if (isDownState())
		{
			playRevivalAnimation(null, null);
		}
		else
		{
			clearStatus();
			playWaitAnimation(true, false);
		}
	}
	/// <summary>
	/// Ignored while down or game over unless forced.
	/// </summary>
	public void notifyDown(bool is_force = false)
	{
		if (!is_force && isDownState())
		{
			return;
		}
		playDownAnimation(null, null);
	}
	/// <summary>
	/// When already down, this switches to GAMEOVER and starts death at once only if the down loop
	/// is playing; otherwise End2DownLoopCallback starts it when the down clip ends. When not down,
	/// it plays down and, if is_gameover, sets GAMEOVER once that starts, so the same handler
	/// follows with death. With is_gameover false only the down animation plays.
	/// </summary>
	public void notifyGameOver(bool is_gameover = true)
	{
		if (isDownState())
		{
			setStatus(ModelControlBase.STATUS.GAMEOVER);
			ModelCmnAnimData.ANIMATION_TYPE now_anim_type = m_now_anim_type;
			if (now_anim_type != ModelCmnAnimData.ANIMATION_TYPE.down_loop)
			{
			}
			else
			{
				playDeathAnimation(null);
			}
		}
		else
		{
			playDownAnimation(delegate(bool result)
			{
				if (is_gameover)
				{
					setStatus(ModelControlBase.STATUS.GAMEOVER);
				}
			}, null);
		}
	}
}
