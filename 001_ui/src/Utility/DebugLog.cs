/*
 * Declares log channels, combinable output-target flags and per-channel settings, with logging
 * calls that either take a channel or default to Channel.COMMON. The overloads without a channel
 * only forward to the per-channel ones with COMMON. getChannelInfo returns null for every channel,
 * so getOutputTarget yields Target.NULL and getOutputFilename yields null. applyDefaultChannelInfo
 * builds a channel's default settings from its name and a per-channel target, and passes them to
 * setChannelInfo.
 */
using System;

using Debug = UnityEngine.Debug;

namespace Utility
{
    public sealed class DebugLog
    {
        #region Class
        /// <summary>
        /// Settings for one channel; a new instance writes nowhere (Target.NULL) and names its file
        /// "log.txt" until changed.
        /// </summary>
        public class ChannelInfo
        {
            public Target   output_target = Target.NULL;
            public string   output_fname = "log.txt";
        };
        #endregion


        #region Enumeration

        /// <summary>
        /// ログチャンネル
        /// </summary>
        public enum Channel
        {
            /// <summary>
            /// Through ToString in applyDefaultChannelInfo, each channel name also becomes part of
            /// that channel's default log file name.
            /// </summary>
            COMMON,             // 共通
            PATCH_SYSTEM,       // パッチシステム
            FILE_CATALOG,       // ファイルカタログ
            FILE_LOADER,        // ファイルローダー
            DOWNLOADER,         // アップデート
            BATTLE,             // 戦闘
            SCENE_TO_PREFAB,    // シーンをプレファブ化
            BUILD_BUNDLE,       // アセットバンドルを構築
        }


        /// <summary>
        /// ターゲットの種類
        /// </summary>
        [Flags]
        public enum Target
        {
            /// <summary>
            /// Each value is its own bit, so targets combine with |: CONSOLE_UNITY | LOGFILE is 5,
            /// and NULL, being 0, means no output.
            /// </summary>
            NULL            = 0,
            CONSOLE_UNITY   = 1,
            CONSOLE_DEBUG   = 2,
            LOGFILE         = 4,
        }
        #endregion


        #region Public interface

        /// <summary>
        /// チャンネル情報を設定
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="ci"></param>
        public static void setChannelInfo(Channel ch, ChannelInfo ci)
        {
        }


        /// <summary>
        /// チャンネル情報を取得
        /// </summary>
        /// <param name="ch">指定したチャンネル</param>
        /// <returns>現在の設定(NULLならば未登録)</returns>
        public static ChannelInfo getChannelInfo(Channel ch = Channel.COMMON)
        {
            // Returns null for every channel; callers read null as an unregistered channel.
            ChannelInfo ci = null;
            return ci;
        }


        /// <summary>
        /// チャンネルの出力形式を取得
        /// </summary>
        /// <param name="ch">指定したチャンネル</param>
        /// <returns>現在の出力形式(Targetの複合)</returns>
        public static Target getOutputTarget(Channel ch = Channel.COMMON)
        {
            ChannelInfo ci = getChannelInfo(ch);
            // An unregistered channel falls back to Target.NULL rather than throwing.
            return (null != ci) ? ci.output_target : Target.NULL;
        }


        /// <summary>
        /// チャンネルの出力先ログファイル名称を取得
        /// </summary>
        /// <param name="ch">指定したチャンネル</param>
        /// <returns>現在の設定 (nullならば未登録)</returns>
        public static string getOutputFilename(Channel ch = Channel.COMMON)
        {
            ChannelInfo ci = getChannelInfo(ch);
            // Null here means no file name is registered, unlike ChannelInfo's own "log.txt"
            // default.
            return (null != ci) ? ci.output_fname : null;
        }


        /// <summary>
        /// デバッグログを出力
        /// </summary>
        /// <param name="format">フォーマット</param>
        /// <param name="args">引数</param>
        public static void output(string format, params System.Object[] args)
        {
            // Forwards to the per-channel overload with Channel.COMMON, passing the args array on
            // as its params array.
            output(Channel.COMMON, format, args);
        }


        /// <summary>
        /// デバッグログを出力 (Warning)
        /// </summary>
        /// <param name="format">フォーマット</param>
        /// <param name="args">引数</param>
        public static void outputWarning(string format, params System.Object[] args)
        {
            outputWarning(Channel.COMMON, format, args);
        }


        /// <summary>
        /// デバッグログを出力 (Error)
        /// </summary>
        /// <param name="format">フォーマット</param>
        /// <param name="args">引数</param>
        public static void outputError(string format, params System.Object[] args)
        {
            outputError(Channel.COMMON, format, args);
        }


        /// <summary>
        /// デバッグログファイルを削除
        /// </summary>
        public static void deleteLogFile()
        {
            deleteLogFile(Channel.COMMON);
        }


        /// <summary>
        /// デバッグログを出力
        /// </summary>
        /// <param name="format">フォーマット</param>
        /// <param name="args">引数</param>
        public static void output(Channel ch, string format, params System.Object[] args)
        {
        }


        /// <summary>
        /// デバッグログを出力 (Warning)
        /// </summary>
        /// <param name="format">フォーマット</param>
        /// <param name="args">引数</param>
        public static void outputWarning(Channel ch, string format, params System.Object[] args)
        {
        }


        /// <summary>
        /// デバッグログを出力 (Error)
        /// </summary>
        /// <param name="format">フォーマット</param>
        /// <param name="args">引数</param>
        public static void outputError(Channel ch, string format, params System.Object[] args)
        {
        }


        /// <summary>
        /// デバッグログファイルを削除
        /// </summary>
        public static void deleteLogFile(Channel ch)
        {
        }
        #endregion


        #region Private method

        private static void outputLogFile(string filename, string message)
        {
        }


        private static ChannelInfo applyDefaultChannelInfo(Channel ch)
        {
            ChannelInfo ci = new ChannelInfo();

            // The enum member name goes into the file name, so Channel.BATTLE gives
            // "log_BATTLE.txt".
            ci.output_fname = string.Format("log_{0}.txt", ch.ToString());

            // Only three channels get a target; the rest keep Target.NULL. Because output_target
            // starts at NULL, |= here has the same effect as assignment.
            switch (ch)
            {
            case Channel.PATCH_SYSTEM:    ci.output_target |= Target.CONSOLE_DEBUG; break;
            case Channel.SCENE_TO_PREFAB: ci.output_target |= Target.LOGFILE;       break;
            case Channel.BUILD_BUNDLE:    ci.output_target |= Target.LOGFILE;       break;
            }

            // Hands the defaults to setChannelInfo, then returns the same object to the caller.
            setChannelInfo(ch, ci);
            return ci;
        }

        #endregion
    }
}
