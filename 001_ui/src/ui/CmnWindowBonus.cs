/*
 * Shows a row of reward icons with a message, then steps through an optional present notice and
 * newly earned honors before closing. setReward picks the message from the result kind. It then
 * rebuilds the icons by cloning a hidden template, labels them, and spaces them evenly around the
 * template's position. Update drives a step machine while the window is open. A click ends the
 * display step. A belt window is then loaded and waits for its animation if a present was sent.
 * Finally the honor window opens or the dialog closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
namespace cmn
{
public class CmnWindowBonus : CmnWindowBase	{

	[SerializeField] protected UILabel m_msg_lbl;
	[SerializeField] protected ui.common.RewardIcon m_reward_icon;
	[SerializeField] protected float m_reward_icon_space;
	protected bool m_is_send_present;
	/// <summary>
	/// Progress of the sequence driven by Update; NONE means nothing is pending, which is what
	/// isValid reports.
	/// </summary>
	protected STEP m_step = STEP.NONE;
	protected ui.common.RewardIcon[] m_reward_icons = null;
	protected CmnBeltWindow m_belt_wnd = null;
	protected int[] m_honor_ids;
	protected bool m_is_visible_name = false;

	protected enum STEP
	{
		NONE = 0,
		DISP,
		DISP_END,
		LOAD,
		MSG,
		HONOR
	}

	protected override bool DoInitialize()
	{
		m_reward_icon.gameObject.SetActive(false);
		return true;
	}

	protected override void DoDestroy()
	{
		if(m_belt_wnd != null)
		{
			GameObject.Destroy(m_belt_wnd.gameObject);
			m_belt_wnd = null;
		}
		if(m_reward_icons != null)
		{
			for(int i=0,max=m_reward_icons.Length; i<max; ++i)
			{
				if(m_reward_icons[i] != null)
				{
					GameObject.Destroy(m_reward_icons[i]);
					m_reward_icons[i] = null;
				}
			}
		}
	}

	public bool isValid()
	{
		return m_step != STEP.NONE && true;
	}
	public bool setReward(ResultMgr.ResultData data)
	{
		if(data == null)
		{
			return false;
		}

		string msg = String.Empty;
		switch(data.kind)
		{
		// Result kinds not listed here keep an empty message.
		case ResultMgr.RESULT_KIND.EXPLORE : msg = StrTable.format(StrTable.MAIN_ID.RESULT, 100, 11); break;
		case ResultMgr.RESULT_KIND.SOLOBATTLE: msg = StrTable.format(StrTable.MAIN_ID.RESULT, 101, 10); break;
		case ResultMgr.RESULT_KIND.TEAMBATTLE: msg = StrTable.format(StrTable.MAIN_ID.RESULT, 101, 10); break;
		case ResultMgr.RESULT_KIND.STORY_MAIN :
		case ResultMgr.RESULT_KIND.STORY_SUB :
		case ResultMgr.RESULT_KIND.SOLO_STORY_TEAMBATTLE:
		case ResultMgr.RESULT_KIND.STORY_TEAMBATTLE :
			msg = StrTable.format(StrTable.MAIN_ID.RESULT, 102, 10);
			break;
		}

		return this._setReward(msg, data.bonus.rewards, data.bonus.is_send_present);
	}

	public bool setReward(string msg, proto.ResultRewardInfo reward)
	{
		List<proto.ResultRewardInfo> list = new List<proto.ResultRewardInfo>();
		list.Add(reward);
		// Wraps the single reward in an array and skips the present step.
		return this._setReward(msg, list.ToArray(), false);
	}

	public void setVisibleRewardName(bool flag)
	{
		m_is_visible_name = flag;
	}

	public void onClick()
	{
		// Advances only from DISP; clicks in any other step are ignored.
		if( m_step == STEP.DISP )
		{
			m_step = STEP.DISP_END;
		}
	}
	
	protected virtual bool _setReward(string msg, proto.ResultRewardInfo[] bonus, bool is_send_present)
	{
		if(bonus == null)
		{
			return false;
		}

		// An empty list builds nothing; onClick advances only if an earlier call left the step at
		// DISP.
		if( bonus.Length <= 0 )
		{
			onClick();
			return true;
		}
			    
		m_msg_lbl.text = msg;
		m_is_send_present = is_send_present;

		m_step = STEP.DISP;
		
		// Icons from an earlier call are destroyed before new ones are built.
		if(m_reward_icons != null)
		{
			foreach(ui.common.RewardIcon icon in m_reward_icons)
			{
				GameObject.Destroy(icon.gameObject);
			}
			m_reward_icons = null;
		}
		
		m_reward_icons = new ui.common.RewardIcon[bonus.Length];
		
		for(int i=0; i<bonus.Length; ++i)
		{
			proto.ResultRewardInfo info = bonus[i];
			proto.RewardInfo reward = info.reward;
			
			// Each icon is a clone of the hidden template; it is activated and later reparented
			// under the template's parent.
			ui.common.RewardIcon icon = GameObject.Instantiate(m_reward_icon) as ui.common.RewardIcon;
			icon.gameObject.SetActive(true);

			UILabel lbl = icon.GetComponentInChildren<UILabel>();

			// With names on, only item rewards get a name, and the count is appended only when it
			// is above one; with names off, just the formatted count is shown.
			if( m_is_visible_name )
			{
				lbl.text = string.Empty;
				if(reward.type == (int)REWARD_TYPE.ITEM)
				{
					ItemCsvData item_csv = ItemDataContainer.getIns().getItemCsvData(reward.reward_typeid);
					lbl.text = item_csv.name;
				}
				if( reward.num > 1 )
				{
					lbl.text += StrTable.getString(StrTable.MAIN_ID.SYSTEM,0,2) + StrTable.format(StrTable.MAIN_ID.COMMON, 10, 0, reward.num);
				}
			}
			else
			{
				lbl.text = StrTable.format(StrTable.MAIN_ID.COMMON, 10, 0, reward.num);
			}
			GameObject game_obj = icon.gameObject;
			GameObjectMgr.setTransform(ref game_obj, m_reward_icon.transform.parent, true, true);

			icon.setReward(reward, false, false);

			// The ItemBase child is shown only for the listed reward types and hidden for all
			// others.
			Transform base_tf = icon.gameObject.transform.FindChild("ItemBase");		    
			switch((REWARD_TYPE)reward.type)
			{
			case REWARD_TYPE.ITEM:
			case REWARD_TYPE.FP:
			case REWARD_TYPE.COIN:
			case REWARD_TYPE.NAVI_CHARACTER:
			case REWARD_TYPE.HONOR:
			case REWARD_TYPE.GOLD:
				if(base_tf != null)
				{
					base_tf.gameObject.SetActive(true);
				}
				break;
			default:
				if(base_tf != null)
				{
					base_tf.gameObject.SetActive(false);
				}
				break;
			}
			
			m_reward_icons[i] = icon;
		}

		// These IDs are read later by the HONOR step.
		m_honor_ids = HonorMgr.getIns().GetHonorNewHonorIDs(bonus, true, false);

		// アイコンを横に並べる
		if(0 < m_reward_icons.Length)
		{
			Vector3 pos = m_reward_icon.transform.localPosition;
			// Centers the row on the template's x: with 3 icons and spacing 100, the first sits
			// 100 to the left of the template, and the others step right by 100, so the last ends
			// 100 to its right.
			pos.x -= (m_reward_icon_space * (m_reward_icons.Length-1)) * 0.5f;
			
			for(int i=0; i<m_reward_icons.Length; ++i)
			{
				GameObject icon_obj = m_reward_icons[i].gameObject;
				
				Vector3 t = pos;
				t.x += m_reward_icon_space * i;
				icon_obj.transform.localPosition = t;
			}
		}

		return true;
	}

	/// <summary>
	/// Returns false without calling the base, so the back key does not reach
	/// WindowBase.OnNotifyBack for this window.
	/// </summary>
	protected override bool NotifyBack()
	{
		return false;
	}

	private void Update()
	{
		if( !IsOpened )
		{
			return;
		}

		// Advanced once per frame: DISP waits for onClick, LOAD waits for the belt callback, and
		// MSG waits for the belt animation to stop.
		switch( m_step )
		{
		case STEP.DISP_END:
			{
				// 送り状なし
				if( !m_is_send_present )
				{
					m_step = STEP.HONOR;
				}
				// 送り状あり
				else
				{
					m_step = STEP.LOAD;
					UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) => {
						if( null == obj )
						{
							// If loading yields no object, the step stays at LOAD and the sequence
							// does not advance.
							return;
						}
						
						m_belt_wnd = obj.GetComponent<CmnBeltWindow>();
						if( null != m_belt_wnd )
						{
							m_belt_wnd.SetText(StrTable.format(StrTable.MAIN_ID.COMMON, 11, 0));

							// 帯はこのウィンドウ側で削除する(STEP.MSG)
							m_belt_wnd.attr_DeletedWithAnimationEnd = false;
						}				  
						m_step = STEP.MSG;
					}, this/* belt はこのウィンドウの子要素で生成する */);					
				}
			}
			break;
		case STEP.MSG:
			{
				// The belt is destroyed here once its animation stops, because its own deletion at
				// animation end was turned off.
				if( !m_belt_wnd.GetComponent<Animation>().isPlaying )
				{
					GameObject.Destroy(m_belt_wnd.gameObject);
					m_step = STEP.HONOR;
				}
			}
			break;
		case STEP.HONOR:
			{
				// Both branches set NONE so this step runs once; with new honors, the window
				// closes only when the honor window's completion callback runs.
				if(m_honor_ids != null && m_honor_ids.Length > 0)
				{
					HonorMgr.getIns().OpenGetHonorWindow(m_honor_ids, () => {
						this.Close();
					});
					m_step = STEP.NONE;
				}
				else
				{
					Close();
					m_step = STEP.NONE;
				}
			}
			break;
		}
	}
}
}
}
