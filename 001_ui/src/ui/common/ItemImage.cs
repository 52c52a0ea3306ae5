namespace ui.common
{
	/// <summary>
	/// <para>アイテム画像のベースクラス</para>
	/// </summary>
	public class ItemImage : IconAsyncImage
	{
		/// <summary>
		/// Size and version are passed through to TextureMgr to choose the icon texture name.
		/// </summary>
		protected int m_size;                   // 画像サイズ
		protected int m_ver;                    // バージョン
		protected ItemCsvData m_data = null;    // 要素データ
		/// <summary>
		/// Used only while m_data is null; a positive value then selects the image directly.
		/// </summary>
		protected int m_pict_id = 0;            // 画像ID

		/// <summary>
		/// アイテムの要素データ.
		/// </summary>
		public ItemCsvData data { get { return m_data; } }

		/// <summary>
		/// <para>初期化</para>
		/// </summary>
		/// <param name="_size"><para>使用したい画像のサイズを指定</para></param>
		/// <param name="_ver"><para>使用したい画像のバージョンを指定</para></param>
		/// <returns><para>常にtrue</para></returns>
		public bool initialize(int _size, int _ver)
		{
			// データ初期化
			m_data = null;

			// 引数を保存
			m_size = _size;
			// The current data is kept, so a later updateImage reuses it with the new size and
			// version.
			m_ver = _ver;

			return true;
		}

		/// <summary>
		/// 要素データ（ItemCsvData）からアイテムの画像を設定します。
		/// </summary>
		/// <param name="_data"><para>設定したい要素データ</para></param>
		/// <returns><para>なし</para></returns>
		public virtual void setData(ItemCsvData _data)
		{
			// Overrides of setData and setDataFromID go through these; the underscored versions
			// skip re-setting the same id.
			_setData(_data);
		}

		/// <summary>
		/// アイテムID（unit_id）からアイテムの画像を設定します。
		/// </summary>
		/// <param name="_id"><para>アイテムID</para></param>
		/// <returns><para>設定できたらtrue</para></returns>
		public virtual bool setDataFromID(int _id)
		{
			return _setDataFromID(_id);
		}

		/// <summary>
		/// <para>アイテムの画像を設定します。再表示のバージョンアップ用など</para>
		/// </summary>
		/// <param name="_size"><para>設定したい画像のサイズ</para></param>
		/// <param name="_ver"><para>設定したい画像のバージョン</para></param>
		/// <returns><para>なし</para></returns>
		public void setImage(int _size, int _ver)
		{
			// バージョン変更時はデータを流用して作り直す
			m_size = _size;
			m_ver = _ver;

			// 画像更新
			updateImage();
		}

		/// <summary>
		/// 画像IDから表示
		/// </summary>
		public void setImageFromPictID(int _pict_id)
		{
			// データも初期化
			setDataFromID(0);

			// setDataFromID(0) normally clears m_data, which is needed because getLoadIconPath
			// prefers the picture id only while m_data is null.
			m_pict_id = _pict_id;

			// 画像更新
			updateImage();
		}

		/// <summary>
		/// ItemCsvDataからアイテムの画像を設定.
		/// 既に設定されていたら何もしない.
		/// </summary>
		public virtual void _setData(ItemCsvData _data)
		{
			// Setting the same id again does not reload the image; a null argument always clears
			// and reloads.
			if (isDataValid() && 
				null != _data && null != m_data && 
				_data.id == m_data.id)
			{
				return;
			}

			m_data = _data;

			// 画像更新
			setImage(m_size, m_ver);
		}

		/// <summary>
		/// アイテムIDからアイテムの画像を設定.
		/// 既に設定されていたら何もしない.
		/// </summary>
		public virtual bool _setDataFromID(int _id)
		{
			// すでに有効なデータがあるかを完全一致で比較.
			if (isDataValid() && _id == m_data.id)
			{
				// false means "unchanged" here and also "not found" below; callers cannot tell the
				// two apart.
				return false;
			}

			ItemDataContainer cnt = TSingleton<ItemDataContainer>.ownInstance;
			ItemCsvData data = cnt.getItemCsvData(_id);

			if(data == null)
			{
				// 無いならクリアして終了
				_setData(data);

				return false;
			}

			// データから設定
			_setData(data);

			// 成功
			return true;
		}

		/// <summary>
		/// アイコン解放処理
		/// </summary>
		public override void release()
		{
			m_data = null;
			m_pict_id = 0;
		}

		/// <summary>
		/// データが有効か.
		/// </summary>
		public override bool isValid()
		{
			// Valid when either data is set or a picture id was given through setImageFromPictID.
			if(null == m_data)
			{
				return (m_pict_id != 0);
			}
			return true;
		}

		/// <summary>
		/// アイテムデータが有効か.
		/// </summary>
		public bool isDataValid()
		{
			return (null != m_data);
		}

		/// <summary>
		/// 表示するIconのPath
		/// </summary>
		protected override string getLoadIconPath()
		{
			if(isValid())
			{
				// Picture id 0 or data with pict_id 0 gives an empty path, which means no icon is
				// loaded.
				if(null == m_data 
					&& m_pict_id > 0)
				{
					return TextureMgr.getItemIconNamePictID(m_pict_id, m_size, m_ver);
				}
				else if(null != m_data 
					&& m_data.pict_id > 0)
				{
					return TextureMgr.getItemIconName(m_data, m_size, m_ver);
				}
				else
				{
					return string.Empty;
				}
			}
			else
			{
				return string.Empty;
			}
		}
		/// <summary>
		/// 枚数
		/// </summary>
		public virtual void setNum(int _num){}
		/// <summary>
		/// 枚数フラグ
		/// </summary>
		public virtual void setNumVisible(bool _is_view){}
	}
}
