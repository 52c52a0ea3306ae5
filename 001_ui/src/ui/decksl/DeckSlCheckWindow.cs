/*
 * Shows a message label and a group of configurable buttons, each firing its own optional callback
 * after the window closes. DoInitialize records every button's base sprite color, label color and
 * label effect, and setBtnActive later rebuilds the enabled or dimmed look from those stored
 * values, so it has to run after initialization. setBtnName and setBtnActive ignore indexes
 * outside m_btngrp. The five click handlers each call Close first and only then run their
 * callback, if one is set; the cancel handler only closes.
 */
using System;
using ui.common;
using ui.cmn;

namespace ui.decksl {
public class DeckSlCheckWindow : CmnWindowBase {
  [UnityEngine.SerializeField]
  UILabel m_explan_lbl;                  // 説明文ラベル.
  /// <summary>
  /// Serialized per-button data; the three non-serialized fields are filled at initialization and
  /// serve as the reference look when a button is toggled.
  /// </summary>
  [System.Serializable]
  struct BUTTON_GROUP {
    public  UnityEngine.GameObject btn;  // ボタン.
    public  UILabel labelName;           // 名前ラベル.
    [System.NonSerializedAttribute]
    public UnityEngine.Color colorBaseBtn;             // ボタンの基準色.
    [System.NonSerializedAttribute]
    public UnityEngine.Color colorBaseName;            // 名前ラベルの基準色.
    [System.NonSerializedAttribute]
    public UILabel.Effect effectStyle;                 // 影
  }
  [UnityEngine.SerializeField]
  BUTTON_GROUP[] m_btngrp;                             // ボタンとラベルのグループ.

  /** [01]が押された場合のコールバック */
  public System.Action callback01 {
    get { return _callbackFunc01; }
    set { _callbackFunc01 = value; }
  }
  /** [02]が押された場合のコールバック */
  public System.Action callback02 {
    get { return _callbackFunc02; }
    set { _callbackFunc02 = value; }
  }
  /** [03]が押された場合のコールバック */
  public System.Action callback03 {
    get { return _callbackFunc03; }
    set { _callbackFunc03 = value; }
  }
  /** [04]が押された場合のコールバック */
  public System.Action callback04 {
    get { return _callbackFunc04; }
    set { _callbackFunc04 = value; }
  }
  /** [05]が押された場合のコールバック */
  public System.Action callback05 {
    get { return _callbackFunc05; }
    set { _callbackFunc05 = value; }
  }
  System.Action _callbackFunc01 = null;    // [01]が押された場合のコールバック
  System.Action _callbackFunc02 = null;    // [02]が押された場合のコールバック
  System.Action _callbackFunc03 = null;    // [03]が押された場合のコールバック
  System.Action _callbackFunc04 = null;    // [04]が押された場合のコールバック
  System.Action _callbackFunc05 = null;    // [05]が押された場合のコールバック

  //------------------------------------------------------------.
  // Mono.
  //------------------------------------------------------------。
  /** 初期化 */
  protected override bool DoInitialize() {
    base.DoInitialize();

    for( int i = 0; i < m_btngrp.Length; i++ ) {
      // The sprite is optional; without one, colorBaseBtn keeps its default value and setBtnActive
      // also skips the sprite.
      UISprite sprite = m_btngrp[i].btn.GetComponentInChildren<UISprite>();
      if( sprite != null ){
        m_btngrp[i].colorBaseBtn = sprite.color;
      }
      m_btngrp[i].colorBaseName = m_btngrp[i].labelName.color;
      m_btngrp[i].effectStyle   = m_btngrp[i].labelName.effectStyle;
    }
    return true;
  }

  public void setExplan( string text ) {
    m_explan_lbl.text = text;
  }

  public void setBtnName( int idx, string name ) {
    if( idx < 0 || idx >= m_btngrp.Length ) {
      return; // 配列外.
    }
    m_btngrp[idx].labelName.text = name;
  }

  public void setBtnActive( int idx, bool active ) {
    if( idx < 0 || idx >= m_btngrp.Length ) {
      return; // 配列外.
    }
    //ボタンの有効無効を設定.
    BUTTON_GROUP target = m_btngrp[idx];
    // Inactive buttons use half of each base RGB channel, e.g. a base of (0.8, 0.6, 0.4) becomes
    // (0.4, 0.3, 0.2); active buttons get the base color back. The three-argument Color sets alpha
    // to 1.
    float darker = (active) ? 1.0f : 2.0f;  // 暗くする比率.
    UISprite uisprite = target.btn.GetComponentInChildren<UISprite>();
    if( uisprite != null ){
      uisprite.color = new UnityEngine.Color( target.colorBaseBtn.r / darker, target.colorBaseBtn.g / darker, target.colorBaseBtn.b / darker  );
    }
    // The scale effect and the ButtonEvents component are switched together with the dimmed look.
    target.btn.GetComponent<UIButtonScale>().enabled = active;
    target.btn.GetComponent<ButtonEvents>().enabled = active;

    //名前ラベルの有効無効を設定.
    target.labelName.color = new UnityEngine.Color( target.colorBaseName.r/darker, target.colorBaseName.g/darker, target.colorBaseName.b/darker  );
    // An inactive label loses its effect; the stored style brings it back when the button is
    // reactivated.
    target.labelName.effectStyle = (active) ? m_btngrp[idx].effectStyle : UILabel.Effect.None;
  }

  /** 終了ボタン押下 */
  void onClickCancel() {
    Close();
  }

  /** [01]ボタン押下 */
  void onClick01() {
    Close();

    // コールバックを実行.
    if( callback01 != null ) {
      callback01();
    }
  }
  /** [02]ボタン押下 */
  void onClick02() {
    Close();

    // コールバックを実行.
    if( callback02 != null ) {
      callback02();
    }
  }
  /** [03]ボタン押下 */
  void onClick03() {
    Close();

    // コールバックを実行.
    if( callback03 != null ) {
      callback03();
    }
  }
  /** [04]ボタン押下 */
  void onClick04() {
    Close();

    // コールバックを実行.
    if( callback04 != null ) {
      callback04();
    }
  }
  /** [05]ボタン押下 */
  void onClick05() {
    Close();

    // コールバックを実行.
    if( callback05 != null ) {
      callback05();
    }
  }
}

}
