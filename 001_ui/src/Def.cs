// 共通定義
public static class Def
{
	// シーン管理の状態 (SimpleSceneMgr.m_state)
	public enum STATE
	{
		NONE = 0,	// 遷移していない
		LOADING,	// シーン遷移中
	}
}
