/// <summary>
/// Defines product kinds, service kinds and purchase states; the two sizeof_ entries equal their
/// counts, 1 and 4.
/// </summary>
public enum PURCHASE_PRODUCT_TYPE
{
	CRISTAL,

	sizeof_PURCHASE_PRODUCT_TYPE
}

public enum PURCHASE_SERVICE_TYPE
{
	NONE,
	CONSUMPTION,
	NON_CONSUMPTION,
	CONTINIATION,

	sizeof_PURCHASE_SERVICE_TYPE
}

public enum PURCHASE_STATE
{
	UNPURCHASE,
	CONSUME,
	UNCONSUME,
	CANCEL,
	REFUND,
}
