/*
 * Fills a card's illustrator and voice actor labels from its CSV data, and lets the panel be
 * pushed down as text above it grows. Each label is found by child name on first use and cached.
 */
using UnityEngine;

public class CardInfo_Author_Voicer : INSMonoBehaviour
{
	UILabel author_txt = null;
	private UILabel component_author
	{ 
		get
		{
			if (this.author_txt == null)
			{
				// FindChild looks only at direct children; a miss leaves the field null, so the
				// search repeats on the next access.
				Transform _childObj = this.gameObject.transform.FindChild("Label_IllustText");
				if (_childObj != null)
				{
					this.author_txt = _childObj.GetComponent<UILabel>();
				}
			}
			return this.author_txt;
		}
	}

	UILabel voicer_text = null;
	private UILabel component_voicer
	{ 
		get
		{
			if (this.voicer_text == null)
			{
				Transform _childObj = this.gameObject.transform.FindChild("Label_CvText");
				if (_childObj != null)
				{
					this.voicer_text = _childObj.GetComponent<UILabel>();
				}
			}
			return this.voicer_text;
		}
	}

	private Vector3 m_BaseLocalPos = Vector3.zero;

	void Awake()
	{
		// 座標退避.
		m_BaseLocalPos = this.transform.localPosition;
	}

	/// <summary>
	/// Returns false only when the container or the card data is missing; an empty string leaves
	/// the matching label's previous text in place.
	/// </summary>
	public bool setAuthorVoicerData(int card_id)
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

		this.setAuthorData(csvData);
		this.setVoicerData(csvData);

		return true;
	}

	// 文章が増えたら座標が上がる.
	public void AddHeight(float add)
	{
		// Offsets from the position saved in Awake, so repeated calls set the shift rather than
		// add to it.
		this.transform.localPosition = new Vector3(m_BaseLocalPos.x, m_BaseLocalPos.y - add, m_BaseLocalPos.z);
	}

	private bool setAuthorData(CardCsvData csvData)
	{
		// 絵師.
		string author = csvData.author;
		if (string.IsNullOrEmpty(author))
		{
			return false;
		}	

		if (this.component_author != null)
		{
			this.author_txt.text = author;
		}

		return true;
	}

	private bool setVoicerData(CardCsvData csvData)
	{
		// 声優.
		string voicer = csvData.voicer;
		if (string.IsNullOrEmpty(voicer))
		{
			return false;
		}

		if (this.component_voicer != null)
		{
			this.voicer_text.text = voicer;
		}

		return true;
	}
}
