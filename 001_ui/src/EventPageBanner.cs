/*
 * Sets up the banner list for the current event id, starts its timer after opening and stops it
 * before closing.
 */
using UnityEngine;
using ui.common;

public class EventPageBanner : UI_InOutObject
{
	[SerializeField] private BannerList bannerList;

	public void Initialize()
	{
		bannerList.SetList(BannerCache.KIND.ALL, TSingleton<EventPageMgr>.Instance.EventShowData.eventid);
		bannerList.SetItemCount();
	}

	public override void Open(System.Action callback = null)
	{
		base.Open(callback);

		bannerList.SetTimer();
	}

	public override void Close(System.Action callback = null)
	{
		bannerList.StopTimer();

		base.Close(callback);
	}
}
