/*
 * Builds a burst cut-in of up to five character portraits. Awake clones five items, parks them in
 * the odd layout's slots, and starts the background and slide-end effects. LoadImage picks the
 * even or odd slot layout from the count of positive IDs, moves the items into that layout and
 * starts every item's load, and OnLoadItemEnd counts completions until the caller's callback fires
 * once. PlaySlideOut reuses the animation index that PlaySlideIn picked at random, so PlaySlideIn
 * must run first. Animation events reach OnSlideAnimPlay, which turns slot names into item indices
 * through whichever layout root is active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using animation_event;

/// <summary>
/// Burstカットイン管理クラス
/// </summary>
public class BurstCutin : INSMonoBehaviour
{
	/// <summary>
	/// Fixed slot count: the items array, every loop over it, and the five LoadImage parameters all
	/// assume exactly five portraits.
	/// </summary>
	private const int ITEM_MAX = 5;
	private readonly string ANIM_FADE_IN_NAME = "Battle_BurstFade_In_00";
	private readonly string ANIM_FADE_OUT_NAME = "Battle_BurstFade_Out_00";
	/// <summary>
	/// Filled with animIdxs values formatted to two digits, so a value of 3 gives
	/// "Battle_BurstCutin_In_03"; the out name below uses the same index so in and out animations
	/// pair up.
	/// </summary>
	private readonly string ANIM_SLIDE_IN_NAME = "Battle_BurstCutin_In_{0:d2}";
	private readonly string ANIM_SLIDE_OUT_NAME = "Battle_BurstCutin_Out_{0:d2}";

	// Item
	[SerializeField] private Animation fadeAnim = null;
	[SerializeField] private Animation cutinAnim = null;
	/// <summary>
	/// Candidate suffixes for the slide animation names, one picked at random per PlaySlideIn.
	/// </summary>
	[SerializeField] private int[] animIdxs = null;
	[SerializeField] private EvenNumberObj evenNumberObj = null;
	[SerializeField] private OddNumberObj oddNumberObj = null;

	[SerializeField] private BurstCutinItem itemOriginal = null;
	/// <summary>
	/// Filled once in Awake; slots become null only after ReleaseItem, which is why later loops
	/// check for null.
	/// </summary>
	private BurstCutinItem[] items = new BurstCutinItem[ITEM_MAX];
	[SerializeField] private Transform linkSlideEffect = null;
	[SerializeField] private Transform linkBgEffect = null;
	[SerializeField] private WidgetChildColorChange fadeGameObj = null;

	/// <summary> 演出に利用するアニメーションのインデックス </summary>
	private int playAnimIdx = 0;
	/// <summary> 読み込むアイテムの数 </summary>
	private int loadCount = 0;
	/// <summary> ロード終了時のコールバック </summary>
	private System.Action loadEndCallback = null;
	/// <summary> スライド終了時のエフェクト </summary>
	private GameObject fxSlideEnd = null;
	/// <summary> 背景エフェクト </summary>
	private GameObject fxBg = null;

	/// <summary> 最初に1回だけ呼ばれる </summary>
	protected void Awake()
	{
		// 画像リストを生成
		for (int cnt = 0; cnt < ITEM_MAX; cnt++)
		{
			// インスタンス、親設定
			BurstCutinItem item = Instantiate(itemOriginal);
			GameObject itemObj = item.gameObject;
			item.Initilaze();

			itemObj.SetActive(true);
			// Each item starts under the odd layout's slot of the same index; LoadImage re-parents
			// it later.
			GameObjectMgr.setTransform(ref itemObj, oddNumberObj.GetLink(cnt));

			items[cnt] = item;
		}

		// 初期設定
		fadeGameObj.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

		// バースト背後のエフェクト
		if (linkBgEffect != null && TSingleton<EffectMgr>.instance != null)
		{
			if (fxBg != null)
			{
				Object.Destroy(fxBg);
				fxBg = null;
			}

			// Loaded asynchronously, so fxBg stays null until the callback runs; a null result
			// leaves no background effect.
			TSingleton<EffectMgr>.instance.create2DAsync("ef_Cmn_TranceBG00", linkBgEffect, 0f, (GameObject _obj) =>
			{
				if (_obj == null)
				{
					return;
				}

				fxBg = _obj;
				fxBg.transform.localScale = new Vector3(1f, 1f, 1f);
				fxBg.transform.localPosition = Vector3.zero;

				RymFxChildColorChange colorChange = linkBgEffect.GetComponent<RymFxChildColorChange>();
				if (colorChange != null)
				{
					// エフェクトをむりやりはめ込んでいるため、このスクリプトが動くわけではない
					colorChange.updateFxList(true, true);
				}
			});
		}

		// カットインスライド終了時のエフェクト
		if (linkBgEffect != null && TSingleton<EffectMgr>.instance != null)
		{
			if (fxSlideEnd != null)
			{
				Object.Destroy(fxSlideEnd);
				fxSlideEnd = null;
			}

			// The slide-end effect is created hidden and stays hidden until PlaySlideEndEffect.
			TSingleton<EffectMgr>.instance.create2D("ef_Btl_BurstCutin_02", linkSlideEffect, 0f, (GameObject _fx) =>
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

	/// <summary> 最後に1回だけ呼ばれる </summary>
	protected override void OnDestroy()
	{
		// アイテム解放
		ReleaseItem();

		// エフェクト
		if (fxBg != null)
		{
			Object.Destroy(fxBg);
			fxBg = null;
		}
		if (fxSlideEnd != null)
		{
			Object.Destroy(fxSlideEnd);
			fxSlideEnd = null;
		}

		// 継承元呼び出し
		base.OnDestroy();
	}

	/// <summary>
	/// 画像読み込み
	/// </summary>
	/// <param name="_num1">一人目のID</param>
	/// <param name="_num2">二人目のID</param>
	/// <param name="_num3">三人目のID</param>
	/// <param name="_num4">四人目のID</param>
	/// <param name="_num5">五人目のID</param>
	/// <param name="_endCallBack">ロード終了時のコールバック</param>
	public void LoadImage(int _num1, int _num2, int _num3, int _num4, int _num5, System.Action _endCallBack)
	{
		// 引数を配列に格納(ゼロ要素のデータを削除)
		int[] ids = new int[] { _num1, _num2, _num3, _num4,_num5 };
		// Zero IDs are dropped, so for (101, 0, 205, 0, 0) ids becomes {101, 205} and num is 2.
		ids = ids.Where(n => n != 0).ToArray();
		int num = ids.Count<int>(v => v > 0);

		NumberObjBase numberObj = null;

		// An even count, including zero, selects the four-slot even layout, and an odd count the
		// five-slot layout; the other root is hidden so OnSlideAnimPlay can tell which one is
		// live.
		if (num % 2 == 0)
		{
			numberObj = evenNumberObj;
			oddNumberObj.SetActive(false);
		}
		else
		{
			numberObj = oddNumberObj;
			evenNumberObj.SetActive(false);
		}

		numberObj.SetActive(true);

		// コールバック作成
		loadEndCallback = _endCallBack;

		// アイテムをロードするカウントを保存
		loadCount = num;


		// Hides the end effect left over from a previous cut-in so it reappears only through
		// PlaySlideEndEffect.
		if (fxSlideEnd != null)
		{
			fxSlideEnd.SetActive(false);
		}

		// 引数とカウントの数から画像情報読み込み
		for (int cnt = 0; cnt < ITEM_MAX; cnt++)
		{
			// The even layout has no slot for index 4, so that item gets a null link and keeps its
			// previous parent.
			Transform link = numberObj.GetLink(cnt);

			GameObject itemGameObj = items[cnt].gameObject;
			itemGameObj.SetActive(true);

			// アイテムを表示状態の親の子に移動する
			if (link != null)
			{
				GameObjectMgr.setTransform(ref itemGameObj, link);
			}
			
			// num以上は0で初期化させて表示させないようにする
			int id = 0;
			// Items beyond the real count get ID 0. In the {101, 205} example, items 0 and 1 load
			// 101 and 205 into LeftCenter and RightCenter, and items 2 to 4 get 0.
			if (cnt < num)
			{
				id = ids[cnt];
			}

			// All five items report back, but only num completions are counted before the callback
			// fires.
			items[cnt].LoadImage(id, OnLoadItemEnd);
		}
	}

	/// <summary> フェードイン演出 </summary>
	public void PlayFadeIn()
	{
		// アニメーション開始
		fadeAnim.Play(ANIM_FADE_IN_NAME);
	}

	/// <summary> フェードアウト演出 </summary>
	public void PlayFadeOut()
	{
		// アニメーション開始
		fadeAnim.Play(ANIM_FADE_OUT_NAME);
	}

	/// <summary> スライドイン演出 </summary>
	public void PlaySlideIn()
	{
		// 演出に利用するアニメーションをランダムに決める
		playAnimIdx = Random.Range(0, animIdxs.Length);

		// アニメーション開始
		cutinAnim.Play(string.Format(ANIM_SLIDE_IN_NAME, animIdxs[playAnimIdx]));
	}

	/// <summary> スライドアウト演出 </summary>
	public void PlaySlideOut()
	{
		// アニメーション開始
		cutinAnim.Play(string.Format(ANIM_SLIDE_OUT_NAME, animIdxs[playAnimIdx]));
	}

	/// <summary> スライドインエフェクト演出 </summary>
	public void PlaySlideEndEffect()
	{
		// Shows the shared end effect and asks every remaining item for its own end effect; items
		// whose image is disabled skip theirs.
		if (fxSlideEnd != null)
		{
			fxSlideEnd.SetActive(true);
		}
		foreach (BurstCutinItem item in items)
		{
			if (item == null)
			{
				continue;
			}
			item.PlaySlideEndEffect();
		}
	}

	/// <summary>
	/// ボイス再生
	/// </summary>
	public void PlayVoice(float _delay = 1.0f)
	{		
		// The delay is passed to every item unchanged, so all voices are scheduled with the same
		// offset.
		for (int i = 0; i < ITEM_MAX; i++)
		{
			if (items[i] != null)
			{
				// 各キャラのボイスを再生
				items[i].PlayVoice(_delay);
			}
		}
	}

	/// <summary> アイテム解放 </summary>
	protected void ReleaseItem()
	{
		// Destroying each item component runs its OnDestroy cleanup of sound, effects and image,
		// and nulling the slot keeps later loops from touching it.
		for (int cntItem = 0; cntItem < ITEM_MAX; cntItem++)
		{
			if (items[cntItem] != null)
			{
				Object.Destroy(items[cntItem]);
				items[cntItem] = null;
			}
		}
	}

	/// <summary> アイテムロード終了時 </summary>
	protected void OnLoadItemEnd()
	{
		// Extra completions past num push the counter below zero; the callback was already
		// cleared, so nothing fires twice.
		loadCount--;
		// 全てのアイテムのロードが終了した場合
		if (loadCount <= 0)
		{
			// Copying and clearing the callback before calling it makes it fire once, even if it
			// starts a new load that reassigns loadEndCallback.
			System.Action endCallback = loadEndCallback;
			loadEndCallback = null;
			if (endCallback != null)
			{
				endCallback();
			}
		}
	}

	/// <summary>
	/// Handles an animation event whose first parameter is the slide type and whose remaining
	/// parameters are slot names. With the odd layout active, ("InFromTop", "Center", "Left")
	/// slides items 0 and 3 in from the top.
	/// </summary>
	public void OnSlideAnimPlay(string command)
	{
		List<string> paramList = AnimationEventDefs.getParamList(command);
		if (paramList.Count < 2) // 最低でも２つは必要
		{
			return;
		}

		NumberObjBase numObj = null;
		// The odd root is checked first; if neither root is active, the event is ignored.
		if (oddNumberObj.ActiveSelf())
		{
			numObj = oddNumberObj;
		}
		else if (evenNumberObj.ActiveSelf())
		{
			numObj = evenNumberObj;
		}

		if (numObj == null)
		{
			return;
		}

		Dbg.Log("OnSlideAnimPlay : " + command);
		string animType = paramList[0];
		//  [0] はアニメタイプだから、実動ターゲットは1から
		for (int cnt = 1; cnt < paramList.Count; cnt++)
		{
			// Names the active layout does not know return -1 and are skipped, as are indices
			// outside the items array.
			int idx = numObj.GetIndex(paramList[cnt]);
			if (0 <= idx && idx < ITEM_MAX)
			{
				items[idx].PlaySlideStr(animType);
			}
		}
	}


	/// <summary>
	/// Shared wrapper around a layout root object; the base versions return no slot and index -1
	/// until a subclass supplies a mapping.
	/// </summary>
	public class NumberObjBase
	{
		[SerializeField]
		private GameObject mainObj;

		public virtual Transform GetLink(int index)
		{
			return null;
		}

		public virtual int GetIndex(string name)
		{
			return -1;
		}

		public bool ActiveSelf()
		{
			return mainObj.activeSelf;
		}

		public void SetActive(bool actives)
		{
			mainObj.SetActive(actives);
		}
	}

	[System.Serializable]
	public class OddNumberObj : NumberObjBase
	{
		[SerializeField]
		private Transform linkLeft;
		[SerializeField]
		private Transform linkLeftCenter;
		[SerializeField]
		private Transform linkCenter;
		[SerializeField]
		private Transform linkRightCenter;
		[SerializeField]
		private Transform linkRight;
		/// <summary>
		/// Index 0 is the centre and later indices alternate outward left then right, so three
		/// portraits fill Center, LeftCenter and RightCenter.
		/// </summary>
		public override Transform GetLink(int index)
		{
			switch (index)
			{
				case 0:
					return linkCenter;
				case 1:
					return linkLeftCenter;
				case 2:
					return linkRightCenter;
				case 3:
					return linkLeft;
				case 4:
					return linkRight;
				default:
					return null;
			}
		}
		/// <summary>
		/// Inverse of GetLink: each slot name returns the index whose item GetLink places there.
		/// </summary>
		public override int GetIndex(string name)
		{

			switch (name)
			{
				case "Center":
					return 0;
				case "LeftCenter":
					return 1;
				case "RightCenter":
					return 2;
				case "Left":
					return 3;
				case "Right":
					return 4;
				default:
					return -1;
			}
		}

	}
	[System.Serializable]
	public class EvenNumberObj : NumberObjBase
	{	
		[SerializeField]
		private Transform linkLeft;
		[SerializeField]
		private Transform linkLeftCenter;
		[SerializeField]
		private Transform linkRightCenter;
		[SerializeField]
		private Transform linkRight;

		/// <summary>
		/// With no centre slot, indices 0 and 1 are the inner pair and 2 and 3 the outer pair;
		/// index 4 has no slot.
		/// </summary>
		public override Transform GetLink(int index)
		{
			switch (index)
			{
				case 0:
					return linkLeftCenter;
				case 1:
					return linkRightCenter;
				case 2:
					return linkLeft;
				case 3:
					return linkRight;
				default:
					return null;
			}
		}
		/// <summary>
		/// "Center" is unknown here and returns -1, so events naming it have no effect in the even
		/// layout.
		/// </summary>
		public override int GetIndex(string name)
		{
			switch (name)
			{
				case "LeftCenter":
					return 0;
				case "RightCenter":
					return 1;
				case "Left":
					return 2;
				case "Right":
					return 3;
				default:
					return -1;
			}
		}
	}
}
