/*
 * Fills a vertically scrolled companion info panel from one BuddyCsvData record: icon, passive and
 * burst skills, illustrator and voice labels, honor, flavor text and story entry. Both @set
 * overloads store the data and go through _set to updateAll. updateAll refreshes every section,
 * then UpdateDisplay shows either the skill section or the profile group according to the scene's
 * displayMode, and applyHeight stacks the visible sections. The skill and background sections are
 * resized from the wrapped line count of their labels, so each label must be set before its height
 * is measured. Awake records the unscaled back heights that these resizes build on.
 */
using System;
using UnityEngine;
using global::battle;

namespace ui.buddyinfo
{
	public class BuddyInfoList : INSMonoBehaviour
	{

		/// <summary>
		/// Vertical gap that applyHeight leaves between stacked profile sections.
		/// </summary>
		private const   float   ITEM_SPACE_H = 11f;
		private const   float   ITEM_ICON_NEXT_SPACE_H = 5f;
		/// <summary>
		/// Room for the background section's title, added to the scaled base height to get that
		/// section's clip size.
		/// </summary>
		private const	float	ITEM_TITLE_SPACE_H = 32f;
		/// <summary>
		/// Room for the skill section's title, added below the passive back before the burst list
		/// is placed.
		/// </summary>
		private const	float	ITEM_SKILL_TITLE_SPACE_H = 70f;

		[Serializable]
		struct BUDDY_IMAGE_GROUP {
			public BuddyInfoListItem	clipItem;
			public GameObject					buddyImgPos;
		}

		[Serializable]
		struct SKILL_GROUP {
			public ui.common.CtrlClipItem		clipItem;
			public BuddyInfoSkillList         	normalSkillInfoList;
			public GameObject					passiveSkillObj;
			public GameObject					passiveSkillBaseBack;
			public UILabel						passiveSkillName;
			public UILabel						passiveSkillInfo;
			/// <summary>
			/// Unscaled height of the passive back, read in Awake; each update rescales the back
			/// from this value rather than from its current scale.
			/// </summary>
			public float						baseBackH;
			/// <summary>
			/// Extra back height for each wrapped line beyond three in the passive skill text.
			/// </summary>
			public float						lineH;
		}

		[Serializable]
		struct OTHER_GROUP {
			public ui.common.CtrlClipItem		clipItem;
			public UILabel						illustLbl;
			public UILabel						cvLbl;
		}

		[Serializable]
		struct HONOR_GROUP {
			public ui.common.CtrlClipItem		clipItem;
			public UILabel						honorNameLbl;
			public UILabel						honorGetLbl;
		}

		[Serializable]
		struct BACKGROUND_GROUP {
			public ui.common.CtrlClipItem		clipItem;
			public UISprite						baseImg;
			public UILabel						bgLbl;
			/// <summary>
			/// Unscaled height of the background sprite, read in Awake and used as the starting
			/// point for each resize.
			/// </summary>
			public float						baseH;
			/// <summary>
			/// Extra height for each wrapped flavor text line beyond the first.
			/// </summary>
			public float						lineH;
		}
		[Serializable]
		struct STORY_GROUP {
			public ui.common.CtrlClipItem		clipItem;
		}
		[SerializeField]
		private     BuddyInfoCtrlClip           ctrlClip            = null;
		[SerializeField]
		private		BUDDY_IMAGE_GROUP			buddyImageGrp		= default(BUDDY_IMAGE_GROUP);
		[SerializeField]
		private		SKILL_GROUP					skillGrp			= default(SKILL_GROUP);
		[SerializeField]
		private		OTHER_GROUP					otherGrp			= default(OTHER_GROUP);
		[SerializeField]
		private		HONOR_GROUP					honorGrp			= default(HONOR_GROUP);
		[SerializeField]
		private		BACKGROUND_GROUP			bgGrp				= default(BACKGROUND_GROUP);
		[SerializeField]
		private		STORY_GROUP					storyGrp			= default(STORY_GROUP);
		[SerializeField]
		private     GameObject                  profileAllGrp       = null;

