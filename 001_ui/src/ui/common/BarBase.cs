/*
 * Resizes and moves a transform so that it works as a progress bar. The value is clamped to
 * min..max and turned into a share from 0 to 1, and the transform's scale along the chosen axes is
 * multiplied by that share. The position is shifted so that, whatever the widget's pivot, the bar
 * keeps its left or top edge fixed, or the right or bottom edge for the reversed directions.
 * Origin, full length and pivot are captured once in _initialize; Start calls it and the base
 * Update retries it until it succeeds. LerpBar feeds the value from a Lerp over time, and
 * SpriteBar also crops the sprite's UV rectangle by the same share.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.common
{
    public class BarBase : INSMonoBehaviour
    {
        /// <summary>
        /// H and V stretch along x or y from the start edge, while RH and RV stretch from the
        /// opposite edge. The combined values apply one horizontal and one vertical rule, for
        /// example HRV is H together with RV, as the isDir checks below map them.
        /// </summary>
        public enum DIR
        {
            H,   V,  RH, RV, HV,
            RHV, HRV, RHRV,
        }

        [SerializeField] protected DIR m_dir = DIR.H;
        /// <summary>
        /// Inspector values. setValue and setRange keep m_val within m_min..m_max.
        /// </summary>
        [SerializeField] protected double m_val = 0;
        [SerializeField] protected double m_min = 0;
        [SerializeField] protected double m_max = 100;

        protected bool m_initialized = false;

        /// <summary>
        /// Pivot of the attached UIWidget, or TopLeft when there is none. calcBar uses it to keep
        /// the start edge in place.
        /// </summary>
        protected UIWidget.Pivot m_pivot = UIWidget.Pivot.TopLeft;

        /// <summary>
        /// Local position captured at initialization. Every calcBar sets the position relative to
        /// it, so a position set elsewhere is overwritten on the next calcBar.
        /// </summary>
        protected Vector3 m_o = Vector3.zero;
        /// <summary>
        /// Full-bar scale, taken from localScale at initialization or from setLength. The drawn
        /// scale is this value times the share.
        /// </summary>
        protected Vector3 m_length = Vector3.one;
        /// <summary>
        /// Share from 0 to 1 computed by the last calcBar.
        /// </summary>
        protected float m_per = 0.0f;


        public double val { get { return m_val; } }
        public double min { get { return m_min; } }
        public double max { get { return m_max; } }
        public double range { get { return (m_max - m_min); } }
        public float per { get { return m_per; } }
        public bool initialized { get { return m_initialized; } }


        protected virtual void Start()
        {
            this.initialize();
        }

        /// <summary>
        /// Initialization is retried each frame until it succeeds. After that the bar is recomputed
        /// every frame.
        /// </summary>
        protected virtual void Update()
        {
            if (!m_initialized)
            {
                initialize();
                return;
            }

            calcBar();
        }

        /// <summary>
        /// Returns true at once when already initialized. If _initialize fails, the flag stays
        /// false and a later call tries again.
        /// </summary>
        public bool initialize()
        {
            if (m_initialized)
            {
                return true;
            }

            if (!_initialize())
            {
                return false;
            }

            m_initialized = true;

            return true;
        }

        //--------------------------------
        // バーの長さをセットする関数。
        // 
        public void setLength(Vector3 vec)
        {
            // When called from _initialize, calcBar returns early because m_initialized is only
            // set after _initialize returns.
            m_length.Set(vec.x, vec.y, vec.z);

            calcBar();
        }

        //--------------------------------
        // 値の範囲をセットする関数。
        //
        public void setRange(double new_min, double new_max)
        {
            // A max below min is raised to min, so setRange(10, 5) gives the range 10..10. The
            // current value is then clamped again into the new range.
            m_min = new_min;
            m_max = new_max;

            if (m_min > m_max)
            {
                m_max = m_min;
            }

            setValue(m_val);
        }

        //----------------------------------
        // 値をセットする関数。
        //
        public void setValue(double val)
        {
            // Clamps into range, so 150 with a range of 0..100 is stored as 100.
            m_val = val;

            if (m_val < m_min)
            {
                m_val = m_min;
            }
            if (m_val > m_max)
            {
                m_val = m_max;
            }

            calcBar();
        }

        //--------------------------------
        // 伸びる方向（主軸）をセットする関数。
        // 
        public void setDir(DIR dir)
        {
            m_dir = dir;

            calcBar();
        }

        /// <summary>
        /// True for H, HV and HRV; the three checks below follow the same pattern for their own
        /// directions.
        /// </summary>
        public bool isDirH()
        {
            return ((int)m_dir == (int)DIR.H ||
                    (int)m_dir == (int)DIR.HV ||
                    (int)m_dir == (int)DIR.HRV) ? true : false;
        }

        public bool isDirRH()
        {
            return ((int)m_dir == (int)DIR.RH ||
                    (int)m_dir == (int)DIR.RHV ||
                    (int)m_dir == (int)DIR.RHRV) ? true : false;
        }

        public bool isDirV()
        {
            return ((int)m_dir == (int)DIR.V ||
                    (int)m_dir == (int)DIR.HV ||
                    (int)m_dir == (int)DIR.RHV) ? true : false;
        }

        public bool isDirRV()
        {
            return ((int)m_dir == (int)DIR.RV ||
                    (int)m_dir == (int)DIR.HRV ||
                    (int)m_dir == (int)DIR.RHRV) ? true : false;
        }

        protected virtual bool _initialize()
        {
            UIWidget widget = this.gameObject.GetComponent<UIWidget>();

            this.m_pivot = ((widget != null) ? widget.pivot : UIWidget.Pivot.TopLeft);


            // The current local position becomes the origin that every later calcBar offsets from,
            // so initialization must run while the bar sits in its full-length place.
            m_o.Set(this.transform.localPosition.x,
                    this.transform.localPosition.y,
                    this.transform.localPosition.z);

            // The scale at initialization becomes the full length of the bar.
            setLength(this.transform.localScale);

            return true;
        }

        protected virtual void calcBar()
        {
            if (!m_initialized)
            {
                return;
            }

            Vector3 offset = Vector3.zero;
            Vector3 length = new Vector3(m_length.x, m_length.y, m_length.z);

            // An empty range gives a share of 0, so the bar collapses instead of dividing by zero.
            if (m_max - m_min == 0.0)
            {
                m_per = 0.0f;
            }
            else if (m_max != m_min)
            {
                // The share is val minus min divided by the range; for example val
                // 50 with range 0..100 gives 0.5. It is clamped to 0..1 below.
                m_per = (m_min < m_val) ? ((float)((m_val - m_min) / (m_max - m_min))) : 0.0f;

                if (m_per < 0.0f)
                {
                    m_per = 0.0f;
                }
                if (m_per > 1.0f)
                {
                    m_per = 1.0f;
                }
            }
            else
            {
                m_per = 1.0f;
            }


            if (isDirH())
            {
                // For the start-edge direction only the scale shrinks; the pivot shift below keeps
                // the left edge in place.
                length.x *= m_per;
            }
            if (isDirRH())
            {
                length.x *= m_per;
                // Moving right by the lost width keeps the right edge fixed. A full width of 200
                // at a share of 0.25 gives a width of 50 and a shift of 150.
                offset.x += m_length.x - length.x;
            }

            if (isDirV())
            {
                length.y *= m_per;
            }
            if (isDirRV())
            {
                length.y *= m_per;
                // Moving toward negative y by the lost height keeps the bottom edge fixed.
                offset.y -= m_length.y - length.y;
            }

            // Length lost to the share on each axis. The pivot cases shift by all or half of it
            // because scaling happens around the pivot; for a Center pivot, a width loss of 100
            // moves the bar 50 left, so its left edge stays put.
            Vector3 offset_pivot = m_length - length;

            switch (m_pivot)
            {
            // With a top-left pivot, scaling already keeps the left and top edges in place.
            case UIWidget.Pivot.TopLeft:

                break;

            case UIWidget.Pivot.Top:
                offset.x += -(offset_pivot.x * 0.5f);
                break;

            case UIWidget.Pivot.TopRight:
                offset.x += -offset_pivot.x;
                break;

            case UIWidget.Pivot.Left:
                offset.y += offset_pivot.y * 0.5f;
                break;

            case UIWidget.Pivot.Center:
                offset.x += -(offset_pivot.x * 0.5f); offset.y += (offset_pivot.y * 0.5f);
                break;

            case UIWidget.Pivot.Right:
                offset.x += -offset_pivot.x; offset.y += (offset_pivot.y * 0.5f);
                break;

            case UIWidget.Pivot.BottomLeft:
                offset.y += offset_pivot.y;
                break;

            case UIWidget.Pivot.Bottom:
                offset.x += -(offset_pivot.x * 0.5f); offset.y += offset_pivot.y;
                break;

            case UIWidget.Pivot.BottomRight:
                offset.x += -offset_pivot.x; offset.y += offset_pivot.y;
                break;
            }


            if (this.transform != null)
            {
                // The offset is rotated by the local rotation, so a rotated bar shrinks along its
                // own axes.
                this.transform.localPosition = m_o + (this.transform.localRotation * (offset));
                this.transform.localScale = length;
            }
        }

    }

    // ラープを使ったバークラス。
    public class LerpBar : BarBase
    {
        /// <summary>
        /// Tween whose current value is passed through setValue each frame while it runs.
        /// </summary>
        protected Lerp m_lerp = new Lerp();


        public Lerp lerp { get { return m_lerp; } }


        /// <summary>
        /// Unlike the base Update, this does not retry initialize, and calcBar stays idle until the
        /// initialize from Start has succeeded.
        /// </summary>
        protected override void Update()
        {
            if (!m_lerp.isEnd())
            {
                m_lerp.update(Time.deltaTime);
                // setValue clamps the tweened value, so a tween that goes past the range stops at
                // the range's end.
                setValue(m_lerp.getValue());
            }


            calcBar();
        }

        //---------------------------------
        //
        public void resetLerp()
        {
            m_lerp.reset();
        }

        //---------------------------------
        //
        public void initLerp(float from, float to, float tween_time, float tween_delay = 0, Lerp.MODE mode = Lerp.MODE.ONCE)
        {
            // Passes the arguments on to the tween; Update applies its value while isEnd is false.
            m_lerp.init(from, to, tween_time, tween_delay, mode);
        }

        protected override bool _initialize()
        {
            if (!base._initialize())
            {
                return false;
            }

            m_lerp.reset();

            return true;
        }
    }


    // スプライト用バークラス。
    public class SpriteBar : BarBase
    {
        /// <summary>
        /// Added to this GameObject by _initialize. Until then calcBar returns without doing
        /// anything.
        /// </summary>
        protected UVAnimator2 m_uv_animator = null;
        /// <summary>
        /// Outer rectangle of each atlas sprite in atlas order, used as the full-bar UV rectangle
        /// for that sprite.
        /// </summary>
        protected List<Rect> m_sprite_outer_list = new List<Rect>();

        /// <summary>
        /// When false, Start skips initialize, although the inherited Update still calls initialize
        /// on the next frame.
        /// </summary>
        protected bool m_auto_init = true;


        protected override void Start()
        {
            if (m_auto_init)
            {
                initialize();
            }
        }

        public void SetAutoInit(bool is_auto)
        {
            m_auto_init = is_auto;
        }

        /// <summary>
        /// Fails without a UISprite or when the sprite has no atlas entry. It builds one UV
        /// animation per atlas sprite, each starting and ending on that sprite's full outer
        /// rectangle, and only then lets base._initialize capture position and scale.
        /// </summary>
        protected override bool _initialize()
        {
            UISprite sprite = base.GetComponent<UISprite>();

            if (sprite == null)
            {
                return false;
            }

            if (sprite.GetAtlasSprite() == null)
            {
                return false;
            }

            m_sprite_outer_list.Clear();
            for (int i = 0; i < sprite.atlas.spriteList.Count; ++i)
            {
                m_sprite_outer_list.Add(sprite.atlas.spriteList[i].outer);
            }

            m_uv_animator = base.gameObject.AddComponent<UVAnimator2>();

            m_uv_animator.Anims = new UVAnimator2.Anim2[m_sprite_outer_list.Count];
            for (int i = 0; i < m_sprite_outer_list.Count; ++i)
            {
                m_uv_animator.Anims[i] = new UVAnimator2.Anim2();
            }
            m_uv_animator.initialize();


            for (int i = 0; i < m_sprite_outer_list.Count; ++i)
            {
                m_uv_animator.Anims[i].From = m_sprite_outer_list[i];
                m_uv_animator.Anims[i].To = m_sprite_outer_list[i];
                m_uv_animator.Anims[i].Tween.tween_time = 0.1f;
                m_uv_animator.Anims[i].Tween.tween_delay = 0.0f;
                m_uv_animator.Anims[i].Tween.play_mode = TweenBase.PLAY_MODE.PLAY_ONCE;
            }

            if (!base._initialize())
            {
                return false;
            }

            return true;
        }

        protected override void calcBar()
        {
            if (m_uv_animator == null)
            {
                return;
            }

            UISprite sprite = base.GetComponent<UISprite>();

            if (sprite == null)
            {
                return;
            }


            if (sprite.GetAtlasSprite() == null)
            {
                return;
            }


            // Looks up the current sprite by name in the atlas list, whose order matches
            // m_sprite_outer_list and Anims.
            int idx = sprite.atlas.spriteList.FindIndex(a =>
            {
                return (a.name.CompareTo(sprite.GetAtlasSprite().name) == 0) ? true : false;
            });

            // Stops when the index lies beyond the animations built at initialization.
            if (idx >= m_uv_animator.Anims.Length)
            {
                return;
            }
            if (m_uv_animator.Anims[idx] == null)
            {
                return;
            }

            // The base call computes per and scales the transform, and the UV crop below uses the
            // same share.
            base.calcBar();


            // At a share of 0 the UV rectangle is left as it was.
            if (per <= 0.0f)
            {
                return;
            }


            Rect from = m_sprite_outer_list[idx];

            Rect to = from;

            if (isDirH())
            {
                to.width *= per;
            }
            if (isDirRH())
            {
                to.width *= per;
                // The reversed crop keeps the far part of the sprite. A width of 0.4 at a share of
                // 0.5 becomes 0.2, and x moves by 0.2.
                to.x += (from.width - to.width);
            }

            if (isDirV())
            {
                to.height *= per;
            }
            if (isDirRV())
            {
                to.height *= per;
                // y moves by the removed height, so the crop keeps the end of the rectangle with
                // the larger y.
                to.y += (from.height - to.height);
            }

            // From and To are set to the same rectangle, so the animator shows the cropped
            // rectangle as a fixed one.
            m_uv_animator.Anims[idx].From = to;
            m_uv_animator.Anims[idx].To = to;
        }
    }
}
