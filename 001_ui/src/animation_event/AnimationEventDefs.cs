/*
 * Static helpers for animation events. They split a slash-separated parameter string, take node
 * and file names from a path, put a two-digit attribute number into a file name, read an anchor
 * enum from a name, and find a node Transform in a model. The path helpers catch exceptions from
 * System.IO.Path, log a warning and fall back. They return null rather than an empty string.
 */
using System;
using System.IO;
using UnityEngine;

namespace animation_event
{
    /// <summary>
    /// 戦闘結果コマンドクラス.
    /// </summary>
    public class TargetResultCmd
    {
        /// <summary>
        /// コマンド.
        /// </summary>
        public BATTLE5_RESULT_CMD cmd;
        /// <summary>
        /// 引数の配列の配列.
        /// </summary>
        public object[][] argss;
    }

    /// <summary>
    /// アニメーションイベントの定義.
    /// </summary>
    public class AnimationEventDefs
    {
        /// <summary>
        /// パラメーターの分割.
        /// </summary>
        /// <returns>The param list.</returns>
        /// <param name="param">Param.</param>
        public static System.Collections.Generic.List<string> getParamList(string param)
        {
            System.Collections.Generic.List<string> rc = new System.Collections.Generic.List<string>();
            if (string.IsNullOrEmpty(param) == false)
            {
                // Split keeps empty pieces, so "a//b" gives "a", "", "b".
                rc.AddRange (param.Split( '/' ));
            }
            return rc;
        }

        /// <summary>
        /// ノード名.
        /// </summary>
        public static string getNodeName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string rc = string.Empty;
            try {
                // Returns the part before the last separator, so "arm/effect" gives the node path
                // "arm". The platform may normalise the separators.
                rc = Path.GetDirectoryName( path );
            } catch {
                Dbg.LogWarning("StaticFunctionAnimationEvent::getNodeName: path=" + path);
                rc = string.Empty;
            }

            // A path with no directory part, such as "effect", gives an empty string, which is
            // turned into null here.
            if (string.IsNullOrEmpty(rc))
            {
                return null;
            }
            return rc;
        }

        /// <summary>
        /// ファイル名.
        /// </summary>
        /// <returns>The file name.</returns>
        public static string getFileName(string path, bool is_without_extension=true)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string rc = string.Empty;
            if ( is_without_extension == true )
            {
                try {
                    // "fx/hit_01.prefab" gives "hit_01" here, and gives "hit_01.prefab" when
                    // is_without_extension is false.
                    rc = Path.GetFileNameWithoutExtension ( path );
                } catch {
                    Dbg.LogWarning("StaticFunctionAnimationEvent::getFileName: is_without_extension=" + is_without_extension + " path=" + path);
                    // If an exception is thrown, the whole path is returned unchanged.
                    rc = path;
                }
            }
            else
            {
                try {
                    rc = Path.GetFileName ( path );
                } catch {
                    Dbg.LogWarning("StaticFunctionAnimationEvent::getFileName: is_without_extension=" + is_without_extension + " path=" + path);
                    rc = path;
                }
            }

            if ( string.IsNullOrEmpty (rc) )
            {
                return null;
            }
            return rc;
        }

        /// <summary>
        /// ファイル名の変換.
        /// </summary>
        public static string cnvFileName(string file_name, ATTR elm)
        {
            string rc = file_name;
            if (string.IsNullOrEmpty(rc))
            {
                return null;
            }
            // This check only skips the Replace call; leaving it out would give the same result.
            if (file_name.Contains("%ATTR%"))
            {
                // {0:d2} pads to at least two digits, so an attribute value of 3 turns
                // "eff_%ATTR%" into "eff_03". Every occurrence is replaced.
                rc = file_name.Replace("%ATTR%", string.Format("{0:d2}", (int)elm));
            }
            return rc;
        }

        /// <summary>
        /// ファイル名の変換.
        /// </summary>
        /// <returns>The file name.</returns>
        public static string cnvFileNameForResCmd(string file_name, battle.ResultCmd result_cmd)
        {
            string rc = file_name;
            if (string.IsNullOrEmpty(rc))
            {
                return null;
            }
            // Only DMG commands get the attribute substitution. Other commands get the name back
            // unchanged, with any %ATTR% left in place.
            if ( result_cmd.cmd != BATTLE5_RESULT_CMD.DMG )
            {
                return rc;
            }
            // For a DMG command, args[5] must hold a value that can be cast to ATTR.
            ATTR elm = (ATTR)result_cmd.args[5];
            rc = cnvFileName(rc, elm);
            return rc;
        }

        /// <summary>
        /// ノードリストの更新.
        /// </summary>
        /// <param name="go">Go.</param>
        public static void UpdateNodeList(GameObject go)
        {
            if (null != go)
            {
                // Looks on go and its children for the first ModelNodeList and asks it to rebuild.
                // Nothing happens if none is found.
                ModelNodeList modelNodeList = go.GetComponentInChildren<ModelNodeList> ();
                if (null != modelNodeList)
                {
                    modelNodeList.SetNodeList ();
                }
            }
        }

        /// <summary>
        /// 大文字だけのテキストを国際定数enumに変換
        /// </summary>
        public static Global.ANCHOR GlobalAnchorType(string name)
        {
            // 大文字のみのtextから国際定数enumに変換
            string text = string.Empty;
            if (false == string.IsNullOrEmpty(name))
            {
                for( int i = 0; i < name.Length; ++i )
                {
                    // Keeps only upper-case letters, so "TopLeft" becomes "TL" before parsing.
                    // ANCHOR.C is passed to parseEnum as the default.
                    if (char.IsUpper(name [i]))
                    {
                        text += name [i];
                    }
                }
            }
            return Global.parseEnum<Global.ANCHOR>(text, Global.ANCHOR.C);
        }

        /// <summary>
        /// ノードのTransformを取得する関数.
        /// </summary>
        /// <returns>The node transform.</returns>
        /// <param name="go">Game Object.</param>
        /// <param name="node_name">Node name.</param>
        public static Transform GetNodeTransform(GameObject go, string node_name)
        {
            if (null == go)
            {
                return null;
            }
            if (false == string.IsNullOrEmpty(node_name))
            {
                ModelNodeList modelNodeList = go.GetComponentInChildren<ModelNodeList>();
                if (null == modelNodeList)
                {
                    GameObject childGameObject = null;
                    // Reached only when neither go nor its children had a ModelNodeList. The new
                    // one goes on the first child if there is one, otherwise on go itself.
                    if ( go.transform.childCount > 0 )
                    {
                        childGameObject = go.transform.GetChild (0).gameObject;
                    }
                    else
                    {
                        childGameObject = go;
                    }
                    modelNodeList = childGameObject.AddComponent<ModelNodeList>(); // まだついてなかったら懲りずにつける
                }
                if (null != modelNodeList)
                {
                    // ノード名が指定されていたら、それを見つけるため ModelNodeList を使ってノードをサーチする
                    Transform node_transform = modelNodeList.GetNodeTransform(node_name);
                    if (null != node_transform)
                    {
                        return node_transform;
                    }
                }
            }
            // Falls back to go's own transform when no name is given or the node is not found, so
            // the result is null only for a null go.
            return go.transform;
        }
    } // class AnimationEventDefs
}
