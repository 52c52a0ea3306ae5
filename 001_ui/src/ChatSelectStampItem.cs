/*
 * One row of the ChatSelect stamp list. Awake loads the icon prefab asynchronously, and setIcon
 * fills it from display_stamp_list[dataIndex] once it exists. updateItem also shows the deck slot
 * number when the stamp sits in a deck. Press, hover and release notifications track a touch: a
 * click after a pending press selects the stamp through notifySelect. Holding over the row for 0.3
 * s plays a preview through notifyPlayChat, and moving 10 units or more during a scroll cancels
 * both.
 */
using UnityEngine;

public class ChatSelectStampItem : ui.common.DynamicListItem
{
	[SerializeField] private GameObject m_icon_link;
	[SerializeField] private UISprite m_idx_sprite;

	public ui.common.ChatSelectIcon m_icon;

	private bool m_is_press = false;
	private bool m_is_over = false;
	private Vector3 m_press_pos;

	protected override void Awake()
	{
		base.Awake();
		UIMgr.create2DAsync("Chat/Chat_00", m_icon_link.transform, (obj) => {
			if(obj == null) return;
			// An icon that arrives after one is already set is destroyed.
			if(m_icon != null) {
				Destroy(obj);
				return;
			}
			m_icon = obj.GetComponent<ui.common.ChatSelectIcon>();
			if(m_icon == null) {
				Destroy(obj);
				return;
			}
			if(isValid())
				setIcon();
		}, this);
	}

	protected override void OnDestroy()
	{
		if(m_icon != null)
		{
			Destroy(m_icon);
			m_icon = null;
		}
		base.OnDestroy();
	}

	protected void Update()
	{
		if(!isValid()) return;
		if(!m_is_press) return;
		if(!m_is_over) return;
		// Both flags are cleared after firing, so one hold plays the preview once and the click
		// that follows does not also select.
		if(TSingleton<InputMgr>.I.getPressTime() >= 0.3f)
		{
			TSceneBaseBehaviourSingleton<ChatSelect>.I.notifyPlayChat(dataIndex);
			m_is_over = false;
			m_is_press = false;
		}
	}

	protected override bool updateItem()
	{
		if(!isValid())
			return false;

		if(m_icon != null)
			setIcon();

		int deck_idx = TSceneBaseBehaviourSingleton<ChatSelect>.I.display_stamp_list[dataIndex].deck_idx;
		m_idx_sprite.enabled = (0 <= deck_idx);
		if(m_idx_sprite.enabled)
		{
			// カスタム数値されてたりしてるので 下位１辺を残して切り捨てる
			string path = m_idx_sprite.spriteName;		
			// For example, deck_idx 2 gives the suffix "03" after the kept prefix.
			m_idx_sprite.spriteName = string.Format("{0}{1:D2}", path.Substring(0, path.Length - 2), deck_idx+1);
		}


		return true;
	}

	protected void setIcon()
	{
		m_icon.setData(isValid()? TSceneBaseBehaviourSingleton<ChatSelect>.I.display_stamp_list[dataIndex].csv_data : null);

		// When the ChatSelect data is invalid this defaults to 1, so the else branch, which
		// indexes the list, is not reached.
		int isContinue = isValid()? TSceneBaseBehaviourSingleton<ChatSelect>.I.remaining_num : 1;
		// With remaining_num above 0, every icon gets setColor(true); at 0, only stamps already in
		// a deck do.
		if(0 < isContinue)
		{
			m_icon.setColor(true);
		}
		else
		{
			int deck_idx = TSceneBaseBehaviourSingleton<ChatSelect>.I.display_stamp_list[dataIndex].deck_idx;
			m_icon.setColor(0 <= deck_idx);
		}
		

	}

	protected bool isValid()
	{
		if(TSceneBaseBehaviourSingleton<ChatSelect>.I == null) return false;
		if(TSceneBaseBehaviourSingleton<ChatSelect>.I.display_stamp_list == null) return false;
		if(TSceneBaseBehaviourSingleton<ChatSelect>.I.display_stamp_list.Count <= dataIndex) return false;
		return true;
	}

	public override void notifyClick(bool aIsValid)
	{
		if(aIsValid == false) return;
		// A select needs a press that is still pending; a long press that already played the
		// preview has cleared it.
		if(m_is_press == false) return;
		m_is_press = false;
		if(isValid())
			TSceneBaseBehaviourSingleton<ChatSelect>.I.notifySelect(dataIndex);
	}
	public override void notifyPress(bool aIsDragged) { m_is_press = true; }
	public override void notifyMouseOver() {
		m_is_over = true;
		m_press_pos = TSingleton<InputMgr>.I.getLastPos(0);
	}
	public override void notifyMouseOut() { m_is_over = false; }
	public override void notifyRelease(bool aIsDragged) { m_is_over = false; }

	public override void notifyScroll()
	{
		base.notifyScroll();
		if(m_is_over && !TSingleton<InputMgr>.I.isPush())
		{
			// A squared distance of 100 means the pointer has moved 10 units from where it entered
			// the row.
			if((TSingleton<InputMgr>.I.getLastPos(0)-m_press_pos).sqrMagnitude >= 100f)
			{
				m_is_over = false;
				m_is_press = false;
			}
		}
	}
}
