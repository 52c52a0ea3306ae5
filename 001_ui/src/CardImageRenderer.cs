/*
 * Renders a card's picture off-screen into a 512×512 RenderTexture, using either a Live2D model or
 * an image prefab whose background and character nodes carry textures handed in by callers. One
 * shared instance is created lazily from an asset, and each instance claims a slot that sets where
 * it sits in the scene. SetupImage is the entry point: it resets the renderer, tries Live2D for
 * rarity 7, then loads the card image prefab, and reports completion through a callback.
 * SetBackImage and SetCharImage deliver textures, and GetImageTexture hands back what should be
 * displayed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ui.cardinfo;
using UnityEngine;

public class CardImageRenderer : TMonoBehaviourSingleton<CardImageRenderer>
{
	public static string LIVE2D_PATH_FORMAT = "Live2D/Card_{0:D8}/body.model.json.bytes";
	public static string UNIQUE_PREFAB_PATH_FORMAT = "03_UI_Assets/Card/CardImage/UniqueImage_{0:D8}.prefab";
	public static string COMMON_PREFAB_PATH_FORMAT = "03_UI_Assets/Card/CardImage/CommonImage_{0}.prefab";

	/// <summary>
	/// Slots are shared by every instance through the static usedSlot set; each live renderer holds
	/// one index in 0..31.
	/// </summary>
	private static int NumSlotLimits = 32;
	private static float BaseY = 1000f;
	private static float OffsetX = 50f;
	private static int TexWidth = 512;
	private static int TexHeight = 512;
	private static int TexDepth = 32;

	private static HashSet<int> usedSlot = new HashSet<int>();
	private static bool isLoadingInstance = false;
	/// <summary>
	/// Stays -1 when all 32 slots are taken.
	/// </summary>
	private int slotNumber = -1;

	[SerializeField]
	private Camera renderCamera;
	[SerializeField]
	private GameObject backBaseNode;
	[SerializeField]
	private GameObject charBaseNode;
	[SerializeField]
	private LAppModel live2DModel;
	[SerializeField]
	private Vector3 enlargeScale = Vector3.one;
	private Vector3 baseScale = Vector3.one;

	/// <summary>
	/// Stays 0 from the start of SetupImage until its load chain finishes, so SetActive skips the
	/// Live2D branch while loading.
	/// </summary>
	private int _pictID;
	private int rarity;
	private GameObject cardImageObj;
	/// <summary>
	/// Starts as the base node and is switched to the prefab's BGImage child once a prefab loads;
	/// Reset switches it back. charImageNode follows the same rule with ChrImage.
	/// </summary>
	private GameObject backImageNode;
	private GameObject charImageNode;
	private RenderTexture renderTexture;

	[SerializeField]
	private CardEnlargedCamera _enlargedCamera;

	public CardEnlargedCamera EnlargedCamera
	{
		get
		{
			return this._enlargedCamera;
		}
	}

	public int PictID
	{
		get
		{
			return this._pictID;
		}
	}

	/// <summary>
	/// Returns null until the asset has loaded and been instantiated, so the first callers get
	/// null. isLoadingInstance stops repeated calls from starting a second load, and it is cleared
	/// again if loadAsync refuses to start.
	/// </summary>
	public static CardImageRenderer RendererInstance
	{
		get
		{
			if (CardImageRenderer.m_instance == null && !CardImageRenderer.isLoadingInstance)
			{
				string path = "03_UI_Assets/Card/CardImageRenderer";
				CardImageRenderer.isLoadingInstance = true;
				bool started = ServiceLocator<FileLoader>.Instance.loadAsync(path, delegate(string loadedPath, UnityEngine.Object asset)
				{
					CardImageRenderer.isLoadingInstance = false;
					GameObject rendererObj = UnityEngine.Object.Instantiate(asset) as GameObject;
					if (rendererObj != null)
					{
						CardImageRenderer.m_instance = rendererObj.GetComponent<CardImageRenderer>();
					}
				}, null, 0, false);
				if (!started)
				{
					CardImageRenderer.isLoadingInstance = false;
				}
			}
			return TMonoBehaviourSingleton<CardImageRenderer>.m_instance;
		}
	}

	public float CanvasWidth
	{
		get
		{
			// Reports 0 while no Live2D model is loaded.
			if (this.live2DModel == null || this.live2DModel.getLive2DModel() == null)
			{
				return 0f;
			}
			return this.live2DModel.getLive2DModel().getCanvasWidth();
		}
	}

	public float CanvasHeight
	{
		get
		{
			if (this.live2DModel == null || this.live2DModel.getLive2DModel() == null)
			{
				return 0f;
			}
			return this.live2DModel.getLive2DModel().getCanvasHeight();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Claims the lowest free slot index.
		for (int i = 0; i < NumSlotLimits; i++)
		{
			if (!usedSlot.Contains(i))
			{
				usedSlot.Add(i);
				slotNumber = i;
				break;
			}
		}
		// Slots spread out on alternating sides at y = 1000: slot 0 gives x = 0, slot 1 gives sign
		// -1 and n = 1 so x = -50, slot 2 gives x = 50, slot 3 gives x = -100, slot 4 gives x =
		// 100. With slotNumber -1, n is 0 and x is 0.
		var signeX = 1f - 2f * (slotNumber % 2);
		var n = (slotNumber + 1) / 2;
		this.transform.position = new Vector3(OffsetX * signeX * n, BaseY, 0f);
		this.cardImageObj = null;
		this.backImageNode = this.backBaseNode;
		this.charImageNode = this.charBaseNode;
		// Only the RenderTexture object is made here; its GPU surface is created later by
		// SetupRenderTexture.
		this.renderTexture = new RenderTexture(TexWidth, TexHeight, TexDepth, RenderTextureFormat.ARGB32);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (renderTexture != null)
		{
			this.renderTexture.Release();
			UnityEngine.Object.Destroy(this.renderTexture);
		}
		this.renderTexture = null;
		// Frees the slot so a later instance can reuse it.
		usedSlot.Remove(slotNumber);
	}

	protected void OnEnable()
	{
		this.SetActive(true);
	}

	protected void OnDisable()
	{
		this.SetActive(false);
	}

	/// <summary>
	/// The chain is: Live2D (if it applies), then the prefab, then onCompleteSetup, which stores
	/// the new ids and calls onComplete. If neither Live2D nor a prefab is available, onComplete
	/// runs synchronously with nothing loaded.
	/// </summary>
	public void SetupImage(int newPictID, int newRarity, System.Action onComplete)
	{
		int pictID = newPictID;
		int rarity = newRarity;
		System.Action callback = onComplete;
		// Reset destroys any earlier prefab, so LoadCardImage below does not hit its early return.
		this.Reset();
		this._pictID = 0;
		this.rarity = 0;
		System.Action<bool> onCompleteSetup = delegate(bool isLoaded)
		{
			this._pictID = pictID;
			this.rarity = rarity;
			if (callback != null)
			{
				callback();
			}
		};
		System.Action<bool> onCompleteLoadCardImage = delegate(bool isLoaded)
		{
			bool isLive2DModelInitialized = false;
			if (this.live2DModel != null)
			{
				isLive2DModelInitialized = this.live2DModel.isInitialized();
			}
			if (isLoaded || isLive2DModelInitialized)
			{
				//　ここにある理由は、まだ一枚目のイメージロードが終わっていないのに
				//　ロード後直ぐに2枚目のビュー作成依頼が来た場合、
				//　1枚目のRenderTextureが作成されない場合があるから。
				this.SetupRenderTexture();
			}
			onCompleteSetup(isLoaded);
		};

		System.Action<bool> onCompleteSetupLive2D = delegate(bool isLoadLive2D)
		{
			if (isLoadLive2D)
			{
				// ロード中やロード後にビュー作成依頼が来た場合に備えてRenderTextureを先に作っておく
				this.SetupRenderTexture();
			}

			if (!LoadCardImage(pictID, rarity, onCompleteLoadCardImage))
			{
				onCompleteSetup(isLoadLive2D);
			}
		};

		if (!SetupLive2D(pictID, rarity, onCompleteSetupLive2D))
		{
			// Noraryはここに入る
			if (!LoadCardImage(pictID, rarity, onCompleteLoadCardImage))
			{
				// 何もロードするものが無いので、completeのcallbackを発行して終了
				onCompleteSetup(false);
			}
		}
	}
	/// <summary>
	/// Live2D is used only for rarity 7, and only when the model asset exists and a model component
	/// is assigned. A false return means onComplete will not be called.
	/// </summary>
	private bool SetupLive2D(int pictID, int rarity, System.Action<bool> onComplete)
	{
		if (rarity != 7)
		{
			return false;
		}
		FileLoader fileLoader = ServiceLocator<FileLoader>.Instance;
		string assetPath = null;
		assetPath = string.Format(LIVE2D_PATH_FORMAT, pictID);
		if (!fileLoader.isExistFile(assetPath))
		{
			return false;
		}
		if (live2DModel == null)
		{
			return false;
		}

		StartCoroutine(InitializeLive2DModel(assetPath, onComplete));
		return true;
	}

	private IEnumerator InitializeLive2DModel(string assetPath, System.Action<bool> callback)
	{
		// Waits one frame before activating and loading the model.
		yield return null;

		live2DModel.gameObject.SetActive(true);
		live2DModel.Initialize(callback);
		live2DModel.load(assetPath);
	}
	/// <summary>
	/// Prefab lookup example: pictID 1234 tries UniqueImage_00001234.prefab, then falls back to
	/// CommonImage_{rarity}. It returns false if neither file exists. It returns true without
	/// calling onComplete when a prefab is already in place.
	/// </summary>
	private bool LoadCardImage(int pictID, int rarity, System.Action<bool> onComplete)
	{
		System.Action<bool> callback = onComplete;
		FileLoader fileLoader = ServiceLocator<FileLoader>.Instance;
		string filename = null;

		if (this.cardImageObj != null)
		{
			return true;
		}
		filename = string.Format(UNIQUE_PREFAB_PATH_FORMAT, pictID);
		if (!fileLoader.isExistFile(filename))
		{
			filename = string.Format(COMMON_PREFAB_PATH_FORMAT, rarity);
			if (!fileLoader.isExistFile(filename))
			{
				return false;
			}
		}
		System.Action<string, UnityEngine.Object> onLoadCardImage = delegate(string loadedPath, UnityEngine.Object asset)
		{
			bool isLoadOk = false;
			if (asset != null)
			{
				GameObject imageObj = UnityEngine.Object.Instantiate(asset) as GameObject;
				Transform bgImage = imageObj.transform.FindChild("BGImage");
				Transform chrImage = imageObj.transform.FindChild("ChrImage");
				// The texture already on each base node moves onto the matching prefab node, so a
				// texture delivered before the prefab arrived is kept.
				Texture texture = null;
				if (bgImage != null)
				{
					texture = GetTexture(this.backImageNode);
					this.backImageNode = bgImage.gameObject;
					SetTexture(backImageNode, texture);
				}
				if (chrImage != null)
				{
					texture = GetTexture(this.charImageNode);
					this.charImageNode = chrImage.gameObject;
					SetTexture(charImageNode, texture);
				}
				// Placing the prefab under the render camera at local zero puts it in that
				// camera's view.
				imageObj.transform.parent = this.renderCamera.transform;
				imageObj.transform.localPosition = Vector3.zero;
				cardImageObj = imageObj;
				isLoadOk = true;
			}
			if (callback != null)
			{
				callback(isLoadOk);
			}
		};
		return fileLoader.loadAsync(filename, onLoadCardImage, this, 0, false);
	}

	/// <summary>
	/// Creates the GPU surface on first use and binds it to the camera. The character image is
	/// shown only when a prefab exists and Live2D is not initialized, so the two never display
	/// together.
	/// </summary>
	private void SetupRenderTexture()
	{
		if (!renderTexture.IsCreated())
		{
			renderTexture.Create();
		}
		if (renderCamera != null)
		{
			renderCamera.gameObject.SetActive(true);
			renderCamera.targetTexture = this.renderTexture;
		}
		if (backImageNode != null)
		{
			backImageNode.SetActive(true);
		}

		// カード絵があって、かつライブ2D非要求の時に、カード絵を表示
		if (charImageNode != null)
		{
			charImageNode.SetActive(cardImageObj != null && !this.live2DModel.isInitialized());
		}
	}

	/// <summary>
	/// Runs from OnEnable and OnDisable. Each node is shown only when its material already has a
	/// texture. The camera is toggled only once the RenderTexture exists.
	/// </summary>
	public void SetActive(bool isActive)
	{
		bool isLive2DStarted = false;
		if (live2DModel != null && _pictID != 0)
		{
			if (isActive)
			{
				// Noraryで、S→Xみたいな高速連打をしていると、CardImageWithFrameがScaleロード中に壊れるので
				// よって発生したエラーを回避するために _pictIDチェックは残すことにした。
				// Live2Dを使うカードは、基本的には画面表示でしか無効化されないので
				// _pictID!=0でビューオープンか否かを乱暴に判定できる。
				isLive2DStarted = SetupLive2D(_pictID, rarity, delegate(bool i)
				{
					// 新規live2D始動に備えて、Render Textureを作っておく。
					SetupRenderTexture();
				});
			}
			else
			{
				live2DModel.Release();
				live2DModel.gameObject.SetActive(false);
			}
		}
		if (backImageNode != null)
		{
			Renderer renderer = backImageNode.GetComponent<Renderer>();
			bool active = false;
			if (renderer != null && renderer.material.mainTexture != null)
			{
				active = isActive;
			}
			backImageNode.SetActive(active);
		}
		if (charImageNode != null)
		{
			Renderer charRenderer = charImageNode.GetComponent<Renderer>();
			bool charActive = false;
			if (charRenderer != null && charRenderer.material.mainTexture != null)
			{
				charActive = isActive;
			}
			// The flat character image is hidden whenever Live2D is initialized or has just been
			// restarted above.
			if (cardImageObj != null && live2DModel != null && !this.live2DModel.isInitialized() && !isLive2DStarted)
			{
				charImageNode.SetActive(charActive);
			}
			else
			{
				charImageNode.SetActive(false);
			}
		}
		if (renderTexture != null && renderTexture.IsCreated() && renderCamera != null)
		{
			renderCamera.gameObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// Returns the renderer to its empty state: base nodes restored with no textures, the prefab
	/// destroyed, Live2D released, and the camera detached from the RenderTexture and hidden. The
	/// RenderTexture itself is kept for reuse.
	/// </summary>
	public void Reset()
	{
		if (backImageNode != null)
		{
			if (backImageNode != this.backBaseNode)
			{
				backImageNode = backBaseNode;
			}
			SetTexture(backImageNode, null);
			backImageNode.SetActive(false);
		}
		if (charImageNode != null)
		{
			if (charImageNode != this.charBaseNode)
			{
				charImageNode = charBaseNode;
			}
			SetTexture(charImageNode, null);
			charImageNode.SetActive(false);
		}
		if (cardImageObj != null)
		{
			UnityEngine.Object.Destroy(cardImageObj);
			cardImageObj = null;
		}
		if (live2DModel != null)
		{
			live2DModel.Release();
			live2DModel.gameObject.SetActive(false);
		}
		if (renderCamera != null)
		{
			renderCamera.targetTexture = null;
			renderCamera.backgroundColor = Color.clear;
			renderCamera.gameObject.SetActive(false);
		}
	}

	public void SetBackImage(Texture texture)
	{
		if (texture == null)
		{
			// live2Dを途中ロードでキャンセルすると、backのnullが飛んでくるので
			// がっつりとリセットしたらいかん。そうでないときは空テクスチャが飛んできている。
			if (this.live2DModel == null || !this.live2DModel.isLoading)
			{
				this.Reset();
			}
			return;
		}
		if (backImageNode == null)
		{
			return;
		}
		SetTexture(backImageNode, texture);
		// Before the RenderTexture exists, the texture is stored but the node stays hidden;
		// SetupRenderTexture shows it later.
		if (renderTexture != null && renderTexture.IsCreated())
		{
			backImageNode.SetActive(true);
		}
	}

	public void SetCharImage(Texture texture)
	{
		if (texture == null)
		{
			// live2Dを途中ロードでキャンセルすると、charのnullが飛んでくるので
			// がっつりとリセットしたらいかん。そうでないときは空テクスチャが飛んできている。
			if (this.live2DModel == null || !this.live2DModel.isLoading)
			{
				this.Reset();
			}
			return;
		}
		if (this.charImageNode == null)
		{
			return;
		}
		SetTexture(charImageNode, texture);
		// Beyond a created RenderTexture, the character node also needs a loaded prefab and an
		// uninitialized Live2D model before it is shown.
		if (renderTexture != null && renderTexture.IsCreated() && cardImageObj != null && !this.live2DModel.isInitialized())
		{
			this.charImageNode.SetActive(true);
		}
	}

	private void SetTexture(GameObject node, Texture texture)
	{
		if (node == null)
		{
			return;
		}
		Renderer renderer = node.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.material.mainTexture = texture;
		}
	}

	private Texture GetTexture(GameObject node)
	{
		if (node == null)
		{
			return null;
		}
		Renderer renderer = node.GetComponent<Renderer>();
		Texture result = null;
		if (renderer != null)
		{
			result = renderer.material.mainTexture;
		}
		return result;
	}

	/// <summary>
	/// Gives the rendered composite while the camera targets a created RenderTexture; otherwise it
	/// gives the raw character texture, or null.
	/// </summary>
	public Texture GetImageTexture()
	{
		Texture result = null;
		if (this.renderCamera.targetTexture != null && this.renderTexture.IsCreated())
		{
			result = this.renderTexture;
		}
		else if (this.charImageNode != null)
		{
			Renderer renderer = this.charImageNode.GetComponent<Renderer>();
			if (renderer != null)
			{
				result = renderer.material.mainTexture;
			}
		}
		return result;
	}

	/// <summary>
	/// Works only while the Live2D model is active. It saves the model's scale before enlarging it
	/// and swaps the render camera for the enlarged camera. endEnlargedCard relies on this saved
	/// scale.
	/// </summary>
	public CardEnlargedCamera beginEnlargedCard()
	{
		UnityEngine.Debug.Log(this.EnlargedCamera);
		if (this.EnlargedCamera == null)
		{
			return null;
		}

		UnityEngine.Debug.Log(this.live2DModel);
		if (this.live2DModel == null || !this.live2DModel.gameObject.activeSelf)
		{
			return null;
		}

		this.baseScale = this.live2DModel.gameObject.transform.localScale;
		this.live2DModel.gameObject.transform.localScale = this.enlargeScale;

		this.renderCamera.gameObject.SetActive(false);
		this.EnlargedCamera.gameObject.SetActive(true);
		return this.EnlargedCamera;
	}

	public void endEnlargedCard()
	{
		if (this.EnlargedCamera == null)
		{
			return;
		}

		// Does nothing unless enlargement is in progress, so the saved scale is never applied
		// twice.
		if (!this.EnlargedCamera.gameObject.activeSelf)
		{
			return;
		}

		this.live2DModel.gameObject.transform.localScale = this.baseScale;
		this.EnlargedCamera.gameObject.SetActive(false);
		this.renderCamera.gameObject.SetActive(true);
	}
}
