/*
 * Builds and shows the parts that can go into one avatar slot for one arthur type. open fills
 * m_equip_parts_list with the currently equipped part first, then each owned part whose arthur
 * mask and slot mask both match, and sizes the picker to that count; picker rows read the list and
 * EquipData back. An equip or remove choice goes through notifyEquip to the caller's callback,
 * which receives a closure that records the newly equipped data and redraws the rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AvatarEquipList : UI_InOutObject
{
    public delegate void equip_callback(AVATAR_PARTS_SLOT slot, AvatarPartsCsvData equip_data, Action<AvatarPartsCsvData> update_func);

    //--------

    [SerializeField]
    protected ui.common.DynamicPicker           m_parts_list;
    [SerializeField]
    protected UILabel                           m_empty_label;

    protected AVATAR_PARTS_SLOT                 m_slot;
    private AvatarPartsCsvData                  m_data;
    protected List<AvatarPartsCsvData>          m_equip_parts_list = new List<AvatarPartsCsvData>();
    protected equip_callback                    m_equip_callback;

    //--------

    public List<AvatarPartsCsvData> EquipPartsList
    {
        get { return m_equip_parts_list; }
    }

    public AvatarPartsCsvData EquipData
    {
        get { return m_data; }
        private set { m_data = value; }
    }

    //--------

    public void open(ARTHUR_TYPE arthur_type, AVATAR_PARTS_SLOT slot, AvatarPartsCsvData data, equip_callback callback)
    {
        m_equip_parts_list.Clear();
		m_data = data;
        m_slot = slot;
        m_equip_callback = callback;
		if( m_data != null ) m_equip_parts_list.Add(m_data);

		// 装備可能なアバターをリストアップしてくださーい
		for ( int i = 0; i < TSingleton<AvatarMgr>.Instance.own_parts_list.Count; ++i )
		{
			AvatarPartsCsvData part_data = TSingleton<AvatarMgr>.Instance.own_parts_list[i];
			// The equipped part was already added at the top, so it is skipped here to keep it
			// from appearing twice.
			if ( part_data == m_data ) continue;
			// Bit test on arthur_mask: arthur_type 2 checks the bit worth 4, so a mask of 5 (bits
			// 0 and 2) passes and a mask of 3 does not.
			if ( ( (int)part_data.arthur_mask & (1 << (int)arthur_type) ) == 0 ) continue;
			if ( chr.Extension.IsContain( part_data.slot_mask, (chr.Slot)slot ) == false ) continue;

			m_equip_parts_list.Add( part_data );
		}

        gameObject.SetActive(true);

        m_parts_list.setItemCount(EquipPartsList.Count, true);
        m_parts_list.setItemIndex(0);
        m_parts_list.updateItems();

        m_empty_label.gameObject.SetActive( EquipPartsList.Count == 0 );

        this.Open();
    }

    public void notifyEquip(AvatarPartsCsvData data)
    {
        if (m_equip_callback != null)
        {
			m_equip_callback(m_slot, data, (equip_data) => 
			{
				m_data = equip_data;
				m_parts_list.updateItems();
			});
        }
    }

    void onCloseButton()
    {
        Close();
    }


}
