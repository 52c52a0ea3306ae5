/*
 * Shows a card's flavor text and stretches the panel to fit it. Awake records the background's
 * starting height and the label's starting size. setBackgroundData writes the text with its tags
 * converted and measures how much taller the label got. ChangeHeight then grows the background and
 * the CtrlClip item sizes by that amount and moves the collider. AddHeight moves the whole panel
 * down from its saved position.
 */
using UnityEngine;
using ui.common;

public class CardInfo_Background : INSMonoBehaviour
{
	const int	DIGIT_HEIGHT_ROW = 17;	// 一行の高さ.

	UILabel profile_txt = null;
	private UILabel component_profile
	{ 
		get
		{
			if (this.profile_txt == null)
			{
				Transform _childObj = this.gameObject.transform.FindChild("Label_ChrBgText");
				if (_childObj != null)
				{
					this.profile_txt = _childObj.GetComponent<UILabel>();
				}
			}
			return this.profile_txt;
		}
	}

	private Transform background_base = null;
	private Transform component_background_base
	{ 
		get
		{
			if (this.background_base == null)
			{
				this.background_base = this.transform.FindChild("ChrBgBase");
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

	private Vector2	m_first_text_size = Vector2.zero;	// 説明の初期サイズ
	private Vector3 m_BaseLocalPos = Vector3.zero;

	/// <summary>
	/// Must run before any text is set, or the saved sizes would already include growth.
	/// </summary>
	void Awake()
	{
		// 起動時のサイズ確保.
		if (this.component_background_base != null)
		{
			this.m_org_height = background_base.localScale.y;
		}

		if (this.component_profile != null)
		{
			this.m_first_text_size = profile_txt.localSize;
		}

		// 座標退避.
		m_BaseLocalPos = this.transform.localPosition;
	}

	public bool setBackgroundData(int card_id)
	{
		if (TSingleton<CardDataContainer>.Instance == null)
		{
			return false;
		}

		CardCsvData csvData = TSingleton<CardDataContainer>.Instance.getCardCsvData(card_id);
		if (csvData == null)
		{
			return false;
		}

		if( null == this.component_profile )
		{
			return false;
		}

		// 説明.
		string _flavor_text = csvData.flavor_text;
		// Empty text leaves the label and panel size untouched, and the call still returns true.
		if (!string.IsNullOrEmpty(_flavor_text))
		{
			// タグを色情報に変換.
			this.profile_txt.text = StrTable.convTag(_flavor_text);

			// 高さ情報を反映.
			UnityEngine.Vector2 title_size = this.profile_txt.localSize;
			// Growth is measured against the size saved in Awake and converted by the label's
			// scale: sizes 100 then 151 at scale 1 give 51.
			float add_height = (title_size.y - this.m_first_text_size.y) * this.profile_txt.transform.localScale.y;
            ChangeHeight(add_height);
		}

		return true;
	}

	// 文章が増えたら座標が上がる.
	public void AddHeight(float add)
	{
		this.transform.localPosition = new Vector3(m_BaseLocalPos.x, m_BaseLocalPos.y - add, m_BaseLocalPos.z);
	}

	#region Update_Backgroung_Picture

	// 背景の変形
	private void ChangeHeight( float add_height )
	{
		// Always based on the starting height, so a later call replaces earlier growth instead of
		// stacking it: 200 + 51 = 251.
		float size = this.m_org_height + add_height;
		if (this.component_background_base != null)
		{
			background_base.localScale = new Vector3(background_base.localScale.x, size, background_base.localScale.z);
		}

		if (this.component_clip_item != null)
		{
			this.m_comp_clip_item.size = new Vector3(m_comp_clip_item.size.x, size, m_comp_clip_item.size.z);
			this.m_comp_clip_item.hitsize = new Vector3(m_comp_clip_item.hitsize.x, size, m_comp_clip_item.hitsize.z);
		}

        if (null != boxCollider)
        {
            // Collider centre moves down by half the growth, to -25.5 for 51.
            boxCollider.center = new Vector3(0f, -add_height * 0.5f, 0f);
        }
	}
	#endregion
}
