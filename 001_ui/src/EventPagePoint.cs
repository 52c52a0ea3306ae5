/*
 * Shows up to four item slots for the current event, each with an icon loaded asynchronously and
 * the player's held count. Clicking an active slot opens an item info window that is created on
 * first use, reused afterwards and destroyed with this object.
 */
using UnityEngine;

public class EventPagePoint : UI_InOutObject
{
	private const int POINT_KIND_NUM = 4;

	[System.Serializable]
	public class Point
	{
		[SerializeField] private GameObject mainObj;
		[SerializeField] private UILabel numLabel;
		[SerializeField] private Transform linkItem10_01;

		private ui.common.ItemIcon10_01 itemIcon = null;

		private int m_btn_id = 0;

		public int ItemId
		{
			get { return m_btn_id; }
			private set { m_btn_id = value; }
		}

		public bool IsActive
		{
			get
			{
				return mainObj.activeSelf;
			}
		}

		public bool Initialize(int itemId)
		{
			// The id is copied into a local for the async icon callback. The count label is set at
			// once, before the icon exists.
			int work_item_id = itemId;

			ItemId = work_item_id;
			UIMgr.create2DAsync("Item/Item10_01", linkItem10_01, delegate (GameObject go)
			{
				if (go != null)
				{
					itemIcon = go.GetComponent<ui.common.ItemIcon10_01>();
					itemIcon._setDataFromID(work_item_id);
				}
			}, this);

			numLabel.text = TSingleton<ItemCache>.Instance.GetHaveItemNumFromID(work_item_id).ToString();

			// Always returns true.
			return true;
		}

		public void Hide()
		{
			mainObj.SetActive(false);
		}
	}

	//ItemInfoWindow
	GachaLineupItemInfoWindow itemInfoWindow;

	[SerializeField] private Point[] point = new Point[POINT_KIND_NUM];

	protected override void OnDestroy()
	{
		if (itemInfoWindow != null)
		{
			GameObject.Destroy(itemInfoWindow.gameObject);
			itemInfoWindow = null;
		}

		base.OnDestroy();
	}

	public void Initialize()
	{
		for (int i = 0; i < POINT_KIND_NUM; ++i)
		{
			// Slots beyond the event's item list are hidden, and so is every slot when the list is
			// null.
			if(TSingleton<EventPageMgr>.Instance.EventShowData.itemid != null && i < TSingleton<EventPageMgr>.Instance.EventShowData.itemid.Length)
			{
				if(!point[i].Initialize(TSingleton<EventPageMgr>.Instance.EventShowData.itemid[i]))
				{
					point[i].Hide();
				}
			}
			else
			{
				point[i].Hide();
			}
		}
	}

	private void OpenItemInfo(int idx)
	{
		//itemidが表示されているときのみ開く
		if (!point[idx].IsActive)
		{
			return;
		}

		proto.RewardInfo target = new proto.RewardInfo();
		target.type = (int)REWARD_TYPE.ITEM;
		target.reward_typeid = point[idx].ItemId;
		if (itemInfoWindow == null)
		{
			// wall is paired with clearWall at the start of the callback, which runs whether or
			// not the window was created.
			TSingleton<ScreenEffectMgr>.Instance.wall();
			UIMgr.create2DAsync("Gacha_WindowInfo", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject obj)
			{
				TSingleton<ScreenEffectMgr>.Instance.clearWall();
				if (obj == null)
				{
					return;
				}
				// An object without the window component is destroyed and itemInfoWindow stays
				// null, so the next click tries again.
				itemInfoWindow = obj.GetComponent<GachaLineupItemInfoWindow>();
				if (null == itemInfoWindow)
				{
					GameObject.Destroy(obj);
					return;
				}
				itemInfoWindow.Initialize();
				itemInfoWindow.open(target);
			}, this);
		}
		else
		{
			itemInfoWindow.open(target);
		}
	}

	/// <summary>
	/// The handlers map to slots 0 to 3 in order.
	/// </summary>
	private void OnClickPoint01()
	{
		OpenItemInfo(0);
	}

	private void OnClickPoint02()
	{
		OpenItemInfo(1);
	}

	private void OnClickPoint03()
	{
		OpenItemInfo(2);
	}

	private void OnClickPoint04()
	{
		OpenItemInfo(3);
	}
}
