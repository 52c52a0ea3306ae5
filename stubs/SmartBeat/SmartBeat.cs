// Stand-in for the SmartBeat crash reporter SDK (SmartBeat.SmartBeat); keeps its settings, reports nothing.
namespace SmartBeat
{
	public static class SmartBeat
	{
		private static bool s_enabled;
		private static string s_user_id;

		public static void enable()
		{
			s_enabled = true;
		}

		public static void disable()
		{
			s_enabled = false;
		}

		public static void setUserId(string userId)
		{
			s_user_id = userId;
		}
	}
}
