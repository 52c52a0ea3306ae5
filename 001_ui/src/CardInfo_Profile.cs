/*
 * Fills a card's profile labels for gender, weight, height, three sizes and grip from its CSV
 * data. setProfileData uses the LOVE_MAX profile once the given love value reaches the card's
 * love_max, and the NORMAL one otherwise. Each label is found lazily by child name and skipped if
 * absent. ChangeHeight stretches the background, the CtrlClip item sizes and the collider,
 * starting from the height saved in Awake.
 */
using UnityEngine;
using ui.common;

public class CardInfo_Profile : INSMonoBehaviour
{
	const int	LINE_ROW_MAX = 13;

	UILabel gender_text = null;
	private UILabel component_sex
	{ 
		get
		{
			if (this.gender_text == null)
			{
				// FindChild looks only at direct children; a miss leaves the field null, so the
				// search repeats on the next access.
				Transform _childObj = this.gameObject.transform.FindChild("Label_GenderText");
				if (_childObj != null)
				{
					this.gender_text = _childObj.GetComponent<UILabel>();
				}
			}
			return this.gender_text;
		}
	}

	UILabel weight_text = null;
	private UILabel component_weight
	{ 
		get
		{
			if (this.weight_text == null)
			{
				Transform _childObj = this.gameObject.transform.FindChild("Label_WeightText");
				if (_childObj != null)
				{
					this.weight_text = _childObj.GetComponent<UILabel>();
				}
			}
			return this.weight_text;
		}
	}

	UILabel height_text = null;
	private UILabel component_height
	{ 
		get
		{
			if (this.height_text == null)
			{
				Transform _childObj = this.gameObject.transform.FindChild("Label_HeightText");
				if (_childObj != null)
				{
					this.height_text = _childObj.GetComponent<UILabel>();
				}
			}
			return this.height_text;
		}
	}

	UILabel measurement_text = null;
	private UILabel component_measurement
	{ 
		get
		{
			if (this.measurement_text == null)
			{
				Transform _childObj = this.gameObject.transform.FindChild("Label_BwhText");
				if (_childObj != null)
				{
					this.measurement_text = _childObj.GetComponent<UILabel>();
				}
			}
			return this.measurement_text;
		}
	}

	UILabel hand_text = null;
	private UILabel component_hand
	{ 
		get
		{
			if (this.hand_text == null)
			{
				Transform _childObj = this.gameObject.transform.FindChild("Label_HandText");
				if (_childObj != null)
				{
					this.hand_text = _childObj.GetComponent<UILabel>();
				}
			}
			return this.hand_text;
		}
	}

	private Transform background_base = null;
	private Transform component_background_base
	{ 
		get
		{
			if (this.background_base == null)
			{
				this.background_base = this.transform.FindChild("ProfileBase");
			}

			return background_base;
		}
	}

	// 移動表示コンポーネント.
	private CtrlClipItem m_comp_clip_item = null;
	private CtrlClipItem component_clip_item
	{
		get
		{
			if (this.m_comp_clip_item == null)
			{
				this.m_comp_clip_item = this.GetComponent<CtrlClipItem>();
			}

			return this.m_comp_clip_item;
		}
	}

	private float m_org_height = 0.0f;	// 背景の初期高さ

	private BoxCollider m_boxCollider = null;
	private BoxCollider boxCollider
	{
		get
		{
			if( null == m_boxCollider )
			{
				m_boxCollider = this.GetComponent<BoxCollider>();
			}

			return m_boxCollider;
		}
	}

	private float m_add_height = 0.0f;

	public float image_height
	{
		get
		{
			return this.m_add_height;
		}
	}

	void Awake()
	{
		// 起動時のサイズ確保.
		if (this.component_background_base != null)
		{
			// Saved once so that ChangeHeight always measures growth from the original height.
			this.m_org_height = background_base.localScale.y;
		}
	}

	public bool setProfileData(int cardID, int love)
	{
		if (TSingleton<CardDataContainer>.Instance == null)
		{
			return false;
		}

		CardCsvData csvData = TSingleton<CardDataContainer>.Instance.getCardCsvData(cardID);
		if (csvData == null)
		{	// 存在しないカードIDの可能性.
			return false;
		}

		CardCsvData.DISP_PROFILE_TYPE type = CardCsvData.DISP_PROFILE_TYPE.NORMAL;
		// Reaching the maximum counts: with love_max 100, a love of 100 picks LOVE_MAX and 99
		// picks NORMAL.
		if (love >= csvData.love_max)
		{
			type = CardCsvData.DISP_PROFILE_TYPE.LOVE_MAX;
		}

		// The enum value is the index into disp_profiles.
		CardCsvData.DISP_PROFILE profile = csvData.disp_profiles[(int)type];

		// 性別.
		if (this.component_sex != null)
		{
			this.gender_text.text = profile.sex;
		}

		// 体重.
		if (this.component_weight != null)
		{
			this.weight_text.text = profile.weight;
		}

		// 身長.
		if (this.component_height != null)
		{
			this.height_text.text = profile.height;
		}

		// スリーサイズ.
		if (this.component_measurement != null)
		{
			this.measurement_text.text = profile.three_size;
		}

		// 握力.
		if (this.component_hand != null)
		{
			this.hand_text.text = profile.hand;
		}

		// Still true when some labels were not found.
		return true;
	}

	// 背景の変形
	private void ChangeHeight( float add_height )
	{
		// Total height is the Awake height plus the growth, so a later call replaces earlier
		// growth instead of adding to it.
		float size = this.m_org_height + add_height;
		if (this.component_background_base != null)
		{
			background_base.localScale = new Vector3(background_base.localScale.x, size, background_base.localScale.z);
		}

		if (this.component_clip_item != null)
		{
			this.m_comp_clip_item.size = new Vector3(this.m_comp_clip_item.size.x, size, this.m_comp_clip_item.size.z);
			this.m_comp_clip_item.hitsize = new Vector3(this.m_comp_clip_item.hitsize.x, size, this.m_comp_clip_item.hitsize.z);
		}

		if (null != boxCollider)
		{
			// Collider centre moves down by half the growth.
			this.boxCollider.center = new Vector3(0f, -add_height * 0.5f, 0f);
		}
	}
}
