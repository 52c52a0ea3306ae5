/*
 * Brings the App manager up in Awake, then runs a start chain in Start over several frames:
 * PreStart, additive loading of the registered extra scenes, App late initialisation, merging each
 * extra scene's UIRoot into the shared UI camera, applying each extra scene's active flag,
 * PostStart, and finally setting the initialized flag. Update forwards to OnUpdate only once that
 * flag is set, so subclasses get no per-frame calls before setup ends. Extra scenes are tracked in
 * m_addscene_list, and each entry gets a holder object under the UI camera that OnDestroy destroys
 * along with its contents. Other scenes' behaviours are awaited through their IsInitialized flag,
 * so loading one scene can wait on another scene's whole start chain.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

//---------------------------------------------------------
//シーンの基礎クラス
//---------------------------------------------------------
public class SceneBaseBehaviour : INSMonoBehaviour
{
	/// <summary>
	/// Becomes true only at the end of StartScene, and WaitSceneLoadComplete polls it on other
	/// instances to know when an extra scene has finished its own start chain.
	/// </summary>
	public bool IsInitialized { get { return initialized; } }
	protected virtual void Awake()
	{
		// When no App exists yet, reading Instance creates it and the UI root is kept across scene
		// loads; otherwise the existing App is initialised again for this scene.
		if (TMonoBehaviourSingleton<App>.instanceNoCreate == null)
		{
			//ゲーム管理系の作成
			TMonoBehaviourSingleton<App>.Instance.initialize();

			//画面切り替えをまたいで動作するオブジェクトのためにUIRootはこの時点でDontDestroyOnLoadを呼ぶ
			UnityEngine.Object.DontDestroyOnLoad(Global.getUIRoot());
		}
		else
		{
			TMonoBehaviourSingleton<App>.instanceNoCreate.initialize();
		}

		//レギュレーション切り替えでUIRootの上下を変更しないようにアプリ起動時に初期の縮尺に合わせる
		integrationUIRoot();

		//カメラの取得、個別シーンなので取得時に動作する
		Camera main_camera = Global.getMainCamera();
		Camera ui_camera = Global.getUICamera();

		//追加シーンの取得方法
		registAddScenes();
	}

	protected virtual void Start()
	{
		// Start returns at once and the real setup runs over later frames, so other code must
		// check IsInitialized rather than assume setup is done after Start.
		StartCoroutine(StartScene());
	}

	private IEnumerator StartScene()
	{
		//初期化前に通信して取得して下さい
		yield return StartCoroutine(PreStart());

		//追加シーンはstartの先頭でロード完了まで待つようにしました
		yield return StartCoroutine(addScenes());

		//ゲーム管理系の起動
		if (TMonoBehaviourSingleton<App>.instanceNoCreate != null)
		{
			TMonoBehaviourSingleton<App>.instanceNoCreate.lateinitialize();
		}

		//追加シーンのカメラ効果を切って一つのUIに羅列させる
		integrationAddSceneUIRoot();
		// Runs after the UIRoot merge and reads connect_obj, which addScenes creates for every
		// entry still left in the list.
		setupAddScenes();

		yield return StartCoroutine(PostStart());

		// Set last so that Update, and any scene waiting in WaitSceneLoadComplete, go on only
		// after PostStart has completed.
		initialized = true;
	}

	//初期化前に通信して取得して下さい
	protected virtual IEnumerator PreStart()
	{
		yield return null;
	}

	protected virtual IEnumerator PostStart()
	{
		yield return null;
	}

	protected virtual void Update()
	{
		if (IsInitialized == false)
		{
			return;
		}

		OnUpdate();
	}

	protected virtual void OnUpdate()
	{
	}

	protected override void OnDestroy()
	{
		//追加シーンを解除したらシーンごと破棄する
		//追加シーンにシーンのカメラを持たせているといつまでも残って重ねていくのでこうしました
		if (0 < m_addscene_list.Count)
		{
			// Destroying each holder object also destroys the extra-scene UI that
			// integrationAddSceneUIRoot moved under it.
			foreach (AddScene _addscene_obj in m_addscene_list)
			{
				if (_addscene_obj != null && _addscene_obj.connect_obj != null)
				{
					Destroy(_addscene_obj.connect_obj);
					_addscene_obj.connect_obj = null;
				}
			}
			m_addscene_list.Clear();
		}

		GameObject ui_root_obj = Global.getUIRoot();
		if (ui_root_obj != null)
		{
			// Only the UIPanel component is removed from the shared UI root; the root object
			// itself, marked DontDestroyOnLoad, stays for the next scene.
			UIPanel panel = ui_root_obj.GetComponent<UIPanel>();
			if (panel != null)
			{
				UnityEngine.Object.Destroy(panel);
			}
		}

		base.OnDestroy();
	}

	//現在のシーンか
	public bool isNowScene()
	{
		if (TSingleton<scene.SimpleSceneMgr>.Instance == null)
		{
			return false;
		}
		// Reference comparison, so this is true only when the scene manager's current scene is
		// this very component.
		return this == TSingleton<scene.SimpleSceneMgr>.Instance.nowScene;
	}

	//シーンが始まった時に通知して欲しい
	public virtual void notifyBeginScene()
	{
	}

	//表示ページが切り替わった時の関数
	public virtual void notifyUpdatePage()
	{
	}

	//表示内容が切り替わった時の関数
	public virtual void notifyUpdateDisplay()
	{
	}

	//シーンが切り替わった時に通知して欲しい
	public virtual void notifyChangeScene()
	{
		//追加シーンを消す
		Camera ui_camera = Global.getUICamera();
		if (ui_camera != null)
		{
			// Anchor children are kept and only their contents destroyed, while any other child,
			// including the extra-scene holders, is destroyed whole; Destroy is deferred to the
			// end of the frame, so childCount does not shrink during this loop.
			for (int i = 0; i < ui_camera.transform.childCount; ++i)
			{
				Transform tfm = ui_camera.transform.GetChild(i);
				UIAnchor anchor = tfm.GetComponent<UIAnchor>();
				if (anchor != null)
				{
					for (int j = 0; j < anchor.transform.childCount; ++j)
					{
						Destroy(anchor.transform.GetChild(j).gameObject);
					}
				}
				else
				{
					Destroy(tfm.gameObject);
				}
			}
		}
	}

	//戻るボタンを押した事を検知して下さい
	public virtual void notifyBack()
	{
	}

	//追加シーンの登録をします
	protected virtual void registAddScenes()
	{
		// Subclasses can override this to register other extra scenes; the base adds the Menu
		// scene only when menu.Menu.IsCreate() returns true.
		if (menu.Menu.IsCreate() == true)
		{
			m_addscene_list.Add(new AddScene("Menu"));
		}
	}
	//追加シーンを読み込んで自分のカメラの子にします
	private IEnumerator addScenes()
	{
		if (m_addscene_list.Count <= 0)
		{
			yield break;
		}

		//子として結合するカメラはuieffectを持っていないと効果を出せないので妥協してuicameraを指定しています
		Camera dest_cam = Global.getUICamera();

		int i = 0;
		while (i < m_addscene_list.Count)
		{
			AddScene _addscene_obj = m_addscene_list[i];
			string scene_name = _addscene_obj.name;
			// An entry whose scene is already the active scene, or already has a same-named
			// object, is dropped; i is not advanced because RemoveAt shifts the next entry into
			// slot i.
			if (scene_name.CompareTo(SceneManager.GetActiveScene().name) == 0 || GameObject.Find(scene_name) != null)
			{
				m_addscene_list.RemoveAt(i);
				continue;
			}

			bool loadComplete = false;
			GameObject sceneRootObj = null;
			// The file loader's asynchronous asset path is tried first; if it returns false, the
			// scene is loaded additively by name through SceneManager instead.
			if (!LoadAdditionalScene(scene_name, delegate (GameObject _obj)
				{
					loadComplete = true;
					sceneRootObj = _obj;
				}))
			{
				yield return SceneManager.LoadSceneAsync(scene_name, LoadSceneMode.Additive);

				//Resources.LoadのBundle化移行の際にResources.Loadで
				//ロードがされない問題が発生した為、
				//追加シーンのロード完了のfor文をここでも処理する
				yield return StartCoroutine(WaitSceneLoadComplete(scene_name));
			}
			else
			{
				// The loader callback sets loadComplete; if it delivered no object, the code falls
				// back to an additive SceneManager load.
				while (!loadComplete)
				{
					yield return null;
				}
				if (sceneRootObj != null)
				{
					yield return StartCoroutine(WaitSceneLoadComplete(sceneRootObj));
				}
				else
				{
					yield return SceneManager.LoadSceneAsync(scene_name, LoadSceneMode.Additive);
					yield return StartCoroutine(WaitSceneLoadComplete(scene_name));
				}
			}

			// The holder is named after the scene and sits under the UI camera at local origin and
			// unit scale; integrationAddSceneUIRoot later moves the extra scene's UI children into
			// it.
			_addscene_obj.connect_obj = new GameObject(scene_name);
			_addscene_obj.connect_obj.transform.parent = dest_cam.transform;
			_addscene_obj.connect_obj.transform.localPosition = Vector3.zero;
			_addscene_obj.connect_obj.transform.localScale = Vector3.one;

			if (sceneRootObj != null)
			{
				// Cached so integrationAddSceneUIRoot need not search the scene by name; it stays
				// null for SceneManager loads.
				_addscene_obj.uiRoot = sceneRootObj.GetComponentInChildren<UIRoot>();
			}

			++i;

		}
	}

	protected bool LoadAdditionalScene(string sceneName, Action<GameObject> callback)
	{
		// Returns the loader's own result; the callback instantiates the asset found under the
		// "scenes/" prefix, renames it to the scene name, and passes null on when no asset
		// arrived.
		return ServiceLocator<FileLoader>.InstanceOrNull.loadAsync("scenes/" + sceneName, (fileName, asset) =>
			{
				GameObject sceneObj = null;
				if (asset != null)
				{
					sceneObj = Instantiate(asset) as GameObject;
					sceneObj.name = sceneName;
				}
				if (callback != null)
				{
					callback(sceneObj);
				}
			});
	}

	//追加シーンのロード完了が全て完了するまで待ち
	protected IEnumerator WaitSceneLoadComplete(string scene_name)
	{
		while (true)
		{
			// The scene is looked up once. If it is valid, the wait goes on frame by frame until
			// each root object's SceneBaseBehaviour, where one exists, reports IsInitialized; an
			// invalid scene ends the wait at once.
			Scene scene = SceneManager.GetSceneByName(scene_name);
			if (scene.IsValid())
			{
				GameObject[] root_obj_array = scene.GetRootGameObjects();
				if (root_obj_array != null)
				{
					foreach (GameObject root_obj in root_obj_array)
					{
						SceneBaseBehaviour _add_scene_behaviour = root_obj.GetComponent<SceneBaseBehaviour>();
						while (_add_scene_behaviour != null && _add_scene_behaviour.IsInitialized == false)
						{
							yield return null;
						}
					}
				}
			}
			break;
		}
	}

	protected IEnumerator WaitSceneLoadComplete(GameObject sceneRoot)
	{
		// Covers active behaviours anywhere under the instantiated root, and each one is awaited
		// in turn until its IsInitialized flag is set.
		SceneBaseBehaviour[] behs = sceneRoot.GetComponentsInChildren<SceneBaseBehaviour>();
		int cnt = behs.Length;
		for (int i = 0; i < cnt; ++i)
		{
			SceneBaseBehaviour beh = behs[i];
			while (beh.IsInitialized == false)
			{
				yield return null;
			}
		}
	}

	//UIカメラの拡大縮小機能によって落ちる問題の回避策
	private void integrationUIRoot()
	{
		// Runs only while this behaviour is the scene manager's current scene; with at most one
		// UIRoot present there is nothing to merge.
		if (!isNowScene())
		{
			return;
		}

		UIRoot[] ui_root_array = UnityEngine.Object.FindObjectsOfType(typeof(UIRoot)) as UIRoot[];

		if (ui_root_array.Length <= 1)
		{
			//一つしか無いので既に結合してある
			return;
		}

		UIRoot standard_ui_root = Global.getUIRoot().GetComponent<UIRoot>();
		Camera ui_camera = Global.getUICamera();

		for (int i = 0; i < ui_root_array.Length; ++i)
		{
			if (ui_root_array[i] == standard_ui_root)
			{
				continue;
			}

			UIRoot ui_root = ui_root_array[i];
			// Each extra UIRoot is expected to have a direct child named Camera, and its children
			// are moved out one at a time until it is empty.
			Transform ui_camera_tfm = ui_root.transform.Find("Camera");

			ui_root.transform.localScale = standard_ui_root.transform.localScale;
			while (ui_camera_tfm.childCount > 0)
			{
				Transform child_tfm = ui_camera_tfm.GetChild(0);
				UIAnchor anchor = child_tfm.GetComponent<UIAnchor>();
				if (anchor != null)
				{
					// Anchor children are matched by name to an anchor already under the shared UI
					// camera; assigning parent keeps the world pose, so the saved local position,
					// rotation and scale are written back to keep the same offsets under the new
					// parent.
					Transform anchor_tfm = ui_camera.transform.FindChild(child_tfm.name);
					while (child_tfm.childCount > 0)
					{
						Transform ui_child_tfm = child_tfm.GetChild(0);
						Vector3 pos = ui_child_tfm.localPosition;
						Quaternion rotate = ui_child_tfm.localRotation;
						Vector3 scale = ui_child_tfm.localScale;

						ui_child_tfm.parent = anchor_tfm;
						ui_child_tfm.localPosition = pos;
						ui_child_tfm.localRotation = rotate;
						ui_child_tfm.localScale = scale;
					}

					// Detaching comes before Destroy because Destroy is deferred: otherwise the
					// child would still be counted and GetChild(0) would keep returning it.
					child_tfm.parent = null;
					UnityEngine.Object.Destroy(child_tfm.gameObject);
				}
				else
				{
					// Non-anchor children move straight under the UI camera, again restoring their
					// local values after the reparent.
					Vector3 pos = child_tfm.localPosition;
					Quaternion rotate = child_tfm.localRotation;
					Vector3 scale = child_tfm.localScale;

					child_tfm.parent = ui_camera.transform;
					child_tfm.localPosition = pos;
					child_tfm.localRotation = rotate;
					child_tfm.localScale = scale;
				}
			}

			// Deactivated at once so the duplicate root stops acting this frame, since Destroy
			// takes effect only later.
			ui_root.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(ui_root.gameObject);
		}
	}

	//UIカメラの拡大縮小機能によって落ちる問題の回避策
	private void integrationAddSceneUIRoot()
	{
		UIRoot standard_ui_root = Global.getUIRoot().GetComponent<UIRoot>();
		Camera ui_camera = Global.getUICamera();

		for (int i = 0, addscene_count = m_addscene_list.Count; i < addscene_count; ++i)
		{
			AddScene _addscene_obj = m_addscene_list[i];
			UIRoot ui_root = _addscene_obj.uiRoot;
			if (ui_root == null)
			{
				// With no cached UIRoot, the named scene's root objects are searched; entries
				// whose scene or UIRoot cannot be found are skipped and keep their UI where it is.
				Scene _scene = SceneManager.GetSceneByName(_addscene_obj.name);
				if (!_scene.IsValid())
				{
					continue;
				}

				GameObject[] root_obj_array = _scene.GetRootGameObjects();
				for (int j = 0, cnt = root_obj_array.Length; j < cnt; ++j)
				{
					ui_root = root_obj_array[j].GetComponentInChildren<UIRoot>();
					if (ui_root != null)
					{
						break;
					}
				}

				if (ui_root == null)
				{
					continue;
				}
			}
			Transform ui_camera_tfm = ui_root.transform.Find("Camera");

			ui_root.transform.localScale = standard_ui_root.transform.localScale;
			while (ui_camera_tfm.childCount > 0)
			{
				Transform child_tfm = ui_camera_tfm.GetChild(0);
				UIAnchor anchor = child_tfm.GetComponent<UIAnchor>();

				//ワールド保持しながら移動させる方法が不明なので追加シーン内のanchorは書き換えずにcameraの振り方を同じにしています
				child_tfm.parent = _addscene_obj.connect_obj.transform;
				// Reparenting keeps the world pose, and moving the child out makes the while loop
				// advance. Anchors are pointed at the shared UI camera so they position against it
				// instead of the root being destroyed.
				if (anchor != null)
				{
					anchor.uiCamera = ui_camera.gameObject.GetComponent<Camera>();
				}
			}

			ui_root.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(ui_root.gameObject);
		}
	}

	//表示の切替
	private void setupAddScenes()
	{
		for (int i = 0; i < m_addscene_list.Count; ++i)
		{
			AddScene _addscene_obj = m_addscene_list[i];
			// Every entry still in the list got a connect_obj in addScenes, and its active flag
			// decides whether that holder is shown.
			_addscene_obj.connect_obj.SetActive(_addscene_obj.active);
		}
	}

	//---------------------------------------------------------
	//member
	protected List<AddScene> m_addscene_list = new List<AddScene>();

	/// <summary>
	/// Describes one registered extra scene: its name, whether its holder starts active (true by
	/// default), the holder object under the UI camera, and its UIRoot when it was loaded through
	/// the file loader.
	/// </summary>
	protected class AddScene
	{
		public AddScene(string name_, bool active_ = true)
		{
			name = name_;
			active = active_;
		}

		public GameObject connect_obj;
		public UIRoot uiRoot; 
		public string name;
		public bool active = true;
	}
	private bool initialized;
}
