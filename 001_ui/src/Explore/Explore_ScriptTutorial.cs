/*
 * Runs the EXPLORE tutorial script through TutorialMgr when the start action finishes, in place of
 * a regular start script. If the manager returns no script, the event ends at once. Otherwise it
 * ends from the script's end callback. Ending is overridden so that the stage action changes
 * straight to Start.
 */
using tutorial;

namespace Explore
{
	//--------------------------------------------------------
	// スクリプトスタート説明
	//--------------------------------------------------------
	public class Explore_ScriptTutorial : Explore_ActionStart
	{
		//--------------------------------------------------------
		// 初期化
		//--------------------------------------------------------
		public override void EndCallback()
		{
			ScriptStart();
		}
		
		//--------------------------------------------------------
		// スクリプトスタート
		//--------------------------------------------------------
		void ScriptStart()
		{
			// チュートリアルがなければ行わない
			Scriptor script;
			script = TSingleton<TutorialMgr>.Instance.runScript( TUTORIAL_FLAG.EXPLORE, ScriptEndCallback );
			// A null script means the tutorial manager has nothing to run for this flag.
			if ( script == null )
			{
				ChangeActionEventEnd();
			}
		}

		//--------------------------------------------------------
		// イベント処理終了のコールバック設定
		//--------------------------------------------------------
		public void ScriptEndCallback( ScriptorBase _sb )
		{
			ChangeActionEventEnd();
		}
		
		//--------------------------------------------------------
		// フェード待ちをせずに終了
		//--------------------------------------------------------
		protected override bool ChangeActionEventEnd()
		{
			// Replaces the base end handling with a direct change to the Start stage action. The
			// result of that change is returned.
			return ChangeAction( EXPLORE_STAGE_ACTION.Start );
		}
	}
}
