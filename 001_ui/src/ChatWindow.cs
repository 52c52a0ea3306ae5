/*
 * Controls the in-game chat window. open uses a coroutine to wait until ChatStampMgr exists and is
 * not busy, then marks the window initialized and plays the in animation; close reverses this.
 * switchInOut toggles the message panel. When it opens the panel, it waits until the stamp list is
 * active, then updateChatWindow rebuilds the category list and the page count for the selected
 * category. Update keeps the page mark on the stamp list's current page, and SetBuddy shows either
 * the normal or the buddy object set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ChatWindow : INSMonoBehaviour
{
	[SerializeField]
	private MultiItemList m_stamp_list;
	[SerializeField]
	private ui.common.DynamicList m_category_list;
	[SerializeField]
	private ui.common.PageMark m_page_mark;
	[SerializeField]
	private GameObject[] normalUIObj;
	[SerializeField]
	private GameObject[] buddyUIObj;
	
	private bool m_initialized = false;
	public bool isInitialized { get { return m_initialized; } private set { m_initialized = value; } }

	private bool m_chatwindow_on = false;
	public bool isChatWindowOn { get { return m_chatwindow_on; } private set { m_chatwindow_on = value; } }

	protected void Awake()
	{
		isInitialized = false;
	}
	
	private void Update()
	{
		if( m_stamp_list.itemIndex != m_page_mark.SelectIndex )
		{
			m_page_mark.SetSelectIndex(m_stamp_list.itemIndex);
		}	
	}

	public void open()
	{
		// Once initialized, further open calls do nothing. Stopping the coroutine first means
		// repeated calls during the wait leave only one coroutine waiting.
		if(isInitialized) return;
		StopCoroutine("waitOpenCroutine");
		StartCoroutine("waitOpenCroutine");
	}
	
	private System.Collections.IEnumerator waitOpenCroutine()
	{
		// チャット表示ボタンを何度も連打して出てくるバグ抑止
		while(TSingleton<ChatStampMgr>.I == null || TSingleton<ChatStampMgr>.I.busy)
		{
			// Checks again once per frame.
			yield return false;
		}
		isInitialized=true;
		// The message panel starts closed on every open.
		isChatWindowOn = false;
		gameObject.GetComponent<Animation>().Play("Chat_Std_In02_00");
	}

	public void close()
	{
		// close and switchInOut both require initialization, so nothing toggles until open's wait
		// has finished.
		if(!isInitialized) return;

		isInitialized=false;
		isChatWindowOn = false;

		gameObject.GetComponent<Animation>().Play("Chat_Std_Out02_00");
	}
	
	public void switchInOut()
	{
		if(!isInitialized) return;
		isChatWindowOn = !isChatWindowOn;
		if(isChatWindowOn)
		{
			gameObject.GetComponent<Animation>().Play("Chat_MsgWindow_In_00");
		}
		else
		{
			gameObject.GetComponent<Animation>().Play("Chat_MsgWindow_Out_00");
		}
		if(isChatWindowOn)
		{
			StartCoroutine("waitSwitchInActive");
		}
	}
	
	private System.Collections.IEnumerator waitSwitchInActive()
	{
		// The rebuild waits, frame by frame, until the stamp list is active in the hierarchy.
		while(!m_stamp_list.gameObject.activeInHierarchy)
		{
			yield return false;
		}
		updateChatWindow();
	}
	


	// 表示ページ更新
	public void updateChatWindow()
	{
		// For example, 3 owned Arthur stamp sets give 5 categories.
		int category_size = 2 + TSingleton<ChatStampMgr>.I.stamp_list.Count;	//基本スタンプ、よく使うスタンプ、＋　入手済みアルソアのスタンプ数
		m_category_list.setItemCount(category_size, category_size);
		m_category_list.updateItems();

		ChatStampMgr.KIND stamptype =  (ChatStampMgr.KIND)TSceneBaseBehaviourSingleton<Chat>.I.select_category_id;
		List<StampCsvData> list = TSingleton<ChatStampMgr>.I.GetStampCsvList(stamptype);
		
		// Pages are the stamp count divided by the per-page maximum, rounded up. With a maximum of
		// 8, 13 stamps give 2 pages, and an empty or missing list still gets 1.
		int scrollSize = ((list == null)?0:(int)Math.Ceiling((double)list.Count/(double)Const.STAMP_DECK_STAMP_MAX));
		if( 0 >= scrollSize ) scrollSize = 1;

		m_stamp_list.setItemCount(scrollSize, scrollSize );
		// Every rebuild goes back to the first page, and the page mark follows.
		m_stamp_list.setItemIndex(0);
		m_stamp_list.updateItems();

		m_page_mark.SetPageCount( scrollSize );
		m_page_mark.SetSelectIndex( 0 );
	}



	////////////////////
	//　バディUI関係
	////////////////////
	public void SetBuddy( bool abBuddy )
	{
		if(normalUIObj != null)
		{
			for(var idx = 0; idx < normalUIObj.Length; idx++)
			{
				if(normalUIObj[idx] != null)
				{
					normalUIObj[idx].SetActive(!abBuddy);
				}
			}
		}
		if(buddyUIObj != null)
		{
			for(var idx = 0; idx < buddyUIObj.Length; idx++)
			{
				if(buddyUIObj[idx] != null)
				{
					buddyUIObj[idx].SetActive(abBuddy);
				}
			}
		}
	}

	////////////////////
	//　Event系
	////////////////////
	private void onClickSwitch()
	{
		switchInOut();
	}
	private void onClickCategoryRight()
	{
	}
	private void onClickCategoryLeft()
	{
		Debug.Log("onClickCategoryLeft");
	}
}
