/*
 * Draws one skill row of the summon creature info list. The row shows the skill's name, gauge
 * cost, charge turns and icon. Its description depends on whether the skill is unlocked, meaning
 * the creature's skill id is nonzero and its level has reached release_lv. After the text is set,
 * the row grows its frame and list size by one line height for each line beyond three. Level comes
 * from the parent list's buddyInfo, or from the scene's.
 */
using System;
using UnityEngine;


namespace ui
{
	namespace buddyinfo
	{
		/// <summary>
		/// 召喚獣情報スキルリスト項目
		/// </summary>
		public class BuddyInfoSkillListItem : ui.common.DynamicListItem
		{
			[SerializeField]
			private UILabel					skillNameLbl;						// 技名ラベル
			[SerializeField]
			private UILabel					skillTurnLbl;						// ターンマックス値ラベル
			[SerializeField]
			private UILabel					skillGaugeCostLbl;					// 必要ゲージ値ラベル
			[SerializeField]
			private UILabel					skillInfoLbl;						// 技情報ラベル
			[SerializeField]
			private ui.common.BurstSkillImage	skillIconImage;						// 技アイコン画像
			[SerializeField]
			protected GameObject	baseFrameObj;						// ベースフレームオブジェクト
			[SerializeField]
			protected BuddyInfoList parentList;							// 一覧表レベルスクリプト(親スクリプト)
			[SerializeField]
			protected GameObject	newIcon;							// newアイコン

			/// <summary>
			/// The extra height added for each description line beyond the third.
			/// </summary>
			[SerializeField]private	float	baseSkillInfoTextHeiht;		// 説明文テキストの横一行分の大きさ

			/// <summary>
			/// The frame's y scale when the row wakes. It is the height for a description of up to
			/// three lines.
			/// </summary>
			private	float	baseFrameObjHeiht;		// ベースフレームオブジェクトの高さ


			protected override void Awake()
			{
				base.Awake();

				// メンバ変数初期化
				baseFrameObjHeiht = baseFrameObj.transform.localScale.y;

				// コライダー部分の無効化
				BoxCollider collider	= GetComponent<BoxCollider>();
				if(collider != null){
					// The row's own collider is turned off.
					collider.enabled		= false;
				}

			}

			/// <summary>
			/// アイテム更新
			/// </summary>
			/// <returns>更新出来た場合はtrue、出来なかった場合はfalse</returns>
			protected override bool updateItem()
			{
				if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.inst == null)
				{
					return false;
				}

				// Returns false when there is no creature data, so nothing is drawn.
				BuddyCsvData buddyData = parentList.buddyCsv;
				if (buddyData == null)
				{
					return false;
				}

				// 召喚獣情報スキルの取得
				BuddyCsvData.SKILL buddySkillCsvData	= TSingleton<BuddyDataContainer>.instance.GetSkill(buddyData, index);

				// プレイヤーが持っているスキル情報を取得
				SkillCsvData skillData	= TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(buddySkillCsvData.skillid);
				// For an unknown skill id, the row shows placeholder text and a NONE icon and
				// returns true. The row height is not recalculated in this case.
				if(skillData == null){
					// 存在しないidが来たので空データを表示
					skillNameLbl.text			= string.Empty;
					skillInfoLbl.text			= StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);
					skillGaugeCostLbl.text		= string.Empty;
					skillTurnLbl.text			= string.Empty;
					skillIconImage.setImage(BURST_SKILL_GENRE.NONE);

					return true;
				}

				// 技名
				skillNameLbl.text		= skillData.name;

				// ゲージ消費Text
				skillGaugeCostLbl.text	= StrTable.format(StrTable.MAIN_ID.CARD_INFO, 150, 0, buddySkillCsvData.gauge_cost);
				// 最大蓄積ターン数Text
				skillTurnLbl.text		= StrTable.format(StrTable.MAIN_ID.CARD_INFO, 150, 1, buddySkillCsvData.charge_turn);

				// アイコン画像設定
				skillIconImage.setImage(buddySkillCsvData.genre);

				// NEWアイコンの更新
				newIcon.SetActive(parentList.SetNewIcon(index));

