/*
 * Panel holding the category filter list for ChatSelect. It sizes the list from stamp_list and
 * opens or closes on Switch. On edit end it asks ChatSelect to reapply the filter, then closes.
 */
using UnityEngine;

public class ChatSelectFilter : UI_InOutObject
{

	[SerializeField] private ui.common.DynamicList m_list;

	public void Initialize()
	{
		int count = TSceneBaseBehaviourSingleton<ChatSelect>.I.stamp_list.Count;
		m_list.setItemCount( count );
		m_list.updateItems();
		// Clamps the selection when the list shrank, e.g. 5 items with index 6 selects index 4.
		if( m_list.itemCount <= m_list.itemIndex ) m_list.setItemIndex( m_list.itemCount - 1, true);
		gameObject.SetActive(false);
	}

	public void Switch()
	{
		if(isOpen)
			Close();
		else
			Open(OnOpen);
	}

	public void UpdateDisplay()
	{
		m_list.updateItems();
	}

	protected void OnOpen()
	{
		// If the menu exists and reports isOpening, SwitchMenu is called on it as this filter
		// opens.
		if(TSceneBaseBehaviourSingleton<menu.Menu>.I != null)
			if(TSceneBaseBehaviourSingleton<menu.Menu>.I.isOpening)
				TSceneBaseBehaviourSingleton<menu.Menu>.I.SwitchMenu();
	}

	// Event
	private void OnEditEnd()
	{
		if(!isOpen) return;
		TSceneBaseBehaviourSingleton<ChatSelect>.I.UpdateFilter();
		Close();
	}

	private void OcClickClose()
	{
		if(!isOpen) return;
		Close();
	}
}
