using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ実行: shows the check window for a gacha group, then either sends the play, or on a
/// crystal shortage hands over to the crystal purchase flow. The owner learns the outcome through
/// the events below.
/// </summary>
public class GachaExecutor
{
	/// <summary>
	/// Where the draw was started from; handed on to the arthur pickup window, which runs the draw
	/// again through the same executor.
	/// </summary>
	public enum ExecutionType
	{
		Normal,			// ガチャ画面.
		GachaResult,	// ガチャ結果画面の「もう一度」.
	}

	private const string CHECK_WINDOW_NAME			= "Gacha_WindowCheck";
	private const string ARTHUR_SELECT_WINDOW_NAME	= "Gacha_ArthurSelectWindow";
	private const string UNIT_RATIO_WINDOW_NAME		= "Gacha_WindowPercentage02";

	public event Action<proto.GachaPlay2ReceiveData> onGachaReceiveFunc;	// ガチャ結果受信.
	public event Action onCancelGachaFunc;			// 確認ウィンドウを閉じた.
	public event Action onBuyCrystalFunc;			// クリスタル不足からクリスタルを購入した.
	public event Action onCancelBuyCrystalFunc;		// クリスタル不足からクリスタルを購入しなかった.
	public event Action onFailureExecGachaFunc;		// ガチャを実行できなかった.

	/// <summary>True when the last draw asked for opened the arthur select window (its close gives the menu back).</summary>
	public bool arthurType { get; private set; }

	private ui.gacha.GachaCheckWindow	m_check_window;
	private bool						m_loading;
	private bool						m_init;
	private List<proto.GachaInfo>		m_open_request;		// ロード中に受けた表示要求.
	private int							m_popupid;
	private bool						m_shortage_listening;

	public GachaExecutor()
	{}

	/// <summary>
	/// Loads the check window; IsLoading stays true until it is there.
	/// </summary>
	public void Initialize()
	{
		if (m_init) { return; }
		m_init = true;
		m_loading = true;

		UIMgr.create2DAsync(CHECK_WINDOW_NAME, Global.ANCHOR.C, Global.LAYER.N, OnCreateCheckWindow, null);
	}

	public bool IsLoading()
	{
		return m_loading;
	}

	public void Release()
	{
		if (m_check_window != null)
		{
			m_check_window.ClearEvents();
			GameObject.Destroy(m_check_window.gameObject);
			m_check_window = null;
		}
		StopListenShortage();

		onGachaReceiveFunc		= null;
		onCancelGachaFunc		= null;
		onBuyCrystalFunc		= null;
		onCancelBuyCrystalFunc	= null;
		onFailureExecGachaFunc	= null;

		m_open_request = null;
		m_loading = false;
		m_init = false;
	}

	/// <summary>
	/// Starts a draw of gacha_info. With a selector, the gacha's whole group is offered (an arthur
	/// pickup group first goes through the arthur select window); without one, or for a pick gacha
	/// (its lineup picked from gacha_info), only gacha_info.
	/// Returns false when nothing was started.
	/// </summary>
	public bool ExecGacha(GachaSelector selector, proto.GachaInfo gacha_info, ExecutionType execution_type)
	{
		m_popupid = 0;
		if (gacha_info == null)
		{
			FailureExecGacha();
			return false;
		}

		arthurType = selector != null && gacha_info.user_select_max == 0 && selector.IsArthurGachaGroup(gacha_info.groupid);

		List<proto.GachaInfo> list = null;
		if (selector != null && gacha_info.user_select_max == 0)
		{
			list = selector.FindGachaInfoFromGroupID(gacha_info.groupid);
			if (selector.IsArthurGachaGroup(gacha_info.groupid))
			{
				OpenArthurSelectWindow(list, execution_type);
				return true;
			}
		}
		if (list == null || list.Count == 0)
		{
			list = new List<proto.GachaInfo>() { gacha_info };
		}

		return OpenCheckWindow(list);
	}

	/// <summary>
	/// Draw offered by a popup: only gacha_info, and the play is sent with the popup's id.
	/// </summary>
	public bool ExecGacha(proto.GachaInfo gacha_info, int popupid)
	{
		if (gacha_info == null)
		{
			FailureExecGacha();
			return false;
		}
		arthurType = false;
		bool ret = OpenCheckWindow(new List<proto.GachaInfo>() { gacha_info });
		m_popupid = popupid;
		return ret;
	}

	//--------------------------------------------------
	// 確認ウィンドウ
	//--------------------------------------------------

	private void OnCreateCheckWindow(GameObject obj)
	{
		m_loading = false;
		if (obj == null)
		{
			Dbg.LogWarning("GachaExecutor : [" + CHECK_WINDOW_NAME + "] load failed.");
			return;
		}
		m_check_window = obj.GetComponent<ui.gacha.GachaCheckWindow>();
		if (m_check_window == null)
		{
			GameObject.Destroy(obj);
			return;
		}
		obj.SetActive(false);

		// An open asked for while loading is replayed now.
		if (m_open_request != null)
		{
			var list = m_open_request;
			m_open_request = null;
			OpenCheckWindow(list);
		}
	}

	private bool OpenCheckWindow(List<proto.GachaInfo> list)
	{
		if (!m_init)
		{
			Initialize();
		}
		if (m_check_window == null)
		{
			if (!m_loading)
			{
				FailureExecGacha();
				return false;
			}
			m_open_request = list;
			return true;
		}

		m_check_window.ClearEvents();
		m_check_window.OnExecGachaFunc += OnExecGacha;
		m_check_window.OnCloseButtonFunc += OnCloseCheckWindow;
		m_check_window.OnOpenUnitRatioFunc += OnOpenUnitRatio;
		m_check_window.SetGachaInfos(list);
		m_check_window.Open();
		return true;
	}

