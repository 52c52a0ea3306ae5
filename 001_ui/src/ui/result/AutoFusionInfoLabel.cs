using UnityEngine;

namespace ui.result{
	/// <summary>
	/// リザルトシーンに表示する、自動合成情報ラベル
	/// </summary>
	public class AutoFusionInfoLabel : INSMonoBehaviour
	{
		/// <summary>
		/// 1行で見たときの行数。
		///  2行以上時、行数ごとにBackgroundを広げる処理に使われる。
		/// </summary>
		private const int BaseLineNum = 1;
		
		/// <summary>
		/// 開閉を行う、InOut用のObject
		/// </summary>
		[SerializeField]
		private UI_InOutObject infoObject = null;
		/// <summary>
		/// 情報を表示するLabel
		/// </summary>
		[SerializeField]
		private UILabel infoLabel = null;
		/// <summary>
		/// 背景を参照するTransform
		/// </summary>
		[SerializeField]
		private Transform backgroundTransform = null;
		
		
		/// <summary>
		/// Childrenの数で調整する、背景のサイズ
		///  InOutObjectの状態種別により、scaleの値が上下することへの対策。
		/// </summary>
		private Vector3 baseSize;
		/// <summary>
		///  Labelの、1行あたりの高さ
		/// </summary>
		private float labelHeightPerLine;
		
		
		//--------------------------
		// MonoBehaviour
		//--------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		protected void Awake()
		{
			// Keeps the scale captured at Awake as the one-line size, so repeated SetText calls
			// don't keep growing the background.
			baseSize = backgroundTransform.localScale;
			// Height of one line in label scale units, added to the background height for each
			// extra line.
			labelHeightPerLine =  infoLabel.transform.localScale.y * infoLabel.relativeSize.y;
		}
		
		//--------------------------
		// パブリックメソッド
		//--------------------------
		/// <summary>
		/// オブジェクトを開く
		/// </summary>
		public void Open()
		{
			infoObject.Open();
		}
		/// <summary>
		/// オブジェクトを閉じる
		///  オブジェクトが開いている状態でないと失敗する。
		/// </summary>
		public void Close()
		{
			// Closing only when already open, so a label never opened stays as it is.
			if( infoObject.isOpen )
			{
				infoObject.Close();
			}
		}
		
		/// <summary>
		/// LabelのText情報を更新する
		/// </summary>
		public void SetText( string _text )
		{
			infoLabel.text = _text;
			// 行数表示
			var textLength = infoLabel.printedText.Split( '\n' ).Length;
			
			// 行数が2以上の場合、表示に合わせて背景を広げる
			if( textLength > BaseLineNum )
			{
				// e.g. three lines adds 2 * labelHeightPerLine to the base height.
				backgroundTransform.localScale = new Vector3( baseSize.x, baseSize.y + labelHeightPerLine * ( textLength -1 ), baseSize.z );
			}
			else
			{
				backgroundTransform.localScale = baseSize;
			}
		}
	}
}
