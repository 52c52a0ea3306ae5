/*
 * Home-screen message window using the Home in/out animations; onClick is overridden empty, so
 * clicks do nothing.
 */
namespace ui.home
{
	public class HomeMessageWindow : ui.common.MessageWindowBase
	{
		protected override string getOpenAnimName()
		{
			return "Home_Window_In_00";
		}
		
		protected override string getCloseAnimName()
		{
			return "Home_Window_Out_00";
		}
		
		public override void onClick()
		{
		}
	}
}
