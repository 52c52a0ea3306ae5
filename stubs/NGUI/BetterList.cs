// Stand-in for the UI kit's growable list (NGUI BetterList); a plain list callers can walk with foreach.
using System.Collections.Generic;

public class BetterList<T>
{
	readonly List<T> mList = new List<T>();

	public void Add(T item)
	{
		mList.Add(item);
	}

	public IEnumerator<T> GetEnumerator()
	{
		return mList.GetEnumerator();
	}
}
