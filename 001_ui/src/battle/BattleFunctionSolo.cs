/*
 * Provides the solo and team variants of the battle flow on top of BattleFunctionBase. initialize
 * picks the local member slot, sets the shared random seed and battle count from server start
 * data, and the solo variant sizes per-battle arrays that setReport fills with command strings and
 * enemy defeat bits. cbBattleSetup creates the battle objects, and _battleStart goes ahead only
 * once both the preload and object-setup flags are set. The solo path then configures and starts
 * the battle plugin, and the team path tells the server that setup is finished. cbRoomComeback
 * restores UI and model state when play resumes between battles.
 */
using System;
using UnityEngine;

// バトル機能：ソロ演出クラス
namespace battle
{
	public class BattleSoloFunction : BattleFunctionBase
	{

		// 入力された行動選択リスト
		protected string[]				m_input_cmds;
		public BattleSoloFunction()
		{

		}
		

	#region フィールド

		// 最初の入力コマンド
		protected string				m_first_input_cmd = string.Empty;
		// 各戦闘の終了時に撃破した敵スロット情報
		protected int[]					m_enemy_dead_bits;
		
	#endregion // フィールド

		// ソロ演出初期設定
		public override bool initialize( BATTLE5_MODE a_mode, bool is_2d )
		{
			// Base initialization must succeed first; a failure there stops everything below.
			if( !base.initialize( a_mode, is_2d ) )
			{
				return false;
			}
			// 自ユーザーメンバーの設定
			BattleDefs.setSelfMemberType( BATTLE5_MEMBER_TYPE.USER1 );
			// プレイヤー設定
			BattleDefs.setPlayerMemberType( BattleDefs.getSelfMemberType() );

			// 全ユーザーのデフォルトデータ設定
			BattleParamMgr.singleton.setupUserMemberdata();
			
			// モードごとに初期化
			switch( a_mode )
			{
				// 探索
				case BATTLE5_MODE.EXPLORE:
					{
						// サーバーからの情報
						proto.TeamBattleSoloStartReceiveData data = (TeamBtMgr.singleton != null) ? TeamBtMgr.singleton.msoloStart : null;
						// Missing start data fails initialization before the per-battle arrays are
						// allocated.
						if( data == null )
						{
							return false;
						}
						// 2014/04/08 : 乱数シード登録
						BattleParamMgr.singleton.seed = data.seed;
						// 数
						m_battle_max = data.battles.Length;
						break;
					}
				// ストーリー
				case BATTLE5_MODE.STORY:
					{
						switch( StoryMgr.singleton.CurrentMode )
						{
							// メイン
							case StoryMgr.MODE.MAIN_STORY:
								{
									// サーバーからの情報
									proto.StoryMainStartReceiveData data = StoryMgr.singleton.MainStartData;
									if( data == null )
									{
										return false;
									}
									// 2014/04/08 : 乱数シード登録
									BattleParamMgr.singleton.seed = data.seed;
									break;
								}
							// サブ
							case StoryMgr.MODE.SUB_STORY:
								{
									// サーバーからの情報
									proto.StorySubStartReceiveData data = StoryMgr.singleton.SubStartData;
									if( data == null )
									{
										return false;
									}
									// 2014/04/08 : 乱数シード登録
									BattleParamMgr.singleton.seed = data.seed;
									break;
								}
							// チームバトル
							case StoryMgr.MODE.TEAMBATTLE_STORY:
								{
									// サーバーからの情報
									proto.StoryTeamBattleStartReceiveData data = StoryMgr.singleton.TeamBattleStartData;
									if( data == null )
									{
										return false;
									}
									BattleParamMgr.singleton.seed = data.seed;
									break;
								}
						}
						break;
					}
			}

			// 最初の入力コマンド
			m_first_input_cmd = string.Empty;

			// 戦闘回数分だけ初期化
			m_input_cmds = new string[m_battle_max];
			// Each array gets one slot per battle, indexed by m_battle_idx in setReport. A count
			// of zero gives empty arrays, so setReport returns early.
			for( int i = 0 ; i < m_battle_max ; ++i )
			{
				m_input_cmds[i] = string.Empty;
			}
			// 敵スロット撃破情報
			m_enemy_dead_bits = new int[m_battle_max];
			for( int i = 0 ; i < m_battle_max ; ++i )
			{
				m_enemy_dead_bits[i] = 0;
			}

			calcProgressCount();

			return true;
		}