		private		ui.common.BuddyIcon10_01	buddyIcon;
		public		proto.BuddyInfo				buddyInfo {
													get; private set;
		}
		public		BuddyCsvData				buddyCsv {
													get; private set;
		}
		private		
		void 				Awake()
		{
			// The base heights are read before any update rescales these sprites; the later
			// resizes add to these values, so reading them after a resize would compound the
			// growth.
			bgGrp.baseH = bgGrp.baseImg.transform.localScale.y;
			skillGrp.baseBackH = skillGrp.passiveSkillBaseBack.transform.localScale.y;
			if (buddyIcon == null) {
				// Loads the icon prefab asynchronously; a null result leaves buddyIcon unset.
				// Before the icon is parented to buddyImgPos, its box collider is disabled and its
				// WidgetChildColorChange component is removed.
				UIMgr.create2DAsync("Buddy/Buddy10_01",null,(obj) => {
					if (obj == null) {
						return;
					} 
					buddyIcon = obj.GetComponentInChildren<ui.common.BuddyIcon10_01>();
					if (buddyIcon != null) {
						buddyIcon.setEnableBoxCol(false);
						WidgetChildColorChange colorChange = buddyIcon.GetComponent<WidgetChildColorChange>();
						if (colorChange != null) {
							UnityEngine.Object.Destroy(colorChange);
						}
					}
					GameObjectMgr.setTransform(ref obj, this.buddyImageGrp.buddyImgPos.transform, true, true);
				},this);
			}
		}

		/// <summary>
		/// Section updates run before UpdateDisplay because applyHeight reads what they set: honor
		/// and story visibility and the skill section's size.
		/// </summary>
		public	void	updateAll()
		{
			this.UpdateImage();
			this.UpdateSkill();
			this.updateOther();
			this.updateHonor();
			this.updateBackGround();
			this.updateStory();

			this.ctrlClip.initScroll();
			this.UpdateDisplay();
		}

		/// <summary>
		/// Picks between the skill section and the profile group from the scene's displayMode, then
		/// restacks; it also works alone when only the mode changes.
		/// </summary>
		public	void	UpdateDisplay()
		{
			bool isStatus = TSceneBaseBehaviourSingleton<BuddyInfoScene>.ins.displayMode == BuddyInfoScene.MODE.STATUS;
			this.skillGrp.clipItem.gameObject.SetActive(isStatus);
			this.profileAllGrp.SetActive(!isStatus);

			this.ctrlClip.gameObject.SetActive(true);
			this.ctrlClip.initScroll();

			this.applyHeight();
		}

