/*
 * Shows a buddy's avatar by loading its icon asynchronously through the base image class. A buddy
 * can be given as a CSV row, a buddy id, a unique id or a BuddyInfo. Each of these routes ends in
 * _setData, which stores m_data and reloads through setImage and updateImage. When m_info is set,
 * it takes priority over m_data for the icon name and the load request. m_data must be present for
 * the image to count as valid. m_size is set by initialize or setImage and is passed with every
 * load.
 */
namespace ui.common
{
/// <summary>
/// 显示仲间头像
/// </summary>
public class BuddyImage : IconAsyncImage
{
    /// <summary>
    /// 初始化
    /// </summary>
    public BuddyImage()
	{
	}
	
	/// <summary>
	/// 返回BuddyInfo
	/// </summary>
	public proto.BuddyInfo buddyInfo
	{
		get { return this.m_info; }
	}

	/// <summary>
	/// 返回BuddyCsvData
	/// </summary>
	public BuddyCsvData buddyCsvData
	{
		get { return this.m_data; }
	}

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="size">头像大小</param>
    /// <returns></returns>
    public virtual bool initialize(int size)
    {
        // Clears both data fields before storing the size, so an image reused after initialize
        // starts with no buddy until a setData call.
        release();
        m_size = size;
        return true;
    }

    /// <summary>
    /// 释放
    /// </summary>
    public override void release()
    {
        m_info = null;
        m_data = null;
    }

    /// <summary>
    /// 是否有效
    /// </summary>
    /// <returns>有效-true</returns>
    public override bool isValid()
    {
        // Both the CSV row and the base state must be usable, so a missing or unfound buddy always
        // counts as invalid.
        return (m_data != null && base.isValid());
    }

    /// <summary>
    /// 设置BuddyCsvData并加载头像
    /// </summary>
    /// <param name="tbl">BuddyCsvData</param>
    public void setData(BuddyCsvData tbl)
    {
        m_info = null;		// BuddyInfo不使用
        _setData(tbl);
    }

    /// <summary>
    /// 设置BuddyID并加载头像
    /// </summary>
    /// <param name="buddy_id">BuddyID</param>
    /// <returns>设置成功-true</returns>
    public bool setDataFromID(int buddy_id)
    {
        m_info = null;		// BuddyInfo不使用
        return _setDataFromID(buddy_id);
    }

	/// <summary>
	/// 设置BuddyInfo获取的唯一ID，并加载头像
	/// </summary>
	/// <param name="uniqid"></param>
	/// <returns></returns>
	public bool setDataFromUniqID (long uniqid) 
	{
		// Unlike the id and CSV setters, this leaves m_info as it is, because _setDataFromUniqID
		// compares against it.
		return _setDataFromUniqID(uniqid);
	}

	/// <summary>
	/// 设置BuddyInfo获取的唯一ID及BuddyID，并加载头像
	/// </summary>
	/// <param name="uniqid">uniqid</param>
	/// <param name="buddy_id">buddyid</param>
	/// <returns></returns>
	public bool setDataFromID (long uniqid, int buddy_id) 
	{
		return _setDataFromID(uniqid, buddy_id);
	}

    /// <summary>
    /// 设置BuddyInfo并加载头像
    /// </summary>
    /// <param name="buddy">BuddyInfo</param>
    /// <returns>设置成功-true</returns>
    public bool setDataFromBuddyInfo(proto.BuddyInfo buddy)
    {
        return _setDataFromBuddyInfo(buddy);
    }

    /// <summary>
    /// 设置头像
    /// </summary>
    /// <param name="size">头像大小</param>
    public void setImage(int size)
    {
        m_size = size;
        updateImage();
    }

    /// <summary>
    /// 设置BuddyCsvData
    /// </summary>
    /// <param name="tbl">BuddyCsvData</param>
    protected virtual void _setData(BuddyCsvData tbl)
    {
        // When the new row has the same id as the current valid one, nothing reloads. A null row
        // always falls through, clears m_data and so clears the displayed icon.
        if (isValid() && tbl != null)
        {
            if (tbl.id == m_data.id)
                return;
        }

        m_data = tbl;
        setImage(m_size);
    }

    /// <summary>
    /// 根据BuddyID设置BuddyCsvData
    /// </summary>
    /// <param name="buddy_id">BuddyID</param>
    /// <returns></returns>
    protected virtual bool _setDataFromID(int buddy_id)
    {
        // A matching id on valid data returns true without asking the data container or reloading.
        if (isValid() && buddy_id == m_data.id)
            return true;

        BuddyDataContainer bdc = TSingleton<BuddyDataContainer>.Instance;
        BuddyCsvData data = bdc.getBuddyCsvData(buddy_id);
        // An unknown id still calls _setData(null), so the previous avatar is cleared rather than
        // left on screen.
        if (data == null)
        {
            _setData(null);
            return false;
        }

        _setData(data);
        return true;
    }

