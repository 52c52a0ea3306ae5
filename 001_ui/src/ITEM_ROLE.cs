/// <summary>
/// What an item does, read by name from the item CSV; NULL (0) is the default.
/// </summary>
public enum ITEM_ROLE
{
	NULL,
	LOVEUP_NORMAL,
}
