/*
 * Room setup button that stays active only in scene 29. Its first click loads the room setup
 * screen asynchronously, later clicks reopen that same instance, and the screen is destroyed
 * together with the button.
 */
using UnityEngine;

public class DeckSlRmSetupBtn : INSMonoBehaviour
{
    private TeamSlStRmSetup m_RmSetupPrgCcs;              // 部屋セットアップ画面の画面

    /// <summary>
    /// 破棄される直前
    /// </summary>
    protected override void OnDestroy()
    {
        if ( this.m_RmSetupPrgCcs != null )
        {
            // The setup screen is a separate object, so it is destroyed here explicitly.
            UnityEngine.Object.Destroy(m_RmSetupPrgCcs.gameObject);
            m_RmSetupPrgCcs = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected void Awake()
    {
        // 特定のシーンでのみ表示する
        if ( TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID != 29 )
        {
            this.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// 部屋セットアッ画面を開く
    /// </summary>
    void OnClickSetup()
    {
        // 画面のインスタンスを作成
        if ( m_RmSetupPrgCcs == null )
        {
            ScreenEffectMgr effectMgr = TSingleton<ScreenEffectMgr>.instance;
            // The wall goes up before the asynchronous load and comes down first thing in the
            // callback, even when loading fails and tObj is null.
            effectMgr.createWall();

            UIMgr.create2DAsync( "TeamSlSt_RoomSetup", Global.ANCHOR.C, Global.LAYER.N, ( tObj ) =>
            {
                effectMgr.clearCreateWall();

                if ( tObj == null ) { return; }

                m_RmSetupPrgCcs = tObj.GetComponent<TeamSlStRmSetup>();
                m_RmSetupPrgCcs.Open();
            }, this );
        }
        else
        {
            this.m_RmSetupPrgCcs.Open();
        }
    }
}
