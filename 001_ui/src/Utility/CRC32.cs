/*
 * Computes the standard reflected CRC-32 checksum of byte arrays or whole files. A 256-entry
 * lookup table, built once in the static constructor, lets the core Compute process one byte per
 * step. That core takes and returns the raw register, so data can be fed in pieces. The array
 * overload without a starting value and the file overload both start the register at 0xFFFFFFFF
 * and XOR the result with 0xFFFFFFFF. The file overload reads through one static work buffer whose
 * size AllocateWorkBuffer sets.
 */
using System;
using System.IO;

namespace Utility
{
    /// <summary>
    /// CRC32
    /// </summary>
    public static class CRC32
    {
        #region Constant field

        /// <summary>
        /// 多項式
        /// </summary>
        private static readonly UInt32 POLYNOMIAL = 0xEDB88320;

        /// <summary>
        /// UCHAR_MAX
        /// Linuxシステムのcrc32.cソースに依存。 変更は厳禁。 
        /// </summary>
        private static readonly Int32 UCHAR_MAX = 0xFF; // max of 8 bit unsigned int

        /// <summary>
        /// CHAR_BIT
        /// Linuxシステムのcrc32.cソースに依存。 変更は厳禁。 
        /// </summary>
        private static readonly int CHAR_BIT = 0x8; // 8 bit in 1 byte

        /// <summary>
        /// DEFAULT_BUFFER_SIZE
        /// Linuxシステムのcrc32.cソースに依存。 変更は厳禁。 
        /// </summary>
        private static readonly int DEFAULT_BUFFER_SIZE = 16384; // 16 KiB

        #endregion


        #region Private field

        /// <summary>
        /// 256バイトのテーブルを生成
        /// </summary>
        private static UInt32[] ms_crc_table = new UInt32[UCHAR_MAX + 1];

        /// <summary>
        /// 読み込みバッファ(デフォルトサイズ16KiB)
        /// </summary>
        private static byte[] ms_work_buffer = null;

        #endregion


        #region Propertyy

        /// <summary>
        /// CRC32を計算するための256バイトのテーブル
        /// </summary>
        private static UInt32[] crc_table
        {
            get { return ms_crc_table; }
        }

        /// <summary>
        /// ファイル読み込み用のバッファ
        /// </summary>
        private static byte[] work_buffer
        {
            get { return ms_work_buffer; }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static CRC32()
        {
            // crcテーブルを作成
            // Linuxシステムのcrc32.cをそのまま移植
            for (UInt32 n = 0; n <= (UInt32)UCHAR_MAX; n++)
            {
                // crc変数を初期化
                UInt32 crc = n;
                // CHAR_BIT分ループ
                for (UInt32 i = 0; i < CHAR_BIT; i++)
                {
                    // Each entry is n pushed through eight shift steps, XORing the polynomial
                    // whenever the bit shifted out is 1. For n = 128, the first seven shifts only
                    // move the single bit down to bit 0, and the eighth gives 0 ^ POLYNOMIAL, so
                    // table[128] is 0xEDB88320; table[0] stays 0.
                    if ((crc & 0x01) == 0x01)
                    {
                        crc = (crc >> 1) ^ POLYNOMIAL;
                    }
                    else
                    {
                        crc = crc >> 1;
                    }
                }
                // 作成したcrcをテーブルに格納
                ms_crc_table[n] = crc;
            }

            // 初期は16KiBのバッファサイズで作成
            AllocateWorkBuffer(DEFAULT_BUFFER_SIZE);
        }

        #endregion


        #region Public method

        /// <summary>
        /// バイトバッファを確保
        /// サイズ0を与えると16KiBを確保
        /// </summary>
        /// <param name="buffer_size">バイトバッファサイズ</param>
        public static void AllocateWorkBuffer(Int32 buffer_size)
        {
            ReleaseWorkBuffer();
            // A size of 0 selects the 16 KiB default. The old buffer is dropped and a new
            // zero-filled one is allocated.
            if (0 == buffer_size) { buffer_size = DEFAULT_BUFFER_SIZE; }
            ms_work_buffer = new byte[buffer_size];
        }

        /// <summary>
        /// バイトバッファを解放
        /// </summary>
        public static void ReleaseWorkBuffer()
        {
            ms_work_buffer = null;
        }

        #endregion


        #region Compute

        /// <summary>
        /// バッファからCRC32を計算
        /// </summary>
        /// <param name="buf">バイト列</param>
        /// <param name="len">文字列長</param>
        /// <param name="crc">crc初期値</param>
        /// <returns>計算したcrc値</returns>
        public static UInt32 Compute(byte[] buf, Int32 len, UInt32 crc)
        {
            // A len of 0 means the whole array, so an empty slice cannot be requested here; the
            // file loop avoids this case by breaking before it would pass a zero-length read.
            if (0 == len) { len = buf.Length; }
            for (Int32 i = 0; i < len; i++)
            {
                // The low byte of the register XOR the input byte selects the table entry. With
                // crc 0xFFFFFFFF and byte 0x7F the index is 0x80, and (0xFFFFFFFF >> 8) ^
                // 0xEDB88320 gives 0xED477CDF.
                crc = (crc >> CHAR_BIT) ^ crc_table[(byte)crc ^ buf[i]];
            }
            return crc;
        }

        /// <summary>
        /// バッファからCRC32を計算(overload)
        /// </summary>
        /// <param name="buf">バイトバッファ</param>
        /// <param name="len">文字列長</param>
        /// <returns>計算したcrc値</returns>
        public static UInt32 Compute(byte[] buf, Int32 len = 0)
        {
            // For an empty array nothing is processed and the two inversions cancel, giving 0.
            UInt32 crc = 0xFFFFFFFF;
            crc = Compute(buf, len, crc);
            crc ^= 0xFFFFFFFF;
            return crc;
        }

        /// <summary>
        /// ファイルからCRC32を計算
        /// </summary>
        /// <param name="filepath">読み込むファイルへのパス</param>
        /// <param name="crc">計算したcrc値</param>
        /// <returns>ファイルが存在すればtrue</returns>
        public static bool Compute(string filepath, ref UInt32 crc)
        {
            if (!File.Exists(filepath))
            {
                return false;
            }

            // Chunks are as large as the current work buffer. The result does not depend on that
            // size, because the raw register carries over from one chunk to the next.
            int read_size = work_buffer.Length;
            int readlen;
            crc = 0xFFFFFFFF;
            using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                while (true)
                {
                    readlen = fs.Read(work_buffer, 0, read_size);
                    if (0 == readlen) { break; }
                    crc = Compute(work_buffer, readlen, crc);
                }
            }
            // The final inversion is applied once, after the last chunk, so the file result
            // matches the single-array overload over the same bytes. A missing file returns false
            // before crc is touched.
            crc = crc ^ 0xFFFFFFFF;
            return true;
        }

        #endregion
    }
}