		/// <summary>
		/// Takes a companion instance: keeps its BuddyInfo for the level lookup in GetLv and
		/// resolves its csv by buddyid. A null info hides the whole panel.
		/// </summary>
		public	void	@set(proto.BuddyInfo info)
		{
			if (info != null) { 
				this.buddyInfo = info;
				this._set(TSingleton<BuddyDataContainer>.ins.getBuddyCsvData(info.buddyid));
			} else {
				this.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows a companion from csv data only; clearing buddyInfo makes GetLv fall back to the
		/// scene's companion, or to level 1.
		/// </summary>
		public	void	@set(BuddyCsvData csv)
		{
			this.buddyInfo = null;
			this._set(csv);
		}

		/// <summary>
		/// The y is negated because applyHeight places sections at zero or negative local y going
		/// down.
		/// </summary>
		public	void	focusSkill()
		{
			this.ctrlClip.setTarget(new Vector3(this.skillGrp.clipItem.transform.localPosition.x, -this.skillGrp.clipItem.transform.localPosition.y, this.skillGrp.clipItem.transform.localPosition.z), true, false);
		}
		public	void	focusStory()
		{
			this.ctrlClip.setTarget(new Vector3(this.storyGrp.clipItem.transform.localPosition.x, -this.storyGrp.clipItem.transform.localPosition.y, this.storyGrp.clipItem.transform.localPosition.z), true, false);
		}
		/// <summary>
		/// Returns the scene's isNew flag for type, or false for a type outside that array.
		/// </summary>
		public bool SetNewIcon(int type)
		{
			if (type < 0) {
				return false;
			}
			if (type >= TSceneBaseBehaviourSingleton<BuddyInfoScene>.ins.isNew.Length) {
				return false;
			}
			return TSceneBaseBehaviourSingleton<BuddyInfoScene>.ins.isNew[type];
		}


		/// <summary>
		/// Passes the csv to the loaded icon and hides its lock mark.
		/// </summary>
		private	void	UpdateImage()
		{
			if (this.buddyCsv == null) {
				return;
			} 
			this.buddyIcon.setData(this.buddyCsv);
			this.buddyIcon.SetVisibleLockIcon(false);
		}

		/// <summary>
		/// Fills the passive skill labels at GetLv's level and resizes the passive back to the
		/// text. It then stacks the burst skill list under the back and sets the section's clip
		/// size to the summed height. A missing skill shows an empty name and a fallback CARD_INFO
		/// string.
		/// </summary>
		private	void	UpdateSkill()
		{
			if (this.buddyCsv == null) {
				return;
			} 

			SkillCsvData playerSkillCsvData = TSingleton<SkillDataContainer>.ins.getPlayerSkillCsvData(this.buddyCsv.skill_id.passive_skillid);
			if (playerSkillCsvData == null) {
				this.skillGrp.passiveSkillName.text = string.Empty;
				this.skillGrp.passiveSkillInfo.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);
			}
			else {
				this.skillGrp.passiveSkillName.text = playerSkillCsvData.name;
				this.skillGrp.passiveSkillInfo.text = TSingleton<BattlePluginMgr>.ins.GetSkillInfo2Explan(playerSkillCsvData.explan, playerSkillCsvData, this.GetLv());
			}
			// Measures the passive skill text just set, so the back's height follows this
			// companion's text.
			string[] lines = this.skillGrp.passiveSkillInfo.processedText.Split(new char[]
			{
				'\n'
			});
			// Text of up to three lines fits the base height, and each further line adds lineH.
			// For example, five lines with a lineH of 20 add 40 to baseBackH.
			float extraHeight = (lines.Length > 3) ? (this.skillGrp.lineH * (float)(lines.Length - 3)) : 0f;
			float height = this.skillGrp.baseBackH + extraHeight;
			this.skillGrp.passiveSkillBaseBack.gameObject.transform.localScale = new Vector3(this.skillGrp.passiveSkillBaseBack.gameObject.transform.localScale.x, this.skillGrp.baseBackH + extraHeight, this.skillGrp.passiveSkillBaseBack.gameObject.transform.localScale.z);
			// sectionHeight is the running section height: passive back plus title space, then the burst
			// skill list beneath it.
			float sectionHeight = this.skillGrp.passiveSkillBaseBack.transform.localScale.y + ITEM_SKILL_TITLE_SPACE_H;

			// The list always gets BURST_SKILL_MAX rows. updateItems fills them and UpdateList
			// restacks them by their own heights, so getTotalHeight below is current.
			if (this.skillGrp.normalSkillInfoList != null) {
				this.skillGrp.normalSkillInfoList.setItemCount((int)Const.BURST_SKILL_MAX);
				this.skillGrp.normalSkillInfoList.updateItems();
				this.skillGrp.normalSkillInfoList.UpdateList();
			}
			
			this.skillGrp.passiveSkillName.gameObject.SetActive(false);
			if (this.skillGrp.normalSkillInfoList != null) {
				// Places the list below the passive back by sectionHeight, then grows the section
				// by the list's total height. Example: a back of 150 gives 150+70=220, and a list
				// of 300 makes the clip size 520.
				this.skillGrp.normalSkillInfoList.transform.localPosition = new Vector3(this.skillGrp.passiveSkillObj.transform.localPosition.x, this.skillGrp.passiveSkillBaseBack.gameObject.transform.localPosition.y - sectionHeight, this.skillGrp.passiveSkillObj.transform.localPosition.z);
				sectionHeight += this.skillGrp.normalSkillInfoList.getTotalHeight();
			}
			// Hit size and layout size get the same height so the clickable area matches the
			// stacked space.
			this.skillGrp.clipItem.hitsize = new Vector3(this.skillGrp.clipItem.hitsize.x, sectionHeight, this.skillGrp.clipItem.hitsize.z);
			this.skillGrp.clipItem.size = new Vector3(this.skillGrp.clipItem.size.x, sectionHeight, this.skillGrp.clipItem.size.z);


		}

		private	void	updateOther()
		{
			if (this.buddyCsv == null) {
				return;
			} 
			this.otherGrp.illustLbl.text 	= 	this.buddyCsv.author;
			this.otherGrp.cvLbl.text 		= 	this.buddyCsv.voicer;
		}

		private	void	updateHonor()
		{
			// Hidden first, so a companion without a valid honor keeps it hidden; applyHeight
			// reads this flag to skip the slot.
			this.honorGrp.clipItem.gameObject.SetActive(false);
			if (this.buddyCsv == null) {
				return;
			} 

			HonorData honorDataFromBuddyCsvData = honor.HonorDefs.getHonorDataFromBuddyCsvData(this.buddyCsv);
			if (honorDataFromBuddyCsvData.IsValid()) {
				this.honorGrp.clipItem.gameObject.SetActive(true);
				this.honorGrp.honorNameLbl.text = honorDataFromBuddyCsvData.name;
				this.honorGrp.honorGetLbl.text = StrTable.format(StrTable.MAIN_ID.HONOR, 1, (int)honorDataFromBuddyCsvData.get_type, new object[0]);
			}
		}

		private	void	updateBackGround()
		{
			if (this.buddyCsv == null) {
				return;
			} 
			// Tags in the flavor text are converted before the label wraps it; applyHeight later
			// counts the wrapped lines.
			this.bgGrp.bgLbl.text = StrTable.convTag(this.buddyCsv.flavor_text);

		}

		private	void	updateStory()
		{
			// The story entry shows only when the scene enables story info for this companion id;
			// applyHeight reads the flag.
			this.storyGrp.clipItem.gameObject.SetActive(false);
			if (this.buddyCsv == null) {
				return;
			} 

			if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.ins.IsEnableStoryInfo(this.buddyCsv.id)) {
				this.storyGrp.clipItem.gameObject.SetActive(true);
			}
		}


