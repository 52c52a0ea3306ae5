/*
 * Receives animation-event callbacks for one model and turns their parameter strings into effects,
 * sounds, screen fades, map changes and material or rim-light changes. Most handlers split the
 * string with AnimationEventDefs.getParamList, resolve a child node with GetNodeTransform, and
 * then hand the work to the EffectMgr, SoundMgr, ScreenEffectMgr or MapLoader singletons. Effects
 * are created asynchronously, so loop, follow and node buddy effects are tracked in keyed
 * collections: the handler reserves or checks a key, the creation callback fills in the object,
 * and the delete handlers or OnDestroy remove it. Arthur voices work only after arthur_type has
 * been set to a non-NULL value, which builds the table from event id to voice key; member_type and
 * costume_id feed the voice and burst lookups.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using battle;

/// <summary>
/// Handlers return false when the parameters are unusable or a required manager is missing. They
/// return true once the work has been requested or deliberately skipped.
/// </summary>
public class AnimationEventCall : INSMonoBehaviour
{
	/// <summary>
	/// Null is tolerated by CreateFollowEffectAutoDel and StopLoopAnimation, but _isPlayDamageVoice
	/// reads now_anim from it without a check.
	/// </summary>
	public	ModelAnimation	model_animation;			// ModelAnimationコンポーネント

	/// <summary>
	/// Selects the member data for burst checks, the player-only voice check and the slot in the
	/// damage-voice flags.
	/// </summary>
	private	BATTLE5_MEMBER_TYPE		m_member_type   = BATTLE5_MEMBER_TYPE.NONE;		// メンバータイプ
	// アルサー情報
	private	ARTHUR_TYPE		m_arthur_type = ARTHUR_TYPE.NULL;
	/// <summary>
	/// Passed together with the arthur type to every voice lookup and playback.
	/// </summary>
	private	int				m_costume_id = 0;

	/// <summary>
	/// Keyed by the serial id given in the loop-effect parameters. A null value means the creation
	/// request is still pending.
	/// </summary>
	SortedList<int, GameObject>	m_loop_effect_list = new SortedList<int, GameObject>();	// ループエフェクト格納用
	/// <summary>
	/// Keyed by effect name, so each name has at most one live follow effect.
	/// </summary>
	Dictionary<string,GameObject>	followEffectList = new Dictionary<string, GameObject>();// 追従エフェクトリスト
	/// <summary>
	/// Maps an animation event id to the voice key string that the voice container and Sound
	/// resolve.
	/// </summary>
	Dictionary<int,string>			arthur_voice_list = new Dictionary<int, string>();		// アルサーボイスリスト
	/// <summary>
	/// Event ids listed here are voiced only when the member type is a player member.
	/// </summary>
	List<int>						member_check_list = new List<int>();					// メンバーステートチェックリスト

	/// <summary>
	/// Resolved and cached by the change_face_uv getter; read it through that getter first so the
	/// field is set.
	/// </summary>
	private	ChangeFaceUV	m_change_face_uv	= null;

	/// <summary>
	/// Both controls are cached scene-wide lookups and are searched again on each access while they
	/// are still null.
	/// </summary>
	private	MapRGBControl	m_map_rgb_control	= null;
	private	MotionBlurControl	m_blur_control	= null;

	/// <summary>
	/// Holds only node buddy effects, keyed by effect name. A null value marks a pending creation.
	/// </summary>
	SortedList<string, GameObject>	buddyEffectList = new SortedList<string, GameObject>();


	// 属性
	public BATTLE5_MEMBER_TYPE member_type				{ set{ m_member_type = value;} }
	// アルサー情報
	public ARTHUR_TYPE arthur_type						{ set
	{
		// Setting NULL empties the voice table but leaves member_check_list as it is.
		if ( value == ARTHUR_TYPE.NULL )
		{
			arthur_voice_list.Clear();
		}
		else
		if ( m_arthur_type == ARTHUR_TYPE.NULL )
		{
			// 初回時のみここで作る
			SortedList<string, BattleVoiceCsvData> csv_data = TSingleton<BattleVoiceCsvDataContainer>.instance != null ? TSingleton<BattleVoiceCsvDataContainer>.instance.datacontainer : null;
			// The table is rebuilt from scratch on each transition from NULL to a non-NULL type.
			arthur_voice_list.Clear();
			if ( csv_data != null )
			{
				// Rows with a null value or a negative event_id are skipped. Two rows with the
				// same event_id would make Dictionary.Add throw.
				foreach ( var csv in csv_data )
				{
					BattleVoiceCsvData data = csv.Value;
					if ( data == null )	continue;
					if ( data.event_id < 0 ) continue;
					arthur_voice_list.Add( data.event_id, data.id );
				}
			}
			else
			{
				// Fallback table used when the voice container or its data is unavailable.
				arthur_voice_list.Add(20010, "NORMAL_ATTACK");
				arthur_voice_list.Add(20020, "SKILL_ATTACK");
				arthur_voice_list.Add(20030, "SKILL_BUFF");
				arthur_voice_list.Add(20040, "SKILL_DEBUFF");
				arthur_voice_list.Add(20050, "SKILL_SP_FIRE");
				arthur_voice_list.Add(20060, "SKILL_SP_ICE");
				arthur_voice_list.Add(20070, "SKILL_SP_WIND");
				arthur_voice_list.Add(20080, "SKILL_SP_LIGHT");
				arthur_voice_list.Add(20090, "SKILL_SP_DARK");
				arthur_voice_list.Add(20100, "SKILL_SP_RECOVERY");
				arthur_voice_list.Add(20110, "SKILL_SP_BUFF");
				arthur_voice_list.Add(20120, "SKILL_SP_DEBUFF");
				arthur_voice_list.Add(20130, "DAMAGE1");
				arthur_voice_list.Add(20140, "DAMAGE2");
				arthur_voice_list.Add(20150, "WIN");
				arthur_voice_list.Add(20160, "LOSE");
				arthur_voice_list.Add(30010, "Explore_Start");
				arthur_voice_list.Add(30020, "Explore_Clear");
				arthur_voice_list.Add(30030, "Explore_Dash_01");
				arthur_voice_list.Add(30040, "Explore_Dash_02");
				arthur_voice_list.Add(30050, "Explore_Dash_03");
				arthur_voice_list.Add(30060, "Explore_Dash_04");
			}

			//メンバー判定
			//勝利セリフ
			member_check_list.Add( 20150 );
		}
		// The table is built only when the previous type was NULL, so switching directly between
		// two non-NULL types keeps the existing table.
		m_arthur_type = value;
	} }

	public int costume_id								{ set{ m_costume_id = value;} }


	public ChangeFaceUV	change_face_uv
	{
		get
		{
			// The first access searches this object and its children. If none is found, a
			// ChangeFaceUV is added to this object, so later calls reuse it.
			if( m_change_face_uv == null )
			{
				m_change_face_uv = base.gameObject.GetComponentInChildren<ChangeFaceUV>();
				if( m_change_face_uv == null )
				{
					// ない場合は入れておこう
					m_change_face_uv = base.gameObject.AddComponent<ChangeFaceUV>();
				}
			}
			return m_change_face_uv;
		}
	}


	public MapRGBControl	map_rgb_control
	{
		get
		{
			if( m_map_rgb_control == null )
			{
				// Scene-wide search that returns null when no MapRGBControl exists; callers treat
				// null as failure.
				m_map_rgb_control = FindObjectOfType(typeof(MapRGBControl)) as MapRGBControl;
			}
			return m_map_rgb_control;
		}
	}
	public MotionBlurControl	blur_control
	{
		get
		{
			if( m_blur_control == null )
			{
				// Same lazy scene lookup as map_rgb_control.
				m_blur_control = FindObjectOfType(typeof(MotionBlurControl)) as MotionBlurControl;
			}
			return m_blur_control;
		}
	}

	/// <summary>
	/// 卸処理.
	/// </summary>
	protected override void OnDestroy()
	{
		// ループエフェクト削除
		IList<GameObject> loop_effect_list = m_loop_effect_list.Values;
		// Entries still pending are null here. Clearing the list afterwards makes any late
		// creation callback destroy its object on arrival, because the id is gone.
		for(int i = 0;i<loop_effect_list.Count;i++)
		{
			GameObject.Destroy(loop_effect_list[i]);
		}
		m_loop_effect_list.Clear();

		// 追従エフェクトリストリセット
		foreach (GameObject go in followEffectList.Values) {
			if (go != null) {
				GameObject.Destroy(go);
			}
		}
		followEffectList.Clear ();

		// バディーエフェクトリストリセット
		DeleteBuddyEffect();

		// Base cleanup runs only after all tracked effects are released.
		base.OnDestroy();
	}

	/// <summary>
	/// 保持する全てのバディーエフェクトを削除.
	/// </summary>
	public void DeleteBuddyEffect()
	{
		// バディーエフェクト削除
		IList<GameObject> buddy_effect_list = buddyEffectList.Values;
		// Clearing the collection also makes pending CreateNodeBuddyEffect callbacks destroy their
		// objects when they arrive.
		for(int i = 0;i<buddy_effect_list.Count;i++)
		{
			GameObject.Destroy(buddy_effect_list[i]);
		}
		buddyEffectList.Clear();
	}

	/// <summary>
	/// エフェクト削除.
	/// </summary>
	/// <returns></returns>
	public void
	DeleteEffect( string param )
	{
		// An empty param asks EffectMgr to destroy everything, then empties the three local
		// tracking collections without destroying their entries here.
		if ( string.IsNullOrEmpty( param ) )
		{
			TSingleton<EffectMgr>.instance.execDestroy();
			m_loop_effect_list.Clear();
			followEffectList.Clear();
			buddyEffectList.Clear();
			return;
		}

		// Each element is treated as an effect name and destroyed through EffectMgr with the flag
		// set to true.
		List<string> param_list = animation_event.AnimationEventDefs.getParamList( param );
		for( int i = 0; i < param_list.Count; i++ )
		{
			TSingleton<EffectMgr>.instance.execDestroy( param_list [ i ], true );
		}
	}

	/// <summary>
	/// エフェクト表示.
	/// </summary>
	/// <returns></returns>
	public bool
	CreateEffect(string param)
	{
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1)
		{
			return false;
		}

		// Layout rule shared by the one-shot effect handlers: the last element is the effect name
		// and the first is the node when there are two or more. For example, [node, fx] spawns fx
		// at node, and [fx] passes an empty node name.
		string effect_name			= param_list[param_list.Count-1];
		string node_name			= (param_list.Count >= 2)	? param_list[0]	: string.Empty;
		// Position and rotation are captured when the request is made. This effect is not
		// parented, so it stays where it spawned.
		Transform node_transform	= animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);

		TSingleton<EffectMgr>.instance.create3DAsync(
			effect_name,
			node_transform.position, node_transform.rotation, null, 0.0f,
			(_AnimationEventCall)=>{

				// Ownership of the spawned object passes to EffectMgr for cleanup.
				TSingleton<EffectMgr>.instance.registDestory(_AnimationEventCall);
			});

		return true;
	}

	/// <summary>
	/// 2Dエフェクト表示.
	/// </summary>
	/// <returns></returns>
	public bool
	CreateEffect2D(string param)
	{
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		List<string> param_list = animation_event.AnimationEventDefs.getParamList( param );
		if(param_list.Count < 1)
		{
			return false;
		}
		string effect_name = param_list[param_list.Count-1];
		// The anchor comes from the first element when there are at least two, otherwise the
		// effect is centred.
		Global.ANCHOR anch = param_list.Count >= 2 ? animation_event.AnimationEventDefs.GlobalAnchorType(param_list[0]) : Global.ANCHOR.C;

		// 2D effects are placed on the N_BG layer with the same ownership handoff as 3D ones.
		TSingleton<EffectMgr>.instance.create2DAsync(
			effect_name,
			anch,
			Global.LAYER.N_BG,
			0f,
			(_AnimationEventCall)=>{
			TSingleton<EffectMgr>.instance.registDestory( _AnimationEventCall );
			});

		return true;
	}

	/// <summary>
	/// ノード固定エフェクト表示.
	/// </summary>
	/// <returns></returns>
	public bool
	CreateNodeEffect(string param)
	{
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1)
		{
			return false;
		}

		string effect_name			= param_list[param_list.Count-1];
		string node_name			= (param_list.Count >= 2)	? param_list[0]	: string.Empty;
		Transform node_transform	= animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);

		// The callback sets the position and rotation again before parenting, because the node may
		// have moved while the effect was loading.
		TSingleton<EffectMgr>.instance.create3DAsync(
			effect_name,
			node_transform.position, node_transform.rotation, null, 0.0f,
			(_AnimationEventCall)=>{
				if( _AnimationEventCall == null ) return;
				_AnimationEventCall.transform.position = node_transform.position;
				_AnimationEventCall.transform.rotation = node_transform.rotation;
				// Parenting makes the effect follow the node from then on.
				_AnimationEventCall.transform.parent = node_transform;
				TSingleton<EffectMgr>.instance.registDestory(_AnimationEventCall);
			});

		return true;
	}

	/// <summary>
	/// 追加エフェクト表示（animationを停止すると削除）.
	/// </summary>
	/// <returns></returns>
	public bool CreateFollowEffectAutoDel(string param)
	{
		// The key is parsed again the same way CreateFollowEffect does, so it matches the name
		// under which the effect is stored.
		if (CreateFollowEffect (param)) {

			List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
			string key = param_list[(param_list.Count-1)];
			if (model_animation != null) {

				// The effect is still created and true is returned even when model_animation is
				// null; only the auto-delete registration is skipped.
				model_animation.AddFollowEffectAutoDel(key);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// 追加エフェクト表示
	/// </summary>
	/// <returns></returns>
	public bool CreateFollowEffect(string param)
	{
		if( string.IsNullOrEmpty( param ) )
		{
			return false;
		}
		List<string>	param_list = animation_event.AnimationEventDefs.getParamList( param );
		if( param_list.Count < 1 )
		{
			return false;
		}
		string	effect_name			= param_list[param_list.Count-1];
		string	node_name			= param_list.Count >= 2 ? param_list[0] : string.Empty;
		Transform node_trans		= animation_event.AnimationEventDefs.GetNodeTransform( this.gameObject, node_name );

		// The replacement check runs inside the callback. If two requests for one name are
		// pending, the later arrival destroys the earlier one.
		TSingleton<EffectMgr>.instance.create3DAsync(
			effect_name,
			node_trans.position, node_trans.rotation, null, 0.0f,
			(_AnimationEventCall)=>{
				if( _AnimationEventCall == null ) return;
				_AnimationEventCall.transform.position = node_trans.position;
				_AnimationEventCall.transform.rotation = node_trans.rotation;
				_AnimationEventCall.transform.parent = node_trans;

				//すでに同じ名前で登録されているエフェクトは削除してから登録
				if(followEffectList.ContainsKey(effect_name))
				{
					GameObject remove_go = followEffectList[effect_name];
					if(remove_go != null)
					{
						GameObject.Destroy(remove_go);
					}
					followEffectList.Remove(effect_name);
				}
				// Add cannot collide here because any entry with the same name was removed just
				// above.
				followEffectList.Add( effect_name, _AnimationEventCall );

				TSingleton<EffectMgr>.instance.registDestory(_AnimationEventCall);
			});

		return true;
	}
	/// <summary>
	/// 追加エフェクト削除
	/// </summary>
	/// <param name="param"></param>
	/// <returns></returns>
	public void DeleteFollowEffect(string param)
	{
		if( string.IsNullOrEmpty( param ) )
		{
			return;
		}

		List<string>	param_list = animation_event.AnimationEventDefs.getParamList( param );
		if( param_list.Count < 1 )
		{
			return;
		}
		// Only the last element matters, so both [node, fx] and [fx] delete fx.
		string	effect_name = param_list [param_list.Count-1];

		if (followEffectList.ContainsKey (effect_name))
		{
			GameObject go = followEffectList [effect_name];
			if( go != null )
			{
				GameObject.Destroy( go );
			}
			followEffectList.Remove(effect_name);
		}
	}

	/// <summary>
	/// ループエフェクト表示.
	/// </summary>
	/// <returns></returns>
	public bool
	CreateLoopEffect(string param)
	{
		// 設定値確認
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		// 設定値リストを取得
		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		// A loop effect needs at least [fx, id]; with three or more elements the layout is [node,
		// fx, ..., id].
		if(param_list.Count < 2)
		{
			return false;
		}

		// ループ停止を行うための連番を取得
		int id = Global.parseInt(param_list[param_list.Count-1], -1);
		if(id < 0)
		{
			return false;
		}

		// 既に再生中の場合
		if(m_loop_effect_list.ContainsKey(id))
		{
			return true;
		}

		// The placeholder is reserved before the async create, so duplicates are rejected while
		// the effect is loading and a delete can cancel it early.
		m_loop_effect_list.Add(id, null);

		string effect_name			= (param_list.Count >= 3)	? param_list[1]	: param_list[0];
		string node_name			= (param_list.Count >= 3)	? param_list[0]	: string.Empty;
		Transform node_transform	= animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);

		TSingleton<EffectMgr>.instance.create3DAsync(
			effect_name,
			node_transform.position, node_transform.rotation, null, 0.0f,
			(_AnimationEventCall)=>{
				// A failed creation frees the id so that a later event can try again.
				if(_AnimationEventCall == null)
				{
					m_loop_effect_list.Remove(id);
					return;
				}

				// A missing id means DeleteLoopEffect, DeleteEffect or OnDestroy ran while the
				// effect was loading, so the late object is discarded.
				if(!m_loop_effect_list.ContainsKey(id))
				{
					GameObject.Destroy(_AnimationEventCall);
					return;
				}
				// From here on, DeleteLoopEffect can destroy the real object.
				m_loop_effect_list[id] = _AnimationEventCall;

				TSingleton<EffectMgr>.instance.registDestory(_AnimationEventCall);
			});

		return true;
	}

	/// <summary>
	/// ノードループエフェクト表示.
	/// </summary>
	/// <returns></returns>
	public bool
	CreateNodeLoopEffect(string param)
	{
		// 設定値確認
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		// 設定値リストを取得
		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		if(param_list.Count < 2)
		{
			return false;
		}

		// ループ停止を行うための連番を取得
		int id = Global.parseInt(param_list[param_list.Count - 1], -1);
		if (id < 0)
		{
			return false;
		}

		// 既に再生中の場合
		if (m_loop_effect_list.ContainsKey(id))
		{
			return true;
		}

		m_loop_effect_list.Add(id, null);

		// Same parameter layout and id reservation as CreateLoopEffect, but the object is attached
		// to the node.
		string	effect_name		= (param_list.Count >= 3)	? param_list[1]	: param_list[0];
		string	node_name		= (param_list.Count >= 3)	? param_list[0]	: string.Empty;
		Transform node_transform	= animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);

		TSingleton<EffectMgr>.instance.create3DAsync(
			effect_name,
			node_transform.position, node_transform.rotation, null, 0.0f,
			(_AnimationEventCall)=>{
				if(_AnimationEventCall == null)
				{
					m_loop_effect_list.Remove(id);
					return;
				}

				if(!m_loop_effect_list.ContainsKey(id))
				{
					GameObject.Destroy(_AnimationEventCall);
					return;
				}
				// The object is stored before it is positioned and parented, so a delete after
				// this point finds the real object.
				m_loop_effect_list[id] = _AnimationEventCall;

				_AnimationEventCall.transform.position = node_transform.position;
				_AnimationEventCall.transform.rotation = node_transform.rotation;
				_AnimationEventCall.transform.parent = node_transform;

				TSingleton<EffectMgr>.instance.registDestory(_AnimationEventCall);
			});

		return true;
	}

	/// <summary>
	/// Stops a loop effect by the serial id in the last element; other elements are ignored.
	/// </summary>
	public void DeleteLoopEffect(string param)
	{
		// 設定値確認
		if (string.IsNullOrEmpty(param))
		{
			return;
		}

		// 設定値リストを取得
		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		if (param_list.Count < 1)
		{
			return;
		}

		// ループ停止を行うための連番を取得
		int id = Global.parseInt(param_list[param_list.Count - 1], -1);
		if (!m_loop_effect_list.ContainsKey(id))
		{
			return;
		}
		// If creation is still pending the value is null. Removing the key makes the callback
		// destroy the object when it arrives.
		GameObject.Destroy(m_loop_effect_list[id]);
		m_loop_effect_list.Remove(id);
	}

	/// <summary>
	/// バディーエフェクト表示
	/// </summary>
	/// <returns></returns>
	public bool
	CreateBuddyEffect(string param)
	{
		// 設定値確認
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		// 設定値リストを取得
		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		if(param_list.Count < 2)
		{
			return false;
		}

		// Layouts are [fx, limit] or [node, fx, limit]. This variant does not track the effect in
		// buddyEffectList, so DeleteBuddyEffect does not reach it; EffectMgr owns it.
		string effect_name		= (3 <= param_list.Count)	? param_list[1]	: param_list[0];
		string node_name		= (3 <= param_list.Count)	? param_list[0]	: string.Empty;
		// An unparseable limit becomes 0, which disables the burst check.
		int limit_id			= (3 <= param_list.Count)	? Global.parseInt(param_list[2], 0)	: Global.parseInt(param_list[1], 0);// 0は限界突破しているかどうか

		// 限界突破用チェック
		if (limit_id == 1)
		{
			// With limit 1 the effect is created only while the member's arthur is in BURST. For
			// example, [node, fx, 1] with a non-BURST gauge returns true without spawning. Missing
			// member data lets the effect through.
			var member_data = TSingleton<BattleParamMgr>.instance != null ? TSingleton<BattleParamMgr>.instance.getMemberData( m_member_type ) : null;
			if ( member_data != null && member_data.arthur != null && member_data.arthur.burst_state != USER_BURST_GAUGE_STATE.BURST )
			{
				return true;
			}
		}

		Transform node_transform = animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);
		TSingleton<EffectMgr>.instance.create3DAsync(
			effect_name,
			node_transform.position, node_transform.rotation, null, 0.0f,
			(_AnimationEventCall)=>{
				TSingleton<EffectMgr>.instance.registDestory(_AnimationEventCall);
			});

		return true;
	}

	/// <summary>
	/// ノードバディーエフェクト表示
	/// </summary>
	/// <returns></returns>
	public bool
	CreateNodeBuddyEffect(string param)
	{
		// 設定値確認
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		// 設定値リストを取得
		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		if(param_list.Count < 2)
		{
			return false;
		}
		// Unlike CreateBuddyEffect, element 0 is always the node and element 1 the effect, so a
		// two-element list means [node, fx] with no limit.
		string	effect_name		= param_list[1];
		string	node_name		= param_list[0];
		int limit_id			= (3 <= param_list.Count) ? Global.parseInt(param_list[2], 0) : 0;			// 0は限界突破しているかどうか

		// 既に登録済みの場合は弾く
		if (buddyEffectList.ContainsKey(effect_name))
		{
			return true;
		}

		// 限界突破用チェック
		if (limit_id == 1)
		{
			var member_data = TSingleton<BattleParamMgr>.instance != null ? TSingleton<BattleParamMgr>.instance.getMemberData( m_member_type ) : null;
			if ( member_data != null && member_data.arthur != null && member_data.arthur.burst_state != USER_BURST_GAUGE_STATE.BURST )
			{
				return true;
			}
		}

		// Placeholder reserved before the async create, following the same pending-entry rule as
		// loop effects.
		buddyEffectList.Add(effect_name, null);
		Transform node_transform = animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);
		TSingleton<EffectMgr>.instance.create3DAsync(
			effect_name,
			node_transform.position, node_transform.rotation, null, 0.0f,
			(_AnimationEventCall) => {
				if(_AnimationEventCall == null)
				{
					// A failed creation frees the name so that a later event can try again.
					buddyEffectList.Remove(effect_name);
					return;
				}
				if(!buddyEffectList.ContainsKey(effect_name))
				{
					// A missing key means a delete ran while loading, so the late object is
					// discarded.
					GameObject.Destroy(_AnimationEventCall);
					return;
				}

				buddyEffectList[effect_name] = _AnimationEventCall;
				_AnimationEventCall.transform.position = node_transform.position;
				_AnimationEventCall.transform.rotation = node_transform.rotation;
				_AnimationEventCall.transform.parent = node_transform;

				TSingleton<EffectMgr>.instance.registDestory(_AnimationEventCall);
			});

		return true;
	}

	/// <summary>
	/// バディーエフェクト削除
	/// </summary>
	/// <returns></returns>
	public void DeleteBuddyEffect(string param)
	{
		// 設定値が空の場合、全てのバディーエフェクトを削除、登録削除
		if(string.IsNullOrEmpty(param))
		{
			// An empty param behaves like the parameterless DeleteBuddyEffect.
			IList<GameObject> buddy_effect_list = buddyEffectList.Values;
			for(int i = 0;i<buddy_effect_list.Count;i++)
			{
				GameObject.Destroy(buddy_effect_list[i]);
			}
			buddyEffectList.Clear();
			return;
		}

		// 設定値リストを取得
		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1)
		{
			return;
		}

		// The last element is the effect name, matching the name used as the key in
		// CreateNodeBuddyEffect.
		string effect_name			= param_list[param_list.Count-1];
		if(buddyEffectList.ContainsKey(effect_name))
		{
			GameObject go = buddyEffectList[effect_name];
			if(go != null)
			{
				GameObject.Destroy(go);
			}
			buddyEffectList.Remove(effect_name);
		}
	}

	/// <summary>
	/// 表情差分切り替え.
	/// </summary>
	/// <returns></returns>
	public bool
	ChangeFace(int index)
	{
		// Calling the getter resolves or adds the component and caches it, which is why the field
		// can be used directly afterwards.
		if(change_face_uv == null)
		{
			return false;
		}

		return m_change_face_uv.ChangeUV(index);
	}

	/// <summary>
	/// フェードアウト(ホワイト).
	/// </summary>
	/// <returns></returns>
	public void
	WhiteOut( float time )
	{
		// Fades white from transparent to opaque; WhiteIn runs the same colours in reverse.
		_fade( new Color(1f,1f,1f,0f), new Color(1f,1f,1f,1f), time );
	}

	/// <summary>
	/// フェードイン(ホワイト).
	/// </summary>
	/// <returns></returns>
	public void
	WhiteIn( float time )
	{
		_fade( new Color(1f,1f,1f,1f), new Color(1f,1f,1f,0f), time );
	}

	/// <summary>
	/// フェードアウト(ブラック).
	/// </summary>
	/// <returns></returns>
	public void
	BlackOut( float time )
	{
		// Same pattern as the white fades, using black.
		_fade( new Color(0f,0f,0f,0f), new Color(0f,0f,0f,1f), time );
	}

	/// <summary>
	/// フェードイン(ブラック).
	/// </summary>
	/// <returns></returns>
	public void
	BlackIn( float time )
	{
		_fade( new Color(0f,0f,0f,1f), new Color(0f,0f,0f,0f), time );
	}

	/// <summary>
	/// サウンド削除.
	/// </summary>
	/// <returns></returns>
	public bool
	DeleteSound()
	{
		if(ServiceLocator<SoundMgr>.instance == null)
		{
			return false;
		}
		// Stops every sound that SoundMgr manages, not only sounds started by this object.
		ServiceLocator<SoundMgr>.instance.execDestroy();
		return true;
	}

	/// <summary>
	/// SE削除.
	/// </summary>
	/// <returns></returns>
	public bool
	DeleteSE(int id)
	{
		if(ServiceLocator<SoundMgr>.instance == null)
		{
			return false;
		}
		ServiceLocator<SoundMgr>.instance.execDestroy(Sound.SOUND_CATEGORY.SE, id);
		return true;
	}

	/// <summary>
	/// ボイス削除.
	/// </summary>
	/// <returns></returns>
	public bool
	DeleteVoice(int id)
	{
		if(ServiceLocator<SoundMgr>.instance == null)
		{
			return false;
		}
		ServiceLocator<SoundMgr>.instance.execDestroy(Sound.SOUND_CATEGORY.VOICE, id);
		return true;
	}

	/// <summary>
	/// アルサーボイス削除.
	/// </summary>
	/// <returns></returns>
	public bool
	DeleteArthurVoice( int event_id )
	{
		if(ServiceLocator<SoundMgr>.instance == null)
		{
			return false;
		}
		// Arthur voices need a type, and a type also means the voice table has been built.
		if( m_arthur_type == ARTHUR_TYPE.NULL )
		{
			return false;
		}

		// 該当IDが存在するか
		if( !arthur_voice_list.ContainsKey(event_id) )
		{
			return false;
		}

		// アルサー情報から検索
		int id = TSingleton<BattleVoiceCsvDataContainer>.instance.getBattleVoiceID( arthur_voice_list[event_id], m_arthur_type, m_costume_id );
		if( id == 0 )
		{
			return false;
		}

		ServiceLocator<SoundMgr>.instance.execDestroy(Sound.SOUND_CATEGORY.VOICE, id);
		return true;
	}

	/// <summary>
	/// BGMの変更.
	/// </summary>
	/// <returns></returns>
	public bool
	PlayBGM(string param)
	{
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		// 設定値リストを取得
		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1)
		{
			return false;
		}

		// BGM番号
		int id = Global.parseInt(param_list[0], -1);

		// フェード時間
		float fade_time = (param_list.Count >= 2) ? Global.parseFloat(param_list[1], 2.0f) : 2.0f;

		// BGMの変更
		return Sound.changeBGM(id, fade_time);
	}

	/// <summary>
	/// SEの再生.
	/// </summary>
	/// <returns></returns>
	public bool
	PlaySE(int id)
	{
		if(ServiceLocator<SoundMgr>.instance == null)
		{
			return false;
		}

		// The result is handed to SoundMgr for cleanup even when it is null; the return value
		// reports whether a sound was created.
		SoundData2D data = Sound.onShotSE(id, 1.0f, 0f);
		ServiceLocator<SoundMgr>.instance.registDestory(data);
		return data != null;
	}

	/// <summary>
	/// ボイスの再生.
	/// </summary>
	/// <returns></returns>
	public bool
	PlayVoice(int id)
	{
		if(ServiceLocator<SoundMgr>.instance == null)
		{
			return false;
		}
		// 被ダメージボイスの未再生じゃないなら再生しない（中断）
		if( TSingleton<BattleMgr>.instance != null && TSingleton<BattleMgr>.instance.isDebugGuestOn && !_isPlayDamageVoice() )
		{
			return false;
		}

		SoundDataBase data = Sound.onShotVoice(id, 1.0f);
		ServiceLocator<SoundMgr>.instance.registDestory(data);
		return data != null;
	}

	/// <summary>
	/// アルサーボイスの再生.
	/// </summary>
	/// <returns></returns>
	public bool
	PlayArthurVoice( int event_id )
	{
		if(ServiceLocator<SoundMgr>.instance == null)
		{
			return false;
		}
		// アルサー情報に問題がある場合
		if( m_arthur_type == ARTHUR_TYPE.NULL )
		{
			return false;
		}

		// 該当IDが存在するか
		if( !arthur_voice_list.ContainsKey(event_id) )
		{
			return false;
		}

		// プレイヤー以外が使う場合
		if( member_check_list.Contains(event_id) && !BattleDefs.isPlayerMemberType( m_member_type ) )
		{
			return false;
		}

		// 被ダメージボイスの未再生じゃないなら再生しない（中断）
		if( TSingleton<BattleMgr>.instance != null && TSingleton<BattleMgr>.instance.isDebugGuestOn && !_isPlayDamageVoice() )
		{
			return false;
		}

		// The voice key, arthur type and costume identify the clip; the result is handed to
		// SoundMgr for cleanup.
		SoundData2D data = Sound.onShotArthurVoice( arthur_voice_list[event_id], m_arthur_type, m_costume_id, 1.0f );
		ServiceLocator<SoundMgr>.instance.registDestory(data);
		return data != null;
	}

	public bool StopLoopAnimation()
	{
		if(model_animation == null)
		{
			return false;
		}
		// アニメーションの終了時間を再計算
		model_animation.CalcEndCallback(true);
		return true;
	}


	public bool StartBlur(string param)
	{
		// 未実装
		return false;
	}

	public bool EndBlur(float fade)
	{
		// 未実装
		return false;
	}

	/// <summary>
	/// マップ表示／非表示.
	/// </summary>
	/// <returns></returns>
	public bool
	HideMap(string param)
	{
		// マップローダー自体がいない場合
		if(TSingleton<MapLoader>.instance == null)
		{
			return false;
		}
		// 設定値リストを取得
		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1)
		{
			return false;
		}

		int index = 0;
		// A first value of 0 gives true and activates every map model; any other value, including
		// an unparseable one (default 1), deactivates them.
		bool hideFlag =(Global.parseInt(param_list[0], 1) == 0)? true : false;
		// Walks map models from index 0 until GetMapModelFromIndex returns null.
		while (true) {
			MapModel model = TSingleton<MapLoader>.instance.GetMapModelFromIndex (index);
			if (model == null) {
				break;
			}
			model.Model.SetActive (hideFlag);
			index++;
		}

		return true;
	}

	/// <summary>
	/// マップのカラー変更.
	/// </summary>
	/// <returns></returns>
	public bool
	ChangeMapRGB(string param)
	{
		if(map_rgb_control == null)
		{
			return false;
		}

		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);

		// サイズチェック
		if(param_list.Count < 4)
		{
			return false;
		}

		// The components are given on a 0–255 scale and divided by 255. For example, 255,128,0,255
		// becomes (1, about 0.502, 0, 1).
		Color c = new Color(
			Global.parseFloat(param_list[0], 0f),
			Global.parseFloat(param_list[1], 0f),
			Global.parseFloat(param_list[2], 0f),
			Global.parseFloat(param_list[3], 0f)
			) / 255;
		// The optional fifth value is the transition time; it defaults to 0.
		float t = (param_list.Count >= 5) ? Global.parseFloat(param_list[4], 0f) : 0f;

		map_rgb_control.ChangeColor(c, t, null);

		return true;
	}

	/// <summary>
	/// リムライトのアルファ値の変更.
	/// </summary>
	/// <returns></returns>
	public bool
	ChangeRimAlphaFactor(string param)
	{
		// 設定値の確認
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);

		// サイズチェック
		if(param_list.Count < 3)
		{
			return false;
		}

		string node_name	= param_list[0];
		float tar_alpha		= Global.parseFloat( param_list[1], 0f );
		float time			= Global.parseFloat( param_list[2], 0f );

		Transform node_transform = animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);
		// Components are read from the node itself only. An empty array still returns true with
		// nothing changed; only a missing node returns false.
		RimAlphaControl[] alpha = (node_transform != null)	? node_transform.GetComponents<RimAlphaControl>() : null;
		if(alpha == null)
		{
			return false;
		}

		for(int i = 0;i<alpha.Length;i++)
		{
			// Every RimAlphaControl on the node is interpolated to the same target alpha over the
			// same time.
			alpha[i].SetLerpAlphaFactor(time, tar_alpha);
		}

		return true;
	}

	/// <summary>
	/// リムライトの色を変更.
	/// </summary>
	/// <returns></returns>
	public bool
	ChangeRimLightColor(string param)
	{
		// 設定値の確認
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);

		// サイズチェック
		if(param_list.Count < 5)
		{
			return false;
		}

		string	node_name	= param_list[0];

		// Layout is [node, r, g, b, a, time?], with colour components on a 0–255 scale as in
		// ChangeMapRGB.
		Color tar_color= new Color(
			Global.parseFloat(param_list[1], 0f),
			Global.parseFloat(param_list[2], 0f),
			Global.parseFloat(param_list[3], 0f),
			Global.parseFloat(param_list[4], 0f)
			) / 255;
		float time	= (param_list.Count >= 6) ?  Global.parseFloat(param_list[5], 0f) : 0;

		Transform node_transform = animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);
		RimAlphaControl[] rim_color = (node_transform != null)	? node_transform.GetComponents<RimAlphaControl>() : null;
		if(rim_color == null)
		{
			return false;
		}

		for(int i = 0;i<rim_color.Length;i++)
		{
			rim_color[i].SetLerpRimLightColor(time, tar_color);
		}

		return true;
	}

	/// <summary>
	/// リムライトの光の量を変更.
	/// </summary>
	/// <returns></returns>
	public bool
	ChangeRimPower(string param)
	{
		// 設定値の確認
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);

		// サイズチェック
		if(param_list.Count < 3)
		{
			return false;
		}

		string node_name	= param_list[0];
		// Layout is [node, power, time]; unparseable numbers become 0.
		float power		= Global.parseFloat( param_list[1], 0f );
		float time		= Global.parseFloat( param_list[2], 0f );

		Transform node_transform = animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);
		RimAlphaControl[] power_param = (node_transform != null)	? node_transform.GetComponents<RimAlphaControl>() : null;
		if(power_param == null)
		{
			return false;
		}

		for(int i = 0;i<power_param.Length;i++)
		{
			power_param[i].SetLerpRimPower(time, power);
		}

		return true;
	}

	/// <summary>
	/// マテリアルのカラー変更.
	/// </summary>
	/// <returns></returns>
	public bool
	ChangeMaterialColor(string param)
	{
		// 設定値の確認
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);

		// サイズチェック
		if(param_list.Count < 5)
		{
			return false;
		}

		// ノード
		string	node_name	= param_list[0];

		Color c = new Color(
			Global.parseFloat(param_list[1], 0f),
			Global.parseFloat(param_list[2], 0f),
			Global.parseFloat(param_list[3], 0f),
			Global.parseFloat(param_list[4], 0f)
			) / 255;

		float t = (param_list.Count >= 6) ? Global.parseFloat(param_list[5], 0f) : 0f;

		Transform node_transform = animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);
		// The component is read from the node only, not from its children.
		MaterialRGBControl mc = (node_transform != null)	? node_transform.GetComponent<MaterialRGBControl>() : null;

		// ノードが無い場合失敗
		if(node_transform == null)
		{
			return false;
		}

		if(mc == null)
		{
			// The component is added on first use, so later colour changes on the same node reuse
			// it.
			mc = node_transform.gameObject.AddComponent<MaterialRGBControl>();
			if(mc == null)
			{
				return false;
			}
		}

		mc.SetLerpColor(t, c);

		return true;
	}

	/// <summary>
	/// マテリアルの切り替え.
	/// </summary>
	/// <returns></returns>
	public bool
	SwitchMaterial(string param)
	{
		// 設定値の確認
		if(string.IsNullOrEmpty(param))
		{
			return false;
		}

		List<string> param_list = animation_event.AnimationEventDefs.getParamList(param);

		// サイズチェック
		if(param_list.Count < 2)
		{
			return false;
		}

		// ノード
		string	node_name	= param_list[0];
		// An unparseable material index becomes 0.
		int idx = Global.parseInt(param_list[1], 0);

		Transform node_transform = animation_event.AnimationEventDefs.GetNodeTransform(this.gameObject, node_name);
		MatSwitch mc = (node_transform != null)	? node_transform.GetComponent<MatSwitch>() : null;

		// ノードが無い場合失敗
		if(node_transform == null)
		{
			return false;
		}

		if(mc == null)
		{
			mc = node_transform.gameObject.AddComponent<MatSwitch>();
			if(mc == null)
			{
				return false;
			}
		}

		// Like MaterialRGBControl, a MatSwitch is added to the node on first use.
		mc.switchMat( idx );

		// マテリアル差し替えたのでUVの参照を無くす
		if(change_face_uv != null)
		{
			m_change_face_uv.ClearMaterial();
		}

		return true;
	}

	private void _fade( Color color, Color end_color, float time )
	{
		if(TSingleton<ScreenEffectMgr>.instance == null)
		{
			return;
		}

		// All four colour fades go through here onto the BTL_FADE layer; without a ScreenEffectMgr
		// the call is silently skipped.
		TSingleton<ScreenEffectMgr>.instance.fade( color, end_color, time, Global.LAYER.BTL_FADE , false, false);
	}

	/// <summary>
	/// ダメージボイスの再生許可リクエスト.
	/// </summary>
	/// <returns></returns>
	private bool _isPlayDamageVoice()
	{
		// ゲスト演出中でないなら問答無用で真を返す
		if( TSingleton<BattleMgr>.instance == null || !TSingleton<BattleMgr>.instance.isDebugGuestOn )
		{
			return true;
		}
		// ダメージ系アニメーションかどうか
		bool is_damage = ( model_animation.now_anim.Contains( "damage" ) )? true: false;
		// ダメージ系モーションでない場合、未再生状態とは無関係で真を返す
		if( !is_damage )
		{
			return true;
		}
		// ------- ここから未再生の判定 --------
		// ダミーパーツの時は再生しない
		if ( TSingleton<BattleDamageMgr>.instance != null && TSingleton<BattleDamageMgr>.instance.isDummy() )
		{
			return false;
		}
		// Converts the member type into the index of its slot in is_play_damage_voices.
		var memberType = battle.BattleDefs.getMemberTypeIndex( m_member_type );
		if ( TSingleton<BattleDirectionMgr>.instance.direction.skillDirection.is_play_damage_voices[ memberType ] )
		{
			return false;
		}
		// The slot is marked on the first allowed damage voice; nothing in this class clears it,
		// so later damage voices for that member are refused.
		TSingleton<BattleDirectionMgr>.instance.direction.skillDirection.is_play_damage_voices[ memberType ] = true;

		return true;
	}
}
