/*
 * Shows a chat stamp icon. setData or setDataFromID stores a StampCsvData and calls setImage, and
 * IconImage then asks getLoadIconPath for a file name built from the stamp's pict_id and m_size.
 * Repeating the current stamp id returns without reloading. Missing data or a pict_id of 0
 * produces an empty path, which IconImage treats as nothing to load and clears the icon.
 */
using UnityEngine;

namespace ui.common {
	public class ChatImage : IconAsyncImage {
		protected StampCsvData	m_data			= null;
		/// <summary>
		/// Icon size passed to TextureMgr. ChatSelectIcon sets it to 10 again in initialize.
		/// </summary>
		protected int			m_size			= 10;

		// Use this for initialization
		public ChatImage() {
		}

		public StampCsvData chatData { get { return this.m_data; } }

		//-----------------------------------------------------

		public override void release() {
			this.m_data = null;
		}

		//-----------------------------------------------------

		public override bool isValid() {
			return this.m_data != null ? true : false;
		}

		//-----------------------------------------------------

		public void setData(StampCsvData data) {
			this._setData(data);
		}

		public bool setDataFromID(int stamp_id) {
			return this._setDataFromID(stamp_id);
		}

		//-----------------------------------------------------

		protected virtual void _setData(StampCsvData data)
		{
			// The same stamp id as the one shown skips the reload. Null data always goes through
			// and clears the icon.
			if(this.isValid() && data != null && data.id == this.m_data.id) {
				return;
			}

			this.m_data = data;

			this.setImage();
		}

		protected virtual bool _setDataFromID(int stamp_id) {
			//--------------------------------
			// 前回と同じカードなら処理を抜ける。
			//--------------------------------
			if(this.isValid() && stamp_id == this.m_data.id) {
				// Returns true for the current id without consulting the table.
				return true;
			}

			//--------------------------------
			// テーブルから取得する。
			//--------------------------------
			
			StampCsvData data = TSingleton<StampContainer>.instance.getStampData(stamp_id);
			// For an unknown id, the stored stamp is cleared and the icon emptied before false is
			// returned.
			if(data == null) {
				this._setData(null);
				return false;
			}



			//--------------------------------

			this._setData(data);

			//-----
			return true;
		}

		//-----------------------------------------------------

		override protected string getLoadIconPath() {
			if(this.isValid() && 0 < this.m_data.pict_id) {
				return TextureMgr.getChatStampIconName(this.m_data.pict_id, this.m_size);
			}
			return string.Empty;
		}
	}
}
