/*
 * Scene behaviour that forwards each frame update and the scene-start notification to
 * StoryMgr.update, and exposes the background texture.
 */
using UnityEngine;

public class Story : TSceneBaseBehaviourSingleton<Story>
{
	/// 背景画像
	[SerializeField]
	private UITexture m_bg_img;
	public UITexture BGImage { get { return m_bg_img; } }

	// 更新
	protected override void OnUpdate()
	{
		if( StoryMgr.Instance != null ){
			StoryMgr.Instance.update();
		}
	}

	public override void notifyBeginScene() {
		StoryMgr.Instance.update();
	}
}
