/*
 * Fills one reusable row of a scrolling character list from card CSV data and loads the row's
 * portrait over HTTP. updateItem finds the row's card through the parent DL_ChrInfoList and writes
 * the labels. It then either shows a texture already in the list's shared cache or records a URL
 * in m_request_path. requestImage starts a coroutine that waits briefly and sends that URL; the
 * callback caches the texture, shows it if the URL still matches, and counts mismatches toward a
 * retry limit. updateItem must run before requestImage has anything to fetch.
 */
using System.Collections;

public class DL_ChrInfoListItem : ui.common.DynamicListItem
{
    private static readonly float     DELAY_TIME      = 0.2f;   // リクエスト時の待ち時間
    private static readonly int       MAX_RETRY_COUNT = 5;      // リクエストのリトライ回数上限

    private DL_ChrInfoList          m_list;
    private DL_CharcterInfo         m_chr_info;             //!< 表示設定.
    /// <summary>
    /// URL still to be fetched for this row; null or empty makes requestImage do nothing.
    /// </summary>
    private string                  m_request_path  = string.Empty;
    /// <summary>
    /// Set from the start of a request until its HTTP callback runs or cancelRequest stops it;
    /// requestImage starts nothing while it is set.
    /// </summary>
    private UnityEngine.Coroutine   m_coroutine;
    /// <summary>
    /// Counts responses whose URL did not match; reset to 0 for each new card.
    /// </summary>
    private int                     m_retry_count;
    /// <summary>
    /// Picks which of the L, M and S images applyTexture uses; sizeof_MAX, the starting value,
    /// makes it hide all three.
    /// </summary>
    private ui.cardinfo.ENLARGED_SIZE m_tex_size      = ui.cardinfo.ENLARGED_SIZE.sizeof_MAX;

    public DL_CharcterInfo chrInfo
    {
        // Finds or adds the DL_CharcterInfo component once and caches it. An inactive object is
        // switched on for the lookup and back off afterwards, so its active state is left as it
        // was.
        get
        {
            if (m_chr_info == null)
            {
                bool is_active = base.gameObject.activeSelf;
                if (!is_active)
                {
                    base.gameObject.SetActive(true);
                }

                m_chr_info = base.gameObject.GetComponent<DL_CharcterInfo>();
                if (m_chr_info == null)
                {
                    m_chr_info = base.gameObject.AddComponent<DL_CharcterInfo>();
                }

                if (!is_active)
                {
                    base.gameObject.SetActive(false);
                }
            }

            return m_chr_info;
        }
    }

