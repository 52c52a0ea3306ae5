/*
 * Drives a tower quest selection page that switches between a current challenge panel and a
 * browser of past quests, reading floors, ranks and battle results from the TowerQuestMgr
 * singleton. Initialize resets the panels, sizes and centres the row of loss marks, picks the
 * floor and view with SetTowerQuestShowInfo, and then asks TowerQuestEntry to show the page.
 * ShowQuest is the single switch between views and records the view in lastStatusShow; Close keeps
 * that value so Open can restore it. After a battle, SetPlayRankUpEffect or SetPlayFailedEffect
 * run coroutines that hold a screen wall, play effects, move on through
 * OnStartShowQuestAfterEffect and then raise endedEffectFunc. The info, item and rank picker
 * windows are loaded on demand, reused, and removed by OnDestroy.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using tower_quest;

/// <summary>
/// Scene-wide singleton reached through
/// TSceneBaseBehaviourSingleton&lt;TowerQuestSelect&gt;.instance, which the result coroutines also
/// use to call back into it.
/// </summary>
public class TowerQuestSelect : TSceneBaseBehaviourSingleton<TowerQuestSelect>
{

    [SerializeField]
    private UI_InOutBtn buttonHome;
    [SerializeField]
    private UI_InOutBtn buttonChallenge;
    [SerializeField]
    private GameObject imageChallenge;
    [SerializeField]
    private GameObject imagePastQuest;
    [SerializeField]
    private UI_InOutBtn buttonRanking;
    [SerializeField]
    private UI_InOutBtn buttonHint;
    /// <summary>
    /// Panels opened and closed by ShowQuest: objChallenge for the challenge view, objPastQuest for
    /// the past view, objHint for the hint text.
    /// </summary>
    [SerializeField]
    private UI_InOutObject objChallenge;
    [SerializeField]
    private ui.common.NumberTipSpriteLong numRank;
    [SerializeField]
    private ui.common.NumberTipSpriteLong numFloor;
    [SerializeField]
    private UILabel labelTarget;
    [SerializeField]
    private UILabel labelPlayItem;
    [SerializeField]
    private UILabel labelPlayBtn;
    [SerializeField]
    private ui.common.DynamicList listFirstReward;
    [SerializeField]
    private UILabel labelNoFirstReward;
    [SerializeField]
    private UI_InOutObject objPastQuest;
    [SerializeField]
    private UI_InOutObject objListPastQuest;
    [SerializeField]
    private ui.common.DynamicPicker listPastQuest;
    [SerializeField]
    private UILabel labelFloorBtn;
    [SerializeField]
    private GameObject objImageBossEnemy;
    [SerializeField]
    private UI_InOutObject objHint;
    [SerializeField]
    private UILabel labelHint;
    [SerializeField]
    private UILabel labelFixAllClearText;
    [SerializeField]
    private UILabel labelAllClearText;
    /// <summary>
    /// Alternatives switched by UpdateChallangeMode: the challenge window while isAllClear is
    /// false, the all-clear form when it is true.
    /// </summary>
    [SerializeField]
    private GameObject objCallangeWindow;
    [SerializeField]
    private GameObject objCallangeAllClear;

    /// <summary>
    /// One slot in the row of loss marks: objBody shows or hides the slot, spriteMark is the static
    /// mark, effectPos parents the animated effect, effectObject holds the loaded effect, and
    /// objBaseImage's x scale is the step AdjustLoseCount uses.
    /// </summary>
    [Serializable]
    private struct ObjLose
    {
        public GameObject objBody;
        public GameObject spriteMark;
        public GameObject effectObject;
        public GameObject effectPos;
        public GameObject objBaseImage;
    }
    [SerializeField]
    private ObjLose[] objLose;
    [SerializeField]
    private UILabel labelExplainPlay;

    [SerializeField]
    private GameObject objLoseAll;
    /// <summary>
    /// Local x of objLoseAll read in Initialize, the base from which AdjustLoseCount offsets the
    /// row.
    /// </summary>
    private float lose_obj_pos_x;
    /// <summary>
    /// Slot index the failure coroutine animates. It is -1 while no failure effect runs, set by
    /// SetPlayFailedEffect and reset at the end of the coroutine.
    /// </summary>
    private int effectLoseCount = -1;

    /// <summary>
    /// Number of losses allowed, taken from towerMgr.nAll, or 1 without a manager. Slots at or
    /// beyond it are hidden, and reaching it plays the failure sequence.
    /// </summary>
    private int numLoseMax;

    protected enum ShowStatus
    {
        None = 0,
        Challenge,
        Past
    }

    /// <summary>
    /// View last shown. ShowQuest writes it, Close restores it after clearing the view so the next
    /// Open returns to the same panel, and OnClickChallenge toggles on it.
    /// </summary>
    private ShowStatus lastStatusShow;

    private TeamSlStDropInfoWindow windowQuestInfo;

    private ui.cmn.CmnTextPickerWindow windowPastQuestRank;

    private GachaLineupItemInfoWindow windowItemInfo;


    public event Action endedEffectFunc;

    /// <summary>
    /// Run by the home button's open completion in Open and then cleared, so the Initialize
    /// callback fires a single time.
    /// </summary>
    private Action callbackResultEffect;

    /// <summary>
    /// Rank-up or failure effect and the smoke effect of the result coroutines. The coroutines wait
    /// while these are non-null (a destroyed Unity object compares equal to null), and OnDestroy
    /// removes any that are left.
    /// </summary>
    private GameObject resultEffect;
    private GameObject smokeEffect;

    /// <summary>
    /// Set true by Open and false by Close, so it is true while the page is shown. Open, Close and
    /// OnClickHome test it to ignore calls that do not apply.
    /// </summary>
    public bool IsEnd { get; protected set; }

    public bool IsEnterWindow { get; protected set; }

    public bool IsAlwaysPlayStartEffect { get; set; }

    /// <summary>
    /// True while the quest page is closed (IsEnd is false), so it cannot be seen and has to be
    /// opened again even when it is already the current page.
    /// </summary>
    public bool isOpenEquipCannotView()
    {
        return !IsEnd;
    }
    private bool isAllClear;

    /// <summary>
    /// Destroys the lazily loaded windows, any loss effects and the result effects before the base
    /// singleton teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        if (windowQuestInfo != null)
        {
            GameObject.Destroy(windowQuestInfo);
        }
        windowQuestInfo = null;

        if (windowPastQuestRank != null)
        {
            GameObject.Destroy(windowPastQuestRank);
        }
        windowPastQuestRank = null;

        if (windowItemInfo != null)
        {
            GameObject.Destroy(windowItemInfo);
        }
        windowItemInfo = null;

        foreach (ObjLose obj in this.objLose)
        {
            if (obj.effectObject != null)
            {
                GameObject.Destroy(obj.effectObject);
            }
        }

        if (resultEffect != null)
        {
            GameObject.Destroy(resultEffect);
        }
        if (smokeEffect != null)
        {
            GameObject.Destroy(smokeEffect);
        }

        base.OnDestroy();
    }

    public void Initialize(Action finishedCallback = null)
    {
        // The tower's reply has opened the page before this (TowerQuestEntry.OnStartQuestSelect): closed here, the
        // OpenPage below opens it again as set up now (its buttons, the floor shown and selected).
        Close();
        // Captured before AdjustLoseCount moves the row, so the offset is measured from the
        // position found at this point.
        lose_obj_pos_x = objLoseAll.transform.localPosition.x;

        this.objChallenge.Close();
        this.objPastQuest.Close();
        this.objHint.Close();
        // Makes the next Open and ShowQuest present the last battle's result. Open draws the loss
        // marks from the win or lose info, and ShowQuest shows the floor fought instead of the
        // next challenge floor.
        IsAlwaysPlayStartEffect = true;
        this.isAllClear = false;
        UI_InOutObject inOutObj = objImageBossEnemy.GetComponent<UI_InOutObject>();
        if (inOutObj != null)
        {
            inOutObj.Close();
        }
        // The past list container starts open; changePastQuestRank closes and reopens it when the
        // rank changes.
        this.objListPastQuest.Open();

        callbackResultEffect = finishedCallback;
        this.labelPlayBtn.text = StrTable.getString(StrTable.MAIN_ID.TOWER_QUEST, 0, 1);

        TowerQuestMgr towerMgr = TSingleton<TowerQuestMgr>.instance;
        // Defaults to one allowed loss when the manager is absent, so the slot row and the
        // explanation text still get a positive count.
        numLoseMax = 1;
        if (towerMgr != null)
        {
            numLoseMax = towerMgr.nAll;
            if (towerMgr.strAllClear != null)
            {
                labelAllClearText.text = StrTable.convTag(towerMgr.strAllClear);
            }
        }

        labelFixAllClearText.text = StrTable.format(StrTable.MAIN_ID.TOWER_QUEST, 0, 13);
        this.labelExplainPlay.text = StrTable.format(StrTable.MAIN_ID.TOWER_QUEST, 0, 2, numLoseMax);

        // Example: with 5 slots and nAll 3, the row shifts right by half a slot scale for each of
        // the two hidden slots.
        AdjustLoseCount(numLoseMax);

        UpdateChallangeMode();

        // Chooses the floor, the view and the all-clear state before the page is asked to open.
        SetTowerQuestShowInfo();

        TSceneBaseBehaviourSingleton<TowerQuestEntry>.instance.OpenPage(TowerQuestEntry.TowerQuestStatus.SelectQuest);

    }

    /// <summary>
    /// Does nothing when the page is already shown. The screen wall blocks input until the home
    /// button finishes opening, and the view restored comes from lastStatusShow.
    /// </summary>
    public void Open()
    {
        if (IsEnd)
        {
            return;
        }
        IsEnd = true;

        TSingleton<ScreenEffectMgr>.instance.wall();

        ShowQuest(lastStatusShow);

        TowerQuestMgr towerMgr = TSingleton<TowerQuestMgr>.instance;
        if (IsAlwaysPlayStartEffect && towerMgr != null)
        {
            proto.TowerQuestWinInfo winInfo = towerMgr.GetWinInfo();
            proto.TowerQuestLoseInfo loseInfo = towerMgr.GetLoseInfo();
            // A rank-up result shows the recorded losses with looping effects, while a lose result
            // shows them as static marks.
            if (winInfo != null && winInfo.is_rank_up != 0)
            {
                ShowChallengeQuestLoseCount(winInfo.lose_count, true);
            }
            else if (loseInfo != null)
            {
                ShowChallengeQuestLoseCount(loseInfo.lose_count, false);
            }
        }

        buttonHome.Open(() =>
                {
                    TSingleton<ScreenEffectMgr>.instance.clearWall();

                    if (callbackResultEffect != null)
                    {
                        callbackResultEffect();
                    }
                    callbackResultEffect = null;
                });

        // The button that toggles between the challenge and past views appears only when past
        // quests exist.
        if (towerMgr != null && towerMgr.IsExistPastQuest())
        {
            buttonChallenge.Open();
        }
        buttonRanking.Open();
    }

    /// <summary>
    /// Does nothing when the page is already hidden.
    /// </summary>
    public void Close()
    {
        if (!IsEnd)
        {
            return;
        }
        IsEnd = false;

        TSingleton<ScreenEffectMgr>.instance.wall();

        // ShowQuest(None) would overwrite lastStatusShow with None. Saving and restoring it lets
        // Open return to the view that was visible.
        ShowStatus beforeShowStatus = lastStatusShow;
        ShowQuest(ShowStatus.None);
        lastStatusShow = beforeShowStatus;

        buttonHome.Close(() =>
                {
                    TSingleton<ScreenEffectMgr>.instance.clearWall();
                });

        buttonChallenge.Close();
        buttonRanking.Close();
        buttonHint.Close();

        UI_InOutObject inOutObj = objImageBossEnemy.GetComponent<UI_InOutObject>();
        if (inOutObj != null)
        {
            inOutObj.Close();
        }
    }

    /// <summary>
    /// Called by the result coroutines, either one second into the smoke effect or directly after a
    /// non-final loss, to move the page from the floor just fought to the next challenge. It first
    /// redraws the losses from nCurrent with effects.
    /// </summary>
    public void OnStartShowQuestAfterEffect()
    {
        TowerQuestMgr towerMgr = TSingleton<TowerQuestMgr>.instance;
        if (towerMgr == null)
        {
            return;
        }

        ShowChallengeQuestLoseCount(towerMgr.nCurrent, true);

        bool isShowChangeQuest = true;
        // The fought floor is still the floor to challenge, so the floor shown stays and only the
        // loss marks change.
        if (towerMgr.lastBattleFloor == towerMgr.challengeFloor)
        {
            return;
        }
        if (towerMgr.GetWinInfo() != null && towerMgr.GetWinInfo().is_rank_up == 0)
        {
            // ランク上がらないので次のクエストはない
            isShowChangeQuest = false;
        }

        // Clearing the flag makes ShowQuest use challengeFloor from now on, and makes
        // ShowChallengeQuest draw loss marks with effects.
        IsAlwaysPlayStartEffect = false;

        int nextPlayQuestFloor = towerMgr.challengeFloor;
        lastStatusShow = ShowStatus.Challenge;
        // A challenge floor of zero or below means nothing remains above. The last fought floor
        // stays selected, and the challenge window switches to its all-clear form.
        if (nextPlayQuestFloor <= 0)
        {
            nextPlayQuestFloor = towerMgr.lastBattleFloor;
            lastStatusShow = ShowStatus.Challenge;
            // クリアしたものの上にはもう勝てないのできれいにしておく
            this.isAllClear = true;
            UpdateChallangeMode();
        }
        towerMgr.SelectQuest(nextPlayQuestFloor);

        // For a win without a rank-up, the floor is selected but the panel is not redrawn.
        if (isShowChangeQuest)
        {
            ShowQuest(lastStatusShow);
        }
    }

    /// <summary>
    /// Switches the page to one view, or hides both with None, and draws that view's content from
    /// the manager. It ends by recording the view in lastStatusShow.
    /// </summary>
    private void ShowQuest(ShowStatus towerStatus)
    {
        // The challenge panel stays open when Challenge is requested again, so its animation is
        // not replayed. The past panel, the hint and the boss image close first either way.
        if (this.objChallenge.IsOpen && towerStatus != ShowStatus.Challenge)
        {
            this.objChallenge.Close();
        }

        if (this.objPastQuest.IsOpen)
        {
            this.objPastQuest.Close();
        }

        if (this.objHint.IsOpen)
        {
            this.objHint.Close();
        }

        {
            UI_InOutObject inOutObj = objImageBossEnemy.GetComponent<UI_InOutObject>();
            if (inOutObj != null && inOutObj.IsOpen)
            {
                inOutObj.Close();
            }
        }

        if (towerStatus == ShowStatus.Challenge && !this.objChallenge.IsOpen)
        {
            this.objChallenge.Open();
        }
        else if (towerStatus == ShowStatus.Past)
        {
            this.objPastQuest.Open();
        }

        if (towerStatus != ShowStatus.None)
        {
            // The toggle button shows the image of the view it would switch to: imageChallenge in
            // the past view, imagePastQuest in the challenge view.
            imageChallenge.SetActive(towerStatus == ShowStatus.Past);
            imagePastQuest.SetActive(towerStatus == ShowStatus.Challenge);

            UI_InOutObject inOutObj = objImageBossEnemy.GetComponent<UI_InOutObject>();
            if (inOutObj != null)
            {
                // With everything cleared, the challenge view has no boss to show.
                if (towerStatus == ShowStatus.Challenge && isAllClear)
                {
                    inOutObj.Close();
                }
                else
                {
                    inOutObj.Open();
                }
            }
        }
        else
        {
            // None also hides the three buttons. Open reopens home, challenge and ranking, and
            // ShowChallengeQuest reopens the hint button.
            this.buttonChallenge.Close();
            this.buttonRanking.Close();
            this.buttonHint.Close();
            UI_InOutObject inOutObj = objImageBossEnemy.GetComponent<UI_InOutObject>();
            if (inOutObj != null)
            {
                inOutObj.Close();
            }
        }

        TowerQuestMgr towerMgr = TSingleton<TowerQuestMgr>.instance;
        if (towerMgr == null)
        {
            return;
        }
        if (towerStatus == ShowStatus.Challenge)
        {
            int showQuestFloor = towerMgr.challengeFloor;
            proto.TowerQuestWinInfo winInfo = towerMgr.GetWinInfo();
            proto.TowerQuestLoseInfo loseInfo = towerMgr.GetLoseInfo();
            // While a result is pending, the floor just fought is shown instead of the next
            // challenge floor, unless lastBattleFloor is zero.
            if (IsAlwaysPlayStartEffect && (
                        (winInfo != null && winInfo.is_rank_up != 0) || loseInfo != null)
               )
            {
                if (towerMgr.lastBattleFloor != 0)
                {
                    showQuestFloor = towerMgr.lastBattleFloor;
                }
            }
            proto.TowerQuestFloorInfo floorInfo = towerMgr.GetQuest(showQuestFloor);
            if (floorInfo != null)
            {
                ShowChallengeQuest(floorInfo);
            }
        }
        else if (towerStatus == ShowStatus.Past)
        {
            // pastSelectFloor is zero after OnClickChallenge, which gives index 0; ShowPastQuest
            // then falls back to GetRankTopQuest(0).
            int index;
            if (towerMgr.pastSelectFloor > 0)
            {
                index = towerMgr.pastSelectFloor;
            }
            else
            {
                index = 0;
            }
            ShowPastQuest(index);
        }

        lastStatusShow = towerStatus;

    }

    /// <summary>
    /// Fills the challenge panel for one floor and makes that floor the selected quest through
    /// SelectQuest.
    /// </summary>
    private void ShowChallengeQuest(proto.TowerQuestFloorInfo towerQuestFloorInfo)
    {
        TowerQuestMgr towerMgr = TSingleton<TowerQuestMgr>.instance;
        if (towerMgr == null)
        {
            return;
        }

        this.numRank.updateNumber(towerQuestFloorInfo.rank);
        this.numFloor.updateNumber(towerQuestFloorInfo.floor);

        this.labelTarget.text = towerQuestFloorInfo.boss.difficulty;

        towerMgr.SelectQuest(towerQuestFloorInfo.floor);

        labelHint.text = StrTable.convTag(towerQuestFloorInfo.boss.hint);
        objHint.Open();

        if (!this.buttonHint.IsOpen)
        {
            this.buttonHint.Open();
        }

        this.labelNoFirstReward.text = string.Empty;
        // With no clear rewards, the list is emptied and a text says so. In both cases the list is
        // reset to its first item and redrawn.
        if (towerQuestFloorInfo.clear_rewards != null && towerQuestFloorInfo.clear_rewards.Length > 0)
        {
            listFirstReward.setItemCount(towerQuestFloorInfo.clear_rewards.Length, towerQuestFloorInfo.clear_rewards.Length);
        }
        else
        {
            listFirstReward.setItemCount(0, 0);
            labelNoFirstReward.text = StrTable.getString(StrTable.MAIN_ID.TOWER_QUEST, 0, 3);
        }
        listFirstReward.setItemIndex(0);
        listFirstReward.updateItems();

        // A pending lose result leaves the marks as Open drew them. Otherwise the current losses
        // are drawn, animated only once the start effect has been consumed.
        if (towerMgr.GetLoseInfo() == null)
        {
            ShowChallengeQuestLoseCount(towerMgr.nCurrent, !IsAlwaysPlayStartEffect);
        }

        TeamSlStEnImage image = objImageBossEnemy.GetComponent<TeamSlStEnImage>();
        if (image != null)
        {
            image.SetImage(towerQuestFloorInfo.boss.pictid);
        }

        // The play item line shows the item's name and the number held. An unknown item id empties
        // the label and logs an error.
        ItemCsvData csv = TSingleton<ItemDataContainer>.instance.getItemCsvData(towerQuestFloorInfo.itemid);
        if (csv != null)
        {
            this.labelPlayItem.text = StrTable.format(StrTable.MAIN_ID.TOWER_QUEST, 0, 0, csv.name, TSingleton<ItemCache>.instance.GetHaveItemNumFromID(towerQuestFloorInfo.itemid));
        }
        else
        {
            this.labelPlayItem.text = string.Empty;
            Dbg.LogError("TowerQuestSelect : Error Play Item UnKnown itemid : " + towerQuestFloorInfo.itemid);
        }
    }

    /// <summary>
    /// Draws the loss slots: slots below numLoseMax are visible, and the first loseCount of them
    /// are marked. With isShowEffect, each marked slot loads a looping effect and hides the static
    /// sprite; without it, the static sprite shows and effects are removed. Example: numLoseMax 3
    /// and loseCount 2 mark slots 0 and 1 and leave slot 2 empty.
    /// </summary>
    private void ShowChallengeQuestLoseCount(int loseCount, bool isShowEffect = true)
    {
        for (int idx = 0; idx < objLose.Length; idx++)
        {
            objLose[idx].objBody.SetActive(idx < numLoseMax);
            if (isShowEffect)
            {
                objLose[idx].spriteMark.SetActive(false);
                if (idx < loseCount)
                {
                    objLose[idx].effectPos.SetActive(true);
                    // Copied so that the async callback keeps this slot's index rather than the
                    // shared loop variable, which has moved on by the time the load finishes.
                    int effectIndex = idx;
                    TSingleton<EffectMgr>.instance.create2DAsync("ef_Cmn_TowerCrossLoop00", objLose[idx].effectPos.transform, 0.0f,
                            go =>
                            {
                                if (go == null)
                                {
                                    return;
                                }
                                // If a slot is drawn again before an earlier load lands, the
                                // effect that arrives last replaces the one stored.
                                if (objLose[effectIndex].effectObject != null)
                                {
                                    GameObject.Destroy(objLose[effectIndex].effectObject);
                                }
                                objLose[effectIndex].effectObject = go;
                            });
                }
                else
                {
                    objLose[idx].effectPos.SetActive(false);
                    if (objLose[idx].effectObject != null)
                    {
                        GameObject.Destroy(objLose[idx].effectObject);
                    }
                }
            }
            else
            {
                objLose[idx].effectPos.SetActive(false);
                objLose[idx].spriteMark.SetActive(idx < loseCount);
                objLose[idx].effectPos.SetActive(false);
                if (objLose[idx].effectObject != null)
                {
                    GameObject.Destroy(objLose[idx].effectObject);
                }
            }
        }
    }

    /// <summary>
    /// Shifts the row right by half of the first slot's base-image x scale for each slot beyond
    /// loseCount, keeping the visible slots centred where the full row was. Example: 5 slots, scale
    /// 40 and loseCount 3 give an offset of 20 × 2 = 40. This needs objLose to hold at least one
    /// entry.
    /// </summary>
    private void AdjustLoseCount(int loseCount)
    {
        float xAdjust = objLose[0].objBaseImage.transform.localScale.x;
        float posXAdjust = lose_obj_pos_x + (xAdjust / 2f) * (this.objLose.Length - loseCount);
        objLoseAll.transform.localPosition = new Vector3(posXAdjust, objLoseAll.transform.localPosition.y, objLoseAll.transform.localPosition.z);
    }

    /// <summary>
    /// Shows the past view for floor changeQuestFloor. When that argument is zero, or its rank is
    /// not among the past ranks, it uses the quest GetRankTopQuest(0) returns instead. The chosen
    /// rank and floor are stored back in the manager.
    /// </summary>
    private void ShowPastQuest(int changeQuestFloor = 0)
    {
        TowerQuestMgr tqMgr = TSingleton<TowerQuestMgr>.instance;
        if (tqMgr == null)
        {
            return;
        }

        List<proto.TowerQuestRankInfo> rankList = tqMgr.GetListPastRank();
        // Without past ranks nothing is drawn, and the past view stays empty.
        if (rankList == null || rankList.Count < 1)
        {
            return;
        }

        proto.TowerQuestFloorInfo tmpQuestInfo = tqMgr.GetRankTopQuest(0);
        if (tmpQuestInfo == null)
        {
            return;
        }
        tqMgr.pastSelectRank = tmpQuestInfo.rank;
        tqMgr.pastSelectFloor = tmpQuestInfo.floor;
        if (changeQuestFloor > 0)
        {
            tmpQuestInfo = tqMgr.GetQuest(changeQuestFloor);
            if (tmpQuestInfo != null && rankList.FirstOrDefault(j => j.rank == tmpQuestInfo.rank) != null)
            {
                tqMgr.pastSelectRank = tmpQuestInfo.rank;
                tqMgr.pastSelectFloor = tmpQuestInfo.floor;
            }
        }

        List<proto.TowerQuestFloorInfo> floorList = tqMgr.GetRankQuest(tqMgr.pastSelectRank);
        // Stays -1 when the selected floor is not in the rank's floor list. In that case the hint
        // stays empty and the list and boss image are not updated.
        int floorIndex = -1;
        if (floorList != null && floorList.Count > 0)
        {
            floorIndex = floorList.FindIndex(n => n.floor == tqMgr.pastSelectFloor);
        }

        bool isEnableList = rankList != null && rankList.Count > 0;

        // Fallback text, replaced by the rank's name when the selected rank is found in the list.
        this.labelFloorBtn.text = StrTable.getString(StrTable.MAIN_ID.TOWER_QUEST, 0, 4);
        if (isEnableList)
        {
            int indexRank = rankList.FindIndex(r => r.rank == tqMgr.pastSelectRank);
            if (indexRank >= 0)
            {
                this.labelFloorBtn.text = rankList[indexRank].rank_name;
            }
        }

        labelHint.text = string.Empty;
        if (floorIndex >= 0)
        {
            labelHint.text = StrTable.convTag(floorList[floorIndex].boss.hint);
            objHint.Open();
            listPastQuest.setItemCount(floorList.Count);
            listPastQuest.setItemIndex(floorIndex);
            listPastQuest.updateItems();
            TeamSlStEnImage image = objImageBossEnemy.GetComponent<TeamSlStEnImage>();
            if (image != null)
            {
                image.SetImage(floorList [floorIndex].boss.pictid);
                image.Open();
            }
        }

        // The hint button belongs only to the challenge view.
        if (buttonHint.IsOpen)
        {
            buttonHint.Close();
        }
    }

    /// <summary>
    /// Switches the past list to another rank with a close-and-reopen animation and selects the
    /// rank's first floor. The call is ignored when the past view is hidden or the rank is already
    /// selected.
    /// </summary>
    private void changePastQuestRank(int rank)
    {
        TowerQuestMgr tqMgr = TSingleton<TowerQuestMgr>.instance;
        if (tqMgr == null)
        {
            return;
        }

        if (!objPastQuest.IsOpen)
        {
            return;
        }
        if (tqMgr.pastSelectRank == rank)
        {
            return;
        }

        List<proto.TowerQuestRankInfo> rankList = tqMgr.GetListPastRank();

        tqMgr.pastSelectRank = rank;
        // Position of the rank in the list. FirstOrDefault gives 0 when no entry matches, so the
        // first rank's name is then shown.
        int indexRank = rankList.Select((v, i) => new {Data = v,Index = i}).Where(n => n.Data.rank == rank).Select(n => n.Index).FirstOrDefault();
        labelFloorBtn.text = rankList[indexRank].rank_name;


        // The wall and the disabled list block input until the reopen animation completes. While
        // the list is disabled, OnChangePastQuestList also ignores selection changes.
        TSingleton<ScreenEffectMgr>.instance.createWall();
        this.listPastQuest.enabled = false;
        this.objListPastQuest.Close(() =>
                {
                    List<proto.TowerQuestFloorInfo> questList = tqMgr.GetRankQuest(tqMgr.pastSelectRank);
                    if (questList == null)
                    {
                        return;
                    }
                    tqMgr.pastSelectFloor = questList [0].floor;
                    labelHint.text = StrTable.convTag(questList [0].boss.hint);
                    TeamSlStEnImage image = objImageBossEnemy.GetComponent<TeamSlStEnImage>();
                    if (image != null)
                    {
                        image.SetImage(questList [0].boss.pictid);
                        image.Open();
                    }
                    listPastQuest.setItemCount(questList.Count);
                    listPastQuest.setItemIndex(0);
                    listPastQuest.updateItems();
                    this.objListPastQuest.Open(() =>
                            {
                                this.listPastQuest.enabled = true;
                                TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
                            });
                });
    }

    /// <summary>
    /// Decides the first floor, view and all-clear state from lastBattleFloor, challengeFloor and
    /// any pending win or lose result.
    /// </summary>
    public void SetTowerQuestShowInfo()
    {
        // Clears the view first. Because ShowQuest records None here, lastStatusShow is set again
        // below.
        ShowQuest(ShowStatus.None);

        TowerQuestMgr towerMgr = TSingleton<TowerQuestMgr>.instance;
        if (towerMgr == null)
        {
            return;
        }
        this.lastStatusShow = ShowStatus.Challenge;

        proto.TowerQuestWinInfo winInfo = towerMgr.GetWinInfo();
        proto.TowerQuestLoseInfo loseInfo = towerMgr.GetLoseInfo();

        // After a battle, the fought floor is selected. With no pending result the past view is
        // chosen; with a result, the challenge view.
        if (towerMgr.lastBattleFloor > 0)
        {
            towerMgr.SelectQuest(towerMgr.lastBattleFloor);
            if (winInfo == null && loseInfo == null)
            {
                lastStatusShow = ShowStatus.Past;
            }
            else
            {
                lastStatusShow = ShowStatus.Challenge;
            }

            // Reached with no pending result, or when challengeFloor is zero or below. A rank-up
            // opens the toggle button; otherwise the challenge window is redrawn, in its all-clear
            // form if challengeFloor is exactly zero.
            if ((winInfo == null && loseInfo == null) || towerMgr.challengeFloor <= 0)
            {
                if (winInfo != null && winInfo.is_rank_up != 0)
                {
                    this.buttonChallenge.Open();
                }
                else
                {
                    if (towerMgr.challengeFloor == 0)
                    {
                        isAllClear = true;
                    }
                    UpdateChallangeMode();
                }
            }
        }
        else if (towerMgr.challengeFloor == 0)
        {
            // No battle has been fought and there is no floor to challenge, so the challenge view
            // shows its all-clear form.
            isAllClear = true;
            this.lastStatusShow = ShowStatus.Challenge;
            UpdateChallangeMode();
        }
        else
        {
            // No battle yet: select the floor to challenge.
            towerMgr.SelectQuest(towerMgr.challengeFloor);
        }
    }

    /// <summary>
    /// Loads the boss info window once, behind a screen wall, and reuses it after that. A failed
    /// load or a missing component leaves the field null, so the next call loads again.
    /// </summary>
    public void OpenQuestInfoWindow(proto.TeamBattleBossInfo boss_info)
    {
        if (windowQuestInfo == null)
        {
            TSingleton<ScreenEffectMgr>.instance.createWall();
            UIMgr.create2DAsync("TeamSlSt_StageInfo", Global.ANCHOR.C, Global.LAYER.N, (go) =>
                    {
                        TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
                        if (go == null)
                        {
                            return;
                        }

                        this.windowQuestInfo = go.GetComponent<TeamSlStDropInfoWindow>();
                        if (this.windowQuestInfo == null)
                        {
                            return;
                        }

                        this.OnOpenQuestInfoWindow(boss_info);

                    }, this);
        }
        else
        {
            this.OnOpenQuestInfoWindow(boss_info);
        }
    }

    private void OnOpenQuestInfoWindow(proto.TeamBattleBossInfo boss_info)
    {
        this.windowQuestInfo.gameObject.SetActive(true);
        this.windowQuestInfo.SetBossInfo(boss_info, null);
        this.windowQuestInfo.Open();
        // The window drops this handler on entry and on close, so each opening adds it once.
        windowQuestInfo.onEntryCallBack += (x) =>
        {
            TSceneBaseBehaviourSingleton<TowerQuestEntry>.instance.notifyNext();
        };
    }

    /// <summary>
    /// Loads the item info window once and reuses it. If the loaded object lacks the window
    /// component, it is destroyed and a later call loads again.
    /// </summary>
    public void OpenItemInfoWindow(proto.RewardInfo info, Action callback = null)
    {
        if (this.windowItemInfo == null)
        {
            TSingleton<ScreenEffectMgr>.instance.createWall();
            UIMgr.create2DAsync("Gacha_WindowInfo", Global.ANCHOR.C, Global.LAYER.N, (a) =>
                    {
                        TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
                        if (a == null)
                        {
                            return;
                        }
                        this.windowItemInfo = a.GetComponent<GachaLineupItemInfoWindow>();
                        if (this.windowItemInfo == null)
                        {
                            GameObject.Destroy(a);
                            return;
                        }
                        this.windowItemInfo.Initialize();
                        this.windowItemInfo.open(info, callback);
                    }, this);
        }
        else
        {
            this.windowItemInfo.open(info, callback);
        }
    }

    /// <summary>
    /// Follows the past list's selection by updating the boss image and hint, but only while the
    /// past view is open and the list is enabled.
    /// </summary>
    public void OnChangePastQuestList(proto.TeamBattleBossInfo boss_info)
    {
        if (!objPastQuest.IsOpen)
        {
            return;
        }

        if (!this.listPastQuest.enabled)
        {
            return;
        }

        TeamSlStEnImage enImage = objImageBossEnemy.GetComponent<TeamSlStEnImage>();
        if (enImage != null)
        {
            enImage.SetImage(boss_info.pictid);
            enImage.Open();
        }
        labelHint.text = StrTable.convTag(boss_info.hint);
    }

    /// <summary>
    /// The coroutine is started by its name as a string, so renaming PlayRankUpEffect breaks this
    /// call. The coroutine clears the wall created here when it ends.
    /// </summary>
    public void SetPlayRankUpEffect()
    {
        TSingleton<ScreenEffectMgr>.instance.createWall();
        StartCoroutine("PlayRankUpEffect");
    }

    /// <summary>
    /// Animates the loss at slot loseCount and is ignored once the allowed losses are reached. The
    /// earlier losses are drawn as static marks first. Example: numLoseMax 3 and loseCount 2
    /// animate slot 2, then play the failure sequence because 2 + 1 equals 3. The coroutine is
    /// started by its name as a string.
    /// </summary>
    public void SetPlayFailedEffect(int loseCount)
    {
        if (loseCount >= numLoseMax)
        {
            return;
        }
        TSingleton<ScreenEffectMgr>.instance.createWall();
        effectLoseCount = loseCount;
        ShowChallengeQuestLoseCount(effectLoseCount, false);
        StartCoroutine("PlayFailedpEffect");
    }

    /// <summary>
    /// Shows either the challenge window or its all-clear form, following isAllClear.
    /// </summary>
    private void UpdateChallangeMode()
    {
        objCallangeWindow.SetActive(!isAllClear);
        objCallangeAllClear.SetActive(isAllClear);
    }

    /// <summary>
    /// Opens a picker of past rank names with the current rank selected. The decision handler is
    /// attached only when the window is first created, so it keeps the listRank of that first call;
    /// later calls only move the index.
    /// </summary>
    private void OnClickChangeRank()
    {
        TowerQuestMgr tqMgr = TSingleton<TowerQuestMgr>.instance;
        if (tqMgr == null)
        {
            return;
        }

        List<proto.TowerQuestRankInfo> listRank = tqMgr.GetListPastRank();
        if (listRank == null || listRank.Count < 1)
        {
            return;
        }

        string[] arrayRankName = listRank.Select(a => a.rank_name).ToArray();
        string rankName = listRank.Where(a => a.rank == tqMgr.pastSelectRank).Select(a => a.rank_name).FirstOrDefault();
        if (rankName == null || rankName.Length < 1)
        {
            return;
        }
        // Found by name, so if two ranks share a name the first match is selected.
        int indexSelectRank = arrayRankName.ToList().IndexOf(rankName);

        if (windowPastQuestRank == null)
        {
            TSingleton<ScreenEffectMgr>.instance.createWall();
            UIMgr.create2DAsync("Cmn_WindowPicker", Global.ANCHOR.C, Global.LAYER.N, (go) =>
                    {
                        TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
                        if (go == null)
                        {
                            return;
                        }
                        this.windowPastQuestRank = go.GetComponent<ui.cmn.CmnTextPickerWindow>();
                        windowPastQuestRank.OnDecisionButtonFunc += ((select_index) =>
                            {
                                // An index past the end of the list is ignored.
                                if (select_index >= listRank.Count)
                                {
                                    return;
                                }
                                changePastQuestRank(listRank[select_index].rank);
                            });
                        this.windowPastQuestRank.OpenWithTextsAndIndex(arrayRankName, indexSelectRank);
                    }, this);
        }
        else
        {
            this.windowPastQuestRank.OpenWithIndex(indexSelectRank);
        }
    }

    /// <summary>
    /// Plays the rank-up effect and waits while it exists, for at most 3 seconds after it loads. It
    /// then plays the smoke effect, moves to the next quest once one second into it, and waits
    /// while smokeEffect is non-null, with no time limit. Finally it clears the wall and raises
    /// endedEffectFunc.
    /// </summary>
    private IEnumerator PlayRankUpEffect()
    {
        float dtNow = 0f;

        TSingleton<EffectMgr>.instance.create2DAsync("ef_Cmn_TowerRankUp00", Global.ANCHOR.C, Global.LAYER.FX, 5.0f, a =>
                {
                    if (a == null)
                    {
                        return;
                    }

                    if (resultEffect != null)
                    {
                        GameObject.Destroy(resultEffect);
                    }
                    resultEffect = a;
                    // dtNow is stamped when the effect arrives, so the 3-second limit counts from
                    // the load, not from the call.
                    dtNow = Time.realtimeSinceStartup;
                });

        while (resultEffect != null)
        {
            if ((Time.realtimeSinceStartup - dtNow) > 3f)
            {
                break;
            }
            yield return null;
        }

        bool is_change = false;
        TSingleton<EffectMgr>.instance.create2DAsync("ef_Cmn_TowerFailedSmoke00", Global.ANCHOR.C, Global.LAYER.FX_TOP, 0.0f, a =>
                {
                    if (a == null)
                    {
                        return;
                    }

                    if (smokeEffect != null)
                    {
                        GameObject.Destroy(smokeEffect);
                    }
                    smokeEffect = a;
                    dtNow = Time.realtimeSinceStartup;
                });
        while (smokeEffect != null)
        {
            // is_change makes the move to the next quest happen once, even though the loop keeps
            // running until the smoke is gone.
            if (!is_change && (Time.realtimeSinceStartup - dtNow) > 1f)
            {
                is_change = true;
                TSceneBaseBehaviourSingleton<TowerQuestSelect>.instance.OnStartShowQuestAfterEffect();
            }
            yield return null;
        }

        TSingleton<ScreenEffectMgr>.instance.clearCreateWall();

        if (endedEffectFunc != null)
        {
            endedEffectFunc();
        }
    }

    /// <summary>
    /// Waits one second, then plays a cross on slot effectLoseCount for up to 0.3 seconds, then
    /// redraws effectLoseCount + 1 looping marks. Reaching numLoseMax plays the failure effect for
    /// up to 2 seconds and then the smoke, moving on one second into it; any other count moves on
    /// at once. At the end it resets effectLoseCount to -1, clears the wall and raises
    /// endedEffectFunc.
    /// </summary>
    private IEnumerator PlayFailedpEffect()
    {
        float dtNow = Time.realtimeSinceStartup;
        while ((Time.realtimeSinceStartup - dtNow) < 1f)
        {
            yield return null;
        }

        // 失敗の×
        TSingleton<EffectMgr>.instance.create2DAsync("ef_Cmn_TowerCross00", objLose [effectLoseCount].effectPos.transform, 0.0f, (a) =>
                {
                    if (a == null)
                    {
                        return;
                    }
                    if (objLose[effectLoseCount].effectObject != null)
                    {
                        GameObject.Destroy(objLose[effectLoseCount].effectObject);
                    }
                    this.objLose[effectLoseCount].effectPos.SetActive(true);

                    objLose[effectLoseCount].effectObject = a;
                    dtNow = Time.realtimeSinceStartup;
                });

        while (objLose[effectLoseCount].effectObject != null)
        {
            if ((Time.realtimeSinceStartup - dtNow) > .3)
            {
                break;
            }
            yield return null;
        }

        ShowChallengeQuestLoseCount(effectLoseCount + 1);

        // 失敗確定
        if (effectLoseCount + 1 == numLoseMax)
        {
            // 失敗エフェクト
            TSingleton<EffectMgr>.instance.create2DAsync("ef_Cmn_TowerFailed00", Global.ANCHOR.C, Global.LAYER.FX, 3.0f, a =>
                    {
                        if (a == null)
                        {
                            return;
                        }

                        resultEffect = a;
                        dtNow = Time.realtimeSinceStartup;
                    });

            while (resultEffect != null)
            {
                if ((Time.realtimeSinceStartup - dtNow) > 2f)
                {
                    break;
                }
                yield return null;
            }

            bool is_change = false;
            TSingleton<EffectMgr>.instance.create2DAsync("ef_Cmn_TowerFailedSmoke00", Global.ANCHOR.C, Global.LAYER.FX_TOP, 0.0f, a =>
                    {
                        if (a == null)
                        {
                            return;
                        }

                        smokeEffect = a;
                        dtNow = Time.realtimeSinceStartup;
                    });
            while (smokeEffect != null)
            {
                if (!is_change && (Time.realtimeSinceStartup - dtNow) > 1f)
                {
                    is_change = true;
                    TSceneBaseBehaviourSingleton<TowerQuestSelect>.instance.OnStartShowQuestAfterEffect();
                }
                yield return null;
            }
        }
        else
        {
            // A loss that still leaves tries moves on without the failure sequence.
            TSceneBaseBehaviourSingleton<TowerQuestSelect>.instance.OnStartShowQuestAfterEffect();
        }

        effectLoseCount = -1;

        TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
        if (endedEffectFunc != null)
        {
            endedEffectFunc();
        }
    }

    /// <summary>
    /// Goes back only while the page is shown.
    /// </summary>
    private void OnClickHome()
    {
        if (!IsEnd)
        {
            return;
        }
        TSceneBaseBehaviourSingleton<TowerQuestEntry>.instance.notifyBack();
    }

    /// <summary>
    /// Forwards to the entry scene's next step, as the info window's entry handler also does.
    /// </summary>
    private void OnClickNext()
    {
        TSceneBaseBehaviourSingleton<TowerQuestEntry>.instance.notifyNext();
    }

    /// <summary>
    /// Toggles between the views. Going to the past view clears pastSelectFloor, so the list starts
    /// from its default quest. Going back reselects the challenge floor unless it is zero (all
    /// clear), in which case the current selection is kept.
    /// </summary>
    private void OnClickChallenge()
    {
        TowerQuestMgr towerMgr = TSingleton<TowerQuestMgr>.instance;
        if (towerMgr == null)
        {
            return;
        }

        if (lastStatusShow == ShowStatus.Challenge)
        {
            towerMgr.pastSelectFloor = 0;
            ShowQuest(ShowStatus.Past);
        }
        else if (lastStatusShow == ShowStatus.Past)
        {
            if (towerMgr.challengeFloor != 0)
            {
                towerMgr.SelectQuest(towerMgr.challengeFloor);
            }
            ShowQuest(ShowStatus.Challenge);
        }
    }

    /// <summary>
    /// Asks the entry scene to switch to the ranking page.
    /// </summary>
    private void OnClickRanking()
    {
        TSceneBaseBehaviourSingleton<TowerQuestEntry>.instance.OpenPage(TowerQuestEntry.TowerQuestStatus.ShowRanking);
    }

    /// <summary>
    /// Opens the boss info window for the selected floor. Nothing opens without a manager or when
    /// that floor is unknown.
    /// </summary>
    private void OnClickHint()
    {
        TowerQuestMgr towerMgr = TSingleton<TowerQuestMgr>.instance;
        if (towerMgr == null)
        {
            return;
        }

        // The hint window uses the floor the challenge panel shows, which SelectQuest set as questFloor.
        proto.TowerQuestFloorInfo tqFloorInfo = towerMgr.GetQuest(towerMgr.questFloor);
        if (tqFloorInfo != null)
        {
            OpenQuestInfoWindow(tqFloorInfo.boss);
        }
    }
}
