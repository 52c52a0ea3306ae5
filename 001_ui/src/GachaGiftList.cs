/*
 * Shows gift items in one horizontal row: if they all fit inside m_size.x, the arrow buttons are
 * hidden and the row is centred; otherwise base scrolling runs and each button shifts the target
 * by one m_im_w.
 */
using UnityEngine;

/// <summary>
/// ガチャ天井特典リスト.
/// </summary>
public class GachaGiftList : ui.common.DynamicList
{
	//左右ボタンをの表示非表示
	//アイテムが一列の場合追加する

	//-- Field --
	[SerializeField]
	private GameObject rightGiftButton;
	[SerializeField]
	private GameObject leftGiftButton;

	// Update is called once per frame
	protected override void Update () {
		//アイテムが一列の場合は左右ボタン非表示
		var isListMax = m_size.x - m_im_w * m_item_count > 0;

		rightGiftButton.SetActive(!isListMax);
		leftGiftButton.SetActive(!isListMax);

		if (isListMax)
		{
			//クリス感の具合が超しづらいようTargetをいじらせていただきました
			if (this.getScrollPos().x == 0)
			{
				// Centres the row by shifting it half the spare width, and only while the scroll x
				// is 0. For example, m_size.x 600, m_im_w 100 and 4 items leave 200 spare, giving
				// x = 100.
				setTarget(new Vector3((m_size.x - m_im_w * m_item_count) / 2f, 0f, 0f), false, false);
			}
		}
		else
		{
			base.Update();
		}
	}

	//左ボタン
	private void OnLeftGiftButton(GameObject _)
	{
		var target = this.getScrollPos() + new Vector3(m_im_w, 0f, 0f);

		this.setTarget(target, true, true);
	}

	//右ボタン
	private void OnRightGiftButton(GameObject _)
	{
		var target = this.getScrollPos() + new Vector3(-m_im_w, 0f, 0f);

		this.setTarget(target, true, true);
	}
}
