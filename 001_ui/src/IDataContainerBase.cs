using System;

/// <summary>
/// データコンテナインターフェース
/// </summary>
public interface IDataContainerBase
{
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="initialize_end_call"> 終了animation </param>
	bool initialize(Action<bool> initialize_end_call = null);
	/// <summary>
	/// The shown members give no order between this and initialize.
	/// </summary>
	void clear();
}
