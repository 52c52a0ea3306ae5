/*
 * Holds one avatar series row, its id and display name, with no behaviour of its own.
 */
using UnityEngine;
using System;
//--------------------------------------------------
// アバターシリーズのCSVデータ
//--------------------------------------------------
[Serializable]
public class AvatarSeriesCsvData
{
	//--------------------------------------------------
	// フィールド
	//--------------------------------------------------
	public int						id;						// ID
	public string					name;					// シリーズ名
}
