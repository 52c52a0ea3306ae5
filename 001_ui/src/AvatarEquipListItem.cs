/*
 * One row of the equip picker. updateItem reads the part at itemIndex from the owning
 * AvatarEquipList and shows its name, series name and icon. It shows the remove button instead of
 * equip when the part's id matches the list's EquipData, and sets seven slot icons on or off from
 * the part's slot mask. The buttons call back into the list with this row's part, or with null to
 * remove.
 */
using UnityEngine;

public class AvatarEquipListItem : ui.common.DynamicPickerItem
{
    [SerializeField]
    private AvatarEquipList m_admin;

    [SerializeField]
    private UILabel         m_name_label;
    [SerializeField]
    private UILabel         m_series_label;
    [SerializeField]
    private GameObject      m_equip_btn;
    [SerializeField]
    private GameObject      m_remove_btn;

	[SerializeField]
	UISprite[]				m_slot_icon_sprite;
	[SerializeField]
	UITexture				m_avater_parts_icon_tex;
	[SerializeField]
	UITexture 				m_equip_tex;

	private bool 	m_is_equip_tex_load;
	

    protected override bool updateItem()
    {
        AvatarPartsCsvData data = m_admin.EquipPartsList[this.itemIndex];

        m_name_label.text = data.name;
        AvatarSeriesCompleteCsvData series = data.series_complete;
        m_series_label.text = series != null ? series.name : string.Empty;
        m_avater_parts_icon_tex.enabled = false;
        // Clears callbacks registered under this row with the file loader before requesting the
        // new icon, which is also registered with this row as owner.
        ServiceLocator<FileLoader>.Instance.removeCallback(this);
        TextureMgr.loadAvatarPartsIconAsync(data.icon_pict_id, (texture) => 
        {
            if (texture == null) return;
            m_avater_parts_icon_tex.enabled = true;
            m_avater_parts_icon_tex.mainTexture = texture;
        }, this);

        if ( m_admin.EquipData != null && data.id == m_admin.EquipData.id )
        {
            m_equip_btn.SetActive(false);
            m_remove_btn.SetActive(true);
			
			m_equip_tex.enabled = true;
			
			// The shared "set" texture is loaded only once per row; later equipped redraws just
			// show it again.
			if(!m_is_equip_tex_load)
			{
				m_equip_tex.gameObject.SetActive(false);
                TextureMgr.loadCmnAsync("set", (texture) =>
                {
                    if (texture == null) return;
                    m_is_equip_tex_load = true;
                    m_equip_tex.mainTexture = texture;
                    m_equip_tex.gameObject.SetActive(true);
                }, this);
			}
			else
			{
				m_equip_tex.gameObject.SetActive(true);
			}
        }
        else
        {
            m_equip_btn.SetActive(true);
            m_remove_btn.SetActive(false);
			
			m_equip_tex.gameObject.SetActive(false);
        }

		for(int i = 0; i < 7; ++i)
		{
			chr.Slot slot = (chr.Slot)( (int)chr.Slot.Head + i );
			string icon_sprite_name = m_slot_icon_sprite[i].spriteName;
			bool is_visible = chr.Extension.IsContain(data.slot_mask, slot);
			
			// Replaces the last two characters of the sprite name with 00 when the part covers
			// this slot and 01 when it does not, so Icon_Slot01 becomes Icon_Slot00 for a covered
			// slot.
			m_slot_icon_sprite[i].spriteName = string.Format("{0}{1:D2}", icon_sprite_name.Substring(0, icon_sprite_name.Length-2), is_visible ? 0 : 1); 
		}

        return true;
    }

    void onClickEquip()
    {
        m_admin.notifyEquip(m_admin.EquipPartsList[itemIndex]);
    }

    void onClickRemove()
    {
        m_admin.notifyEquip(null);
    }

}
