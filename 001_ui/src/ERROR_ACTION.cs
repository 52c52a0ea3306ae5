/*
 * Defines the ERROR_ACTION enum, with four values numbered from zero.
 */
using UnityEngine;
using UnityEngine.Assertions;

#region Error

public enum ERROR_ACTION
{
	/// <summary>
	/// Zero, so an unassigned ERROR_ACTION field defaults to NONE.
	/// </summary>
	NONE = 0,
	TITLE,
	HOME,
	STAY
}

#endregion Error
