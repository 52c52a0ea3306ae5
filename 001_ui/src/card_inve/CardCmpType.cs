namespace card_inve {
/*
 * CardCmpType : CardUtility.IsSameCard 系の判定結果
 */
public enum CardCmpType : int
{
	/** 同じカードではない */
	None = 0,
	/** 同じカード */
	Same,
	/** 同一のカード（ユニークIDが一致） */
	SameOfs,
};
}
