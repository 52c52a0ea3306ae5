using System;
using UnityEngine;
using System.IO;

namespace Utility
{
    /// <summary>
    /// CSVパーサだよ
    /// </summary>
    public class CSVParser
    {
        #region [Constant

        public const string Delimiter = ",";

        #endregion


        #region [Delegate

        public delegate bool OnParseComplete(int lines, System.Object user);
        public delegate bool OnParseLine(string[] param, int line, System.Object user);

        #endregion


        #region [Public interface

        /// <summary>
        /// ファイルから読み込んで解析
        /// </summary>
        /// <param name="path"></param>
        /// <param name="on_parse_line"></param>
        /// <param name="on_parse_comp"></param>
        /// <param name="user"></param>
        /// <param name="delimiter"></param>
        /// <param name="comment_iv"></param>
        /// <returns></returns>
        public static bool load(string path, OnParseLine on_parse_line, OnParseComplete on_parse_comp = null, System.Object user = null,
            string delimiter = Delimiter, bool comment_iv = true)
        {
            if (!File.Exists(path)) { return false; }
            bool ret = false;
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (StreamReader sr = new StreamReader(fs))
                {
                    ret = exec(sr, on_parse_line, on_parse_comp, user, delimiter, comment_iv);
                }
            }
            catch (System.Exception e)
            {
                // I/O and callback exceptions end up here and return false.
                DebugLog.outputError(e.Message);
                return false;
            }
            return ret;
        }

        /// <summary>
        /// ストリームから読み込んで解析
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="on_parse_line"></param>
        /// <param name="on_parse_comp"></param>
        /// <param name="user"></param>
        /// <param name="delimiter"></param>
        /// <param name="comment_iv"></param>
        /// <returns></returns>
        public static bool exec(StreamReader sr, OnParseLine on_parse_line, OnParseComplete on_parse_comp = null, System.Object user = null, 
            string delimiter = Delimiter, bool comment_iv = true)
        {            
            if (null == sr || null == on_parse_line) { return false; }

            string line = null;
            int lines = 0;

            // Peek returns -1 only at the end of the stream, so the last line is read even without
            // a final newline.
            while (sr.Peek() != -1)
            {
                line = sr.ReadLine();

                // Line numbers passed to the callback start at 1 here, while the string overload
                // starts at 0.
                ++lines;

                if (!parseLine(line, lines, on_parse_line, user, delimiter, comment_iv))
                {
                    return false;
                }
            }

            if (null != on_parse_comp && !on_parse_comp(lines, user))
            {
                return false;
            }

            return true;
        }

        // 文字列を行に分解して解析する
        public static bool exec(string src, OnParseLine on_parse_line, OnParseComplete on_parse_comp = null, System.Object user = null, 
            string delimiter = Delimiter, bool comment_iv = true)
        {
            if (null == src || null == on_parse_line) { return false; }

            string[] lines = src.Split('\n');
            int lines_max = lines.Length;
            for (int i = 0; i < lines_max; ++i)
            {
                // TrimEnd with no arguments removes '\r' along with any trailing whitespace.
                if (!parseLine(lines[i].TrimEnd(), i, on_parse_line, user, delimiter, comment_iv)) { return false; }
            }

            if (null != on_parse_comp && !on_parse_comp(lines_max, user)) { return false; }

            return true;
        }

        // 一旦文字列に変換してから分解する
        public static bool exec(TextAsset ta, OnParseLine on_parse_line, OnParseComplete on_parse_comp = null, System.Object user = null, 
            string delimiter = Delimiter, bool comment_iv = true)
        {
            if (null == ta || null == on_parse_line) { return false; }
            return exec(ta.text, on_parse_line, on_parse_comp, user, delimiter, comment_iv);
        }

        #endregion


        #region [Private

        protected static bool parseLine(string line, int lines, OnParseLine on_parse_line, System.Object user, string delimiter, bool comment_iv)
        {
            // String.Split never returns an empty array, so the length-zero branch never runs; a
            // blank line comes through as one empty field.
            string[] param = line.Trim().Split(delimiter.ToCharArray());
            if (0 == param.Length)
            {
                return true;
            }

            // 無視文字処理 ("#" から始まる行は読み飛ばす)
            if (comment_iv && !string.IsNullOrEmpty(param[0]) && '#' == param[0][0])
            {
                return true;
            }

            // 解析
            if (!on_parse_line(param, lines, user))
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