	private void OnCloseCheckWindow()
	{
		m_check_window.Close();
		if (onCancelGachaFunc != null)
		{
			onCancelGachaFunc();
		}
	}

	private void OnExecGacha(proto.GachaInfo gacha_info)
	{
		m_check_window.Close();

		switch (GachaChecker.IsGachaPlayPossible(gacha_info))
		{
			case GachaChecker.ErrorType.None:
				SendGachaPlay(gacha_info);
				break;
			case GachaChecker.ErrorType.Crystal:
				ListenShortage();
				TSingleton<ui.cmn.ShortageCrystalExecutor>.instance.ExecShortageProcess();
				break;
			default:
				FailureExecGacha();
				break;
		}
	}

	//--------------------------------------------------
	// 送信
	//--------------------------------------------------

	private void SendGachaPlay(proto.GachaInfo gacha_info)
	{
		GachaMgr gacha_mgr = ServiceLocator<GachaMgr>.instance;
		if (gacha_mgr == null || gacha_mgr.IsBusy)
		{
			FailureExecGacha();
			return;
		}

		var send = new proto.GachaPlay2SendData();
		send.gachaid	= gacha_info.gachaid;
		send.pay_type	= gacha_info.pay_type;
		send.popupid	= m_popupid;
		// A gacha whose lineup the player picks sends the picked lineup along.
		if (gacha_info.user_select_max != 0 && TSceneBaseBehaviourSingleton<LineupSl>.Instance != null)
		{
			var selected = TSceneBaseBehaviourSingleton<LineupSl>.Instance.select_info_list;
			send.select_lineup_list = new proto.RewardInfo[selected.Count];
			for (int i = 0; i < selected.Count; i++)
			{
				send.select_lineup_list[i] = selected[i].prize;
			}
		}

		gacha_mgr.SelectedGachaInfo = gacha_info;
		gacha_mgr.PlayType = gacha_info.card_num_max > 1 ? gacha.GACHA_PLAY_TYPE.MULTI : gacha.GACHA_PLAY_TYPE.SINGLE;
		gacha_mgr.onGachaPlayFunc += OnGachaPlay;
		gacha_mgr.GachaPlaySend(send, (GACHA_TYPE)gacha_info.gacha_type);
	}

	private void OnGachaPlay(proto.GachaPlay2ReceiveData data, proto.CommonReceiveData common)
	{
		if (data == null || common.res_code != 0)
		{
			FailureExecGacha();
			return;
		}
		if (onGachaReceiveFunc != null)
		{
			onGachaReceiveFunc(data);
		}
	}

	// The odds of the gacha: its lineup odds are fetched, then the odds window opens on them.
	private void OnOpenUnitRatio(proto.GachaInfo gacha_info)
	{
		GachaMgr gacha_mgr = ServiceLocator<GachaMgr>.instance;
		if (gacha_mgr == null) { return; }
		gacha_mgr.SelectedGachaInfo = gacha_info;
		gacha_mgr.GachaOddsShowSend(gacha_info.gachaid, m_popupid, () =>
		{
			UIMgr.create2DAsync(UNIT_RATIO_WINDOW_NAME, Global.ANCHOR.C, Global.LAYER.N, (obj) =>
			{
				if (obj == null) { return; }
				var window = obj.GetComponent<GachaUnitRatioWindow02>();
				if (window == null) { GameObject.Destroy(obj); return; }
				window.close_callback += () => { GameObject.Destroy(obj); };
				window.Open();
				window.setMessage();
			}, null);
		});
	}

	private void FailureExecGacha()
	{
		if (onFailureExecGachaFunc != null)
		{
			onFailureExecGachaFunc();
		}
	}

	//--------------------------------------------------
	// アーサーピックアップ
	//--------------------------------------------------

	private void OpenArthurSelectWindow(List<proto.GachaInfo> list, ExecutionType execution_type)
	{
		UIMgr.create2DAsync(ARTHUR_SELECT_WINDOW_NAME, Global.ANCHOR.C, Global.LAYER.N, (obj) =>
		{
			if (obj == null) { FailureExecGacha(); return; }

			var window = obj.GetComponent<ui.cmn.ArthurPickupCheckWindow>();
			if (window == null) { GameObject.Destroy(obj); FailureExecGacha(); return; }

			window.endedCloseAnimationFunc += () =>
			{
				GameObject.Destroy(obj);
			};
			window.Open(list, execution_type);
		}, null);
	}

	//--------------------------------------------------
	// クリスタル不足
	//--------------------------------------------------

	private void ListenShortage()
	{
		if (m_shortage_listening) { return; }
		var shortage = TSingleton<ui.cmn.ShortageCrystalExecutor>.instance;
		shortage.onBuyCrystalFunc += OnBuyCrystal;
		shortage.onCancelBuyCrystalFunc += OnCancelBuyCrystal;
		m_shortage_listening = true;
	}

	private void StopListenShortage()
	{
		if (!m_shortage_listening) { return; }
		var shortage = TSingleton<ui.cmn.ShortageCrystalExecutor>.instanceNoCreate;
		if (shortage != null)
		{
			shortage.onBuyCrystalFunc -= OnBuyCrystal;
			shortage.onCancelBuyCrystalFunc -= OnCancelBuyCrystal;
		}
		m_shortage_listening = false;
	}

	private void OnBuyCrystal()
	{
		StopListenShortage();
		if (onBuyCrystalFunc != null)
		{
			onBuyCrystalFunc();
		}
	}

	private void OnCancelBuyCrystal()
	{
		StopListenShortage();
		if (onCancelBuyCrystalFunc != null)
		{
			onCancelBuyCrystalFunc();
		}
	}
}
