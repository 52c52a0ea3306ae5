/*
 * Flag mask of arthur types; bit 0 is unused, All is 0xFFFF.
 */
using System;

namespace chr {
/*
 * ArthurTypeMask
 */
[Flags]
public enum ArthurTypeMask
{
	Mercenary	= 1 << 1,
	Millionaire = 1 << 2,
	Thief		= 1 << 3,
	Singer		= 1 << 4,
	None		= 0,
	All			= (~None) & ((1 << 16) - 1),
};
}
