namespace gacha {
/// <summary>
/// ガチャ共通定義: questions about the draw now being shown, answered from GachaMgr's play type
/// and its last play reply.
/// </summary>
public static class GachaDefs
{
	/// <summary>単発ガチャか.</summary>
	public static bool isGachaPlaySingle()
	{
		GachaMgr mgr = ServiceLocator<GachaMgr>.instance;
		return mgr != null && mgr.PlayType == GACHA_PLAY_TYPE.SINGLE;
	}

	/// <summary>複数回ガチャか.</summary>
	public static bool isGachaPlayMulti()
	{
		GachaMgr mgr = ServiceLocator<GachaMgr>.instance;
		return mgr != null && mgr.PlayType == GACHA_PLAY_TYPE.MULTI;
	}

	/// <summary>
	/// 演出の期待度 before (false) or after (true) a change. The play reply carries one expectancy,
	/// which is used for both; without a reply it is 0.
	/// </summary>
	public static GACHA_EXPECTANCY getGachaEffectExpectancy( bool is_after )
	{
		GachaMgr mgr = ServiceLocator<GachaMgr>.instance;
		if ( mgr == null || mgr.m_GachaPlay == null ) {
			return (GACHA_EXPECTANCY)0;
		}
		return (GACHA_EXPECTANCY)mgr.m_GachaPlay.expectancy;
	}

	/// <summary>期待度が演出中に変わる(昇格演出)か.</summary>
	public static bool isGachaEffectChange()
	{
		return getGachaEffectExpectancy( false ) != getGachaEffectExpectancy( true );
	}
}
}
