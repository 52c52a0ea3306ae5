/*
 * Lays out a card's profile page as a vertical stack of sections in a scrolling clip: groups,
 * profile text, credits, honors, background text, card collection and story. Each set overload
 * loads the card's CSV data, then update refreshes every section from it and ends with
 * applyHeight, which reads the new list counts and label text to size and stack the sections.
 * Sections without data are hidden, and the group and honor sections collapse to zero height. Base
 * heights captured in Awake are the one-line height that applyHeight grows by line_h per extra
 * line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using scene;
using ui.common;

namespace ui.cardinfo
{
	public class CardInfoProfile : INSMonoBehaviour
	{
		/// <summary>
		/// Sections that grow with content carry base_h, their height for one line, and line_h, the
		/// added height for each further line.
		/// </summary>
		[Serializable]
		private struct GROUP_GROUP
		{
			public CtrlClipItem clip_item;

			public UISprite base_img;

			public DynamicList btn_list;

			public float base_h;

			public float line_h;
		}

		[Serializable]
		private struct PROFILE_GROUP
		{
			public CtrlClipItem clip_item;

			public UILabel gender_lbl;

			public UILabel weight_lbl;

			public UILabel height_lbl;

			public UILabel bwh_lbl;

			public UILabel hand_lbl;
		}

		[Serializable]
		private struct OTHER_GROUP
		{
			public CtrlClipItem clip_item;

			public UILabel illust_lbl;

			public UILabel cv_lbl;
		}

		[Serializable]
		private struct HONOR_GROUP
		{
			public CtrlClipItem clip_item;

			public UISprite base_img;

			public DynamicList honor_list;

			public float base_h;

			public float line_h;
		}

		[Serializable]
		private struct BACKGROUND_GROUP
		{
			public CtrlClipItem clip_item;

			public UISprite base_img;

			public UILabel bg_lbl;

			public float base_h;

			public float line_h;
		}

		[Serializable]
		private struct CARDCL_GROUP
		{
			public CtrlClipItem clip_item;

			public UILabel cardPosLbl;

			public GameObject[] cardPosImg;
		}

		[Serializable]
		private struct STORY_GROUP
		{
			public CtrlClipItem clip_item;
		}

		/// <summary>
		/// Vertical gap between stacked sections, the same 13 that applyHeight subtracts after each
		/// section.
		/// </summary>
		private const float ITEM_SPACE_H = 13f;

		[SerializeField]
		private CardInfoCtrlClip m_ctrlclip;

		[SerializeField]
		private CardInfoProfile.GROUP_GROUP m_group_grp = default(CardInfoProfile.GROUP_GROUP);

		[SerializeField]
		private CardInfoProfile.PROFILE_GROUP m_profile_grp = default(CardInfoProfile.PROFILE_GROUP);

		[SerializeField]
		private CardInfoProfile.OTHER_GROUP m_other_grp = default(CardInfoProfile.OTHER_GROUP);

		[SerializeField]
		private CardInfoProfile.HONOR_GROUP m_honor_grp = default(CardInfoProfile.HONOR_GROUP);

		[SerializeField]
		private CardInfoProfile.BACKGROUND_GROUP m_bg_grp = default(CardInfoProfile.BACKGROUND_GROUP);

		[SerializeField]
		private CardInfoProfile.CARDCL_GROUP m_cardcl_grp = default(CardInfoProfile.CARDCL_GROUP);

		[SerializeField]
		private CardInfoProfile.STORY_GROUP m_story_grp = default(CardInfoProfile.STORY_GROUP);

		/// <summary>
		/// Server card record; only set(proto.CardInfo) fills it, and update copies its love value
		/// when it is present.
		/// </summary>
		private proto.CardInfo m_card_info;

		private CardCsvData m_card_csvdata;

		private int m_love;

		/// <summary>
		/// Base heights come from each backing sprite's y scale as placed in the scene, so they
		/// must be read before applyHeight rescales those sprites. The background label gets a
		/// single line of text so its measured height becomes the per-line step; the group and
		/// honor line_h come from the serialized fields.
		/// </summary>
		private void Awake()
		{
			this.m_group_grp.base_h = this.m_group_grp.base_img.transform.localScale.y;
			this.m_honor_grp.base_h = this.m_honor_grp.base_img.transform.localScale.y;
			this.m_bg_grp.base_h = this.m_bg_grp.base_img.transform.localScale.y;
			this.m_bg_grp.bg_lbl.text = "-";
			this.m_bg_grp.line_h = this.m_bg_grp.bg_lbl.transform.localScale.y * this.m_bg_grp.bg_lbl.relativeSize.y;
		}

		/// <summary>
		/// Drops the card data and empties or hides each section but does not run applyHeight, so
		/// section positions stay until the next update.
		/// </summary>
		public void clear()
		{
			this.m_card_info = null;
			this.m_card_csvdata = null;
			this.m_love = 0;
			this.clearDisplayGroup();
			this.clearDisplayProfile();
			this.clearDisplayOther();
			this.clearDisplayHonor();
			this.clearDisplayBackGround();
			this.clearCardCollection();
		}

		/// <summary>
		/// Sections are filled before applyHeight because it reads the list item counts and the
		/// background label's processed text that they produce.
		/// </summary>
		public void update()
		{
			if (this.m_card_info != null)
			{
				this.m_love = this.m_card_info.love;
			}
			this.updateGroup();
			this.updateProfile();
			this.updateOther();
			this.updateHonor();
			this.updateBackGround();
			this.updateCardCollection();
			this.updateStory();
			this.applyHeight();
		}

		/// <summary>
		/// Scrolls to the story section by passing its world position to the clip control with y
		/// negated.
		/// </summary>
		public void focusStory()
		{
			Vector3 storyPos = this.m_story_grp.clip_item.transform.position;
			this.m_ctrlclip.setTarget(new Vector3(storyPos.x, -storyPos.y, storyPos.z), true, false);
		}

		/// <summary>
		/// Clears first so nothing of the previous card remains; a null card leaves the page
		/// cleared with no layout pass.
		/// </summary>
		public void set(proto.CardInfo cardInfo)
		{
			if (TSingleton<CardDataContainer>.instance == null)
			{
				return;
			}
			this.clear();
			this.m_card_info = cardInfo;
			if (this.m_card_info == null)
			{
				return;
			}
			this.m_card_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(this.m_card_info.cardid);
			this.m_love = this.m_card_info.love;
			this.update();
		}

		/// <summary>
		/// Shows a card from its id alone; m_card_info stays null after the clear, so update keeps
		/// the love value passed here.
		/// </summary>
		public void set(int cardid, int love)
		{
			if (TSingleton<CardDataContainer>.instance == null)
			{
				return;
			}
			this.clear();
			this.m_card_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);
			this.m_love = love;
			this.update();
		}

		/// <summary>
		/// Unlike the other overloads this does not clear, so a card record set earlier stays and
		/// update overwrites m_love from it.
		/// </summary>
		public void set(int cardid)
		{
			if (TSingleton<CardDataContainer>.instance == null)
			{
				return;
			}
			this.m_card_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);
			this.update();
		}

		public void onClickJumpCardCollection()
		{
			if (this.m_card_csvdata == null)
			{
				return;
			}
			// The card id goes to the collection scene as its scene parameter.
			TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_CARDCL, 1, (long)this.m_card_csvdata.id, SimpleSceneMgr.RENDITION.DEFAULT, false, null, true, 0L);
		}

		public void onClickJumpCharaStory()
		{
			if (this.m_card_csvdata == null)
			{
				return;
			}
			// A card without a story section does nothing on click.
			if (TSingleton<StorySubSectionDataContainer>.instance.HasSection(this.m_card_csvdata.id))
			{
				int sectionId = TSingleton<StorySubSectionDataContainer>.instance.GetSectionId(this.m_card_csvdata.id);
				// The story menu takes a packed parameter of the character sub-story page and the section id.
				long ll_param = Utility.Param.Make((int)StoryMenu.PageID.SubCharType, sectionId);
				TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_STORY_MENU, 0, ll_param, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
			}
		}

		private void clearDisplayGroup()
		{
			this.m_group_grp.clip_item.gameObject.SetActive(false);
			// An item count of 0 is what makes applyHeight collapse this section to zero height.
			this.m_group_grp.btn_list.setItemCount(0);
			if (this.m_group_grp.btn_list.boxcollider != null)
			{
				this.m_group_grp.btn_list.boxcollider.enabled = false;
			}
		}

		private void clearDisplayProfile()
		{
			this.m_profile_grp.gender_lbl.text = string.Empty;
			this.m_profile_grp.weight_lbl.text = string.Empty;
			this.m_profile_grp.height_lbl.text = string.Empty;
			this.m_profile_grp.bwh_lbl.text = string.Empty;
			this.m_profile_grp.hand_lbl.text = string.Empty;
		}

		private void clearDisplayOther()
		{
			this.m_other_grp.illust_lbl.text = string.Empty;
			this.m_other_grp.cv_lbl.text = string.Empty;
		}

		private void clearDisplayHonor()
		{
			this.m_honor_grp.clip_item.gameObject.SetActive(false);
			this.m_honor_grp.honor_list.setItemCount(0);
			if (this.m_honor_grp.honor_list.boxcollider != null)
			{
				this.m_honor_grp.honor_list.boxcollider.enabled = false;
			}
		}

		private void clearDisplayBackGround()
		{
			this.m_bg_grp.bg_lbl.text = string.Empty;
		}

		private void clearCardCollection()
		{
			this.m_cardcl_grp.clip_item.gameObject.SetActive(false);
		}

		private void updateGroup()
		{
			this.clearDisplayGroup();
			if (this.m_card_csvdata == null)
			{
				return;
			}
			// Only group ids the profile reports as valid are looked up; when none are found the
			// section stays hidden with an empty list.
			CardGroupCsvData[] group_datas = TSingleton<CardGroupDataContainer>.instance.getGroupCsvDatas(this.m_card_csvdata.profile.GetValidGroupIDs());
			if (group_datas.Length == 0)
			{
				return;
			}
			this.m_group_grp.btn_list.setItemCount(group_datas.Length);
			this.m_group_grp.btn_list.updateItems();
			this.m_group_grp.clip_item.gameObject.SetActive(true);
		}

		private void updateProfile()
		{
			this.clearDisplayProfile();
			if (this.m_card_csvdata == null)
			{
				return;
			}
			this.m_profile_grp.gender_lbl.text = this.m_card_csvdata.disp_profile.sex;
			this.m_profile_grp.weight_lbl.text = this.m_card_csvdata.disp_profile.weight;
			this.m_profile_grp.height_lbl.text = this.m_card_csvdata.disp_profile.height;
			this.m_profile_grp.bwh_lbl.text = this.m_card_csvdata.disp_profile.three_size;
			this.m_profile_grp.hand_lbl.text = this.m_card_csvdata.disp_profile.hand;
		}

		private void updateOther()
		{
			this.clearDisplayOther();
			if (this.m_card_csvdata == null)
			{
				return;
			}
			this.m_other_grp.illust_lbl.text = this.m_card_csvdata.author;
			this.m_other_grp.cv_lbl.text = this.m_card_csvdata.voicer;
		}

		private void updateHonor()
		{
			this.clearDisplayHonor();
			// The length of the honor list alone decides whether the section is shown and how many
			// entries its list gets.
			List<HonorData> honorDataListFromCardCsvData = honor.HonorDefs.getHonorDataListFromCardCsvData(this.m_card_csvdata);
			if (honorDataListFromCardCsvData.Count == 0)
			{
				return;
			}
			this.m_honor_grp.honor_list.setItemCount(honorDataListFromCardCsvData.Count);
			this.m_honor_grp.honor_list.updateItems();
			this.m_honor_grp.clip_item.gameObject.SetActive(true);
		}

		private void updateBackGround()
		{
			this.clearDisplayBackGround();
			if (this.m_card_csvdata == null)
			{
				return;
			}
			// Flavor text passes through StrTable.convTag before display; applyHeight later counts
			// lines in the label's processed text.
			this.m_bg_grp.bg_lbl.text = StrTable.convTag(this.m_card_csvdata.flavor_text);
		}

		private void updateCardCollection()
		{
			this.clearCardCollection();
			if (this.m_card_csvdata == null)
			{
				return;
			}
			// The section is shown only for cards with a collection entry, and its page text and
			// marker are filled only in that case.
			this.m_cardcl_grp.clip_item.gameObject.SetActive(TSingleton<CardClMgr>.instance.IsUseCardCollection(this.m_card_csvdata.id));
			if (this.m_cardcl_grp.clip_item.gameObject.activeSelf)
			{
				this.m_cardcl_grp.cardPosLbl.text = TSingleton<CardClMgr>.instance.GetCardCollectionPageStr(this.m_card_csvdata.id);
				int collectionPos = TSingleton<CardClMgr>.instance.GetCardCollectionPos(this.m_card_csvdata.id);
				// Only the marker whose index equals the collection position is shown; a position
				// outside the array hides every marker.
				for (int i = 0; i < this.m_cardcl_grp.cardPosImg.Length; i++)
				{
					this.m_cardcl_grp.cardPosImg[i].SetActive(i == collectionPos && true);
				}
			}
		}

		private void updateStory()
		{
			this.m_story_grp.clip_item.gameObject.SetActive(false);
			if (this.m_card_csvdata == null)
			{
				return;
			}
			// Story appears only when CardInfoWindow reports story info as enabled for this card.
			if (CardInfoWindow.IsEnableStoryInfo(this.m_card_csvdata.id))
			{
				this.m_story_grp.clip_item.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Moves an item to the given y in local space, keeping its x and z.
		/// </summary>
		private void applyItemHeight(Transform titm, float ypos)
		{
			titm.localPosition = new Vector3(titm.localPosition.x, ypos, titm.localPosition.z);
		}

		/// <summary>
		/// Stacks sections downward from y=0, advancing ypos by each section's height plus the 13
		/// gap.
		/// </summary>
		private void applyHeight()
		{
			this.m_ctrlclip.initScroll();
			float ypos = 0f;
			this.applyItemHeight(this.m_group_grp.clip_item.transform, ypos);
			// Example: 3 rows with base_h 40 and line_h 30 give groupHeight 40 + 2 × 30 = 100, and
			// ypos drops from 0 to -113; a single row stays at base_h.
			if (this.m_group_grp.btn_list.item_count > 0)
			{
				int linecnt = this.m_group_grp.btn_list.item_count_y;
				float d = (linecnt < 2) ? 0f : ((float)(linecnt - 1) * this.m_group_grp.line_h);
				float groupHeight = this.m_group_grp.base_h + d;
				this.m_group_grp.base_img.transform.localScale = new Vector3(this.m_group_grp.base_img.transform.localScale.x, groupHeight, this.m_group_grp.base_img.transform.localScale.z);
				this.m_group_grp.clip_item.hitsize = new Vector3(this.m_group_grp.clip_item.hitsize.x, groupHeight, this.m_group_grp.clip_item.hitsize.z);
				this.m_group_grp.clip_item.size = new Vector3(this.m_group_grp.clip_item.size.x, groupHeight, this.m_group_grp.clip_item.size.z);
				BoxCollider groupCollider = this.m_group_grp.clip_item.GetComponent<BoxCollider>();
				// The collider center sits half the height below the item's top, because sections
				// extend downward from their placed y.
				groupCollider.center = new Vector3(groupCollider.center.x, -groupHeight * 0.5f, groupCollider.center.z);
				ypos += -13f + -groupHeight;
			}
			else
			{
				// An empty list gets zero scale, size and hit size and leaves ypos unchanged, so
				// the profile section moves up into its place.
				this.m_group_grp.base_img.transform.localScale = new Vector3(this.m_group_grp.base_img.transform.localScale.x, 0f, this.m_group_grp.base_img.transform.localScale.z);
				this.m_group_grp.clip_item.hitsize = new Vector3(this.m_group_grp.clip_item.hitsize.x, 0f, this.m_group_grp.clip_item.hitsize.z);
				this.m_group_grp.clip_item.size = new Vector3(this.m_group_grp.clip_item.size.x, 0f, this.m_group_grp.clip_item.size.z);
				BoxCollider groupCollider = this.m_group_grp.clip_item.GetComponent<BoxCollider>();
				groupCollider.center = new Vector3(groupCollider.center.x, 0f, groupCollider.center.z);
			}
			this.applyItemHeight(this.m_profile_grp.clip_item.transform, ypos);
			float profileHeight = this.m_profile_grp.clip_item.size.y;
			// Profile and other sections use their fixed size height as set in the scene.
			ypos += -13f + -profileHeight;
			this.applyItemHeight(this.m_other_grp.clip_item.transform, ypos);
			float otherHeight = this.m_other_grp.clip_item.size.y;
			ypos += -13f + -otherHeight;
			this.applyItemHeight(this.m_honor_grp.clip_item.transform, ypos);
			// Same sizing as the group section, driven by the honor list's row count.
			if (this.m_honor_grp.honor_list.item_count > 0)
			{
				int honorLineCount = this.m_honor_grp.honor_list.item_count_y;
				float d2 = (honorLineCount < 2) ? 0f : ((float)(honorLineCount - 1) * this.m_honor_grp.line_h);
				float honorHeight = this.m_honor_grp.base_h + d2;
				this.m_honor_grp.base_img.transform.localScale = new Vector3(this.m_honor_grp.base_img.transform.localScale.x, honorHeight, this.m_honor_grp.base_img.transform.localScale.z);
				this.m_honor_grp.clip_item.hitsize = new Vector3(this.m_honor_grp.clip_item.hitsize.x, honorHeight, this.m_honor_grp.clip_item.hitsize.z);
				this.m_honor_grp.clip_item.size = new Vector3(this.m_honor_grp.clip_item.size.x, honorHeight, this.m_honor_grp.clip_item.size.z);
				BoxCollider honorCollider = this.m_honor_grp.clip_item.GetComponent<BoxCollider>();
				honorCollider.center = new Vector3(honorCollider.center.x, -honorHeight * 0.5f, honorCollider.center.z);
				ypos += -13f + -honorHeight;
			}
			else
			{
				this.m_honor_grp.base_img.transform.localScale = new Vector3(this.m_honor_grp.base_img.transform.localScale.x, 0f, this.m_honor_grp.base_img.transform.localScale.z);
				this.m_honor_grp.clip_item.hitsize = new Vector3(this.m_honor_grp.clip_item.hitsize.x, 0f, this.m_honor_grp.clip_item.hitsize.z);
				this.m_honor_grp.clip_item.size = new Vector3(this.m_honor_grp.clip_item.size.x, 0f, this.m_honor_grp.clip_item.size.z);
				BoxCollider honorCollider = this.m_honor_grp.clip_item.GetComponent<BoxCollider>();
				honorCollider.center = new Vector3(honorCollider.center.x, 0f, honorCollider.center.z);
			}
			this.applyItemHeight(this.m_bg_grp.clip_item.transform, ypos);
			// Each newline in the rendered text adds one line_h: three lines give base_h + 2 ×
			// line_h, and empty text still splits into one line and keeps base_h.
			string[] bgLines = this.m_bg_grp.bg_lbl.processedText.Split(new char[]
			{
				'\n'
			});
			float d3 = (bgLines.Length <= 1) ? 0f : ((float)(bgLines.Length - 1) * this.m_bg_grp.line_h);
			float bgHeight = this.m_bg_grp.base_h + d3;
			this.m_bg_grp.base_img.transform.localScale = new Vector3(this.m_bg_grp.base_img.transform.localScale.x, bgHeight, this.m_bg_grp.base_img.transform.localScale.z);
			this.m_bg_grp.clip_item.hitsize = new Vector3(this.m_bg_grp.clip_item.hitsize.x, bgHeight, this.m_bg_grp.clip_item.hitsize.z);
			this.m_bg_grp.clip_item.size = new Vector3(this.m_bg_grp.clip_item.size.x, bgHeight, this.m_bg_grp.clip_item.size.z);
			BoxCollider bgCollider = this.m_bg_grp.clip_item.GetComponent<BoxCollider>();
			bgCollider.center = new Vector3(bgCollider.center.x, -bgHeight * 0.5f, bgCollider.center.z);
			ypos += -13f + -bgHeight;
			this.applyItemHeight(this.m_cardcl_grp.clip_item.transform, ypos);
			ypos += -13f + -this.m_cardcl_grp.clip_item.size.y;
			// The story item is placed only when shown; it is the last section, so ypos is not
			// advanced.
			if (this.m_story_grp.clip_item.gameObject.activeSelf)
			{
				this.applyItemHeight(this.m_story_grp.clip_item.transform, ypos);
			}
			// Recomputes the scroll bounds once every section has moved; initScroll at the start
			// of this method reset the scroll first.
			this.m_ctrlclip.calcRect();
		}
	}
}