		private	void	applyItemHeight(Transform trans, float height)
		{
			trans.localPosition = new Vector3(trans.localPosition.x, height, trans.localPosition.z);
		}

		/// <summary>
		/// Lays out sections top-down: each takes the running height as its local y, then the
		/// height moves down by that section's size plus a gap. Example: an image of size 300 puts
		/// the next section at -305, and an other section of 100 moves the height to -416. In
		/// STATUS mode only the image item is placed here. calcRect runs last, after all sizes and
		/// positions are final.
		/// </summary>
		private	void	applyHeight()
		{
			this.ctrlClip.initScroll();

			float height = 0f;
			applyItemHeight(this.buddyImageGrp.clipItem.transform, 0f);
			float h = this.buddyImageGrp.clipItem.size.y;
			height += -5f + -h;

			if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.ins.displayMode != BuddyInfoScene.MODE.STATUS) {
				applyItemHeight(this.otherGrp.clipItem.transform, height);
				float h2 = this.otherGrp.clipItem.size.y;
				height += -ITEM_SPACE_H + -h2;

				if (this.honorGrp.clipItem.gameObject.activeSelf) {
					applyItemHeight(this.honorGrp.clipItem.transform, height);
					float h3 = this.honorGrp.clipItem.size.y;
					height += -ITEM_SPACE_H + -h3;
				}

				applyItemHeight(this.bgGrp.clipItem.transform, height);
				string[] splitarray = this.bgGrp.bgLbl.processedText.Split(new char[]
				{
					'\n'
				});
				// The first line fits baseH, and each further wrapped line adds lineH. Example:
				// three lines with a lineH of 24 scale the base to baseH+48, and the clip size
				// then adds 32 of title space.
				float lineH = (splitarray.Length > 1) ? (this.bgGrp.lineH * (float)(splitarray.Length - 1)) : 0f;
				float height2 = this.bgGrp.baseH + lineH;
				this.bgGrp.baseImg.transform.localScale = new Vector3(this.bgGrp.baseImg.transform.localScale.x, height2, this.bgGrp.baseImg.transform.localScale.z);
				height2 = height2 + ITEM_TITLE_SPACE_H;
				this.bgGrp.clipItem.hitsize = new Vector3(this.bgGrp.clipItem.hitsize.x, height2, this.bgGrp.clipItem.hitsize.z);
				this.bgGrp.clipItem.size = new Vector3(this.bgGrp.clipItem.size.x, height2, this.bgGrp.clipItem.size.z);
				height += -ITEM_SPACE_H + -(height2);

				// The story slot is last, so the running height is not advanced after it.
				if (this.storyGrp.clipItem.gameObject.activeSelf) {
					applyItemHeight(this.storyGrp.clipItem.transform, height);

				}
			}

			this.ctrlClip.calcRect();
		}


		private	void	_set(BuddyCsvData csv)
		{
			if (csv != null) { 
				this.buddyCsv = csv;
				this.updateAll();
			} else	{ 
				this.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Level for the skill explanation: the stored BuddyInfo's level, else the scene's
		/// BuddyInfo level, else 1.
		/// </summary>
		private int GetLv()
		{
			if (this.buddyInfo != null)
			{
				return this.buddyInfo.lv;
			}
			if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.ins != null)
			{
				return TSceneBaseBehaviourSingleton<BuddyInfoScene>.ins.buddyInfo.lv;
			}
			return 1;
		}
	}
}
