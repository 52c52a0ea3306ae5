/*
 * Shows a long or float value as a row of digit sprites, one UISprite per place in sp_num, with
 * index 0 holding the lowest place. Setup builds a digit-to-sprite-name lookup from the template's
 * atlas and records the starting bounding rect. When a parent AtlasSettings exists, that setup
 * waits for its callback. After that, every value, alignment or flag change runs updateNumber: it
 * splits the value into m_number, names the sprites, hides unused high digits, realigns against
 * the recorded rect, places the minus and period sprites and picks a scale from resize_configs.
 * Calls made before setup finishes only store their state and return.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/** long値を扱うNumberTipSpriteクラス */
namespace ui.common {
	public class NumberTipSpriteLong : INSMonoBehaviour {
		/** @class サイズコンフィグ */
		[Serializable]
		public class SizeConfig {
			/** 判定条件 */
			public enum COND {
				NONE = 0,			//!< なし
				DIGIT_GREATER = 1,	//!< 桁数以上
				DIGIT_LESS = 2		//!< 桁数以下
			}

			/// <summary>
			/// NONE configs apply at any digit count. For DIGIT_GREATER and DIGIT_LESS, value is
			/// compared with the number of shown digits in resizeNumber.
			/// </summary>
			public COND cond = COND.NONE;	//!< 判定条件
			public int value = 0;			//!< 判定する値
			/// <summary>
			/// Written directly into transform.localScale x and y; z is kept.
			/// </summary>
			public Vector2 size_scale = Vector2.zero;	//!< スケール
		}

		/** 配置指定 */
		public enum ALIGN_FLAG
		{
			RIGHT = 0,
			LEFT,
			CENTER
		}

		[SerializeField]
		protected UISprite TargetSprite;		//!< テンプレートプレート
		[SerializeField]
		protected UISprite[] sp_num = null;		//!< 数字スプライト配列
		[SerializeField]
		protected long	param_num = long.MaxValue;	//!< 設定する値
		[SerializeField]
		protected Color num_color = Color.white;	//!< 数字色
		[SerializeField]
		protected UISprite minus_sprite = null;	//!< マイナス記号スプライト
		[SerializeField]
		protected Vector3 minus_pos = Vector3.zero;	//!< マイナススプライトの座標
		[SerializeField]
		protected ALIGN_FLAG align_flag = ALIGN_FLAG.RIGHT;	//!< 配置
		[SerializeField]
		protected bool fix_digit = false;		//<! 桁数固定
		[SerializeField]
		protected bool minus_flag = false;		//<! マイナス記号の表示
		[SerializeField]
		protected UISprite period_sprite = null;	//!< 句読点のスプライト
		[SerializeField]
		protected float period_space = 0.7f;	//!< 句読点の空け幅
		[SerializeField]
		protected int decimal_digit = 0;		//!< 小数点以下の桁数
		[SerializeField]
		protected string hyphen_sprite_name = string.Empty;	//!< ハイフン画像のスプライト名
		[SerializeField]
		protected SizeConfig[] resize_configs = new SizeConfig[0]; //!< サイズコンフィグ

		/// <summary>
		/// Number of significant digits found by setNumber, at least 1 for integers.
		/// checkDisplayNumber shows only this many sprites unless fix_digit is set, and
		/// resizeNumber compares configs against it.
		/// </summary>
		protected byte m_disp_digit = 1;		//!< 表示している桁数