	/// <summary>
	/// 根据BuddyInfo获取的唯一ID设置BuddyInfo及BuddyCsvData
	/// </summary>
	/// <param name="uniqid"></param>
	/// <returns></returns>
	protected virtual bool _setDataFromUniqID (long uniqid) 
	{
        // Skips the lookup only when the stored BuddyInfo already has this unique id. A null
        // lookup result then clears the image through _setDataFromBuddyInfo.
        if (m_info != null)
        {
            if (uniqid == m_info.uniqid)
                return true;
        }

		proto.BuddyInfo buddy = TSingleton<CardMgr>.Instance.GetBuddyInfo(uniqid);
		return _setDataFromBuddyInfo(buddy);
	}

	/// <summary>
	/// 根据BuddyInfo获取的唯一ID，BuddyID设置BuddyInfo及BuddyCsvData
	/// </summary>
	/// <param name="uniqid">uniqid</param>
	/// <param name="buddy_id">仲间ID</param>
	/// <returns></returns>
	protected virtual bool _setDataFromID (long uniqid, int buddy_id) 
	{
        if (m_info != null)
        {
            if (uniqid == m_info.uniqid)
                return true;
        }

		proto.BuddyInfo buddy = TSingleton<CardMgr>.Instance.GetBuddyInfo(uniqid);
		return _setDataFromBuddyInfo(buddy);
	}

    /// <summary>
    /// 根据BuddyInfo设置BuddyInfo及BuddyCsvData
    /// </summary>
    /// <param name="buddy">BuddyInfo</param>
    /// <returns></returns>
    protected virtual bool _setDataFromBuddyInfo(proto.BuddyInfo buddy)
    {
        // m_info is stored before the id path runs, so getLoadIconPath and updateImage use the
        // BuddyInfo form of the icon request.
        m_info = buddy;
        if (m_info == null)
        {
            _setData(null);
            return false;
        }
        return _setDataFromID(m_info.buddyid);
    }

    /// <summary>
    /// 获取图像文件名
    /// </summary>
    /// <returns>文件路径</returns>
    protected override string getLoadIconPath()
    {
        // When m_info is set, the name is built from it, otherwise from the CSV row. An invalid
        // image yields an empty path, which updateImage treats as nothing to load.
        if (isValid())
        {
            if (m_info != null)
                return TextureMgr.getBuddyIconName(m_info, m_size);
            else
                return TextureMgr.getBuddyIconName(m_data, m_size);
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 获取图像背景文件名
    /// </summary>
    /// <returns></returns>
    protected override string getLoadIconBGPath()
    {
        return string.Empty;
    }

    /// <summary>
    /// 更新图像
    /// </summary>
    protected override void updateImage()
    {
        // 获取头像文件名
        string file_path = getLoadIconPath();
        // The flag is cleared before the request; if it is still false once the request call
        // returns, the loading display is shown.
        m_is_load_end = false;

        // 确保捕捉到事件触发之前，RawImage不显示
        if (m_img != null)
            m_img.enabled = false;

		if (m_bg_img != null)
			m_bg_img.enabled = false;

        // 如果有必要加载，开始加载
        if (isValid() && !string.IsNullOrEmpty(file_path))
        {
            // This path is remembered so that _onLoadIcon can ignore textures that arrive from an
            // earlier request.
            m_last_load_icon_path = file_path;
            System.Action update_func = delegate()
            {
                if (m_info != null)
                    TextureMgr.loadBuddyIconAsync(m_info, m_size, onLoadIcon, this);
                else
                    TextureMgr.loadBuddyIconAsync(m_data, m_size, onLoadIcon, this);
            };
            update_func();

            // 加载未完成时，显示loading页面
            if (!m_is_load_end)
                setLoadingDisplay();

            // The background is loaded from the CSV row even when m_info is set.
            if (m_bg_img != null)
                TextureMgr.loadBuddyBGAsync(m_data, m_size, onLoadBG, this);
        }
        else
        {
            // Clearing the remembered path and passing null to both handlers hides any icon or
            // background left from an earlier buddy.
            m_last_load_icon_path = string.Empty;
            onLoadIcon(null);
            onLoadBG(null);
        }
    }

    /// <summary>
    /// 图像加载完成后的操作
    /// </summary>
    /// <param name="tex">加载完成的Texture</param>
    protected override void _onLoadIcon(UnityEngine.Texture2D tex)
    {
        if (tex == null)
        {
            if (m_img != null)
            {
                m_img.enabled = false;
                m_img.texture = null;
            }
            return;
        }

        // A texture whose name differs from the file-name part of the last requested path, such as
        // a slow result from an earlier buddy, is ignored.
        if (tex.name == System.IO.Path.GetFileName(m_last_load_icon_path) && m_img != null)
        {
            m_img.enabled = true;

            // The texture is reassigned only when the name changes, so a repeated callback for the
            // same icon leaves the image as it is.
            if (m_img.texture == null || tex.name != m_img.texture.name)
                m_img.texture = tex;
        }
    }

    /// <summary>
    /// 内部数据
    /// </summary>
    protected int m_size;
    /// <summary>
    /// This is null after setData or setDataFromID. When it is non-null, icon naming and loading
    /// use it instead of m_data.
    /// </summary>
    protected proto.BuddyInfo m_info;
    /// <summary>
    /// This is the CSV row of the current buddy. When it is null, isValid returns false and no icon
    /// is requested.
    /// </summary>
    protected BuddyCsvData m_data;
}
}
