/*
 * Base for reward icons: it tracks how many icon slots are still loading, stores the reward and
 * its display flags, and applies per-type scaling. initialize starts the five Load methods, which
 * subclasses override to create icons. Each must end by calling a base loader, which decrements
 * m_load_num and calls onLoadEnd. When the count reaches zero, onLoadEnd marks the object
 * initialized, replays the stored reward and fires queued callbacks. setReward and setNew called
 * before that only store their values and start loading, and the replay then applies them.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// 報酬のアイコンのベース
	/// </summary>
	public class RewardIconBase : INSMonoBehaviour
	{
		public enum ICON
		{
			ICON_CARD = 0,
			ICON_ITEM,
			ICON_SPHR,
			ICON_CHAT,
			ICON_BUDDY,

			/// <summary>
			/// Counts the icon kinds (5) and so sets how many loads initialize waits for.
			/// </summary>
			sizeof_ICON,
		}

		[System.Serializable]
		protected class IconCustomParam
		{
			[SerializeField]
			protected ICON m_type = ICON.ICON_CARD;
			public ICON type
			{ 
				get { return m_type; }
			}

			[SerializeField]
			protected float m_scale;
			public float scale
			{ 
				get { return m_scale; }
			}
		}

		[SerializeField] protected Transform m_link_icon = null;
		/// <summary>
		/// Optional per-kind scale overrides; kinds without an entry use m_icon_scale.
		/// </summary>
		[SerializeField] protected IconCustomParam[] m_icon_custom_prms = null;
		[SerializeField] protected float m_icon_scale = 1.0f;

		protected bool m_initialized;
		protected int m_load_num;
		protected event System.Action m_load_end_cb;
		protected proto.ResultRewardInfo m_result_reward_info = null;
		protected proto.RewardInfo m_reward_info = null;
		protected bool m_enable_reward_num;
		protected bool m_enable_new;
		protected bool m_is_get;

		public proto.RewardInfo rewardInfo
		{ 
			get { return m_reward_info; }
		}

		public bool enableRewardNum
		{
			get { return m_enable_reward_num; }
		}

		/// <summary>
		/// Picture IDs that RewardIcon passes to setImageFromPictID for bonds point, gold, coin and
		/// honor rewards.
		/// </summary>
		protected static readonly int BONDS_POINT_ICON_ID = 10020;
		protected static readonly int GOLD_ICON_ID = 10030;
		protected static readonly int CRYSTAL_ICON_ID = 10050;
		protected static readonly int SECURE_COIN_ICON_ID = 10051;
		protected static readonly int HONOR_ICON_ID = 10180;

		public void initialize(System.Action load_end_cb)
		{
			// Once loaded, a callback runs at once. While loads are pending it is queued and fired
			// by onLoadEnd, so repeated calls never start a second load.
			if (m_initialized)
			{
				if (load_end_cb != null)
				{
					load_end_cb();
				}
				return;
			}
			// アイコン用オブジェクトが搭載されるまでは無視
			if (0 < m_load_num)
			{
				if (load_end_cb != null)
				{
					m_load_end_cb += load_end_cb;
				}
				return;
			}

			// The count is set before any loader runs, because loaders that finish at once call
			// onLoadEnd straight away and would otherwise see zero too early.
			m_load_num = (int)RewardIconBase.ICON.sizeof_ICON;

			if (load_end_cb != null)
			{
				m_load_end_cb += load_end_cb;
			}

			LoadCardIcon();
			LoadItemIcon();
			LoadSphereIcon();
			LoadChatIcon();
			LoadBuddyIcon();
		}

		/// <summary>
		/// 報酬情報をセット
		/// </summary>
		public void setReward(proto.ResultRewardInfo result_reward_info, bool enable_reward_num, bool is_get = false)
		{
			m_result_reward_info = result_reward_info;
			// m_result_reward_info feeds the auto-fusion and auto-loveup overlays in
			// RewardIcon.setIcon; the plain overload below leaves it as it is.
			m_enable_new = m_result_reward_info.is_new == 1;
			setReward(m_result_reward_info.reward, enable_reward_num, is_get);
		}

		public void setReward(proto.RewardInfo reward_info, bool enable_reward_num, bool is_get = false)
		{
			// The values are stored before the initialized check so that onLoadEnd can replay them
			// after loading.
			m_reward_info = reward_info;
			m_enable_reward_num = enable_reward_num;
			m_is_get = is_get;

			if(!m_initialized)
			{
				// まだ、読み込みが終わっていない場合
				initialize(null);
				return;
			}

			setIcon();
		}

		/// <summary>
		/// New表示のon/off
		/// </summary>
		public void setNew(bool enable)
		{
			m_enable_new = enable;

			if(!m_initialized)
			{
				initialize(null);
				return;
			}

			setNewIcon(m_enable_new);
		}

		public void setGachaResult(GachaResult.ResultData rd)
		{
			bool enable_num = (!rd.isCard()) || false;
			setReward(rd.reward_info, enable_num);
			setNew(rd.is_new);
		}
		/// <summary>
		/// カードアイコン読み込み
		/// </summary>
		protected virtual void LoadCardIcon()
		{
			--m_load_num;
			onLoadEnd();
		}

		/// <summary>
		/// アイテムアイコン読み込み
		/// </summary>
		protected virtual void LoadItemIcon()
		{
			--m_load_num;
			onLoadEnd();
		}
		/// <summary>
		/// スフィアアイコン読み込み
		/// </summary>
		protected virtual void LoadSphereIcon()
		{
			--m_load_num;
			onLoadEnd();
		}
		/// <summary>
		/// スタンプアイコン読み込み
		/// </summary>
		protected virtual void LoadChatIcon()
		{
			--m_load_num;
			onLoadEnd();
		}

		/// <summary>
		/// バディアイコン読み込み
		/// </summary>
		protected virtual void LoadBuddyIcon()
		{
			--m_load_num;
			onLoadEnd();
		}

		/// <summary>
		/// アイコン読み込み完了
		/// </summary>
		protected void onLoadEnd()
		{
			if (0 < m_load_num)
			{
				// まだ他のアイコン用オブジェクトが搭載されていない
				return;
			}

			// This is set before the replay; otherwise setReward would call initialize again
			// instead of setIcon.
			m_initialized = true;

			if (m_reward_info != null)
			{
				setReward(m_reward_info, m_enable_reward_num, m_is_get);
			}

			if (m_load_end_cb != null)
			{
				// Queued callbacks fire after the reward is shown, and the list is cleared so each
				// one runs once.
				m_load_end_cb();
				m_load_end_cb = null;
			}
		}

		/// <summary>
		/// アイコンを設定
		/// </summary>
		protected virtual void setIcon()
		{
			if (m_reward_info == null)
			{
				return;
			}

			float icon_scale = 1.0f;
			switch ((REWARD_TYPE)m_reward_info.type)
			{
				case REWARD_TYPE.CARD:
				case REWARD_TYPE.CARD_STACK:
					icon_scale = getIconScale(ICON.ICON_CARD);
					break;

				case REWARD_TYPE.GOLD:
				case REWARD_TYPE.ITEM:
				case REWARD_TYPE.FP:
				case REWARD_TYPE.COIN:
				case REWARD_TYPE.NAVI_CHARACTER:
				case REWARD_TYPE.COSTUME:
				case REWARD_TYPE.HONOR:
					icon_scale = getIconScale(ICON.ICON_ITEM);
					break;

				case REWARD_TYPE.SPHR:
					icon_scale = getIconScale(ICON.ICON_SPHR);
					break;

				case REWARD_TYPE.STAMP:
					icon_scale = getIconScale(ICON.ICON_CHAT);
					break;

				case REWARD_TYPE.BUDDY:
					icon_scale = getIconScale(ICON.ICON_BUDDY);
					break;
			}

			// With an ICON_ITEM entry of 0.8, item rewards get a scale of (0.8, 0.8, 1), while a
			// reward type the switch does not list keeps 1.0.
			m_link_icon.localScale = new UnityEngine.Vector3(icon_scale, icon_scale, 1.0f);

			setNewIcon(m_enable_new);
		}

		/// <summary>
		/// Newアイコンを設定
		/// </summary>
		protected virtual void setNewIcon(bool enable)
		{
		}

		protected IconCustomParam getIconCustomParam(ICON type)
		{
			if (m_icon_custom_prms != null)
			{
				for (int i = 0; i < m_icon_custom_prms.Length; ++i)
				{
					// Returns the first entry for the kind. A null array or no match returns null,
					// and getIconScale then falls back to m_icon_scale.
					if (m_icon_custom_prms[i].type == type)
					{
						return m_icon_custom_prms[i];
					}
				}
			}
			return null;
		}

		protected float getIconScale(ICON type)
		{
			IconCustomParam custom_prm = getIconCustomParam(type);

			float icon_scale;
			if (custom_prm != null)
			{
				icon_scale = custom_prm.scale;
			}
			else
			{
				icon_scale = m_icon_scale;
			}

			return icon_scale;
		}
	}
}
