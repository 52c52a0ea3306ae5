/*
 * Loads a character part description file, then the models, textures and nested description files
 * it names. It fills a PartsProperty and reports once, when everything has finished. Each
 * LoadAsync call gets its own loader object, which survives scene loads and destroys itself when
 * it reports. LoadAttribute adds one PartsElement per file, starts an asynchronous load for each
 * [MDL], [TEX] and [ATTR] line, and counts the loads in m_num_loads. Whichever comes later, the
 * end of parsing or the last load callback, calls OnLoadComplete. A null result marks failure and
 * zeroes the counter, which turns any later callbacks into no-ops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace chr
{
    //====================================================================================================
    /*!
		@brief		キャラパーツ取得時にファイルローダを間に挟む
	*/
    //====================================================================================================
    public class ChrPartsLoader : MonoBehaviour
    {
        public delegate void OnComplete(PartsProperty prop);

        private PartsProperty m_target_prop;
        private OnComplete m_callback;
        /// <summary>
        /// Number of loads still pending. Zero also tells late callbacks that the result was
        /// already reported or that parsing failed.
        /// </summary>
        private int m_num_loads;
        /// <summary>
        /// True while LoadAttribute walks the lines, so a load that finishes mid-parse leaves
        /// reporting to the end of the loop.
        /// </summary>
        private bool m_parsing;

        //====================================================================================================
        /*!
            @brief		ChrPartsLoaderコンポーネントを生成してパーツアトリビュートファイルをロードする
            @param[in]	base_go		アタッチ先ゲームオブジェクト
            @param[in]	target_prop	パーツを追加するプロパティ
            @param[in]	fname		パーツアトリビュートファイル
            @param[in]	priority	ファイルロード優先度
            @param[in]	cb			パーツアトリビュートファイル読み込み完了時のコールバック
        */
        //====================================================================================================
        public static void LoadAsync(GameObject base_go, PartsProperty target_prop, string fname, int priority, OnComplete cb)
        {
            Create(base_go).LoadAsync(target_prop, fname, priority, cb);
        }


        private static ChrPartsLoader Create(GameObject base_go)
        {
            GameObject parts_loader_go = new GameObject("ChrPartsLoader");
            var loader = parts_loader_go.AddComponent<ChrPartsLoader>();
            // DontDestroyOnLoad keeps the loader alive across scene loads until it reports and
            // destroys itself.
            DontDestroyOnLoad(parts_loader_go);

            if (base_go != null) {
                parts_loader_go.transform.parent = base_go.transform;
            }

            return loader;
        }


        //====================================================================================================
        /*!
            @brief		指定ファイルをロードして、終わったらパーツアトリビュートをパースする
            @param[in]	target_prop	パーツを追加するプロパティ
            @param[in]	attr_fname	パーツアトリビュートファイル
            @param[in]	priority	ファイルロード優先度
            @param[in]	cb			パーツアトリビュートファイル読み込み完了時のコールバック
        */
        //====================================================================================================
        private void LoadAsync(PartsProperty target_prop, string attr_fname, int priority, OnComplete cb)
        {
            if (target_prop == null) {
                target_prop = new PartsProperty();
            }

            m_target_prop = target_prop;
            m_callback = cb;
            m_num_loads = 0;
            m_parsing = false;

            // With no file name there is nothing to load, so the callback runs at once with the
            // property, and the loader is destroyed.
            if (string.IsNullOrEmpty(attr_fname) == true) {
                OnLoadComplete(target_prop);
                return;
            }

            var loader = ServiceLocator<FileLoader>.instanceNoCreate;
            loader.loadAsync(attr_fname, 
                (string file_name, Object data) => {
                    TextAsset result_textAsset = data as TextAsset;
                    string base_path = GetBasePath(attr_fname);
                    if (result_textAsset == null) {
                        Debug.LogWarning("ChrPartsLoader.LoadAsync() > " + attr_fname + " load failed.");
                    }
                    // A missing file, a path with no base directory, or a bad number ends the load
                    // here. The callback still gets the property, not null.
                    if (LoadAttribute(result_textAsset, base_path, priority) == false) {
                        OnLoadComplete(m_target_prop);
                    }
                },
                null,
                priority
            );
        }


        private string GetBasePath(string fname)
        {
            // Cuts the path after the third slash from the end. In "x/y/z/w.csv" the slashes sit
            // at 5, 3 and 1, so Remove(2) gives "x/". A path with fewer than three slashes gives
            // null, which makes LoadAttribute fail.
            int last_slash_pos = fname.LastIndexOf('/');
            if (last_slash_pos == -1) {
                return null;
            }

            int parent_slash_pos = fname.LastIndexOf('/', last_slash_pos-1);
            if (parent_slash_pos == -1) {
                return null;
            }

            int parent_slash_pos2 = fname.LastIndexOf('/', parent_slash_pos-1);
            if (parent_slash_pos2 == -1) {
                return null;
            }

            return fname.Remove(parent_slash_pos2+1);
        }


        private bool LoadAttribute(TextAsset textAsset, string base_path, int priority)
        {
            if (textAsset == null || base_path == null) {
                return false;
            }

            var loader = ServiceLocator<FileLoader>.instanceNoCreate;
            
            var parts            = new PartsElement();
            char[] delimiters    = {'\n'};
            string[] lineStrings = textAsset.text.Split(delimiters);
            // Each file adds exactly one element before parsing, so repeated [MDL] or [TEX] lines
            // in one file overwrite the same element's fields.
            m_target_prop.elements.Add(parts);

            m_parsing = true;

            for (int i=0, num_lines=lineStrings.Length; i<num_lines; i++) {
                // TrimEnd strips a trailing carriage return left over from splitting on the
                // newline alone.
                var line  = lineStrings[i].TrimEnd();
                var texts = line.Split(new char[]{','});
                var count = texts.Length;
                if (count == 0) {
                    continue;
                }

                // 空行、コメント行（# で始まる行）
                if (string.IsNullOrEmpty(texts[0])) {
                    continue;
                }
                if (texts[0][0] == '#') {
                    continue;
                }

                // メッシュファイル
                if (texts[0]=="[MDL]" && 2<count) {
                    // An [MDL] line needs at least three columns: the model file relative to the
                    // base path, then the part name. Optional columns follow: a target node, and
                    // an active flag that only the text false, in any case, turns off. The x, y
                    // and z offsets are read only when all three of their columns are present.
                    string model_fname = base_path + texts[1].Trim();
                    parts.name         = texts[2].Trim();

                    if (3 < count) {
                        parts.target_node = texts[3].Trim();
                    }
                    if (4<count && string.Compare(texts[4].Trim(), "false", true)==0) {
                        parts.active = false;
                    }

                    if (7<count) {
                        var result = true;
                        result = result && float.TryParse(texts[5], out parts.offset.x);
                        result = result && float.TryParse(texts[6], out parts.offset.y);
                        result = result && float.TryParse(texts[7], out parts.offset.z);
                        // A bad offset zeroes the counter, so callbacks of loads already started
                        // return at once, and the caller sees failure.
                        if (result == false) {
                            m_num_loads = 0;
                            m_parsing   = false;
                            return false;
                        }
                    }

                    //--------------------------------------------------
                    // モデルロード
                    //--------------------------------------------------
                    m_num_loads++;
                    loader.loadAsync(model_fname, 
                        (string file_name, Object data) => {
                            // A zero counter means the result was already reported or parsing
                            // failed, so this data is ignored.
                            if (m_num_loads == 0) return;

                            parts.src_model = data as GameObject;
                            // Only the last pending load logs and, once parsing has ended, reports
                            // success. A null model is only logged.
                            if (--m_num_loads == 0) {
                                if (parts.src_model == null) {
                                    Debug.LogWarning("ChrPartsLoader.LoadAttribute() > " + model_fname + " load failed.");
                                } else {
                                    Debug.Log("ChrPartsLoader.LoadAttribute() > " + model_fname + " load success.");
                                }
                                if (m_parsing == false) {
                                    OnLoadComplete(m_target_prop);
                                }
                            }
                        },
                        null,
                        priority
                    );
                }

                // テクスチャファイル
                else if (texts[0]=="[TEX]" && 2<texts.Length) {
                    // A [TEX] line holds the mesh index, then the texture file. A non-integer
                    // index fails the same way as a bad offset.
                    string tex_fname  = base_path + texts[2].Trim();
                    if (int.TryParse(texts[1], out parts.mesh_index) == false) {
                        m_num_loads = 0;
                        m_parsing   = false;
                        return false;
                    }

                    //--------------------------------------------------
                    // テクスチャロード
                    //--------------------------------------------------
                    m_num_loads++;
                    loader.loadAsync(tex_fname, 
                        (string file_name, Object data) => {
                            if (m_num_loads == 0) return;

                            parts.src_texture = data as Texture2D;
                            if (parts.src_texture == null) {
                                Debug.LogWarning("ChrPartsLoader.LoadAttribute() > " + tex_fname + " load failed.");
                                // A missing texture reports null at once. OnLoadComplete(null)
                                // zeroes the counter, so the remaining callbacks do nothing.
                                OnLoadComplete(null);
                            } else {
                                if (--m_num_loads == 0) {
                                    Debug.Log("ChrPartsLoader.LoadAttribute() > " + tex_fname + " load success.");
                                    if (m_parsing == false) {
                                        OnLoadComplete(m_target_prop);
                                    }
                                }
                            }
                        },
                        null,
                        priority
                    );
                }

                // ネストしたアトリビュート
                else if (texts[0]=="[ATTR]" && 1<texts.Length) {
                    // The nested file name is the base path plus the given name plus .csv. A child
                    // loader parented to this one loads it and adds its own element to the same
                    // property.
                    string attr_fname = base_path + texts[1].Trim() + ".csv";

                    m_num_loads++;
                    LoadAsync(
                        this.gameObject, 
                        m_target_prop, 
                        attr_fname,
                        priority, 
                        p => {
                            if (m_num_loads == 0) return;

                            // A null result from the child fails this loader too; otherwise the
                            // child counts as one finished load.
                            if (p == null) {
                                OnLoadComplete(null);
                            } else {
                                if (--m_num_loads == 0 && m_parsing == false) {
									OnLoadComplete(m_target_prop);
							   	}
                            }

                        }
                    );
                }

                // During the loop, m_parsing is cleared only by OnLoadComplete(null), which is
                // reached from a load callback that ran before the loop ended. By then the result
                // has been reported, so parsing stops.
                if (m_parsing == false) {
                    return true;
                }
            }

            m_parsing = false;
            
            // If every load finished during parsing, or none was started, no callback is left to
            // report, so the report happens here.
            if (m_num_loads == 0) {
                OnLoadComplete(m_target_prop);
            }

            return true;
        }


        private void OnLoadComplete(PartsProperty prop)
        {
            // null marks failure. Zeroing the state turns every outstanding callback into a no-op.
            if (prop == null) {
                m_num_loads = 0;
                m_parsing   = false;
            }

            if (m_callback != null) {
                m_callback(prop);
            }

            if (gameObject != null) {
                // The loader object is destroyed after every report, success or failure.
                Destroy(gameObject);
            }
        }
    }
}
