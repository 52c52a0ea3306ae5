/*
 * Informational window: DoInitialize sets its message and button caption from the string table,
 * and the only button closes it.
 */
using UnityEngine;
using proto;
using ui.common;
using ui.cmn;

namespace ui.decksl
{
  /**	スロット解放実行不可詳細ウィンドウ	*/
  public class DeckSlSupportWindow03 : ui.cmn.CmnWindowBase
  {
    /** テキストのラベル	*/
    [SerializeField]
    protected UILabel				m_text_lbl;
    /** ボタンのラベル		*/
    [SerializeField]
    protected UILabel				m_btn_lbl;

    //-----------------------------------------------------------.
    // ボタンコールバック
    //-----------------------------------------------------------.
    /** ボタンコールバック	*/
    public void onButton()
    {
      Close();
    }

    protected override bool DoInitialize()
    {
      // Both texts are fixed at initialization; nothing else in the class changes them.
      m_text_lbl.text	= StrTable.format( StrTable.MAIN_ID.DECK, 330, 20 );
      m_btn_lbl.text	= StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 12 );
      return true;
    }
  }
}
