/*
 * Implements IStorage directly on the file system. The load overloads read a whole file at once,
 * compute a CRC32 of the raw bytes and then run the decoder on the buffer in place. loadAsync is a
 * coroutine that reads up to READ_SIZE bytes per step, then decodes and hands the buffer to the
 * callback. clean does nothing, and exists only checks the disk.
 */
using System;
using System.Collections;
using System.IO;

public class LocalStorage : IStorage
{
    //読み込みのチャンクサイズ
    public const int READ_SIZE = 4194304; // 4MB

    /// <summary>
    /// The computed CRC is discarded.
    /// </summary>
    public bool load(string path, ref byte[] _buffer, Action<byte[]> _decoder)
    {
        UInt32 crc = 0;

        return load(path, ref _buffer, _decoder, ref crc);
    }

    /// <summary>
    /// Any exception from reading, the CRC or the decoder returns false. _buffer may already hold
    /// the file bytes when the decoder is the step that failed.
    /// </summary>
    public bool load(string path, ref byte[] _buffer, Action<byte[]> _decoder, ref UInt32 _crc)
    {
        try
        {
            _buffer = File.ReadAllBytes(path);
            //CRCを計算
            _crc = Utility.CRC32.Compute(_buffer, 0);
            _decoder(_buffer);
        }
        catch (Exception)

        {
            return false;
        }
        return true;
    }

    public IEnumerator loadAsync(string name, Action<byte[]> decoder, Action<byte[]> callback)
    {
        if (callback == null)
            callback = (a) => { };


        FileLoader.outputLog("LocalStorage.loadAsync( {0} )", name);
        var finfo = new FileInfo(name);
        byte[] buffer = null;


        FileStream ms = null;

        //ファイルが存在しない時は終わる
        if (finfo.Exists == false)
        {
            FileLoader.outputLog("LocalStorage.loadAsync( {0} ) : file not exist.", name);
            callback(null);
            yield break;
        }

        //ファイルサイズをバッファとして確保
        buffer = new byte[finfo.Length];

        //読み込みの用意
        try
        {
            ms = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (Exception)
        {
            FileLoader.outputLog("LocalStorage.loadAsync( {0} ) : new FileStream() failed. ", name);
            callback(null);
            yield break;
        }


        // For example, a 10 MB file is read as 4 MB, 4 MB and 2 MB over three iterations, yielding
        // a frame after each.
        var length = (int)finfo.Length;
        var pos = 0;
        while (0 < length)
        {
            var read_size = 0;
            //読み込み
            try
            {
                read_size = ms.Read(buffer, pos, (length < READ_SIZE ? length : READ_SIZE));
            }
            catch (Exception)
            {
                FileLoader.outputLog("LocalStorage.loadAsync( {0} ) : new FileStream.Read() failed ... {1}. ", name, pos);
                ms.Dispose();
                callback(null);
                yield break;
            }

            if (0 < read_size)
            {
                length -= read_size;
                pos += read_size;
            }

            yield return null;
        }


        //読み込めたらデコード
        //--->
        FileLoader.outputLog("LocalStorage.loadAsync( {0} ) success.", name);
        // The decoder modifies the buffer in place before the callback, so the callback receives
        // decoded bytes; this path computes no CRC.
        decoder(buffer);
        callback(buffer);
        ms.Dispose();
        //<---
    }

    public void clean()
    {
    }

    public bool exists(string path)
    {
        return System.IO.File.Exists(path);
    }
}
