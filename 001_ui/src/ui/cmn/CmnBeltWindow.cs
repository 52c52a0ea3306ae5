/*
 * Belt-shaped popup that lasts only while its Animation plays. Update checks the Animation
 * component each frame; once it has stopped, it raises onCloseFunc and destroys itself if
 * attr_DeletedWithAnimationEnd was set. It also destroys itself when the scene manager signals a
 * scene transition. OnDestroy raises onDestroyFunc however the object was destroyed.
 */
using System;
using UnityEngine;

//===========================================================
// アニメーション再生中だけ表示される帯状のポップ
//===========================================================
namespace ui.cmn
{
	public class CmnBeltWindow : INSMonoBehaviour
	{
		//-------------------------------------------------------------
		// Inspector設定

		[SerializeField]
		protected UILabel bodyText;

		//-------------------------------------------------------------
		// public メンバー変数

		public event Action onCloseFunc;
		public event Action onDestroyFunc;

		bool _deletedWithAnimationEnd;

		// アニメーション終了時に削除するか
		public bool attr_DeletedWithAnimationEnd
		{
			set
			{
				_deletedWithAnimationEnd = value;
			}
			private get
			{
				return _deletedWithAnimationEnd;
			}
		}


		//-------------------------------------------------------------
		// protected,private メンバー関数

		private void Awake()
		{
			TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback += this.OnSceneChange;
		}

		protected override void OnDestroy()
		{
			// Unsubscribes from the singleton so the destroyed instance is not called on the next
			// transition.
			TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= this.OnSceneChange;
			//--------------------
			// インスタンス破棄時に残っていたコールバックを発火する
			if( onDestroyFunc != null )
			{
				onDestroyFunc();
			}

			base.OnDestroy();
		}
		
		// Update is called once per frame
		private void Update()
		{
	    	if(!gameObject.GetComponent<Animation>().isPlaying)
	    	{
				// Raised on every frame in which the animation is not playing, until the object is
				// destroyed.
				if( onCloseFunc != null )
				{
					onCloseFunc();
				}

				if( attr_DeletedWithAnimationEnd )
				{
					Destroy(gameObject);
				}
	    	}
		}
		
		public virtual void SetText(string a_string)
		{
			this.bodyText.text = a_string;
		}

		// シーン遷移時は破棄する
		protected void OnSceneChange()
		{
			Destroy(this.gameObject);
		}
	}
}
