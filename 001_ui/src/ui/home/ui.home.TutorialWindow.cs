/*
 * Tutorial popup that opens a message window and pages through navigation comments. Initialization
 * counts as done only once both the base window and the reward display's icons are ready;
 * OnCompleteInitializeCallback fires when the icons arrive. When the open animation ends, the
 * first comment is shown. After that, each input press either finishes the current message or
 * advances, and the press after the last comment closes the window. SetCommentTexts must supply
 * the comments before the window opens.
 */
using System;
using proto;
using UnityEngine;
using ui.cmn;

namespace ui.home
{
    public class TutorialWindow : CmnWindowBase
    {
        [SerializeField] private UILabel tutorialText;
        [SerializeField] private HomePopupMessageWindow messageWindow;
        [SerializeField] private TutorialRewardDisp rewardDisp;
        [SerializeField] private Animation rewardGetAnimation;
        [SerializeField] private GameObject closeButtonObject;

        /// <summary>
        /// Raised when TutorialRewardDisp reports its icons are loaded; the empty delegate avoids
        /// null checks.
        /// </summary>
        public event Action OnCompleteInitializeCallback = delegate { };
        private bool isOpenComplete = false;
        private string[] naviComments = null;
        private int naviCommentIndex = 0;
        private GameObject clearEffect = null;
        private bool isInitializedRewardDisp = false;

        public override string InAnimationName()
        {
            return "Cmn_Scale_In_01";
        }

        public override string OutAnimationName()
        {
            return "Cmn_Scale_Out_01";
        }

        protected override bool DoInitialize()
        {
            rewardDisp.OnLoadedIconCallback += () =>
            {
                isInitializedRewardDisp = true;
                OnCompleteInitializeCallback();
            };

            rewardGetAnimation.gameObject.SetActive(false);
            closeButtonObject.SetActive(false);
            endedOpenAnimationFunc += OnEndedOpenAnimation;
            // The close hook lets the message window finish its own closing.
            endedCloseAnimationFunc += () => { messageWindow.closeEnded(); };

            return true;
        }

        public bool isInitialize
        {
            get { return (isInitialized && isInitializedRewardDisp); }
        }

        protected override void DoOpen()
        {
            messageWindow.open();
        }

        protected override void DoClose()
        {
            isOpenComplete = false;
        }

        protected override void DoNotifyBack()
        {
            OnCloseButton(null);
        }

        /// <summary>
        /// Input is ignored until comments are set and the open animation has ended.
        /// </summary>
        private void Update()
        {
            if (naviComments == null) return;
            if (!isOpenComplete) return;

            if (TSingleton<InputMgr>.Instance.isPush())
            {
                bool is_change_text = false;
                // When the current message has finished displaying, a press moves to the next
                // comment.
                if (messageWindow.isMsgDispEnd())
                {
                    naviCommentIndex++;
                    is_change_text = true;
                }

                // With three comments, the press after the third finishes raises the index to 3
                // and closes the window instead of reading past the end.
                if (messageWindow.isMsgDispEnd() && naviCommentIndex >= naviComments.Length)
                {
                    OnCloseButton(null);
                }
                else
                {
                    if (is_change_text)
                    {
                        messageWindow.setMsg(StrTable.convTag(naviComments[naviCommentIndex]));
                    }
                    messageWindow.onClick();
                }
            }
        }

        /// <summary>
        /// Resets to the first comment each time the window opens; naviComments must already be set
        /// here.
        /// </summary>
        private void OnEndedOpenAnimation()
        {
            isOpenComplete = true;
            messageWindow.openEnded();
            naviCommentIndex = 0;

            messageWindow.setMsg(StrTable.convTag(naviComments[naviCommentIndex]));
        }

        public void SetTutorialText(string text)
        {
            tutorialText.text = StrTable.convTag(text);
        }

        public void SetRewardInfo(RewardInfo reward_info, long tutorial_id)
        {
            rewardDisp.SetRewardInfo(reward_info, tutorial_id);
        }

        public void PlayClearEffect()
        {
            rewardGetAnimation.gameObject.SetActive(true);
            rewardGetAnimation.Play("Home_Get_In_01");
            TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_LoginBonus01", Global.ANCHOR.C, Global.LAYER.FX2, 0.0f, delegate (GameObject effect_obj)
            {
                clearEffect = effect_obj;
            });
        }

        /// <summary>
        /// A null array is logged and ignored, leaving earlier comments in place.
        /// </summary>
        public void SetCommentTexts(string[] comment_texts)
        {
            if(comment_texts == null)
            {
                Dbg.LogError("comment_texts is null");
                return;
            }

            naviComments = comment_texts;

        }


        private void OnCloseButton(GameObject obj)
        {
            Close();
        }

        /// <summary>
        /// Destroys the clear effect created by PlayClearEffect, if its load has finished.
        /// </summary>
        protected override void DoDestroy()
        {
            GameObject.Destroy(clearEffect);
        }
    }

}
