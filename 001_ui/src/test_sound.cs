/*
 * Sound test scene that applies category volumes and plays or stops BGM, sound effects and voices
 * through Sound, using IDs and volumes set in the inspector.
 */
using UnityEngine;

public class test_sound : SceneBaseBehaviour
{
	public int bgm_id;

	public int se_id;

	public int voice_id;

	public float bgm_category_vol = 1f;

	public float se_category_vol = 1f;

	public float voice_category_vol = 1f;

	public float se_vol = 1f;

	public float voice_vol = 1f;

	private void onApplyCategoryVolume()
	{
		Sound.setVolumeBGM(bgm_category_vol);
		Sound.setVolumeSE(se_category_vol);
		Sound.setVolumeVoice(voice_category_vol);
	}

	private void onPlayBGM()
	{
		// The second argument is 2f in both the play and the stop call.
		Sound.changeBGM(bgm_id, 2f);
	}

	private void onStopBGM()
	{
		// Stopping asks for BGM id -1.
		Sound.changeBGM(-1, 2f);
	}

	private void onPlaySE()
	{
		Sound.onShotSE(se_id, se_vol);
	}

	private void onPlayVoice()
	{
		Sound.onShotVoice(voice_id, voice_vol);
	}
}
