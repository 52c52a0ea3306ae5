/*
 * Shows a grail sphere's name, subtitle, use condition, description and icon in a skill info
 * panel, and keeps the panel on screen. set looks up the sphere by id and then its skill; the
 * panel is cleared first and filled only when both lookups succeed. The _setExplan override
 * resizes the background and shifts the icon by line count. _positionAdustment moves the panel
 * vertically using the background's scaled height.
 */
using UnityEngine;

namespace ui
{
	namespace battle
	{
		//===============================
		//! 説明パネル
		//===============================
		public class GrailSphrSkillInfoPanel : SkillInfoPanelBase
		{
			//============================================================
			// serialize.
			//============================================================
			[SerializeField]
			private UILabel		m_skillname_lbl		= null;
			[SerializeField]
			private UILabel		m_skillsubname_lbl	= null;
			[SerializeField]
			private UILabel		m_skillcondition_lbl	= null;
			[SerializeField]
			private UISprite	m_skill_icon		= null;

			//============================================================
			// private.
			//============================================================
			private Vector3		m_skill_icon_base_pos	= Vector3.zero;

			//============================================================
			// unity function.
			//============================================================
			protected override void Awake()
			{
				base.Awake();

				// Stored once so icon offsets are computed from the design position on every call.
				m_skill_icon_base_pos = m_skill_icon.transform.localPosition;
			}
			
			//============================================================
			// function.
			//============================================================
			public override void clear()
			{
				m_skillname_lbl.text	= string.Empty;
				m_skillsubname_lbl.text	= string.Empty;
				m_skillcondition_lbl.text	= string.Empty;

				m_skillexplan_lbl.text	= string.Empty;

				// The icon stays hidden until a set call finds both the sphere and its skill
				// record.
				m_skill_icon.enabled	= false;
			}
			//===============================
			public void set( proto.SphrInfo info )
			{
				clear();

				SphrCsvData data = SphrContainer.Instance.getData( info.sphrid );
				if( data == null )
				{
					return ;
				}

				var csv = _getSkillCsvData( data.skill_id );
				if( csv != null )
				{
					// 名前.
					string name = data.name;
					// Each evolution appends one '+', e.g. evo_count 2 gives the name followed by
					// ++.
					if( data.evo_count > 0 )
					{
						name += new string( '+', data.evo_count );
					}
					m_skillname_lbl.text = name;
					m_skillsubname_lbl.text = StrTable.getString( StrTable.MAIN_ID.BATTLE, 0, 200 );
					
					// 使用条件.
					m_skillcondition_lbl.text	= data.play_cond.wayToUseText;
					
					// 説明.
					_setExplan( csv, info.lv );
					
					// アイコン.
					m_skill_icon.spriteName = string.Format( "{0}{1:d2}",  m_skill_icon.spriteName.Substring(0, m_skill_icon.spriteName.Length-2), 3 );
					// The line above replaces the last two characters of the current sprite name
					// with 03 and keeps the rest of the name.
					m_skill_icon.enabled	= true;
				}
			}
			//! 表示位置調整
			protected override void	_setExplan( string explan )
			{
				// 行数を計算
				m_skillexplan_lbl.text = explan;

				string[] strs = m_skillexplan_lbl.processedText.Split( '\n' );
				
				float upper_line	= m_skillexplan_lbl_line_h * strs.Length;
				// Height grows only for lines beyond m_skillexplan_lbl_line_subcount: with line
				// height 20, subcount 2 and 5 lines, the background gains 60.
				float under_line	= ( strs.Length > m_skillexplan_lbl_line_subcount ? upper_line - ( m_skillexplan_lbl_line_h * m_skillexplan_lbl_line_subcount ) : 0.0f );
				float revise_y		= under_line;
				float bg_scale_y	= m_bg_base_h + revise_y;
				// The icon moves 16 units down per line after the first, e.g. -48 for 4 lines.
				float ret_y			= -16.0f * (strs.Length-1);	// !!手動!!

				m_bg.transform.localScale = new Vector3( m_bg.transform.localScale.x, bg_scale_y, m_bg.transform.localScale.z );
				m_skill_icon.transform.localPosition = new Vector3( m_skill_icon_base_pos.x, m_skill_icon_base_pos.y + ret_y, m_skill_icon_base_pos.z );
				m_revise_pos = new Vector3( 0, revise_y, 0 );
			}
			//! 位置調整
			//===============================
			protected override void _positionAdustment()
			{
				if( m_bg == null )
				{
					return ;
				}

				Vector3 pos = transform.localPosition;

				float one_screen_width	= Global.UISCREEN_W;
				float one_screen_height	= Global.UISCREEN_H;

				Vector3 center_pos = Global.getUICamera().WorldToViewportPoint( transform.position );
													   // Viewport y runs from 0 at the bottom to 1 at the
													   // top, so scaling it by the UI height gives the
													   // panel's y in UI units.
													   center_pos.y *= one_screen_height;

				Vector3 scale = m_bg.transform.localScale;
				float up_space		= scale.y - m_bg.transform.localPosition.y;
				// E.g. centre 100, background scale y 300 and background y 50 give up_space 250
				// and up_pos -150, so the panel is raised by 150.
				float up_pos		= center_pos.y - up_space;

				// Goes negative when centre y plus the background offset exceeds the screen
				// height: with height 640, centre 620 and offset 50 it is -30, and the panel is
				// lowered by 30.
				float down_space	= one_screen_height - Mathf.Abs( center_pos.y + m_bg.transform.localPosition.y );
				float down_pos		= down_space;
				
				// 上がはみ出している場合は位置調整
				if( up_pos < 0 )
				{
					pos.y -= up_pos;
				}
				
				// 下がはみ出している場合は位置調整
				if( down_pos < 0 )
				{
					pos.y += down_pos;
				}
				
				// Only y is adjusted; x keeps its value.
				transform.localPosition= pos;
			}
		}
	}
}
