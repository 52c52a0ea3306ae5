/*
 * Request sends a URL string; the reply returns updated mission records.
 */
namespace proto
{
	public class MissionURLOpenSendData
	{
		public string open_url;
	}

	public class MissionURLOpenReceiveData
	{
		public MissionInfo[] upd_missions;
	}
}
