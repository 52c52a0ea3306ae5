using UnityEngine;

/// <summary>
/// エフェクトパラメータ基底インターフェース
/// </summary>
public interface IBattleFxParam
{
	/// <summary>
	/// パラメータ解析
	/// </summary>
	void Parse(CSV csv);

	/// <summary>
	/// エフェクトタイプ取得
	/// </summary>
	BattleFx.TYPE GetFxType();

	/// <summary>
	/// 比較処理
	/// </summary>
	/// <param name="args">パラメーターで動的解析する</param>
	bool CompareFunc(params object[] args);
}
