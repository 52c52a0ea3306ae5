/*
 * Confirmation window for unlocking a story event. open stores the event data and calls
 * updateDisp. When the event has no materials, updateDisp shows a lock view. Otherwise it lays out
 * one slot per material, centres the slot row and shows the player's owned amount beside each
 * price. It enables the release button only when every price is covered. OnClickRelease sends the
 * unlock request and closes the window from its callback, and isBusy makes close and back requests
 * do nothing until then.
 */
using System;
using UnityEngine;
using ui.cmn;
using ui.common;

/// <summary>
/// ストーリー解放確認ウィンドウ.
/// </summary>
public class StoryReleaseWindow : CmnWindowBase
{

	[Serializable]
	protected class NeedItem
	{
		/* ***********************************************************
		 * public Members
		 * *********************************************************/
		public GameObject	itemObj;
		public RewardIcon	rewardIcon;
		public UILabel		possessionLabel;
	}


    // *********************************************************************************
    // Public   SerializeField.
    // *********************************************************************************
    /* ***********************************************************
	 * SerializeField
	 * *********************************************************/
	[SerializeField]
	protected GameObject		scaleObj;
	
	[SerializeField]
	protected GameObject		btnObj;
	
	[SerializeField]
	protected UILabel			releaseStoryNameLabel;

	[SerializeField]
	protected UILabel			lockStoryNameLabel;

	[SerializeField]
	protected UILabel			titleTextLabel;

	[SerializeField]
	protected UILabel			releaseTextLabel;

	[SerializeField]
	protected UILabel			errTextLabel;

	[SerializeField]
	protected UILabel			lockTextLabel;

	[SerializeField]
	protected UILabel			releaseBtnTextLabel;

	[SerializeField]
	protected GameObject		releaseObj;
	
	[SerializeField]
	protected GameObject		lockObj;
	
	[SerializeField]
	protected GameObject		itemListPos;

    // まとめてUIを更新するために大元を取りたい
	[SerializeField]
	protected NeedItem[]		needItems;


	
	private proto.StorySubEventInfo		openData;		// オープンデータ
	private Action<bool>				closeCallback;
	private bool						isRelease;
	/// <summary>
	/// Set while an unlock request is pending; cleared again by open.
	/// </summary>
	private bool						isBusy;
    /// <summary>
    /// Horizontal distance between neighbouring slots, measured in DoInitialize from the first two
    /// slots.
    /// </summary>
    private float						diffSpaceX;
    /// <summary>
    /// Slot row x position at initialization; centring offsets are added to this stored value
    /// rather than to the current position, so repeated updates do not drift.
    /// </summary>
    private float						slotFirstPosX;
 
    // *** Functions. **************************************************************

    /// <summary>
    /// 初期化主処理.
    /// </summary>
    /// <returns>初期化が完了したらtrue.</returns>
    protected override bool DoInitialize()
    {
        slotFirstPosX = itemListPos.transform.localPosition.x;
        // Needs at least two entries in needItems and treats the slots as evenly spaced.
        diffSpaceX = needItems[1].itemObj.transform.localPosition.x - needItems[0].itemObj.transform.localPosition.x;
		titleTextLabel.text = StrTable.getString (StrTable.MAIN_ID.STORY, 60,6); 
		releaseTextLabel.text = StrTable.getString (StrTable.MAIN_ID.STORY, 60,2); 
		errTextLabel.text = StrTable.getString (StrTable.MAIN_ID.STORY, 60,4); 
		lockTextLabel.text = StrTable.getString (StrTable.MAIN_ID.STORY, 60,3); 
		releaseBtnTextLabel.text = StrTable.getString (StrTable.MAIN_ID.STORY, 60,1); 
		return base.DoInitialize();
    }

