/*
 * Shows a paged tooltip that lists a member's card-buff skills for one card type. InitPanel fills
 * a fixed pool of BURST_BUFF_MAX items, using the template and its clones. set clears the panel,
 * then lays out one item per matching buff; the string _setExplan override assigns each item to a
 * page whenever the heights on a page pass 192. While the panel is shown, update hides it once the
 * press ends and advances the page every BURSTSKILL_TIMEOUT_TIME seconds. PageChange plays the out
 * animation and moves the page index and carousel, then the ChangeAnime coroutine shows the new
 * page.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace ui.battle
{
	public class BurstSkillGrantInfoPanel : SkillInfoPanelBase
	{
		private static readonly float BURSTSKILL_TIMEOUT_TIME = 3.0f;
		/// <summary>
		/// Caps the item pool; set stops adding skills once every item is used.
		/// </summary>
		private static readonly int BURST_BUFF_MAX = 10;

		private struct PanelItemInfo
		{
			public BurstSkillGrantInfoPanelItem item;
			public int pageIndex;
		}

		[SerializeField] private BurstSkillGrantInfoPanelItem	m_item; 

		// 説明欄作成用の情報
		private PanelItemInfo[] m_items = new PanelItemInfo[BURST_BUFF_MAX];

		//ページカルーセル
		[SerializeField] private BurstSkillGrantInfoCarousel carousel;
 
		// 現在のページ
		private int m_pageIndex;
		/// <summary>
		/// Index of the last page, zero-based, so the carousel gets m_pageMax + 1 marks.
		/// </summary>
		private int m_pageMax;
		
		/// <summary>
		/// The next item to fill. It advances even when a skill has no CSV data, and that item
		/// keeps pageIndex -1, so it never shows.
		/// </summary>
		private int m_index;
		/// <summary>
		/// Total height on the current page, summed from the values that setExplan returns.
		/// </summary>
		private float m_page_h;

		// ページ切替フラグ
		private bool m_pageChangeFlg = false;
		// バーストスキルページ切替タイマー
		private float m_burstSkillPageChangeTimer = 0.0f;

		#region interface
		/// <summary>
		/// Must run before set or show. The clones copy the template's local position, rotation and
		/// parent, and start inactive.
		/// </summary>
		public void InitPanel()
		{
			m_items[0].item = m_item;

			for (int i = 1; i < BURST_BUFF_MAX; ++i)
			{
				BurstSkillGrantInfoPanelItem tmp = Instantiate(m_item);

				GameObject tmp_obj = tmp.gameObject;
				GameObjectMgr.setTransform( ref tmp_obj , m_item.transform.localPosition , m_item.transform.localRotation , m_item.transform.parent );
				tmp_obj.SetActive( false );

				m_items[i].item = tmp;

			}

			m_pageIndex		= 0;
			m_index			= 0;
			m_page_h		= 0;
		}

		public override void update()
		{
			if ( isShow )
			{
				// プレスしてなかったら隠す
				if ( !TSingleton<InputMgr>.instance.isPress() )
				{
					show( false );
				}

				// ページ切替処理
				if (m_pageChangeFlg && m_pageMax > 0                                    // ページ切替が必要
				&& Time.realtimeSinceStartup - m_burstSkillPageChangeTimer >= BURSTSKILL_TIMEOUT_TIME)  // ページ切替タイミング
				{
					// Uses realtimeSinceStartup, so paging keeps going when Time.timeScale is
					// zero. Paging needs more than one page.
					PageChange();
					m_burstSkillPageChangeTimer = Time.realtimeSinceStartup;
				}
			}
		}

		public override void clear()
		{
			// m_pageMax and the carousel marks are kept here; the next set call recomputes them.
			m_bg.transform.localScale = new Vector3( m_bg.transform.localScale.x , m_bg_base_h , m_bg.transform.localScale.z );

			for ( int i = 0; i < BURST_BUFF_MAX; ++i )
			{
				if ( m_items[i].item != null )
				{
					m_items[i].item.gameObject.SetActive( false );
					// With -1, no page index matches, so show and PageChange skip this item.
					m_items[i].pageIndex = -1;
				}
			}

			// The carousel only ever moves downward in _setExplan, so it is reset to y 0 here.
			carousel.gameObject.transform.localPosition = new Vector3( 
				carousel.gameObject.transform.localPosition.x,
				0,
				carousel.gameObject.transform.localPosition.z );
			m_pageIndex		= 0;
			m_index			= 0;
			m_page_h		= 0;
		}

		// 上のインスタンス作成時にセットのとき必須データ
		public void set( BATTLE5_MEMBER_TYPE member_type , BATTLE5_CARD_TYPE card_type )
		{
			global::battle.MemberData member_data = TSingleton<global::battle.BattleParamMgr>.instance.getMemberData( member_type );
			if ( member_data == null ) return;
			if ( member_data.arthur == null )	return;

			clear();

			global::battle.SkillData skill_info;
			skill_info = new global::battle.SkillData();
	
			// スキル一括生成
			List<global::battle.CardBuffData.CardBuff> skill_list = member_data.arthur.cardbuff_data.SearchSkillRole( member_data.arthur.cardbuff_data.buffList , card_type );
			for (int i = 0 ; i < skill_list.Count; ++i )
			{
				if (m_index >= m_items.Length)
				{
					break;
				}
				// 技のスキルロールがバーストコスト軽減のものを検出した場合は説明欄は生成しない
				if(member_data.arthur.cardbuff_data.CheckSkillRole( skill_list[i].skillId , SKILL_ROLE.NEED_COST_DOWN_BURST ) )
				{
					continue;
				}

				// One SkillData is reused for every skill; only its skill id changes.
				skill_info.skill_base.skillid = skill_list[i].skillId;
				_set( ref skill_info );
			}

			// m_pageIndex has counted up during layout, so it holds the last page index and is
			// then rewound to 0 for display.
			m_pageMax = m_pageIndex;
			m_pageIndex = 0;
			//ページカルーセル初期化
			carousel.InitCarousel(m_pageMax + 1);
		}

		/// <summary>
		/// ページ切り替えの制御用フラグ設定
		/// </summary>
		public void setPageFlg(bool enable)
		{
			m_pageChangeFlg = enable;
			// Resetting the timer gives the first page a full BURSTSKILL_TIMEOUT_TIME before it
			// changes.
			m_burstSkillPageChangeTimer = Time.realtimeSinceStartup;
		}

		// 表示あるなしの設定
		public override void show( bool is_show )
		{
			// 位置補正をかける
			_positionAdustment();

			// The position adjustment above runs on every call, even when the visibility does not
			// change.
			if ( is_show == m_is_show ) return;

			// The object is activated even when hiding, so the out animations can play.
			gameObject.SetActive( true );
			m_is_show = is_show;
			setPageFlg(is_show);

			if ( m_is_show == true )
			{
				// in
				for (int i = 0; i < BURST_BUFF_MAX; ++i)
				{
					if (m_items[i].pageIndex != m_pageIndex)
						continue;

					if ( m_items[i].item == null )
						continue;
					
					m_items[i].item.show( IN_ANIM_NAME );

					// The carousel is turned on only if at least one item exists on the current
					// page.
					carousel.gameObject.SetActive(   true );
				}
			}
			else
			{
				// out
				for (int i = 0; i < BURST_BUFF_MAX; ++i)
				{
					if (m_items[i].pageIndex != m_pageIndex)
						continue;

					if ( m_items[i].item == null )
						continue;

					m_items[i].item.show( OUT_ANIM_NAME );
				}

				carousel.gameObject.SetActive( false );
			}
		}
		#endregion	// interface

		#region override
		// 説明文設定
		protected override void	_setExplan( string explan )
		{
			// 文章数を数えて座標位置調整
			BurstSkillGrantInfoPanelItem		prev_item	= m_items[ m_index ].item;

			BurstSkillGrantInfoPanelItem		prev_prev_item = ( m_index > 0 ) ? m_items[ m_index - 1 ].item : null;

			string str = explan;
			string[] list = str.Split('\n');
			// Called once per item, with m_index set by _set. The background is reset to its base
			// height each time.
			float explan_h = m_skillexplan_lbl_line_h * list.Length;	// 文章分の高さ

			float bg_h = m_bg_base_h ;

			m_bg.transform.localScale = new Vector3( m_bg.transform.localScale.x , bg_h , m_bg.transform.localScale.z );

			float set_h = 0;
			if ( prev_item != null )
			{
				// If the page overflows, the item that caused it starts the next page. For
				// example, heights 80, 80 and 40 sum to 80, 160 and then 200; 200 > 192, so the
				// third item opens page 1 with m_page_h = 40.
				set_h	= prev_item.setExplan( explan , m_skillexplan_lbl_line_h , m_index );
			}
			m_page_h += set_h;

			// 1ページの高さ上限超えたらページスクロールさせる
			if (m_page_h > 192)
			{
				m_pageIndex++;
				m_page_h = set_h;

				if (prev_item != null)
				{
					// The first item on a new page takes the y position of item 0.
					prev_item.transform.localPosition = new Vector3(
						prev_item.transform.localPosition.x,
						m_items[0].item.transform.localPosition.y,
						prev_item.transform.localPosition.z
					);
				}

				if (prev_prev_item != null)
				{
					// The carousel is moved only when the new value is lower, so it ends up below
					// the lowest item bottom minus 20 seen on any page.
					if ((prev_prev_item.transform.localPosition.y - prev_prev_item.height - 20) < carousel.transform.localPosition.y)
					{
						carousel.transform.localPosition = new Vector3(carousel.transform.localPosition.x, prev_prev_item.transform.localPosition.y - prev_prev_item.height - 20, carousel.transform.localPosition.z);
					}
				}
				if ((-set_h - 20) < carousel.transform.localPosition.y)
				{
					carousel.transform.localPosition = new Vector3(carousel.transform.localPosition.x, -set_h - 20, carousel.transform.localPosition.z);
				}
			}
			else
			{
				if (prev_prev_item != null)
				{
					// Stacks the item directly under the previous one, using that item's height.
					// The first item (m_index 0) keeps the template's position.
					prev_item.transform.localPosition = new Vector3(
						prev_item.transform.localPosition.x,
						prev_prev_item.transform.localPosition.y - prev_prev_item.height,
						prev_item.transform.localPosition.z
					);

					if ((prev_item.transform.localPosition.y - prev_item.height - 20) < carousel.transform.localPosition.y)
					{
						carousel.transform.localPosition = new Vector3(carousel.transform.localPosition.x, prev_item.transform.localPosition.y - prev_item.height - 20, carousel.transform.localPosition.z);
					}
				}
			}
			m_items[m_index].pageIndex = m_pageIndex;
			
			// Exposes the negative background height as the revise offset.
			m_revise_pos = new Vector3( 0 , -bg_h , 0 );
		}

		// 文章設定
		private void _set( ref global::battle.SkillData skill_data )
		{
			// 表示するスキルデータを作る
			SkillCsvData csv_data = _getSkillCsvData( skill_data.skill_base.skillid );

			// スキル説明文
			if ( csv_data != null ) 
			{
				_setExplan( csv_data , ref skill_data );
				//カルーセルのマークを初期化
				carousel.CaruselUpdate(0);
			}
			m_index++;
		}

		protected override void _positionAdustment()
		{
			if ( m_bg == null )	return;

			transform.localPosition = transform.localPosition + TSingleton<SkillInfoPanelMgr>.instance.revise;
		}

		// ページ切り替わりアニメーション
		private void PageChange()
		{
			// アイテム情報確認
			if (m_items[0].item == null)
			{
				return;
			}
			if (m_pageMax <= 0)
			{
				return;
			}
			// アニメーションコルーチン呼び出し
			// out
			for (int i = 0; i < BURST_BUFF_MAX; ++i)
			{
				if (m_items[i].pageIndex != m_pageIndex)
					continue;

				if ( m_items[i].item == null )
					break;

				m_items[i].item.show( OUT_ANIM_NAME );
			}
			int tmp_pageIndex = m_pageIndex;

			m_pageIndex++;
			// The index wraps around: with m_pageMax 2 the page goes 0, 1, 2, 0.
			if (m_pageMax < m_pageIndex)
			{
				m_pageIndex = 0;
			}

			carousel.CaruselUpdate(m_pageIndex);

			// The coroutine receives the old page, but it reads m_pageIndex again when it resumes.
			StartCoroutine(ChangeAnime(tmp_pageIndex));
		}

		private IEnumerator ChangeAnime(int page)
		{
			// Waits 0.3 seconds once if any item on the old page is still active, so the out
			// animation can run before the new page appears.
			for (int i = 0; i < BURST_BUFF_MAX; ++i)
			{
				if (m_items[i].pageIndex != page)
					continue;
				
				if (m_items[i].item.gameObject.activeSelf)
				{
					yield return new WaitForSeconds(0.3f);
					break;
				}
			}

			/* 表示更新
			 * 表示と非表示が切り替わらないうちにstart()が発動しないように
			 */
			if ( !this.m_is_show )
			{
				for (int i = 0; i < BURST_BUFF_MAX; ++i)
				{
					if (m_items[i].pageIndex != m_pageIndex)
						continue;

					if ( m_items[i].item == null )
						break;
					
					m_items[i].item.gameObject.SetActive( false );
				}
			}
			else
			{
				// in
				for (int i = 0; i < BURST_BUFF_MAX; ++i)
				{
					if (m_items[i].pageIndex != m_pageIndex)
						continue;

					if ( m_items[i].item == null )
						break;
					
					m_items[i].item.show( IN_ANIM_NAME );
				}
			}
		}
		#endregion	// override
	}

	public class BurstSkillGrantInfoPanelItem : INSMonoBehaviour
	{
		[SerializeField] private UISprite		m_skill_icon;

		[SerializeField] protected GameObject		m_bg;
		[SerializeField] private UILabel		m_info_lbl;
		[SerializeField] private GameObject		m_connect;

		// 背景の最初の高さ
		[SerializeField] private float	m_base_h;

		// 背景の現在の高さ
		private float		m_h;

		#region property
		public float		base_height{ get { return m_base_h; } }
		public float		height { get { return m_h; } }
		#endregion	// property

		private void Awake()
		{
			m_h = m_base_h;
		}



		/// <summary>
		/// Sizing uses processedText, so wrapped lines count too. For LINE_H 20 and three lines,
		/// bg_h = 20 + 10 * 2 = 40, icon_h = -5 * 2 + 24 = 14, and height becomes 31. The panel
		/// adds the returned bg_h to its page total but stacks items by height.
		/// </summary>
		public float			setExplan( string explan , float LINE_H , int index )
		{
			// 説明文
			m_info_lbl.text = explan;

			string[] list = m_info_lbl.processedText.Split('\n');

			float bg_h = LINE_H;

			bg_h += LINE_H / 2 * (list.Length - 1);
			float icon_h = -LINE_H / 4 * (list.Length-1) + 24;
			
			m_bg.transform.localScale = new Vector3( m_bg.transform.localScale.x , bg_h , m_bg.transform.localScale.z );
			//スキルアイコンの位置調整
			m_skill_icon.transform.localPosition = new Vector3(
				m_skill_icon.transform.localPosition.x,
				icon_h,
				m_skill_icon.transform.localPosition.z);

			m_h = bg_h - 9.0f;

			return bg_h;
		}

		/// <summary>
		/// The clip restarts only when it is not already playing, so repeated calls do not reset a
		/// running animation.
		/// </summary>
		public void          show(string anim)
		{
			gameObject.SetActive(true);

			if (!GetComponent<Animation>().IsPlaying(anim))
			{
				GetComponent<Animation>().Stop();
				GetComponent<Animation>().Play(anim);
			}
		}
	}
}
