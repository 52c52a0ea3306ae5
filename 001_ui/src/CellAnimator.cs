/*
 * Steps through a list of rectangles over time, with a TweenBase driving each Anim, and shows the
 * current one on this object. Each FixedUpdate advances every Anim and maps the tween's progress
 * to a cell index. The valid Anims apply their cells to the matching material slots of a Renderer
 * as texture offset and scale. The cell of anim[0] is also applied to a UITexture, UISlicedSprite
 * or UISprite. For sprites, Start first replaces the sprite's atlas with a new one holding a
 * single copied sprite entry.
 */
using System;
using UnityEngine;

/// <summary>
/// UVアニメーション クラス
/// </summary>
public class CellAnimator : INSMonoBehaviour
{
    /// <summary>
    /// UVアニメーション.
    /// 各UVアニメーションの情報構造体.
    /// </summary>
    [Serializable]
    public class Anim
    {
        /// <summary>
        /// Tween.
        /// </summary>
        public TweenBase Tween;
        /// <summary>
        /// Cell[index] ※Inspectorで弄る要素.
        /// </summary>
        public Rect[] Cell = new Rect[1];
        /// <summary>
        /// Cell[index].
        /// </summary>
        private int m_index;
        /// <summary>
        /// Cellの前回の値.
        /// </summary>
        private int m_last_index = -1;
        /// <summary>
        /// from.
        /// </summary>
        private int m_from;
        /// <summary>
        /// to.
        /// </summary>
        private int m_to;
        /// <summary>
        /// 矩形取得.
        /// </summary>
        public Rect CurrentCell
        {
            // update keeps m_index within 0 to Cell.Length - 1 whenever Cell has entries.
            get { return Cell[m_index]; }
        }
        /// <summary>
        /// 初期化.
        /// </summary>
        public void init()
        {
            // The tween receives swapFromTo, so it can reverse which end the index runs from and
            // to.
            Tween.setSwapFromToFunc(swapFromTo);
            m_from = 0;
            // m_to is Cell.Length rather than the last index, so the last cell gets an even share
            // of the progress. With 4 cells, per 0.5 gives index 2, and per 1.0 gives 4, which is
            // clamped to 3.
            m_to = Cell.Length;
        }
        /// <summary>
        /// 更新.
        /// </summary>
        /// <param name="delta_time"></param>
        public void update(float delta_time)
        {
            Tween.update(delta_time);
            float per = Tween.getPer();
            // Saving the old index first lets isChangeIndex report whether this step moved to
            // another cell.
            m_last_index = m_index;
            // After a swap, from is Cell.Length and to is 0. With 4 cells, per 0.3 gives 4 +
            // (int)(-1.2) = 3, because the cast truncates toward zero, so the index runs
            // backwards.
            m_index = m_from + (int)( (m_to-m_from) * per );
            if (m_index >= Cell.Length)
            {
                m_index = Cell.Length - 1;
            }
            if (m_index < 0)
            {
                m_index = 0;
            }
        }
        /// <summary>
        /// 更新を実行してよいか.
        /// </summary>
        /// <returns>true..する,false..しない</returns>
        public bool isValid()
        {
            // An empty Cell array makes this false, so CurrentCell is never read with no cells.
            return Tween.isValid() && ( Cell.Length > 0 ) && ( true );
        }
        /// <summary>
        /// Index更新の有無.
        /// </summary>
        /// <returns>true..した,false..してない</returns>
        public bool isChangeIndex()
        {
            return ( m_index != m_last_index ) && ( true );
        }
        /// <summary>
        /// スワップ.
        /// </summary>
        public void swapFromTo()
        {
            int swapTmp = m_from;
            m_from = m_to;
            m_to = swapTmp;
        }
    }
    /// <summary>
    /// アニメ
    /// </summary>
    public Anim[] anim = new Anim[1];
    /// <summary>
    /// UITexture
    /// </summary>
    private UITexture m_tex;
    /// <summary>
    /// UISlicedSprite
    /// </summary>
    private UISlicedSprite m_slicedsprite;
    /// <summary>
    /// UISprite
    /// </summary>
    private UISprite m_sprite;
    /// <summary>
    /// オリジナルのアトラス情報を一時退避.
    /// </summary>
    private UIAtlas m_org_atlas;

