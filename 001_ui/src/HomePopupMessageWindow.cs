/// <summary>
/// Message window with no open or close animation of its own; owners finish those transitions by
/// calling openEnded and closeEnded.
/// </summary>
public class HomePopupMessageWindow : ui.common.MessageWindowBase
{
	public void openEnded()
	{
		_open_fin();
	}
	
	public void closeEnded()
	{
		_close_fin();
	}
	
	protected override void openAnimation() {}
	protected override void closeAnimation() {}
}
