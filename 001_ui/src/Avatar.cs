/*
 * Runs the avatar screen. PostStart loads the background, initializes the five child widgets with
 * this scene as owner, and asks AvatarMgr for parts data. When that reply arrives, it selects the
 * deck's arthur type (falling back to MERCENARY), opens the widgets and hooks onBeforeSceneChange
 * into the scene manager. Every exit goes through onBeforeSceneChange, which starts
 * avatarPartsDeckSetSend and lets the scene change only once that send finishes. Picking an arthur
 * loads its model asynchronously and swaps it in, dropping loads that are no longer current.
 * OnDestroy releases the loader and deletes AvatarMgr unless the next scene is the avatar shop.
 */
using System.Collections;
using battle;
using chr;
using scene;
using UnityEngine;

//! アバター
public class Avatar : SceneBaseBehaviour
{
	[SerializeField]
	AvatarBackBtn m_back_btn;
	[SerializeField]
	AvatarShopBtn m_shop_btn;
	[SerializeField]
	AvatarEquipSlot m_equip_slot;
	[SerializeField]
	AvatarSelectArthur m_select_arthur;
	[SerializeField]
	AvatarModelWindow m_model_window;

	/// <summary>
	/// Model currently on display. notifySelectArhur replaces it and releases the previous one;
	/// player and ArthurModel both return it.
	/// </summary>
	private CharaModel m_model;

	public CharaModel player
	{
		get {
			return m_model;
		}
	}
	public CharaModel ArthurModel { get { return m_model; } }

	public AvatarModelWindow modelWindow
	{
		get
		{
			return m_model_window;
		}
	}

	//! コンテンツの読込、コンポーネントの初期化
	protected override IEnumerator PostStart()
	{
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Intro00", "Bg_Avatar00/Bg_Deck00", this);

		m_back_btn.initialize(this);
		m_back_btn.isBackSceneStack (TSingleton<SimpleSceneMgr>.instance.isStack ());
		m_shop_btn.initialize(this);
		m_equip_slot.initialize(this);
		m_model_window.initialize(this);
		m_select_arthur.initialize(this);
		AvatarMgr.getInstance().avatarPartsShowSend(()=>
		{
			// The reply can arrive after this scene is destroyed. Unity's == null reports a
			// destroyed object as null, so the callback stops before touching dead widgets.
			if (this == null) {
				return;
			}
			ARTHUR_TYPE arthur_type = (ARTHUR_TYPE)CardMgr.instance.select_deck_arthur_type;
			if (arthur_type == ARTHUR_TYPE.NULL) {
				arthur_type = ARTHUR_TYPE.MERCENARY;
			}
			m_select_arthur.setArthur(arthur_type);
			open();
			// Registered only after the reply. onBeforeSceneChange removes itself on each call and
			// re-adds itself only when the send fails.
			SimpleSceneMgr.instance.before_change_scene_callback += onBeforeSceneChange;
		});
		yield return null;
	}

	protected override void OnDestroy()
	{
		SimpleSceneMgr.instance.before_change_scene_callback -= onBeforeSceneChange;
		m_model = null;
		// 存在する場合のみ解放する
		if (TSingleton<ChrLoader>.instance != null) {
			TSingleton<ChrLoader>.instance.Release();
		}
		// アバターショップ以外へ遷移する場合は破棄する
		if(SimpleSceneMgr.instance.nextSceneID!=(int)SCENE_ID.SCENE_AVATAR_SHOP){
			// AvatarMgr is kept alive only when the next scene is the avatar shop.
			AvatarMgr.delete();
		}
		base.OnDestroy();
	}

	//! ボタンを開く
	void open()
	{
		m_back_btn.Open(null);
		m_shop_btn.Open(null);
		m_equip_slot.Open(null);
		m_select_arthur.Open(null);
		m_model_window.Open(null);
	}

	//! ボタンを閉じる
	void close()
	{
		if (m_back_btn.isOpen){
			m_back_btn.Close(null);
		}
		if (m_shop_btn.isOpen){
			m_shop_btn.Close(null);
		}
		if (m_equip_slot.isOpen){
			m_equip_slot.Close(null);
		}
		if (m_select_arthur.isOpen){
			m_select_arthur.Close(null);
		}
		if (m_model_window.isOpen){
			m_model_window.Close(null);
		}
	}