	protected override void OnDestroy()
    {
        // Once this is null, an HTTP callback arriving after destruction returns at once.
        this.m_chr_info     = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Binds this row to card dataIndex. Returns false when nothing can be fetched: no parent list,
    /// an empty id list, no CSV row, or no image base URL. The labels and hidden images are set
    /// before the URL check, so they change even when it returns false.
    /// </summary>
    protected override bool updateItem()
    {
        if (this.m_list == null)
        {
            this.m_list     = NGUITools.FindInParents<DL_ChrInfoList>(base.gameObject);
            if (this.m_list == null)
            {
                Dbg.LogError("Not Found DynamicList!!");
                return false;
            }
        }

        // Checked before the modulo below, which would divide by zero on an empty array.
        if (this.m_list.view_cardid.Length == 0)
        {
            return false;
        }

        // The index wraps, so the list can have more rows than ids: with 3 ids, dataIndex 7 picks
        // id 1.
        CardCsvData card_csv_data   = TSingleton<CardDataContainer>.Instance.getCardCsvData(this.m_list.view_cardid[this.dataIndex % this.m_list.view_cardid.Length]);
        if (card_csv_data == null)
        {
            Dbg.LogError("Not Card Csv!!");
            return false;
        }

        this.chrInfo.chrinfo.chr_name.text    = card_csv_data.name;
        this.chrInfo.chrinfo.cv_name.text     = card_csv_data.voicer;
        this.chrInfo.chrinfo.chr_commnet.text = card_csv_data.GetComment(CardCsvData.COMMENT_TYPE.DOWNLOADING);
        this.chrInfo.chrinfo.illustrator_name.text = card_csv_data.author;
        // All three portraits stay hidden until applyTexture picks one.
        this.chrInfo.chrinfo.chr_image_L.gameObject.SetActive(false);
        this.chrInfo.chrinfo.chr_image_M.gameObject.SetActive(false);
        this.chrInfo.chrinfo.chr_image_S.gameObject.SetActive(false);

        // Cleared first so that a cache hit leaves nothing to request, and a late response for the
        // previous card no longer matches.
        this.m_request_path         = null;
        this.m_tex_size             = (ui.cardinfo.ENLARGED_SIZE)card_csv_data.enlarged_size;
        
        // Stops a coroutine still waiting for the previous card.
        this.cancelRequest();

        string url_path = TSingleton<SettingsMgr>.instance.settings.res_img_url;
        if (string.IsNullOrEmpty(url_path))
        {
            return false;
        }

        // D8 pads the picture id to eight digits: id 123 gives chr51/chr51_00000123.png.
        string local_path   = string.Format("chr51/chr51_{0:D8}.png", card_csv_data.pict_id.normal);      // enlarged画像制限画像 = ノーマル画像と同じ
        string url          = url_path + local_path;

        UnityEngine.Texture2D tex = null;
        // A cache hit is drawn at once and leaves m_request_path null, so no download follows.
        tex                 = this.m_list.cache.getTexture(url);
        if (tex != null)
        {
            this.applyTexture(tex);
            return true;
        }

        // On a miss the URL waits here for requestImage, and the retry count starts again at 0.
        this.m_request_path = url;
        this.m_retry_count  = 0;
        return true;
    }

    public void requestImage()
    {
        // Does nothing while a request is pending or when updateItem left no URL.
        if (this.m_coroutine != null || string.IsNullOrEmpty(this.m_request_path))
        {
            return;
        }

        this.m_coroutine = this.StartCoroutine(this.requestTexture());
    }

    public void cancelRequest()
    {
        if (this.m_coroutine != null)
        {
            this.StopCoroutine(this.m_coroutine);
            this.m_coroutine    = null;
        }
    }

    private IEnumerator requestTexture()
    {
        // A cancelRequest during this wait, as when updateItem rebinds the row, stops the request
        // before it is sent.
        yield return new UnityEngine.WaitForSeconds(DELAY_TIME);

        // The callback reads m_request_path when the response arrives, so it compares against the
        // row's current card, not the one it was sent for.
        TSingleton<HttpMgr>.instance.send(this.m_request_path, delegate(UnityEngine.Texture2D tex, string url)
        {
            if (this.m_chr_info == null)
            {
                return;
            }
            if (tex == null)
            {
                Dbg.LogError("tex is null!! " + this.m_request_path);
                // A response for the current path with no texture sets the size to sizeof_MAX, so
                // applyTexture hides all three images.
                if (url == this.m_request_path)
                {
                    this.m_tex_size = ui.cardinfo.ENLARGED_SIZE.sizeof_MAX;
                }
            }
            else
            {
                // Every texture received is cached under its own URL, even when the row has moved
                // on to another card.
                this.m_list.cache.storeTexture(url, tex);
            }

            // Only a response for the current path is displayed (a failure, reported with no URL,
            // matches none). Clearing the path ends requests for this card.
            if (url != null && url == this.m_request_path)
            {
                this.applyTexture(tex);
                this.m_request_path = null;
            }
            else
            {
                // A mismatch leaves m_request_path set, so the next requestImage call sends it
                // again; on the fifth mismatch the path is cleared and requests stop.
                ++this.m_retry_count;
                if (this.m_retry_count == MAX_RETRY_COUNT)
                {
                    this.m_request_path = null;
                }
            }

            // Cleared on every response so requestImage can start the next request.
            this.m_coroutine = null;
        });
    }

    /// <summary>
    /// Shows only the image matching m_tex_size, gives it the texture and sets bilinear filtering
    /// on it; any other size value, including sizeof_MAX, hides all three.
    /// </summary>
    private void applyTexture(UnityEngine.Texture2D tex)
    {
        switch (this.m_tex_size)
        {
            case ui.cardinfo.ENLARGED_SIZE.L:
                this.chrInfo.chrinfo.chr_image_L.gameObject.SetActive(true);
                this.chrInfo.chrinfo.chr_image_M.gameObject.SetActive(false);
                this.chrInfo.chrinfo.chr_image_S.gameObject.SetActive(false);
                this.chrInfo.chrinfo.chr_image_L.mainTexture             = tex;
                this.chrInfo.chrinfo.chr_image_L.mainTexture.filterMode   = UnityEngine.FilterMode.Bilinear;
                break;
            case ui.cardinfo.ENLARGED_SIZE.M:
                this.chrInfo.chrinfo.chr_image_L.gameObject.SetActive(false);
                this.chrInfo.chrinfo.chr_image_M.gameObject.SetActive(true);
                this.chrInfo.chrinfo.chr_image_S.gameObject.SetActive(false);
                this.chrInfo.chrinfo.chr_image_M.mainTexture              = tex;
                this.chrInfo.chrinfo.chr_image_M.mainTexture.filterMode   = UnityEngine.FilterMode.Bilinear;
                break;
            case ui.cardinfo.ENLARGED_SIZE.S:
                this.chrInfo.chrinfo.chr_image_L.gameObject.SetActive(false);
                this.chrInfo.chrinfo.chr_image_M.gameObject.SetActive(false);
                this.chrInfo.chrinfo.chr_image_S.gameObject.SetActive(true);
                this.chrInfo.chrinfo.chr_image_S.mainTexture              = tex;
                this.chrInfo.chrinfo.chr_image_S.mainTexture.filterMode   = UnityEngine.FilterMode.Bilinear;
                break;
            default:
                this.chrInfo.chrinfo.chr_image_L.gameObject.SetActive(false);
                this.chrInfo.chrinfo.chr_image_M.gameObject.SetActive(false);
                this.chrInfo.chrinfo.chr_image_S.gameObject.SetActive(false);
                break;
        }
    }
}
