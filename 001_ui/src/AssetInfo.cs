//! アセット情報
public sealed class AssetInfo
{
	/// <summary>
	/// Defaults to "Assets/Resources/" when the catalog column is empty.
	/// </summary>
	public string	base_dir;		//!< アセットバンドル化時のリソースルートからのディレクトリ
	public string	extension;		//!< ファイル拡張子
	public string	bundle_name;	//!< バンドル名
}