		// コインコンティニュー受付モード更新
		public override void updateContinueMode()
		{
			base.updateContinueMode();
			// コインコンティニュー更新
			if( m_continue_mode != CONTINUE_MODE.COIN )
			{
				return;
			}
			// 通過チケットを持っている場合
			TeamBtMgr team_bt = TeamBtMgr.singleton;
			// Holding a pass ticket turns a coin continue into a rookie continue.
			if( (team_bt != null) && (team_bt.pass > 0) )
			{
				m_continue_mode = CONTINUE_MODE.ROOKIE;
			}
		}

		// バトル終了
		public override void battleEnd()
		{
			if( !m_is_battle )
			{
				return;
			}
			BattlePluginMgr.singleton.End();
			base.battleEnd();
		}

		// 最初の入力コマンド
		public override void setFirstInputCmd( string cmd )
		{
			// 先手時以外は意味ないので、処理しない
			if( m_battle_count != (int)TURN_NUM.FIRST_TURN )
			{
				return;
			}
			m_first_input_cmd = cmd;
		}

		// リポート作成
		public override void setReport( string report, int dead_bits )
		{
			// 配列が無い場合
			if( m_input_cmds == null )
			{
				return;
			}
			// 戦闘回数がリセットされている場合
			if( m_battle_idx >= m_input_cmds.Length )
			{
				return;
			}
			// 敵の生死情報配列が無い場合
			if( m_enemy_dead_bits == null )
			{
				return;
			}
			// 戦闘回数がリセットされている場合
			if( m_battle_idx >= m_enemy_dead_bits.Length )
			{
				return;
			}
			// 先手時は最初の入力コマンドを連結
			if( m_battle_count == (int)TURN_NUM.FIRST_TURN )
			{
				// Trailing NUL characters are trimmed from both parts before joining, so "A\0\0"
				// followed by "B\0" is stored as "AB".
				m_input_cmds[m_battle_idx] = m_first_input_cmd.TrimEnd('\0') + report.TrimEnd('\0');
			}
			else
			{
				m_input_cmds[m_battle_idx] = report.TrimEnd('\0');
			}
			// The defeat bits are stored in the same battle slot as the command string.
			m_enemy_dead_bits[m_battle_idx] = dead_bits;
		}

		public override void updateReport()
		{
			if( !m_is_battle )
			{
				return;
			}
			if( BattlePluginMgr.singleton == null )
			{
				return;
			}
			BattlePluginMgr.singleton.Report();
		}

		public override string[] getInputCmds()
		{
			return m_input_cmds;
		}
		public override int[] getEnemyDeadBits()
		{
			return m_enemy_dead_bits;
		}
		// ゲーム終了か？
		public override bool isGameEnd()
		{
			if( BattleParamMgr.singleton == null )
			{
				return false;
			}
			return ( (BattleParamMgr.singleton.is_sequence_end == true) ? true : false );
		}

		// 演出前の生成
		protected override void cbBattleSetup()
		{
			// BPセットアップ
			SetupBattlePlugin();

			// バトルオブジェクト生成
			_createBattleObject( delegate () {OnCreateBattleObjectEnd();} );
		}
		
		// バトル開始可能か
		protected override void _battleStart()
		{
			// プリロードが終わって
			if( !m_is_preload_end )
			{
				return;
			}
			// プレハブ生成が終わって
			if( !m_is_battle_setup_end )
			{
				return;
			}
			base._battleStart();

			// The plugin is started only after the base start has run.
			BattlePluginMgr.singleton.Start();
		}

