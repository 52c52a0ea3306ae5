/*
 * Drives one row of a picker list on the sub-story screen. Awake resolves the scene's StSubSl
 * component through the GameObject named "Instance", then this row's text label and background
 * sprite, then the picker under that component's StSubSlMainList. Selecting or clicking a row
 * writes its m_index into the StoryMgr singleton's SubCharaIndex. A click also plays the decide
 * sound and calls SubStoryMainPanelClick on the scene. Every event and refresh ends in
 * PanelSelect, which swaps the background sprite by comparing m_index with the picker's selected
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

using picker = ui.common.DynamicPicker;

/// <summary>
/// ストーリーリスト用アイテムのアイテム
/// </summary>
public class StSubSl_MainListItem : ui.common.DynamicPickerItem
{
	
	StSubSl					m_instance;
	private UISprite		btnBase;		// ボタンの背景
	private UILabel			labelText;		// ボタンのテキスト
    public  GameObject      New_icon;       // New表記のアイコン
    public  GameObject      Clear_icon;     // クリア済み表記のアイコン
    ui.common.DynamicPicker sMainList;		// メインの描画リスト
    List<string>            panelList = new List<string>();					// 画像差し替え用文字列リスト

#region 基本処理(Awake,OnClickなど) *必要に応じて書き換える

	protected override void Awake()
	{
		base.Awake();
		
		// 大元のシーンスクリプトのインスタンスを取得
		GameObject	obj = GameObject.Find( "Instance" );
		// Awake needs a GameObject named "Instance" carrying StSubSl; if Find returns null, this
		// line throws and the lookups below never run.
		m_instance = obj.GetComponent<StSubSl>();
		
		// テキストのラベルを取得
		Transform	setTrans = gameObject.transform.FindChild( "Label_Text" );
		if (setTrans != null)
		{
			labelText = setTrans.GetComponent<UILabel>();
			setTrans = null;
		}
		// 文字を書くための背景画像を取得
		setTrans = gameObject.transform.FindChild( "Base" );
		if (setTrans != null)
		{
			btnBase = setTrans.GetComponent<UISprite>();
			setTrans = null;
		}
		// 一覧の取得
		setTrans = m_instance.StSubSlMainList.transform.Find( "DynamicPicker" );
		if (setTrans != null)
		{
			sMainList = setTrans.GetComponent<ui.common.DynamicPicker>();
			setTrans = null;
		}
		// 切り替えに使用する配列の初期化
		this.panelList.Add("ListBase11_00");
		this.panelList.Add("ListBase11_01");
	}

    /// <summary>
	/// 選択を取った時の選択状態の切り替え
	/// </summary>
    /// <param name="isSelect"></param>
    public override void notifySelect(bool isSelect)
    {
        base.notifySelect(isSelect);
        if (isSelect)
        {
            StoryMgr instance = TSingleton<StoryMgr>.Instance;
            // Only gaining selection writes the index; losing it leaves SubCharaIndex at whatever
            // row wrote it last.
            instance.SubCharaIndex = m_index;
        }

        PanelSelect();
    }

    /// <summary>
    /// クリックされた時の処理
    /// </summary>
    public override void notifyClick(bool isClick)
    {
        base.notifyClick(isClick);

        // 選択されている時の処理
        if (isClick)
        {
            // 保持しているシーン番号の切り替え
            StoryMgr instance = TSingleton<StoryMgr>.Instance;
            // The index is stored before SubStoryMainPanelClick runs, so the scene handler sees
            // this row's index.
            instance.SubCharaIndex = m_index;

            // シーンの切り替え
            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
            m_instance.SubStoryMainPanelClick();
        }

        PanelSelect();
    }

    /// <summary>
    /// 選択アイテムの変更チェック処理
    /// </summary>
    protected override bool updateItem()
	{
        // 大元のエピソードリスト情報を参照する
        var instance = TSingleton<StoryMgr>.Instance;
        var recvData = instance.SubShowData;
        if ( recvData == null ) return false;	// MainListの最大数を参照する値がNullだった場合は抜ける

        // カウンターに対して参照できる情報があるか確認
        if ( m_index >= recvData.characters.Length ) return false;

        // 描画すべきリストを展開し...
		string	name = string.Empty;

		// 文字を張り付ける
		labelText.text = name;

        // 切り替え
        this.PanelSelect();
		// Reached only when the row has data; e.g. with 3 characters, rows 0 to 2 return true here
		// and row 3 returns false above.
		return true;
	}

#endregion	// 基本処理(Awake,OnClickなど) *必要に応じて書き換える

	/// <summary>
	/// パネル切り替え用メソッド
	/// </summary>
	private void PanelSelect()
    {
        // The highlight follows the picker's own item_select_index, not the SubCharaIndex stored
        // in StoryMgr.
        if (m_index == this.sMainList.item_select_index )
        {
            // 選択されている時
            this.btnBase.spriteName = this.panelList[1];
        }
        else
        {
            // 選択されていない時
            this.btnBase.spriteName = this.panelList[0];
        }
    }

}
