/*
 * List row showing the filter texture for one stamp category, chosen by the category and whether
 * its is_edit_valid flag is on. A valid click toggles that flag and redraws the row.
 */
using UnityEngine;
using System.IO;

public class ChatSelectFilterItem : ui.common.DynamicListItem
{
	[SerializeField] private UITexture m_tex;
	private string m_last_load_tex_path = string.Empty;

	protected override bool updateItem()
	{
		if(!isValid())
		{
			m_tex.enabled = false;
			return false;
		}

		int category = TSceneBaseBehaviourSingleton<ChatSelect>.I.stamp_list[dataIndex].display_order.category;
		bool on = TSceneBaseBehaviourSingleton<ChatSelect>.I.stamp_list[dataIndex].is_edit_valid;
		string path = TextureMgr.getChatStampCategoryFilterName(category, on);

		// Loads only when the wanted path has changed, and hides the texture until the load
		// arrives.
		if(m_last_load_tex_path != path)
		{
			m_tex.enabled = false;
			TextureMgr.loadAsync(path, (tex) => {
				if(tex == null) return;
				// A late callback for an older path is ignored by comparing the texture name with
				// this path's file name, so fast scrolling can't show the wrong image.
				if(tex.name == Path.GetFileName(path))
				{
					m_tex.enabled = true;
					m_tex.mainTexture = tex;
					// The path is recorded only on success, so a failed load is tried again on the
					// next update.
					m_last_load_tex_path = path;
				}
			}, this);
		}

		return true;
	}

	protected bool isValid()
	{
		if(TSceneBaseBehaviourSingleton<ChatSelect>.I == null) return false;
		if(TSceneBaseBehaviourSingleton<ChatSelect>.I.stamp_list.Count <= dataIndex) return false;
		return true;
	}

	public override void notifyClick(bool aIvValid)
	{
		if(aIvValid == false) return;
		if(!isValid()) return;
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
		TSceneBaseBehaviourSingleton<ChatSelect>.I.stamp_list[dataIndex].SwitchEditValid();
		updateItem();
	}
}
