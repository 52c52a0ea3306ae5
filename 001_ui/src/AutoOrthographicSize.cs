/*
 * Fits the camera to the screen once at startup. Awake either derives the orthographic size from
 * the reference resolution or, when Global reports the converted UI camera aspect, sets
 * createBlackBelt so that Update fills the unused width with a black band. Destroy(this) at the
 * end of Update removes the component, so the per-frame work in Update runs only on its first
 * call.
 */
using UnityEngine;

/**
 * @brief
 *	画面サイズいっぱいにぴったりと表示する
 *
 *	@note
 *			元画像のサイズはエディター上で調整可能
 */

public class AutoOrthographicSize : INSMonoBehaviour {

	[SerializeField]private float resolution_width	=	1136f;		//元画像の横幅
	[SerializeField]private float resolution_height	=	640f;		//元画像の縦幅

	/// <summary>
	/// Set in Awake and read in Update; while it is false, Update never draws the band.
	/// </summary>
	private bool createBlackBelt;
	
	/// 初期化
	void Awake () {

		//全画面共通化処理により、シーン毎のカメラ位置、
		//アスペクト比での処理が全て無くなるため
		//ここで判定
		if( Global.isConvUICamearaAspect() ) {
			//アスペクト比での対応
			createBlackBelt = true;
		} else {
			//元画像のサイズに合わせる
			UnityEngine.Camera camera = this.gameObject.GetComponent<UnityEngine.Camera> ();
			// With the default 1136 by 640 the ratio is 1.775, so on a 1920x1080 screen the size
			// becomes 1080 * 1.775 / 1920, about 0.998.
			float resolutionAspect = resolution_width / resolution_height;
		
			//適用
			camera.orthographicSize = Screen.height * resolutionAspect / Screen.width;
		}
	}
	
	/// 常時更新
	void Update () {
		
		Global.calcScreen();
		
		//カメラマネージャー生成後
		if( App.instance != null && ( App.instance.device_init_flags & (int)App.DEVICE_INIT_FLAG_BITS.ALPHA_FILL ) != 0 ) {
			//画面エフェクトの背景色問題の対応
			if( ScreenEffectMgr.instance != null ) {
				ScreenEffectMgr.instance.alphaFill();
			}
		}
		
		if( ScriptorMgr.instance != null ) {
			ScriptorMgr.instance.setGlobalValues();
		}
		
		
		if( createBlackBelt ) {
			//アスペクトによる歪を解消するため
			//左右に黒色の塗たくり
			
			//デバイスの横幅
			float screen_width = Global.getUICamera().pixelWidth;
			//UIの横幅
			float ui_width = Global.getConvUICamearaWidth();
			
			// The band is drawn only when the UI is narrower than the device. For example, with a
			// screen 2436 px wide and a UI 2000 px wide, blackBelt receives 436.
			if( ui_width < screen_width && ScreenEffectMgr.instance != null ) {
				ScreenEffectMgr.instance.blackBelt( screen_width - ui_width );
			}
		}

		// 自動デストロイ
		Destroy( this );
	}
}
