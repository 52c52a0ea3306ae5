// Stand-in for the UI kit's math helpers (NGUIMath); only the pixel-to-texture-coordinate conversion.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>A rect in pixels (y down from the top) as texture coordinates (0..1, y up from the bottom).</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		Rect final = rect;
		if (width != 0f && height != 0f)
		{
			final.xMin = rect.xMin / width;
			final.xMax = rect.xMax / width;
			final.yMin = 1f - rect.yMax / height;
			final.yMax = 1f - rect.yMin / height;
		}
		return final;
	}
}
