/*
 * Shows the three unlock requirements of a support deck slot (player level, card collection value
 * and gold), each colored white when met and red when not. set reads the slot's unlock data for
 * the given index, checks each requirement against the player's current values, and writes the
 * required amount into the matching label; the single button only closes the window.
 */
using UnityEngine;
using proto;
using ui.common;
using ui.cmn;

namespace ui.decksl
{
  /**	スロット解放条件　詳細ウィンドウ */
  public class DeckSlSupportWindow02 : ui.cmn.CmnWindowBase
  {
    //	色
    static readonly UnityEngine.Color REQUIREMENT_CLEAR_COLOR		= UnityEngine.Color.white;
    static readonly UnityEngine.Color REQUIREMENT_NOTCLEAR_COLOR	= UnityEngine.Color.red;
    /** タイトルのラベル	*/
    [SerializeField]
    protected UILabel				m_title_lbl;
    /** 解放条件１のラベル */
    [SerializeField]
    protected UILabel				m_req00_lbl;
    /** 解放条件２のラベル */
    [SerializeField]
    protected UILabel				m_req01_lbl;
    /** 解放条件３のラベル */
    [SerializeField]
    protected UILabel				m_req02_lbl;
    /** ボタンのラベル		*/
    [SerializeField]
    protected UILabel				m_btn_lbl;

    //-----------------------------------------------------------.
    //	外部からの操作
    //-----------------------------------------------------------.
    //	設定
    public void set( int nSlotIndex )
    {
      // nSlotIndex must select an existing unlock entry, since its fields are read directly below.
      var csvData = TSingleton<SupportDeckSlotUnlockDataContainer>.instance.getSupportDeckSlotUnlockCsvDataForIndex( nSlotIndex );
      // Sized by the Unknown enum value so every requirement type below it has a slot; entries not
      // set here stay false.
      bool[]	bClear = new bool[(int)SupportDeckSlotUnlockCsvData.RequirementType.Unknown];
      proto.UserInfo info = TSingleton<GameMgr>.instance.player_info;
      bClear[(int)SupportDeckSlotUnlockCsvData.RequirementType.Level]					= csvData.isClearLv( info.lv );
      // The card collection requirement is checked against CardClMgr's restoration_num.
      bClear[(int)SupportDeckSlotUnlockCsvData.RequirementType.CardCollectionValue]		= csvData.isClearCardCollection( TSingleton<CardClMgr>.instance.restoration_num );
      bClear[(int)SupportDeckSlotUnlockCsvData.RequirementType.GameMoney]				= csvData.isClearGold( info.gold );

      // Each label shows the required value from the slot data, not the player's current value.
      m_req00_lbl.text = StrTable.format( StrTable.MAIN_ID.DECK, 330, 11, csvData.lv );
      m_req00_lbl.color = ( ( bClear[(int)SupportDeckSlotUnlockCsvData.RequirementType.Level]==true ) ? REQUIREMENT_CLEAR_COLOR : REQUIREMENT_NOTCLEAR_COLOR );
      m_req01_lbl.text = StrTable.format( StrTable.MAIN_ID.DECK, 330, 12, csvData.card_collection_num );
      m_req01_lbl.color = ( ( bClear[(int)SupportDeckSlotUnlockCsvData.RequirementType.CardCollectionValue]==true ) ? REQUIREMENT_CLEAR_COLOR : REQUIREMENT_NOTCLEAR_COLOR );
      m_req02_lbl.text = StrTable.format( StrTable.MAIN_ID.DECK, 330, 13, csvData.gold );
      m_req02_lbl.color = ( ( bClear[(int)SupportDeckSlotUnlockCsvData.RequirementType.GameMoney]==true ) ? REQUIREMENT_CLEAR_COLOR : REQUIREMENT_NOTCLEAR_COLOR );
    }
    //-----------------------------------------------------------.
    //	ボタンコールバック
    //-----------------------------------------------------------.
    /** ボタンコールバック	*/
    public void onButton()
    {
      Close();
    }

    protected override bool DoInitialize()
    {
      m_title_lbl.text	= StrTable.format( StrTable.MAIN_ID.DECK, 330, 10 );
      m_btn_lbl.text		= StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 12 );
      return true;
    }
  }
}
