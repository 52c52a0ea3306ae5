/*
 * Opens the evolved buddy's burst skill info for one slot after a 0.3 s hold and closes it on
 * release.
 */
using UnityEngine;
using fusion;

/// <summary>進化素材 バディスキルスロット</summary>
public class EvoFusionBuddySkillInfoSlot : INSMonoBehaviour
{
	/// <summary>対象のスキルID（BURST_SKILL_NUM列挙体）</summary>
	[SerializeField]
	private int materialIndex = 0;
	
	/// <summary>スキルインフォの出るTransform</summary>
	[SerializeField]
	private Transform skillInfoPos;
	
	/// <summary>長押し判定に使うフラグ</summary>
	private bool isPressed = false;
	
	/// <summary>長押しの時にスキルインフォを出すための座標</summary>
	private Vector3 pressPos = Vector3.zero;
	
	
	private void Update()
	{
		if (isPressed == true && InputMgr.Inst.getPressTime() >= 0.3f)
		{
			// 長押し察知はウィンドウを表示するためのものなので、
			// その前にスライドさせたらキャンセル
			Vector3 aPos = InputMgr.Inst.getLastPos(0) - pressPos;
			// A move of 10 units or more (squared 100) counts as a slide and cancels the hold.
			if (aPos.sqrMagnitude >= 100.0f)
			{
				isPressed = false;
				return;
			}

			CardFusionDataPool poolinst = CardFusionDataPool.Inst;

			if(poolinst.IsBuddy == true)
			{
				long baseUniqueID = TSceneBaseBehaviourSingleton<EvoFusion>.Inst.GetBaseUniqueID();
				proto.BuddyInfo info = CardMgr.Inst.GetBuddyInfo(baseUniqueID);
				BuddyCsvData inbuddyCsv = BuddyDataContainer.Inst.getBuddyCsvData(info.buddyid);

				// The panel opens only if the base buddy has an evolved form. The press is cleared
				// either way, so each hold tries once.
				if( inbuddyCsv.evo_id != 0 )
				{
					BuddyCsvData evoBuddyCsv = BuddyDataContainer.Inst.getBuddyCsvData(inbuddyCsv.evo_id);
					Vector3 localPos = new Vector3(this.gameObject.transform.localPosition.x + 50, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
					// materialIndex is cast to the slot enum, and the panel appears at
					// skillInfoPos.
					TSceneBaseBehaviourSingleton<EvoFusion>.Inst.OpenBurstSkillInfoPanel( evoBuddyCsv.id, (BATTLE5_BURST_SKILL_SLOT)materialIndex, 1, skillInfoPos);
				}
			}

			// カードのスライド操作できるようにしておく
			isPressed = false;
		}
	}

	/// <summary>
	/// マウスオーバー
	/// </summary>
	public void onMouseOver()
	{
		isPressed = true;
		pressPos = InputMgr.Inst.getLastPos(0);
	}

	/// <summary>
	/// 離した
	/// </summary>
	public void onMouseOut()
	{
		isPressed = false;
		TSceneBaseBehaviourSingleton<EvoFusion>.Inst.CloseBurstSkillInfoPanel();
	}
}
