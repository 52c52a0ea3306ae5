/*
 * Receives string-parameter calls on a battle model's GameObject and turns each into work on the
 * battle singletons. Each handler splits its parameter with AnimationEventDefs.getParamList and
 * reads fields by position. Damage and effect calls use BattleDamageMgr for the current targets
 * and result commands. Model lookups go through BattleModelManage, camera changes through
 * BattleCameraManage, and spawned effects through EffectMgr. Component references are fetched on
 * first use and kept in fields. The owner must set the member type, action tag, script and
 * next-attack callback first; handlers that need a missing one return false or do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using animation_event;
using battle;
using chr;

public class AnimationBattleEventCall : INSMonoBehaviour
{
	#region property
	private GameObject parent_object { get { return gameObject; } }
	#endregion

	#region ModelRotateControl
	private ModelRotateControl m_rotate_control = null; //キャッシュ
	/// <summary>
	/// Unlike the other cached getters, this one adds a ModelRotateControl when the GameObject has
	/// none, so RotateTarget and RotateFront normally get an instance.
	/// </summary>
	protected ModelRotateControl _model_rotate_control
	{
		get
		{
			// Unity's overloaded == also treats a destroyed component as null, so a destroyed
			// cache entry triggers a fresh lookup here.
			if(m_rotate_control == null
			){//attach
				m_rotate_control = gameObject.GetComponent<ModelRotateControl>();
				if(m_rotate_control == null
				){//add component
					m_rotate_control = gameObject.AddComponent<ModelRotateControl>();
				}
			}
			return m_rotate_control;
		}
	}
	#endregion

	#region AttachControl
	private AttachControl m_attach_control = null; //キャッシュ
	/// <summary>
	/// Returns null when the GameObject has no AttachControl. ShowAttach and HideAttach call this
	/// getter and then use m_attach_control directly, which is valid because the getter has just
	/// filled the field.
	/// </summary>
	protected AttachControl _attach_control
	{
		get
		{
			if(m_attach_control == null
			){//attach
				m_attach_control = gameObject.GetComponent<AttachControl>();
			}
			return m_attach_control;
		}
	}
	#endregion

	#region ChrModel
	private chr.ChrModel m_chr_model = null; //キャッシュ
	/// <summary>
	/// Searches this GameObject and its children. When a ChrModel is found, ShowAttach and
	/// HideAttach use it and ignore AttachControl.
	/// </summary>
	protected chr.ChrModel _chr_model
	{
		get
		{
			if(m_chr_model == null
			){//attach
				m_chr_model = gameObject.GetComponentInChildren<chr.ChrModel>();
			}
			return m_chr_model;
		}
	}
	#endregion  

	private CameraShake m_camera_shake = null; //キャッシュ
	/// <summary>
	/// FindObjectOfType scans the whole scene. While no CameraShake exists, the field stays null
	/// and every access repeats the scan.
	/// </summary>
	protected CameraShake _camera_shake
	{
		get
		{
			if(m_camera_shake == null
			){//attach
				m_camera_shake = FindObjectOfType(typeof(CameraShake)) as CameraShake;
			}
			return m_camera_shake;
		}
	}

	/// <summary>
	/// The member type of this model. SetPlacementPosition and DisableAnimation use it, and it
	/// holds the enum's default until _MemberType is set.
	/// </summary>
	private BATTLE5_MEMBER_TYPE m_member_type;
	public BATTLE5_MEMBER_TYPE _MemberType{set { m_member_type = value; }} //メンバタイプ

	/// <summary>
	/// Used by ChangeAnimationCamera as a prefix joined with "_" to the animation names; an empty
	/// tag leaves the names unchanged.
	/// </summary>
	public string m_action_tag; //アニメーションタグ
	public string _ActionTag{set { m_action_tag = value; }} //アニメーションタグ

	/// <summary>
	/// Model script that receives placement and omit-end calls; those handlers do nothing while it
	/// is null.
	/// </summary>
	private ModelControlBase m_script;

	public ModelControlBase _Script
	{
		get { return m_script; }
		set { m_script = value; }
	}

	#region アタッチ

	//非表示メッシュの表示:chrModel＆Attach情報でアタッチ表示
	public void ShowAttach(string param)
	{
		// Field 0 is the node name and optional field 1 the animation name. Fields [N, A] activate
		// part N and play A on its slot; with [N] only, an empty animation name is passed through.
		if(string.IsNullOrEmpty(param)
		){//パラメータなし
			return;
		}
		
		List<string> param_list = AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1
		){//パラメータ数が合わない
			return;
		}
		string node_name = param_list[0]; //ノード名
		string anim_name = (param_list.Count >= 2)?param_list[1]:string.Empty; //アニメーション名

		//表示
		if(_chr_model != null){ //ChrModel構造
			UnityEngine.GameObject parts = null;
			Slot slot = Slot.Invalid;
			if(_chr_model.GetPartsByName(node_name,ref parts,ref slot)){
				parts.SetActive(true);
				_chr_model.PlayPartsAnimation(slot,anim_name);
			}
		}else if(_attach_control != null){ //Attach構造
			//表示
			if(m_attach_control.ChangeActive(node_name,true)){
				//アニメーション
				m_attach_control.ChangeAnimation(node_name,anim_name);
			}
			//ノードリスト更新
			AnimationEventDefs.UpdateNodeList(gameObject);
		}
	}

	//非表示メッシュの非表示:chrModel＆Attach情報でアタッチ非表示
	public void HideAttach(string param)
	{
		if(string.IsNullOrEmpty(param)
		){//パラメータなし
			return;
		}
		
		List<string> param_list = AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1
		){//パラメータ数が合わない
			return;
		}
		string node_name = param_list[0]; //ノード名

		//非表示
		if(_chr_model != null){ //ChrModel構造
			UnityEngine.GameObject parts = null;
			Slot slot = Slot.Invalid;
			if(_chr_model.GetPartsByName(node_name,ref parts,ref slot)){
				parts.SetActive(false);
			}
		}else if(_attach_control != null){ //Attach構造
			//非表示
			m_attach_control.ChangeActive(node_name,false);
		}
	}
	#endregion

	#region 効果&比率
	/// <summary>
	/// Each role wrapper passes its string parameter on as a damage type name. BUFF and DEBUFF both
	/// reach BattleDamageMgr.Buff, and ERASE and DISPEL both reach BuffRelease.
	/// </summary>
	public void DammyAttack(string param)
	{
		execRoleResultCmd(PL3D_SKILL_ROLE.DUMMY_ATTACK,param);
	}

	public void Damage(string param)
	{
		execRoleResultCmd(PL3D_SKILL_ROLE.DAMAGE,param);
	}

	public void HpCut(string param)
	{
		execRoleResultCmd(PL3D_SKILL_ROLE.HPCUT,param);
	}

	public void Heal(string param)
	{
		execRoleResultCmd(PL3D_SKILL_ROLE.HEAL,param);
	}

	public void Buff(string param)
	{
		execRoleResultCmd(PL3D_SKILL_ROLE.BUFF,param);
	}

	public void Debuff(string param)
	{
		execRoleResultCmd(PL3D_SKILL_ROLE.DEBUFF,param);
	}

	public void Erase(string param)
	{
		execRoleResultCmd(PL3D_SKILL_ROLE.ERASE,param);
	}

	public void Dispel(string param)
	{
		execRoleResultCmd(PL3D_SKILL_ROLE.DISPEL,param);
	}

	public void Trance(string param)
	{
		execRoleResultCmd(PL3D_SKILL_ROLE.TRANCE, param);
	}
	#endregion

	#region 位置
	public bool ChangePlayerStepBack()
	{
		if(BattleModelManage.Instance == null
		){//マネージャーなし
			return false;
		}
		
		// Step back gets the current target list, while ChangePlayerStepIn below passes none.
		BattleModelManage.Instance.ChangePlayerStepBack(getTargetList());
		return true;
	}

	public bool ChangePlayerStepIn()
	{
		if(BattleModelManage.Instance == null
		){//マネージャーなし
			return false;
		}
		
		BattleModelManage.Instance.ChangePlayerStepIn();
		return true;
	}

	//固有の出現ポジションの反映
	public bool SetPlacementPosition()
	{
		if(_Script == null
		){//スクリプトなし
			return false;
		}
		
		_Script.ReflectPlacement(m_member_type); //固有位置の指定
		return true;
	}

	/// <summary>
	/// Kept until SetAttackNext replaces it. ChangeNextAttack returns the callback's own result, or
	/// false when none is set.
	/// </summary>
	private System.Func<bool> m_attack_next = null; //次の攻撃実行処理キャッシュ
	public void SetAttackNext(System.Func<bool> attack_next)
	{
		m_attack_next = attack_next;
	}

	public bool ChangeNextAttack()
	{
		if (m_attack_next == null
		){//処理なし
			return false;
		}

		return m_attack_next();
	}
	#endregion

	#region カメラ
	//キー情報でカメラを変更
	public bool ChangeCamera(string param)
	{
		// Fields are [camera type, move time]. A time of "0.5" gives move_time 0.5f; an absent or
		// unparsable time gives 0.
		if(string.IsNullOrEmpty(param)
		){//パラメータなし
			return false;
		}
		
		if(BattleCameraManage.Instance == null
		){//マネージャーなし
			return false;
		}
		
		List<string> param_list = AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1
		){//パラメータ数が合わない
			return false;
		}
		string type_name = param_list[0];
		BattleCameraManage.CAMERA_TYPE camera_type = BattleCameraManage.ConvertString2CameraType(type_name);
		// The Animation type is rejected here because it needs animation names that only
		// ChangeAnimationCamera fills in.
		if(camera_type == BattleCameraManage.CAMERA_TYPE.Animation
		){//アニメーション連動はここではチェックしない
			return false;
		}
		string time_str = (param_list.Count >= 2)?param_list[1]:string.Empty;
		float move_time = Global.parseFloat(time_str,0.0f); //移動速度
		BattleCameraManage.CameraInfo info = new BattleCameraManage.CameraInfo();
		info.type = camera_type;
		info.move_time = move_time;
		return BattleCameraManage.Instance.ChangeCamera(info,null);
	}
	#endregion

	#region エフェクト

	/// <summary>
	/// With one field, that field is the effect name and the node name is empty. With two fields,
	/// the order is [node, effect]. Every member in the target list gets an effect, and the method
	/// returns true even when no node is found.
	/// </summary>
	public bool CreateTargetEffect(string param)
	{
		if(string.IsNullOrEmpty(param)
		){//パラメータなし
			return false;
		}

		if(BattleModelManage.Instance == null
		){//モデルマネージャーなし
			return false;
		}

		if(BattleCameraManage.Instance == null
		){//カメラマネージャーなし
			return false;
		}

		List<string> param_list = AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1
		){//パラメータ数が合わない
			return false;
		}
		string effect_name = (2 <= param_list.Count)?param_list[1]:param_list[0]; //エフェクト名
		if(string.IsNullOrEmpty(effect_name)
		){//名前なし
			return false;
		}
		string node_name = (2 <= param_list.Count)?param_list[0]:string.Empty; //ノード名

		List<BATTLE5_MEMBER_TYPE> target_list = getTargetList();
		foreach(BATTLE5_MEMBER_TYPE member_type in target_list
		){
			createMemberEffect(member_type,node_name,effect_name);
		}

		return true;
	}

	public bool CreateDummyAttackEffect(string param)
	{
		return createRoleEffect(PL3D_SKILL_ROLE.DUMMY_ATTACK,param);
	}
	
	public bool CreateDamageEffect(string param)
	{
		return createRoleEffect(PL3D_SKILL_ROLE.DAMAGE,param);
	}

	public bool CreateHpCutEffect(string param)
	{
		return createRoleEffect(PL3D_SKILL_ROLE.HPCUT,param);
	}

	public bool CreateHealEffect(string param)
	{
		return createRoleEffect(PL3D_SKILL_ROLE.HEAL,param);
	}

	public bool CreateBuffEffect(string param)
	{
		return createRoleEffect(PL3D_SKILL_ROLE.BUFF,param);
	}

	public bool CreateDebuffEffect(string param)
	{
		return createRoleEffect(PL3D_SKILL_ROLE.DEBUFF,param);
	}

	public bool CreateEraseEffect(string param)
	{
		return createRoleEffect(PL3D_SKILL_ROLE.ERASE,param);
	}

	public bool CreateDispelEffect(string param)
	{
		return createRoleEffect(PL3D_SKILL_ROLE.DISPEL,param);
	}

	/// <summary>
	/// Takes only field 0 as the effect name and spawns it on the first target alone. Unlike the 3D
	/// version, it returns the spawn result.
	/// </summary>
	public bool CreateTargetEffect2D(string param)
	{
		if(string.IsNullOrEmpty(param)
		){//パラメータなし
			return false;
		}

		if(BattleModelManage.Instance == null
		){//モデルマネージャーなし
			return false;
		}

		if(BattleCameraManage.Instance == null
		){//カメラマネージャーなし
			return false;
		}

		List<string> param_list = AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1
		){//パラメータ数が合わない
			return false;
		}
		string effect_name = param_list[0]; //エフェクト名
		if(string.IsNullOrEmpty(effect_name)
		){//名前なし
			return false;
		}

		return createMemberEffect2D(getTargetTop(),effect_name);
	}
	
	public bool CreateDummyAttackEffect2D(string param)
	{
		return createRoleEffect2D(PL3D_SKILL_ROLE.DUMMY_ATTACK,param);
	}
	
	public bool CreateDamageEffect2D(string param)
	{
		return createRoleEffect2D(PL3D_SKILL_ROLE.DAMAGE,param);
	}

	public bool CreateHpCutEffect2D(string param)
	{
		return createRoleEffect2D(PL3D_SKILL_ROLE.HPCUT,param);
	}

	public bool CreateHealEffect2D(string param)
	{
		return createRoleEffect2D(PL3D_SKILL_ROLE.HEAL,param);
	}

	public bool CreateBuffEffect2D(string param)
	{
		return createRoleEffect2D(PL3D_SKILL_ROLE.BUFF,param);
	}

	public bool CreateDebuffEffect2D(string param)
	{
		return createRoleEffect2D(PL3D_SKILL_ROLE.DEBUFF,param);
	}

	public bool CreateEraseEffect2D(string param)
	{
		return createRoleEffect2D(PL3D_SKILL_ROLE.ERASE,param);
	}

	public bool CreateDispelEffect2D(string param)
	{
		return createRoleEffect2D(PL3D_SKILL_ROLE.DISPEL,param);
	}
	#endregion

	#region カメラシェイク

	/// <summary>
	/// Needs at least two fields. Both are parsed as floats, with 0 on failure, and passed to
	/// ChangeShake in field order.
	/// </summary>
	public bool CameraShake(string param)
	{
		if(string.IsNullOrEmpty(param)
		){//パラメータなし
			return false;
		}

		if(_camera_shake == null
		){//シェーカーなし
			return false;
		}

		List<string> param_list = AnimationEventDefs.getParamList(param);
		if(param_list.Count < 2
		){//パラメータ数が合わない
			return false;
		}
		string second = param_list[1];
		string first = param_list[0];
		_camera_shake.ChangeShake(Global.parseFloat(first,0.0f),Global.parseFloat(second,0.0f));

		return true;
	}
	#endregion

	#region アニメーションカメラ
	/// <summary>
	/// Fields are [event anim, anim, parent], and all three must be present. The anim must be
	/// non-empty, but the event anim may be empty.
	/// </summary>
	public bool ChangeAnimationCamera(string param)
	{
		if(string.IsNullOrEmpty(param)
		){//パラメータなし
			return false;
		}
		
		if(BattleCameraManage.Instance == null
		){//マネージャーなし
			return false;
		}
		
		List<string> param_list = AnimationEventDefs.getParamList(param);
		if(param_list.Count < 3
		){//パラメータ数が合わない
			return false;
		}
		string anim_name = param_list[1];
		if(string.IsNullOrEmpty(anim_name)
		){//アニメーション名なし
			return false;
		}
		string parent_name = param_list[2];
		string event_anim_name = param_list[0];

		//アニメーションフィルタを掛ける
		if(!string.IsNullOrEmpty(m_action_tag
		)){
			// With tag T and fields [E, A, P], this gives anim "T_A" and event anim "T_E". An
			// empty event anim stays empty rather than becoming "T_".
			anim_name = m_action_tag + "_" + anim_name;
			
			if(!string.IsNullOrEmpty(event_anim_name
			)){//リクエストイベントとアニメーションは同じ表情で良いのでフィルタを掛ける
				event_anim_name = m_action_tag + "_" + event_anim_name;
			}
		}

		//カメラ情報を生成
		BattleCameraManage.CameraInfo info = new BattleCameraManage.CameraInfo();
		info.type = BattleCameraManage.CAMERA_TYPE.Animation;
		info.parent = BattleCameraManage.ConvertString2CameraParent(parent_name);
		info.anim = anim_name;
		info.event_anim = event_anim_name;
		//カメラチェンジへ
		BattleCameraManage.Instance.ReadyChangeCamera(info,()=>
		{//アニメーションチェンジ
			BattleCameraManage.Instance.ChangeCamera(info,null);
		});
		return true;
	}
	#endregion

	#region 対象に向ける
	public bool RotateTarget(float time)
	{
		if(_model_rotate_control == null
		){//回転を変更するコンポーネントなし
			return false;
		}

		// Resolves to NONE when BattleDamageMgr is absent, in which case GetModelInfo decides the
		// outcome.
		BATTLE5_MEMBER_TYPE target = getTargetTop();
		BattleModelManage.ModelInfo model_info = BattleModelManage.Instance.GetModelInfo(target);
		if(model_info == null
		){//対象のモデル情報なし
			return false;
		}
		Vector3 direction = model_info.GetPosition()-gameObject.transform.position;
		// Removes the vertical part so the model turns only around the Y axis. A target directly
		// above, below or at the same spot gives a zero vector, which is rejected before
		// LookRotation.
		direction.y = 0.0f;
		if(direction.magnitude <= 0.0f
		){
			return false;
		}
		direction.Normalize(); //正規化
		_model_rotate_control.ChangeRotate(Quaternion.LookRotation(direction),time); //方向変更
		return true;
	}
	#endregion

	#region カメラ正面に向ける
	public bool RotateFront(float time)
	{
		if(_model_rotate_control == null
		){//回転を変更するコンポーネントなし
			return false;
		}

		_model_rotate_control.ChangeRotateFront(time); //方向変更
		return true;
	}
	#endregion

	#region アニメーション
	public bool DisableAnimation(string param)
	{
		// Animation is enabled only when the parsed value is 0, so "0" enables it and "1" disables
		// it.
		bool enabled = (Global.parseInt(param,1) == 0); //有効フラグ
		return setEnabledAnimation(m_member_type,enabled);
	}

	public bool DisableAnimationTarget(string param)
	{
		List<BATTLE5_MEMBER_TYPE> target_list = getTargetList();
		bool enabled = (Global.parseInt(param,1) == 0); //有効フラグ
		// Per-member failures are ignored, and the method returns true even for an empty target
		// list.
		for(int i = 0;i < target_list.Count;++i
		){
			setEnabledAnimation(target_list[i],enabled);
		}
		return true;
	}

	public bool DisableAnimationUserAll(string param)
	{
		bool enabled = (Global.parseInt(param,1) == 0); //有効フラグ
		// Visits every user slot index up to BATTLE5_USER_MAX. Slots without a model are skipped
		// because setEnabledAnimation returns false for them.
		for(int i = 0;i < Const.BATTLE5_USER_MAX;++i
		){
			setEnabledAnimation(BattleDefs.cnvIndex2UserMemberType(i),enabled);
		}
		return true;
	}

	public bool DisableAnimationEnemyAll(string param)
	{
		bool enabled = (Global.parseInt(param,1) == 0); //有効フラグ
		for(int i = 0;i < Const.BATTLE5_ENEMY_MAX;++i
		){
			setEnabledAnimation(BattleDefs.cnvIndex2EnemyMemberType(i),enabled);
		}
		return true;
	}
	#endregion

	#region 割り込みアニメーション
	public void OmitStart()
	{
	}

	public void OmitEndS()
	{
		// Fires only while omitting is active and OmitNo has passed omit_skill_req_max. With a max
		// of 2, OmitNo 3 fires and OmitNo 2 does nothing. OmitEndS ends with the random variant
		// and OmitEndE with the plain one.
		if(TSingleton<BattleActionMgr>.Instance.bOmit
		&& TSingleton<BattleActionMgr>.Instance.omit_skill_req_max < TSingleton<BattleActionMgr>.Instance.OmitNo
		&& _Script != null
		){//終了
			_Script.OnEventAnimationOmitRandomEnd();
		}
	}

	public void OmitEndE()
	{
		if(TSingleton<BattleActionMgr>.Instance.bOmit
		&& TSingleton<BattleActionMgr>.Instance.omit_skill_req_max < TSingleton<BattleActionMgr>.Instance.OmitNo
		&& _Script != null
		){//終了
			_Script.OnEventAnimationOmitEnd();
		}
	}
	#endregion

	#region 内部メソッド
	//ターゲットタイプからターゲットの先頭メンバータイプを取得
	private BATTLE5_MEMBER_TYPE getTargetTop()
	{
		return (TSingleton<BattleDamageMgr>.Instance != null)?TSingleton<BattleDamageMgr>.Instance.getTargetTop():BATTLE5_MEMBER_TYPE.NONE;
	}

	//ターゲットタイプからターゲットメンバータイプリストを取得
	private List<BATTLE5_MEMBER_TYPE> getTargetList()
	{
		// Returns an empty list rather than null, so callers' loops run zero times when
		// BattleDamageMgr is absent.
		return (TSingleton<BattleDamageMgr>.Instance != null)?TSingleton<BattleDamageMgr>.Instance.getTargetList():(new List<BATTLE5_MEMBER_TYPE>());
	}

	//アクション種別からターゲットリザルトコマンドグループリストを取得
	private List<ResultCmdGroup> getRoleResCmdGrpList(PL3D_SKILL_ROLE role)
	{
		// Builds, per role, the result command kinds to look for, each with optional argument
		// patterns. It then keeps the BattleDamageMgr groups of those kinds whose arguments fit a
		// pattern. TRANCE has no case, so it yields an empty list.
		List<TargetResultCmd> target_cmd_list = new List<TargetResultCmd>();
		List<ResultCmdGroup> result_list = new List<ResultCmdGroup>();

		switch(role
		){
		case PL3D_SKILL_ROLE.DUMMY_ATTACK:
			{
				// Ten slots with only index 8 set, so a DMG group is kept only when its argument 8
				// equals 0. HP_CUT has no pattern, so all of its groups are kept.
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.DMG
					,argss = new object[][]{new object[]{null,null,null,null,null,null,null,null,(long)0,null}}}); //入れ替えを考慮したのチェックに使用する引数
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.HP_CUT}); //体力削り
			}break;
		case PL3D_SKILL_ROLE.DAMAGE:
			{
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.DMG
					,argss = new object[][]{new object[]{null,null,null,null,null,null,null,null,(long)0,null}}}); //入れ替えを考慮したのチェックに使用する引数
			}break;
		case PL3D_SKILL_ROLE.HPCUT:
			{
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.HP_CUT}); //体力削り
			}break;
		case PL3D_SKILL_ROLE.HEAL:
			{
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.HEAL}); //回復
			}break;
		case PL3D_SKILL_ROLE.BUFF:
		case PL3D_SKILL_ROLE.DEBUFF:
			{
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.BUFF}); //バフ
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.DEBUFF_FAILED}); //回避
				// Keeps HOLD_SET groups whose argument 2 equals 22 or 21; the other slots are not
				// checked.
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.HOLD_SET //封印
					,argss = new object[][]
					{
						new object[]{null,null,22L,null,null,null,null,null,null},
						new object[]{null,null,21L,null,null,null,null,null,null}
					}
				});
			}break;
		case PL3D_SKILL_ROLE.ERASE:
		case PL3D_SKILL_ROLE.DISPEL:
			{
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.BUFF_RELEASE}); //バフ解除
				target_cmd_list.Add(new TargetResultCmd(){cmd = BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED}); //バフ解除不発
			}break;
		};
		
		//対象のリザルトコマンドを抽出
		if(TSingleton<BattleDamageMgr>.Instance != null
		){
			for(int cmd_index = 0;cmd_index < target_cmd_list.Count;++cmd_index
			){
				TargetResultCmd target_cmd
					 = target_cmd_list[cmd_index];
				List<ResultCmdGroup> group_list
					 = TSingleton<BattleDamageMgr>.Instance.getResultCmdGroupList(target_cmd.cmd);

				if(target_cmd.argss != null
				&& 0 < target_cmd.argss.Length
				){
					int group_index = 0;
					// The index advances only when a group is kept, because RemoveAt shifts later
					// groups down into the current slot.
					while(group_index < group_list.Count
					){
						ResultCmdGroup group
							 = group_list[group_index];
						bool is_match = true; //引数が条件に合うか？
						// A group is kept when any one pattern matches all of its non-null
						// entries. The patterns are tried in order, and the first match ends the
						// search.
						for(int args_index = 0;args_index < target_cmd.argss.Length;++args_index
						){
							object[] args = target_cmd.argss[args_index];
							int arg_index = 0;
							is_match = false;
							// A pattern longer than group.cmd.Length ends the search with no
							// match, and later patterns are not tried for this group.
							if(args.Length > group.cmd.Length
							){//ここまでで条件を超えたらダメ
								break;
							}
							for(;arg_index < args.Length;++arg_index
							){
								if(args[arg_index] == null
								){//は問わない
									continue;
								}
								
								// Unboxes with a cast to long, so pattern values must be boxed
								// longs (hence (long)0 and 22L); a boxed int would throw
								// InvalidCastException.
								if((long)args[arg_index] != group.cmd.args[arg_index]
								){//合わない
									break;
								}
							}
							if(arg_index == args.Length
							){//全て一致した
								is_match = true;
								break;
							}
						}
						if(!is_match
						){//合わない
							group_list.RemoveAt(group_index);
						}else{//進める
							++group_index;
						}
					}
				}

				if(group_list.Count <= 0
				){//該当なし
					continue;
				}

				result_list.AddRange(group_list);
			}
		}

		return result_list;
	}

	//対象のメンバーかどうか
	private bool isTargetMember(TARGET_TYPE target_type,BATTLE5_MEMBER_TYPE member_type)
	{
		// USER and ENEMY restrict by side. Any other value, including the ALL default used by the
		// role effects, accepts every member.
		switch(target_type
		){
		case TARGET_TYPE.USER:
			return BattleDefs.isUserMember(member_type)?true:false; //味方
		case TARGET_TYPE.ENEMY:
			return BattleDefs.isEnemyMember(member_type)?true:false; //敵
		default:break;
		};
		return true; //全体
	}

	//ダメージマネージャーのロールに基づいたリザルトコマンド発行
	private void execRoleResultCmd(PL3D_SKILL_ROLE role,string param)
	{
		// The parameter is converted before the manager check, and nothing is issued when
		// BattleDamageMgr is absent.
		DAMAGE_TYPE damage_type = BattleDamageMgr.cnvDamageType(param);
		if(TSingleton<BattleDamageMgr>.Instance != null
		){
			switch(role
			){
			case PL3D_SKILL_ROLE.DUMMY_ATTACK:
				TSingleton<BattleDamageMgr>.Instance.DummyAttack(damage_type);
				break;
			case PL3D_SKILL_ROLE.DAMAGE:
				TSingleton<BattleDamageMgr>.Instance.Damage(damage_type);
				break;
			case PL3D_SKILL_ROLE.HPCUT:
				TSingleton<BattleDamageMgr>.Instance.HpCut(damage_type);
				break;
			case PL3D_SKILL_ROLE.HEAL:
				TSingleton<BattleDamageMgr>.Instance.Heal(damage_type);
				break;
			case PL3D_SKILL_ROLE.BUFF:
			case PL3D_SKILL_ROLE.DEBUFF:
				TSingleton<BattleDamageMgr>.Instance.Buff(damage_type);
				break;
			case PL3D_SKILL_ROLE.ERASE:
			case PL3D_SKILL_ROLE.DISPEL:
				TSingleton<BattleDamageMgr>.Instance.BuffRelease(damage_type);
				break;
			case PL3D_SKILL_ROLE.TRANCE:
				TSingleton<BattleDamageMgr>.Instance.Trance(damage_type);
				break;
			};
		}
	}

	//メンバにエフェクトアタッチ
	private bool createMemberEffect(BATTLE5_MEMBER_TYPE member_type,string node_name,string effect_name)
	{
		Transform node = null;
		// Dereferences BattleModelManage.Instance directly; the calling methods check it for null
		// first.
		BattleModelManage.ModelInfo model_info = BattleModelManage.Instance.GetModelInfo(member_type);
		if(model_info != null
		){
			node = model_info.GetNodeTransform(node_name); //ノードを取得
		}
		if(node == null
		){//なし
			return false;
		}

		//エフェクト設置:3D
		TSingleton<EffectMgr>.Instance.create3DAsync(effect_name,node.position,node.rotation,null,0.0f,(GameObject effect)=>
		{
			TSingleton<EffectMgr>.Instance.registDestory(effect);//寿命破棄を登録
		});

		return true;
	}

	//メンバにエフェクトアタッチ
	private bool createMemberEffect2D(BATTLE5_MEMBER_TYPE member_type,string effect_name)
	{
		Transform target = null;
		if(TSingleton<BattleParamMgr>.Instance != null
		){
			MemberData member_data = TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);
			// Uses the member's target_transform from BattleParamMgr rather than a model node, so
			// no node name is involved.
			target = (member_data != null)?member_data.target_transform:null;
		}
		if(target == null
		){//なし
			return false;
		}

		// Projects the world position through the battle camera script into NGUI screen
		// coordinates for the 2D layer.
		Vector3 position = Global.convPos3DToNGUIScreen(BattleCameraManage.Instance.cameraScript,target.position); //UI座標に変換
		
		//エフェクト設置:2D
		TSingleton<EffectMgr>.Instance.create2DAsync(effect_name,position,Quaternion.identity,Global.ANCHOR.LT,Global.LAYER.N,0.0f,(GameObject effect)=>
		{
			TSingleton<EffectMgr>.Instance.registDestory(effect);//寿命破棄を登録
		});

		return true;
	}

	//アクション種別からリザルトコマンドを使用したエフェクトを表示
	private bool createRoleEffect(PL3D_SKILL_ROLE role,string param)
	{
		if(string.IsNullOrEmpty(param)
		){//パラメータなし
			return false;
		}

		if(BattleModelManage.Instance == null
		){//モデルマネージャーなし
			return false;
		}

		if(BattleCameraManage.Instance == null
		){//カメラマネージャーなし
			return false;
		}
		
		List<string> param_list = AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1
		){//パラメータ数が合わない
			return false;
		}
		string effect_name = (2 <= param_list.Count)?param_list[1]:param_list[0]; //エフェクト名
		if(string.IsNullOrEmpty(effect_name)
		){//名前なし
			return false;
		}
		string node_name = (2 <= param_list.Count)?param_list[0]:string.Empty; //ノード名

		// Field 2 is an optional side filter parsed as TARGET_TYPE, with ALL as the fallback.
		// Fields [N, E, ENEMY] put effect E at node N only on enemy members' groups.
		string target_name = (3 <= param_list.Count)?param_list[2]:string.Empty; //ターゲット

		TARGET_TYPE target_type
			 = Global.parseEnum<TARGET_TYPE>(target_name,TARGET_TYPE.ALL); //ターゲット
		List<ResultCmdGroup> group_list
			 = getRoleResCmdGrpList(role); //対象のリザルトコマンドを抽出
		for(int i = 0;i < group_list.Count;++i
		){
			ResultCmdGroup group
				 = group_list[i];
			BATTLE5_MEMBER_TYPE member_type
				 = BattleDefs.cnvMemberType(group.cmd[0]);

			if(!isTargetMember(target_type,member_type
			)){//対象のメンバーではない
				continue;
			}
			
			//ファイル名生成
			string file_name
				 = AnimationEventDefs.cnvFileNameForResCmd(effect_name,group.cmd);
			//登録メンバにエフェクトアタッチ
			createMemberEffect(member_type,node_name,file_name);
		}

		return true;
	}

	//アクション種別からリザルトコマンドを使用したエフェクトを表示
	private bool createRoleEffect2D(PL3D_SKILL_ROLE role,string param)
	{
		if(string.IsNullOrEmpty(param)
		){//パラメータなし
			return false;
		}

		if(BattleModelManage.Instance == null
		){//モデルマネージャーなし
			return false;
		}

		if(BattleCameraManage.Instance == null
		){//カメラマネージャーなし
			return false;
		}
		
		List<string> param_list = AnimationEventDefs.getParamList(param);
		if(param_list.Count < 1
		){//パラメータ数が合わない
			return false;
		}
		string effect_name = param_list[0]; //エフェクト名
		if(string.IsNullOrEmpty(effect_name)
		){//名前なし
			return false;
		}

		// Fields are [effect, target filter]; the 2D path has no node field.
		string target_name = (param_list.Count >= 2)?param_list[1]:string.Empty; //ターゲット
		TARGET_TYPE target_type
			 = Global.parseEnum<TARGET_TYPE>(target_name,TARGET_TYPE.ALL); //ターゲット
		List<ResultCmdGroup> group_list
			 = getRoleResCmdGrpList(role); //対象のリザルトコマンドを抽出
		for(int i = 0;i < group_list.Count;++i
		){
			ResultCmdGroup group
				 = group_list[i];
			BATTLE5_MEMBER_TYPE member_type
				 = BattleDefs.cnvMemberType(group.cmd[0]);

			if(!isTargetMember(target_type,member_type
			)){//対象のメンバーではない
				continue;
			}

			//ファイル名生成
			string file_name
				 = AnimationEventDefs.cnvFileNameForResCmd(effect_name,group.cmd);
			//登録メンバにエフェクトアタッチ
			createMemberEffect2D(member_type,file_name);
		}

		return true;
	}

	//アニメーション
	private bool setEnabledAnimation(BATTLE5_MEMBER_TYPE member_type, bool enabled)
	{
		if(BattleModelManage.Instance == null
		){//モデルマネージャーなし
			return false;
		}

		BattleModelManage.ModelInfo model_info
			 = BattleModelManage.Instance.GetModelInfo(member_type);
		if(model_info == null
		){//モデルデータなし
			return false;
		}

		// Switches the enabled flag of the member model's animation component on or off.
		model_info.modelAnimation.model_animation.enabled = enabled;
		return true;
	}
	#endregion
}