		/// <summary>
		/// One digit per sprite, the same length as sp_num; filled by setNumber and used as indices
		/// into m_myList.
		/// </summary>
		protected short[] m_number;						//!< 数値
		/// <summary>
		/// Sprite name for each digit index. Awake fills the slots with placeholders so setup_core
		/// can assign names by index.
		/// </summary>
		protected List<string> m_myList = new List<string>(11);	//!< Spriteの配列
		/// <summary>
		/// Bounding box of all digit sprites at setup, stored through Rect.Set as (min x, max y,
		/// max x, min y), so width holds max x and height holds min y.
		/// </summary>
		protected Rect m_rect;							//!< 矩形
		/// <summary>
		/// Offset that alignNumber last added to every digit sprite. It is subtracted again before
		/// the next layout so shifts don't pile up.
		/// </summary>
		protected Vector2 m_revise;						//!< 修正値
		protected float m_param_float_num = 0;			//!< 小数の値
		protected bool m_is_hyphen = false;				//!< ハイフン表示フラグ
		private bool m_init = false;					//<! 初期化
		private bool m_setup = false;					//!< ソース：最初にセットアップをしたか
		private bool m_is_float = false;				//!< 整数（false)かどうか
		/// <summary>
		/// Gap currently opened for the period sprite. A nonzero value means sprites from
		/// decimal_digit upward are already shifted left by it.
		/// </summary>
		private float m_move_x = 0;						//!< 表示位置
		protected bool m_is_enabled_sprite = true;		//!< 表示設定
		/// <summary>
		/// Holds the scale read in Awake; resizeNumber uses it when no config matches.
		/// </summary>
		protected SizeConfig m_default_size_config = new SizeConfig();	//!< デフォルトのサイズコンフィグ

		public UISprite sprite_template					//!< テンプレートスプライト
		{
			get{ return TargetSprite; }
			// Assigning a different template calls Setup, which does nothing once m_setup is
			// already true.
			set
			{
				if( value == sprite_template)
				{
					return;
				}

				TargetSprite = value;
				Setup();
			}
		}

		public int num									//!< 整数の値
		{
			get
			{
				// The cast to int truncates long values outside the int range; num_long returns
				// them whole.
				return (int)param_num;
			}
			set
			{
				updateNumber((long)value);
			}
		}

		public int number { get { return num; } set { num = value; } }	//!< numの別名
		public int value { get { return num; } set { num = value; } }	//!< numの別名
		public int Value { get { return num; } set { num = value; } }	//!< numの別名
		public float floatValue { get { return num_float; } set { num_float = value; } }	//!< num_floatの別名

		public long num_long							//!< 長整数の値
		{
			get
			{
				return param_num;
			}
			set
			{
				updateNumber(value);
			}
		}

		public float num_float							//!< 小数の値
		{
			get
			{
				return m_param_float_num;
			}
			set
			{
				// A value with a fractional part takes the float path. A whole value such as 3.0
				// goes through num as an integer and shows no period; m_param_float_num then
				// mirrors param_num so the getter still returns it.
				float v = value % 1;
				if (v != 0)
				{
					updateNumber( value );
				}
				else
				{
					num = (int)value;
					m_param_float_num = param_num;
				}
			}
		}


		public ALIGN_FLAG HAlignment						//!< 表示方向（左右）
		{
			get
			{
				return align_flag;
			}
			set
			{
				if(value == align_flag)
				{
					return;
				}

				// Only a real change re-runs the layout.
				align_flag = value;
				updateNumber();
			}
		}	

		public bool FixedDigit								//!< 桁固定フラグ
		{
			get
			{
				return fix_digit;
			}
			set
			{
				if (value == fix_digit )
				{
					return;
				}

				fix_digit = value;
				updateNumber();
			}	
		}	

		public Color num_Color								//!< 数字色
		{
			get
			{
				return num_color;
			}
			set
			{
				updateColor( value );
			}
		}	

		/** 初期化（1回のみ） */
		void Awake()
		{
			// Setup calls Awake directly if Setup runs first; the flag makes the later engine call
			// do nothing.
			if (m_init)
			{
				return;
			}
			m_number = new short[sp_num.Length];

			for (int j = 0; j < m_number.Length; j++ )
			{
				m_number[j] = 0;
			}

			// Capacity is 11 from the field initializer, so this adds 11 placeholder names.
			for( int i = 0, imax = m_myList.Capacity; i < imax; i++ )
			{
				m_myList.Add("dummy_num_" + i);
			}

			// Captured before any resize, so resizeNumber can fall back to the scale the object
			// started with.
			m_default_size_config.size_scale.x = transform.localScale.x;
			m_default_size_config.size_scale.y = transform.localScale.y;
			m_init = true;
		}

		// Use this for initialization
		void Start()
		{
			Setup();
		}

