/*
 * Numbers equipment slots from Head at 0 to Internal_03 at 15, with Invalid at -1 and NumElements
 * at 16, and derives each SlotMask flag by shifting 1 left by the slot's index, so Weapon at 3
 * gives 8.
 */
using System;

namespace chr {
/*
 * Slot
 */
public enum Slot
{
	Invalid = -1,
	Head,
	UpperBody,
	LowerBody,
	Weapon,
	AccHead,
	AccBack,
	AccHip,
	Face,
	Universal_00,
	Universal_01,
	Universal_02,
	Universal_03,
	Internal_00,
	Internal_01,
	Internal_02,
	Internal_03,
	NumElements,
};
    
[Flags]
public enum SlotMask
{
	Head			= 1 << (int)Slot.Head,
	UpperBody		= 1 << (int)Slot.UpperBody,
	LowerBody		= 1 << (int)Slot.LowerBody,
	Weapon			= 1 << (int)Slot.Weapon,
	AccHead			= 1 << (int)Slot.AccHead,
	AccBack			= 1 << (int)Slot.AccBack,
	AccHip			= 1 << (int)Slot.AccHip,
	Face			= 1 << (int)Slot.Face,
	Universal_00	= 1 << (int)Slot.Universal_00,
	Universal_01	= 1 << (int)Slot.Universal_01,
	Universal_02	= 1 << (int)Slot.Universal_02,
	Universal_03	= 1 << (int)Slot.Universal_03,
	Internal_00		= 1 << (int)Slot.Internal_00,
	Internal_01		= 1 << (int)Slot.Internal_01,
	Internal_02		= 1 << (int)Slot.Internal_02,
	Internal_03		= 1 << (int)Slot.Internal_03,
	None			= 0,
	/// <summary>
	/// All is 0xFFFF, covering bits 0 to 15, which matches the sixteen slots from Head to
	/// Internal_03.
	/// </summary>
	All				= (~None) & ((1 << 16) - 1),
};
}
