namespace proto.enums
{
	/// <summary>
	/// Bit numbers of CardCollectionCardInfo.state_bit (se_CARD_COLLECTION_CARD_STATE_BIT_), as Global.bit_and takes them.
	/// </summary>
	public static class CardCollectionCardState
	{
		public const int ON = 0;
	}
}
