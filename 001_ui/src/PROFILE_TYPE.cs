//=============================================================================
// プロフィールの種類
//-----------------------------------------------------------------------------
public enum PROFILE_TYPE
{
	NULL,
	SEX,
	BUST,
	WAIST,
	HIP,
	HEIGHT,
	WEIGHT,
	HAND,
	TAG,

	/// <summary>
	/// Follows TAG, so its value is 9, the count of entries above including NULL.
	/// </summary>
	sizeof_PROFILE_TYPE
}
