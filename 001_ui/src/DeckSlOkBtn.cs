/*
 * OK button of deck selection. Awake loads a notice window asynchronously and hides it. onClick
 * first requires the selected Arthur to be unlocked, then requires the selected deck to exist and
 * hold all its cards, and it shows the notice with a matching message when a check fails. Only
 * when both checks pass does it apply the selection to DeckSl and then raise click_callback.
 */
using UnityEngine;

public class DeckSlOkBtn : UI_InOutObject
{
    ui.cmn.CmnWindow06 m_Window;        // ウィンドウ
    public event System.Action click_callback;          // クリック時定義

    /// <summary>
    /// 破棄される直前
    /// </summary>
    protected override void OnDestroy()
    {
        if (m_Window != null)
        {
            // The notice window is created as its own object, so it is destroyed here along with
            // the button.
            UnityEngine.Object.Destroy(m_Window.gameObject);
            m_Window = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// アウェイク
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // 生成
        // アーサーが未開放をお知らせ
        UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (tObj) =>
        {
            if (tObj == null) { return; }
            m_Window = tObj.GetComponent<ui.cmn.CmnWindow06>();
            if (m_Window != null)
            {
                m_Window.SetTitleText(StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 14 ));              // タイトル[お知らせ]
                m_Window.SetCenterButtonText(StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 12 ));        // OKボタン[OK]
                // Its only button just closes the window, so the same instance is reused for each
                // message.
                m_Window.onCenterButtonFunc += () =>
                {
                    m_Window.Close();       // 消す
                };
            }
            // Hidden right after creation, even if it lacks the window component; it is shown only
            // through m_Window.Open.
            tObj.SetActive(false);                   // 消しておく
        }, this);
    }

    /// <summary>
    /// クリック時
    /// </summary>
    public void onClick()
    {
        // onClick checks m_Window for null, since the async window creation may not have
        // finished yet.
        DeckSl deckSL = TSceneBaseBehaviourSingleton<DeckSl>.instance;

        // ロックされていたら終了
        if ( deckSL.IsUnlockArthur( deckSL.SelectedArthurType ) == false )
        {
            // アーサー未開放
            if (m_Window != null)
            {
                m_Window.SetBodyText( StrTable.getString( StrTable.MAIN_ID.DECK, 100, 2 ) );
                m_Window.Open();
            }
            return;
        }

        // アーサー札あるのでチェック
        proto.DeckInfo deckInfo = deckSL.GetDeckInfoProxy( deckSL.SelectedArthurType, deckSL.SelectedDeckIndex );
        if ( deckInfo == null || DeckChecker.HasCardOfAll( deckInfo ) == false )
        {
            // デッキ編成できていない
            if (m_Window != null)
            {
                m_Window.SetBodyText( StrTable.getString( StrTable.MAIN_ID.DECK, 100, 3 ) );          // アーサー残り空き札あり
                m_Window.Open();
            }
            return;
        }

        // スタートに情報を反映
        deckSL.ApplySelectData();

        // クリック
        if (click_callback != null)
        {
            click_callback();
        }
    }
}
