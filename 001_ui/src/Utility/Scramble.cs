using System.IO;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Reversibly scrambles bytes, in place in an array or by rewriting a file. Encode adds
    /// repeating key bytes, wrapping past 255, and Decode subtracts them. The default key is used
    /// when none is given. Data encoded with several keys is decoded with the same keys.
    /// </summary>
    public static class Scramble
    {
        public readonly static byte[] DEFAULT_KEY = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, };

        public static void Encode(byte[] dat, int pos, int len, byte[] key)
        {
            // The key phase comes from the absolute position. With an 8-byte key, pos 10 starts at
            // key[2], so a sub-range encodes the same as it would inside a full-array pass. A
            // zero-length key makes the modulo throw DivideByZeroException.
            var n = pos % key.Length;
            var i = 0;
            for (; i < len; i++)
            {
                dat[pos + i] += key[n];
                n = (n + 1) % key.Length;
            }
        }

        public static void Encode(byte[] dat, int pos, int len, byte[][] keys)
        {
            for (var i = 0; i < keys.Length; i++)
            {
                Scramble.Encode(dat, pos, len, keys[i]);
            }
        }

        public static void Encode(byte[] dat)
        {
            Scramble.Encode(dat, 0, dat.Length, Scramble.DEFAULT_KEY);
        }

        public static void Encode(byte[] dat, int pos, int len)
        {
            Scramble.Encode(dat, pos, len, Scramble.DEFAULT_KEY);
        }

        public static void Encode(byte[] dat, byte[] key)
        {
            Scramble.Encode(dat, 0, dat.Length, key);
        }

        /// <summary>
        /// Returns false for a missing file, and logs an error and returns false on any read or
        /// write exception. On success the file is overwritten with the scrambled bytes.
        /// </summary>
        public static bool Encode(string path, byte[] key)
        {
            if (!File.Exists(path))
            {
                return false;
            }

            try
            {
                var buf = File.ReadAllBytes(path);
                Scramble.Encode(buf, 0, buf.Length, key);
                File.WriteAllBytes(path, buf);
            }
            catch
            {
                Debug.LogError("[ERROR] : Scramble.Encode()");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each key reads and rewrites the whole file. A failure stops the loop and leaves the
        /// earlier keys applied.
        /// </summary>
        public static bool Encode(string path, byte[][] keys)
        {
            for (var i = 0; i < keys.Length; i++)
            {
                if (!Scramble.Encode(path, keys[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool Encode(string path)
        {
            return Scramble.Encode(path, Scramble.DEFAULT_KEY);
        }

        public static void Decode(byte[] dat, int pos, int len, byte[] key)
        {
            // This phase must match Encode's, so decoding needs the same pos and key used to
            // encode.
            var n = pos % key.Length;
            var i = 0;
            for (; i < len; i++)
            {
                dat[pos + i] -= key[n];
                n = (n + 1) % key.Length;
            }
        }

        public static void Decode(byte[] dat, int pos, int len, byte[][] key)
        {
            // Keys are removed in reverse of the order Encode applied them.
            for (var i = key.Length - 1; i >= 0; i--)
            {
                Scramble.Decode(dat, pos, len, key[i]);
            }
        }

        public static void Decode(byte[] dat)
        {
            Scramble.Decode(dat, 0, dat.Length, Scramble.DEFAULT_KEY);
        }

        public static void Decode(byte[] dat, int pos, int len)
        {
            Scramble.Decode(dat, pos, len, Scramble.DEFAULT_KEY);
        }

        public static void Decode(byte[] dat, byte[] key)
        {
            Scramble.Decode(dat, 0, dat.Length, key);
        }
    }
}