		// 復帰時処理
		protected override void cbRoomComeback()
		{
			// fadeレイヤーだけ残してクリア
			ScreenEffectMgr.singleton.clearFadeOther( new Global.LAYER[]{ Global.LAYER.FADE } );

			// フラグリセット
			m_is_battle				= true;
			m_is_battle_setup_end	= true;

			// 復帰演出直前
			BattleDirectionMgr.singleton.notifyPreExecComeback();
			// インターバル演出
			BattleResultCmdMgr.singleton.execComeback();

			// シーケンスリセット
			TMonoBehaviourSingleton<ui.battle.HandSlotSet>.instance.notifyRoomComeback();
			TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.notifyRoomComeback();
			TMonoBehaviourSingleton<ui.battle.EnemySet>.instance.notifyRoomComeback();

			// 次のバトル行ったよ
			base.cbRoomComeback();

			// バトル開始リクエスト
			BattlePluginMgr.singleton.TurnPhase();
		}

		// BP
		private void SetupBattlePlugin()
		{
			if( BattlePlugin.IsEnableWeb( BattleMode ) )
			{
				SetupBattlePluginWeb();
			}
			else
			{
				SetupBattlePluginNative();
			}
		}
		private void SetupBattlePluginNative()
		{
			bool setup = false;
			// 味方設定
			if( m_battle_count == (int)TURN_NUM.FIRST_TURN )
			{
				// 味方設定
				setup = BattlePluginMgr.singleton.UserSet();
				if( !setup )
				{
					return;
				}
				// 敵設定
				setup = BattlePluginMgr.singleton.NpcAISet();
				if( !setup )
				{
					return;
				}
				// ぷれいログ設定
				setup = BattlePluginMgr.singleton.PlayLogSet();
				if( !setup )
				{
					return;
				}
			}
			// ラン別敵設定
			setup = BattlePluginMgr.singleton.EnemySet();
			if( !setup )
			{
				return;
			}

			// 初回なら
			if( m_battle_count == (int)TURN_NUM.FIRST_TURN )
			{
				// バトル開始時自動操作プラグイン設定
				setup = BattlePluginMgr.singleton.AwakeTakeOverSet();
				if( !setup )
				{
					return;
				}

				// ターン制限設定
				if( TeamBtMgr.singleton != null )
				{
					proto.TeamBattleSoloStartReceiveData battle_start = TeamBtMgr.singleton.msoloStart;
					// A turn limit is applied only when the start data has a positive end turn; if
					// applying it fails, the rest of the setup is skipped.
					if( battle_start != null && 0 < battle_start.end_turn && !BattlePluginMgr.singleton.LimitTurnSet( battle_start.end_turn ) )
					{
						return;
					}
				}
			}


			if( m_battle_count == (int)TURN_NUM.FIRST_TURN )
			{
				// トランスゲージ設定
				setup = BattlePluginMgr.singleton.TranceGaugeSet();
				if( !setup )
				{
					return;
				}
				// エレメントゲージ設定
				setup = BattlePluginMgr.singleton.BurstGaugeSet();
				if( !setup )
				{
					return;
				}
				// エレメントゲージ値設定
				setup = BattlePluginMgr.singleton.BurstGaugeValueSet();
				if( !setup )
				{
					return;
				}
			}

			BATTLE5_MODE mode = BattleMode;
			switch( mode )
			{
				// ストーリー
				case BATTLE5_MODE.STORY:
				{
					// ストーリーではデッキの山をランダムにしない
					BattlePluginMgr.singleton.StoryDeckShuffleOff();
					// ストーリーではボスHPが0になると即戦闘終了
					BattlePluginMgr.singleton.StoryBattleEndOrder();
					// ストーリーではヘルプカードを出すラン指定
					BattlePluginMgr.singleton.StoryHelpCardSet();
					break;
				}
			}
		}
		private void SetupBattlePluginWeb()
		{
			// In web mode the battle is initialised only on the first turn, and enemies are set up
			// for every battle.
			if( m_battle_count == (int)TURN_NUM.FIRST_TURN )
			{
				BattlePluginMgr.singleton.InitBattle( BattleMode );
			}
			BattlePluginMgr.singleton.InitEnemy();
		}

		// バトルオブジェクト生成完了
		private void OnCreateBattleObjectEnd()
		{
			// In web mode the start waits until the plugin reports that all delays have finished.
			if( BattlePlugin.IsEnableWeb( BattleMode ) )
			{
				BattlePluginMgr.singleton.SetCallbackFinishAllDelay( delegate ()
				{
					DoBattleStart();
				} );
			}
			else
			{
				DoBattleStart();
			}
		}
		private void DoBattleStart()
		{
			m_is_battle_setup_end	= true;
			_battleStart();
		}
	}

