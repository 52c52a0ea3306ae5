/// <summary>
/// The four arthur classes, numbered to match JOB_TYPE (SkillCsvData casts one to the other):
/// NULL is 0 and MERCENARY..SINGER are 1..4, so type i reads slot i-1 of the Const.ARTHUR_TYPE_MAX
/// per-class tables and bit i of ArthurTypeMask. sizeof_ARTHUR_TYPE (5) bounds the classes and
/// also serves as the "all classes" value.
/// </summary>
public enum ARTHUR_TYPE
{
	NULL,
	MERCENARY,		// 傭兵
	MILLIONAIRE,	// 金持ち
	THIEF,			// 盗賊
	SINGER,			// 歌手
	sizeof_ARTHUR_TYPE,

	/// <summary>No class; the same value as NULL.</summary>
	NONE = NULL,
	/// <summary>Every class; the same value as the bound sizeof_ARTHUR_TYPE, as the "All" buttons use it.</summary>
	ALL = sizeof_ARTHUR_TYPE,
}
