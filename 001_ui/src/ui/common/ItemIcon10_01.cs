namespace ui.common
{
	/// <summary>
	/// アイテムアイコン[Item10_01]を管理するスクリプトです。
	/// </summary>
	public class ItemIcon10_01 : ItemImage
	{
		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			// Size 1, version 0 are the defaults used for this icon's image loads.
			initialize(1, 0);
		}
	}
}
