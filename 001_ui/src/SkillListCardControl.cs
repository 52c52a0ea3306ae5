/*
 * Turns a touch on a skill-list card into press and release events for a SkillList, or opens the
 * card detail window after a 0.3 hold. Press and release UIButtonMessage components are created on
 * first use and enabled in turn by pressCard and releaseCard. pressCard sets now_type to press, so
 * the shared Update runs UpdatePress each frame. A timed open, a release or notifyScroll sets
 * now_type back to none. Unlike the deck control, the hold only waits for the card-detail balloon
 * scroll and reads the Arthur and job types selected in DeckSl.
 */
using System.Collections.Generic;
using UnityEngine;
//スキル用リストのカード操作用
public class SkillListCardControl : INSMonoBehaviour
{
    /// <summary>
    /// none is deliberately missing from m_action, so it is the idle state.
    /// </summary>
    private enum UPDATE_TYPE
    {
        press,
        none
    }

	//リスト
	private ui.common.SkillList m_list;
    //カード操作ボタン
    private UIButtonMessage m_button_press = null;
    private UIButtonMessage m_button_release = null;

	//カード操作キー
	private UPDATE_TYPE now_type = UPDATE_TYPE.none;

	//処理テーブル
	//Update文で行うとUpdateの順番的におかしくなるので
	//Update文は共通一つにする
	private Dictionary<UPDATE_TYPE, System.Action> m_action = new Dictionary<UPDATE_TYPE, System.Action>();

	//リストをセット
    public ui.common.SkillList list
    {
        // Without a list, presses are ignored entirely.
        set { m_list = value; }
    }

	/// <summary>
	/// 押されたときに反応する関数を取得(無ければ追加)
	/// </summary>
	private UIButtonMessage button_press
    {
        get
        {
            // The first setEnablePress call, made in Start, is what adds this component.
            if (m_button_press == null) {
                m_button_press = gameObject.AddComponent<UIButtonMessage>();
                if (m_button_press != null) {
                    m_button_press.target = gameObject;
                    m_button_press.trigger = UIButtonMessage.Trigger.OnPress;
                    m_button_press.functionName = "pressCard";
                }
            }

            return m_button_press;
        }
    }

	/// <summary>
	/// 離したときに反応する関数を取得(無ければ追加)
	/// </summary>
	private UIButtonMessage button_release
    {
        get
        {
            // This is added lazily by the first setEnableRelease call, which happens on the first
            // press or scroll.
            if (m_button_release == null) {
                m_button_release = gameObject.AddComponent<UIButtonMessage>();
                if (m_button_release != null) {
                    m_button_release.target = gameObject;
                    m_button_release.trigger = UIButtonMessage.Trigger.OnRelease;
                    m_button_release.functionName = "releaseCard";
                }
            }
            return m_button_release;
        }
    }

	//処理テーブルの追加
	void Start()
	{
        //押している時の処理を追加
        setEnablePress(true);

        // Update finds UpdatePress through this entry whenever now_type is press.
        m_action.Add(UPDATE_TYPE.press, UpdatePress);
    }

	//カード処理
	void Update()
	{
		// Dispatching through one table keeps all per-frame work in this single Update.
		if (m_action.ContainsKey(now_type)) {
			m_action[now_type].Invoke();
		}

	}

	/// <summary>
	/// Update文: 押下処理
	/// </summary>
	private void UpdatePress()
	{
		//指を押して一定の時間で詳細を開かせる
        float press_time = TSingleton<InputMgr>.Instance.getPressTime();
        // For example, 0.1 keeps waiting, while 0.3 or more goes on to open the window.
        if (press_time >= 0.3f) {
            // An unfinished balloon scroll defers the open to a later frame without leaving the
            // press state.
            if (!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_balloon_scroll_finish) {
                return;
            }

            // Without a CardImage child, the hold cannot open anything and keeps polling.
            ui.common.CardImage icon = this.gameObject.GetComponentInChildren<ui.common.CardImage>();
            if (icon == null) {
                return;
            }

            //CardDetailクリア時にスクロール位置更新
            TSceneBaseBehaviourSingleton<CardDetail>.Instance.OnSwitchCallback = () =>
            {
                // CardDetail calls this to refresh the skill list. Assigning it replaces any
                // earlier callback.
                m_list.updateItems();
            };
            TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam(icon.Info, false, TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedJobType);
            TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(CardDetail.DecisionButtonType.None, true, 0, CardDetail.BackButtonType.Return);
            // Leaving the press state at once keeps the window from being reopened on the next
            // frame.
            releaseCard();
        }
    }

	//状態切り替え
	private void ChangeUpdate(UPDATE_TYPE type)
	{
		now_type = type;
	}

	//押下
	void pressCard()
	{
        if (m_list != null) {
            // The list is told about the press before the components swap.
            m_list.sendPressEvent();

            // Only the release component is live now, so lifting the finger reaches releaseCard.
            setEnablePress(false);
            setEnableRelease(true);
            ChangeUpdate(UPDATE_TYPE.press);
        }
    }
	//離した
	void releaseCard()
	{
        if (m_list != null) {
            m_list.sendReleaseEvent();
        }

        // Press is re-armed and the hold stops whether or not a list is set.
        setEnablePress(true);
        setEnableRelease(false);
        ChangeUpdate(UPDATE_TYPE.none);
    }

	/// <summary>
	/// 押すことの表示有無を切り替え
	/// </summary>
	/// <param name="is_enable"> In case of <c>false</c> 表示させない. </param>
	private void setEnablePress(bool is_enable)
    {
        // Going through the property creates the component if needed before the field is written.
        if (button_press != null) {
            m_button_press.enabled = is_enable;
        }
    }

	/// <summary>
	/// 離すことの有効無効を切替
	/// </summary>
	/// <param name="is_enable"> In case of <c>false</c> 無効にする. </param>
	private void setEnableRelease(bool is_enable)
    {
        if (button_release != null) {
            m_button_release.enabled = is_enable;
        }
    }

	/// <summary>
	/// スクロールしてる時の処理
	/// </summary>
	public void notifyScroll()
	{
        // スクロール中はカード操作を押下状態に戻す
        setEnablePress(true);
        // Both components are enabled and the hold is abandoned, so a scroll cannot end up opening
        // the detail window.
        setEnableRelease(true);
        ChangeUpdate(UPDATE_TYPE.none);
    }
}
