/*
 * Shows the seven parts of an arthur's first parts deck as four equip slots and three accessory
 * slots, and lets each slot be changed through AvatarEquipList. setArthur fetches the deck, fills
 * the slot icons with updateEquip, and asks the model's ChrEquip to put on every nonzero part id,
 * bracketing the loads with startLoadParts and endLoadParts. A slot click opens the list; its
 * callback requests an equip or a removal on the model, and on success stores the returned ids in
 * the deck and refreshes the icons. initialize must run before setArthur or any click, because
 * both use the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarEquipSlot : UI_InOutObject
{
    /// <summary>
    /// Per-slot binding of the icon shown, which slot it is, and the part data updateEquip last
    /// stored for it; openPartsList hands that data to the list as the current part.
    /// </summary>
    [System.Serializable]
    public class Slot
    {
        public UITexture                    icon_texture;
        public AVATAR_PARTS_SLOT            slot_type;
        public AvatarPartsCsvData           parts_csv;
    }

    [System.Serializable]
    public class Equip
    {
        public GameObject gameobject;
        public Slot[] slots;
    }

    [System.Serializable]
    public class Accessory
    {
        public GameObject gameobject;
        public Slot[] slots;
    }

    [SerializeField]
    private Equip m_equip;
    [SerializeField]
    private Accessory m_accessory;
    [SerializeField]
    private AvatarEquipList m_equip_list;

    //------------

    private Avatar m_scene_base;
    private proto.AvatarPartsDeckInfo m_deck_info;
    private Animation                   m_sidInAnm;

    public void initialize(Avatar scene_base)
    {
        m_sidInAnm = m_equip_list.GetComponent<Animation>();
        m_scene_base = scene_base;
    }


    /// <summary>
    /// Closes the part list as well if it is open, so the list does not stay on screen after this
    /// panel closes.
    /// </summary>
    public override void Close(System.Action handler = null)
    {
        if(m_equip_list.isOpen == true)
        {
            m_equip_list.Close(null);
        }

        base.Close(handler);
    }

    public void setArthur(ARTHUR_TYPE arthur_type)
    {
        proto.AvatarPartsDeckInfo deck_info = TSingleton<AvatarMgr>.Instance.getPartsDeckInfo(arthur_type, 0);

        if(deck_info != null)
        {
            m_deck_info = deck_info;

            updateEquip();

            if(m_scene_base.ArthurModel != null)
            {
                // Counts equip requests the model accepted; when there are none, no completion is
                // awaited, so endLoadParts is called directly to lift the wall and the load
                // indicator.
                int ref_count = 0;

                startLoadParts();

                // Each call to setArthur adds another handler to completeCallback; the handler
                // ends the loading state.
                m_scene_base.ArthurModel.ChrEquip.completeCallback += () =>
                {
                    endLoadParts();
                };

                // Walks slot indices from HEAD while below 7, covering all seven deck entries; an
                // id of 0 marks an empty slot.
                for (AVATAR_PARTS_SLOT i = AVATAR_PARTS_SLOT.HEAD; (int)i < 7; ++i)
                {
                    int parts_id = m_deck_info.avatar_partsids[(int)i];

                    if (parts_id != 0)
                    {
                        ref_count += m_scene_base.ArthurModel.ChrEquip.RequestEquip(parts_id) ? 1 : 0;
                    }
                }

                if(ref_count == 0)
                {
                    endLoadParts();
                }
            }
        }
    }

    void startLoadParts()
    {
        // Raises the input wall, shows the load indicator, and sets the model's local x to 0;
        // endLoadParts undoes all three and moves x to 1000.
        TSingleton<ScreenEffectMgr>.Instance.createWall();
        m_scene_base.modelWindow.setVisibleLoad(true);

        // ロードが終わるまで見せないようにする
        if(m_scene_base.ArthurModel != null)
        {
            Vector3 vec3_model_pos = m_scene_base.ArthurModel.ModelTransform.localPosition;
            vec3_model_pos.x = 0f;
            m_scene_base.ArthurModel.ModelTransform.localPosition = vec3_model_pos;
        }
    }

    void endLoadParts()
    {
        TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
        m_scene_base.modelWindow.setVisibleLoad(false);

        if (m_scene_base.ArthurModel != null)
        {
            Vector3 vec3_model_pos = m_scene_base.ArthurModel.ModelTransform.localPosition;
            vec3_model_pos.x = 1000f;
            m_scene_base.ArthurModel.ModelTransform.localPosition = vec3_model_pos;
        }
    }

    private void updateEquip()
    {
        AvatarPartsContainer parts_container = TSingleton<AvatarPartsContainer>.Instance;

        // 装備系の更新
        ServiceLocator<FileLoader>.Instance.removeCallback(this);
        // Deck ids 0 to 3 feed the equip slots and ids 4 to 6 the accessory slots; each icon stays
        // hidden until its async load returns a texture.
        for (int i = 0; i < 4; ++i)
        {
            AvatarPartsCsvData parts_data = parts_container.getData(m_deck_info.avatar_partsids[i]);
            m_equip.slots[i].parts_csv = parts_data;

            m_equip.slots[i].icon_texture.enabled = false;
            
            if (parts_data != null)
            {
                // Copies the loop index so each callback writes to its own slot rather than to the
                // final value of i.
                int idx = i;
                TextureMgr.loadAvatarPartsIconAsync(parts_data.icon_pict_id, (texture) =>
                {
                    if (texture == null) return;
                    m_equip.slots[idx].icon_texture.enabled = true;
                    m_equip.slots[idx].icon_texture.mainTexture = texture;
                }, this);
            }
        }

        // アクセ系の更新
        for (int i = 0; i < 3; ++i)
        {
            AvatarPartsCsvData parts_data = parts_container.getData(m_deck_info.avatar_partsids[4 + i]);
            m_accessory.slots[i].parts_csv = parts_data;

            m_accessory.slots[i].icon_texture.enabled = false;

            if (parts_data != null)
            {
                int idx = i;
                TextureMgr.loadAvatarPartsIconAsync(parts_data.icon_pict_id, (texture) =>
                {
                    if (texture == null) return;
                    m_accessory.slots[idx].icon_texture.enabled = true;
                    m_accessory.slots[idx].icon_texture.mainTexture = texture;
                }, this);
            }
        }
    }

    private void openPartsList(Slot slot)
    {
        // The wall raised here is cleared by AnimationCloseWait once the list's animation stops
        // playing.
        TSingleton<ScreenEffectMgr>.Instance.createWall();

        m_equip_list.open((ARTHUR_TYPE)m_deck_info.arthur_type, slot.slot_type, slot.parts_csv, (silot, data, handler) =>
        {
			// Callback from the list: data is the chosen part, or null for removal, and equip_ids
			// receives the seven ids the model reports after the change.
			if(m_scene_base.ArthurModel==null) return;

			int[] equip_ids = new int[7];
			bool result = false;
			if ( data != null )
			{
           		// Only equipping starts a load; if the request is refused, the loading state ends
           		// at once, otherwise ending it is left to the model's completion handling.
           		startLoadParts();
				result = m_scene_base.ArthurModel.ChrEquip.RequestEquip(data.id, ref equip_ids);
				if ( result == false ) endLoadParts();
			}
			else
			{
				result = m_scene_base.ArthurModel.ChrEquip.RequestRemove((chr.Slot)silot, ref equip_ids);
			}

			if ( result )
			{
				m_deck_info.avatar_partsids = equip_ids;
				updateEquip();
                if (handler != null)
                {
                    // slot refers to the same object updateEquip just refreshed from the new ids,
                    // so the list is handed the part now in that slot.
                    handler(slot.parts_csv);
                }
			}
        });

        StartCoroutine(AnimationCloseWait(m_sidInAnm));
    }

    /// <summary>
    /// Polls once per frame until the animation stops playing, then clears the wall.
    /// </summary>
    IEnumerator AnimationCloseWait(Animation anm)
    {
        while(anm.isPlaying)
        {
            yield return null;
        }

        TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
    }

	#region clickEvents

	private void onClickEquip01()
	{
		openPartsList( m_equip.slots[0] );
	}

	private void onClickEquip02()
	{
		openPartsList( m_equip.slots[1] );
	}

	private void onClickEquip03()
	{
		openPartsList( m_equip.slots[2] );
	}

	private void onClickEquip04()
	{
		openPartsList( m_equip.slots[3] );
	}

	private void onClickAccessory01()
	{
		openPartsList( m_accessory.slots[0] );
	}

	private void onClickAccessory02()
	{
		openPartsList( m_accessory.slots[1] );
	}

	private void onClickAccessory03()
	{
		openPartsList( m_accessory.slots[2] );
	}

	#endregion
}
