/*
 * Shows one prize of the lineup window's selected gacha with its icon, a marker driven by is_new,
 * and a count for non-card rewards, and opens its detail on a long press. The entry is fetched
 * from GachaLineupWindow by list index each time, and IsValid guards the reads. A long press first
 * builds skill parameter data through SkillParameterCacheRunner, and only then asks the window to
 * open the detail.
 */
using proto;
using UnityEngine;
using ui.common;
using battle;

namespace ui.gacha
{
	public class GachaLineupWindowListItem : DynamicListItem
	{
		[SerializeField] private GachaLineupWindow	m_admin_window;
		[SerializeField] private UISprite			m_acquired_icon;
		[SerializeField] private RewardIcon			m_reward_icon;
		[SerializeField] private GameObject			m_bg_obj;
		[SerializeField] private UILabel			m_num_label;

		private bool			m_is_over;
		private Vector3			m_press_pos;
		private SkillParameterCacheRunner.RunnerImpl	cacheRunner = null;

		protected void Update()
		{
			// Presses are ignored while a parameter cache run is in progress, so a second detail
			// request is not started.
			if( cacheRunner != null ) { return; }
			if( !IsValid() ) { return; }
			if( !m_is_over ) { return; }

			// A press held for 0.3 seconds or more starts the detail once. m_is_over is cleared so
			// later frames don't repeat it.
			if( TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f )
			{
				OpenDetailAsync();
				m_is_over = false;
			}
		}

		protected override bool updateItem()
		{
			if( !IsValid() ) { return false; }

			GachaLineupInfo info	= m_admin_window.GetGachaLinenupInfo( index );
			if( info == null ) { return false; }

			SetCardIcon();

			// The marker is shown for every is_new value other than 1.
			m_acquired_icon.gameObject.SetActive( info.is_new != 1 );

			return base.updateItem();
		}

		//カードアイコン設定
		protected void SetCardIcon()
		{
			if( !IsValid() ) { return; }

			GachaLineupInfo info = m_admin_window.GetGachaLinenupInfo( index );
			if( info == null ) { return; }

			m_reward_icon.SetCardIconViewMode( CardIcon20_00.ViewMode.Rarity );
			m_reward_icon.setReward( info.prize, false, false );

			// Card, card stack, crystal and buddy rewards hide the count. Other types show it: a
			// num of 5 gives ×5.
			switch( (REWARD_TYPE)info.prize.type )
			{
			case REWARD_TYPE.CARD_STACK:
			case REWARD_TYPE.SPHR:
			case REWARD_TYPE.BUDDY:
			case REWARD_TYPE.CARD:
				m_bg_obj.SetActive( false );
				m_num_label.gameObject.SetActive( false );
				break;
			default:
				m_bg_obj.SetActive( true );
				m_num_label.gameObject.SetActive( true );
				m_num_label.text = string.Format( "×{0:D}", info.prize.num );
				break;
			}
		}

		protected bool IsValid()
		{
			if( m_admin_window == null ) { return false; }
			if( m_admin_window.lineupData == null ) { return false; }
			if( m_admin_window.GetGachaLinenupInfo( index ) == null ) { return false; }
			if( m_admin_window.GetGachaLinenupInfoArray().Length <= index ) { return false; }

			return true;
		}

		public override void notifyMouseOver()
		{
			m_is_over	= true;
			m_press_pos	= TSingleton<InputMgr>.Instance.getLastPos( 0 );
		}

		public override void notifyMouseOut()
		{
			m_is_over	= false;
		}

		public override void notifyRelease( bool a_is_continue )
		{
			m_is_over	= false;
		}

		public override void notifyScroll()
		{
			base.notifyScroll();

			if( m_is_over
			&&	!TSingleton<InputMgr>.Instance.isPush() )
			{
				// Moving 10 units or more from where hover began cancels the pending long press.
				// The distance is compared by squared length, against 10 × 10.
				if( (TSingleton<InputMgr>.Instance.getLastPos( 0 ) - m_press_pos).sqrMagnitude >= 10.0f * 10.0f )
				{
					m_is_over	= false;
				}
			}
		}

		private void OpenDetailAsync()
		{
			//パラメータを準備してから詳細を開く
			GachaLineupInfo info = m_admin_window.GetGachaLinenupInfo( index );
			// The entry is fetched before the run starts and captured by the callbacks. The runner
			// is cleared before OnOpenDetail, which lets Update accept long presses again.
			cacheRunner = SkillParameterCacheRunner.Start(
				(cache) => SkillParameterCacheRunner.ParameterCreator.CreateFromGacha(cache, info),
				this, 
				(_) =>
				{
					cacheRunner = null;
					m_admin_window.OnOpenDetail(info);
				}
			);
		}
	}
}
