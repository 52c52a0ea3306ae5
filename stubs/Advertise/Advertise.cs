// Stand-in for the advertising/tracking SDK (advertise.sdk.Advertise); records the events it is given, sends nothing.
using System.Collections.Generic;

namespace advertise.sdk
{
	public static class Advertise
	{
		public enum TrackingType
		{
			NONE,
			FIRST_LOGIN,
		}

		static readonly List<string> s_tracked = new List<string>();

		public static void trackEvent(TrackingType type)
		{
			if (type == TrackingType.NONE) return;
			s_tracked.Add(type.ToString());
		}

		public static void TrackRevenue(string item_id, string price, string currency_code)
		{
			s_tracked.Add("revenue:" + item_id + ":" + price + ":" + currency_code);
		}
	}
}
