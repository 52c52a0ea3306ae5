/*
 * Renders an enemy's Live2D model into an off-screen RenderTexture through its own camera, so UI
 * can show it through GetImageTexture. Awake claims the lowest free slot in a set shared by all
 * instances and places the object at a spaced position high above the scene; OnDestroy gives the
 * slot back. SetupImage resets everything, checks that the model file exists, then starts a
 * coroutine that initializes and loads the model one frame later. When loading succeeds it creates
 * the texture and points the camera at it. Enabling or disabling the object reloads or releases
 * the model from the stored path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


// =============================================================================
//	Enemy Image Renderer
// =============================================================================

internal class EnemyImageRenderer
	: INSMonoBehaviour
{
    public static string LIVE2D_PATH_FORMAT = "Live2D/{0}/battle{1}.model.json.bytes";

    [SerializeField] private Camera renderCamera;
    [SerializeField] private LAppModel live2DModel;

	private RenderTexture	renderTexture;
	/// <summary>
	/// Stays -1 until Awake finds a free slot.
	/// </summary>
	private int slotNumber	= -1;
    private static int NumSlotLimits = 32;
    private static float BaseY = 1000f;
    private static float OffsetX = 50f;

    private static int TexWidth = 512;
    private static int TexHeight = 512;
    private static int TexDepth = 32;

    private string modelName = string.Empty;


	/// <summary>
	/// Static, so slot numbers 0 to 31 are shared by every renderer and freed in OnDestroy.
	/// </summary>
	private static HashSet<int>	usedSlot	= new HashSet<int>();


	// =========================================================================
	//	MonoBehaviour methods
	// =========================================================================
	public	void	Awake()
	{
		// スロットの登録
		for (int i = 0; i < NumSlotLimits; i++)
		{
			if (!usedSlot.Contains(i))
			{
				usedSlot.Add(i);
				slotNumber = i;
				break;
			}
		}

        // Spreads slots to alternating sides with growing distance: slot 0 gives index 1, tmp 0.5,
        // x 25; slot 1 gives -1 and 1, x -50; slot 2 gives 1 and 1.5, x 75.
        float index = 1f - (2 * (slotNumber % 2));
        float tmp = (slotNumber+1) / 2f;

        transform.position = new Vector3(EnemyImageRenderer.OffsetX * index * tmp, BaseY, 0);

		//	Setup RenderTexture
		renderTexture	= new RenderTexture(TexWidth, TexHeight, TexDepth, RenderTextureFormat.ARGB32);
	}

	public	void	Start()
	{
	}

    protected override void OnDestroy()
	{
		if (renderTexture != null)
		{
			renderTexture.Release();
			Destroy(renderTexture);
		}
		renderTexture	= null;

		usedSlot.Remove(slotNumber);
		base.OnDestroy();
	}
    protected void OnEnable()
    {
        SetActive(true);
    }
    protected void OnDisable()
    {
        SetActive(false);
    }


	// =========================================================================
	//	functions
	// =========================================================================
	public void SetupImage(string assetNameHead, string assetNameTail, Action onSuccess)
	{
        Reset();

		modelName = string.Empty;
        var assetPath = string.Format(LIVE2D_PATH_FORMAT, assetNameHead, assetNameTail);

        // modelName is stored and onSuccess is called whatever isSuccess is, and SetActive later
        // reloads from that stored modelName.
        var onCompleteSetup = new Action<bool>((isSuccess) =>
        {
            modelName = assetPath;

            if (onSuccess != null)
            {
                onSuccess();
            }
        });

		// On success the texture is created and the camera attached before completion is reported.
		Action<bool>	onComplete	= (isSuccess) =>
									{
										if (isSuccess)
                                        {
                                            SetupRenderTexture();
                                        }
                                        onCompleteSetup(isSuccess);
									};
		
		// SetupLive2D returns false when the file is missing or no model is assigned, so
		// completion is reported at once and no texture is created.
		if (!SetupLive2D(assetPath, onComplete))
		{
			onCompleteSetup(false);
		}
	}
	private bool SetupLive2D(string assetName, Action<bool> onComplete)
	{
        FileLoader fileLoader = ServiceLocator<FileLoader>.Instance;
        string fullPath = null;
		fullPath = assetName;
		if (!fileLoader.isExistFile(fullPath))
		{
			return	false;
		}

		if (live2DModel == null)
		{
			return	false;
		}

        StartCoroutine(this.InitializeLive2DModel(fullPath, onComplete));

		return	true;
	}
    IEnumerator InitializeLive2DModel(string assetPath, Action<bool> callback)
    {
        //1frameおいて消す影響を受けないように
        yield return null;

        // Initialize gets the callback before load runs, so the callback is registered before
        // loading starts.
        live2DModel.gameObject.SetActive(true);
        live2DModel.Initialize(callback);
        live2DModel.load(assetPath);
    }
	private void SetupRenderTexture()
	{
		renderTexture.Create();

		if (renderCamera != null)
		{
			renderCamera.gameObject.SetActive(true);
			renderCamera.targetTexture	= renderTexture;
		}
	}

    public void SetActive(bool isActive) {

        // modelName is empty until a SetupImage completes, so enabling the object earlier leaves
        // the model alone.
        if(live2DModel != null && modelName.Length > 0)
        {
            if (isActive)
            {
                // The callback ignores success and creates the texture and camera target either
                // way.
                SetupLive2D(modelName, (success) => {
                    SetupRenderTexture();
                });
            }
            else
            {
                live2DModel.Release();
                live2DModel.gameObject.SetActive(false);
            }
        }
        // The camera is toggled only once the texture exists, because until then it has no target.
        if (renderTexture != null && renderTexture.IsCreated() && renderCamera != null)
        {
            renderCamera.gameObject.SetActive(isActive);
        }
    }

    public void Reset() {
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
        // Frees the texture's GPU memory but keeps the object, so GetImageTexture returns null
        // until SetupRenderTexture calls Create again.
        renderTexture.Release();
    }

    public Texture GetImageTexture()
    {
        Texture texture = null;
        if (renderTexture.IsCreated())
        {
            texture = renderTexture;
        }

        return texture;
    }

}