    /// <summary>
    /// 閉じるアニメーション主処理.
    /// </summary>
    protected override void DoClose()
    {
        base.DoClose();
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void open(proto.StorySubEventInfo data)
    {
		// Clears a pending flag left by an earlier opening, so close and release respond again.
		isBusy = false;
		openData = data;
		isRelease = false;
		gameObject.SetActive(true);
		scaleObj.SetActive(true);
		updateDisp();
		scaleObj.SetActive(false);
		Open();
    }

    /// <summary>
    /// 閉じる処理.
    /// </summary>
    public void close()
    {
		OnCloseButton();
    }

    /// <summary>
    /// 表示更新.
    /// </summary>
    private void updateDisp()
    {
		if (openData == null)
		{
			return;
		}
		
		// The release view is used only when materials is non-null and non-empty; otherwise the
		// lock view is shown and the method stops.
		bool	releaseFlg = false;
		if (openData.materials != null)
		{
			releaseFlg = openData.materials.Length > 0;
		}
		releaseObj.SetActive(releaseFlg);
		lockObj.SetActive(!releaseFlg);

		if (lockObj.activeSelf) 
		{
			
			lockStoryNameLabel.text = StrTable.format (StrTable.MAIN_ID.STORY, 60, 0, openData.sub.title);
			
			return;
		}
		else
		{
			
			releaseStoryNameLabel.text = StrTable.format (StrTable.MAIN_ID.STORY, 60, 0, openData.sub.title);

		}
		
		bool	isEnableRelease = true;
		int		needItemListNum = needItems.Length;

		// 中央寄せ処理
		float adjustmentPosX = diffSpaceX / 2 * (needItemListNum - openData.materials.Length);
		itemListPos.transform.localPosition = new Vector3(slotFirstPosX + adjustmentPosX, itemListPos.transform.localPosition.y, itemListPos.transform.localPosition.z);

		for (int i = 0; i < needItemListNum; i++) 
		{
			// Slots past the material count are hidden, and materials past needItems.Length are
			// never shown or checked.
			if (i >= openData.materials.Length)
			{
				needItems[i].itemObj.SetActive(false);
				continue;
			}
			
			needItems[i].itemObj.SetActive(true);
			
			int		num = 0;
			PAY_TYPE payType = openData.materials[i].pay_type;
			REWARD_TYPE rewardType = REWARD_TYPE.ITEM;
			// Picks the owned amount and the icon type. COIN and SECURE_COIN read different totals
			// but both show a COIN icon. ITEM looks up the count held for pay_typeid. An unknown
			// type logs an error and counts as 0 owned.
			switch( payType )
			{
				case PAY_TYPE.GOLD:
					num = TSingleton<GameMgr>.instance.player_info.gold;
					rewardType = REWARD_TYPE.GOLD;
					break;
				case PAY_TYPE.FP:
					num = TSingleton<GameMgr>.instance.player_info.fp;
					rewardType = REWARD_TYPE.FP;
					break;
				case PAY_TYPE.COIN:
					num = TSingleton<GameMgr>.instance.TotalCoin;
					rewardType = REWARD_TYPE.COIN;
					break;
				case PAY_TYPE.SECURE_COIN:
					num = TSingleton<GameMgr>.instance.player_info.coin;
					rewardType = REWARD_TYPE.COIN;
					break;
				case PAY_TYPE.ITEM:
					num = TSingleton<ItemCache>.instance.GetHaveItemNumFromID( openData.materials[i].pay_typeid );
					break;
			default:
				Dbg.LogError("設定されていない支払いタイプです");
				break;
			}
			
			proto.RewardInfo   reward = new proto.RewardInfo();
			reward.type              = (int)rewardType;
			reward.reward_typeid     = openData.materials[i].pay_typeid;
			reward.num               = openData.materials[i].price;
			needItems[i].rewardIcon.setReward( reward, true, false );	
			needItems[i].possessionLabel.text = StrTable.format(StrTable.MAIN_ID.STORY, 60, 5, num.ToString () );		
			// 解放可能かチェック
			if (isEnableRelease)
			{
				isEnableRelease = openData.materials[i].price <= num;
			}
		}


        btnObj.SetActive(isEnableRelease);
        errTextLabel.gameObject.SetActive(!isEnableRelease);

    }

	//----------------------------------------------------------------------------
	/*!
		バックボタン通知イベント
	*/
	//----------------------------------------------------------------------------
	protected override void DoNotifyBack()
	{
		OnCloseButton();
	}

    //----------------------------------------------------------------------------
    /**
	* 閉じるボタン押下通知.
	*/
    //----------------------------------------------------------------------------
    private void OnCloseButton()
    {
		// Ignored while a release request is pending.
		if (isBusy)
		{
			return ;
		}
        Close();
    }

    //----------------------------------------------------------------------------
    /**
	* 解放通知.
	*/
    //----------------------------------------------------------------------------
    private void OnClickRelease()
    {
		if (isBusy)
		{
			return ;
		}
		isBusy = true;
		
		// The callback calls Close directly because OnCloseButton would return early while isBusy
		// is true.
		TSingleton<StoryMgr>.instance.StoryEventUnlockSend(openData.sub.story_subid, ()=>{
			Close();
		});
    }
}
