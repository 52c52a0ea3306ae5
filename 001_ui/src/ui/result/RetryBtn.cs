/*
 * Shows the retry or replay buttons on the result screen and forwards presses to the Result scene.
 * ButtonType picks which button objects are active, and uiInOut plays the in or out animation and
 * turns the click collider on or off. Presses are acted on only after the animation ends and while
 * the collider is enabled.
 */
using UnityEngine;
using menu;

namespace ui.result
{
    public class RetryBtn : TMonoBehaviourSingleton<RetryBtn>
    {
        public enum BtnType
        {
            None,
            Explore,
            PvP
        }

        [SerializeField]
        private GameObject ExploreRetryBtnObj;

        [SerializeField]
        private GameObject PvPRetryBtnObj;

        [SerializeField]
        private GameObject PvPReplayBtnObj;

        private BtnType _btnType;

        private BoxCollider m_collider;

        private const string UI_IN02_ANIM00_NAME = "Cmn_Std_In02_00";

        private const string UI_OUT02_ANIM00_NAME = "Cmn_Std_Out02_00";

        public BtnType ButtonType
        {
            get { return _btnType; }
            // Only a changed value refreshes the objects, so setting the current value leaves them
            // as they are.
            set
            {
                if (_btnType != value)
                {
                    _btnType = value;
                    updateBtn();
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            m_collider = GetComponentInChildren<BoxCollider>();
            // Clicks are ignored until uiInOut(true) enables the collider.
            m_collider.enabled = false;
        }

        private void updateBtn()
        {
            if (ExploreRetryBtnObj != null)
            {
                ExploreRetryBtnObj.SetActive(ButtonType == BtnType.Explore);
            }

            if (PvPRetryBtnObj != null)
            {
                PvPRetryBtnObj.SetActive(ButtonType == BtnType.PvP);
            }

            if (PvPReplayBtnObj != null)
            {
                PvPReplayBtnObj.SetActive(ButtonType == BtnType.PvP);
            }
        }

        public void uiInOut(bool a)
        {
            m_collider.enabled = a;
            GetComponent<Animation>().Stop();
            if (a)
            {
                GetComponent<Animation>().Play("Cmn_Std_In02_00");
            }
            else
            {
                GetComponent<Animation>().Play("Cmn_Std_Out02_00");
            }
        }

        public bool isAnimEnd()
        {
            return !GetComponent<Animation>().isPlaying;
        }

        public void onClickRetry()
        {
            // For PvP, a false checkInfo drops the press silently. A true timeDetermination shows
            // an error with the remaining minutes and, when the error is closed, sends the player
            // home without retrying.
            if (PvPRetryBtnObj.activeInHierarchy)
            {
                if (!TSingleton<PvPMgr>.Instance.pvpShowData.pvp_reset.checkInfo())
                {
                    return;
                }

                if (TSingleton<PvPMgr>.Instance.pvpShowData.pvp_reset.timeDetermination())
                {
                    TSingleton<DialogMgr>.Instance.openErrorDialog(StrTable.format(StrTable.MAIN_ID.PVP, 20,
                            5, TSingleton<PvPMgr>.Instance.pvpShowData.pvp_reset.remainingTime().Minute.ToString()),
                        delegate
                        {
                            TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
                        });
                    return;
                }
            }

            if (isAnimEnd() && m_collider.enabled)
            {
                // Disabling the collider before forwarding makes any second press ignored, so
                // onRetry runs once each time the buttons come in.
                m_collider.enabled = false;
                TSceneBaseBehaviourSingleton<Result>.Instance.onRetry();
            }
        }

        public void onClickReplay()
        {
            if (isAnimEnd() && m_collider.enabled)
            {
                m_collider.enabled = false;
                TSceneBaseBehaviourSingleton<Result>.Instance.onReplay();
            }
        }
    }
}
