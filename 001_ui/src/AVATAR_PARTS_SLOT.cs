/// <summary>
/// Avatar equipment slots, 0 to 6 in the order of chr.Slot (Head..AccHip), so a slot indexes a
/// deck's avatar_partsids; sizeof_AVATAR_PARTS_SLOT (7) is the count and the sort window's "All"
/// button.
/// </summary>
public enum AVATAR_PARTS_SLOT
{
	HEAD,
	UPPERBODY,
	LOWERBODY,
	WEAPON,
	ACCHEAD,
	ACCBACK,
	ACCHIP,
	sizeof_AVATAR_PARTS_SLOT,
}
