/**
 *	@brief	バンドル情報
 */
public class BundleInfo
{
	public BundleSettings	settings = new BundleSettings();	//!< 設定情報
	public int	  patch_ver;	//!< 最新バージョン
	public int	  local_ver;	//!< インストール先バージョン
	public uint	  patch_crc;	//!< 最新圧縮データ CRC
	public uint	  local_crc;	//!< インストール先圧縮データ CRC
	public uint	  bundle_crc;	//!< バンドル CRC
	public long   size;			//!< 圧縮データサイズ
	/// <summary>
	/// Holds bundle indices as text after parsing; FileCatalog's completion step replaces each
	/// index below the bundle count with that bundle's path.
	/// </summary>
	public System.Collections.Generic.List<string> dependencies = new System.Collections.Generic.List<string>();	//!< 依存先


	//! 依存先の数を取得
	public int dependencies_Length { get { return dependencies.Count; } }



	//! 追加型バンドルの更新が必要か
	public bool isNeedUpdate()
	{
		// Normal bundles never need an update; an append bundle does whenever its installed CRC
		// differs from the latest, including a local_crc left at 0.
		return (settings.type == BundleSettings.Type.APPEND) && (patch_crc != local_crc);
	}


	// データ比較
	public override bool Equals(object obj)
	{
		// Equality and the hash below use only size, patch_crc and settings, so differing
		// versions, local CRCs or dependencies still compare equal.
		BundleInfo target = obj as BundleInfo;
		if (target == null)
		{
			return false;
		}

		if (this.size != target.size)
		{
			return false;
		}

		if (this.patch_crc != target.patch_crc)
		{
			return false;
		}

		if (!this.settings.Equals(target.settings))
		{
			return false;
		}

		return true;
	}

	// ハッシュ値を求める
	public override int GetHashCode()
	{
		return (
		this.size.GetHashCode() ^
		this.patch_crc.GetHashCode() ^
		this.settings.GetHashCode());
	}
};
