/*
 * Holds one downloaded texture and the URL it came from: setUrl starts the request and caches the
 * result, GetImage returns it, and CheckURL lets a caller reuse the cache when the URL is the
 * same.
 */
using UnityEngine;

/// <summary>
/// 拡大画像.
/// </summary>
class CardEnlargedImage : INSMonoBehaviour
{		
	private string urlHash_;
	private Texture texture_;

    HttpMgr.TextureRecvFunc textureRecvFunc_;

	// Create.
	public void setUrl( string url, HttpMgr.TextureRecvFunc recvFunc )
	{
		urlHash_ = url;
		texture_ = null;

        textureRecvFunc_ = null;
        // OnReceiveTexture is added first, so the texture is cached before the caller's callback
        // runs.
        textureRecvFunc_ += this.OnReceiveTexture;
        textureRecvFunc_ += recvFunc;
        
		TSingleton<HttpMgr>.Instance.send(url, textureRecvFunc_);
	}

	private void OnReceiveTexture(Texture2D tex2d, string url)
	{
		texture_ = tex2d;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public Texture GetImage()
	{
		return texture_;
	}

    public bool CheckURL(string url, HttpMgr.TextureRecvFunc recvFunc)
    {
        // A matching URL returns true even while the texture is still loading.
        if (string.IsNullOrEmpty(urlHash_) || (urlHash_.CompareTo(url) != 0)) {
            return false;
        }

        if (texture_ != null) {
            if (recvFunc != null) {
                recvFunc(texture_ as Texture2D, urlHash_);
            }
            
            return true;
        }

        return true;
    }
}
