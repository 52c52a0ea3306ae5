namespace ui
{
	namespace cardcl
	{
		/// <summary>
		/// Sends a click on this button to CardCl.OnBackHome.
		/// </summary>
		public class CardClBackHomeBtn : TMonoBehaviourSingleton<CardClBackHomeBtn>
		{
			private void onClick()
			{
				TSceneBaseBehaviourSingleton<CardCl>.inst.OnBackHome();
			}
		}
	}
}
