/*
 * Two small in/out UI objects: one shows a given comment in a label, and an information belt whose
 * label shows either a string-table message or a formatted count. The belt's display type decides
 * which setter may change the label and also drives a looping animation.
 */
using UnityEngine;


public class TeamRmComment : UI_InOutObject
{
	[SerializeField]
	private UILabel m_comment_label;



	public void SetComment( string _msg )
	{
		m_comment_label.text = _msg;
	}
}
/* *************************************************************************** *
 * インフォメーションベルト
 * *************************************************************************** */
public class TeamRmInfoBelt :UI_InOutObject
{
	public enum MSG
	{
		PLAYER_WANTED,		// プレイヤーを募集中です
		WAITING_START,		// 発進シーケンス中です。
	}

	public enum TYPE
	{
		MSG = 0,
		COUNT,
	}

	[SerializeField]
	private UILabel m_msg_label;

	[SerializeField]
	private Animation m_msg_animetion;
	private AnimationState m_msg_anim_state;

	TYPE m_type;
	MSG m_msg;

	/// <summary>
	/// Caches the loop animation state so SetType can change its speed and time.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_msg_anim_state = m_msg_animetion["TeamRm_InfoTxt_Loop_00"];
	}

	/// <summary>
	/// メッセージ更新
	/// </summary>
	public void SetMassage()
	{
		SetMassage(m_msg);
	}

	/// <summary>
	/// メッセージ変更（メッセージ表示時）
	/// </summary>
	/// <param name="_msg"></param>
	public void SetMassage( MSG _msg )
	{
		if( m_type == TYPE.MSG )
		{
			 m_msg_label.text = StrTable.getString( 200 , 10 , (int)_msg );
		}
		m_msg = _msg;
	}

	/// <summary>
	/// 現在人数変更（カウント表示時）
	/// </summary>
	/// <param name="_count"></param>
	public void SetCount( int _count )
	{
		if( m_type == TYPE.COUNT )
		{
			m_msg_label.text = string.Format( StrTable.getString( 200 , 10 , 3 ) , _count );
		}
	}

	/// <summary>
	/// 表示方法切り替え
	/// </summary>
	/// <param name="_type"></param>
	public void SetType( TYPE _type )
	{
		m_type = _type;
		if( _type == TYPE.MSG )
		{
			m_msg_anim_state.speed = 1f;
		}
		else
		{
			m_msg_anim_state.speed = 0f;
			m_msg_anim_state.time = m_msg_anim_state.length/2f;
		}
	}
}
