/*
 * Intro scene: before the logo it hides the sound download object, shows the first download object
 * and passes SoundMgr's download mode to IntroMgr, then loads the intro background. On resuming
 * from pause it pushes the current scene and re-enters the intro.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using scene;

/// <summary>
/// イントロロゴ管理
/// </summary>
public class Intro : SceneBaseBehaviour
{
    public GameObject DownloadSound;
    public GameObject DownloadFirst;
	private UI_InOut	inout_dlsound;

	// ------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
	}

	// ------------------------------------------------------------------------
	// ロゴ表示開始前にダウンロード（サウンド、アセット最新化）選択の表示
	protected override IEnumerator PreStart()
	{
		DownloadSound.SetActive(false);
		dispDownloadFirst();

		// ダウンロードモード設定
		ServiceLocator<IntroMgr>.Instance.setDownloadSoundMode(ServiceLocator<SoundMgr>.instance.downloadMode);

		yield return null;
	}

	// ------------------------------------------------------------------------
	// ロゴ表示
	protected override IEnumerator PostStart()
	{
		//イントロ背景
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Intro00", "Bg_Intro00/Bg_Intro00", this);
		yield return null;
	}

    private void dispDownloadFirst()
    {
        DownloadFirst.SetActive(true);
	}
	
	private void hideDownloadFirst()
	{
		DownloadFirst.SetActive(false);
	}

	/// <summary>
	/// Only a resume (pauseStatus false) restarts the intro scene; pausing itself only logs.
	/// </summary>
	private void OnApplicationPause( bool pauseStatus )
	{
		Dbg.Log("Intro.OnApplication_Pasuse:"+pauseStatus);
		if(pauseStatus == false)
		{
			TSingleton<SimpleSceneMgr>.SafeInstance.pushNowAndChange((int)scene.SCENE_ID.SCENE_INTRO);
		}
	}
}
