/*
 * Age input dialog that lets the user pick a birth year and month in a separate text picker window
 * and reports them as integers. DoInitialize starts creating the picker asynchronously, builds a
 * year list from a fixed oldest year up to the current server year and a month list from 01 to 12,
 * and fills in the notice texts. OnEditYear and OnEditMonth record which field is being edited
 * before opening the picker, so OnPickerDecisionButton knows which label and remembered index to
 * update. Register and cancel both close the window before raising their events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ui.cmn
{
	public class CmnAgeInputWindow : CmnWindowBase
	{
		//-------------------------------------------------------------
		// inspecter設定
		[SerializeField] UILabel titleText;
		[SerializeField] UILabel[] bodyTexts;
		[SerializeField] UILabel yearLabel;
		[SerializeField] UILabel monthLabel;
		// 注意文言
		[SerializeField] UILabel explainLabel;
		/// <summary>
		/// Created asynchronously in DoInitialize on its own top layer rather than as a child, so
		/// DoDestroy destroys it explicitly.
		/// </summary>
		CmnTextPickerWindow selectPickerWindow;
		public event Action<int, int> OnRegisterFunc;
		public event Action OnCancelFunc;

		string[] yearSelectPickerTexts;
		string[] monthSelectPickerTexts;
		int lastYearSelectedIndex;
		int lastMonthSelectedIndex;
		/// <summary>
		/// Years run from oldestYear to the current year inclusive. firstSelectYear is the initial
		/// selection, at index 1970 - 1915 = 55.
		/// </summary>
		readonly int oldestYear = 1915;
		readonly int firstSelectYear = 1970;
		EditType nowEditType;

		public CmnAgeInputWindow() { }

		protected override bool DoInitialize()
		{
			// Keeps initialization open until the picker creation callback calls InitWaitEnd,
			// which it does on both the null and the success path.
			InitWait();

			UIMgr.create2DAsync( 
				"Cmn_WindowPicker",
				Global.ANCHOR.C, Global.LAYER.N_TOP,
				( GameObject go ) =>
				{
					if( go == null )
					{
						InitWaitEnd();
						return;
					}
					selectPickerWindow = go.GetComponent<CmnTextPickerWindow>();
					if( selectPickerWindow != null )
					{
						selectPickerWindow.Initialize();
						selectPickerWindow.OnDecisionButtonFunc +=OnPickerDecisionButton;
					}

					// The picker stays hidden until an edit handler calls OpenWithTextsAndIndex.
					go.SetActive(false);

					InitWaitEnd();
				},
				this
			);

			//--------------------------
			// セレクトピッカーテキスト設定
			// 最古の年から現在の年までを表示できるようにしておく。
			List<string> years = new List<string>();
			DateTime dateTime = TSingleton<SVTime>.instance.GetNow();
			for (int y = oldestYear; y <= dateTime.Year; y++)
			{
				years.Add(y.ToString());
			}
			yearSelectPickerTexts = years.ToArray();

			int targetIndex = Array.FindIndex( yearSelectPickerTexts, str => { return int.Parse(str) == firstSelectYear; } );
			// If no entry matches, the default index 0, the oldest year, is kept.
			if( targetIndex != -1 ) lastYearSelectedIndex = targetIndex;

			List<string> months = new List<string>();
			for (int i = 1; i <= 12; i++)
			{
				months.Add(string.Format("{0:d2}", i));
			}
			monthSelectPickerTexts = months.ToArray();

			titleText.text = StrTable.getString( StrTable.MAIN_ID.SHOP,300,0 );

			for( int i=0; i<bodyTexts.Length; ++i )
			{
				bodyTexts[i].text = StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.SHOP,300,1+i ) );
			}
			string tempStr = StrTable.getString( StrTable.MAIN_ID.SHOP,600,0 );
			if( TSingleton<SettingsMgr>.instance.settings.galbelia )
			{
				// The two amounts are inserted into the notice text with a currency suffix chosen
				// by the galbelia setting.
				tempStr = string.Format( tempStr, "5,000Ｐ","30,000Ｐ" );
			}
			else
			{
				tempStr = string.Format( tempStr, "5,000円","30,000円" );
			}
			explainLabel.text = StrTable.convTag( tempStr );

			// 生年月日を反映しておく。
			yearLabel.text  = yearSelectPickerTexts[lastYearSelectedIndex];
			// lastMonthSelectedIndex starts at 0, so the month label first shows 01.
			monthLabel.text = monthSelectPickerTexts[lastMonthSelectedIndex];

			return true;
		}

		protected override void DoDestroy()
		{
			//-----------------------
			// 子ウィンドウ破棄
			if( selectPickerWindow != null )
			{
				UnityEngine.Object.Destroy( selectPickerWindow.gameObject );
				selectPickerWindow = null;
			}
		}

		void OnEditYear()
		{
			// Must be set before opening, because the shared decision callback uses it to decide
			// which list the returned index refers to.
			nowEditType = EditType.Year;
			selectPickerWindow.OpenWithTextsAndIndex( yearSelectPickerTexts, lastYearSelectedIndex );
		}
		void OnEditMonth()
		{
			nowEditType = EditType.Month;
			selectPickerWindow.OpenWithTextsAndIndex( monthSelectPickerTexts, lastMonthSelectedIndex); 
		}

		/// <summary>
		/// ピッカー選択中、選択内容に応じてLabelのテキストを変更する。
		/// </summary>
		void OnPickerDecisionButton(int index)
		{
			switch (nowEditType)
			{
				case EditType.Year:
					yearLabel.text = yearSelectPickerTexts[index];
					lastYearSelectedIndex = index;
					break;
				case EditType.Month:
					// Parsing and reformatting gives the same two-digit text as the list entry,
					// e.g. 03 stays 03.
					monthLabel.text = string.Format( "{0:d2}", int.Parse(monthSelectPickerTexts[index]) );
					lastMonthSelectedIndex = index;
					break;
			}
		}

		/// <summary>
		/// 送信ボタン
		/// </summary>
		/// <param name="go"></param>
		void OnRegisterButton(GameObject go)
		{
			Close();
			// デリゲートが参照されている場合に実行
			if (OnRegisterFunc != null)
			{
				// The labels only ever hold list entries, so both parse as integers; month 03
				// arrives as 3.
				OnRegisterFunc(int.Parse(yearLabel.text), int.Parse(monthLabel.text));
			}
		}

		/// <summary>
		/// キャンセルボタン
		/// </summary>
		/// <param name="go"></param>
		void OnCancelButton(GameObject go)
		{
			Close();
			// デリゲートが参照されている場合に実行
			if (OnCancelFunc != null)
			{
				OnCancelFunc();
			}
		}

		/// <summary>
		/// アンドロイド戻るボタン処理を受け取る
		/// </summary>
		protected override void DoNotifyBack()
		{
			// Back is handled as cancel, so OnCancelFunc fires as well.
			OnCancelButton( null );
		}

		enum EditType
		{
			Year,
			Month
		}
	}
}