		/** 各変数の初期化 */
		public void Setup()
		{
			if (m_setup)
				return;

			// Without a template there is no atlas to scan. m_setup stays false and later calls
			// retry.
			if (!TargetSprite)
				return;

			if (!m_init)
			{
				Awake();
			}

			// When a parent AtlasSettings exists, building the lookup waits for its setAtlas
			// callback. Until that callback runs, m_setup stays false, and updateNumber, setHyphen
			// and setEnabledSprite keep storing state and returning early.
			AtlasSettings atlasSettings = NGUITools.FindInParents<AtlasSettings>(gameObject);
			
			if(atlasSettings != null)
			{
				// The template's sprite name is captured now and written back inside the callback,
				// before setup_core reads it to build the lookup.
				var _setn_spriteName = TargetSprite.spriteName;
				atlasSettings.setAtlas(delegate()
				{
					// Skips the work if setup has already completed by the time the callback runs.
					if(m_setup == true)
					{
						return;
					}
					TargetSprite.spriteName = _setn_spriteName;
					setup_core();
					updateNumber();
				});
			}
			else
			{
				setup_core();
				updateNumber();
			}			
	    }

		/** 値の更新（ハイフンは解除） */
	    public void updateNumber()
	    {
			if (!m_setup)
			{
				Setup();
				if (!m_setup)
				{
					return;
				}
			}

			// The order matters. setNumber fills m_number and m_disp_digit, which
			// updateSpriteNumber and checkDisplayNumber read. alignNumber measures only the
			// sprites checkDisplayNumber left enabled, and resizeNumber reads m_disp_digit.
			if (m_is_enabled_sprite == true)
		    {
				setNumber();
				updateSpriteNumber();
				checkDisplayNumber();
				alignNumber();
				resizeNumber();
		    }
			else
			{
				// Hiding disables every digit sprite, the minus sprite and the period sprite,
				// without touching the stored value.
				foreach(var item in sp_num)
				{
					item.enabled = m_is_enabled_sprite;
				}

				if(minus_sprite != null)
				{
					minus_sprite.enabled = m_is_enabled_sprite;
				}

				if(period_sprite != null)
				{
					period_sprite.enabled = m_is_enabled_sprite;
				}
			}
	    }

		/** 整数の値を更新する */
		public void updateNumber(long num)
		{
			// Any integer update drops the float value, so num_float reads 0 afterwards unless its
			// own setter restores it.
			m_param_float_num = 0;

			//値が変わっていなければ更新しない
			if (m_setup && num == param_num && !m_is_float )
			{
				return;
			}
			m_is_float = false;
			this.param_num = num;
			//プラス専用時は0以下にしない
			if (!minus_flag && param_num < 0 )
			{
				param_num = 0;
			}

			updateNumber();
		}
		/** 小数の値を更新する */
		public void updateNumber( float num)
		{
			// Clearing param_num leaves the sign of a float to m_param_float_num.
			param_num = 0;

			// Before setup the value is always stored, and switching from integer to float always
			// redraws.
			if (m_setup && num == m_param_float_num && m_is_float)
			{
				return;
			}
			m_is_float = true;
			m_param_float_num = num;
			//プラス専用時は0以下にしない
			if (!minus_flag && m_param_float_num < 0)
			{
				m_param_float_num = 0;
			}

			updateNumber();
		}
		/** 色を更新する */
		public void updateColor()
		{
			// Compares only the first digit sprite with num_color and reapplies the color to all
			// sprites when they differ; with no digit sprites it does nothing.
			if( sp_num.Length != 0 && sp_num[0].color != this.num_color )
			{
				setColor();
			}
		}

		/** 色を更新する */
		public void updateColor( Color color )
		{
			// 数値が変わっていなければ処理をスキップ
			if( this.num_color.Equals( color ) )
			{
				return;
			}

			this.num_color = color;
			setColor();
		}

