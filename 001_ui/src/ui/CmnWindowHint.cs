/*
 * Pause window for team battles that shows the current boss hint and turn, and lays out the retire
 * and challenge buttons by whether a challenge is available. Awake records both buttons' positions
 * so updateDisplay can restore or recentre them on each refresh. Pressing challenge re-asks the
 * server first. It then opens the challenge confirm window, creating it asynchronously if it does
 * not exist yet, and closes this pause window before showing it.
 */
using UnityEngine;
using proto;
using battle;

namespace ui
{
    namespace cmn
    {
        public class CmnWindowHint : CmnWindowPause
        {
            //--------------------------------------------------
            // inspector
            //--------------------------------------------------
            [SerializeField]
            private UILabel m_hint_lbl = null;
            [SerializeField]
            private UILabel m_turn_lbl = null;
            [SerializeField]
            private GameObject m_retire_btn = null;
            [SerializeField]
            private GameObject m_challenge_btn = null;


            private Vector3 def_retire_pos = Vector3.zero;
            private Vector3 def_challenge_pos = Vector3.zero;

            //--------------------------------------------------

            protected override void Awake()
            {
                // retireボタンの位置をstoreしておく
                def_retire_pos = m_retire_btn.transform.localPosition;
                // Both positions are recorded once, before base.Awake runs; updateDisplay moves
                // the retire button, so these fields are the only record of the default layout.
                def_challenge_pos = m_challenge_btn.transform.localPosition;
                base.Awake();
            }

            protected override void updateDisplay()
            {
                base.updateDisplay();

                TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
                TeamBattleBossInfo bi = mgr.mbossInfo;
                // The hint passes through tag conversion and then hint colouring before display.
                m_hint_lbl.text = StrTable.BattleHintAutoColor(StrTable.convTag(bi.hint));

                // ターン数　まだデバッグ表示様
                if (m_turn_lbl)
                    m_turn_lbl.text = TSingleton<BattleParamMgr>.instance.turn.ToString();

                // 次にチャレンジする権利がある？
                if (bi.challenge != null)
                {
                    // With a challenge, both buttons return to their recorded places, undoing any
                    // centring from an earlier refresh.
                    m_challenge_btn.SetActive(true);
                    m_challenge_btn.transform.localPosition = def_challenge_pos;
                    m_retire_btn.transform.localPosition = def_retire_pos;
                }
                else
                {
                    // 常に中央にしておく
                    float xpos = 0.0f;
                    var ret_x = def_retire_pos.x;
                    var challenge_x = def_challenge_pos.x;
                    // Midpoint of the two recorded x values; for example, retire at 200 and
                    // challenge at -200 gives 200 - 400 / 2 = 0, so the lone retire button sits
                    // where the pair was centred.
                    xpos = ret_x - ((ret_x - challenge_x) / 2.0f);
                    m_retire_btn.transform.localPosition = new Vector3(xpos, def_retire_pos.y, def_retire_pos.z);
                    // keep def
                    m_challenge_btn.SetActive(false);
                }
            }

            void onChallengeConfirmClick()
            {
                // Set before the request so the guard is already in place while the response is
                // awaited.
                m_is_timescale_guard = true;

                TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
                TeamBattleBossInfo bi = mgr.mbossInfo;
                // チャレンジ有無、通知前に再確認したい
                TSingleton<TeamBtMgr>.instance.ChallengeShowSend(bi.bossid, (res) =>
                {
                    // A negative result code opens the standard error dialog and stops; no window
                    // is opened.
                    if (res.res_code < 0)
                    {
                        // let exit
                        TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref res, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                        return;
                    }
                    ChallengeShowReceiveData challeng_info = TSingleton<TeamBtMgr>.instance.mchallenge;
                    if (challeng_info == null || challeng_info.infos == null)
                        return;

                    // The confirm window is a single instance, created under the centre anchor
                    // only when missing; a null result from the async creation opens nothing.
                    if (CmnChallengeConfirmWindow.instance == null)
                    {
                        UIMgr.create2DAsync("Cmn_ChallengeConfirmWindow", Global.getAnchor(Global.ANCHOR.C).transform, (o)=>{
                            if (o == null)
                                return;
                            OnOpenChallengeConfirmWindow();
                        }, this);
                    }
                    else
                    {
                        OnOpenChallengeConfirmWindow();
                    }
                });
            }

            private void OnOpenChallengeConfirmWindow()
            {
                // ポーズは閉じておく
                Close();
                // The pause window is closed before the confirm window is activated and opened.
                CmnChallengeConfirmWindow.instance.gameObject.SetActive(true);
                CmnChallengeConfirmWindow.instance.Open();
            }
        }
	}
}
