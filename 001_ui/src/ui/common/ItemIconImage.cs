namespace ui.common
{
	/// <summary>
	/// Picture ids of the item icons the game names (ItemImage.setImageFromPictID takes them).
	/// </summary>
	public static class ItemIconImage
	{
		public enum TYPE
		{
			RANDOM_BOX = GachaMgr.GachaRandomGiftListIconID,	// ランダム景品 (the box gacha's random gift icon)
		}
	}
}
