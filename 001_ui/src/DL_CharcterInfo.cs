/*
 * Maps every descendant by name when the panel awakes, then caches the character panel's textures
 * and labels by fixed child names; other code reads them through chrinfo. The three image slots
 * are forced active before lookup, and the medium and small ones are hidden afterwards, leaving
 * the large image shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class DL_CharcterInfo : INSMonoBehaviour
{


	public enum DL_CHR_INFO
	{
		Chr_Image_L,
		Chr_Image_M,
		Chr_Image_S,
		Chr_Name,
		Cv,
		Cv_Name,
		Chr_Comment,
		Chr_Info,
		Illustrator_Name,
	};
	/// <summary>
	/// Child object names in the same order as DL_CHR_INFO, because initElements indexes this array
	/// by those positions.
	/// </summary>
	private string[] OBJ_CHR_INFO = new string[]
	{
		"Dmy_Chr_L",
		"Dmy_Chr_M",
		"Dmy_Chr_S",
		"Label_ChrName",
		"Label_Cv",
		"Label_CvName",
		"Label_ChrComment",
		"Label_ChrInfo",
		"Label_IllustName"
	};

	public struct DL_Chr_Info
	{
		public UITexture	chr_image_L;
		public UITexture	chr_image_M;
		public UITexture	chr_image_S;
		public UILabel	chr_name;
		public UILabel	cv;
		public UILabel	cv_name;
		public UILabel	chr_commnet;
		public UILabel	illustrator_name;

		/// <summary>
		/// Puts the one texture in all three image slots and leaves every label null.
		/// </summary>
		public DL_Chr_Info( UITexture t )
		{
			chr_image_L = t;
			chr_image_M = t;
			chr_image_S = t;
			chr_name = null;
			cv = null;
			cv_name = null;
			chr_commnet = null;
			illustrator_name = null;
		}
	}

	DL_Chr_Info m_info;

	[SerializeField]
	public Dictionary<string, GameObject> card_param = new Dictionary<string, GameObject>();

	public DL_Chr_Info chrinfo
	{
		get{ return m_info; }
	}

	private void initElements()
	{
		// Guards the positional indexing below: with fewer names than enum values, setup stops and
		// every cached reference stays unset.
		if( OBJ_CHR_INFO.Length < Enum.GetValues( typeof(DL_CHR_INFO) ).Length )
		{
			Dbg.LogError( " Initialize Error !! enum_value_over!!" );
			return;
		}


		// The true argument includes inactive children, and the result also contains this object's
		// own transform.
		Transform[] children = GetComponentsInChildren<Transform>(true);


		foreach( Transform child in children )
		{
			// Dictionary.Add throws if two descendants share a name, so child names under this
			// object must be unique.
			card_param.Add( child.name, child.gameObject );
			Dbg.Log( "param_name:" + child.name );
		}

		//画像サイズ切り替えの為に非表示になっている可能性があるので表示にしておく
		if( !card_param[OBJ_CHR_INFO[0]].activeSelf )
		{card_param[OBJ_CHR_INFO[0]].SetActive(true);}
		if( !card_param[OBJ_CHR_INFO[1]].activeSelf )
		{card_param[OBJ_CHR_INFO[1]].SetActive(true);}
		if( !card_param[OBJ_CHR_INFO[2]].activeSelf )
		{card_param[OBJ_CHR_INFO[2]].SetActive(true);}

		m_info.chr_image_L = card_param[OBJ_CHR_INFO[0]].GetComponent<UITexture>();
		m_info.chr_image_M = card_param[OBJ_CHR_INFO[1]].GetComponent<UITexture>();
		m_info.chr_image_S = card_param[OBJ_CHR_INFO[2]].GetComponent<UITexture>();
		m_info.chr_name = card_param[OBJ_CHR_INFO[3]].GetComponent<UILabel>();
		m_info.cv = card_param[OBJ_CHR_INFO[4]].GetComponent<UILabel>();
		m_info.cv_name = card_param[OBJ_CHR_INFO[5]].GetComponent<UILabel>();
		m_info.chr_commnet = card_param[OBJ_CHR_INFO[6]].GetComponent<UILabel>();
		m_info.illustrator_name = card_param[OBJ_CHR_INFO[8]].GetComponent<UILabel>();
		if (m_info.chr_image_M != null)
		{
			m_info.chr_image_M.gameObject.SetActive(false);
		}
		if (m_info.chr_image_S != null)
		{
			m_info.chr_image_S.gameObject.SetActive(false);
		}
	}



	// Use this for initialization
	void Awake()
	{
		initElements();
	}
}
