/*
 * Animates texture UVs over time. Each Anim2 tweens a rect from From to To, and FixedUpdate
 * advances all of them. The result goes to the renderer's materials, one animation per material
 * index, and the first animation also drives an attached UITexture, UISlicedSprite or UISprite.
 * For NGUI sprites, initialize first gives the sprite a private copy of its atlas, so edited
 * sprite rects leave other users of the atlas untouched. Start calls initialize, which is guarded
 * so it runs only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UVAnimator2 : INSMonoBehaviour
{
    [System.Serializable]
	public class Anim2
	{
		public Rect From;
		public Rect To;

		public string tex_propname = string.Empty;
		public TweenBase Tween = new TweenBase();
        public AnimationCurve animCurve = new AnimationCurve();

        public void init()
        {
            // Gives the tween a way to swap From and To.
            Tween.setSwapFromToFunc(this.swapFromTo);
        }

		public void update(float dt)
		{
            Tween.update(dt);
            float per = Tween.getPer();
            // A curve with at least two keys remaps the tween progress, otherwise progress is used
            // linearly; for example, per 0.5 with From.xMin 0 and To.xMin 64 gives xMin 32.
            if(animCurve.keys.Length > 1)
            {
                per = animCurve.Evaluate(per);
            }

            uv.Set(From.xMin + (To.xMin - From.xMin) * per,
				   From.yMin + (To.yMin - From.yMin) * per,
				   From.width + (To.width - From.width) * per,
				   From.height + (To.height - From.height) * per);
		}

		public bool isValid()
		{
			return Tween.isValid() && true;
		}

		public void swapFromTo()
		{
			Rect from = From;
			From = To;
			To = from;
		}

		public Rect uv;
	}

	[SerializeField]
	Anim2[] m_anims;

    [SerializeField]
    bool m_now_tex_mode = false;		// テクスチャを現在の状態をキープしたまま利用するか

	public Anim2[] Anims
	{
		get
		{
			return m_anims;
		}

		set
		{
			m_anims = value;
		}
	}

    /// <summary>
    /// Set once initialize has run; FixedUpdate does nothing before that.
    /// </summary>
    private bool m_initialized = false;

    UITexture       m_tex;
    UISlicedSprite  m_slicedsprite;
    UISprite        m_sprite;

    /// <summary>
    /// The original atlas and its sprite list are kept so each sprite's rect data can be looked up
    /// after the widget moves to the copied atlas.
    /// </summary>
    UIAtlas                     m_org_atlas;
    List<UIAtlas.Sprite>        m_org_sprite_list;
    /// <summary>
    /// Suffix added to copied atlas and sprite names; FixedUpdate strips its length from the sprite
    /// name to find the original sprite.
    /// </summary>
    static readonly string      UVANIM_COPY_ATLAS_ADD_NAME  = "_uv_anim";
    static readonly string      UVANIM_COPY_SPRITE_ADD_NAME = "_uv_anim";

    // Use this for initialization
    void Start()
	{
        this.initialize();
	}

	void FixedUpdate()
	{
        if (!m_initialized)
        {
            return;
        }

		float dt = Time.deltaTime;

		for(int i = 0; i < m_anims.Length; ++i)
		{
			m_anims[i].update(dt);
		}

		// マテリアル利用
		Renderer mesh = GetComponent<Renderer>();

		if(mesh != null)
		{
			// Material i is driven by animation i; a material is skipped when its tween is invalid
			// or it has no texture under the chosen property, which defaults to _MainTex.
			for(int i = 0; i < mesh.materials.Length && i < m_anims.Length; ++i)
			{
				if(mesh.materials[i] == null)	continue;

				if(!m_anims[i].isValid()) continue;

				Material m = mesh.materials[i];
				Anim2 anim = m_anims[i];
				string texname = string.IsNullOrEmpty(anim.tex_propname) == true ? "_MainTex" : anim.tex_propname;

				Texture tex = m.GetTexture(texname);

				if(tex == null)
				{
					continue;
				}

				// Turns the pixel rect into normalized offset and scale; for example, an x of 32
				// and a width of 64 on a 128-wide texture give offset x 0.25 and scale x 0.5.
				Rect uv = NGUIMath.ConvertToTexCoords(anim.uv, tex.width, tex.height);

				m.SetTextureOffset(texname, new Vector2(uv.xMin, uv.yMin));
				m.SetTextureScale(texname, new Vector2(uv.width, uv.height));
			}
		}

		// 以下ngui

		if(m_anims[0].isValid())
		{
			if(m_tex != null)
			{
				Texture texture = m_tex.mainTexture;

				if(texture != null)
				{
                    m_tex.uvRect = NGUIMath.ConvertToTexCoords(m_anims[0].uv, texture.width, texture.height);
				}
			}
			else if(m_slicedsprite != null)
			{
                UIAtlas.Sprite	sprite = m_slicedsprite.GetAtlasSprite();
                // The current sprite is a copy in the private atlas; removing the suffix gives the
                // original name, and that sprite's index in the original list selects both the
                // original sprite and the animation.
                string org_sprite_name = sprite.name.Substring(0, sprite.name.Length - UVANIM_COPY_SPRITE_ADD_NAME.Length);
                int anims_idx = m_org_sprite_list.FindIndex((a) => { return a.name.CompareTo(org_sprite_name) == 0; });

                UIAtlas.Sprite  org_sprite = m_org_sprite_list[anims_idx];

                // The outer and inner rects take the animated rect, while rotation and padding are
                // restored from the original sprite before the widget rebuilds its UVs.
                sprite.outer = sprite.inner = m_anims[anims_idx].uv;

                // spriteの中身自体をすり替え
                sprite.rotated = org_sprite.rotated;
                sprite.paddingLeft = org_sprite.paddingLeft;
                sprite.paddingTop = org_sprite.paddingTop;
                sprite.paddingRight = org_sprite.paddingRight;
                sprite.paddingBottom = org_sprite.paddingBottom;

                m_slicedsprite.UpdateUVs();
                m_slicedsprite.MarkAsChanged();
			}
			else if(m_sprite != null)
			{
                UIAtlas.Sprite	sprite = m_sprite.GetAtlasSprite();
                string org_sprite_name = sprite.name.Substring(0, sprite.name.Length - UVANIM_COPY_SPRITE_ADD_NAME.Length);
                int anims_idx = m_org_sprite_list.FindIndex((a) => { return a.name.CompareTo(org_sprite_name) == 0; });

                UIAtlas.Sprite  org_sprite = m_org_sprite_list[anims_idx];

                sprite.outer = sprite.inner = m_anims[anims_idx].uv;							// スプライトのUVを差し替える

				// Unlike the sliced path, the inner rect is put back to the original, so only the
				// outer rect animates.
				sprite.inner = org_sprite.inner;
				sprite.rotated = org_sprite.rotated;
				sprite.paddingLeft = org_sprite.paddingLeft;
				sprite.paddingTop = org_sprite.paddingTop;
				sprite.paddingRight = org_sprite.paddingRight;
				sprite.paddingBottom = org_sprite.paddingBottom;

				m_sprite.UpdateUVs();
				m_sprite.MarkAsChanged();
			}
		}
	}

    public bool initialize()
    {
        if (m_initialized)
        {
            return true;
        }

        {	// 初期化できるなら初期化
            for (int i = 0; i < m_anims.Length; ++i)
            {
                m_anims[i].init();
            }
        }

        { // マテリアルはmaterialで
            Renderer mesh = GetComponent<Renderer>();

            // Unless m_now_tex_mode is set, textures are switched to repeat wrapping, so UV rects
            // reaching past the edges tile.
            if (m_now_tex_mode == false && mesh != null)
            {
                for (int i = 0; i < mesh.materials.Length && i < m_anims.Length; ++i)
                {
                    if (mesh.materials[i] == null) continue;

                    if (m_anims[i].isValid() == false) continue;

                    Texture tex = GetComponent<Renderer>().materials[i].mainTexture;

                    if (tex == null)
                    {
                        continue;
                    }


                    tex.wrapMode = TextureWrapMode.Repeat;
                }
            }
        }

        {
            m_tex = GetComponent<UITexture>();

            if (m_tex != null)
            {
                if (m_now_tex_mode == false)
                {
                    Texture texture = m_tex.mainTexture;

                    if (texture != null)
                    {
                        texture.wrapMode = TextureWrapMode.Repeat;
                    }
                }
            }
            else
            {
                m_slicedsprite = GetComponent<UISlicedSprite>();
                if (m_slicedsprite != null)
                {
                    this.copyAtlasFromUISprite<UISlicedSprite>(ref m_slicedsprite);

                    if (m_now_tex_mode == false)
                    {
                        Texture texture = m_slicedsprite.mainTexture;

                        if (texture != null)
                        {
                            texture.wrapMode = TextureWrapMode.Repeat;
                        }
                    }
                }
                else
                {
                    m_sprite = GetComponent<UISprite>();
                    if (m_sprite != null)
                    {
                        this.copyAtlasFromUISprite<UISprite>(ref m_sprite);

                        if (m_now_tex_mode == false)
                        {
                            Texture texture = m_sprite.mainTexture;

                            if (texture != null)
                            {
                                texture.wrapMode = TextureWrapMode.Repeat;
                            }
                        }
                    }
                }
            }
        }

        m_initialized = true;

        return true;
    }


    // Atlasの複製
    // アトラスを複製し、MyAtlasを割り当て、UVのアニメーションテクスチャのテクスチャクラスをすり替えて、
    // IDを変えて、他のオブジェと干渉しないようにする
    void copyAtlasFromUISprite<T>(ref T sprite) where T : UISprite
    {
        // Every sprite of the original atlas is copied under a suffixed name into a new UIAtlas
        // component on this object, sharing the original material, and the widget is pointed at
        // the copy of its current sprite; for example, sprite Btn in atlas Main becomes
        // Btn_uv_anim in Main_uv_anim.
        m_org_atlas = sprite.atlas;
        m_org_sprite_list = sprite.atlas.spriteList;    // オリジナルのスプライトリスト

        UIAtlas myatlas = null;

        // 複製リストをもつ
        List<UIAtlas.Sprite>        list_myatlas = new List<UIAtlas.Sprite>();

        string sprite_name = sprite.GetAtlasSprite().name + UVANIM_COPY_SPRITE_ADD_NAME;

        for (int i = 0; i < m_org_sprite_list.Count; ++i)
        {
            UIAtlas.Sprite org_sprite = m_org_sprite_list[i];

            UIAtlas.Sprite new_sprite = new UIAtlas.Sprite();

            new_sprite.name = org_sprite.name + UVANIM_COPY_SPRITE_ADD_NAME;
            new_sprite.outer = org_sprite.outer;
            new_sprite.inner = org_sprite.inner;
            new_sprite.rotated = org_sprite.rotated;
            new_sprite.paddingLeft = org_sprite.paddingLeft;
            new_sprite.paddingTop = org_sprite.paddingTop;
            new_sprite.paddingRight = org_sprite.paddingRight;
            new_sprite.paddingBottom = org_sprite.paddingBottom;

            list_myatlas.Add(new_sprite);
        }

        // 複製アトラスを作る
        string go_name = sprite.gameObject.name;
        myatlas = sprite.gameObject.AddComponent<UIAtlas>();
        myatlas.name = m_org_atlas.name + UVANIM_COPY_ATLAS_ADD_NAME;
        // Writes back the object name saved before the atlas component was added.
        sprite.gameObject.name = go_name;
        myatlas.material = m_org_atlas.material;
        myatlas.spriteList.AddRange(list_myatlas);
        myatlas.pixelSize = m_org_atlas.pixelSize;
        myatlas.mUsePixel = m_org_atlas.mUsePixel;

        // ここでテクスチャの中身をすり替えることにより、オリジナルへの影響を防ぐ
        sprite.spriteName = string.Empty;
        sprite.atlas = myatlas;
        sprite.spriteName = sprite_name;

    }

    /// <summary>
    /// Builds an instance carrying the same animation array reference and mode flag; the array is
    /// shared, not duplicated.
    /// </summary>
    public UVAnimator2 Clone()
    {
        return new UVAnimator2
        {
            m_anims = this.m_anims,
            m_now_tex_mode = this.m_now_tex_mode,
        };
    }

    /// <summary>
    /// Takes the other instance's animation array by reference, along with its mode flag; state set
    /// up by initialize is not carried over.
    /// </summary>
    public void Copy(UVAnimator2 from)
    {
        m_anims = from.m_anims;
        m_now_tex_mode = from.m_now_tex_mode;

    }

}
