/*
 * Home message window with the Home in/out animations that raises OnCloseWindowDelegate after the
 * base close finish, so listeners run once closing completes.
 */
namespace ui.home
{
	
	public class NaviCommentWindow : ui.common.MessageWindowBase
	{
		/** ウィンドウ逐次終了用デリゲート */
		public event System.Action OnCloseWindowDelegate = delegate( ) { };

		protected override string getOpenAnimName()
		{
			return "Home_Window_In_00";
		}

		protected override string getCloseAnimName()
		{
			return "Home_Window_Out_00";
		}
		
		protected override void _close_fin()
		{
			base._close_fin();
			
			this.OnCloseWindowDelegate();
		}
	}
}
