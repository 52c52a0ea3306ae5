/*
 * Builds and manages a character's visible parts on a GameObject, keyed by 16 slots. Each slot
 * keeps a base PartsProperty, recorded by SetBaseParts, and the GameObjects that Attach created
 * for it. Reset and ResetAll tear a slot down and re-attach its base parts. Attach instantiates
 * each element's source model. It either parents the model under a named node or rebuilds its
 * skinned renderers on this object's own bones, then starts the slot's "stand" animation. Combine
 * merges the attached skinned parts of chosen slots into one mesh with a packed texture atlas and
 * a joined bone list, detaching the originals, and the locked flag freezes attaching and detaching
 * while set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace chr
{
public class ChrModel : MonoBehaviour
{
    /// <summary>
    /// Holds two numbers, read as model_type / 100 and model_type % 100, which GetFaceMaterial
    /// formats into a material name; 1203 gives 12 and 3.
    /// </summary>
    [SerializeField]
    int m_model_type;
    public int model_type {
        get { return m_model_type; }
        set { m_model_type = value; }
    }

    /// <summary>
    /// While true, Attach reports success without changing anything, and Detach, DetachAll, Reset
    /// and ResetAll return at once, so the current parts stay as they are.
    /// </summary>
    bool m_locked;
    public bool locked {
        get { return m_locked; }
        set { m_locked = value; }
    }

    /// <summary>
    /// Both maps get all 16 slot keys in Awake, so the indexer lookups below find a key for slots 0
    /// to 15; a null value means no base parts or nothing attached.
    /// </summary>
    Dictionary<Slot, PartsProperty> m_base_props = new Dictionary<Slot, PartsProperty>();
    Dictionary<Slot, GameObject[]> m_attached = new Dictionary<Slot, GameObject[]>();

    void Awake()
    {
        for (int i = 0; i < 16; ++i) {
            m_base_props[(Slot)i]   = null;
            m_attached[(Slot)i]     = null;
        }
        // Runs after the maps are filled; every base property is still null here, so each Attach
        // call receives null, returns false, and nothing is attached.
        ResetAll();
    }

    //----------------------------------------
    /// ベース設定

    public bool SetBaseParts(Slot slot, PartsProperty prop)
    {
        if (!slot.IsValid())       return false;
        // An equal property is left in place, and the result is true for any valid slot whether or
        // not the stored value changed. Nothing is attached here; Reset or ResetAll applies it
        // later.
        if ((m_base_props[slot] == null)
          || !m_base_props[slot].Equals(prop))
        {
            m_base_props[slot] = prop;
        }
        return true;
    }

    public void ClearBaseParts(Slot slot)
    {
        if (slot.IsValid()) {
            m_base_props[slot] = null;
        }
    }

    public void ClearAllBaseParts()
    {
        for (int i = 0; i < 16; ++i) {
            m_base_props[(Slot)i] = null;
        }
    }

    //----------------------------------------
    /// 表示管理

    public bool Attach(PartsProperty prop)
    {
        if (prop == null)   return false;

        // The slot comes from the property's own mask rather than a parameter, so the property
        // decides where it goes.
        Slot slot   = prop.slot_mask.GetTargetSlot();
        if (!slot.IsValid())    return false;

        // Locked is checked after validation, so an invalid property still returns false while a
        // valid one returns true with no change.
        if (m_locked)   return true;

        // Earlier parts in the slot are destroyed first, so a slot holds one property's objects at
        // a time.
        if (m_attached[slot] != null) {
            this.Detach(slot);
        }

        List<GameObject> objs = new List<GameObject>();
        for (int i = 0, n = prop.elements.Count; i < n; ++i)
        {
            PartsElement ele = prop.elements[i];
            // Elements without a source model are skipped and add nothing to the slot.
            if (ele.src_model == null)  continue;

            GameObject master = Instantiate(ele.src_model);
            if (master == null) {
                Dbg.LogWarning("ChrModel.Attach() > element["+i+"] : Instantiate failed.");
                continue;
            }
            master.name = ele.name;
            // Elements with a target node keep their instantiated hierarchy and are hung under
            // that node; the others are rebuilt on this object's skeleton further down.
            if (!string.IsNullOrEmpty(ele.target_node))
            {
                GameObject target_object    = gameObject.Find(ele.target_node, true);
                if (target_object == null) {
                    Dbg.LogWarning("ChrModel.Attach() > "+ele.target_node+" not found.");
                    DestroyImmediate(master);
                    continue;
                }

                SkinnedMeshRenderer[] mesh  = master.GetComponentsInChildren<SkinnedMeshRenderer>();
                for(int m = 0, ms = mesh.Length; m < ms; ++m){
                    mesh[m].quality = SkinQuality.Bone4;
                }
                // The texture goes to the mesh_index-th MeshRenderer and also to the mesh_index-th
                // SkinnedMeshRenderer. An index out of range for a renderer kind that exists
                // discards the whole element, while a kind with no renderers is ignored. Assigning
                // through material gives that renderer its own material instance.
                if (ele.src_texture != null) {
                    MeshRenderer[]   mr = master.GetComponentsInChildren<MeshRenderer>();
                    if (mr.Length > 0) {
                        if (ele.mesh_index < mr.Length) {
                            mr[ele.mesh_index].material.mainTexture = ele.src_texture;
                        } else {
                            Dbg.LogWarning("ChrModel.Attach() > element["+i+"] : Invalid mesh_index.");
                            DestroyImmediate(master);
                            continue;
                        }
                    }
                    SkinnedMeshRenderer[] smr = master.GetComponentsInChildren<SkinnedMeshRenderer>();
                    if (smr.Length > 0) {
                        if (ele.mesh_index < smr.Length) {
                            smr[ele.mesh_index].material.mainTexture = ele.src_texture;
                        } else {
                            Dbg.LogWarning("ChrModel.Attach() > element["+i+"] : Invalid mesh_index.");
                            DestroyImmediate(master);
                            continue;
                        }
                    }
                }

                // Position comes from the element's offset; rotation and scale are reset so the
                // target node alone decides them.
                master.transform.parent = target_object.transform;
                master.transform.localPosition  = ele.offset;
                master.transform.localRotation  = Quaternion.identity;
                master.transform.localScale     = Vector3.one;

                master.SetActive(ele.active);
                objs.Add(master);

                continue;
            }

            SkinnedMeshRenderer[] renderers = master.GetComponentsInChildren<SkinnedMeshRenderer>();
            // Checked before any copy is made: with a texture and 2 skinned renderers, a
            // mesh_index of 2 or more drops the element.
            if (ele.src_texture != null && renderers.Length <= ele.mesh_index) {
                Dbg.LogWarning("ChrModel.Attach() > element["+i+"] : Invalid mesh_index.");
                DestroyImmediate(master);
                continue;
            }

            // ルートボーンを正規のルートノードに付け替えつつ、複製
            for (int r = 0; r < renderers.Length; ++r)
            {
                SkinnedMeshRenderer renderer    = renderers[r];
                GameObject obj              = new GameObject(renderer.name);
                SkinnedMeshRenderer smr     = obj.AddComponent<SkinnedMeshRenderer>();

                List<Transform> lst         = new List<Transform>();
                // Each bone is looked up by name on this object, so the copy deforms with the
                // character's skeleton instead of the instantiated one; a single missing name
                // makes Attach return false at once.
                for (int b = 0; b < renderer.bones.Length; ++b)
                {
                    GameObject bone = gameObject.Find(renderer.bones[b].name, true);
                    if (bone == null) {
                        Dbg.LogWarning("ChrModel.Attach() > "+renderer.bones[b].name+" not found.");
                        return false;
                    }
                    lst.Add(gameObject.Find(renderer.bones[b].name, true).transform);
                }
                smr.bones           = lst.ToArray();
                smr.localBounds     = renderer.localBounds;
                smr.quality         = SkinQuality.Bone4;
                // Mesh and materials are shared with the source, so destroying the instance
                // afterwards leaves this copy usable.
                smr.sharedMesh      = renderer.sharedMesh;
                smr.sharedMaterials = renderer.sharedMaterials;
                if (renderer.rootBone != null) {
                    smr.rootBone = gameObject.Find(renderer.rootBone.name, true).transform;
                }
                if (ele.src_texture != null && r == ele.mesh_index) {
                    smr.material.mainTexture = ele.src_texture;
                }

                obj.transform.parent        = gameObject.transform;
                obj.transform.localPosition = Vector3.zero;
                objs.Add(obj);

                obj.SetActive(ele.active);
            }
            // Only the renderer copies are kept; the instantiated source with its own bones is no
            // longer needed.
            DestroyImmediate(master);
        }

        m_attached[slot] = objs.ToArray();
        // Every new attachment starts on a state ending in "stand" when its objects carry an
        // Animation.
        this.PlayPartsAnimation(prop.slot_mask.GetTargetSlot(), "stand");

        return true;
    }

    public void Detach(Slot slot)
    {
        if (!m_attached.ContainsKey(slot))      return;
        if (m_attached[slot] == null)           return;
        if (m_attached[slot].Length == 0)       return;

        if (m_locked)   return;

        for (int i = 0, n = m_attached[slot].Length; i < n; ++i) {
            // Destroy takes effect at the end of the frame, so the objects still exist for the
            // rest of this frame.
            Destroy(m_attached[slot][i]);
            m_attached[slot][i] = null;
        }
        m_attached[slot] = null;
    }

    public void DetachAll()
    {
        if (m_locked)   return;
        for (int i = 0; i < 16; ++i) {
            this.Detach((Slot)i);
        }
    }

    /// <summary>
    /// Re-creates a slot from its base property; with no base property Attach receives null and the
    /// slot stays empty.
    /// </summary>
    public void Reset(Slot slot)
    {
        if (m_locked)   return;
        PartsProperty prop;
        this.Detach(slot);
        if (m_base_props.TryGetValue(slot, out prop)) {
            this.Attach(prop);
        }
    }

    public void ResetAll()
    {
        if (m_locked)   return;
        for (int i = 0; i < 16; ++i) {
            this.Reset((Slot)i);
        }
    }

    /// <summary>
    /// Merges the skinned parts of every slot in mask into one SkinnedMeshRenderer named
    /// "(Combined)" under this object and writes a packed atlas into mat's main texture. Each
    /// source slot is detached once its data has been read, and the result is true whenever the end
    /// is reached.
    /// </summary>
    public bool Combine(SlotMask mask, Material mat)
    {
        List<Transform> lstBone             = new List<Transform>();
        List<BoneWeight> lstBoneWeight      = new List<BoneWeight>();
        List<CombineInstance> lstCombine    = new List<CombineInstance>();
        List<Texture2D> lstTexture          = new List<Texture2D>();
        List<int> lstVertexCount            = new List<int>();
        int bone_count  = 0;

        for (int i = 0; i < 16; ++i)
        {
            Slot slot = (Slot)i;
            if (!mask.IsContain(slot) || m_attached[slot] == null)  continue;

            for (int j = 0, n = m_attached[slot].Length; j < n; ++j)
            {
                SkinnedMeshRenderer part_smr = m_attached[slot][j].GetComponent<SkinnedMeshRenderer>();
                if (part_smr == null)    continue;

                // ボーン調整
                BoneWeight[] bws    = part_smr.sharedMesh.boneWeights;
                // Bone indices are shifted by the bones already collected, because the combined
                // renderer uses one concatenated bone list; if the first part has 20 bones, index
                // 3 of the second part becomes 23.
                for (int k = 0, kn = bws.Length; k < kn; ++k) {
                    BoneWeight bw   = bws[k];
                    bw.boneIndex0   += bone_count;
                    bw.boneIndex1   += bone_count;
                    bw.boneIndex2   += bone_count;
                    bw.boneIndex3   += bone_count;
                    lstBoneWeight.Add(bw);
                }
                // ボーン数加算
                bone_count  += part_smr.bones.Length;
                // ボーンリスト
                Transform[] bones   = part_smr.bones;
                for (int k = 0, kn = bones.Length; k < kn; ++k) {
                    lstBone.Add(bones[k]);
                }
                // テクスチャ
                // A part without a main texture packs a white one, so the packed rects stay one per
                // part, in step with lstVertexCount.
                if (part_smr.material.mainTexture != null) {
                    lstTexture.Add(part_smr.material.mainTexture as Texture2D);
                } else {
                    lstTexture.Add(Texture2D.whiteTexture);
                }
                // メッシュリスト
                CombineInstance ci  = new CombineInstance();
                ci.mesh             = part_smr.sharedMesh;
                // The world matrix bakes each part's current placement into the combined vertices.
                ci.transform        = part_smr.transform.localToWorldMatrix;
                lstCombine.Add(ci);
                // Vertex counts are kept per part so the UV pass can tell which vertices came from
                // which part; CombineMeshes appends the instances in list order.
                lstVertexCount.Add(part_smr.sharedMesh.vertexCount);
            }

            // The slot is detached only after all its parts have been read into the lists.
            this.Detach((Slot)i);
        }


        GameObject obj  = new GameObject("(Combined)");
        SkinnedMeshRenderer smr = obj.AddComponent<SkinnedMeshRenderer>();
        obj.transform.parent    = gameObject.transform;

        // メッシュ
        smr.sharedMesh          = new Mesh();
        smr.sharedMesh.CombineMeshes(lstCombine.ToArray());

        // パック
        Texture2D atlasTexture  = new Texture2D(128, 128);
        // PackTextures grows the 128 by 128 texture as needed, uses no padding, and returns one
        // rect per input texture in 0 to 1 atlas coordinates, in input order.
        Rect[] texIndices       = atlasTexture.PackTextures(lstTexture.ToArray(), 0);

        // UV設定
        Vector2[] uvs           = smr.sharedMesh.uv;
        Vector2[] newUV         = new Vector2[uvs.Length];
        int[] vertices          = lstVertexCount.ToArray();
        int vi  = 0;
        int vc  = 0;
        // vi is the current part and vc its first vertex; with parts of 100 and 50 vertices,
        // vertex 100 meets 0 + 100 <= 100, so vc becomes 100 and vi becomes 1.
        for (int i = 0, n = newUV.Length; i < n; ++i) {
            // One texture was packed per combined mesh, in the same order, so vertices and rects
            // advance together.
            if (vc + vertices[vi] <= i) {
                vc += vertices[vi];
                ++vi;
            }
            // Each UV is mapped into its part's rect: with xMin 0.25 and xMax 0.75, u = 0.5
            // becomes 0.5 and u = 1 becomes 0.75. Mathf.Lerp clamps its t, so UVs outside 0 to 1
            // land on the rect's edge.
            newUV[i].x = Mathf.Lerp(texIndices[vi].xMin, texIndices[vi].xMax, uvs[i].x);
            newUV[i].y = Mathf.Lerp(texIndices[vi].yMin, texIndices[vi].yMax, uvs[i].y);
        }

        // The caller's material itself receives the atlas, so every user of mat sees the change.
        mat.mainTexture         = atlasTexture;
        smr.sharedMesh.uv       = newUV;
        smr.sharedMaterial      = mat;
        smr.bones               = lstBone.ToArray();
        // Bone weights are set after combining, one per vertex in the same part order as the
        // vertices.
        smr.sharedMesh.boneWeights  = lstBoneWeight.ToArray();

        smr.sharedMesh.RecalculateBounds();
        smr.sharedMesh.Optimize();

        // Asks Unity to unload assets that nothing references any more.
        Resources.UnloadUnusedAssets();

        return true;
    }

    public void PlayPartsAnimation(string name)
    {
        for (int i = 0; i < 16; ++ i) {
            this.PlayPartsAnimation((Slot)i, name);
        }
    }

    public bool PlayPartsAnimation(Slot slot, string name)
    {
        // Returns true once the slot holds objects and a name is given, whether or not any state
        // was played.
        if (m_attached == null)             return false;
        if (!m_attached.ContainsKey(slot))  return false;

        GameObject[] objs   = m_attached[slot];
        if (objs == null)   return false;
        if (string.IsNullOrEmpty(name))     return false;

        // A motion name loses a prefix as long as "mot_XXXX_", nine characters, so "mot_0001_walk"
        // is matched as "walk".
        if (name.StartsWith("mot_")) {
            name = name.Remove(0, "mot_XXXX_".Length);
        }

        Animation anim      = null;
        string default_ani  = null;
        for (int i = 0, n = objs.Length; i < n; ++i)
        {
            GameObject obj  = objs[i];
            if (obj == null)    continue;
            anim    = obj.GetComponent<Animation>();
            if (anim != null)
            {
                bool found  = false;
                // States are matched by suffix: the first match plays and ends the search, and a
                // state ending in "stand" seen before it is kept as the fallback.
                foreach (AnimationState state in anim)
                {
                    if (state.name.EndsWith(name)) {
                        anim.Play(state.name);
                        found   = true;
                        break;
                    } else if (state.name.EndsWith("stand")) {
                        default_ani = state.name;
                    }
                }
                if (!found && !string.IsNullOrEmpty(default_ani)) {
                    anim.Play(default_ani);
                }
            }
        }

        return true;
    }

    public Material GetFaceMaterial()
    {
        SkinnedMeshRenderer[] renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderers == null)  return null;

        string expFormat    = "tex_{0:D3}_{1:D2}_010";
        // Model types from 10000 upward use the 999 suffix; 1203 gives "tex_012_03_010".
        if (100 <= model_type / 100) {
            expFormat       = "tex_{0:D3}_{1:D2}_999";
        }
        string exp          = string.Format(expFormat, model_type / 100, model_type % 100);

        for (int i = 0, n = renderers.Length; i < n; ++i)
        {
            if(renderers[i].materials == null)  return null;

            // Reading materials gives each renderer its own material instances, so the returned
            // material belongs to that renderer.
            for (int m = 0, mn = renderers[i].materials.Length; m < mn; ++m)
            {
                Material mat    = renderers[i].materials[m];
                // Besides containing the pattern, the name must have "01" right after a
                // 21-character prefix; the first such material across all renderers is returned,
                // otherwise null.
                if(mat.name.Contains(exp) && mat.name.Substring("tex_XXX_XX_XXX_XXXXX_".Length, 2) == "01") {
                    return mat;
                }
            }
        }

        return null;
    }

    /// 名前でパーツ取得
    public bool GetPartsByName(string name, ref GameObject hit, ref Slot parts)
    {
        // Finds the first object with that exact name in dictionary order and sets both refs; when
        // nothing matches, both refs keep their previous values.
        foreach(KeyValuePair<Slot,GameObject[]> t in m_attached)
        {
            GameObject[] objs   = t.Value;
            if(objs == null)    continue;

            for (int i = 0, n = objs.Length; i < n; ++i)
            {
                if(objs[i].name == name)
                {
                    parts   = t.Key;
                    hit     = objs[i];
                    return true;
                }
            }
        }

        return false;
    }
}

}
