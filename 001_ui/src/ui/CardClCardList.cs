using System;
using UnityEngine;
using ui.common;


namespace ui
{
	namespace cardcl
	{
		/// <summary>
		/// 図鑑カード一覧制御クラス
		/// </summary>
		public class CardClCardList : DynamicList
		{
			//=====================================================
			// メンバ
			//=====================================================
			/// <summary>
			/// カードを押しているか
			/// </summary>
			protected bool m_is_card_press = false;

			/// <summary>
			/// 左右ボタン操作中か
			/// </summary>
			protected bool m_is_move_auto = false;

			/// <summary>
			/// 直近でキャッシュ削除したページ
			/// </summary>
			protected int m_prev_clear_idx = 0;
		
		
			//=====================================================
			// パブリック変数アクセッサ
			//=====================================================
			/// <summary>
			/// カードを押している設定
			/// </summary>
			public virtual void sendPressEvent()
			{
				// Card controls call this so that a drag starting on a card scrolls the list the
				// way a list press does.
				m_is_card_press = true;
				onPress();
			}
			/// <summary>
			/// カード選択解除
			/// </summary>
			public virtual void sendReleaseEvent()
			{
				m_is_card_press = false;
				onRelease();
			}

			//=====================================================
			// protected関数
			//=====================================================
			/// <summary>
			/// ターゲット座標を更新
			/// </summary>
			protected override void updateTarget()
			{
				// ポップアップが出てる時はスクロールオブジェクトが同時にスクロールしないよう更新しない
				if (m_scrollbar != null) {
					// While the scrollbar popup is open, the target is frozen so that the list and
					// the popup do not scroll together.
					if (m_scrollbar.popup != null) {
						if (m_scrollbar.popup.isOpen) {
							return;
						}
					}
				}

				// スクロール中のみターゲットを更新
				if( isScroll() ){
					// Under a press the target follows the pointer. Otherwise it snaps to an item,
					// or it is clamped back into range.
					if( m_is_press || m_is_card_press ){
						updateTargetPress();	// Scroll Align Move.
					} else if( is_snap ){
						snapItem();
					} else {
						// 範囲内に制限.
						setTarget( m_target, true );
					}
				}
			}
			/// <summary>
			/// スクロール処理
			/// </summary>
			protected override void runScroll()
			{
				// During a press, a card press or a skip, the list jumps straight to the target.
				if( m_is_press || m_is_card_press || m_is_skip ){
					// 押している時は常にターゲット位置へ移動.
					setScrollPos( m_target );
					// 移動終了
					m_is_move_auto = false;
				} else {
					Vector3 move = m_target - getScrollPos();
					move *= MOVE_SCALE;
					// 最大速度を制限
					if( m_speed_limit != 0 && move.sqrMagnitude > (m_speed_limit * m_speed_limit) ){
						move.Normalize();
						move *= m_speed_limit;
					}
					// The list keeps moving while the step is longer than 1 unit. Shorter steps
					// snap to the target and end the button move.
					if( move.sqrMagnitude > 1f ){
						// 到着していなければ移動.
						setScrollPos( getScrollPos() + move );
					} else {
						// 移動終了
						setScrollPos( m_target );
						m_is_move_auto = false;
					}
				}
			}

			/// <summary>
			/// 左移動ボタン
			/// </summary>
			/// <param name="go">送信元</param>
			protected void OnLeftButton(GameObject go)
			{
				// Ignored until runScroll finishes the previous button move.
				if(m_is_move_auto)
					return;
				m_is_move_auto		= true;

				// 左端の場合は右端を表示
				if(itemIndex == 0){
					// Wraps around: with 10 pages, pressing left on page 0 goes to page 9.
					setItemIndex(itemIndex + itemCount - 1, true);
				}else{
					setItemIndex(itemIndex - 1, true);
				}
			}

			/// <summary>
			/// 右移動ボタン
			/// </summary>
			/// <param name="go">送信元</param>
			protected void OnRightButton(GameObject go)
			{
				if(m_is_move_auto)
					return;
				m_is_move_auto		= true;

				// 右端の場合は左端を表示
				if(itemIndex == itemCount - 1){
					// Wraps around: with 10 pages, pressing right on page 9 goes to 9 - 9 = 0.
					setItemIndex(itemIndex - (itemCount - 1), true);
				}else{
					setItemIndex(itemIndex + 1, true);
				}
			}

			/// <summary>
			/// 現在位置変更時のイベント
			/// </summary>
			/// <param name="_current">移動先index</param>
			/// <param name="_old">移動前index</param>
			protected override void OnChangeItemIndex(int _current, int _old)
			{
				FileLoader loader = ServiceLocator<FileLoader>.instance;
				if(loader != null){
					// 先送りしてたら
					if(1 < Math.Abs(_current - m_prev_clear_idx)){
						// 現在見てるページ以外は削除
						loader.clearCache( /* _keepUpper = */ false );
						Resources.UnloadUnusedAssets();

						// リセット
						m_prev_clear_idx = _current;
					}
				}
			}
		}
	}
}
