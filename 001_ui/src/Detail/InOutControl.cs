/*
 * Tracks a set of UI_InOut components and, for each registered state key, the subset that should
 * be shown. SetControlTarget must be called for a key before Change can animate for it;
 * Dictionary.Add throws if the same key is registered twice, and the shared list gains each
 * component only once. Change plays In on the key's subset and Out on every other tracked
 * component, then raises setChangeCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Detail {
	/**
	 * <summary>
	 * In/Outアニメーションを制御するクラス
	 * </summary>
	 */
	internal class InOutControl<TKey> {

		#region Public Property

		/**
		 * <summary>
		 * 状態が変わった時のコールバックです
		 * </summary>
		 */
		public Action<TKey> setChangeCallback;

		/** <summary>現在の状態</summary> */
		public TKey curKey {
			// Holds the last key passed to Change, even if that key was never registered; before
			// the first Change it is default(TKey).
			get { return this.curKey_;}
		}
		

		#endregion

		#region Private Field

		/** <summary>In/Outアニメーションコンポーネントが格納されたリスト</summary> */
		private List<UI_InOut> inouts = new List<UI_InOut>();

		/** <summary>状態によって、コントロールするInで呼ぶアニメーションコンポーネントのリスト</summary> */
		private Dictionary<TKey,List<UI_InOut>> controlTargets = new Dictionary<TKey,List<UI_InOut>>();

		/** <summary>現在のキー</summary> */
		private TKey curKey_ = default(TKey);

		#endregion

		#region Public Method

		/**
		 * <summary>
		 * コントロールターゲットを設定します
		 * </summary>
		 * <param name="key">状態キー</param>
		 * <param name="anims">in/out animation</param>
		 */
		public void SetControlTarget(TKey key,params UI_InOut[] anims) {
			// 状態を識別するキーとアニメーションをセットにして保持
			this.controlTargets.Add(key,new List<UI_InOut>(anims));

			// 管理要素を追加
			this.inouts.AddRange(
				anims.Where( anim => { return !this.inouts.Contains(anim); } )
			);
		}

		/**
		 * <summary>
		 * 状態を切り替えるメソッドです
		 * 状態の切り替えは、登録したアニメーションの切り替えと同一です
		 * </summary>
		 * <param name="eState">状態</param>
		 */
		public void Change(TKey eState) {

			// 現在の状態を記憶しておく
			this.curKey_ = eState;

			// 状態が登録されているか
			List<UI_InOut> targets;
			// For an unregistered key nothing animates, but curKey_ is already updated and the
			// callback still fires. Example: with A→{x} and B→{x,y}, after Change(B), Change(A)
			// skips x (already In), sends y Out and deactivates y's GameObject straight away.
			if( this.controlTargets.TryGetValue(eState,out targets) ) {
				// 登録されている全てのアニメーションコンポーネントに対して
				foreach (var inout in this.inouts){

					// コンポーネントがnullだったら
					if( inout == null ) { continue; }

					// 割って入るアニメーションに含まれているか？
					UI_InOut.ANIMATION state = targets.Contains(inout) ?
							UI_InOut.ANIMATION.In : UI_InOut.ANIMATION.Out;

					// 現在のアニメーション状態を取得して、同じだったら飛ばす
					if( inout.animation_state == state ) { continue; }

					// アニメーション状態をセット
					inout.ChangeInOut(state);

					// 画面外アニメーションだったらセットしたゲームオブジェクトを非表示
					if( state == UI_InOut.ANIMATION.Out ) {
						// アニメーションアタッチゲームオブジェクトを非アクティブに
						inout.gameObject.SetActive(false);
					}
				}
			}

			// 状態が変化した時のコールバックが登録されていたら
			if( this.setChangeCallback != null ) {

				// 状態キーを渡して、コールバックを呼び出す
				this.setChangeCallback(eState);
			}

		}

		#endregion
	}
}
