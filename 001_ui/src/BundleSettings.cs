//! バンドル設定情報
public class BundleSettings : System.ICloneable
{
	// タイプ
	public enum Type
	{
		NORMAL,		// 通常

		APPEND,		// 追加型
	}

	public Type	type;		// 種別
	public int category;	// カテゴリー
	public bool keep;		// 常時保持するか
	public bool compress;	// 圧縮するか


#region ICloneable
	public virtual object Clone()
	{
		// Copies all four fields into a new instance, so changing the clone leaves the source
		// unchanged.
		return (new BundleSettings { type = this.type, category = this.category, keep = this.keep, compress = this.compress });
	}
#endregion

	// データ比較
	public override bool Equals(object obj)
	{
		// All four fields must match; GetHashCode XORs the same four, so equal settings give equal
		// hashes, which BundleInfo's equality and hash rely on.
		BundleSettings target = obj as BundleSettings;
		if (target == null)
		{
			return false;
		}

		if (this.type != target.type)
		{
			return false;
		}

		if (this.category != target.category)
		{
			return false;
		}

		if (this.keep != target.keep)
		{
			return false;
		}

		if (this.compress != target.compress)
		{
			return false;
		}

		return true;
	}

	// ハッシュ値を求める
	public override int GetHashCode()
	{
		return (
		this.type.GetHashCode() ^
		this.category.GetHashCode() ^
		this.keep.GetHashCode() ^
		this.compress.GetHashCode());
	}
};
