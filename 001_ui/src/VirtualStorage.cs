/*
 * Caches file contents in memory by path and evicts the least recently used entries once the total
 * size exceeds the limit. m_history keeps paths oldest-first; getFile moves a path to the end and
 * pulls an uncached file from disk. store adds or replaces an entry and evicts from the front of
 * m_history. load decodes each entry once in place and caches its CRC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class VirtualStorage : IStorage
{
    /// <summary>
    /// The limit is 64 MiB (64 × 1024 × 1024 bytes).
    /// </summary>
    public const long LIMIT_SIZE = 67108864L;

    private class VirtualFile
    {
        public byte[] data;
        //デコード済みフラグ
        public bool decoded;
        //CRC
        public UInt32 crc;
    }



    /// <summary>
    /// m_storage and m_history are kept with the same set of paths; m_total_size is the sum of
    /// their data lengths.
    /// </summary>
    private Dictionary<string, VirtualFile> m_storage = new Dictionary<string, VirtualFile>();
    private List<string> m_history = new List<string>();
    private long m_total_size;
    private long m_limit_size = LIMIT_SIZE;



    public long Size
    {
        get
        {
            return m_total_size;
        }
    }

    public long Limit
    {
        get
        {
            return m_limit_size;
        }
        set
        {
            m_limit_size = value;
        }
    }


    #region IStorage members

    /// <summary>
    /// clean resets the limit to the default, so the new limit has to be assigned after it runs.
    /// </summary>
    public bool initialize( long _limit_size = LIMIT_SIZE )
    {
        clean();

        m_limit_size = _limit_size;

        return true;
    }



    public void clean()
    {
        m_total_size = 0L;
        m_limit_size = VirtualStorage.LIMIT_SIZE;
        m_storage.Clear();
        m_history.Clear();
    }

    /// <summary>
    /// getFile may first read an uncached path from disk, adding its size, before the entry is
    /// replaced. The stored path ends up last in m_history, so it is evicted last. For example,
    /// with a limit of 100, entries A(40) and B(50), storing C(30) gives 120, and A is evicted,
    /// leaving 80. A buffer larger than the limit evicts everything, itself included, yet the
    /// method still returns true.
    /// </summary>
    public bool store(string path, byte[] buffer)
    {
        VirtualFile file = null;
        file = getFile(path);
        if (file != null)
        {
            m_total_size -= file.data.Length;
            // Clearing the flag makes the next load decode the new bytes and recompute their CRC.
            file.decoded = false;
            file.data = buffer;
        }
        else
        {
            file = new VirtualFile();
            file.data = buffer;
            m_storage.Add(path, file);
            m_history.Add(path);
        }
        m_total_size += buffer.Length;
        while (m_limit_size < m_total_size)
        {
            file = m_storage[m_history[0]];
            m_total_size -= file.data.Length;
            m_storage.Remove(m_history[0]);
            m_history.RemoveAt(0);
        }
        return true;
    }

    public bool load(string _path, ref byte[] _buffer, Action<byte[]> _decoder)
    {
        UInt32 crc = 0;

        return load(_path, ref _buffer, _decoder, ref crc);
    }

    /// <summary>
    /// Returns the cached array itself. After the first load it holds decoded bytes, and later
    /// loads skip the decoder and reuse the stored CRC.
    /// </summary>
    public bool load(string path, ref byte[] _buffer, Action<byte[]> _decoder, ref UInt32 _crc)
    {
        VirtualFile vf = getFile(path);
        if (vf == null)
        {
            return false;
        }
        //デコードされていなければデコードしてフラグを立てる
        if (vf.decoded == false)
        {
            vf.decoded = true;
            //CRCを計算
            vf.crc = Utility.CRC32.Compute(vf.data, 0);
            _decoder(vf.data);
        }
        _buffer = vf.data;
        _crc = vf.crc;

        return true;
    }

    /// <summary>
    /// Completes within the first step of the coroutine, with no frame yielded.
    /// </summary>
    public IEnumerator loadAsync(string name, Action<byte[]> decoder, Action<byte[]> callback)
    {
        byte[] buffer = null;

        if (load(name, ref buffer, decoder))
        {
            callback(buffer);
        }
        else
        {
            callback(null);
        }
        yield break;
    }

    #endregion





    /// <summary>
    /// A cache miss reads the whole file from disk without running eviction, so the total can
    /// exceed the limit until the next store.
    /// </summary>
    private VirtualFile getFile(string path)
    {
        VirtualFile file = null;

        if (m_storage.ContainsKey(path) == false && File.Exists(path))
        {
            m_storage.Add(path, new VirtualFile() { data = File.ReadAllBytes(path) });
            m_history.Add(path);
            m_total_size += m_storage[path].data.Length;
        }

        if (m_storage.ContainsKey(path))
        {
            int ri = -1;
            file = m_storage[path];
            ri = m_history.IndexOf(path);
            m_history.RemoveAt(ri);
            m_history.Add(path);
        }

        return file;
    }

    public bool exists(string path)
    {

        // Even this check refreshes recency and can pull the file into the cache.
        return (getFile(path) != null);
    }

}
