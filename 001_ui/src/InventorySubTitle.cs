/*
 * Sets the inventory subheading's title and base sprite names from a title index and the inventory
 * state held by the CardInventorySettings singleton.
 */
using UnityEngine;

public class InventorySubTitle : INSMonoBehaviour
{
	[SerializeField]
	private UISprite m_base_sprite;

	[SerializeField]
	private UISprite m_title_sprite;

	public void ChangeTitle(int title_idx)
	{
		CardInventorySettings instance = TSingleton<CardInventorySettings>.instance;
		// ConvToSubTitleBaseSpriteIdx returns 0 for every state, so title_idx 3 gives
		// "CardInve_SubHeadFont03_00" and the base becomes "CardInve_SubHeadBase00".
		this.m_title_sprite.spriteName = string.Format("CardInve_SubHeadFont{0:d2}_{1:d1}0", title_idx, this.ConvToSubTitleBaseSpriteIdx(instance.stateKind));
		this.m_base_sprite.spriteName = string.Format("CardInve_SubHeadBase{0:d2}", this.ConvToSubTitleBaseSpriteIdx(instance.stateKind));
	}

	private int ConvToSubTitleBaseSpriteIdx(card_inve.InventoryStateKind state)
	{
		return 0;
	}
}