		public Vector3 getLocalPositionFromPivot( UIWidget.Pivot p)
		{
			switch( p )
			{
			// Returns the object's position plus the offset of sp_num[0], the lowest-place sprite,
			// moved right by half the template's x scale.
			case UIWidget.Pivot.Right:
				Transform child = sp_num[0].transform;
				return this.transform.localPosition + new Vector3(
					child.localPosition.x + ( (TargetSprite != null) ? (TargetSprite.transform.localScale.x * 0.5f) : 0 ),
					child.localPosition.y,
					child.localPosition.z );
			case UIWidget.Pivot.Left:
				// Counts digits of the long value, so a minus sign counts as one digit.
				int num_cnt = this.num_long.ToString().Length;

				// A count larger than sp_num, such as 8 characters on 6 sprites, falls back to the
				// last sprite. The result is that sprite's position moved left by half the
				// template's x scale.
				Transform num_child = null;
				if( num_cnt <= sp_num.Length )
				{
					num_child = sp_num[num_cnt - 1].transform;
				}
				else
				{
					num_child = sp_num[sp_num.Length - 1].transform;
				}

				return this.transform.localPosition + new Vector3(
					num_child.localPosition.x - ( (TargetSprite != null) ? (TargetSprite.transform.localScale.x * 0.5f) : 0 ),
					num_child.localPosition.y,
					num_child.localPosition.z );
			// Other pivots return the object's own position.
			default:
				return this.transform.localPosition;
			}
		}

		/** スプライトの表示設定 */
		public void setEnabledSprite(bool is_enabled_sprite)
		{
			// The flag is stored first so it takes effect once a pending setup completes.
			m_is_enabled_sprite = is_enabled_sprite;
			if (!m_setup)
			{
				Setup();
				if (!m_setup)
				{
					return;
				}
			}

			updateNumber();
		}

		/** ハイフン表示状態にする */
		public void setHyphen( bool is_hyphen )
		{
			// Hyphen mode renames every digit sprite in updateSpriteNumber while the stored value
			// is kept, so turning it off brings the digits back.
			m_is_hyphen = is_hyphen;
			if (!m_setup)
			{
				Setup();
				if (!m_setup)
				{
					return;
				}
			}
			

			updateNumber();
		}

		/** @brief スプライトが読み込まれた後にしたい処理 */
		private void setup_core()
		{

			// Builds the digit lookup. The template name minus its last two characters is the
			// prefix, and each atlas sprite with the same prefix is stored under the digit its
			// last character spells. For example, with a template named ab_3, a sprite named ab_7
			// lands in m_myList[7].
			BetterList<string> atlas = this.TargetSprite.atlas.GetListOfSprites();
			string template_sprite_name = TargetSprite.spriteName.Substring( 0, TargetSprite.spriteName.Length - 2 );

			foreach(string spriteName in atlas)
			{
				if( string.Compare( spriteName.Substring( 0, spriteName.Length - 2 ), template_sprite_name ) == 0 )
				{
					for( int j = 0, jmax = 11; j < jmax; j++ )
					{
						if( string.Compare( spriteName[ spriteName.Length - 1].ToString(), j.ToString() ) == 0 )
						{
							m_myList[j] = spriteName;
							break;
						}
					}

	            }
	        }

			// 数字の色を設定する
			setColor();

		    // Measures all digit sprites, enabled or not, as the reference layout that alignNumber
		    // compares later layouts against.
		    float min_x = 0;
		    float max_y = 0;
		    float max_x = 0;
		    float min_y = 0;
		    for (int i = 0; i < sp_num.Length; i++)
		    {
			    UISprite sprite = sp_num[i];
				if (i == 0)
				{
					min_x = sprite.transform.localPosition.x;
					max_y = sprite.transform.localPosition.y;
					max_x = sprite.transform.localPosition.x + sprite.transform.localScale.x;
					// The lower edge is y minus the y scale, treating each sprite as extending
					// downward from its position.
					min_y = sprite.transform.localPosition.y +  -sprite.transform.localScale.y;
				}
				else
				{
					if (sprite.transform.localPosition.x < min_x )
				    {
					    min_x = sprite.transform.localPosition.x;
				    }
					if (sprite.transform.localPosition.y > max_y )
				    {
					    max_y = sprite.transform.localPosition.y;
				    }
					if (sprite.transform.localPosition.x + sprite.transform.localScale.x > max_x)
				    {
						max_x = sprite.transform.localPosition.x + sprite.transform.localScale.x;
				    }
					if (sprite.transform.localPosition.y + -sprite.transform.localScale.y < min_y )
				    {
						min_y = sprite.transform.localPosition.y + -sprite.transform.localScale.y;
				    }
			    }
	        }

			this.m_rect.Set( min_x, max_y, max_x, min_y );
			this.m_revise = Vector2.zero;
		    // m_setup becomes true only once the lookup and rect exist, which lets updateNumber go
		    // on.
		    m_setup = true;
		}

