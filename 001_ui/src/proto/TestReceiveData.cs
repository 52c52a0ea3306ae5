/*
 * The send and receive classes each carry one TestInfo array under the same name.
 */
namespace proto
{
	public class TestSendData
	{
		public TestInfo[] test_data;
	}

	public class TestReceiveData
	{
		public TestInfo[] test_data;
	}
}
