/*
 * Sends a step id and a model string; the reply class is empty.
 */
namespace proto
{
	public class TutorialProgressSendData
	{
		public int stepid;
		public string model;
	}

	public class TutorialProgressReceiveData
	{
	}
}
