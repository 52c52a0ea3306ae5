/*
 * Eye states numbered from STATE_FIRST at 0; the enum is internal.
 */
namespace live2d.framework {
/*
 * EYE_STATE
 */
enum EYE_STATE : int
{
	STATE_FIRST,
	STATE_INTERVAL,
	STATE_CLOSING,
	STATE_CLOSED,
	STATE_OPENING,
};
}