		/** 数値を一桁ずつに変換する */
		private  void setNumber()
		{
			// Decimal places fill sp_num from index 0 upward, last place first. For 3.25 with
			// decimal_digit 2: 0.25*10 puts 2 into m_number[1] and v becomes 32.5; then 0.5*10
			// puts 5 into m_number[0]. The integer part 3 goes to m_number[2], and m_disp_digit
			// ends at 3.
			if(m_is_float)//小数
			{
				float v = System.Math.Abs(m_param_float_num);
				int temono_dot = (int)System.Math.Truncate(v);
				m_disp_digit = 0;
				//小数点
				for(int i = 0; i < decimal_digit; i++)
				{
					float shousuu = v % 1;
					float temono_shousuu = shousuu * 10;
					m_number[decimal_digit - 1 - i] = (short)temono_shousuu;
					v *= 10;
					m_disp_digit++; 
				}

				//そのあと桁
				for (int i = m_disp_digit; i < sp_num.Length; i++)
				{
					// Only a nonzero remaining integer part counts as a shown digit, and leftover
					// sprites get 0. When the integer part is 0, as in 0.25, one more digit is
					// counted afterwards so the 0 before the period stays visible.
					if(temono_dot > 0)
						m_disp_digit++; 
					m_number[i] = (short)(temono_dot % 10);
					temono_dot /= 10;
				}

				//小数点以下の設定がの桁しかなかったら小数点の記号の表示させる
				if(m_disp_digit <= decimal_digit)
					m_disp_digit++;
			}
			else//整数
			{
				// For 1205 on six sprites, m_number becomes 5,0,2,1,0,0 and m_disp_digit becomes
				// 4. Digits above sp_num.Length are dropped, and 0 still shows one digit.
				long reduced = System.Math.Abs(param_num); 
				m_disp_digit = 0;
				for (int i = 0; i < sp_num.Length; i++)
				{
					if(reduced > 0)
						m_disp_digit++; 
					m_number[i] = (short)(reduced % 10);
					reduced /= 10;
				}
				if(m_disp_digit <= 0)
					m_disp_digit = 1;
			}
		}
		/** @brief 色の更新を行う */
		private void setColor()
		{
			for( int i = 0, imax = sp_num.Length; i < imax; i++ )
			{
				sp_num[i].color = num_color;
			}
			if( minus_sprite != null )
			{
				minus_sprite.color = num_color;
			}
			if( period_sprite != null )
			{
				period_sprite.color = num_color;
			}
		}

		/** @brief スプライトの表示の更新を行う */
		private void updateSpriteNumber()
		{
			if( TargetSprite == null )
			{
				return;
			}

			if( m_myList.Count == 0 )
			{
				Debug.Log("Error m_myList.Count: Zero" );
				return;
			}

			for (int i = 0; i < sp_num.Length; i++)
				{
				UISprite sprite = sp_num[i];
				// Every sprite is renamed, including unused high places, which fixed-digit mode
				// shows as leading zeros.
				sprite.spriteName = ( !m_is_hyphen ) ? m_myList[ m_number[ i ] ] : hyphen_sprite_name;
			}
		}