	// バトル機能：チーム演出クラス
	public class BattleTeamFunction : BattleFunctionBase
	{
		public BattleTeamFunction()
		{

		}
		
		// チーム演出初期設定
		public override bool initialize( BATTLE5_MODE a_mode, bool is_2d )
		{
			if( !base.initialize( a_mode, is_2d ) )
			{
				return false;
			}
			// 自ユーザーを判定して自メンバーをセットする
			do
			{
				if( BattlesvMgr.singleton == null )
				{
					break;
				}
				proto.UserInfo user_info = GameMgr.singleton.user_info;
				if( user_info == null )
				{
					break;
				}
				// 自ユーザー検索
				for( int i = 0 ; i < Const.BATTLE5_USER_MAX ; ++i )
				{
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)( (int)BATTLE5_MEMBER_TYPE.USER1 + i );
					RoomMemberInfo info = getRoomMemberInfo( member_type );
					if( info == null || (user_info.userid != info.userid) )
					{
						continue;
					}
					// 自ユーザーのメンバー設定
					BattleDefs.setSelfMemberType( member_type );
					// プレイヤー設定
					BattleDefs.setPlayerMemberType( BattleDefs.getSelfMemberType() );
					break;
				}
			} while ( false );

			// 全ユーザーのデフォルトデータ設定
			BattleParamMgr.singleton.setupUserMemberdata();

			// サーバーからの本数情報
			RoomCountdownFinish svdata = (BattlesvMgr.singleton != null) ? BattlesvMgr.singleton.m_roomcountdown_finish : null;
			if( svdata != null )
			{
				// Without countdown data the battle count is left unchanged.
				m_battle_max = svdata.battle_num;
			}

			// 残り回数カウント
			calcProgressCount();

			addSoundListChat( ref m_sound_bind_list );

			return true;
		}

		// コインコンティニュー受付モード更新
		public override void updateContinueMode()
		{
			base.updateContinueMode();
			// コインコンティニュー更新
			if( m_continue_mode != CONTINUE_MODE.COIN )
			{
				return;
			}
			// ルーキーコンティニュー更新  2014/10/01 : 通過チケット持ってたら回数関係なく再挑戦できる
			TeamBtMgr team_bt = TeamBtMgr.singleton;
			// A pass ticket turns a coin continue into a rookie continue, however many tries have
			// been used.
			if( team_bt.pass > 0 )
			{
				m_continue_mode = CONTINUE_MODE.ROOKIE;
			}
		}


		
		// ネクストバトルかどうか
		public override bool isNextBattle()
		{
			if( isGameEnd() == true )	// ゲーム終了
			{
				return false;
			}
			return true;
		}

		// ゲーム終了か？
		public override bool isGameEnd()
		{
			if( BattleParamMgr.singleton == null )
			{
				return false;
			}
			// The game counts as ended only when the sequence has ended and the server marks the
			// final game; without the server manager it is not ended.
			do
			{
				// ゲームクリアならば
				if( BattleParamMgr.singleton.is_sequence_end )
				{
					if( BattlesvMgr.singleton == null )
					{
						 break; 
					}
					// サーバーからの最終フラグ
					return BattlesvMgr.singleton.isFinalGame;
				}
				return false;
			} while ( false );
			return false;
		}

		// ゲーム初期化から始まるか？
		public override bool isGameNextStart()
		{
			if( BattleParamMgr.singleton == null )
			{
				return false;
			}
			// Same test as isGameEnd, but it reports the server's all-members-dead flag instead.
			do
			{
				// ゲームクリアならば
				if( BattleParamMgr.singleton.is_sequence_end )
				{
					if( BattlesvMgr.singleton == null )
					{
						break ; 
					}
					// サーバーからの全滅フラグ
					return BattlesvMgr.singleton.isAllGameMemberDead;
				}
				return false;
			} while ( false );
			return false;
		}

