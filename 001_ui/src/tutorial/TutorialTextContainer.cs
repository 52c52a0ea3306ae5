/*
 * Loads tutorial dialogue lines from one CSV per TUTORIAL_FLAG value, where a path's position in
 * tutorialTextCsvFilePaths is that flag's numeric value. prevLoadCsvData queues every flag's path;
 * when loadCsvData receives the text, it finds the path's index to recover the flag. It then tags
 * each parsed row with that flag in one shared list. The getters filter that list by flag and text
 * id, and clear empties it before the base clear runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace tutorial {
	/// <summary>
	/// Tutorial text 用データ管理クラス.
	/// </summary>
	public class TutorialTextContainer : DataContainerBase<TutorialTextContainer>
	{

		/// <summary>
		/// tutorial_text用データのcsvファイル.
		/// 順番はTUTORIAL_FLAG列挙に依存.
		/// </summary>
		private static readonly string[] tutorialTextCsvFilePaths = {
			"Container/tutorial/exp_fusion/exp_fusion.csv", "Container/tutorial/exp_fusion/base_select.csv", "Container/tutorial/exp_fusion/material_select.csv"	// EXP_FUSION = 0,	// 経験値合成
			, "Container/tutorial/evo_fusion/evo_fusion.csv"			// EVO_FUSION,	// 限界突破
			, "Container/tutorial/deck_edit/deck_edit.csv"				// DECK_EDIT,	// デッキ編成
            , "Container/tutorial/team_battle/stage_select.csv"         // TEAM_BATTLE_STAGE_SELECT, //討伐ステージ選択
			, "Container/tutorial/team_battle/floor_select.csv"         // TEAM_BATTLE_FLOOR_SELECT, //討伐フロア選択
			, "Container/tutorial/team_battle/deck_select.csv"          // TEAM_BATTLE_DECK_SELECT, //デッキ選択
			, "Container/tutorial/team_battle/partner_select.csv"       // TEAM_BATTLE_PARTNER_SELECT, //パートナー選択
			, "Container/tutorial/team_battle/host.csv"                 // TEAM_BATTLE_HOST //討伐開始
			, "Container/tutorial/team_battle/member_deck_select.csv"   // TEAM_BATTLE_MEMBER_DECK_SELECT, //デッキ選択
			, "Container/tutorial/team_battle/member.csv"               // TEAM_BATTLE_MEMBER //討伐開始
			, "Container/tutorial/explore/explore.csv"					// EXPREORE, //冒険
			, "Container/tutorial/card_inve/card_inve.csv"				// CARD_INVE,　//カードインベントリ
			, "Container/tutorial/stage_quest/map.csv"					// STAGE_QUEST, //クエスト
			, "Container/tutorial/stage_quest/detail.csv"
			, "Container/tutorial/tower_quest/tower_entry.csv"			// TOWER_QUEST, //タワークエスト
		};

		/// <summary>
		/// 指定したTutorialのデータを取得.
		/// </summary>
		public TutorialTextCsvData[] getTutorialTextCsvDatas( TUTORIAL_FLAG kind )
		{
			// Returns rows in load order; an unknown kind yields an empty array.
			return m_tutorial_text_list.Where( data => { return( data.tutorialKind == kind ); } ).ToArray();
		}

		/// <summary>
		/// 指定したTutorialのデータを１件取得.
		/// </summary>
		public TutorialTextCsvData getTutorialTextCsvData( TUTORIAL_FLAG kind, int text_id )
		{
			IEnumerable<TutorialTextCsvData> enumerable = m_tutorial_text_list.Where( data => { return( data.tutorialKind == kind ); } );
			// Returns null when no row matches; if ids repeat, the first loaded row wins.
			return( enumerable.FirstOrDefault( data => { return( data.textData.id == text_id ); } ) );
		}

		/// <summary>
		/// クリア処理.
		/// </summary>
		public override void clear ()
		{
			// Emptied here because rows live in this list rather than in the base container.
			m_tutorial_text_list.Clear();
			base.clear ();
		}

		/// <summary>
		/// 各種テキストデータCSVデータの事前読み込み.
		/// </summary>
		protected override void prevLoadCsvData()
		{
			foreach ( TUTORIAL_FLAG kind in Enum.GetValues( typeof(TUTORIAL_FLAG) ) ){
				// The sentinel value is skipped because it is not a real tutorial kind.
				if ( kind == TUTORIAL_FLAG.sizeof_TUTORIAL_FLAG ) {
					continue;
				}
				// The array must have an entry for every flag below the sentinel, or this index
				// throws.
				if ( string.IsNullOrEmpty( tutorialTextCsvFilePaths[ (int)kind ] ) ) {
					continue;
				}
				this.prevLoadCsvData( tutorialTextCsvFilePaths[ (int)kind ] );
			}
		}

		/// <summary>
		/// Holds rows from every tutorial file together; tutorialKind tells them apart.
		/// </summary>
		private List<TutorialTextCsvData>	m_tutorial_text_list = new List<TutorialTextCsvData>();
		/// <summary>
		/// 各種テキストデータCSVデータの読み込み.
		/// </summary>
		protected override bool loadCsvData( string a_csv_text, string a_file_path )
		{
			TUTORIAL_FLAG flag = TUTORIAL_FLAG.sizeof_TUTORIAL_FLAG;
			// The path is matched back to its index; a path not in the array leaves the sentinel
			// in place.
			for ( int i = 0; i < tutorialTextCsvFilePaths.Length; i++ ) {
				if ( tutorialTextCsvFilePaths[ i ] == a_file_path ) {
					flag = (TUTORIAL_FLAG)i;
				}
			}

			// Text from an unlisted path is rejected before parsing.
			if ( flag >= TUTORIAL_FLAG.sizeof_TUTORIAL_FLAG ) {
				return false;
			}
			
			CSV csv = new CSV();
			if ( !csv.setData( a_csv_text, ',' ) ) {
				Dbg.LogWarning( "not found csv data!! file_path" + tutorialTextCsvFilePaths[ (int)flag ] );
				return false;
			}
			
			while( !csv.isLineEnd() ){
				string inputText = csv.popString( string.Empty );
				// Empty lines and lines starting with '#' are skipped; the columns are id,
				// character id, face id and message.
				if ( inputText.CompareTo( string.Empty ) != 0 && inputText[0] != '#' ) {
					TutorialTextCsvData data = new TutorialTextCsvData();
					data.tutorialKind = flag;
					data.textData = new TutorialTextCsvData.TalkCsvData();
					data.textData.id = Global.parseInt( inputText );
					data.textData.chr_id = csv.popInt();
					data.textData.face_id = csv.popInt();
					// The message is passed through StrTable.convTag before it is stored.
					data.textData.msg = StrTable.convTag( csv.popString( string.Empty ) );
					m_tutorial_text_list.Add( data );

				}
				csv.nextLine();
			}
			return true;
			
		}
	}

}