		/** @brief 表示の更新設定 */
		private void checkDisplayNumber()
		{
			//固定桁数が無いなら
			if (!fix_digit)
			{
				// 表示桁数を超えた桁は非表示
				for (int i = 0; i < sp_num.Length; i++)
				{
					// Sprites at or above m_disp_digit are hidden, so 42 on five sprites shows
					// only indices 0 and 1.
					sp_num[i].enabled = (i < m_disp_digit) && m_is_enabled_sprite;
				}
			}
			else //固定桁数があるなら
			{
				for (int i = 0; i < sp_num.Length; i++)
				{
					// Fixed digits show every sprite, so 42 on five sprites reads 00042.
					sp_num[i].enabled = true;
				}
			}

		}

		/** @brief 配置の更新をする */
		private void alignNumber()
		{
			// The period gap is applied once per switch into float mode. is_first is true while
			// m_move_x is 0; float mode then shifts sprites from decimal_digit upward left by the
			// period's x scale times period_space. Integer mode shifts them back by the stored
			// m_move_x and clears it.
			bool is_first = (m_move_x == 0) ? true : false;
			for (int i = 0; i < sp_num.Length; i++)
			{
				Vector3 pos = sp_num[i].transform.localPosition;
				
				if( period_sprite != null && decimal_digit <= i )
				{
					if( m_is_float )
					{
						if( is_first )
						{
							m_move_x = period_sprite.transform.localScale.x * period_space;
							pos.x -= m_move_x;
						}
					}
					else
					{
						pos.x += m_move_x;
					}
				}

				// 前回の修正値を戻す
				sp_num[ i ].transform.localPosition = pos - new Vector3( m_revise.x, m_revise.y, 0.0f );
			}
			if( !m_is_float )
			{
				m_move_x = 0;
			}
			m_revise = Vector2.zero;

			// 修正値計算
			Vector2 sub = Vector2.zero;
			Rect r = new Rect();

			float min_x = 0;
			float max_y = 0;
			float max_x = 0;
			float min_y = 0;
			// These bounds cover only the sprites checkDisplayNumber left enabled and are stored
			// the same way as m_rect.
			for( int i = 0; i < sp_num.Length; i++ )
			{
				UISprite sprite = sp_num[i];
				if( ! sprite.enabled )
				{
					continue;
				}

				if (i == 0)
				{
					min_x = sprite.transform.localPosition.x;
					max_y = sprite.transform.localPosition.y;
					max_x = sprite.transform.localPosition.x + sprite.transform.localScale.x;
					min_y = sprite.transform.localPosition.y +  -sprite.transform.localScale.y;
				}
				else
				{
					if (sprite.transform.localPosition.x < min_x)
					{
						min_x = sprite.transform.localPosition.x;
					}
					if (sprite.transform.localPosition.y > max_y)
					{
						max_y = sprite.transform.localPosition.y;
					}
					if (sprite.transform.localPosition.x + sprite.transform.localScale.x > max_x)
					{
						max_x = sprite.transform.localPosition.x + sprite.transform.localScale.x;
					}
					if (sprite.transform.localPosition.y + -sprite.transform.localScale.y < min_y)
					{
						min_y = sprite.transform.localPosition.y + -sprite.transform.localScale.y;
					}
				}
			}

			r.Set( min_x, max_y, max_x, min_y );

			// 元の矩形との差分を計算
			sub.Set( ( m_rect.width + -m_rect.x ) - ( r.width + -r.x ),
			         ( m_rect.height + -m_rect.y ) - ( r.height + -r.y ) );

			// sub.x is the reference width minus the current width, each taken as stored max x
			// minus min x. With a reference span of 40 and a current span of 20, LEFT shifts by
			// -20 and CENTER by -10. RIGHT leaves the sprites in place, and y is never shifted.
			switch( align_flag )
			{
			case ALIGN_FLAG.LEFT:
				m_revise.Set( -sub.x, 0 );
				break;
			case ALIGN_FLAG.CENTER:
				m_revise.Set( -sub.x * 0.5f, 0 );
				break;
			}

			for( int i = 0, imax = sp_num.Length; i < imax; i++ )
			{
				Vector3 v = sp_num[i].transform.localPosition;

				sp_num[ i ].transform.localPosition = v + new Vector3( m_revise.x, m_revise.y, 0.0f);
			}
			
			UISprite sprite_temp = null;	// spriteを一時退避 移動
			// マイナス記号表示

			if( minus_sprite != null )
			{
				// The minus sprite is placed at minus_pos relative to the highest shown digit, or
				// to the last sprite when digits are fixed.
				if( minus_flag && ( m_is_float ? m_param_float_num < 0 : param_num < 0 ) )
				{
					sprite_temp = fix_digit ? sp_num [ sp_num.Length - 1 ] : sp_num[ m_disp_digit - 1 ];

					minus_sprite.enabled = true;
					minus_sprite.transform.localPosition = sprite_temp.transform.localPosition + minus_pos;
				}
				else
				{
					minus_sprite.enabled = false;
				}
			}
			
			// 句読点表示
			if (period_sprite!=null)
			{
				if(m_is_float)
				{
					period_sprite.enabled = true;
					
					// The period sits at the x midpoint between the last decimal place and the
					// first integer digit, using y and z from sp_num[decimal_digit].
					sprite_temp = sp_num[ decimal_digit ];
					Vector3 pos  = sprite_temp.transform.localPosition;
					Vector3 pos2 = sp_num[ decimal_digit - 1 ].transform.localPosition;
					pos.x = ( pos.x + pos2.x ) * 0.5f;
					period_sprite.transform.localPosition = pos;
				}
				else
				{
					period_sprite.enabled = false;
				}
			}
		}

