namespace card_inve {
/*
 * InventoryViewMode
 */
public enum InventoryViewMode : int
{
	/** 通常カード */
	Normal,
	/** 強化素材 */
	Material,
	/** 倉庫 */
	Warehouse,
	/** 輝界器 */
	Sphere,
	/** 相棒カード */
	Buddy,
	/// <summary>
	/// Count of view modes (5) because it is declared last.
	/// </summary>
	sizeof_ViewMode,
};
}
