/*
 * Loads the story battle CSV into one record per battle id, holding map and party ids, initial
 * resource values, end conditions and a help card definition. getStoryBattleCsvData returns the
 * record or logs a warning and returns null. Rows are parsed column by column in the order the
 * fields are assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class StoryBattleCsvData
{
	// 終了条件
	[Serializable]
	public struct EndCondition
	{
		public int turn;			// ターン
		public int enemy_hp_per;	// エネミーの残りHP（％）
		public bool is_user_hp_zero;// ユーザーのHPが０になった場合
	}

	// ヘルプ星辰情報
	[Serializable]
	public class HelpCardInfo
	{
		public int card_id;
		public int card_lv;
		public BATTLE5_HELP_CARD_TARGET_TYPE target;
		/// <summary>
		/// Sized to Const.BATTLE5_HELP_CARD_SKILL_EXEC_TURN_MAX; the loader fills one flag per
		/// element from consecutive columns.
		/// </summary>
		public bool[] is_skill_exec_turn = new bool[Const.BATTLE5_HELP_CARD_SKILL_EXEC_TURN_MAX];
	}

	public int id;
	public bool is_tutorial;
	public bool is_3d;
	public int enemyparty_id;
	public int map3d_id;
	public int map2d_id;
	public int cost_initial;		// コスト初期値
	public int burstGaugeInitial;	// バーストゲージ初期値   1000で１段階ゲージ貯まる（指定していない場合は0秒初期）
	public int hold_max;			// 手数上限数
	public int next_part_id;		// 次のPartID
	public EndCondition endcondition;		// 終了条件
	public HelpCardInfo helpcard_info = new HelpCardInfo();
}

/* ***********************************************************
 * @brief ストーリーバトルのデータコンテナ
 *************************************************************/
public class StoryBattleDataContainer : DataContainerBase<StoryBattleDataContainer,int,StoryBattleCsvData>
{
	private static readonly string STORYBATTLE_CSV_FILE_PATH = "Container/story/story_battle.csv";	//!< 読み込むcsvファイル

	/* ***********************************************************
	 * @brief CSVデータを取得する
	 *************************************************************/
	public StoryBattleCsvData getStoryBattleCsvData(int a_index)
	{
		if (m_datacontainer.ContainsKey(a_index))
		{
			return m_datacontainer[a_index] ;
		}

		Dbg.LogWarning("Not Found StoryBattleID!! " + a_index) ;

		return null ;
	}

	/* ***********************************************************
	 * @brief ヘルプバトル用の星辰対象タイプを文字列から変換
	 *************************************************************/
	private BATTLE5_HELP_CARD_TARGET_TYPE convStringToBattleMemberType(string type)
	{
		switch(type)
		{
			case "USER_RANDOM":	return BATTLE5_HELP_CARD_TARGET_TYPE.USER_RANDOM;
			case "USER1":	return BATTLE5_HELP_CARD_TARGET_TYPE.USER1;
			case "USER2":	return BATTLE5_HELP_CARD_TARGET_TYPE.USER2;
			case "USER3":	return BATTLE5_HELP_CARD_TARGET_TYPE.USER3;
			case "USER4":	return BATTLE5_HELP_CARD_TARGET_TYPE.USER4;
			case "ENEMY_RANDOM":	return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY_RANDOM;
			case "ENEMY1":	return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY1;
			case "ENEMY2":	return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY2;
			case "ENEMY3":	return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY3;
			case "ENEMY4":	return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY4;
		}

		return  BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY_RANDOM;
	}

	/* ***********************************************************
	 * @brief CSVデータを読み込む前に実行される処理
	 *************************************************************/
	protected override void	prevLoadCsvData()
	{
		//データコンテナではCSVファイル読み込みが終わっていなければ、ここで読み込むか、
		//読み込みフェーズが終わってからデータをパースするように設定できます。今回ここに書かれているのは、ファイル読み込みだけです。
		this.prevLoadCsvData(STORYBATTLE_CSV_FILE_PATH) ;
	}

	/* ***********************************************************
	 * @brief CSVファイルの読み込み
	 *************************************************************/
	protected override bool	loadCsvData(string a_csv, string filename)
	{
		// csvファイルを見てデータを上げていこう
		CSV csv = new CSV() ;
		if(!csv.setData(a_csv, ','))
		{
			Dbg.LogWarning("not found story_battle csv data!! file_path=" + STORYBATTLE_CSV_FILE_PATH) ;
			return false;
		}

		while(!csv.isLineEnd())
		{
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#')
			{
				int idx = Global.parseInt(id) ;
				// A repeated id keeps the first row and silently ignores the later ones, so
				// duplicates do not throw here.
				if (!m_datacontainer.ContainsKey(idx))
				{
					StoryBattleCsvData data = new StoryBattleCsvData() ;

					data.id = idx ; // ID
					data.is_tutorial = csv.popBool(true);
					data.is_3d = csv.popBool(true);
					data.enemyparty_id = csv.popInt();
					data.map3d_id = csv.popInt();
					data.map2d_id = csv.popInt();
					// cost_initial and hold_max pass -1, and burstGaugeInitial passes 0, to
					// popInt; the other integer columns use the plain overload.
					data.cost_initial = csv.popInt(-1);
					data.burstGaugeInitial = csv.popInt(0);
					data.hold_max = csv.popInt(-1);
					data.next_part_id = csv.popInt();
					data.endcondition.turn = csv.popInt();						// 終了条件のターン
					data.endcondition.enemy_hp_per = csv.popInt();				    // エネミーの残りHPが特定の値以下になった場合に終了
					data.endcondition.is_user_hp_zero = csv.popBool(false);			// ユーザーのHPが０になった場合
					data.helpcard_info.card_id = csv.popInt();					// ヘルプ星辰
					data.helpcard_info.card_lv = csv.popInt();					// ヘルプ星辰Lv
					// The target column holds one of the names handled by
					// convStringToBattleMemberType.
					data.helpcard_info.target = convStringToBattleMemberType(csv.popString());
					// Reads exactly Const.BATTLE5_HELP_CARD_SKILL_EXEC_TURN_MAX trailing columns,
					// filling the flags in column order.
					for(int count = 0; count < Const.BATTLE5_HELP_CARD_SKILL_EXEC_TURN_MAX; count++)
					{
						data.helpcard_info.is_skill_exec_turn[count] = csv.popBool(false);
					}

					m_datacontainer.Add(idx, data) ;
				}
			}
			csv.nextLine() ;
		}

		return true;
	}
}
//EOF
