/*
 * Confirmation window for unlocking a support deck slot: set fills in the title for the given
 * arthur type, the required gold from the slot unlock data for slot_idx, and the player's current
 * gold. The left button sends the unlock request for the stored arthur type and closes; the right
 * button only closes.
 */
using System;
using proto;
using ui.common;
using ui.cmn;

namespace ui.decksl {
public class DeckSlSupportWindow01 : CmnWindowBase {
  [UnityEngine.SerializeField]
  UILabel m_basetitle_lbl;  // タイトルのラベル.
  [UnityEngine.SerializeField]
  UILabel m_goldtitle_lbl;  // ゲームマネータイトルのラベル.
  [UnityEngine.SerializeField]
  UILabel m_need_gold_lbl;  // 必要ゲームマネーのラベル.
  [UnityEngine.SerializeField]
  UILabel m_have_gold_lbl;  // 所持ゲームマネーのラベル.
  [UnityEngine.SerializeField]
  UILabel m_lbtn_lbl;       // 左ボタンのラベル.
  [UnityEngine.SerializeField]
  UILabel m_rbtn_lbl;       // 右ボタンのラベル.

  /// <summary>
  /// Stored by set and read by onLeftButton, so set must be called before the left button can be
  /// pressed.
  /// </summary>
  ARTHUR_TYPE m_arthur_type; // アーサータイプ.

  //------------------------------------------------------------.
  // 設定系.
  //------------------------------------------------------------。
  /** 設定 */
  public void set(ARTHUR_TYPE Type, int slot_idx)
  {
    m_arthur_type = Type;

    m_goldtitle_lbl.text = StrTable.format(
        StrTable.MAIN_ID.DECK, 330, 1,	//サポートデッキスロット解放
        StrTable.getString(StrTable.MAIN_ID.ARTHUR, 0, (int)m_arthur_type));

    // 必要ゲームマネー.
    SupportDeckSlotUnlockCsvData check_data = TSingleton<SupportDeckSlotUnlockDataContainer>.instance.getSupportDeckSlotUnlockCsvDataForIndex(slot_idx);

    // 所持しているゲームマネー
    UserInfo user_info = TSingleton<GameMgr>.instance.player_info;

    // slot_idx is used only to look up the price shown here; the unlock request carries the arthur
    // type alone.
    m_need_gold_lbl.text = StrTable.format(
        StrTable.MAIN_ID.DECK, 330, 2,
        check_data.gold);

    m_have_gold_lbl.text = StrTable.format(
        StrTable.MAIN_ID.DECK, 330, 3,
        user_info.gold);
  }

  //------------------------------------------------------------.
  // ボタンコールバック系.
  //------------------------------------------------------------。
  /** 左ボタンコールバック */
  public void onLeftButton()
  {
    // スロットの解放.
    TSingleton<CardMgr>.instance.SupportCardSlotUnlockSend(m_arthur_type);

    // The window closes right after the send, without waiting for a response.
    Close();
  }

  /** 右ボタンコールバック */
  public void onRightButton()
  {
    Close();
  }

  //------------------------------------------------------------.
  // Mono.
  //------------------------------------------------------------。
  /** 初期化 */
  protected override bool DoInitialize()
  {
    m_basetitle_lbl.text = StrTable.format( StrTable.MAIN_ID.DECK, 330,	0 );

    // ボタンの名前.
    m_lbtn_lbl.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0);
    m_rbtn_lbl.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10);

    return true;
  }
}
}