		// 演出前の生成
		protected override void cbBattleSetup()
		{
			// バトルオブジェクト生成
			_createBattleObject( delegate () {m_is_battle_setup_end = true; _battleStart();} );
		}

		// 復帰時処理
		protected override void cbRoomComeback()
		{
			// ロード画面削除
			LoadingUIMgr.delete();

			// fadeレイヤーだけ残してクリア
			ScreenEffectMgr.singleton.clearFadeOther( new Global.LAYER[]{ Global.LAYER.FADE } );

			// 復帰演出開始前
			BattleResultCmdMgr.singleton.execPreComeback();

			// ここでバトルシーンを作る
			_createBattleObject( delegate ()
			{
				// フラグリセット
				m_is_battle				= true;
				m_is_battle_setup_end	= true;

				// サーバーからのオブザーバー設定解除
				BattlesvMgr.singleton.m_observer = false;
				// 全滅フラグ解除
				BattlesvMgr.singleton.isAllGameMemberDead = false;

				// 復帰演出直前
				BattleDirectionMgr.singleton.notifyPreExecComeback();
				// インターバル演出
				BattleResultCmdMgr.singleton.execComeback();
			
				// シーケンスリセット
				TMonoBehaviourSingleton<ui.battle.HandSlotSet>.instance.notifyRoomComeback();
				TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.notifyRoomComeback();
				TMonoBehaviourSingleton<ui.battle.EnemySet>.instance.notifyRoomComeback();
			
				// 2014/09/13	瀕死バグ修正。瀕死中に抜けたプレイヤーに対するエラー対策
				if( m_is_2d == false )
				{
					// In 3D, only user and enemy slots are checked. Living members are revived,
					// and dead enemy slots are forced down with the enemy killed directly, so
					// models and UI match the member data.
					for( int i = 0, imax = (int)BATTLE5_MEMBER_TYPE.MAX ; i < imax ; ++i )
					{
						BATTLE5_MEMBER_TYPE type = (BATTLE5_MEMBER_TYPE)i;
						if( BattleDefs.isUserMember( type ) == false && BattleDefs.isEnemyMember( type ) == false )
						{
							continue;
						}
						MemberData member_data = BattleParamMgr.singleton.getMemberData( type );
						if( member_data == null )
						{
							continue;
						}
						// 瀕死以外は全回復
						if( member_data.isDead() == false )
						{
							BattleModelManage.ModelInfo info = BattleModelManage.instance.GetModelInfo( type );
							if( info != null )
							{
								info.modelControl.notifyRevive();
							}
						}
						// 瀕死。プレイヤーが抜けて戻っている場合はここで瀕死に
						else if( member_data.enemy != null )
						{
							BattleModelManage.ModelInfo info = BattleModelManage.instance.GetModelInfo( type );
							ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.instance.getEnemyForMemberType( type );
							if( info != null )
							{
								info.modelControl.notifyDown( true );
							}
							if( enemy != null )
							{
								enemy.directDeath();
							}
						}
					}
				}

				// 次のバトル行ったよ
				base.cbRoomComeback();
			} );
		}

		// バトル開始可能か
		protected override void _battleStart()
		{
			// プリロードが終わって
			if( !m_is_preload_end )
			{
				return;
			}
			// プレハブ生成が終わって
			if( !m_is_battle_setup_end )
			{
				return;
			}

			// The sync-wait notice goes out before the base start runs.
			BattleDirectionMgr.singleton.notifyOpenSynchroWait();

			base._battleStart();
			// From the second battle on, observer mode is switched on after the base start.
			if( m_battle_count > (int)TURN_NUM.FIRST_TURN )
			{
				// 2戦目以降はオブザーバー設定
				BattlesvMgr.singleton.m_observer = true;
			}
			// 乱数シード設定後にバトル開始準備終了通知
			BattlesvMgr.singleton.SendGameStartSetupFinish();
		}

		// メンバー情報取得
		protected virtual RoomMemberInfo getRoomMemberInfo( BATTLE5_MEMBER_TYPE member_type )
		{
			// This method is virtual so that a subclass can supply member info from elsewhere.
			return BattlesvMgr.singleton.GetRoomMemberInfo( member_type );
		}
	}
}
