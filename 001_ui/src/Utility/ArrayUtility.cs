/*
 * True for a null array or one of Length 0; usable on any array type.
 */
using System;

namespace Utility
{
	public static class ArrayUtility
	{
		public static bool isNullOrEmpty(this Array array)
		{
			if (array == null || array.Length == 0)
			{
				return true;
			}
			return false;
		}
	}
}