		/** @brief 指定されたコンフィグのリストを返す */
		private SizeConfig[] getSizeConfigs( SizeConfig[] i, SizeConfig.COND c )
		{
			// Returns the configs of one condition in order: DIGIT_GREATER ascending by value,
			// DIGIT_LESS descending, and NONE as given. Equal values keep their input order.
			List<SizeConfig> r = new List<SizeConfig>();

			if( i == null )
			{
				return r.ToArray();
			}

			for( int j = 0; j < i.Length; j++ )
			{
				SizeConfig config = i[j];
				if( config.cond != c )
				{
					continue;
				}

				switch( c )
				{
				case SizeConfig.COND.DIGIT_GREATER:
					int k = 0;
					for( ; k < r.Count; k++ )
					{
						if( r[ k ].value > config.value )
						{
							break;
						}
					}
					r.Insert( k, config );
					break;
				case SizeConfig.COND.DIGIT_LESS:
					int l = 0;
					for( ; l < r.Count; l++ )
					{
						if( r[ l ].value < config.value )
						{
							break;
						}
					}
					r.Insert( l, config );
					break;
				default:
					r.Add( config );
					break;
				}
			}
			
			return r.ToArray();
		}

		/** @brief 数字のサイズを更新 */
		private void resizeNumber()
		{
			// With no configs the scale is left as it is and not reset to the default.
			if( resize_configs == null )
			{
				return;
			}
			if( resize_configs.Length <= 0 )
			{
				return;
			}

			// 判定に合うコンフィグを探します
			SizeConfig choose_config = m_default_size_config;

			SizeConfig[] configs = null;
			configs = getSizeConfigs( resize_configs, SizeConfig.COND.NONE );
			// The last NONE config overrides the default.
			for( int i = 0 ; i < configs.Length; i++ )
			{
				choose_config = configs[ i ];
			}
			
			// Later matches override earlier ones. Ascending DIGIT_GREATER picks the largest value
			// not above m_disp_digit; then descending DIGIT_LESS picks the smallest value not
			// below it and wins over any DIGIT_GREATER match. With GREATER 5 and 7 and LESS 3, six
			// digits pick GREATER 5 and two digits pick LESS 3.
			foreach( SizeConfig c in getSizeConfigs( resize_configs, SizeConfig.COND.DIGIT_GREATER ) )
			{
				if( c.value <= m_disp_digit )
				{
					choose_config = c;
				}
			}
			foreach( SizeConfig c in getSizeConfigs( resize_configs, SizeConfig.COND.DIGIT_LESS ) )
			{
				if( c.value >= m_disp_digit )
				{
					choose_config = c;
				}
			}

			// 決定
			transform.localScale = new Vector3(
				choose_config.size_scale.x,
				choose_config.size_scale.y,
				transform.localScale.z 
			);
		}
	}
}
