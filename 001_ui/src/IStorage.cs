using System;
using System.Collections;

/// <summary>
/// ストレージインターフェース
/// </summary>
public interface IStorage
{
	/// <summary>
	/// データ取得
	/// </summary>
	bool load(string name, ref byte[] data, Action<byte[]> decoder);
	/// <summary>
	/// This overload also hands back a CRC through the ref parameter, for checking the data read.
	/// </summary>
	bool load(string name, ref byte[] data, Action<byte[]> decoder, ref uint crc);
	/// <summary>
	/// Returns an enumerator, so it only runs when driven, such as by a coroutine.
	/// </summary>
	IEnumerator loadAsync(string name, Action<byte[]> decoder, Action<byte[]> callback);

	void clean();

	/// <summary>
	/// 拡張子無しでファイルがあるか
	/// </summary>
	bool exists(string name);
}
