/*
 * Fills one row of the challenge result list from the static challenge_results array, indexed by
 * the row's dataIndex. updateItem first sets itemCount from the result's conditions. It then grows
 * the pool of category lines cloned from a hidden template, stretches the row and its background
 * to fit the extra lines, and recenters the clear icon. Last, it writes the name, the icons and
 * the text for each condition. challenge_results must be set before any row updates, as
 * ChallengeResultWindow does.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeResultListItem : ui.common.DynamicListItem
{
	[SerializeField]
	private UILabel				challengeNameLbl;
	[SerializeField]
	private UISprite			challengeNumberIcon;
	[SerializeField]
	private GameObject			clearBaseObject;
	[SerializeField]
	private UISprite			clearIcon;
	[SerializeField]
	private UISprite			judgeIcon;
	[SerializeField]
	private Animation			judgeIconAnimation;
	[SerializeField]
	private UISprite			itemBaseSprite;
	[SerializeField]
	private ChallengeResultCategoryItem	categoryTarget;

	[SerializeField]
	private int					targetHeight;
	[SerializeField]
	private int					itemOffset;

	private int					defaultHeight;
	private int					itemCount;

	private ChallengeResultCategoryItem[]	categoryItems;

	private Vector3				baseClearIconPos;

	private readonly string CHALLENGE_NUMBER_SPRITE_FMT	= "Cmn_ChallengeStar_{0:d2}_{1:d2}";
	private readonly string JUDGE_SPRITE_FMT			= "Cmn_ChallengeFont{0:d2}";

	public static proto.ChallengeResultInfo[] challenge_results = null;

	protected override void Awake()
	{
		categoryTarget.gameObject.SetActive(false);

		// adjustSize writes the row size into this scale, so its starting y is kept as the height
		// of a one-line row.
		defaultHeight = (int)itemBaseSprite.transform.localScale.y;
		baseClearIconPos = clearBaseObject.transform.localPosition;

		base.Awake();
	}

	protected override bool updateItem()
	{
		//呼出の前後でm_count(itemCount)が変更されるのでここでコンディション数を設定
		if (challenge_results != null && challenge_results[dataIndex].conditions != null && challenge_results[dataIndex].result_type != (int)CHALLENGE_TYPE_RESULT.FAILED)
		{
			itemCount = challenge_results[dataIndex].conditions.Length;
		}
		else
		{
			itemCount = 0;
		}

		createCategoryItem();

		adjustSize();
		adjustClearIcon();

		setCategoryParam();

		return base.updateItem();
	}

	/// <summary>
	/// Category lines are only added, never removed. Each new one sits (targetHeight + itemOffset)
	/// * its index in categoryItems below the template.
	/// </summary>
	private void createCategoryItem()
	{
		if (itemCount <= 0)
			return;

		List<ChallengeResultCategoryItem> items = new System.Collections.Generic.List<ChallengeResultCategoryItem>();

		int crate_cnt = itemCount - (categoryItems == null ? 0 : categoryItems.Length);
		if (categoryItems != null)
			items.AddRange(categoryItems);

		for (int i = 0; i < crate_cnt; ++i)
		{
			var item = new ChallengeResultCategoryItem();
			item = Instantiate(categoryTarget);
			item.gameObject.SetActive(true);

			GameObject itemObj = item.gameObject;

			GameObjectMgr.setTransform(ref itemObj,categoryTarget.gameObject.transform.parent, true, true);

			Vector3 pos = categoryTarget.gameObject.transform.localPosition;
			// Lines stack below the template by their position in the list. With targetHeight 40
			// and itemOffset 4, the third line sits 88 units down.
			pos.y -= (targetHeight + itemOffset) * items.Count;

			item.gameObject.transform.localPosition = pos;

			items.Add(item);
		}

		categoryItems = items.ToArray();
	}

	private void setCategoryParam()
	{
		var result_info = challenge_results[dataIndex];

		var result_type		= (CHALLENGE_TYPE_RESULT)result_info.result_type;

		bool is_cleared		= result_type != CHALLENGE_TYPE_RESULT.FAILED;

		challengeNameLbl.text = result_info.message;

		// The star sprite name is built from the one-based index plus 0 for cleared or 1 for
		// failed. So the third result, if cleared, uses Cmn_ChallengeStar_03_00.
		challengeNumberIcon.spriteName = string.Format(	CHALLENGE_NUMBER_SPRITE_FMT,
														(dataIndex + 1),
														is_cleared ? 0 : 1);

		// The clear icon shows for every type except FAILED and the judge icon for every type
		// except CLEARED, so any other type shows both.
		clearIcon.gameObject.SetActive(result_type != CHALLENGE_TYPE_RESULT.FAILED);
		judgeIcon.gameObject.SetActive(result_type != CHALLENGE_TYPE_RESULT.CLEARED);

		judgeIcon.spriteName = string.Format(JUDGE_SPRITE_FMT,
												is_cleared ? 1 : 2);

		judgeIconAnimation.enabled  = is_cleared;

		if (categoryItems == null)
			return;

		// Lines with no matching condition keep the text they had before.
		for (int i = 0; i < categoryItems.Length; ++i)
		{
			if (result_info.conditions != null && result_info.conditions.Length > i)
				categoryItems[i].SetParam(result_info.conditions[i]);
		}
	}

	private void adjustSize()
	{
		var size = this.size;
		size.y = defaultHeight;

		// Example: defaultHeight 100, itemCount 3, targetHeight 40 and itemOffset 4 give 100 +
		// 2*44 = 188.
		if (categoryItems != null && categoryItems.Length > 1 && itemCount > 1)
			size.y += (itemCount - 1) * (targetHeight + itemOffset);

		itemBaseSprite.transform.localScale = this.size = this.hitsize = size;
	}

	private void adjustClearIcon()
	{
		// Resetting first keeps a reused row from shifting further on each update.
		clearBaseObject.transform.localPosition = baseClearIconPos;
		if (itemCount <= 1)
			return ;
		
		var pos = baseClearIconPos;
		// The icon moves down by half the added height: three lines with 40 and 4 give 88/2 = 44.
		pos.y -= (targetHeight + itemOffset) * (itemCount - 1) / 2;
		clearBaseObject.transform.localPosition = pos;
	}
}
