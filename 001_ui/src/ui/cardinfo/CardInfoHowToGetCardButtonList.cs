/*
 * Builds the vertical stack of how-to-get buttons for one acquisition category.
 * SetHowToGetCardInfo initialises on first use, destroys the previous buttons and sets the header
 * sprite from the first entry's type. It then clones the hidden template button once per entry and
 * calls CalcLength, which spaces the clones downward, stretches the frame and passes the extra
 * height to the parent item.
 */
using System.Collections.Generic;
using UnityEngine;
using proto;

namespace ui.cardinfo
{
	//-----------------------------------------------------------------------
	/** 「どこで交換できる？」ボタンリスト登録
	 */
	//-----------------------------------------------------------------------
	public class CardInfoHowToGetCardButtonList : INSMonoBehaviour
	{
		/// <summary>
		/// Vertical distance between consecutive buttons, and also the height the frame and parent
		/// grow by for each button after the first.
		/// </summary>
		[SerializeField] private int spaceButton						= 80;
		[SerializeField] CardInfoHowToGetCardListItem parentItem;					//親のアイテム

		[SerializeField]
		CardInfoHowToGetCardButtonListItem baseBtn;					// ベースのボタン

		[SerializeField]
		GameObject evoTypeFrameObj;								// ボタンの数に応じてスケールを拡張するフレーム

		[SerializeField] UISprite howToTypeSprite;							// "けっとうするとげっとできる！"などのスプライト

		Vector3 button_base_pos;
		

		Transform parentBaseTransform;

		public List<CardInfoHowToGetCardButtonListItem> m_btn_list						= new List<CardInfoHowToGetCardButtonListItem>();	// 入手ボタンのリスト
		Vector3 baseScale;								// ベースにあるボタンを１つ表示した時のフレームの大きさ

		private bool is_init = false;


		public void Init()
		{
			is_init = true;
			this.parentBaseTransform = this.parentItem.gameObject.transform;
			this.button_base_pos = this.baseBtn.transform.localPosition;
			if (this.evoTypeFrameObj != null) baseScale = evoTypeFrameObj.transform.localScale;
			
			// The template is hidden and only its clones are shown; its position and the frame's
			// starting scale are captured first for CalcLength.
			this.baseBtn.gameObject.SetActive(false);
		}

		public float ratioHeghtScale { get{ return evoTypeFrameObj.transform.localScale.y; } }

		// 現在作られているボタンを削除する
		public void ClearButtonItem()
		{
			for (int i = 0; i < m_btn_list.Count; i++)
			{
				GameObject.Destroy(m_btn_list[i].gameObject);
			}
			m_btn_list.Clear();
		}

		// 情報を入れてボタンを作る
		public void SetHowToGetCardInfo(HowToGetCardGetTypeInfo getTypeInfo)
		{
			if (!this.is_init) Init();
			ClearButtonItem();			// ボタンをキレイキレイ

			// Needs a non-empty list; only the first entry picks the header sprite, and
			// UNAVAILABLE or unknown types leave the sprite as it was.
			switch((HOW_TO_GET_CARD_TYPE)getTypeInfo.getCardTypeList[0].type)
			{
				case		HOW_TO_GET_CARD_TYPE.GACHA:
					this.howToTypeSprite.spriteName = "CardInfo_PopFont00";
					break;
				case		HOW_TO_GET_CARD_TYPE.TRADE_SHOP:
					this.howToTypeSprite.spriteName = "CardInfo_PopFont01";
					break;
				case		HOW_TO_GET_CARD_TYPE.TEAMBATTLE:
					this.howToTypeSprite.spriteName = "CardInfo_PopFont02";
					break;
				case		HOW_TO_GET_CARD_TYPE.MISSION:
					this.howToTypeSprite.spriteName = "CardInfo_PopFont03";
					break;
				case		HOW_TO_GET_CARD_TYPE.UNAVAILABLE:
				default:
					//NOP
					break;
			}
			// 情報を解析してボタンを登録する

			for (int cnt = 0; cnt < getTypeInfo.getCardTypeList.Count; cnt++)
			{
				addButtonItem(getTypeInfo.getCardTypeList[cnt]);
			}
			CalcLength();
		}

		// リストにアイテムを追加する
		public void addButtonItem( HowToGetCard itemInfo)
		{
			GameObject obj = GameObject.Instantiate(baseBtn.gameObject);
            GameObjectMgr.setTransform(ref obj, this.parentItem.gameObject.transform);
			obj.SetActive(true);
			CardInfoHowToGetCardButtonListItem itemScript = obj.gameObject.GetComponent<CardInfoHowToGetCardButtonListItem>();
			// Each button gets its position in the list, counted before it is added, so the first
			// button gets 0.
			itemScript.buttonNum = m_btn_list.Count;
			itemScript.UpdateItem( itemInfo );
			m_btn_list.Add(itemScript);						// ボタンを追加しました

		}

		// ボタンの位置とフレームの大きさを調整するためのComponent側での位置調整
		// 位置決めは親が行う
		protected void CalcLength()
		{
			// Clones hang under parentItem, not under this object, so this object's local position
			// is added to the template's offset.
			float pos_y = this.button_base_pos.y + base.transform.localPosition.y;		// 親の位置からボタンの位置を計算
			float pos_x = this.button_base_pos.x + base.transform.localPosition.x;
			float hitsouHeight = 0;			// ２つ目以降のボタンの高さの合計
			for (int i = 0; i < m_btn_list.Count; i++)
			{
				this.m_btn_list[i].transform.localPosition = new Vector3(pos_x, (pos_y - this.spaceButton * i), -5.0f);	// ボタンの位置を調整し下に並べる
				// Example: three buttons with spacing 80 sit at pos_y, pos_y - 80 and pos_y - 160,
				// giving 160 of extra height; the frame's y scale becomes its base value plus 160.
				if (i != 0) hitsouHeight += this.spaceButton;
			}

			// 追加したボタンの分だけ設定しているフレームの大きさから加算する
			if (this.evoTypeFrameObj != null)
			{
				this.evoTypeFrameObj.transform.localScale = new Vector3(baseScale.x, baseScale.y + hitsouHeight, baseScale.z);
			}
				// 親の大きさをボタン分増加させます
			parentItem.CalcLength(hitsouHeight);



		}


	}// class CardInfoHowToGetCardButtonList
}; // ui.cardinfo
