// Stand-in for the UI kit's text widget (NGUI UILabel); keeps text, colours and effect, wraps and measures by character count.
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Outline,
	}

	public enum Overflow
	{
		ShrinkContent,
	}

	public enum Alignment
	{
		Automatic,
	}

	/// <summary>The text as set, before wrapping.</summary>
	public string mText = "";

	[SerializeField] UIFont mFont;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] int mFontSize = 20;
	[SerializeField] int mMaxLineWidth = 0;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] bool mEncoding = true;

	public UIFont.FontStyle fontStyle = UIFont.FontStyle.Normal;
	public UIFont.SymbolStyle symbolStyle = UIFont.SymbolStyle.None;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public Alignment alignment = Alignment.Automatic;
	/// <summary>Counts symbols and accented letters as full width when measuring.</summary>
	public bool ambiguousWidth = true;
	public float effectiveSpacingY = 0f;
	public bool keepCrisp = false;

	string mProcessedText;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText != value) { mText = value; MarkAsChanged(); }
		}
	}

	public UIFont font
	{
		get { return mFont; }
		set { if (mFont != value) { mFont = value; MarkAsChanged(); } }
	}

	public UIFont bitmapFont
	{
		get { return font; }
		set { font = value; }
	}

	public UIFont trueTypeFont
	{
		get { return font; }
		set { font = value; }
	}

	public UILabel cachedLabel
	{
		get { return this; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { if (mFontSize != value) { mFontSize = value; MarkAsChanged(); } }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { if (mEffectStyle != value) { mEffectStyle = value; MarkAsChanged(); } }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { if (!mEffectColor.Equals(value)) { mEffectColor = value; MarkAsChanged(); } }
	}

	/// <summary>The outline's colour, which is the effect colour.</summary>
	public Color outlineColor
	{
		get { return effectColor; }
		set { effectColor = value; }
	}

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { if (mEncoding != value) { mEncoding = value; MarkAsChanged(); } }
	}

	/// <summary>Width in pixels at which lines wrap; 0 for no wrapping.</summary>
	public int maxLineWidth
	{
		get { return mMaxLineWidth; }
		set { if (mMaxLineWidth != value) { mMaxLineWidth = value; MarkAsChanged(); } }
	}

	public int maxWidth
	{
		get { return maxLineWidth; }
		set { maxLineWidth = value; }
	}

	/// <summary>Lines kept after wrapping; 0 for all.</summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { if (mMaxLineCount != value) { mMaxLineCount = value; MarkAsChanged(); } }
	}

	public override void MarkAsChanged()
	{
		mProcessedText = null;
		base.MarkAsChanged();
	}

	/// <summary>The text wrapped at maxLineWidth and cut to maxLineCount lines.</summary>
	public string processedText
	{
		get
		{
			if (mProcessedText == null) mProcessedText = Wrap(mText);
			return mProcessedText;
		}
	}

	public string printedText
	{
		get { return processedText; }
	}

	public string linesText
	{
		get { return processedText; }
	}

	/// <summary>Printed size of the processed text in line heights.</summary>
	public Vector2 relativeSize
	{
		get
		{
			Vector2 size = UIFont.Measure(processedText, mEncoding, ambiguousWidth, effectiveSpacingY);
			if (size.x < 1f) size.x = 1f;
			if (size.y < 1f) size.y = 1f;
			return size;
		}
	}

	public Vector3 localSize
	{
		get { Vector2 s = relativeSize; return new Vector3(s.x, s.y, 1f); }
	}

	public Vector2 CalculatePrintedSize(string value, bool ambiguousWide, Overflow overflow)
	{
		return UIFont.Measure(value, mEncoding, ambiguousWide, effectiveSpacingY);
	}

	string Wrap(string value)
	{
		if (string.IsNullOrEmpty(value)) return "";
		StringBuilder sb = new StringBuilder(value.Length + 8);
		// Widths here come from character classes (UIFont.CharWidth), not from font glyphs as in
		// NGUI; for example, maxLineWidth 200 at fontSize 20 gives a limit of 10 line heights,
		// which is 20 ASCII characters.
		float limit = (mMaxLineWidth > 0 && mFontSize > 0) ? (float)mMaxLineWidth / mFontSize : 0f;
		float x = 0f;
		int lines = 1;
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (mEncoding && c == '[')
			{
				int end = value.IndexOf(']', i);
				if (end > i && UIFont.StripSymbols(value.Substring(i, end - i + 1)).Length == 0)
				{
					sb.Append(value, i, end - i + 1);
					i = end;
					continue;
				}
			}
			if (c == '\n')
			{
				if (mMaxLineCount > 0 && lines >= mMaxLineCount) break;
				sb.Append(c); lines++; x = 0f;
				continue;
			}
			float w = UIFont.CharWidth(c, ambiguousWidth);
			// This breaks at whichever character crosses the limit, even mid-word, where NGUI's
			// wrapper breaks at spaces when it can.
			if (limit > 0f && x > 0f && x + w > limit)
			{
				if (mMaxLineCount > 0 && lines >= mMaxLineCount) break;
				sb.Append('\n'); lines++; x = 0f;
			}
			sb.Append(c);
			x += w;
		}
		return sb.ToString();
	}
}
