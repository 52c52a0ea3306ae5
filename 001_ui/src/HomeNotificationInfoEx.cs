/// <summary>
/// Extension methods that test single feature bits in a home notification's unlock flag, with a
/// shortcut for the sub-story feature.
/// </summary>
public static class HomeNotificationInfoEx
{
	public static bool IsSubStoryUnlock(this proto.HomeNotificationInfo home_notification)
	{
		return home_notification.IsUnlockFeature(FEATURE_TYPE.STORY_SUB);
	}

	public static bool IsUnlockFeature(this proto.HomeNotificationInfo home_notification, FEATURE_TYPE feature)
	{
		return Global.bit_and_long(home_notification.unlock_feature_flag, (int)feature);
	}
}
