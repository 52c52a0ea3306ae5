using System;
using UnityEngine;
using ui.cmn;

/// <summary>
/// ページ先送り
/// </summary>
public class CardClJumpWindow : CmnWindowBase
{
	// ======================
	// メンバ
	// ======================
	/// <summary>
	/// 「ページジャンプ」
	/// </summary>
	[SerializeField]
	private UILabel labelTitle;
	/// <summary>
	/// 現在のページ番号
	/// </summary>
	[SerializeField]
	private InputLabel labelPageNum;
	/// <summary>
	/// 最大ページ番号
	/// </summary>
	[SerializeField]
	private UILabel labelPageMax;
	/// <summary>
	/// OKボタン
	/// </summary>
	[SerializeField]
	private UILabel labelButtonOK;
	/// <summary>
	/// キャンセルボタン
	/// </summary>
	[SerializeField]
	private UILabel labelButtonCancel;
	/// <summary>
	/// 入力値
	/// </summary>
	[SerializeField]
	private UIInput labelInput;
	/// <summary>
	/// 渡された情報（ページ番号）を格納
	/// </summary>
	private int pageNum;
	/// <summary>
	/// 渡された情報（最大ページ番号）を格納
	/// </summary>
	private int pageMax = 1;

	// ======================
	// パブリック
	// ======================
	/// <summary>
	/// OKボタンを押した時の処理
	/// </summary>
	public event Action funcOKButton;
	/// <summary>
	/// キャンセルボタンを押した時の処理
	/// </summary>
	public event Action funcCancelButton;

	/// <summary>
	/// 現在のページ番号
	/// </summary>
	public int pageNumber
	{
		get
		{
			return pageNum;
		}
	}

	// ======================
	// プロテクト
	// ======================
	/// <summary>
	/// ウィンドウ内容の初期化
	/// </summary>
	/// <returns>初期化が行われた場合はtrue、行われなかった場合はfalse</returns>
	protected override bool DoInitialize()
	{
		// 「ページジャンプ」
		labelTitle.text = StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.STORY, 50, 0 ) );
		// 「実行する」
		labelButtonOK.text = StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 2 );
		// 「キャンセル」
		labelButtonCancel.text = StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 11 );
		// 「入力値が反映された」
		labelPageNum.me_submit += OnSubmitPageNum;

		return true;
	}

	/// <summary>
	/// ボタンを押した時の処理をすべて解除する
	/// </summary>
	protected override void DoDestroy()
	{
		funcOKButton = null;
		funcCancelButton = null;
	}

	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	protected override void DoOpen()
	{
		// pageNum is 0-based inside the window and shown 1-based to the user.
		labelPageNum.Text = (pageNum + 1).ToString();
		labelPageMax.text = StrTable.format( StrTable.MAIN_ID.COMMON, 10, 1, string.Empty, pageMax.ToString() );

		// 入力できる文字数制限
		int max_digit	= 1;
		int rest			= pageMax;
		// The input length is limited to the digit count of pageMax. For example, 125 pages allows
		// 3 characters.
		while( 10 <= rest ) {
			rest /= 10;
			++max_digit;
		}
		labelInput.maxChars = max_digit;
	}

	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	/// <param name="_pageNum">現在のページ番号</param>
	/// <param name="_pageMax">最大ページ数</param>
	public void Open( int _pageNum, int _pageMax )
	{
		// 開いていたら閉じるまでOpenできない
		if( isOpen ) {
			return;
		}
		// 先送りするページ数を格納
		pageNum = _pageNum;
		pageMax = _pageMax;
		Open();
	}

	// ======================
	// 入力を受け付けたときの処理
	// ======================
	/// <summary>
	/// 入力値確定時の処理
	/// </summary>
	/// <param name="_input">入力値</param>
	private void OnSubmitPageNum( string _input )
	{
		// 入力値を格納
		int num = Global.parseInt( _input );
		// 有効なページ数の範囲内なら
		if( 0 < num && num <= pageMax ) {
			// 入力値を格納
			pageNum = num - 1;
		}
		labelPageNum.Text = (pageNum + 1).ToString();
	}

	// ======================
	// ボタンが押されたときの処理
	// ======================
	/// <summary>
	/// OKボタンを押したときの処理
	/// </summary>
	private void OnOKButton()
	{
		// The callback runs before Close, so it can read pageNumber while the window is still
		// open.
		if( funcOKButton != null ) {
			// OKボタンを押した時の処理
			funcOKButton();
		}
		Close();
	}

	/// <summary>
	/// canselボタンを押したときの処理
	/// </summary>
	private void OnCancelButton()
	{
		if( funcCancelButton != null ) {
			// ボタンを押した時の処理
			funcCancelButton();
		}
		Close();
	}
}
