/*
 * A row in the fame confirmation window that shows a card icon with its fame before and after.
 * Awake loads the icon under cardIconLink. updateItem returns false until that load has finished
 * or when the unique id is 0. OnDestroy destroys the loaded icon object.
 */
using UnityEngine;
using ui.common;

public class EvoFusionFameConfirmItem : INSMonoBehaviour
{
	// カードアイコンリンクポジション
	[SerializeField]
	private Transform cardIconLink = null;

	// 減少名声
	[SerializeField]
	private UILabel beforeFame = null;

	// 変化名声
	[SerializeField]
	private UILabel afterFame = null;

	// カードアイコン
	private CardIcon20_00 cardIcon = null;

	/// <summary>
	/// 初期化
	/// </summary>
	protected void Awake()
	{
		UIMgr.create2DAsync("Card/Card20_00", cardIconLink, delegate(GameObject go)
		{
			if (go == null) return;
			
			CardIcon20_00[] icon = go.GetComponentsInChildren<CardIcon20_00>(true);
			if (icon != null && icon.Length > 0)
			{
				cardIcon = icon[0];
			}

			// Colliders are gathered from the whole row after the icon is attached, so the icon's
			// own colliders are disabled too.
			Collider[] colliders = this.gameObject.GetComponentsInChildren<Collider>();
			foreach(Collider item in colliders)
			{
				item.enabled = false;
			}

			if (cardIcon != null)
			{
				cardIcon.viewMode = CardIcon20_00.ViewMode.None;
			}
		}	, this);
	}

	/// <summary>
	/// たまにCardIcon20_00のDestroyが呼ばれていない？
	/// のでひっさげとくとする
	/// </summary>
	protected override void OnDestroy()
	{
		if (cardIcon != null)
		{
			Destroy(cardIcon.gameObject);
			cardIcon = null;
		}

		base.OnDestroy();
	}

	/// <summary>
	/// アイテム更新
	/// </summary>
	public bool updateItem(long uniqueID, int beforeFame, int afterFame)
	{
		// 初期化済みか
		if (cardIcon == null)
		{
			return false;
		}
		
		// 無効値が渡されていないか
		if (uniqueID == 0)
		{
			return false;
		}
		
		cardIcon.setDataFromUniqID(uniqueID);
		cardIcon.setSelectIconVisible(false);
		
		this.beforeFame.text = beforeFame.ToString();
		this.afterFame.text = afterFame.ToString();

		return true;
	}
}
