/*
 * A base class for a skill explanation panel that appears on request and stays up only while input
 * is pressed; the first update without a press hides it. _setExplan stretches the background to
 * the line count of the text and records a matching position offset for addRevisePos. Each show
 * call also moves the panel back inside the screen.
 */
using UnityEngine;

namespace ui.battle
{
	public class SkillInfoPanelBase : INSMonoBehaviour
	{
		protected static readonly string	IN_ANIM_NAME		= "Party_ParamPanel_In_00";
		protected static readonly string	OUT_ANIM_NAME		= "Party_ParamPanel_Out_00";

		/// <summary>
		/// Vertical screen corrections larger than this magnitude are discarded.
		/// </summary>
		protected static readonly int POSITION_MIN_MAX		= 5000;

		[SerializeField] protected GameObject m_connect = null;
		[SerializeField] protected GameObject m_bg = null;
		[SerializeField] protected UILabel m_skillexplan_lbl = null;
		/// <summary>
		/// The line height and the number of lines that the unscaled background already covers.
		/// </summary>
		[SerializeField] protected float m_skillexplan_lbl_line_h = 0.0f;
		[SerializeField] protected int m_skillexplan_lbl_line_subcount = 0;

		protected bool m_is_show				= false;

		protected Vector3 m_base_pos			= Vector3.zero;
		protected Vector3 m_revise_pos			= Vector3.zero;
		protected float m_bg_base_h				= 0.0f;

		public bool isShow{
			get{ return m_is_show && true; }
		}

		protected virtual void Awake()
		{

			m_is_show		= false;

			// The position and background height recorded here are the base values used by initPos
			// and _setExplan.
			m_base_pos		= this.transform.localPosition;
			m_revise_pos	= Vector3.zero;
			m_bg_base_h		= m_bg.transform.localScale.y;

			// The panel starts hidden; show activates it again.
			gameObject.SetActive( false );    
		}

		public virtual void clear()
		{

			m_skillexplan_lbl.text = string.Empty;

		}

		public virtual void update()
		{
			
			// 押してる間は表示する
			if( isShow == false ){ return; }
			// While input is pressed the panel stays open. On the first update without a press, it
			// plays Out.
			if( InputMgr.instance.isPress() ){ return; }
			show( false );

		}

		public virtual void show( bool is_show )
		{

			// The position is corrected on every call, including calls that change nothing else.
			_positionAdustment();

			if( is_show == m_is_show ){
				return;
			}
			

			// The object is activated even when hiding, so that the Out clip can play.
			gameObject.SetActive( true );

			m_is_show = is_show;
			if( m_is_show ){
				if( GetComponent<Animation>().IsPlaying( IN_ANIM_NAME ) == false ){
					GetComponent<Animation>().Play( IN_ANIM_NAME );
				}
			}else{
				if( GetComponent<Animation>().IsPlaying( OUT_ANIM_NAME ) == false ){
					GetComponent<Animation>().Play( OUT_ANIM_NAME );
				}
			}

		}

		public void initPos()
		{
			this.transform.localPosition = m_base_pos;
		}
		
		public void addRevisePos()
		{
			// The offset is added to the current position, so calling this twice adds it twice;
			// initPos should be called first.
			this.transform.localPosition = this.transform.localPosition + m_revise_pos ;
		}

		public void notifyUserAttack()
		{
			show( false );
		}

		protected virtual void _setExplan( string text )
		{
			m_skillexplan_lbl.text = text;
			
			// With a line height of 20, a subcount of 2 and 4 processed lines, the height is 80
			// and subheight is 80 - 40 = 40. The background y then becomes its base plus 40 and
			// the offset is (0, 40, 0). With 2 lines or fewer, subheight is 0.
			string[] texts		= m_skillexplan_lbl.processedText.Split( '\n' );

			float height		= m_skillexplan_lbl_line_h * texts.Length;
			float subheight		= (texts.Length > m_skillexplan_lbl_line_subcount)? (height - (m_skillexplan_lbl_line_h * m_skillexplan_lbl_line_subcount)) : 0.0f;

			float y				= m_bg_base_h + subheight;
			m_bg.transform.localScale = new Vector3( m_bg.transform.localScale.x, y, m_bg.transform.localScale.z );
			
			m_revise_pos		= new Vector3( 0.0f, subheight, 0.0f );

		}
		protected void _setExplan( SkillCsvData skill_data, ref global::battle.SkillData sd ){
			_setExplan( global::battle.BattlePluginMgr.instance.GetSkillInfo( skill_data.explan, ref sd ) );
		}
		
		protected void _setExplan( SkillCsvData skill_data, int lv ){
			_setExplan( global::battle.BattlePluginMgr.instance.GetSkillInfo2Explan( skill_data.explan, skill_data, lv ) );
		}

		protected virtual SkillCsvData _getSkillCsvData( int id )
		{
			return SkillDataContainer.instance.getPlayerSkillCsvData( id );
		}

		//画面外に表示されている場合に位置補正する
		protected virtual void _positionAdustment()
		{
			if( m_bg == null ){
				return;
			}
			
			// The check point is the panel position plus the background and connector offsets,
			// with y negated because screen y runs opposite to local y.
			Vector3 screen_pos	= Global.convNGUIScreenToUIScreen( this.transform.position );
			screen_pos.x += m_bg.transform.localPosition.x + m_connect.transform.localPosition.x;
			screen_pos.y += -(m_bg.transform.localPosition.y + m_connect.transform.localPosition.y);

			Vector3 revise		= Global.calcUIScreenToInUIScreenRevise( screen_pos, m_bg.transform.localScale );
			// The correction's y is negated back into local orientation before it is applied.
			revise.y	= -revise.y;
			
			// 移動するのはメインの base_widget
			if( revise.y > POSITION_MIN_MAX || -POSITION_MIN_MAX > revise.y ){
				// Only the y part is dropped when it is too large; the x correction is still
				// applied.
				revise.y		= 0;
			}

			this.transform.localPosition += revise;
		}
	}

}
