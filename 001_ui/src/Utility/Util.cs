/*
 * Compares two arrays element by element, treating two null arrays as equal.
 */
using System;
using System.Linq;

namespace Utility
{
	public class Util
	{
	    public Util()
	    {
	    }
	
	    /// <summary>
	    /// 配列同士の内容が一致しているかを判断する。
	    /// </summary>
	    /// <param name="a">Array.</param>
	    /// <param name="b">Array.</param>
	    /// <typeparam name="T">任意の型.</typeparam>
	    public static bool Equals<T>(T[] a, T[] b) 
	    {
	        // Two null arrays are equal, and one null array is not equal to a non-null one.
	        // Otherwise SequenceEqual compares length and order using default equality, so {1,2}
	        // and {2,1} differ.
	        if (a == null || b == null)
	        {
	            if (a != b) { return false; }
	        }
	        else
	        {
	            if (!a.SequenceEqual(b)) { return false; }
	        }
	
	        return true;
	    }
	}
}
