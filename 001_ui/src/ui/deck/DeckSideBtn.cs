/*
 * Drives the side buttons of the deck screen. setMode shows either the deck-switch toggle group
 * with the easy-edit button, or the copy-confirm button. The toggle group's change event is hooked
 * in Awake and unhooked in OnDestroy, and each index it reports is passed to the DeckSl scene
 * singleton as a display mode. Toggle 3 is locked or unlocked by onChangedArthurType according to
 * isEnableBuddy, which reads the selected arthur type from DeckSl and a per-type flag list from
 * GameMgr.
 */
using CSharpExtension;
using ui.common;
using UnityEngine;

namespace ui.deck
{
    public class DeckSideBtn : TMonoBehaviourSingleton<DeckSideBtn>
    {
        public enum MODE
        {
            NONE = 0,
            DECK_SWITCH = 1,
            DECK_COPY = 2
        }

        [SerializeField]
        private ToggleGroup deckSwitchGroup;

        [SerializeField]
        private GameObject copyConfirmBtn;

        [SerializeField]
        private GameObject easyEditBtn;

        protected override void Awake()
        {
            base.Awake();
            // The subscription is paired with the removal in OnDestroy, so a destroyed instance
            // leaves no handler on the group.
            deckSwitchGroup.OnGroupStateChangeFunc += onChangeDeckState;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            deckSwitchGroup.OnGroupStateChangeFunc -= onChangeDeckState;
        }

        public void setMode(MODE mode)
        {
            switch (mode)
            {
                case MODE.DECK_SWITCH:
                    deckSwitchGroup.gameObject.SetActive(value: true);
                    copyConfirmBtn.SetActive(value: false);
                    easyEditBtn.SetActive(value: true);
                    break;
                case MODE.DECK_COPY:
                    deckSwitchGroup.gameObject.SetActive(value: false);
                    copyConfirmBtn.SetActive(value: true);
                    easyEditBtn.SetActive(value: false);
                    break;
                default:
                    // NONE and any other value hide both the toggle group and the copy button but
                    // leave easyEditBtn as it was.
                    deckSwitchGroup.gameObject.SetActive(value: false);
                    copyConfirmBtn.SetActive(value: false);
                    break;
            }
        }

        public void setDeckSwitchState(int index, bool rerange = true)
        {
            deckSwitchGroup.SetToggleState(index, ToggleState.Selected, rerange);
        }

        public void onChangedArthurType()
        {
            // The selection is read first so the check below sees what was selected before toggle
            // 3 is relocked.
            int selectedToggleIndex = deckSwitchGroup.GetSelectedToggleIndex();
            // postEvents is false here so that relocking raises no change event before the
            // selection check below.
            deckSwitchGroup.SetToggleState(3, (!isEnableBuddy()) ? ToggleState.Disable : ToggleState.Unselected, false);
            if (selectedToggleIndex == 3 && !isEnableBuddy())
            {
                // Falling back to toggle 0 keeps a now-disabled toggle 3 from staying selected.
                deckSwitchGroup.SetToggleState(0, ToggleState.Selected, true);
            }
        }

        private bool isEnableBuddy()
        {
            // A missing singleton counts as not enabled, so callers get false rather than a null
            // dereference.
            if (TSceneBaseBehaviourSingleton<DeckSl>.instance == null)
            {
                return false;
            }
            if (TSingleton<GameMgr>.instance == null)
            {
                return false;
            }
            // The check list is indexed by SelectedArthurType minus 1, so it must be at least 1
            // and within the list length.
            if (TSingleton<GameMgr>.instance.IsBurstArthurChecks()[(int)TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType - 1].item2)
            {
                return true;
            }
            return false;
        }

        private void onChangeDeckState(ToggleBase toggle, int index)
        {
            if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null)
            {
                // The toggle index is cast straight to the display enum, so the toggle order in
                // the group must match the DISPLAY values.
                global::decksl.DISPLAY display = (global::decksl.DISPLAY)index;
                TSceneBaseBehaviourSingleton<DeckSl>.instance.ChangeDisplay(display);
            }
        }

        private void onCopyConfirm()
        {
            // A pending CopyDeckInfo decides the copy; otherwise a normal deck decision is made.
            if (TSingleton<GameMgr>.instance.CopyDeckInfo != null)
            {
                TSceneBaseBehaviourSingleton<Deck>.instance.OnDecideCopy();
            }
            else
            {
                TSceneBaseBehaviourSingleton<Deck>.instance.OnDecide();
            }
        }

        private void onEasyEdit()
        {
            DeckUtility.OpenDeckEasyWindow();
        }

        private void onClickBuddyButton()
        {
            if (!isEnableBuddy())
            {
                // When the feature is enabled nothing happens here; otherwise a one-button dialog
                // built from string table entries is shown.
                TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13)), StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.DECK, 333, 0)), StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12)));
            }
        }
    }
}
