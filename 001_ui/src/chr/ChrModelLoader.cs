/*
 * Loads a character in stages and hands the finished GameObject to a callback. A throwaway loader
 * object runs a coroutine that loads the model prefab, instantiates it, then loads a
 * comma-separated parts list stored beside it. Each "[PARTS]" row registers a base property on the
 * model's ChrModel and starts a ChrPartsLoader. m_num_loads counts parts still loading and
 * m_parsing marks that rows are still being read, so completion comes after the last part or at
 * the end of parsing, whichever is later. A load or parse failure reports null, and the loader
 * object destroys itself after reporting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace chr
{

public class ChrModelLoader : MonoBehaviour
{
    static readonly string CHR_ASSETS_PATH  = "01_Character_Assets/player/";

    public delegate void OnComplete(GameObject master);

    [SerializeField]
    int m_model_type;
    OnComplete m_callback;
    /// <summary>
    /// Counts part loads not yet returned; OnLoadComplete(null) sets it to zero so late part
    /// callbacks are ignored.
    /// </summary>
    int m_num_loads;
    bool m_parsing;

    /// <summary>
    /// Creates a loader object, optionally under parent, and runs the coroutine on it; the object
    /// lives until OnLoadComplete destroys it.
    /// </summary>
    public static void LoadAsync(GameObject parent, int model_type, ChrModelLoader.OnComplete callback)
    {
        ChrModelLoader loader   = Create(parent);
        loader.StartCoroutine(loader.LoadAsync(model_type, callback));
    }

    public IEnumerator LoadAsync(int model_type, OnComplete callback)
    {
        if(callback == null) {
            Dbg.LogWarning("ChrModelLoader.LoadAsync() > Invalid callback.");
            yield break;
        }
        this.m_model_type   = model_type;
        this.m_callback     = callback;

        this.m_num_loads    = 0;
        this.m_parsing      = false;

        yield return null;

        // 1203 gives game_type 12 and data_num 3, so the prefab path ends in
        // "avt_012/Model/mdl_012_03_000P".
        int game_type       = model_type / 100;
        int data_num        = model_type % 100;

        string model_path   = string.Format("avt_{0:D3}/Model/mdl_{0:D3}_{1:D2}_000P", game_type, data_num);
        FileLoader loader   = ServiceLocator<FileLoader>.Instance;
        loader.loadAsync(CHR_ASSETS_PATH + model_path, delegate(string path, Object asset){
            GameObject obj  = asset as GameObject;
            if (obj == null){
                Dbg.LogWarning("ChrModelLoader.LoadAsync() > "+path+" load failed.");
            }
            // A null asset reaches CreateBaseModel, which returns false, so the callback receives
            // null.
            if (!this.CreateBaseModel(obj)){
                this.OnLoadComplete(null);
            }
        }, null, 0, false);
    }

    static ChrModelLoader Create(GameObject parent)
    {
        GameObject  obj = new GameObject("ChrModelLoader");
        ChrModelLoader loader   = obj.AddComponent<ChrModelLoader>();
        DontDestroyOnLoad(obj);
        if (parent != null) {
            obj.transform.parent    = parent.transform;
        }
        return loader;
    }

    bool CreateBaseModel(GameObject source)
    {
        if (source == null) return false;

        GameObject master   = Instantiate(source);
        if (master == null) {
            Dbg.LogWarning("ChrModelLoader.CreateBaseModel() > Instantiate() failed.");
            return false;
        }

        int game_type       = m_model_type / 100;
        int data_num        = m_model_type % 100;

        // The parts list sits beside the prefab; for 1203 it is "avt_012/Model/avt_012_03.csv".
        string json_path    = string.Format("avt_{0:D3}/Model/avt_{0:D3}_{1:D2}.csv", game_type, data_num);
        FileLoader loader   = ServiceLocator<FileLoader>.Instance;
        loader.loadAsync(CHR_ASSETS_PATH + json_path, delegate(string path, Object asset){
            TextAsset json      = asset as TextAsset;
            string base_path    = GetBasePath(path);
            if (json == null){
                Dbg.LogWarning("ChrModelLoader.CreateBaseModel() > "+path+" load failed.");
            }
            if (!LoadBaseParts(master, json, base_path)){
                UnityEngine.Object.Destroy(master);
                OnLoadComplete(null);
            }
        }, null, 0, false);
        return true;
    }

    /// <summary>
    /// Cuts a path after its second-to-last slash, so ".../avt_012/Model/avt_012_03.csv" gives
    /// ".../avt_012/"; fewer than two slashes gives null, which LoadBaseParts treats as failure.
    /// </summary>
    string GetBasePath(string json_path)
    {
        int index   = json_path.LastIndexOf('/');
        if(index == -1) return null;
        index   = json_path.LastIndexOf('/', index-1);
        if(index == -1) return null;

        return json_path.Remove(index+1);
    }

    bool LoadBaseParts(GameObject parent, TextAsset asset, string base_path)
    {
        GameObject master   = parent;
        if (master == null || asset == null || base_path == null) {
            return false;
        }

        // A ChrModel anywhere in the prefab hierarchy is reused; otherwise one is added to the
        // root.
        ChrModel model      = master.GetComponentInChildren<ChrModel>();
        if (model == null) {
            model   = master.AddComponent<ChrModel>();
            if (model == null) {
                Dbg.LogWarning("ChrModelLoader.LoadBaseParts() > AddComponent<ChrModel>() failed.");
                return false;
            }
        }

        string[] rows   = asset.text.Split('\n');
        m_parsing       = true;
        for (int i = 0, n = rows.Length; i < n; ++i)
        {
            // Each row is trimmed at the end and split on commas; blank rows and rows whose first
            // cell starts with # are skipped.
            string[] text   = rows[i].TrimEnd().Split(',');
            if (text.Length == 0)           continue;
            if (string.IsNullOrEmpty(text[0]))     continue;
            if (text[0][0] == '#')          continue;   // コメント

            if (text[0] == "[PARTS]" && 2 < text.Length)        // パーツ定義
            {
                    /// スロット
                PartsProperty prop  = new PartsProperty();
                Slot slot           = Slot.Invalid;
                int temp;
                // A slot cell that is not a number, or is 16 or more, makes the whole load fail.
                if(!int.TryParse(text[1], out temp))   return false;
                if (16 <= temp)                     return false;
                slot                = (Slot)temp;
                prop.slot_mask      = (SlotMask)slot.ToBitMask();
                // The same property object is registered as base and passed to the parts loader,
                // so the model holds it before its data arrives.
                model.SetBaseParts(slot, prop);
                    /// データ読み込み
                string parts_path   = base_path + text[2].Trim() + ".csv";
                m_num_loads++;
                ChrPartsLoader.LoadAsync(this.gameObject, prop, parts_path, 0, delegate(PartsProperty loaded_prop){
                    // A count of zero here means the load has already ended, so a late callback
                    // does nothing.
                    if (m_num_loads == 0) return;
                    if (loaded_prop == null) {
                        // While parsing, the row loop destroys the model itself once it sees
                        // m_parsing cleared by OnLoadComplete, so it is destroyed here only
                        // outside parsing.
                        if (!m_parsing) UnityEngine.Object.Destroy(master);
                        OnLoadComplete(null);
                    } else if (--m_num_loads == 0 && !m_parsing) {
                        // ResetAll attaches every registered base property now that all part data
                        // has arrived.
                        model.ResetAll();
                        OnLoadComplete(master);
                    }
                });
            }
            // m_parsing turns false during the loop only when a failure callback ran; the model is
            // destroyed and true is returned so the caller does not report a second failure.
            if (!m_parsing) {
                UnityEngine.Object.Destroy(master);
                return true;
            }
        }

        // Parts that finished during parsing left completion to this point; if loads are still
        // pending, the last callback completes instead.
        m_parsing           = false;
        if (m_num_loads == 0) {
            model.ResetAll();
            OnLoadComplete(master);
        }

        return true;
    }

    void OnLoadComplete(GameObject obj)
    {
        // On failure the counters are cleared so pending part callbacks stop and the row loop
        // ends.
        if (obj == null) {
            m_num_loads     = 0;
            m_parsing       = false;
        }

        if (m_callback != null) {
            m_callback(obj);
        }

        // The loader removes its own object after every report, success or failure.
        Destroy(this.gameObject);
    }
}

}
