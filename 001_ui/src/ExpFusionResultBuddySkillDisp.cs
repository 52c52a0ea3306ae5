/*
 * Fills the skill rows on the growth-fusion result screen for a buddy. For each skill slot of the
 * base buddy's master data it shows the name, genre icon and explanation. When a slot has a skill
 * ID and the base has reached its release level, the explanation is computed at the target's level
 * and every number that differs from the base's is colored green. Other slots are drawn gray with
 * a locked message.
 */
using ui.common;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 成長フュージョン演出
/// バディのスキル表示の制御クラス
/// </summary>
public class ExpFusionResultBuddySkillDisp : INSMonoBehaviour
{

	// スキル名 Model
	[SerializeField]
	private UILabel[] skillNameLabel;

	// スキル説明 Model
	[SerializeField]
	private UILabel[] skillExplanationLabel;

	// スキルアイコン Model
	[SerializeField]
	private BurstSkillImage[] skillIcon;

	/// <summary>
	/// UIの更新
	/// </summary>
	/// <param name="target">更新対象のバディ</param>
	public void SetBuddyInfo(proto.BuddyInfo target, proto.BuddyInfo baseBuddy)
	{
		// The target supplies the level for the new text, while the base supplies the skill list
		// and the level to compare against.
		SetupSkill(target, baseBuddy);
	}

	/// <summary>
	/// スキルをセットアップする
	/// </summary>
	private void SetupSkill(proto.BuddyInfo targetBuddyInfo, proto.BuddyInfo baseBuddyInfo)
	{
		var buddy = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(baseBuddyInfo.buddyid);

		// Runs over skillNameLabel, so the explanation and icon arrays must have at least as many
		// entries.
		for (int i = 0; i < skillNameLabel.Length; i++)
		{
			var bs = TSingleton<BuddyDataContainer>.Instance.GetSkill(buddy, i);
			var skillData = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(bs.skillid);
			var plugin = TSingleton<battle.BattlePluginMgr>.Instance;

			// Without player skill data, the name and explanation show the fallback string and the
			// icon is cleared.
			if(skillData == null)
			{
				skillNameLabel[i].text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);
				skillExplanationLabel[i].text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);
				skillIcon[i].setImage(BURST_SKILL_GENRE.NONE);
			}
			else
			{
				skillNameLabel[i].text = skillData.name;
				skillIcon[i].setImage(bs.genre);

				// The text computed at the base level is used only as the reference for the number
				// comparison.
				var info2text = plugin.GetSkillInfo2Explan(skillData.explan, skillData, baseBuddyInfo.lv);

				// リリーススキルLVを満たしてるとき
				if (buddy.skill_id.skills[i].skillid != 0 && baseBuddyInfo.lv >= bs.release_lv)
				{
					var match = plugin.GetSkillInfo2Explan(skillData.explan, skillData, targetBuddyInfo.lv);

					// 差分取得
					var targetMatches = TextProcessor.NumbersExtraction(match);
					// The numbers are pulled out of both texts in order, so that the values at the
					// same position can be compared.
					var baseMatches = TextProcessor.NumbersExtraction(info2text);

					// The target list is passed first and the base list second, so inside
					// ParamUpColorChange the second parameter holds the target's numbers and
					// offsets, and the third holds the target text.
					skillExplanationLabel[i].text = ParamUpColorChange(baseMatches, targetMatches, match);
					skillIcon[i].setColor(Color.white);
				}
				// リリーススキルLVを満たしてないとき
				else
				{
					// The locked text shows the skill as it would read at its release level.
					var name = TSingleton<BuddyDataContainer>.Instance.GetMissingLimit(buddy, i);

					var lockSkillName = TSingleton<battle.BattlePluginMgr>.Instance.GetSkillInfo2Explan(skillData.explan, skillData, bs.release_lv);

					if (buddy.skill_id.skills[i].skillid == 0 && baseBuddyInfo.lv < bs.release_lv)
					{
						// 未実装かつリリースレベル未達成
						skillExplanationLabel[i].text = StrTable.format(
							StrTable.MAIN_ID.CARD_FUSION, 4, 3,
							name, bs.release_lv, lockSkillName
						);
					}
					else if (buddy.skill_id.skills[i].skillid == 0)
					{
						// 未実装
						skillExplanationLabel[i].text = StrTable.format(
							StrTable.MAIN_ID.CARD_FUSION, 4, 2,
							name, lockSkillName
						);
					}
					else if (baseBuddyInfo.lv < bs.release_lv)
					{
						// リリースレベル未達成
						skillExplanationLabel[i].text = StrTable.format(
							StrTable.MAIN_ID.CARD_FUSION, 4, 0,
							bs.release_lv, lockSkillName
						);
					}

					// Locked or unset slots are drawn gray; released ones are drawn white.
					skillIcon[i].setColor(Color.gray);
				}
			}

			// An entry whose skill ID is zero has its icon hidden after any of the branches above.
			if (bs.skillid == 0)
			{
				skillIcon[i].gameObject.SetActive(false);
			}

		}
	}

	/// <summary>
	/// パラメーターが上昇したスキル説明文に色を付ける
	/// </summary>
	private string ParamUpColorChange(List<TextProcessor.ExtractInfo> targetMatches,
		List<TextProcessor.ExtractInfo> baseMatches, string baseStr)
	{
		// Wraps each number that differs in NGUI color markup: [00ff00] turns green on and [-]
		// ends it.
		StringBuilder sb = new StringBuilder(baseStr);

		// Works from the last match back to the first, so inserted tags do not shift the offsets
		// of matches still to be processed.
		for (int i = targetMatches.Count - 1; i >= 0; i--)
		{
			if (targetMatches[i].extract_text == baseMatches[i].extract_text) continue;

			TextProcessor.ExtractInfo info = baseMatches[i];
			// The closing tag is inserted first so begin_index still points at the number, e.g.
			// "deals 15" becomes "deals [00ff00]15[-]".
			sb.Insert(info.begin_index + info.extract_text.Length, "[-]");
			sb.Insert(info.begin_index, "[00ff00]");
		}

		return sb.ToString();
	}
}
