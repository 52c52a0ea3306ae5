/*
 * Shows the current event's update text through StrTable.convTag, and clears the label when the
 * event or its text is missing or empty.
 */
using UnityEngine;
using ui.common;

public class EventPageInfoText : UI_InOutObject
{
	[SerializeField] private LabelClip labelClip;

	public void Initialize()
	{
		var info = TSingleton<EventPageMgr>.Instance.EventShowData;
		if (info != null && info.update_info != null && 0 < info.update_info.Length)
		{
			this.labelClip.text = StrTable.convTag(info.update_info);
		}
		else
		{
			this.labelClip.text = null;
		}
	}
}
