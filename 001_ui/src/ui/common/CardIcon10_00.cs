/*
 * Fills a card icon with the card's eponym, name, rarity, limit-break badge, a frame texture
 * loaded asynchronously, and skill kind, emblem and job sprites. The CardImage base class drives
 * the data and loading flow, and the overrides here add this icon's own widgets at each step. The
 * lock and selected badges share one sprite object, so the last call decides which one shows.
 */
using proto;
using UnityEngine;

namespace ui.common
{
	public class CardIcon10_00 : CardImage
	{
		[SerializeField]
		protected UILabel eponymLabel;

		[SerializeField]
		protected UILabel cardName;

		[SerializeField]
		protected UISprite attrImage;

		[SerializeField]
		protected RaritySprite rarity_icon;

		[SerializeField]
		protected LimitBreakSprite limit_icon;

		[SerializeField]
		protected UISprite skillKindImage;

		[SerializeField]
		protected UISprite jobImage;

		[SerializeField]
		protected UITexture frameTexture;

		[SerializeField]
		protected GameObject newIcon;

		[SerializeField]
		protected GameObject newIconForCardInfoWindow;

		[SerializeField]
		protected UISprite modeIcon;

        /// <summary>
        ///  親GameObject追従する必要がある為用意
        /// </summary>
        public void overwriteLoadingLink(Transform trans)
        {
            m_loading_obj_link = trans;
        }
		
		protected virtual void Awake()
		{
			WidgetChildColorChange colorChange = base.gameObject.GetComponent<WidgetChildColorChange>();
			if (colorChange != null)
			{
				colorChange.updateWidgetList(true, false);
			}
			// Runs before the badge setters, so a fresh icon starts with the new, lock and
			// selected badges hidden.
			initialize(10, false);
			setNewIconVisible(false);
			setLockIconVisible(false);
			setSelectedIconVisible(false);
		}

		/// <summary>
		/// The two "new" badges never show together: showing one hides the other, and passing false
		/// hides both.
		/// </summary>
		public void setNewIconVisible(bool flag)
		{
			newIcon.SetActive(flag);
			newIconForCardInfoWindow.SetActive(false);
		}

		public void setNewIconVisibleForCardInfoWindow(bool flag)
		{
			newIconForCardInfoWindow.SetActive(flag);
			newIcon.SetActive(false);
		}

		/// <summary>
		/// Shares modeIcon with setSelectedIconVisible, so setSelectedIconVisible(false) also hides
		/// a lock badge shown here.
		/// </summary>
		public void setLockIconVisible(bool flag)
		{
			modeIcon.gameObject.SetActive(flag);
			if (flag)
			{
				modeIcon.spriteName = "Card10_Mode_02";
			}
		}

		public void setSelectedIconVisible(bool flag)
		{
			modeIcon.gameObject.SetActive(flag);
			if (flag)
			{
				modeIcon.spriteName = "Card10_Mode_01";
			}
		}

		protected override bool _setDataFromID(int id)
		{
			if (!base._setDataFromID(id))
			{
				return false;
			}
			eponymLabel.text = m_data.eponym;
			cardName.gameObject.SetActive(true);
			cardName.text = m_data.name;
			rarity_icon.setCardRarity(id, m_data.rarity, m_data.rarity_plus);
			limit_icon.SetCardLimitBreak(id, m_data.rarity, m_data.limit_count);
			// The frame is assigned later in the callback; the other widgets are filled without
			// waiting for it.
			TextureMgr.loadCardFrameAsync(m_data, m_size, delegate(Texture2D t2d)
			{
				frameTexture.mainTexture = t2d;
			}, this);
			int bonusSkillID = m_data.GetBonusSkillID();
			ARTHUR_TYPE arthurType = m_data.GetArthurType();
			// The bonus skill is kept only when DeckSl exists and the card's arthur type is not
			// NONE and equals the selected one. For example, a NONE card always shows its normal
			// skill.
			if (DeckSl.Instance != null && (ARTHUR_TYPE.NONE == arthurType || arthurType != DeckSl.Instance.SelectedArthurType))
			{
				bonusSkillID = m_data.GetNormalSkillID();
			}
			// A bonus id of 0 also falls back to the normal skill.
			if (bonusSkillID == 0)
			{
				bonusSkillID = m_data.GetNormalSkillID();
			}
			SkillCsvData playerSkillCsvData = SkillDataContainer.Instance.getPlayerSkillCsvData(bonusSkillID);
			skillKindImage.spriteName = TextureMgr.getSkillKindIconName(playerSkillCsvData.kind, m_size);
			attrImage.spriteName = TextureMgr.getEmblemIconName(playerSkillCsvData.attr, m_size);
			jobImage.gameObject.SetActive(true);
			jobImage.spriteName = TextureMgr.getSkillArthurIconName(arthurType, m_size);
			return true;
		}

		protected override bool _setDataFromCardInfo(CardInfo cardInfo)
		{
			if (!base._setDataFromCardInfo(cardInfo))
			{
				return false;
			}
			// Runs after the base fill so the lock badge reflects this card's is_lock value.
			setLockIconVisible(m_info.is_lock != 0);
			return true;
		}

		protected override void setLoadingDisplay()
		{
			// Image and background stay hidden during loading; postLoadIcon shows them again after
			// the base step.
			m_img.gameObject.SetActive(false);
			m_bg_img.gameObject.SetActive(false);
			base.setLoadingDisplay();
		}

		protected override void postLoadIcon()
		{
			base.postLoadIcon();
			m_img.gameObject.SetActive(true);
			m_bg_img.gameObject.SetActive(true);
		}

		public void pressCard()
		{
			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
		}
	}
}
