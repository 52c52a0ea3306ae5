/// <summary>
/// HomeNotificationInfo.unlock_feature_flag を調べるためのマスク(FEATURE_TYPE のビット位置から作る)
/// </summary>
public enum NotificationLockFeature : long
{
	BOSS_BATTLE	= 1L << (int)FEATURE_TYPE.TEAMBATTLE_SOLO,	// 緊急参戦・救援
	FRIEND		= 1L << (int)FEATURE_TYPE.FRIEND_FRIEND,		// フレンド
	QUEST		= 1L << (int)FEATURE_TYPE.STORY_MAIN,			// メインストーリー
	SIDE_STORY	= 1L << (int)FEATURE_TYPE.STORY_SUB,			// サブストーリー
	PRESENT		= 1L << (int)FEATURE_TYPE.HOME_PRESENT,		// プレゼント
}
