/*
 * Info panel that passes Arthur selection and chat playback to its ChatPreview, and sizes its list
 * from ChatSelect.display_stamp_list.
 */
using UnityEngine;

public class ChatSelectInfo : UI_InOutObject
{
	[SerializeField] private ui.common.DynamicList m_list;
	[SerializeField] private ChatPreview m_chat_preview;

	public void setArthur(ARTHUR_TYPE aType)
	{
		proto.AvatarInfo avatar = TSingleton<CardMgr>.I.GetAvatarDataInfo((sbyte)aType);
		// With no avatar data, the costume id falls back to 0.
		m_chat_preview.setArthur(aType, (avatar != null)?avatar.costumeid:0);
	}

	public void playChat(StampCsvData aCsvData)
	{
		m_chat_preview.play(aCsvData);
	}

	public void updateDisp()
	{
		// A null display list counts as empty.
		int count = (TSceneBaseBehaviourSingleton<ChatSelect>.I.display_stamp_list != null)? TSceneBaseBehaviourSingleton<ChatSelect>.I.display_stamp_list.Count : 0;
		m_list.setItemCount(count);
		m_list.updateItems();
		if( m_list.itemCount <= m_list.itemIndex ) m_list.setItemIndex( m_list.itemCount - 1, true);
	}
}
