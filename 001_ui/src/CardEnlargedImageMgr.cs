/*
 * Owns the single CardEnlargedImage component this object holds: LoadImage reuses it for the same
 * URL or replaces it with a new component that downloads the new URL, and GetTexture reads its
 * cached texture, or null when there is none.
 */
using UnityEngine;

/// <summary>
/// カードのステータスを拡大したTextureを管理する.
/// </summary>
public class CardEnlargedImageMgr : INSMonoBehaviour
{
    #region variables.
    private   CardEnlargedImage         cardEnlargedImage_ = null;
    #endregion

    #region フレームワーク実装.
        
    protected override void OnDestroy()
    {
        Destroy( cardEnlargedImage_ );
        base.OnDestroy();
    }
        
    #endregion
    
    #region 初期化・リセット・破棄.
    public bool initialize() {
        Destroy( cardEnlargedImage_ );
        return true;
    }

    #endregion

    public bool LoadImage( string url, HttpMgr.TextureRecvFunc recvFunc )
    {
        // A null or empty URL returns false and keeps the current image.
        if (string.IsNullOrEmpty(url)) {
            return false;
        }

        if (cardEnlargedImage_ != null) {
            if (cardEnlargedImage_.CheckURL(url, recvFunc)) {
                recvFunc(GetTexture() as Texture2D, url);
                return true;
            }
            else {
                // Any other URL destroys the old component, so its texture is never handed out for
                // the new request.
                Destroy( cardEnlargedImage_ );
                cardEnlargedImage_ = null;
            }
        }

        cardEnlargedImage_ = gameObject.AddComponent<CardEnlargedImage>();

        if (cardEnlargedImage_ != null) {
            cardEnlargedImage_.setUrl( url, recvFunc );
        }

        return true;
    }

    public Texture GetTexture()
    {
        if (cardEnlargedImage_ == null) return null;

        return cardEnlargedImage_.GetImage();
    }
}
