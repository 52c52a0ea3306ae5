/*
 * Banner that shows a quest title and hands the quest to a QuestExecutor when clicked.
 * SetQuestInfo must be called before any click, since a click uses both the info and the executor.
 * The open callback fires right after the quest starts. The close callback fires when the executor
 * reports that the quest process has ended, and that handler then unsubscribes itself.
 */
using UnityEngine;
using proto;

namespace ui.common
{
    public class QuestBanner : INSMonoBehaviour
    {
        [SerializeField]
        private UILabel questTitle;

        private QuestReceiveInfo questInfo;

        private QuestExecutor questExecutor;

        public event System.Action OnOpenQuestWindowCallback = () => { };
        public event System.Action OnCloseQuestWindowCallback = () => { };

        public void SetQuestInfo(QuestReceiveInfo _questInfo, QuestExecutor _qe)
        {
            this.questInfo = _questInfo;
            this.questTitle.text = StrTable.convTag(this.questInfo.title);
            this.questExecutor = _qe;
        }

        public void OnClick()
        {
            this.OnClickBanner(null);
        }

        private void OnClickBanner(GameObject obj)
        {
            this.questExecutor.OnEndedQuestProcessFunc += this.OnCompleteQuestProcess;
            this.questExecutor.ExecQuest(this.questInfo);
            this.OnOpenQuestWindowCallback();
        }

        /// <summary>
        /// クエスト終了時の処理
        /// </summary>
        private void OnCompleteQuestProcess()
        {
            this.OnCloseQuestWindowCallback();
            this.questExecutor.OnEndedQuestProcessFunc -= this.OnCompleteQuestProcess;
        }
    }
}
