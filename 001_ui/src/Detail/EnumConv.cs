/*
 * Builds a name-to-value dictionary for enum T once, in the static constructor, so TryParse is an
 * exact, case-sensitive name lookup that returns false for unknown names.
 */
using System;
using System.Collections.Generic;

namespace Detail
{
	internal class EnumConv<T> where T : struct, IConvertible
	{
		private static Dictionary<String, T> dics;

		static EnumConv()
		{
			dics = new Dictionary<string, T>();

			String[] names = Enum.GetNames(typeof(T));
			T[] values = ( T[] )Enum.GetValues(typeof(T));

			dics = new Dictionary<String, T>(names.Length);
			for (int i = 0; i < names.Length; ++i) dics.Add(names[i], values[i]);
		}

		public static bool TryParse(String str, out T value) { return dics.TryGetValue(str, out value); }
	}
}
