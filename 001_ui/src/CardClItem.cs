/*
 * Shows one page of a card collection. Each slot, up to CARD_COLLECTION_MAX_PER_PAGE, pairs a
 * CardBaseNN placeholder with a Card10_00 icon loaded asynchronously under Link_CardNN. Each
 * loaded icon gets a CardClCardControl on its link object, which forwards touches to the shared
 * CardClCardList. updateItem takes the page at m_item_idx from the parent CardCl's m_listCard,
 * shows an icon for each filled slot and the placeholder for each empty one, and does nothing
 * until every icon has loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ui.common;
using UnityEngine;

public class CardClItem : DynamicListItem
{
	private string m_texture_path = "03_UI_Assets/Card/";

	private string m_texture_name = "Card10_00";

	[SerializeField]
	private GameObject m_parent;

	private CardCl m_obj_collection;

	[SerializeField]
	private CardClCardList m_list;

	private GameObject[] m_select;

	private GameObject[] m_card_3d;

	private CardClCardControl[] m_card_control;

	/// <summary>
	/// Fetched from m_parent on first use and cached; it stays null while m_parent is unset.
	/// </summary>
	private CardCl m_collection
	{
		get
		{
			if (this.m_obj_collection == null && this.m_parent != null)
			{
				this.m_obj_collection = this.m_parent.GetComponent<CardCl>();
			}
			return this.m_obj_collection;
		}
	}

	protected override void OnDestroy()
	{
		if (this.m_card_3d != null)
		{
			for (int i = 0; i < this.m_card_3d.Length; i++)
			{
				if (this.m_card_3d[i] != null)
				{
					UnityEngine.Object.Destroy(this.m_card_3d[i]);
					this.m_card_3d[i] = null;
				}
			}
		}
		base.OnDestroy();
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_select = new GameObject[Const.CARD_COLLECTION_MAX_PER_PAGE];
		this.m_card_3d = new GameObject[Const.CARD_COLLECTION_MAX_PER_PAGE];
		this.m_card_control = new CardClCardControl[Const.CARD_COLLECTION_MAX_PER_PAGE];
		for (int i = 0; i < (int)Const.CARD_COLLECTION_MAX_PER_PAGE; i++)
		{
			// Child names are 1-based with two digits, so slot 0 finds CardBase01 and Link_Card01.
			int num = i + 1;
			this.m_select[i] = base.transform.FindChild("CardBase" + num.ToString("D2")).gameObject;
			GameObject link = base.transform.FindChild("Link_Card" + num.ToString("D2")).gameObject;
			// The loop variable is copied so each callback writes to its own slot.
			int index = i;
			GameObjectMgr.create2DAsync(this.m_texture_name, this.m_texture_path + this.m_texture_name, link.transform, delegate(GameObject a_card_3d)
			{
				if (a_card_3d != null)
				{
					CardClCardControl cardClCardControl = link.gameObject.AddComponent<CardClCardControl>();
					if (cardClCardControl != null)
					{
						cardClCardControl.csetlist = this.m_list;
						this.m_card_control[index] = cardClCardControl;
					}
					this.m_card_3d[index] = a_card_3d;
					this.m_select[index].SetActive(false);
					Collider[] components = a_card_3d.GetComponents<Collider>();
					foreach (Collider collider in components)
					{
						collider.enabled = false;
					}
				}
				else
				{
					// A failed load shows the placeholder and leaves the slot's icon null, so
					// updateItem keeps returning false for this item.
					this.m_select[index].SetActive(true);
				}
				// Every callback retries the refresh, and only the last load to finish passes the
				// null check in updateItem.
				this.updateItem();
			}, this, AssetBundleDef.RESOURCE_TYPE.GameObject);
		}
	}

	public override void notifyClick(bool a_on)
	{
	}

	public override void notifyScroll()
	{
		// Waits until every slot has a control. A slot whose load failed never gets one, so
		// neither the base handler nor any card is notified.
		if (this.m_card_control.Any((CardClCardControl a) => a == null))
		{
			return;
		}
		base.notifyScroll();
		CardClCardControl[] card_control = this.m_card_control;
		for (int i = 0; i < card_control.Length; i++)
		{
			CardClCardControl cardClCardControl = card_control[i];
			cardClCardControl.notifyScroll();
		}
	}

	protected override bool updateItem()
	{
		if (this.m_card_3d.Any((GameObject a) => a == null))
		{
			return false;
		}
		if (this.m_collection == null)
		{
			return false;
		}
		// Returns false when m_item_idx is past the last page, for example index 3 when there are
		// 3 pages.
		if (this.m_collection.m_listCard.Count <= this.m_item_idx)
		{
			return false;
		}
		Dictionary<int, proto.CardCollectionCardInfo> dictionary = this.m_collection.m_listCard[this.m_item_idx];
		for (int i = 0; i < (int)Const.CARD_COLLECTION_MAX_PER_PAGE; i++)
		{
			// Dictionary keys are slot positions within the page, so keys 0 and 2 show icons in
			// slots 0 and 2 and placeholders in the rest.
			if (dictionary.ContainsKey(i))
			{
				this.m_card_3d[i].SetActive(true);
				int cardid = dictionary[i].cardid;
				this.m_card_3d[i].GetComponent<CardIcon10_00>().setDataFromID(cardid);
				this.m_select[i].SetActive(false);
			}
			else
			{
				this.m_card_3d[i].SetActive(false);
				this.m_select[i].SetActive(true);
			}
		}
		return true;
	}
}
