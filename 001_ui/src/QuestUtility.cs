/*
 * Maps a feature bit flag to the smallest FEATURE_TYPE value whose bit is set, and returns false
 * paired with ARTHUR_MERCENARY when the flag is zero or no bit matches.
 */
using proto;
using System;

public static class QuestUtility
{
	public static CSharpExtension.Tuple<bool, FEATURE_TYPE> GetFeatureType(long type)
	{
		if(type == 0) {
			return new CSharpExtension.Tuple<bool, FEATURE_TYPE>(false, FEATURE_TYPE.ARTHUR_MERCENARY);
		}

		foreach(int value in Enum.GetValues(typeof(FEATURE_TYPE))) {
			var flag = ((long)1 << value);
			if((flag & type) != 0) {
				return new CSharpExtension.Tuple<bool, FEATURE_TYPE>(true, (FEATURE_TYPE)value);
			}
		}

		return new CSharpExtension.Tuple<bool, FEATURE_TYPE>(false, FEATURE_TYPE.ARTHUR_MERCENARY);
	}
}
