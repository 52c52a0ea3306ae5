using UnityEngine;

namespace ui.common
{
/// <summary>
/// BURST技能图像
/// </summary>
public class BurstSkillIcon : BurstSkillImage
{
	//-----------------
	// 自定义
	public BurstSkillIcon () {}
}
}
