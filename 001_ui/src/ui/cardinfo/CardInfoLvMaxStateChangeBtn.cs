/*
 * Drives a card-info side button whose sprite shows one of seven card states and whose click
 * forwards to the matching handler on the CardInfoWindow singleton. setCardState stores the state
 * and swaps the sprite; onClick reads that stored state, so the sprite shown and the handler
 * called both come from the last setCardState call. Awake sets the Early state so the sprite
 * matches before any caller picks another.
 */
using UnityEngine;

namespace ui.cardinfo
{
	public class CardInfoLvMaxStateChangeBtn : TMonoBehaviourSingleton<CardInfoLvMaxStateChangeBtn>
	{
		public enum CardState
		{
			Early,
			NomalEvolutionLevelMax,
			GodEvolutionLevelMax,
			NomalLimitLevelMax,
			GodLimitLevelMax,
			NomalExLevelMax,
			GodExLevelMax
		}

		[SerializeField]
		private UISprite btnImg;

		/// <summary>
		/// Last state given to setCardState; onClick reads it to choose which CardInfoWindow
		/// handler to call.
		/// </summary>
		private CardInfoLvMaxStateChangeBtn.CardState nowState;

		/// <summary>
		/// setCardState reads the sprite for each state from these fields, so changing a state's
		/// art means changing its field here; the two Ex entries are numbered 07 for normal and 06
		/// for god.
		/// </summary>
		private static readonly string EarlySpriteNameString = "SideBtn_CardMax_01";

		private static readonly string NormalEvolutionLevelMaxSpriteNameString = "SideBtn_CardMax_02";

		private static readonly string GodEvolutionLevelMaxSpriteNameString = "SideBtn_CardMax_03";

		private static readonly string NormalLimitLevelMaxSpriteNameString = "SideBtn_CardMax_04";

		private static readonly string GodLimitLevelMaxSpriteNameString = "SideBtn_CardMax_05";

		private static readonly string NormalExLevelMaxSpriteNameString = "SideBtn_CardMax_07";

		private static readonly string GodExLevelMaxSpriteNameString = "SideBtn_CardMax_06";

		protected override void Awake()
		{
			base.Awake();
			this.setCardState(CardInfoLvMaxStateChangeBtn.CardState.Early);
		}

		/// <summary>
		/// A value outside the seven named cases still becomes nowState but leaves the sprite as it
		/// was, and onClick then calls nothing.
		/// </summary>
		public void setCardState(CardInfoLvMaxStateChangeBtn.CardState state)
		{
			this.nowState = state;
			switch (this.nowState)
			{
			case CardInfoLvMaxStateChangeBtn.CardState.Early:
				this.btnImg.spriteName = CardInfoLvMaxStateChangeBtn.EarlySpriteNameString;
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.NomalEvolutionLevelMax:
				this.btnImg.spriteName = CardInfoLvMaxStateChangeBtn.NormalEvolutionLevelMaxSpriteNameString;
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.GodEvolutionLevelMax:
				this.btnImg.spriteName = CardInfoLvMaxStateChangeBtn.GodEvolutionLevelMaxSpriteNameString;
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.NomalLimitLevelMax:
				this.btnImg.spriteName = CardInfoLvMaxStateChangeBtn.NormalLimitLevelMaxSpriteNameString;
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.GodLimitLevelMax:
				this.btnImg.spriteName = CardInfoLvMaxStateChangeBtn.GodLimitLevelMaxSpriteNameString;
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.NomalExLevelMax:
				this.btnImg.spriteName = CardInfoLvMaxStateChangeBtn.NormalExLevelMaxSpriteNameString;
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.GodExLevelMax:
				this.btnImg.spriteName = CardInfoLvMaxStateChangeBtn.GodExLevelMaxSpriteNameString;
				break;
			}
		}

		/// <summary>
		/// Each state calls exactly one CardInfoWindow handler, so the window singleton must exist
		/// by the time the button is clicked.
		/// </summary>
		public void onClick()
		{
			switch (this.nowState)
			{
			case CardInfoLvMaxStateChangeBtn.CardState.Early:
				TMonoBehaviourSingleton<CardInfoWindow>.instance.OnClickChangeStateEarly();
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.NomalEvolutionLevelMax:
				TMonoBehaviourSingleton<CardInfoWindow>.instance.OnClickChangeStateNomalEvolutionLevelMax();
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.GodEvolutionLevelMax:
				TMonoBehaviourSingleton<CardInfoWindow>.instance.OnClickChangeStateGodEvolutionLevelMax();
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.NomalLimitLevelMax:
				TMonoBehaviourSingleton<CardInfoWindow>.instance.OnClickChangeStateNormalLimitLevelMax();
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.GodLimitLevelMax:
				TMonoBehaviourSingleton<CardInfoWindow>.instance.OnClickChangeStateGodLimitLevelMax();
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.NomalExLevelMax:
				TMonoBehaviourSingleton<CardInfoWindow>.instance.OnClickChangeStateNormalExLevelMaxs();
				break;
			case CardInfoLvMaxStateChangeBtn.CardState.GodExLevelMax:
				TMonoBehaviourSingleton<CardInfoWindow>.instance.OnClickChangeStateGodExLevelMax();
				break;
			}
		}
	}
}
