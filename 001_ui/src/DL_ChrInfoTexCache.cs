/*
 * Keeps recently used textures by URL, most recent first, up to a fixed count. initialize must run
 * first; before it, getTexture returns null and storeTexture does nothing. A hit moves its entry
 * to the front, and a store at capacity evicts the last entry.
 */
using System.Collections.Generic;

public class DL_ChrInfoTexCache
{
    private class Cache
    {
        public string                   url;
        public UnityEngine.Texture2D    tex;
    }

    public static readonly int              CACHE_LIMIT     = 1;    // テクスチャキャッシュの数

    private List<Cache>                     m_cache;
    private int                             m_num_cache;

    public void initialize(int num_cache = 0)
    {
        // A count of 0 or below falls back to CACHE_LIMIT, which is 1.
        if (num_cache <= 0)
        {
            num_cache           = CACHE_LIMIT;
        }

        this.m_cache            = new List<Cache>();
        this.m_num_cache        = num_cache;
    }

    public UnityEngine.Texture2D getTexture(string key)
    {
        var url = key;
        if (this.m_cache == null)
        {
            return null;
        }

        int find_index = this.m_cache.FindIndex(item => item.url == url);
        if (find_index != -1)
        {
            Cache cache         = this.m_cache[find_index];
            this.m_cache.RemoveAt(find_index);
            this.m_cache.Insert(0, cache);                  // キャッシュを前へ
            return cache.tex;
        }
 
        return null;
    }

    /// <summary>
    /// The URL is not looked up first, so storing one already held adds a second entry; getTexture
    /// finds the front one.
    /// </summary>
    public void storeTexture(string url, UnityEngine.Texture2D tex)
    {
        if (this.m_cache == null)
        {
            return;
        }

        Cache cache             = null;
        if (this.m_cache.Count < this.m_num_cache)
        {
            cache               = new Cache();
        }
        else            // LIMIT
        {
            // The last entry is the least recently used, and its object is reused for the new URL.
            // With a limit of 1, storing B after A leaves only B.
            int remove_index    = this.m_num_cache - 1;
            cache               = this.m_cache[remove_index];
            this.m_cache.RemoveAt(remove_index);
            UnityEngine.Resources.UnloadUnusedAssets();     // 立ち絵画像用
        }

        cache.url               = url;
        cache.tex               = tex;
        this.m_cache.Insert(0, cache);                      // キャッシュを前へ
    }
}
