// Stand-in for the SmartBeat crash reporter SDK (SmartBeat.SmartBeat); reports nothing.
namespace SmartBeat
{
	public static class SmartBeat
	{
		public static void enable() { }

		public static void disable() { }

		public static void setUserId(string userId) { }
	}
}
