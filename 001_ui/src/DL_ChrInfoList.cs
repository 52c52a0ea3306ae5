/*
 * Builds a randomly ordered set of card ids for a scrolling list, and drives the list's swipe
 * arrows and image loading every frame. Awake fixes the id set once. Update shows or hides the
 * arrows from the scroll position. Only while scrolling has stopped does it ask the visible item
 * to load its image; otherwise it cancels every item's request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class DL_ChrInfoList : ui.common.DynamicList
{

	private DL_ChrInfoTexCache	m_cache = new DL_ChrInfoTexCache();
	public DL_ChrInfoTexCache	cache { get{ return m_cache; } }

	/// <summary>
	/// 表示数
	/// </summary>
	public static readonly int	ViewMax = 30;
	[SerializeField]
	private Download_Wait	m_download;
	public Download_Wait	Download { get{ return m_download; } }
	[SerializeField]
	private GameObject	m_left_swipe_obj;
	[SerializeField]
	private GameObject	m_right_swipe_obj;

	private int[]	m_view_cardid;
	public int[]	view_cardid { get{ return m_view_cardid; } }


	protected override void Awake()
	{
		List<int>	l_list = new List<int>();
		if( TSingleton<CardDataContainer>.instance != null )
		{
			var cardCsv = TSingleton<CardDataContainer>.instance.getDownloadingViewIds();

			// Sorting by a fresh Guid per element shuffles the ids, and the loop then keeps the
			// first ViewMax: 50 ids yield 30 random ones, and 10 ids yield all 10.
			var l_result = (from csv in cardCsv orderby Guid.NewGuid() select csv).ToArray();

			for( int i=0; i<ViewMax; i++ )
			{
				if( i >= l_result.Length )
				{
					break;
				}
				l_list.Add( l_result[i].id );

			}
		}
	
		m_view_cardid = l_list.ToArray();

		m_cache.initialize( 0 );

		base.Awake();
	}



	protected override void Update()
	{
		base.Update();

		//　スワイプアイコン表示
		if( itemIndex <= 0 )
		{
			m_left_swipe_obj.SetActive(false);
		}
		else
		{
			if( m_left_swipe_obj.activeSelf == false && itemIndex > 0 )
			{
				// Restarts both arrow animations together and activates both arrows, so the two
				// stay in step.
				PlaySwipeAnimation( m_left_swipe_obj.GetComponent<Animation>(), m_right_swipe_obj.GetComponent<Animation>() );
			}
		}
		if( isScrollEnd() == true )
		{
			m_right_swipe_obj.SetActive(false);
		}
		else
		{
			if( m_right_swipe_obj.activeSelf == false && isScrollEnd() == false )
			{
				PlaySwipeAnimation( m_left_swipe_obj.GetComponent<Animation>(), m_right_swipe_obj.GetComponent<Animation>() );
			}
		}



		DL_ChrInfoListItem	listItem = null;

		if( isScrollStop() == true )
		{
			// Maps the scroll index to a slot of the recycled item array: index 7 with 3 shown
			// slots gives slot 1.
			int	id = (m_item_index_x % m_item_show_count_x);
			listItem = m_items[id] as DL_ChrInfoListItem;
			if( listItem != null )
			{
				listItem.requestImage();
			}
		}
		else
		{
			int max = m_items.Length;
			for( int i=0; i<max; i++ )
			{
				listItem = m_items[i] as DL_ChrInfoListItem;
				listItem.cancelRequest();
			}
		}

	}



	void PlaySwipeAnimation( Animation left_anime, Animation right_anime )
	{
		right_anime.Stop();
		right_anime.Play();
		right_anime.gameObject.SetActive(true);
		left_anime.Stop();
		left_anime.Play();
		left_anime.gameObject.SetActive(true);
	}


	void OnLeftButton( GameObject o )
	{
		setItemIndex( itemIndex - 1, true );
	}
	void OnRightButton( GameObject o )
	{
		setItemIndex( itemIndex + 1, true );
	}

}
