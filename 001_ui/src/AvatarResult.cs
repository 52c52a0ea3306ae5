/*
 * Shows the avatar result screen. PostStart loads the background, initializes the back and
 * present-box buttons, creates a team-battle BattlePluginMgr if none exists, and fills the result
 * list. OnUpdate waits for the fade layer to finish, then opens the reward display once; its
 * completion callback opens the menu and the other widgets. Each button closes the widgets and
 * moves to the avatar shop or the present scene. OnDestroy releases the battle plugin and deletes
 * AvatarMgr unless the next scene is an avatar scene.
 */
using System.Collections;
using battle;
using scene;
using UnityEngine;

/*! アバター結果画面
 */
public class AvatarResult : SceneBaseBehaviour
{
	[SerializeField]
	AvatarResultBackBtn m_back_btn;
	[SerializeField]
	AvatarResultPBoxBtn m_pbox_btn;
	[SerializeField]
	AvatarResultList m_result_list;
	[SerializeField]
	AvatarResultReward m_reward;

	/// <summary>
	/// Set at the end of PostStart and cleared by the first OnUpdate after the fade ends, so the
	/// reward opens exactly once.
	/// </summary>
	bool m_is_open_wait;

	//! コンテンツの読込、コンポーネントの初期化
	protected override IEnumerator PostStart()
	{
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Intro00", "Bg_Avatar00/Bg_Deck00", this);

		m_back_btn.initialize(this);
		m_pbox_btn.initialize(this);
		if (BattlePluginMgr.instanceNoCreate == null) {
			BattlePluginMgr.getInstance().initialize (BATTLE5_MODE.TEAMBATTLE, true);
		}
		m_result_list.setItem ();
		m_is_open_wait = true;
		yield return null;
	}

	protected override void OnUpdate()
	{
		if (m_is_open_wait && ScreenEffectMgr.instance.isFade (Global.LAYER.FADE) == false) {
			m_is_open_wait = false;
			m_reward.Open (() => {
				open ();
			});
			return;
		}
	}

	protected override void OnDestroy()
	{
		SCENE_ID next = (SCENE_ID)SimpleSceneMgr.instance.nextSceneID;
		// AvatarMgr survives only when the next scene is the avatar or avatar shop scene.
		if (next != SCENE_ID.SCENE_AVATAR
			&& next != SCENE_ID.SCENE_AVATAR_SHOP) {
			AvatarMgr.delete ();
		}
		if (BattlePluginMgr.instance != null) {
			BattlePluginMgr.instance.release ();
		}
		base.OnDestroy();
	}

	//! ボタンを開く
	void open()
	{
		TSceneBaseBehaviourSingleton<menu.Menu>.instance.SetupOpen (0, true);
		m_back_btn.Open(null);
		m_pbox_btn.Open(null);
		m_result_list.Open (null);
	}

	//! ボタンを閉じる
	void close()
	{
		if (m_back_btn.isOpen){
			m_back_btn.Close(null);
		}
		if (m_pbox_btn.isOpen){
			m_pbox_btn.Close(null);
		}
		if (m_result_list.isOpen){
			m_result_list.Close(null);
		}
	}

	//! シーン遷移に関する処理
	public override void notifyBack()
	{
		close ();
		{
			SimpleSceneMgr.instance.setNextSceneID ((int)SCENE_ID.SCENE_AVATAR_SHOP, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true);
		}
	}

	//! シーン遷移に関する処理
	public void notifyPBox()
	{
		close ();
		{
			SimpleSceneMgr.instance.setNextSceneID ((int)SCENE_ID.SCENE_PRESENT, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true);
		}
	}
}
