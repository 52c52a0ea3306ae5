/*
 * Animates UV rectangles over time and applies them to a Renderer's materials or to a UITexture,
 * UISlicedSprite or UISprite on the same GameObject. Each Anim owns a TweenBase and interpolates a
 * Rect from From to To. FixedUpdate advances every Anim, then writes the results. Materials pair
 * with Anims by index. The UI widgets are gated by anim[0], and sprites use the Anim whose index
 * matches the original sprite's position in the atlas. initialize must run first; for sprites it
 * clones the atlas onto this GameObject, so edits leave the original sprites alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TweenBaseを使って、UIやMeshのUVを作用するクラス
/// </summary>
public class UVAnimator : INSMonoBehaviour
{
    /// <summary>
    /// Animの情報を格納するクラス
    /// </summary>
    [System.Serializable]
    public class Anim
    {
        // public parameters
        public TweenBase                Tween = new TweenBase();    // Tween情報
        /// <summary>
        /// These rects pass through NGUIMath.ConvertToTexCoords with the texture's size before use,
        /// so they are given in pixels.
        /// </summary>
        public Rect                     From;                       // 開始地点(uv)
        public Rect                     To;                         // 終了地点(uv)
        /// <summary>
        /// This holds the current interpolated rect, written by update and read by the owner's
        /// FixedUpdate.
        /// </summary>
        public Rect                     uv;                         // 現在idxの位置
        public AnimationCurve           animCurve = new AnimationCurve();   // アニメーション用のAnimationCurve

        /// <summary>
        /// 初期化
        /// </summary>
        public void init()
        {
            // This must happen before the first update: TweenBase's ping-pong wrap calls
            // swapFromTo through this delegate.
            Tween.setSwapFromToFunc( swapFromTo );
        }

        /// <summary>
        /// 進行度などの更新
        /// </summary>
        /// <param name="delta_time">Delta time.</param>
        public void update( float delta_time )
        {
            Tween.update( delta_time );
            float per = Tween.getPer();
            if( animCurve.keys.Length > 1 )
            {
                per = animCurve.Evaluate( per );
            }
            // Each component is interpolated independently; for example, From.xMin 0, To.xMin 64
            // and per 0.25 give x = 16. Rect.Set takes x, y, width and height.
            uv.Set( From.xMin   + ( To.xMin   - From.xMin   ) * per,
                    From.yMin   + ( To.yMin   - From.yMin   ) * per,
                    From.width  + ( To.width  - From.width  ) * per,
                    From.height + ( To.height - From.height ) * per );
        }

        /// <summary>
        /// 有効かどうかの判定
        /// </summary>
        public bool isValid()
        {
            return Tween.isValid();
        }

        /// <summary>
        /// fromとtoを入れ替える
        /// </summary>
        public void swapFromTo()
        {
            var         swap = From;
            From = To;
            To   = swap;
        }
    }

    // 必要な情報
    #region serialize_variable

    [SerializeField] private Anim[]         anim;       // アニメーションの配列
    // UIComponentを使わず、自分でマテリアルのTextureOffsetを使うかどうか
    [SerializeField] private bool           m_now_tex_mode;


    #endregion // serialize_variable

    #region variable
    
    /// <summary>
    /// This guards FixedUpdate and is set only at the end of initialize.
    /// </summary>
    private bool                            m_initialized;
    private UITexture                       m_tex;
    private UISlicedSprite                  m_slicedsprite;
    private UISprite                        m_sprite;
    // 複製したアトラスを参照に使うため
    private UIAtlas                         m_org_atlas;
    // 複製したアトラスのスプライト配列を参照に使うため
    private List< UIAtlas.Sprite >          m_org_sprite_list;
    #endregion // variable

    #region accessor
    public Anim[] anims
    {
        get { return anim; }
        set { anim = value; }
    }
    #endregion // accessor

    #region constants
    /// <summary>
    /// FixedUpdate recovers original sprite names by cutting the length of
    /// UVANIM_COPY_SPRITE_ADD_NAME off the current name, so that suffix must match the one appended
    /// in copyAtlasFromUISprite.
    /// </summary>
    static readonly string UVANIM_COPY_ATLAS_ADD_NAME = "_uv_anim";
    static readonly string UVANIM_COPY_SPRITE_ADD_NAME = "_uv_anim";
    #endregion // constants

    #region method

    /// <summary>
    /// initialize is public and returns early once done, so callers may run it before Start without
    /// it repeating.
    /// </summary>
    void Start()
    {
        initialize();
    }

    void FixedUpdate()
    {
        if( m_initialized == false )
        {
            return;
        }

        // delta time in second
        float delta_time = Time.deltaTime;
        // Every Anim advances each step, whether or not anything consumes its uv.
        for( int i = 0; i < anim.Length; i++ )
        {
            anim[ i ].update( delta_time );
        }

        Renderer rend = base.GetComponent< Renderer >();
        if( rend != null )
        {
            // Material i is driven by Anim i; extra materials or Anims on either side are ignored.
            for( int i = 0; i < rend.materials.Length && i < anim.Length; i++ )
            {
                if( rend.materials[ i ] == null || anim[ i ].isValid() == false )
                {
                    continue;
                }

                Material mat = rend.materials[ i ];

                Texture tex = mat.mainTexture;
                if( tex == null )
                {
                    continue;
                }

                Anim an = anim[ i ];
                Rect   r = ( NGUIMath.ConvertToTexCoords( an.uv, tex.width, tex.height ) );

                // For example, a rect with x 64 and width 64 in a 256-wide texture gives an offset
                // x of 0.25 and a scale x of 0.25.
                mat.SetTextureOffset( "_MainTex", new Vector2( r.xMin, r.yMin ) );
                mat.SetTextureScale( "_MainTex", new Vector2( r.width, r.height ) );
            }
        }

        // UITexture、UISprite、UISlicedSpriteのUVを進行度に応じて更新する
        if( anim[ 0 ].isValid() )
        {
            if( m_tex != null )
            {
                Texture tex = m_tex.mainTexture;
                if( tex != null )
                {
                    m_tex.uvRect = NGUIMath.ConvertToTexCoords( anim[ 0 ].uv, tex.width, tex.height );
                }
            }
            else if( m_slicedsprite != null )
            {
                UIAtlas.Sprite current_sprite = m_slicedsprite.GetAtlasSprite();
                // Copied sprites are named as the original plus the suffix, so removing the
                // suffix's length recovers the original name, e.g. "icon_uv_anim" becomes "icon".
                string org_sprite_name = current_sprite.name.Substring( 0, current_sprite.name.Length - UVAnimator.UVANIM_COPY_SPRITE_ADD_NAME.Length );
                // The sprite's position in the original atlas list selects the Anim; a sprite at
                // position 2 uses anim[2]. If the sprite is not found or has no Anim, the whole
                // step returns here.
                int org_sprite_idx = m_org_sprite_list.FindIndex( (UIAtlas.Sprite a) => { return a.name.CompareTo( org_sprite_name ) == 0; } );
                if( org_sprite_idx < 0 || org_sprite_idx >= anim.Length )
                {
                    return;
                }
                UIAtlas.Sprite org_sprite = m_org_sprite_list[ org_sprite_idx ];
                // Only the UV region comes from the animation; rotation and padding are restored
                // from the original sprite.
                current_sprite.inner = current_sprite.outer = anim[ org_sprite_idx ].uv;
                current_sprite.rotated = org_sprite.rotated;
                current_sprite.paddingLeft = org_sprite.paddingLeft;
                current_sprite.paddingTop = org_sprite.paddingTop;
                current_sprite.paddingRight = org_sprite.paddingRight;
                current_sprite.paddingBottom = org_sprite.paddingBottom;
                // The widget rebuilds its UVs from the edited sprite and is marked changed, so its
                // geometry is redrawn.
                m_slicedsprite.UpdateUVs( false );
                m_slicedsprite.MarkAsChanged();
            }
            else if( m_sprite != null )
            {
                UIAtlas.Sprite current_sprite = m_sprite.GetAtlasSprite();
                string org_sprite_name = current_sprite.name.Substring( 0, current_sprite.name.Length - UVAnimator.UVANIM_COPY_SPRITE_ADD_NAME.Length );
                int org_sprite_idx = m_org_sprite_list.FindIndex( (UIAtlas.Sprite a) => { return a.name.CompareTo( org_sprite_name ) == 0; } );
                if( org_sprite_idx < 0 || org_sprite_idx >= anim.Length )
                {
                    return;
                }
                UIAtlas.Sprite org_sprite = m_org_sprite_list[ org_sprite_idx ];
                current_sprite.inner = current_sprite.outer = anim[ org_sprite_idx ].uv;
                current_sprite.inner = org_sprite.inner;
                current_sprite.rotated = org_sprite.rotated;
                current_sprite.paddingLeft = org_sprite.paddingLeft;
                current_sprite.paddingTop = org_sprite.paddingTop;
                current_sprite.paddingRight = org_sprite.paddingRight;
                current_sprite.paddingBottom = org_sprite.paddingBottom;
                m_sprite.UpdateUVs( false );
                m_sprite.MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// A second call returns true without repeating any work; every path returns true.
    /// </summary>
    public bool initialize()
    {
        if( m_initialized )
        {
            return true;
        }

        for( int i = 0; i < anim.Length; i++ )
        {
            anim[ i ].init();
        }

        Renderer rend = base.GetComponent< Renderer >();
        // Repeat wrapping lets offsets and scales that run past the texture edge tile instead of
        // clamping; m_now_tex_mode skips this.
        if( m_now_tex_mode == false && rend != null )
        {
            for( int i = 0; i < rend.materials.Length && i < anim.Length; i++ )
            {
                if( rend.materials[ i ] == null || anim[ i ].isValid() == false )
                {
                    continue;
                }

                Texture texture = base.GetComponent<Renderer>().materials[ i ].mainTexture;
                if( texture == null )
                {
                    continue;
                }

                texture.wrapMode = TextureWrapMode.Repeat;
            }
        }


        // Only the first widget type found is used, checked in the order UITexture,
        // UISlicedSprite, UISprite. UISlicedSprite derives from UISprite, so it must be checked
        // first, because a UISprite lookup would also match it.
        m_tex = base.GetComponent< UITexture >();
        if( m_tex != null )
        {
            if( m_now_tex_mode == false )
            {
                Texture tex = m_tex.mainTexture;
                if( tex != null )
                {
                    tex.wrapMode = TextureWrapMode.Repeat;
                }
            }
        }
        else
        {
            m_slicedsprite = base.GetComponent< UISlicedSprite >();
            if( m_slicedsprite != null )
            {
                copyAtlasFromUISprite<UISlicedSprite>( ref m_slicedsprite );
                if( m_now_tex_mode == false )
                {
                    Texture tex = m_slicedsprite.mainTexture;
                    if( tex != null )
                    {
                        tex.wrapMode = TextureWrapMode.Repeat;
                    }
                }
            }
            else
            {
                m_sprite = base.GetComponent<UISprite>();
                if( m_sprite != null )
                {
                    copyAtlasFromUISprite<UISprite>( ref m_sprite );
                    if( m_now_tex_mode == false )
                    {
                        Texture tex = m_sprite.mainTexture;
                        if( tex != null )
                        {
                            tex.wrapMode = TextureWrapMode.Repeat;
                        }
                    }
                }
            }
        }
                
        m_initialized = true;

        return true;
    }

    /// <summary>
    /// Clones the widget's atlas onto the widget's GameObject, with a suffixed copy of every
    /// sprite, and points the widget at the copy of its current sprite.
    /// </summary>
    void copyAtlasFromUISprite<T>( ref T widget ) where T : UISprite
    {
        // スプライトの複製を行うのは、UISpriteとUISlicedSprite
        // UISpriteSlicedはインスペクタで、配置されているデフォルトのアトラスを使用するため、
        // アトラスを複製し、スプライトのUvをコピーしたスプライトと異なるものにして、UvAnimatorで作用する

        // UVAnimatorの情報に載っているUVをもとに、各スプライトのUVをうまいこと抽出し作用させる

        // アトラスを複製するから、元のアトラスを控えておく
        m_org_atlas = widget.atlas;
        // 元のスプライト配列、Idxを元情報から探すのに使えるよ
        m_org_sprite_list = widget.atlas.spriteList;

        // 新しくアトラスを作るよ
        UIAtlas new_atlas = null;
        List< UIAtlas.Sprite > new_sprite_list = new List< UIAtlas.Sprite >();
        // The name is taken from the current sprite before the atlas is swapped.
        string new_sprite_name = widget.GetAtlasSprite().name + UVAnimator.UVANIM_COPY_SPRITE_ADD_NAME;
        // 元のスプライトを全部コピー
        for( int i = 0; i < m_org_sprite_list.Count; i++ )
        {
            UIAtlas.Sprite sprite = m_org_sprite_list[ i ];
            // New Sprite objects are made, so editing the copies leaves the original atlas's
            // sprites unchanged.
            UIAtlas.Sprite new_sprite = new UIAtlas.Sprite();
            new_sprite.name = sprite.name + UVAnimator.UVANIM_COPY_SPRITE_ADD_NAME;
            new_sprite.outer = sprite.outer;
            new_sprite.inner = sprite.inner;
            new_sprite.rotated = sprite.rotated;
            new_sprite.paddingLeft = sprite.paddingLeft;
            new_sprite.paddingTop = sprite.paddingTop;
            new_sprite.paddingRight = sprite.paddingRight;
            new_sprite.paddingBottom = sprite.paddingBottom;
            new_sprite_list.Add( new_sprite );
        }
        // The new atlas shares the original's material, so it draws from the same texture.
        new_atlas = widget.gameObject.AddComponent< UIAtlas >();
        new_atlas.name = m_org_atlas.name + UVAnimator.UVANIM_COPY_ATLAS_ADD_NAME;
        new_atlas.spriteMaterial = m_org_atlas.spriteMaterial;
        new_atlas.spriteList.AddRange( new_sprite_list );
        new_atlas.pixelSize = m_org_atlas.pixelSize;
        new_atlas.expandToFit = m_org_atlas.expandToFit;
        // The sprite name is cleared before the atlas is replaced and set to the copied sprite's
        // name afterwards, leaving the widget on the copy in the new atlas.
        widget.spriteName = String.Empty;
        widget.atlas = new_atlas;
        widget.spriteName = new_sprite_name;
    }

    /// <summary>
    /// 別の自分を生成し返す
    /// </summary>
    public UVAnimator Clone()
    {
        // The anim array is shared by reference with the source, not copied.
        return new UVAnimator()
        {
            anim            = this.anim,
            m_now_tex_mode  = this.m_now_tex_mode
        };
    }

    /// <summary>
    /// コピーする
    /// </summary>
    public void Copy( UVAnimator obj )
    {
        // As in Clone, both objects share one anim array afterwards.
        anim            = obj.anim;
        m_now_tex_mode  = obj.m_now_tex_mode;
    }

    #endregion // method
}
