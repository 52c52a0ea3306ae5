/*
 * Shows the icon for a burst skill genre, using the base class's async icon loading. setImage
 * stores the genre and reloads only when the genre actually changes. The NONE genre makes the
 * image invalid, so getLoadIconPath returns an empty path and nothing is requested.
 */
using UnityEngine;

namespace ui.common
{
/// <summary>
/// BURST技能图像
/// </summary>
public class BurstSkillImage : IconAsyncImage
{
	//-----------------
	// 自定义
	public BurstSkillImage () {}

	public BURST_SKILL_GENRE genre{
		get{ return m_genre; }
	}

	public bool enableImage{
		get{ return m_img.enabled; }
		set{ m_img.enabled = value; }
	}

	//-----------------
	/// <summary>
	/// 是否有效
	/// </summary>
	/// <returns>有效-true</returns>
	public override bool isValid()
	{
		return ((m_genre != BURST_SKILL_GENRE.NONE) && base.isValid());
	}

	/// <summary>
	/// 设置图像
	/// </summary>
	/// <param name="genre">BURST技能种别</param>
	public void setImage(BURST_SKILL_GENRE genre)
	{
		// Setting the same genre twice skips the reload, so repeated calls cost nothing.
		if(genre == m_genre)
			return;

		m_genre = genre;
		updateImage();
	}

	public void setColor(UnityEngine.Color color)
	{
		m_img.color = color;
	}
	public bool isShow()
	{
		if( !isValid() || !enabled )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 获取图像文件名
	/// </summary>
	/// <returns>文件路径</returns>
	protected override string getLoadIconPath()
	{
		// The file name depends only on the genre, not on any size.
		if( isValid() ){
			return TextureMgr.getBurstSkillIconName(genre);
		}

		return string.Empty;
	}

	/// <summary>
	/// BURST技能种别
	/// </summary>
	protected BURST_SKILL_GENRE m_genre;
}
}
