/*
 * A singleton pair of labels that shows a result's name and detail line and plays its in or out
 * animation. initialize picks the text by result kind. Explore results show the stage and the
 * floor. Solo, team and petit-raid battles show the boss with no detail. Story and PVP kinds clear
 * both labels.
 */
using UnityEngine;

namespace ui.result
{
	//================================================
	// クリア情報表示セット
	//================================================
	public class ClearInfoSet : TMonoBehaviourSingleton<ClearInfoSet>
	{
		//----------------------------
		// 定数リソース名
		//----------------------------
		private const string	UI_IN01_ANIM00_NAME		= "Cmn_Std_In01_00";
		private const string	UI_OUT01_ANIM00_NAME	= "Cmn_Std_Out01_00";

		[SerializeField]	protected	UILabel	m_name_lbl;
		[SerializeField]	protected	UILabel	m_info_lbl;

		// 初期化
		public	bool		initialize( ResultMgr.ResultData a_data ) {
			// Null data or a kind not listed returns false and leaves the labels unchanged.
			if( a_data == null ) {
				return	false;
			}
			switch( a_data.kind ) {
				case	ResultMgr.RESULT_KIND.EXPLORE:				//!< 探索
					// The as-cast expects the object's type to match its kind; if they differ,
					// ex_data is null here.
					ResultMgr.ExploreResultData ex_data = a_data as ResultMgr.ExploreResultData;
					setName( ex_data.explore.stage );
					setInfo( ex_data.explore.floor );
					break;
				case	ResultMgr.RESULT_KIND.SOLOBATTLE:			//!< ソロバトル
				case	ResultMgr.RESULT_KIND.TEAMBATTLE:			//!< チームバトル
				case	ResultMgr.RESULT_KIND.PETIT_RAID:			//!< プチレイド
					ResultMgr.TeamBattleResultData tb_data = a_data as ResultMgr.TeamBattleResultData;
					setName( tb_data.team_battle.boss );
					setInfo(string.Empty);
					break;
				case	ResultMgr.RESULT_KIND.STORY_MAIN:			//!< メインストーリー
				case	ResultMgr.RESULT_KIND.STORY_SUB:			//!< サブストーリー
				case	ResultMgr.RESULT_KIND.SOLO_STORY_TEAMBATTLE://!< ソロストーリーチームバトル
				case	ResultMgr.RESULT_KIND.STORY_TEAMBATTLE:		//!< ストーリーチームバトル
				case	ResultMgr.RESULT_KIND.PVP:					//!< PVP
					setName(string.Empty);
					setInfo(string.Empty);
					break;
				default:
					return	false;
			}
			return	true;
		}
		
		// 名前の設定
		public	void	setName( string a_str ) {
			m_name_lbl.text = a_str;
		}

		// 情報の設定
		public	void	setInfo( string a_str ) {
			m_info_lbl.text = a_str;
		}

		// UIのイン、アウト
		public	void	uiInOut( bool a_in ) {
			// Stopping first ends any running in or out clip before the requested one is played.
			this.GetComponent<Animation>().Stop();
			if( a_in ) {
				this.GetComponent<Animation>().Play( UI_IN01_ANIM00_NAME );
			}
			else {
				this.GetComponent<Animation>().Play( UI_OUT01_ANIM00_NAME );
			}
		}
	};
};
