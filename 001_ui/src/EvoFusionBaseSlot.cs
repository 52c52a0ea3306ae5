/*
 * Tells a tap from a long press on the base icon. A hold of 0.3 s or longer asks EvoFusion to open
 * base card info. The later click sends OnBaseSelectButton only if that info did not open, or if
 * the press was short.
 */
using UnityEngine;

/// <summary>進化素材枠</summary>
public class EvoFusionBaseSlot : INSMonoBehaviour
{
	/// <summary>アイコンが押されたか</summary>
	private bool isPressed = false;
	
	/// <summary>移動処理するか</summary>
	private bool isOpenInventory = false;
	
	private void Update()
	{
		if (isPressed)
		{
			if (InputMgr.Inst.getPressTime() >= 0.3f)
			{
				// The press is cleared so the info opens once per hold.
				isOpenInventory = !TSceneBaseBehaviourSingleton<EvoFusion>.Inst.OpenBaseCardInfo() ;
				
				// 使いまわすことになるので
				isPressed = false;
			}
			else
			{
				isOpenInventory = true;
			}
		}
	}
	
	private void OnClickIcon(GameObject go)
	{
		if (isOpenInventory == true)
		{
			EvoFusion fsInst = TSceneBaseBehaviourSingleton<EvoFusion>.Inst;
			fsInst.SendMessage("OnBaseSelectButton",go,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void OnPressIcon(GameObject go)
	{
		isPressed = true;
	}
	
	private void OnReleaseIcon(GameObject go)
	{
		isPressed = false;
	}
}
