/*
 * Item use error codes; None is 0, then BpMax, ApMax, NotHave.
 */
namespace item {
/*
 * ErrorType
 */
public enum ErrorType : int
{
	None,
	BpMax,
	ApMax,
	NotHave,
};
}
