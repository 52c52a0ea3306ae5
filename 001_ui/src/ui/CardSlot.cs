using System;
using UnityEngine;


namespace ui
{
	namespace card
	{
		/// <summary>
		/// カード編成スロットオブジェクト
		/// </summary>
		public class CardSlot : INSMonoBehaviour
		{
			//=====================================================
			// メンバ
			//=====================================================
			/// <summary>
			/// タッチ/クリックされたスロットオブジェクトのスロット番号を格納
			/// </summary>
			public event Action<int> m_click_callback = null;
			/// <summary>
			/// 長押しされたオブジェクトのスロット番号を格納
			/// </summary>
			public event Action<int> m_long_press_callback = null;

			[SerializeField]
			protected int m_index;

			/// <summary>
			/// スロットの押された状態
			/// </summary>
			protected bool m_is_pressed = false;

			/// <summary>
			/// スロットに触れたポジションを格納
			/// </summary>
			protected Vector3 m_press_pos = Vector3.zero;

			//=====================================================
			// イベント
			//=====================================================
			/// <summary>
			/// 毎フレーム
			/// </summary>
			private void Update()
			{
				// カードスロットを押していたら
				if(m_is_pressed){
					// 移動距離が10以上
					if((TSingleton<InputMgr>.instance.getLastPos( /* index = */ 0 ) - m_press_pos).sqrMagnitude >= 100f){
						// フリックされたとみなして停止
						m_is_pressed = false;

						return;
					}
					// 0.3秒以上長押し
					if(TSingleton<InputMgr>.instance.getPressTime() >= 0.3f){
						// スロットオブジェクト長押しコールバック呼び出し
						if(m_long_press_callback != null){
							m_long_press_callback(m_index);
						}

						// ボタンのイベント発火停止
						m_is_pressed = false;
					}
				}
			}

			/// <summary>
			/// カードスロットをクリック
			/// </summary>
			/// <param name="go">送信元</param>
			private void OnClickSlot(GameObject go)
			{
				// スロットオブジェクトx をクリックしたコールバック呼び出し
				if(m_click_callback != null){
					m_click_callback(m_index);
				}
			}

			/// <summary>
			/// カードスロットを押した時
			/// </summary>
			/// <param name="go">送信元</param>
			private void OnPressSlot(GameObject go)
			{
				m_is_pressed		= true;
				// The press position is the reference point for the flick distance check in
				// Update.
				m_press_pos			= TSingleton<InputMgr>.instance.getLastPos( /* index = */ 0 );
			}

			/// <summary>
			/// カードスロットを離した時
			/// </summary>
			/// <param name="go">送信元</param>
			private void OnReleaseSlot(GameObject go)
			{
				// スロットオブジェクトx クリックせずに離した
				m_is_pressed	= false;
			}
		}
	}
}