	//! シーン遷移に関する処理
	public override void notifyBack()
	{
		if (SimpleSceneMgr.instance.isStack ()) {
			if (GameMgr.instance.TeamBattleSceneTransition != null) {
				SimpleSceneMgr.instance.pop (false);
				GameMgr.instance.ChangeBattleScene (false);
			} else {
				SimpleSceneMgr.instance.pop (true);
			}
		} else if (onBeforeSceneChange((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT)) {
			// A true result means no deck send was started, so the screen closes and moves home
			// here. On false, the send callback closes the screen and changes the scene itself.
			close ();
			SimpleSceneMgr.instance.setNextSceneID ((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true);
		}
	}

	//! シーン遷移に関する処理
	public void notifyShop()
	{
		if (onBeforeSceneChange((int)SCENE_ID.SCENE_AVATAR_SHOP, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT)) {
			close ();
			SimpleSceneMgr.instance.setNextSceneID ((int)SCENE_ID.SCENE_AVATAR_SHOP, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true);
		}
	}

	//! アバターモデル切替え
	public void notifySelectArhur(ARTHUR_TYPE arthur)
	{
		ARTHUR_TYPE arthur_type = arthur;
		ScreenEffectMgr.instance.createWall();
		m_model_window.setVisibleLoad(true);
		// The wall and loading indicator stay up until a reply matching the current selection
		// arrives.
		ChrLoader.getInstance().LoadPlayerModelAsync(arthur_type, 0, null, false, player_model=>
		{
			// A non-null model whose type no longer matches the current selection comes from an
			// earlier tap. It is released, and the wall and indicator are left for the newer load
			// to clear.
			if (player_model != null && player_model.ArthurType != m_select_arthur.CurrentArthur) {
				ChrLoader.getInstance().ReleaseChrModel(player_model);
				return;
			}
			ScreenEffectMgr.instance.clearCreateWall();
			m_model_window.setVisibleLoad(false);
			ChrLoader.getInstance().ReleaseChrModel(m_model);
			m_model = player_model;
			// A failed load still clears the wall and releases the old model, leaving m_model
			// null; the equip slot is updated anyway.
			if (player_model == null) {
				m_equip_slot.setArthur(arthur_type);
				return;
			}
			var allTransforms = player_model.ModelObject.GetComponentsInChildren<Transform>();
			int max = allTransforms.Length;
			for (int i = 0; i < max; ++i)
			{
				// Only the first child transform with this name is hidden; the loop stops there.
				if (allTransforms[i].name == "s_051") {
					allTransforms[i].gameObject.SetActive(false);
					break;
				}
			}
			m_equip_slot.setArthur(arthur_type);
			player_model.Control.playWaitAnimation(true, false);
                    return;
                });
	}

	//! シーン遷移に関する処理
	protected bool onBeforeSceneChange(int next_scene_id, int next_page_id, long next_page_data, SimpleSceneMgr.RENDITION rendition)
	{
		// Removing itself first makes the handler run once per attempt; the failure branch below
		// puts it back.
		SimpleSceneMgr.instance.before_change_scene_callback -= onBeforeSceneChange;
		// Scene id 0 lets the change proceed without sending the deck.
		if (next_scene_id == 0) {
			return true;
		}
		bool decided = AvatarMgr.instance.avatarPartsDeckSetSend ((fin)=>
			{
				if (fin) {
					close ();
					SimpleSceneMgr.instance.setNextSceneID (next_scene_id, next_page_id, next_page_data, rendition, true);
				}
				else {
					SimpleSceneMgr.instance.before_change_scene_callback += onBeforeSceneChange;
				}
			});
		// Inverted result. If avatarPartsDeckSetSend returns true, a send is in flight, so this
		// returns false and the caller neither closes nor changes scene; the callback later calls
		// setNextSceneID itself when fin is true.
		return decided == false;
	}
}
