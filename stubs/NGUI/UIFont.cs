// Stand-in for the UI kit's bitmap font (NGUI UIFont); measures text by its characters, holds no glyphs.
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
	}

	public enum FontStyle
	{
		Normal,
	}

	/// <summary>
	/// Printed size in units of the font's line height (x: widest line, y: lines). A character
	/// below 0x80 is half as wide as the line height; a full-width one (CJK, full-width forms) is
	/// as wide; the rest (Latin-1, symbols) count wide when ambiguousWide is set.
	/// </summary>
	internal static Vector2 Measure(string text, bool encoding, bool ambiguousWide, float spacingY)
	{
		if (string.IsNullOrEmpty(text)) return new Vector2(0f, 0f);
		if (encoding) text = StripSymbols(text);
		float widest = 0f, x = 0f;
		int lines = 1;
		foreach (char c in text)
		{
			if (c == '\n') { lines++; if (x > widest) widest = x; x = 0f; continue; }
			x += CharWidth(c, ambiguousWide);
		}
		if (x > widest) widest = x;
		return new Vector2(widest, lines + (lines - 1) * spacingY);
	}

	internal static float CharWidth(char c, bool ambiguousWide)
	{
		if (c < 0x80) return 0.5f;
		if (c >= 0x3000 || (c >= 0x1100 && c < 0x1200)) return (c >= 0xFF61 && c <= 0xFFDC) ? 0.5f : 1f;
		return ambiguousWide ? 1f : 0.5f;
	}

	/// <summary>Drops colour codes ([rrggbb], [-]) that the label shows as colour, not text.</summary>
	internal static string StripSymbols(string text)
	{
		if (text == null || text.IndexOf('[') < 0) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				int end = text.IndexOf(']', i);
				if (end == i + 2 && text[i + 1] == '-') { i = end; continue; }
				if (end == i + 7 && IsHex(text, i + 1, 6)) { i = end; continue; }
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsHex(string s, int start, int count)
	{
		for (int i = start; i < start + count; i++)
		{
			if (!System.Uri.IsHexDigit(s[i])) return false;
		}
		return true;
	}

	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		return Measure(text, encoding, true, 0f);
	}

	public Vector2 CalculatePrintedSize(string text, int size, bool encoding)
	{
		return Measure(text, encoding, true, 0f);
	}

	public Vector2 CalculatePrintedSize(string text, int size, FontStyle style)
	{
		return Measure(text, true, true, 0f);
	}

	public Vector2 CalculatePrintedSize(string text, float spacingY, bool keepCrisp)
	{
		return Measure(text, true, true, spacingY);
	}
}
