using UnityEngine;

/** 
 * @brief	ゲーム画面アスペクト比調整組込み用
 *			カメラの描画範囲を固定画面比に合わせる。
 *
 * 実装方法
 * カメラにこのスクリプトをアタッチして終了
 */
public class Aspect : INSMonoBehaviour
{
	/// <summary>
	/// アスペクト比初期化
	/// カメラの描画範囲の座標と大きさを調整する
	/// </summary>
	private void Awake()
	{
		// カメラ
		UnityEngine.Camera camera = this.gameObject.GetComponent<UnityEngine.Camera>();

		// 固定アスペクト比に合わせる
		float set_width = ( 640.0f / 1136.0f );		// 横
		float set_rate = (float)Screen.height / Screen.width;

		// 一時変数
		float tmp_rate;

		// A screen relatively wider than 1136 x 640 gets bars left and right, otherwise top and
		// bottom. Example: 2436 x 1125 gives set_rate 0.462, tmp_rate 0.82, left edge 0.09.
		if( set_width > set_rate )
		{
			// スクリーンの最大サイズに合わせる
			tmp_rate = set_rate / set_width;
			camera.rect = new Rect( ( 1.0f - tmp_rate ) * 0.5f, 0.0f, tmp_rate, 1.0f );
		}
		else
		{
			// スクリーンの最大サイズに合わせる
			tmp_rate = set_width / set_rate;
			camera.rect = new Rect( 0.0f, ( 1.0f - tmp_rate ) * 0.5f, 1.0f, tmp_rate );
		}

		// 自動デストロイ
		Destroy( this );
	}
}
