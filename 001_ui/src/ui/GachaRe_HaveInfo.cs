/*
 * Banner that shows the player's balance of the current gacha currency and up to three holding
 * counters for cards, spheres and buddies. Awake subscribes to both GameMgr user-info callbacks
 * and OnDestroy removes them, so every user-info update redraws the banner. SetDispHaveType fixes
 * which counters appear and in what order. The three-argument UpdateDisp stores the pay type, and
 * later callback-driven redraws reuse it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui {
namespace gacha {

// new gacha 共通バナー
public class GachaRe_HaveInfo : INSMonoBehaviour
{
	[System.Serializable]
	private struct GACHAPOINT_GROUP
	{
		public GameObject obj;
		public UILabel name_lbl;
		public UILabel num_lbl;
	}

	[SerializeField]
	private GACHAPOINT_GROUP m_gachapoint_grp;
	private PAY_TYPE m_pay_type;
	private int m_pay_typeid;

	private enum HAVE_TYPE
	{
		CARD,
		SPHERE,
		BUDDY,
		sizeof_HAVE_TYPE
	}

	[SerializeField]
	private HAVE_GROUP[] m_have_grps = new HAVE_GROUP[3];
	private List<HAVE_TYPE> m_have_type_list = new List<HAVE_TYPE>();

	[System.Serializable]
	private struct HAVE_GROUP
	{
		public GameObject obj;
		public UILabel name_lbl;
		public UILabel num_lbl;
	}

	private bool m_is_card;
	private bool m_is_sphere;

	private void Awake()
	{
		GameMgr gMgr = TSingleton<GameMgr>.instance;
		gMgr.onUserInfoReceiveCallback += OnUpdateUserInfo;
		gMgr.onUserInfoCoinReceiveCallback += OnUpdateUserInfo;
	}

	protected override void OnDestroy()
	{
		if (TSingleton<GameMgr>.instance != null)
		{
			TSingleton<GameMgr>.instance.onUserInfoReceiveCallback -= OnUpdateUserInfo;
			TSingleton<GameMgr>.instance.onUserInfoCoinReceiveCallback -= OnUpdateUserInfo;
		}
		base.OnDestroy();
	}

	public void SetDispHaveType(bool card, bool sphere, bool buddy)
	{
		// Order of addition decides slot order: with card off and sphere and buddy on, slot 0
		// shows spheres, slot 1 buddies, and slot 2 is hidden.
		m_have_type_list.Clear();
		if (card)
		{
			m_have_type_list.Add(HAVE_TYPE.CARD);
		}
		if (sphere)
		{
			m_have_type_list.Add(HAVE_TYPE.SPHERE);
		}
		if (buddy)
		{
			m_have_type_list.Add(HAVE_TYPE.BUDDY);
		}
	}

	public void UpdateDisp(proto.UserInfo uinfo)
	{
		SetGachaPoint(uinfo);
		for (int i = 0; i < m_have_grps.Length; i++)
		{
			// Slots past the end of the chosen list are hidden rather than left showing stale
			// counts.
			if (i >= m_have_type_list.Count)
			{
				m_have_grps[i].obj.SetActive(false);
			}
			else
			{
				m_have_grps[i].obj.SetActive(true);
				SetHaveGrp(ref m_have_grps[i], m_have_type_list[i], uinfo);
			}
		}
	}

	/// <summary>
	/// The one-argument path, including the callbacks, reads whichever pay type was stored here
	/// last.
	/// </summary>
	public void UpdateDisp(proto.UserInfo uinfo, PAY_TYPE pay_type, int pay_typeid)
	{
		m_pay_type = pay_type;
		m_pay_typeid = pay_typeid;
		UpdateDisp(uinfo);
	}

	private void OnUpdateUserInfo(proto.UserInfo uinfo)
	{
		UpdateDisp(uinfo);
	}

	private void SetGachaPoint(proto.UserInfo uinfo)
	{
		// Pay types outside these four cases leave both labels as they were.
		switch (m_pay_type)
		{
		case PAY_TYPE.FP:
			m_gachapoint_grp.name_lbl.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 30, 0);
			m_gachapoint_grp.num_lbl.text = uinfo.fp.ToString();
			break;
		case PAY_TYPE.COIN:
			m_gachapoint_grp.name_lbl.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 30, 1);
			// Paid and free coins are summed here, while SECURE_COIN shows only the coin field.
			m_gachapoint_grp.num_lbl.text = (uinfo.coin + uinfo.coin_free).ToString();
			break;
		case PAY_TYPE.SECURE_COIN:
			m_gachapoint_grp.name_lbl.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 30, 2);
			m_gachapoint_grp.num_lbl.text = uinfo.coin.ToString();
			break;
		case PAY_TYPE.ITEM:
			{
				// For item payment, the stored pay type id picks both the item name and the held
				// count.
				ItemCsvData itemCsvData = TSingleton<ItemDataContainer>.instance.getItemCsvData(m_pay_typeid);
				m_gachapoint_grp.name_lbl.text = itemCsvData.name;
				m_gachapoint_grp.num_lbl.text = TSingleton<ItemCache>.instance.GetHaveItemNumFromID(m_pay_typeid).ToString();
				break;
			}
		}
	}

	/// <summary>
	/// The slot is passed by ref, so the struct in the array is used in place rather than as a
	/// copy.
	/// </summary>
	private void SetHaveGrp(ref HAVE_GROUP grp, HAVE_TYPE type, proto.UserInfo uinfo)
	{
		switch (type)
		{
		case HAVE_TYPE.CARD:
			grp.name_lbl.text = StrTable.getString(211, 31, 0);
			// Below the limit uses format 10 and at or above it uses format 11, so 99 of 100 takes
			// 10 while 100 of 100 takes 11. The sphere and buddy cases follow the same rule.
			if (uinfo.card_num < uinfo.card_max)
			{
				grp.num_lbl.text = StrTable.format(210, 50, 10, new object[]
				{
					uinfo.card_num,
					uinfo.card_max
				});
			}
			else
			{
				grp.num_lbl.text = StrTable.format(210, 50, 11, new object[]
				{
					uinfo.card_num,
					uinfo.card_max
				});
			}
			break;
		case HAVE_TYPE.SPHERE:
			grp.name_lbl.text = StrTable.getString(211, 31, 1);
			if (uinfo.sphr_num < uinfo.sphr_max)
			{
				grp.num_lbl.text = StrTable.format(210, 50, 10, new object[]
				{
					uinfo.sphr_num,
					uinfo.sphr_max
				});
			}
			else
			{
				grp.num_lbl.text = StrTable.format(210, 50, 11, new object[]
				{
					uinfo.sphr_num,
					uinfo.sphr_max
				});
			}
			break;
		case HAVE_TYPE.BUDDY:
			grp.name_lbl.text = StrTable.getString(211, 31, 2);
			if (uinfo.buddy_num < uinfo.buddy_max)
			{
				grp.num_lbl.text = StrTable.format(210, 50, 10, new object[]
				{
					uinfo.buddy_num,
					uinfo.buddy_max
				});
			}
			else
			{
				grp.num_lbl.text = StrTable.format(210, 50, 11, new object[]
				{
					uinfo.buddy_num,
					uinfo.buddy_max
				});
			}
			break;
		}
	}
}
}
}