				// スキルの強化等のテキストの設定
				if(buddyData.skill_id.skills[index].skillid != 0 && GetLv() >= buddySkillCsvData.release_lv){
					// スキル解禁済み
					skillInfoLbl.text			= TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillInfo2Explan(skillData.explan, skillData, GetLv());
					skillIconImage.setColor(Color.white);
				}else{
					// スキルロック中orスキル強化済み

					// 強化で変わった内容の取得
					string missingStr	= TSingleton<BuddyDataContainer>.instance.GetMissingLimit(buddyData, index);

					// スキルの説明部分の取得
					string skillExplan	= TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillInfo2Explan(skillData.explan, skillData, buddySkillCsvData.release_lv);

					// The three branches cover every locked case. If both conditions are unmet,
					// the text holds missingStr and the unlock level. If only the skill id is
					// missing, the text holds missingStr. If only the level is too low, the text
					// holds the unlock level.
					if(buddyData.skill_id.skills[index].skillid == 0 && GetLv() < buddySkillCsvData.release_lv){
						// レベルも強化前も満たてない場合は、強化前データのみで解禁レベルを表示させる
						skillInfoLbl.text	= 
							StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 4, 3, missingStr, buddySkillCsvData.release_lv, skillExplan);
					}else if(buddyData.skill_id.skills[index].skillid == 0){
						// 強化前データのみの表示
						skillInfoLbl.text	= 
							StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 4, 2, missingStr, skillExplan);
					}else if(GetLv() < buddySkillCsvData.release_lv){
						// レベルを満たしてない場合は、強化内情と解禁レベルを表示させる
						skillInfoLbl.text	= 
							StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 4, 0, buddySkillCsvData.release_lv, skillExplan);
					}

					// Every locked state draws the icon in gray.
					skillIconImage.setColor(Color.gray);
				}

				// 項目の更新
				UpdateListLength();

				return true;
			}

			/// <summary>
			/// NEWアイコンをセットする
			/// </summary>
			/// <param name="in_isActive">アクティブにするか</param>
			public void SetNewIcon(bool in_isActive)
			{
				newIcon.SetActive(in_isActive);
			}

			/// <summary>
			/// 項目の長さをセットする
			/// </summary>
			private void UpdateListLength()
			{
				if(skillInfoLbl == null)
					return;

				// 説明部分の長さがわかる
				string[] splitStr		= skillInfoLbl.processedText.Split('\n');
				// Lines are counted from the processed text. For example, 5 lines with a line
				// height of 20 add 40, and three or fewer lines add 0.
				float addHeight			= (splitStr.Length > 3)? baseSkillInfoTextHeiht * ( splitStr.Length - 3 ) : 0.0f;

				// スキルの記述枠の高さの決定
				float itemHeight		= baseFrameObjHeiht + addHeight;

				// ベースフレームオブジェクトはみ出し部分の変更
				baseFrameObj.transform.localScale	= new Vector3(baseFrameObj.transform.localScale.x, baseFrameObjHeiht + addHeight, baseFrameObj.transform.localScale.z);

				// リストの項目の長さの計算
				CalcListLength(itemHeight);
			}

			/// <summary>
			/// リストの項目の長さをセットするスクリプト
			/// </summary>
			/// <param name="length">項目の長さ</param>
			private void CalcListLength(float length)
			{
				// Both the layout size and the hit size take the new height.
				Vector2 boxSize	= m_size;
				boxSize.y		= length;
				m_size			= boxSize;
				m_hit_size		= boxSize;
			}

			/// <summary>
			/// 召喚獣レベルの取得
			/// </summary>
			/// <returns>召喚獣レベル</returns>
			private int GetLv()
			{
				if(parentList.buddyInfo != null)
					return parentList.buddyInfo.lv;

				if(TSceneBaseBehaviourSingleton<BuddyInfoScene>.inst != null)
					return TSceneBaseBehaviourSingleton<BuddyInfoScene>.inst.buddyInfo.lv;

				// 1 is the level used when neither the list nor the scene has creature info.
				return 1;
			}
		}
	}
}
