/*
 * Drives one portrait slot of the cut-in. Initilaze must run before use: it prepares the image,
 * subscribes OnLoadEnd to the image's load notification, and creates hidden slide-start and
 * slide-end effects under linkEffect. LoadImage stores a one-shot callback that fires either right
 * away, when the ID is already loaded or no load starts, or later through notifyLoadEnd. The slide
 * methods play movement animations and show the start effect on inward slides. A disabled image
 * suppresses both effects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バーストカットインのアイテム
/// </summary>
public class BurstCutinItem : INSMonoBehaviour
{
	/// <summary>
	/// The In values end at the centre and the Out values start there; None maps to no animation
	/// name.
	/// </summary>
	public enum AnimSlide
	{
		None, InFromTopToCenter, OutFromCenterToBottom, InFromBottomToCenter, OutFromCenterToTop
	}
	private readonly string ANIM_FROM_TOP_TO_CENTER = "Battle_BurstCutinItem_In_00";
	private readonly string ANIM_FROM_CENTER_TO_BOTTOM = "Battle_BurstCutinItem_Out_00";

	private readonly string ANIM_FROM_BOTTOM_TO_CENTER = "Battle_BurstCutinItem_In_10";
	private readonly string ANIM_FROM_CENTER_TO_TOP = "Battle_BurstCutinItem_Out_10";

	[SerializeField] private Animation animSlide = null;
	[SerializeField] private ui.common.BuddyImage image = null;
	[SerializeField] private Transform linkEffect = null;
	[SerializeField] private GameObject baseSprite = null;

	protected System.Action loadEndCallback = null;
	protected GameObject fxSlideStart;
	protected GameObject fxSlideEnd;

	protected List<SoundData2D> soundList = new List<SoundData2D>();

	///<summary>終了時処理</summary>
	protected override void OnDestroy()
	{
		// 音解放
		ClearSound();

		// エフェクト
		if (fxSlideStart != null)
		{
			Object.Destroy(fxSlideStart);
			fxSlideStart = null;
		}
		if (fxSlideEnd != null)
		{
			Object.Destroy(fxSlideEnd);
			fxSlideEnd = null;
		}

		// Unsubscribed before release so a late load notification cannot reach a destroyed item.
		image.notifyLoadEnd -= OnLoadEnd;
		image.release();
		base.OnDestroy();
	}
	/// <summary> 初期化 </summary>
	public void Initilaze()
	{
		image.initialize(30);
		image.notifyLoadEnd += OnLoadEnd;

		if (TSingleton<EffectMgr>.instance != null)
		{
			if (fxSlideStart != null)
			{
				Object.Destroy(fxSlideStart);
				fxSlideStart = null;
			}
			// Both effects are created inactive and shown only by PlaySlideStartEffect or
			// PlaySlideEndEffect.
			TSingleton<EffectMgr>.instance.create2D("ef_Btl_BurstCutin_00", linkEffect, 0f, (GameObject _fx) =>
			{
				if (_fx == null)
				{
					return;
				}
				fxSlideStart = _fx;
				fxSlideStart.transform.localScale = new Vector3(1f, 1f, 1f);
				fxSlideStart.transform.localPosition = Vector3.zero;
				_fx.SetActive(false);
			});

			if (fxSlideEnd != null)
			{
				Object.Destroy(fxSlideEnd);
				fxSlideEnd = null;
			}
			TSingleton<EffectMgr>.instance.create2D("ef_Btl_BurstCutin_01", linkEffect, 0f, (GameObject _fx) =>
			{
				if (_fx == null)
				{
					return;
				}
				fxSlideEnd = _fx;
				fxSlideEnd.transform.localScale = new Vector3(1f, 1f, 1f);
				fxSlideEnd.transform.localPosition = Vector3.zero;
				_fx.SetActive(false);
			});
		}
	}

	/// <summary>
	/// 
	/// 画像読み込み
	/// 
	/// </summary>
	/// <param name="_id">キャラクターID</param>
	/// <param name="_callBack">読み込み終了通知コールバック（コールバックで通知が終わる前に他の設定をした場合の動作は保証しません）</param>
	public void LoadImage(int _id, System.Action _callBack)
	{
		// アニメーションを初期位置にセットしておく
		animSlide.gameObject.transform.localPosition = new Vector3(0f, 2000f, 0f);

		// コールバック設定
		loadEndCallback = _callBack;

		// 現在読み込み中の画像と同じなら、読み込みなし
		if (image.isValid() && _id == image.buddyCsvData.id)
		{
			// Re-requesting the loaded ID skips reloading but still reports completion, so the
			// owner's count still advances.
			OnLoadEnd();
			return;
		}

		// エフェクトを非表示にする
		if (fxSlideEnd != null)
		{
			fxSlideEnd.SetActive(false);
		}
		if (fxSlideStart != null)
		{
			fxSlideStart.SetActive(false);
		}


		image.enabled = true;
		// A false result means no load was started, so the image is disabled and completion is
		// reported directly. The disabled image then suppresses this item's effects.
		bool isLoadType = image.setDataFromID(_id);

		// 読み込みが行われない場合
		if (isLoadType == false)
		{
			// 以上の場合、明示的にロード用コールバックを呼ぶ
			image.enabled = false;
			OnLoadEnd();
		}
	}

	/// <summary>
	/// スライドアニメーションを指定して再生
	/// </summary>
	public void PlaySlide(AnimSlide type)
	{
		// Only inward slides that end at the centre also trigger the start effect.
		bool insideCenter = type == AnimSlide.InFromTopToCenter || type == AnimSlide.InFromBottomToCenter;

		// For None, animName stays empty and is still passed to Play.
		string animName = string.Empty;
		switch(type)
		{
			case AnimSlide.InFromTopToCenter:
				animName = ANIM_FROM_TOP_TO_CENTER;
				break;
			case AnimSlide.InFromBottomToCenter:
				animName = ANIM_FROM_BOTTOM_TO_CENTER;
				break;
			case AnimSlide.OutFromCenterToBottom:
				animName = ANIM_FROM_CENTER_TO_BOTTOM;
				break;
			case AnimSlide.OutFromCenterToTop:
				animName = ANIM_FROM_CENTER_TO_TOP;
				break;
		}
		animSlide.Play(animName);
		if (insideCenter)
		{
			PlaySlideStartEffect();
		}
	}
	/// <summary>
	/// Strings other than the four listed map to None.
	/// </summary>
	public void PlaySlideStr(string type)
	{
		AnimSlide a = AnimSlide.None;
		switch(type)
		{
			case "InFromTop":
				a = AnimSlide.InFromTopToCenter;
				break;
			case "InFromBottom":
				a = AnimSlide.InFromBottomToCenter;
				break;
			case "OutToBottom":
				a = AnimSlide.OutFromCenterToBottom;
				break;
			case "OutToTop":
				a = AnimSlide.OutFromCenterToTop;
				break;
		}
		PlaySlide(a);
	}

	/// <summary>
	/// スライド開始エフェクトを再生する
	/// </summary>
	public void PlaySlideStartEffect()
	{
		// A slot whose image was disabled in LoadImage shows no effect.
		if (image.enabled == false)
		{
			return;
		}

		if (fxSlideStart != null)
		{
			fxSlideStart.SetActive(true);
		}
	}

	/// <summary>
	/// スライド終了エフェクトを再生する
	/// </summary>
	public void PlaySlideEndEffect()
	{
		if (image.enabled == false)
		{
			return;
		}

		if (fxSlideEnd != null)
		{
			fxSlideEnd.SetActive(true);
		}
	}

	/// <summary>
	/// ボイスを再生する
	/// </summary>
	public void PlayVoice(float _delay = 1.0f)
	{
		// 前回の音を止める
		ClearSound();

		// An item that never got data plays nothing, after first stopping its previous voice.
		if (image.buddyCsvData == null) return;

		// Only the voice at index 3 of the loaded data is played, after _delay; the handle is kept
		// so ClearSound can release it later.
		SoundData2D soundData = Sound.onShotVoice(image.buddyCsvData.voices[3], _delay);
		if (soundData != null)
		{
			soundList.Add(soundData);
		}
	}


	/// <summary>
	/// 読み込み終了時の処理
	/// </summary>
	protected void OnLoadEnd()
	{
		// Same copy-and-clear pattern as the owner, so each LoadImage reports at most once.
		System.Action endCallback = loadEndCallback;
		loadEndCallback = null;
		if (endCallback != null)
		{
			endCallback();
		}
	}

	/// <summary> 音解放 </summary>
	protected void ClearSound()
	{
		// Releases handles from the front until the list is empty.
		while (0 < soundList.Count)
		{
			soundList[0].release();
			soundList.RemoveAt(0);
		}
	}
}
