/*
 * Shows the player's bonds, crystal total and ticket count in three labels. It keeps them current
 * through GameMgr's two user-info events, subscribed in Awake and removed in OnDestroy. It also
 * opens the crystal-purchase flow through ShortageCrystalExecutor, hooking one handler to both its
 * buy and cancel events so the open flag drops either way.
 */
using System;
using UnityEngine;
using proto;
using ui.cmn;

public class GachaMoneyDispUpdater : INSMonoBehaviour
{
	[SerializeField]
	private GameObject chargesPointObject;
	[SerializeField]
	private GameObject bondsPointObject;
	[SerializeField]
	private UILabel crystalNumLabel;	// 融石数ラベル参照
	[SerializeField]
	private UILabel bondsNumLabel;	// 絆数ラベル参照
	[SerializeField]
	private UILabel ticketNumLabel;	// チケット数ラベル参照

	bool isOpenWindow;
	/// <summary>
	/// Starts true; SetOpenableWindowFlag(false) makes OnAddCrystal do nothing, while
	/// OnOpenAddCrystal sets it back to true before opening.
	/// </summary>
	bool isOpenableWindow = true;

	/// <summary>
	/// The ticket count comes from ItemCache by this item id, not from UserInfo.
	/// </summary>
	private const int TicketItemID = 2000;							// チケットのアイテムID

	//---------------------------------------------
	// Use this for initialization
	void Awake()
	{
		// ユーザー情報が更新されたら呼んで貰うイベントに入れておく
		TSingleton<GameMgr>.I.onUserInfoReceiveCallback +=
			new Action<proto.UserInfo>(OnUpdateUserInfo);
		TSingleton<GameMgr>.I.onUserInfoCoinReceiveCallback +=
			new Action<proto.UserInfo>(OnUpdateUserInfo);
	}

	void Start()
	{
		// 購入窓準備 購入金額反映のみ先行して準備
		TSingleton<ShortageCrystalExecutor>.I.Initialize();
	}

	//---------------------------------------------
	/**
	 * UI表示更新
	 */
	public void UpdateDisp()
	{
		// プレイヤー情報を取得する。
		proto.UserInfo _playerInfo = TSingleton<GameMgr>.I.User;
		// With no user yet, the labels keep their previous text.
		if (_playerInfo == null)
		{
			return;
		}

		// 所持金額ラベルを表示する。
		UpdateMoneyDisplay(_playerInfo);
	}

	//---------------------------------------------
	/**
	 * 融石購入窓を開いて良いかセット
	 */
	public void SetOpenableWindowFlag(bool isEnable)
	{
		isOpenableWindow = isEnable;
	}

	/**
	 * 融石購入窓が開いているか
	 */
	public bool IsOpenWindow()
	{
		return isOpenWindow;
	}

	//---------------------------------------------
	/**
	 * ユーザー情報更新のイベント総称
	 */
	private void OnUpdateUserInfo(proto.UserInfo info)
	{
		UpdateMoneyDisplay(info);
	}

	/**
	 * 所持金額表示
	 */
	private void UpdateMoneyDisplay(proto.UserInfo info)
	{
		bondsNumLabel.text = info.fp.ToString(); // 絆
		// Paid and free coin are summed, e.g. coin 30 and coin_free 120 show as 150.
		crystalNumLabel.text = (info.coin + info.coin_free).ToString(); // 融石
		ticketNumLabel.text = TSingleton<ItemCache>.I.GetHaveItemNumFromID(TicketItemID).ToString();
	}

	/**
	 * 融石ボタン
	 */
	private void OnAddCrystal(GameObject a_go)
	{
		if (!isOpenableWindow)
			return;

		// The same handler goes on both events and removes itself from both, so whichever fires
		// first detaches it from the other.
		TSingleton<ShortageCrystalExecutor>.I.onBuyCrystalFunc += new Action(OnCancelBuyCrystal);
		TSingleton<ShortageCrystalExecutor>.I.onCancelBuyCrystalFunc += new Action(OnCancelBuyCrystal);
		TSingleton<ShortageCrystalExecutor>.I.ExecShortageProcess();
		isOpenWindow = true;
	}

	/**
	 * 融石購入終了
	 */
	private void OnCancelBuyCrystal()
	{
		TSingleton<ShortageCrystalExecutor>.I.onBuyCrystalFunc -= new Action(OnCancelBuyCrystal);
		TSingleton<ShortageCrystalExecutor>.I.onCancelBuyCrystalFunc -= new Action(OnCancelBuyCrystal);
		isOpenWindow = false;
	}

	protected override void OnDestroy()
	{
		// Null checks cover singletons already gone at teardown; removing a new delegate works
		// because delegates on the same method and target compare equal.
		if (TSingleton<GameMgr>.I != null)
		{
			// ユーザー情報受信のイベントから切り離しとく
			TSingleton<GameMgr>.I.onUserInfoReceiveCallback -=
				new Action<proto.UserInfo>(OnUpdateUserInfo);
			TSingleton<GameMgr>.I.onUserInfoCoinReceiveCallback -=
				new Action<proto.UserInfo>(OnUpdateUserInfo);
		}
		if (TSingleton<ShortageCrystalExecutor>.I != null)
		{
			TSingleton<ShortageCrystalExecutor>.I.onBuyCrystalFunc -= new Action(OnCancelBuyCrystal);
			TSingleton<ShortageCrystalExecutor>.I.onCancelBuyCrystalFunc -= new Action(OnCancelBuyCrystal);
		}
		base.OnDestroy();
	}

	/**
	 * 融石購入ウィンドウを開く
	 */
	private void OnOpenAddCrystal(GameObject go)
	{
		isOpenableWindow = true;
		OnAddCrystal(go);
	}

	/**
	 * 融石
	 */
	private void OnCrystalConf()
	{
		TSingleton<ShortageCrystalExecutor>.I.OpenCrystalDetailWindow(false);
	}
}
