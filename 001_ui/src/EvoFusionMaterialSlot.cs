/*
 * Handles taps and long presses on one evolution material slot. OnPressIcon records the press and
 * pointer position. Update, after a 0.3 s hold without sliding, opens an info view chosen by
 * BaseType and clears the press. OnClickIcon then sends OnMaterialSelectButton with materialIndex
 * to EvoFusion only while isOpenInventory is true. That flag is true after a short press, and
 * after a long press only if the info view did not open.
 */
using UnityEngine;
using ui.common;
using static Sound;
using fusion;

/// <summary>進化素材枠</summary>
public class EvoFusionMaterialSlot : INSMonoBehaviour
{
	/// <summary>対象の素材インデックス</summary>
	[SerializeField]
	private int materialIndex = 0;
	
	/// <summary>素材情報の基になるアイテム情報（Nullでも可）</summary>
	[SerializeField]
	private DynamicPickerItem parentItem = null;
	
	/// <summary>アイコンが押されたか</summary>
	private bool isPressed = false;
	
	/// <summary>移動処理するか</summary>
	private bool isOpenInventory = false;

	/// <summary>離したときの移動を避けるためスライドで使ってない分をためておく</summary>
	private Vector3 pressPos = Vector3.zero;

	private void Update()
	{
		if (isPressed == true)
		{
			if (InputMgr.Inst.getPressTime() >= 0.3f)
			{
				// 長押し出したらスライドで移動しないようにする
				Vector3 aPos = InputMgr.Inst.getLastPos(0) - pressPos;
				// A move of 10 units or more (squared 100) cancels the hold so the drag can
				// scroll.
				if (aPos.sqrMagnitude >= 100.0f)
				{
					// カードのスライド操作できるようにしておく
					isPressed = false;

					return;
				}

				CardFusionDataPool poolinst = CardFusionDataPool.Inst;

				switch(poolinst.BaseType)
				{
				case CardFusionDataPool.BASE_TYPE.SPHERE:
					// スフィアの場合ステータスが見れるのはボーナススキルのみとする
					if (parentItem != null)
					{
						// A nonzero parentItem.index opens card info for that index. Index 0 opens
						// sphere or buddy info for this slot. With no parentItem nothing opens,
						// and isOpenInventory keeps its earlier value.
						if (parentItem.index != 0)
						{
							isOpenInventory = !TSceneBaseBehaviourSingleton<EvoFusion>.Inst.OpenMaterialCardInfo(parentItem.index);
						}
						else
						{
							isOpenInventory = !TSceneBaseBehaviourSingleton<EvoFusion>.Inst.OpenMaterialSphrInfo(materialIndex);
						}
					}
					break;
				case CardFusionDataPool.BASE_TYPE.BUDDY:
					// バディの場合ステータスが見れるのはバーストスキルとする
					if (parentItem != null)
					{
						if (parentItem.index != 0)
						{
							isOpenInventory = !TSceneBaseBehaviourSingleton<EvoFusion>.Inst.OpenMaterialCardInfo(parentItem.index);
						}
						else
						{
							isOpenInventory = !TSceneBaseBehaviourSingleton<EvoFusion>.Inst.OpenMaterialBuddyInfo(materialIndex);
						}
					}
					break;
				default:
					isOpenInventory = !TSceneBaseBehaviourSingleton<EvoFusion>.Inst.OpenMaterialCardInfo(materialIndex);
					break;
				}

				// 使いまわすことになるので
				isPressed = false;
			}
			else
			{
				isOpenInventory = true;
			}
		}
	}

	/// <summary>
	/// Cardアイコンが押された
	/// </summary>
	private void OnClickIcon(GameObject go)
	{
		if (isOpenInventory == true)
		{
			CardFusionDataPool poolinst = CardFusionDataPool.Inst;
			switch(poolinst.BaseType)
			{
				case CardFusionDataPool.BASE_TYPE.SPHERE:
				case CardFusionDataPool.BASE_TYPE.BUDDY:
				// Sphere and buddy rows with a nonzero parentItem.index never send the selection.
				// A click after sliding 10 units or more is also dropped. Card bases skip both
				// checks.
				if (parentItem != null && parentItem.index != 0)
				{
					// スフィア（バディ）の場合はバースト/ボーナススキルで
					// 情報表示してるのでこちらは選べない
					return;
				}

				// 他の処理でホールド対象の場合は、OpenInventoryだとロック解除がかからないので、
				// ここで通算の動作チェックを行う

				Vector3 aPos = InputMgr.Inst.getLastPos(0) - pressPos;
				if (aPos.sqrMagnitude >= 100.0f)
				{
					// カードのスライド操作できるようにしておく
					// スフィア（バディ）のSendMessage送出は除外
					return;
				}
					break;
			}
						
			EvoFusion fsInst = TSceneBaseBehaviourSingleton<EvoFusion>.Inst;
			fsInst.SendMessage("OnMaterialSelectButton", materialIndex, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	private void OnPressIcon(GameObject go)
	{
		isPressed = true;
		
		pressPos = InputMgr.Inst.getLastPos(0);
	}
	
	private void OnReleaseIcon(GameObject go)
	{
		isPressed = false;
	}
}
