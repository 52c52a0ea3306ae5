/*
 * A fading info window used in battle that acts only in online PvP. In that mode DoInitialize
 * turns off closing by the back button. Update then sets the string-table message each frame once
 * the enemy has played a card and the game has not ended.
 */
using UnityEngine;
using battle;
using ui.common;

namespace ui
{
	namespace battle
	{
		/// <summary>
		/// 情報ベルト
		/// </summary>
		public class InfoBelt : ui.cmn.CmnWindow01
		{
			public InfoBelt()
			{

			}

			public override string InAnimationName( )
			{
				return "Cmn_Fade_In_00";
			}
			public override string OutAnimationName( )
			{
				return "Cmn_Fade_Out_00";
			}

			protected override bool DoInitialize()
			{
				if ( BattleMgr.Instance == null )
				{
					return true;
				}
				if ( BattleMgr.Instance.battleMode != BATTLE5_MODE.PVP_ONLINE )
				{
					return true;
				}

				isBackButtonAutoClose = false;

				return true;
			}

			protected void Update()
			{
                if (BattleMgr.Instance == null || EnemySet.Instance == null)
                {
                    return;
                }

				//	ネット通信モードじゃない場合は出さない
				if (BattleMgr.Instance.battleMode != BATTLE5_MODE.PVP_ONLINE)
				{
					return;
				}
				
				//	対戦相手がカードを提出したら出す
				//	バトル終了してるなら出さない
				if (EnemySet.Instance.isEnemyCardPlayed() && (BattleMgr.Instance.isGameEnd() == false))
				{
					// Called again on every frame the condition holds, not only when it first
					// becomes true.
					setMsg(StrTable.getString(240, 50, 1));
				}
			}
		}
	}
}
