/*
 * Item exchange error codes: None 0, EnoughItem 1, ItemMax 2.
 */
namespace item {
/*
 * ExchangeErrorType
 */
public enum ExchangeErrorType : int
{
	None,
	EnoughItem,
	ItemMax,
};
}
