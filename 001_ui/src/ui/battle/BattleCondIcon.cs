/*
 * Shows a list of conditions in a fixed row of icon slots, with a count number under a slot when
 * the count is positive, and pages the list when it holds more conditions than there are slots.
 * setCond splits the list into pages and marks a redraw only when the new pages differ from the
 * current ones. BattleCondIconController calls update every frame with a shared clip name and
 * time, so every multi-page icon runs its In/Out cycle in step. Clips are played at speed zero and
 * moved only by writing their time. initialize registers the icon with the controller, and release
 * unregisters it before the object goes back to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.battle
{
	public class BattleCondIcon : INSMonoBehaviour
	{
		/// <summary>
		/// update alternates between these two clips, using m_is_in to know which one played last.
		/// </summary>
		private static readonly string	IN_ANIM_NAME			= "Party_CondIcon_In_00";
		private static readonly string	OUT_ANIM_NAME			= "Party_CondIcon_Out_00";

		/// <summary>
		/// The length of m_icons is the slot count of a page; m_nums is indexed by the same slot
		/// number.
		/// </summary>
		[SerializeField] protected ui.common.CondIcon[]			m_icons		= null;
		[SerializeField] protected ui.common.NumberTipSpriteLong[]		m_nums		= null;

		protected bool							m_is_enable		= false;
		protected bool							m_is_update		= false;
		protected bool							m_is_in			= false;
		protected bool							m_is_init		= false;
		protected Animation						m_anim			= null;
		/// <summary>
		/// These are the pages currently shown; setCond compares each new pagination against them.
		/// </summary>
		protected List<Page>					m_page_list		= new List<Page>();
		
		protected string						m_anim_name		= string.Empty;

		public string animName{
			get{ return m_anim_name; }
		}

		public float animTime{
			// Returns 0 while no clip has been recorded, which is the state right after reset.
			get{ return (string.IsNullOrEmpty(m_anim_name))? 0.0f : m_anim[m_anim_name].time; }
		}

		public void initialize()
		{
			if( m_is_init == false ){
				GetComponent<WidgetChildColorChange>().updateWidgetList(false, false);
				
				m_anim	= GetComponent<Animation>();
				
				release();
				
				//参照登録
				BattleCondIconController controller	= TMonoBehaviourSingleton<BattleCondIconController>.Instance;
				if( controller != null ){
					// add ignores an icon that is already registered, so a repeated initialize
					// does not create a duplicate entry.
					controller.add( this );
				}
				
				reset();
				
				m_is_init	= true;
			}
		}

		//プールに戻す前に破棄する
		public void release()
		{
			if( m_is_init == false ){
				return;
			}

			//参照解除
			BattleCondIconController controller	= TMonoBehaviourSingleton<BattleCondIconController>.Instance;
			if( controller != null ){
				controller.remove( this );
			}

			clear();

			// With the enable flag cleared, update does nothing until setEnable(true) is called.
			m_is_init		= false;
			m_is_enable		= false;
		}

		public void clear()
		{
			m_page_list.Clear();
			m_anim.Stop();
			clearIcon();
		}

		public void reset()
		{
			// reset keeps the pages but forgets the clip and the pending flags and blanks every
			// slot, so the next update treats the icon as not shown.
			m_anim_name	= string.Empty;
			m_is_update	= false;
			m_is_in		= false;

			if( m_anim != null ){
				m_anim.Stop();
			}
			clearIcon();
		}

		public void update( string anim_name, float anim_time )
		{
			if( isEnable() == false ){ return; }
			if( gameObject.activeInHierarchy == false ){ return; }

			// A multi-page icon takes on the controller's clip and time, which is what keeps it in
			// step with the base icon and also advances its own clip, since the clip runs at speed
			// zero.
			if( isOverShowMax() ){
				m_anim_name	= anim_name;
				AnimationState anim		= m_anim[m_anim_name];
				if( anim != null ){
					anim.time	= anim_time;
				}
			}

			// checkUpdate returns true only for a shown multi-page icon whose clip has stopped;
			// the next clip is then the opposite of the last one.
			if( checkUpdate() == false ){ return; }

			if( m_is_in ){
				playAnimation( OUT_ANIM_NAME, false );
			}else{
				playAnimation( IN_ANIM_NAME, false );
			}
		}

		public void setEnable( bool is_enable )
		{
			m_is_enable	= is_enable;
			if( m_is_enable == false ){
				reset();
			}
		}

		public void setCond( List<Cond> cond_list )
		{
			if( cond_list == null ){
				return;
			}
			// setCond removes every entry from the caller's list. With 3 slots and 7 conditions of
			// cost 1 each, it builds pages of 3, 3 and 1.
			List<Page> page_list	= new List<Page>();

			//枚数を描写する、減らしていく
			while( cond_list.Count > 0 ){
				//１ページ作る
				Page page	= new Page();
				
				while( cond_list.Count > 0 ){
					//空を数える
					int cost	= cond_list[0].getCost();
					if( (page.getCost() + cost) > m_icons.Length ){
						break;
					}

					//ページにコンをセットする
					Cond cond	= new Cond( cond_list[0] );
					cond_list.RemoveAt( 0 );
					page.cond_list.Add( cond );
				}

				//ページ数を追加
				page_list.Add( page );
			}

			//データを比較する。
			bool is_diff	= page_list.Count != m_page_list.Count;
			for( int i = 0; i < page_list.Count; i++ ){
				if( is_diff ){break;}
				Page page		= page_list[i];
				Page m_page		= m_page_list[i];
				is_diff			= page.cond_list.Count != m_page.cond_list.Count;
				for( int j = 0; j < page.cond_list.Count; j++ ){
					if( is_diff ){break;}
					Cond cond	= page.cond_list[j];
					Cond m_cond	= m_page.cond_list[j];
					is_diff		= cond.cond != m_cond.cond || cond.count != m_cond.count;
				}
			}

			//もし、一緒だったら更新しない
			if( is_diff == false ){
				return;
			}

			//一緒じゃない場合だけ、切り替えいるかを見る。
			bool is_over	= isOverShowMax();
			
			//更新
			m_page_list.Clear();
			m_page_list.AddRange( page_list );

			//切替えが行える条件で格納切替え
			m_is_update	= (is_over == false || isOverShowMax() == false);
		}

		//有効か？
		public bool isEnable()
		{
			return m_is_enable && true;
		}

		//状態があるか？
		public bool isCond()
		{
			return m_page_list.Count > 0 && true;
		}

		//状態が表示されているか？
		public bool isShow()
		{
			// Returns true when at least one slot reports that it shows an image; after clearIcon,
			// none do.
			for( int i = 0; i < m_icons.Length; i++ ){
				if( m_icons[i].isShow() ){
					return true;
				}
			}

			return false;
		}

		//複数ページにわたっているか？
		public bool isOverShowMax()
		{
			return m_page_list.Count > 1 && true;
		}

		private void clearIcon()
		{
			for( int i = 0; i < m_icons.Length; i++ ){
				// Every slot image is set to 0 and every number is hidden.
				m_icons[i].setImage( 0x00 );
			}

			for( int i = 0; i < m_nums.Length; i++ ){
				m_nums[i].gameObject.SetActive( false );
			}
		}

		private bool checkUpdate()
		{
			//分岐置き換え
			if( m_is_update ){
				// The In clip is jumped to its last frame (is_end is true), so the changed page
				// appears at once with no visible transition.
				playAnimation( IN_ANIM_NAME, true );
				m_is_update		= false;
				return false;
			}

			//表示されていない時は、再生してからリセットする
			if( isShow() == false ){
				// When nothing is visible and pages exist, the stored clip plays again, or In if
				// none is stored. A single page is placed at the clip's end frame.
				if( m_page_list.Count > 0 ){
					//表示をするアニメーション
					playAnimation( m_anim_name, (isOverShowMax() == false) );
				}
				return false;
			}else{
				//複数ページでない場合はOut処理を行わない
				//setCond条件で取得していれば再生される
				if( isOverShowMax() == false ){
					// A single page has nothing to cycle through. Once no pages are left, reset
					// blanks the slots.
					if( m_page_list.Count <= 0 ){
						//削除処理 IN終了条件 OUT終了条件 リセット時に呼ばれる条件
						reset();
					}
					return false;
				}
			}

			//再生中のことはしない
			if( m_anim.isPlaying ){
				// Multi-page icons wait here until the current clip has finished.
				return false;
			}

			return true;
		}
		
		private bool playAnimation( string anim_name, bool is_end )
		{
			if( string.IsNullOrEmpty( anim_name ) ){
				// An empty name falls back to In, so m_is_in becomes true.
				anim_name	= IN_ANIM_NAME;
			}
			
			Animation anim	= m_anim;
			m_is_in			= (anim_name == IN_ANIM_NAME);
			
			//全てを表示している状態のアニメーションの時だけ、hideをする
			if( m_is_in || isShow() == false ){
				//アイコンをすべて再表示③
				Page page = getShowPage();
				clearIcon();
				
				if( page != null ){
					int count	= 0;
					for( int i = 0; i < page.cond_list.Count; i++ ){
						Cond cond	= page.cond_list[i];
						m_icons[count].setImage( cond.cond );
						if( cond.count > 0 ){
							m_nums[count].gameObject.SetActive( true );
							m_nums[count].updateNumber( cond.count );
						}
						// The next slot index moves forward by the condition's cost, so a
						// condition costing more than one would take several slots.
						count	+= cond.getCost();
					}
				}
			}
			
			//アニメーション　再生
			anim.Stop();
			anim.enabled = false;//ポーズ解除機能漏れ対策
			anim.enabled = true;
			AnimationState anim_state	= anim[anim_name];
			
			//アニメーションスピードず0(フレーム再生をしている)
			anim_state.speed	= 0.0f;
			
			//アニメーション　保持
			m_anim_name			= anim_name;
			
			//再生
			bool result	= anim.Play( anim_name );
			
			//残フレームによるアニメーション終了フラグの場合戻す
			if( is_end && result ){
				// Setting time to length places the clip on its final frame.
				anim_state.time	= anim_state.length; //終の状態設定
				return true;
			}
			
			return result;
		}

		private Page getShowPage()
		{
			if( m_page_list.Count <= 0 ){
				return null;
			}

			//表示ページ数
			int index	= 0;
			// On a visible multi-page icon, the current page is the one whose first condition
			// matches slot 0, and the next page is chosen. With 3 pages, a match on page 2 gives
			// 3, which wraps to 0. With no match, index stays 0 and page 1 is chosen.
			if( isShow() && isOverShowMax() ){

				for( int i = 0; i < m_page_list.Count; i++ ){
					Page page_m		= m_page_list[i];
					if( page_m.cond_list[0].cond == m_icons[0].cond ){
						index		= i;
						break;
					}
				}

				//次の表示
				index++;
				if( index >= m_page_list.Count ){
					index	= 0;
				}
			}

			return m_page_list[index];
		}

		//表示情報
		public class Cond
		{
			public uint cond	= 0;
			/// <summary>
			/// The default count is -1; a number is shown only when the count is above zero.
			/// </summary>
			public int count	= -1;
			
			public Cond( uint cond, int count ){
				this.cond		= cond;
				this.count		= count;
			}

			public Cond( Cond cond ){
				this.cond		= cond.cond;
				this.count		= cond.count;
			}

			public int getCost()
			{
				// Each condition takes exactly one slot.
				return 1;
			}
		}

		//描写情報
		protected class Page
		{
			public List<Cond> cond_list	= new List<Cond>();
			
			public int getCost()
			{
				// The page cost is the sum of its conditions' costs; setCond compares it with the
				// slot count to decide where a page ends.
				int cost		= 0x00;
				for( int i = 0; i < cond_list.Count; i++ ){
					cost		= cost + cond_list[i].getCost();
				}
				return cost;
			}
		}
	}
}
