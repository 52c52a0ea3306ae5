/*
 * Provides overridable hooks for battle direction events: steps, card input, UI toggles, gimmicks
 * and reconnection. Most of the hooks have empty bodies here. The behaviour it does supply is for
 * the comeback and synchro flow. notifyComebackResult sets the wait flag and opens the wait
 * dialog, notifyRoomComeback and notifyComebackFailed clear the flag and close it, and the synchro
 * and comeback notifications open or close the info belt or the comeback dialog. Every open and
 * close helper returns early when its field is null. The continue dialog is switched through a
 * coroutine on the current Battle scene that first waits for its animation to stop.
 * isMultipleMemberAlive counts living party members through BattleParamMgr.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using scene;
using ui;
using ui.cmn;
using ui.battle;

//--------------------------------------------------------------
// @brief : 演出拡張用クラス
// @sinse : 0.20180131
// @date  : 2018/01/31
//--------------------------------------------------------------
public class BattleDirectionExtendBase
{
//--------------------------------------------------------------
//メンバ変数
//--------------------------------------------------------------
    protected InfoBelt  m_infobelt = null;
    /// <summary>
    /// Opened and closed only through open8closeWait, so the change is deferred until its Animation
    /// stops playing.
    /// </summary>
    protected CmnWindow02   m_comebackexec_dialog = null;
    protected CmnWindow01   m_comebackwait_dialog = null;
    protected CmnWindow01   m_comeback_dialog = null;
    /// <summary>
    /// Set true by notifyComebackResult while the wait dialog is shown, and set false by
    /// notifyRoomComeback and notifyComebackFailed.
    /// </summary>
    protected bool          m_is_comeback_wait = false;

//--------------------------------------------------------------
//メンバ関数
//--------------------------------------------------------------
    //初期化
    public virtual bool initialize()
    {
        // The flag is reset before the registHeadPath hook runs, so re-initializing always starts
        // outside the comeback wait state. The base version always reports success.
        m_is_comeback_wait = false;
        registHeadPath();
        return true;
    }

    //解放
    public virtual void release()
    {
        
    }

    //更新
    public virtual void update()
    {
        
    }

    //NPCイベントシナリオロード
    public virtual Scriptor loadNPCEventScriptor()
    {
        return null;
    }

    //続行実行
    public virtual void onExecContinue()
    {
        
    }

    //続行キャンセル
    public virtual void onCancelContinue()
    {

    }

    //撤退決定
    public virtual void onExecRetire()
    {
        
    }

    //カード決定(手動)
    public virtual void notifyCardPlay()
    {
        
    }

    //カード決定(自動)
    public virtual void notifyCardPlayAuto()
    {
        
    }

    //カード決定(計画)
    public virtual void notifyCardPlayPlan()
    {

    }

    //バースト発動
    public virtual void notifyBurstSkillExec()
    {

    }

    //操作モード変更
    public virtual void notifyOperateModeChange()
    {
        
    }

    //操作キャラクター変更
    public virtual void notifyPlayerChange()
    {

    }

    //手カード上下変更
    public virtual void notifyUpDownHandSlotSet()
    {

    }

    //バトル開始演出終了
    public virtual void cbNextBattleDirectEnd()
    {

    }

    //バトルスタート演出終了
    public virtual void cbBattleStartDirectEnd()
    {

    }

    //バトル終了演出終了
    public virtual void cbBattleEndDirectEnd()
    {

    }

    //行動演出終了
    public virtual void cbActionDirectEnd()
    {

    }

    //ターンフェーズ開始
    public virtual void notifyTurnPhase(Scriptor df)
    {
        
    }

    //ユーザーフェーズ開始
    public virtual void notifyUserPhase(Scriptor cf)
    {

    }

    //プレイヤー攻撃演出
    public virtual void notifyUserAttack(Scriptor sc)
    {

    }

    //エネミーフェーズ
    public virtual void notifyEnemyPhase()
    {

    }

    //切断通知
    public virtual void notifyDisconnect()
    {
        
    }

    //カムバック結果
    public virtual void notifyComebackResult()
    {
        // The flag is set before the dialog opens, so it is already true even when
        // m_comebackwait_dialog is null and nothing opens.
        m_is_comeback_wait = true;
        openComebackWait();
    }

    //ルームカムバック
    public virtual void notifyRoomComeback()
    {
        // Room comeback and comeback failure end the wait in the same way: the flag is cleared and
        // the wait dialog is closed.
        m_is_comeback_wait = false;
        closeComebackWait();
    }

    //カムバック失敗
    public virtual void notifyComebackFailed()
    {
        m_is_comeback_wait = false;
        closeComebackWait();
    }

    //カムバック準備完了
    public virtual void notifyReadyToComeback()
    {
        
    }

    //シンクロバトル用待機ダイアログ開く
    public virtual void notifyOpenSynchroWait()
    {
        openInfoBelt();
    }

    //シンクロバトル用閉じる
    public virtual void notifyCloseSynchroWait()
    {
        closeInfoBelt();
    }

    //カムバック復帰ダイアログをを開く
    public virtual void notifyOpenComeback()
    {
        openComeback();
    }

    //カムバック復帰ダイアログを閉じる
    public virtual void notifyCloseComeback()
    {
        closeComeback();
    }

    //インターバル待機を解除
    public virtual void notifyArthurSelectEnd()
    {

    }

    //制限時間
    public virtual void notifyLimitTime()
    {
        
    }

    //熟練アーサー制限時間時間計測開始
    public virtual void notifySelectArthurTimerStart()
    {
        
    }

    //熟練アーサー制限時間計測終了
    public virtual void notifySelectArthurTimerEnd()
    {
        
    }

    //ギミックボード予告発動
    public virtual void notifyGimmickPreview(Scriptor sc, int ids)
    {
        
    }

    //ギミックボード発動
    public virtual void notifyGimmickPhase(Scriptor sc, int ids)
    {
        
    }

    //ギミックボード発動終了
    public virtual void notifyGimmickPhaseEnd(Scriptor main_sc)
    {
        
    }

    //定点固定表示更新
    public virtual void notifyGimmickFix(Scriptor sc, int base_id)
    {

    }

    //定点獲手
    public virtual void notifyRaceMessage(Scriptor sc)
    {

    }

    //戦闘開始
    public virtual void battleStart()
    {

    }

    //戦闘開始(演出終了時)
    public virtual void battleStartEnd()
    {

    }

    //戦闘終了
    public virtual void battleEnd()
    {

    }

    //入力開始
    public virtual void inputStart()
    {

    }

    //入力終了
    public virtual void inputEnd()
    {

    }

    //UI表示切り替え
    public virtual void showUI(bool is_show)
    {

    }

    //UI表示切り替え(ボタンアニメ付き)
    public virtual void inoutUI(bool is_show)
    {

    }

    //チャットUI表示切り替え(ボタンアニメ付き)
    public virtual void inoutChatUI(bool is_show)
    {

    }

    //ファストUI表示切り替え(ボタンアニメ付き)
    public virtual void inoutSpeedUI(bool is_show)
    {

    }

    //オートボタン表示切り替え(ボタンアニメ付き)
    public virtual void inoutAutoUI(bool is_show)
    {

    }

    /// <summary>
    /// Empty hook that initialize calls after resetting the wait flag.
    /// </summary>
    protected virtual void registHeadPath()
    {

    }

    //インフォベルト開く
    protected virtual void openInfoBelt()
    {
        // With no info belt assigned, synchro wait notifications do nothing.
        if(m_infobelt == null) return;

        m_infobelt.Open();
    }

    //インフォベルト閉じる
    protected virtual void closeInfoBelt()
    {
        if(m_infobelt == null) return;

        m_infobelt.Close();
    }

    //コンティニュー実行
    protected void openComebackExec()
    {
        if(m_comebackexec_dialog == null) return;

        // When the current scene is not a Battle, no coroutine starts and the dialog stays as it
        // was.
        Battle battle = TSingleton<SimpleSceneMgr>.Instance.nowScene as Battle;
        if(battle != null)
        {
            battle.StartCoroutine(open8closeWait(true));
        }
    }

    protected void closeComebackExec()
    {
        if(m_comebackexec_dialog == null) return;

        Battle battle = TSingleton<SimpleSceneMgr>.Instance.nowScene as Battle;
        if(battle != null)
        {
            battle.StartCoroutine(open8closeWait(false));
        }
    }

    IEnumerator open8closeWait(bool isOpen)
    {
        // Yields one frame at a time while the dialog's animation is playing, so Open or Close
        // never starts over a running animation. The null test also ends the loop if the field is
        // cleared meanwhile.
        while(m_comebackexec_dialog != null && m_comebackexec_dialog.GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }
        // Checked again because the field may have become null during the frames spent waiting.
        if(m_comebackexec_dialog == null) yield break;

        if(isOpen)
        {
            m_comebackexec_dialog.Open();
        }
        else
        {
            m_comebackexec_dialog.Close();
        }
    }

    //コンティニュー復帰開く
    protected void openComebackWait()
    {
        if(m_comebackwait_dialog == null) return;

        m_comebackwait_dialog.Open();
    }

    //コンティニュー復帰閉じる
    protected void closeComebackWait()
    {
        if(m_comebackwait_dialog == null) return;

        m_comebackwait_dialog.Close();
    }

    //カムバック復帰ダイアログを開く
    protected void openComeback()
    {
        if(m_comeback_dialog == null) return;

        m_comeback_dialog.Open();
    }

    //カムバック復帰ダイアログを閉じる
    protected void closeComeback()
    {
        if(m_comeback_dialog == null) return;

        m_comeback_dialog.Close();
    }

    //指定メンバー以上生存しているか
    protected bool isMultipleMemberAlive()
    {
        // Counts living members in the user slots, then compares the count with a fixed minimum of
        // two.
        int cnt = 0;
        for(sbyte i = 0; i < Const.BATTLE5_USER_MAX; i++)
        {
            // Member types are numbered from 1, so slot i maps to type 1 + i.
            BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(1 + i);
            battle.MemberData member = TSingleton<battle.BattleParamMgr>.Instance.getMemberData(member_type);
            if(!member.isDead()) cnt++;
        }
        // For example, with three slots of which one member is dead, cnt is 2 and the result is
        // true. With only one living member, the result is false.
        return (cnt >= 2);
    }
}
