/// <summary>
/// Two input kinds, SPHR at 0 and CARD_STACK at 1; sizeof_SPHR_FUSION_INPUT_TYPE is 2.
/// </summary>
public enum SPHR_FUSION_INPUT_TYPE
{
	SPHR,
	CARD_STACK,
	sizeof_SPHR_FUSION_INPUT_TYPE
}
