/*
 * Scans a string one character at a time and collects each run of digits, together with any dots
 * inside the run, as text along with the index where the run starts. Results come back in the
 * order they appear in the string.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// テキスト加工に関する汎用クラス。
/// </summary>
public static class TextProcessor
{
	/// <summary>
	/// 文字列の中から数値をを抜き取る。
	/// 数値の先頭にマイナス記号がついていた場合でも、マイナスの数値として取り出さない。
	/// テキスト中の小数点は特に値に加工を加えずそのまま抜き取る。
	/// </summary>
	/// <param name="base_str">処理を行う文字列</param>
	public static List<ExtractInfo> NumbersExtraction(string base_str)
	{
		List<ExtractInfo> ret = new List<ExtractInfo>();
		StringBuilder sb = new StringBuilder();
		int extractBeginIndex = 0;
		bool isExtract = false;

		for (int i = 0; i < base_str.Length; i++)
		{
			int digit = 0;

			// A dot is only accepted once a digit has started a run, so a leading '.' or '-' is
			// never captured. For "a-1.5.b" the result is "1.5." at index 2.
			if(int.TryParse(base_str[i].ToString(), out digit) || (isExtract && base_str[i] == '.'))
			{
				if(!isExtract)
				{
					extractBeginIndex = i;
				}

				isExtract = true;
				sb.Append(base_str[i]);
			}
			else
			{
				if(isExtract)
				{
					ret.Add(new ExtractInfo { begin_index = extractBeginIndex, extract_text = sb.ToString() });
					// Clearing the builder lets it be reused for the next run.
					sb.Length = 0;
				}

				isExtract = false;
			}
		}

		//ループを抜ける時点でextractがtrueの場合の対応
		if(isExtract)
		{
			ret.Add(new ExtractInfo { begin_index = extractBeginIndex, extract_text = sb.ToString() });
			sb.Length = 0;
		}

		return ret;
	}

	/// <summary>
	/// One extracted run: begin_index is the position of its first character in the source string,
	/// and extract_text is the text exactly as it appears there.
	/// </summary>
	public class ExtractInfo
	{
		public	int		begin_index;
		public	string	extract_text;
	}
}
