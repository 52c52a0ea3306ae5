/*
 * Shows a card picture with a loading indicator. Awake requests both prefabs asynchronously, and
 * either may arrive before or after SetImage is called. SetImage stores the id so that
 * OnImageCreate2D can apply it later. The image's load start and end events toggle the indicator,
 * and m_load_active holds that state until the indicator exists. SetImageImpl prefers the level 60
 * icon and falls back to level 10 under a second parent when that file is missing.
 */
using System;
using UnityEngine;
using ui.common;

public class Profile_Image : UI_InOutObject
{
    [SerializeField]
    protected Transform m_imagelink;

    [SerializeField]
    protected Transform m_imagelink_chr10;

    private PictImage m_image;

    [SerializeField]
    protected Transform m_loadlink;

    private GameObject m_load;
    private bool m_load_active;
    /// <summary>
    /// -1 means no picture has been chosen yet; SetImageImpl ignores it.
    /// </summary>
    private int m_image_pictid = -1;

    protected override void OnDestroy()
    {
        if (m_image != null)
        {
            UnityEngine.Object.Destroy(m_image.gameObject);
            m_image = null;
        }
        if (m_load != null)
        {
            UnityEngine.Object.Destroy(m_load);
            m_load = null;
        }

        base.OnDestroy();
    }

    protected override void Awake()
    {
        base.Awake();

        UIMgr.create2DAsync("Card/Card60_00", m_imagelink, this.OnImageCreate2D, this);
        UIMgr.create2DAsync("Loading_Load02", m_loadlink, this.OnLoadingCreate2D, this);
    }

    private void OnImageCreate2D(GameObject go)
    {
        if (go != null)
        {
            m_image = go.GetComponent<PictImage>();

            if (m_image == null)
            {
                return;
            }

            m_image.notifyLoadStart += this.OnLoad;
            m_image.notifyLoadEnd += this.OnLoadEnd;

            // Applies any id that SetImage stored before the image existed.
            this.SetImageImpl(m_image_pictid);
        }
    }

    private void OnLoadingCreate2D(GameObject go)
    {
        if (go != null)
        {
            m_load = go;
            // Takes on the loading state recorded before the indicator existed.
            m_load.SetActive(m_load_active);
        }
    }

    public void SetImage(int pictid)
    {
        m_image_pictid = pictid;

        this.SetImageImpl(pictid);
    }

    private void OnLoad()
    {
        m_load_active = true;
        if (m_load != null)
        {
            m_load.SetActive(true);
        }
    }

    private void OnLoadEnd()
    {
        m_load_active = false;
        if (m_load != null)
        {
            m_load.SetActive(false);
        }
    }

    private void SetImageImpl(int pictid)
    {
        if (m_image == null)
        {
            return;
        }

        // 未選択時
        if (pictid == -1)
        {
            // 画像取得に行ってしまうので更新を行わない
            return;
        }

        int level = 60;

        var targetLink = m_imagelink;
        // Without a FileLoader the file check is skipped and level 60 is kept.
        FileLoader fileLoader = ServiceLocator<FileLoader>.Instance;
        if (fileLoader != null)
        {
            var iconPath = PictImage.getLoadIconPath(pictid, level);
            if (!fileLoader.isExistFile(iconPath))
            {
                level = 10;
                targetLink = m_imagelink_chr10;
            }
        }

        GameObject go = m_image.gameObject;
        // Moves the image under the parent for the chosen level before loading.
        GameObjectMgr.setTransform(ref go, targetLink, true, true);


        m_image.setImage(pictid, level, false);
    }
}
