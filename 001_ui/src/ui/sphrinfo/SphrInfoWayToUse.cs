/*
 * Shows a sphere's usage text, which is taken from its normal play-condition text, and hides
 * itself when there is no sphere or no data.
 */
using UnityEngine;

namespace ui.sphrinfo
{
	/// <summary>
	/// 左下に出ている遊び方表示用Prefabスクリプト
	/// </summary>
	public class SphrInfoWayToUse : INSMonoBehaviour 
	{
		/// <summary>
		/// 遊び方の説明文を表示するラベル
		/// </summary>
		[SerializeField] private ui.common.LabelClip LabelClip;

		/// <summary>
		/// 遊び方表示をセットする
		/// </summary>
		/// <param name="waytouse">表示したい遊び方文字列</param>
		public void set(string waytouse)
		{
			if(LabelClip != null)
			{
				LabelClip.setText(waytouse);
			}
		}

		/// <summary>
		/// 遊び方表示をセットする
		/// </summary>
		/// <param name="info">球情報</param>
		public void set(proto.SphrInfo info)
		{
			if (info==null)
			{
				gameObject.SetActive(false);
				return;
			}

			set( TSingleton<SphrContainer>.Instance.getData(info.sphrid) );
		}

		public void set(SphrCsvData data)
		{
			if (data==null)
			{
				gameObject.SetActive(false);
				return;
			}

			// A valid entry only sets the text and does not change whether the object is active.
			string strtype = data.getPlayCondText( SphrCsvData.PLAY_CONDITION_TEXT_TYPE.NORMAL );

			set( strtype );
		}
	}
}