    /// <summary>
    /// 更新初期化.
    /// </summary>
    void Start()
    {
        for (int i=0; i<anim.Length; i++)
        {
            // Every element of anim needs a Tween here, because init calls into it directly.
            anim[i].init();
        }
        // Only one target is used. UISlicedSprite derives from UISprite, so it is looked up first;
        // a UISprite lookup would also find it and skip its extra handling.
        m_tex = base.GetComponent<UITexture>();
        if ( null == m_tex )
        {
            m_slicedsprite = base.GetComponent<UISlicedSprite>();
            if (null != m_slicedsprite)
            { // UIAtlasを複製
                this.copyAtlasFromUISprite<UISlicedSprite>(ref m_slicedsprite);
            }
            else
            {
                m_sprite = base.GetComponent<UISprite>();
                if (null != m_sprite)
                {
                    this.copyAtlasFromUISprite<UISprite>(ref m_sprite);
                }
            }
        }
    }
    /// <summary>
    /// 更新動作.
    /// </summary>
    void FixedUpdate()
    {
        // Inside FixedUpdate, Unity returns the fixed timestep from Time.deltaTime, so the
        // animation advances by a constant step on each tick.
        float delta_time = Time.deltaTime;
        for (int i = 0; i < anim.Length; i++)
        {
            anim[i].update(delta_time);
        }
        // Material slot i uses anim[i], and the loop stops at the shorter of the two arrays.
        // Reading materials gives this renderer its own material instances, so other objects
        // sharing the material are not changed.
        if (null != base.GetComponent<Renderer>())
        {
            // for Mesh animation.
            for(int i = 0; i<base.GetComponent<Renderer>().materials.Length && i < anim.Length; i++)
            {
                if (null == base.GetComponent<Renderer>().materials[i]) 
                {
                    continue;
                }
                if (true != anim[i].isValid()) 
                {
                    continue;
                }
                {
                    Anim a = anim[i];
                    Material m = base.GetComponent<Renderer>().materials[i];
                    Texture mainTexture = m.mainTexture;
                    // The pixel rectangle becomes 0 to 1 texture coordinates. For example, a cell
                    // at x 64 with width 64 on a 256-wide texture gives an x offset of 0.25 and an
                    // x scale of 0.25.
                    Rect indexUVRect = NGUIMath.ConvertToTexCoords(a.CurrentCell, mainTexture.width, mainTexture.height);
                    m.SetTextureOffset ("_MainTex", new Vector2(indexUVRect.xMin, indexUVRect.yMin));
                    m.SetTextureScale ("_MainTex", new Vector2(indexUVRect.width, indexUVRect.height));
                }
            }
        }

        // Only anim[0] drives the NGUI widget, so anim needs at least one element here.
        if (anim[0].isValid())
        {
            if (null != m_tex)
            {   // UITexture
                Texture mainTexture = m_tex.mainTexture;
                m_tex.uvRect = NGUIMath.ConvertToTexCoords(anim[0].CurrentCell, mainTexture.width, mainTexture.height);
            }
            else if (null != m_slicedsprite)
            {   // UISlicedSprite
                // outer and inner are both set to the cell, so the sliced sprite is left with no
                // border area.
                m_slicedsprite.GetAtlasSprite().outer = m_slicedsprite.GetAtlasSprite().inner = anim[0].CurrentCell;
                m_slicedsprite.UpdateUVs(false);
                m_slicedsprite.MarkAsChanged();
            }
            else if (null != m_sprite)
            {   // UISprite
                m_sprite.GetAtlasSprite().outer = anim[0].CurrentCell;
                m_sprite.UpdateUVs(false);
            }
        }
    }


    /// <summary>
    /// UIAtlasを複製.
    /// </summary>
    private void copyAtlasFromUISprite<T>(ref T sprite)  where T :UISprite
    {
        // The copy shares the original atlas's texture, material and pixel size, so m_org_atlas
        // must be set on the sprite.
        m_org_atlas = sprite.atlas; // 元UIAtlas
        UIAtlas atlas = null;
        
        UIAtlas.Sprite spr = new UIAtlas.Sprite();
        spr.name = sprite.GetAtlasSprite().name + "_uv_anim";
        spr.outer = sprite.GetAtlasSprite().outer;
        spr.inner = sprite.GetAtlasSprite().inner;
        spr.rotated = sprite.GetAtlasSprite().rotated;
        spr.paddingLeft = sprite.GetAtlasSprite().paddingLeft;
        spr.paddingTop = sprite.GetAtlasSprite().paddingTop;
        spr.paddingRight = sprite.GetAtlasSprite().paddingRight;
        spr.paddingBottom = sprite.GetAtlasSprite().paddingBottom;
        
        // The new atlas is added as a component on the sprite's own object and holds only the one
        // copied entry.
        atlas = (UIAtlas)sprite.gameObject.AddComponent(typeof(UIAtlas));
        atlas.name = m_org_atlas.name + "_uv_anim";
        atlas.texture = m_org_atlas.texture;
        atlas.spriteList.Add(spr);
        atlas.material = m_org_atlas.material;
        atlas.pixelSize = m_org_atlas.pixelSize;
        sprite.atlas = atlas;
    }
}
