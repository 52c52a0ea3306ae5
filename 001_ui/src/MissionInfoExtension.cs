/*
 * Maps a mission's state to the action its button offers: Challenge for state 0 with a URL,
 * Receive for state 1, and None otherwise.
 */
using proto;

public static class MissionInfoExtension
{
	public static Mission.ActionType GetActionType(this MissionInfo self)
	{
		if (self.state == 0 && !string.IsNullOrEmpty(self.open_url))
		{
			return Mission.ActionType.Challenge;
		}
		if (self.state == 1)
		{
			return Mission.ActionType.Receive;
		}
		return Mission.ActionType.None;
	}
}
