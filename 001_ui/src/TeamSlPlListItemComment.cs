/*
 * Shows the partner's comment, or, for own-deck rows, the local user's comment taken from GameMgr.
 */
using UnityEngine;

/// <summary>
/// チームセレクト連戦プレイヤー一覧の項目コメント.
/// </summary>
public class TeamSlPlListItemComment : INSMonoBehaviour
{
	[SerializeField] private UILabel m_comment;

	public void SetInfo(TeamSlPl.PartnerData data)
	{
		if (data.partner != null)
		{
			SetComment(data.partner.comment);
		}
		else
		{
			proto.UserInfo info = TSingleton<GameMgr>.instance.user_info;
			SetComment(info.comment);
		}
	}

	private void SetComment(string comment)
	{
		m_comment.text = comment;
	}
}
