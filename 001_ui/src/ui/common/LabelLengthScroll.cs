/*
 * Sizes this clip's vertical scroll from the label text's line count, using the first clip item's
 * height as the line height.
 */
using UnityEngine;
using System;

namespace ui.common
{
	//Manual Clipスクリプトより改修
	public class LabelLengthScroll : CtrlClip 
	{
		public GameObject Label_Text;
		
		private void Start()
		{
			//引数で指定されたLabelの中身を調べて長さをセット
			//Labelの文字列が改行で何行に分かれるか取得
			UILabel label			= Label_Text.GetComponent<UILabel>();
			string text				= label.text;
			string[] TextSplit		= text.Split('\n');
			// Line count is the number of '\n'-separated parts; for example, "a\nb\nc" gives 3.
			float row				= TextSplit.Length;
			
			//アイテムのサイズを取得
			float char_size_y		= m_items[0].size.y;
			
			//全体の長さを取得
			float sum_size			= row * char_size_y;
			
			//スクロールの移動量を計算する設定
			m_length.y				= sum_size - m_size.y;
			
			//スクロールの長さが0以下だったら0にする
			if(m_length.y < 0){
				// The scrollable distance is the content height minus the view height, clamped at
				// 0. For example, 3 lines of 20 in a 100 view give 60 - 100 = -40, which becomes
				// 0.
				m_length.y = 0;
			}
			
			//スクロールの初期化
			if((m_scrollbar != null) && m_scrollbar.isDirV())
			{
				// Only a vertical scrollbar is configured: its range is 0 to the content height,
				// and one page equals the view height.
				m_scrollbar.setRange(0,sum_size, false);
				m_scrollbar.setPage(m_size.y, false);
			}
		}
	}
}
