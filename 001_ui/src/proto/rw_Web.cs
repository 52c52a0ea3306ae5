/*
 * Generic request and reply payloads that carry raw strings, one plain and one naming a proto
 * alongside its data.
 */
namespace proto
{
	public class WebRequestSendData
	{
		public string str;
	}
	public class WebRequestReceiveData
	{
		public string str;
	}
	public class WebRequestTemplateSendData
	{
		public string proto;
		public string data;
	}
	public class WebRequestTemplateReceiveData
	{
		public string proto;
		public string data;
	}
}
