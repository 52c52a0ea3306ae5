/*
 * Converts battle-server traffic to and from calls on the game's managers. The constructor links
 * each incoming command name to a handler. Each Send method builds a comma-joined parameter string
 * in a fixed field order and passes it, with the command name, to the inherited Merge. Incoming
 * handlers take the raw payload as one string and follow one of two routes. Room, countdown,
 * comeback and connection events go to the matching On method of the BattlesvMgr singleton, while
 * Api battle results are queued on the BattleResultCmdMgr singleton under the handler's own name.
 * Base-class connection callbacks pass state on to BattlesvMgr, and a refused connect during a
 * comeback opens an error dialog that retires the battle.
 */
using UnityEngine;

/// <summary>
/// Every handler below takes the whole payload as one string and returns 0. Splitting it into
/// fields is left to the receiving manager, except in RecvApiGameStart, which splits off its first
/// field itself.
/// </summary>
public class BattlesvClient : TbpClient
{
    /// <summary>
    /// Handlers are bound once per client instance. Many handlers are virtual, and a delegate
    /// created from a virtual method dispatches to the most derived override. So a subclass
    /// override is the one the server's command reaches, even though registration runs in this base
    /// constructor.
    /// </summary>
    public BattlesvClient()
    {
        // Each string is the command name exactly as it arrives from the server, and no other
        // incoming name has a handler in this class.
        RegistRecvMethod("MessageTest", RecvMessageTest);
        RegistRecvMethod("RoomCreateRequestResult", RecvRoomCreateRequestResult);
        RegistRecvMethod("RoomEnterRequestResult", RecvRoomEnterRequestResult);
        RegistRecvMethod("RoomMember", RecvRoomMember);
        RegistRecvMethod("RoomMemberReserve", RecvRoomMemberReserve);
        RegistRecvMethod("RoomDelete", RecvRoomDelete);
        RegistRecvMethod("RoomCountdownStartRequestRes", RecvRoomCountdownStartRequestRes);
        RegistRecvMethod("RoomCountdownStart", RecvRoomCountdownStart);
        RegistRecvMethod("RoomCountdownFinish", RecvRoomCountdownFinish);
        RegistRecvMethod("RoomCountdownFailed", RecvRoomCountdownFailed);
        RegistRecvMethod("RoomCountdownCancel", RecvRoomCountdownCancel);
        RegistRecvMethod("RoomMatchingConditionReset", RecvRoomMatchingConditionReset);
        RegistRecvMethod("MemberChat", RecvMemberChat);
        RegistRecvMethod("MemberGameOver", RecvMemberGameOver);
        // Every handler for an Api-prefixed command queues its payload on BattleResultCmdMgr.
        // ApiGameStart also notifies BattlesvMgr first. Non-Api commands go straight to
        // BattlesvMgr or are only logged, apart from the two gimmick attack phase commands, which
        // are also queued.
        RegistRecvMethod("ApiGameStart", RecvApiGameStart);
        RegistRecvMethod("ApiTurnPhase", RecvApiTurnPhase);
        RegistRecvMethod("ApiUserPhase", RecvApiUserPhase);
        RegistRecvMethod("ApiCardPlayR", RecvApiCardPlayR);
        RegistRecvMethod("ApiUserAttack", RecvApiUserAttack);
        RegistRecvMethod("ApiGimmickSkillExec", RecvApiGimmickSkillExec);
        RegistRecvMethod("ApiEnemyPhase", RecvApiEnemyPhase);
        RegistRecvMethod("GamePause", RecvGamePause);
        RegistRecvMethod("GameNextStart", RecvGameNextStart);
        RegistRecvMethod("GameClose", RecvGameClose);
        RegistRecvMethod("RoomComeback", RecvRoomComeback);
        RegistRecvMethod("RoomComebackFailed", RecvRoomComebackFailed);
        RegistRecvMethod("ComebackResult", RecvComebackResult);
        RegistRecvMethod("ApiContinuePhaseStart", RecvApiContinuePhaseStart);
        RegistRecvMethod("ApiContinue", RecvApiContinue);
        RegistRecvMethod("ApiGameOver", RecvApiGameOver);
        RegistRecvMethod("ApiGameEnd", RecvApiGameEnd);
        RegistRecvMethod("ContinueResult", RecvContinueResult);
        RegistRecvMethod("ContinueFailed", RecvContinueFailed);
        RegistRecvMethod("ApiCardPlayPlanR", RecvApiCardPlayPlanR);
        RegistRecvMethod("UserPhaseLimitTime", RecvUserPhaseLimitTime);
        RegistRecvMethod("AwakeSkipExec", RecvAwakeSkipExec);
        // The registered name carries the Api prefix, but the handler and the tag it queues under
        // do not.
        RegistRecvMethod("ApiChaliceSphrReserve", RecvChaliceSphrReserve);
        RegistRecvMethod("ApiChaliceSphrExecUserPhase", RecvApiChaliceSphrExecUserPhase);
        RegistRecvMethod("ApiChaliceSphrExecEnemyPhase", RecvApiChaliceSphrExecEnemyPhase);
        RegistRecvMethod("ChaliceSphrSkipExec", RecvChaliceSphrSkipExec);
        RegistRecvMethod("ApiBurstSkillExecR", RecvApiBurstSkillExecR);
        RegistRecvMethod("GimmickAttackPhase", RecvGimmickAttackPhase);
        RegistRecvMethod("GimmickAttackPhaseEnd", RecvGimmickAttackPhaseEnd);
        RegistRecvMethod("GimmickMessage", RecvGimmickMessage);
        RegistRecvMethod("GimmickTriggerMessage", RecvGimmickTriggerMessage);
        RegistRecvMethod("GimmickTriggerMessageEnd", RecvGimmickTriggerMessageEnd);
        RegistRecvMethod("GimmickPreview", RecvGimmickPreview);
        RegistRecvMethod("GimmickFix", RecvGimmickFix);
        RegistRecvMethod("GimmickComeback", RecvGimmickComeback);
        // Disconnect is an ordinary command sent by the server, separate from the onClosed
        // callback that the base class raises when the connection itself ends.
        RegistRecvMethod("Disconnect", RecvDisconnect);
    }

    //--------------------------------------------------
    // 接続処理
    protected override void onConnected()
    {
        Log("onConnected");
        // The manager is reached without a null check, so BattlesvMgr must exist before the
        // connection is opened.
        TSingleton<BattlesvMgr>.instance.OnConnected();
    }

    protected override void onClosed()
    {
        Log("onClosed");
        // The manager singleton may be absent when the connection ends, so both notifications are
        // guarded. When it exists it receives OnConnected and then OnClosed, in that order.
        if (TSingleton<BattlesvMgr>.instance != null)
        {
            TSingleton<BattlesvMgr>.instance.OnConnected();
            TSingleton<BattlesvMgr>.instance.OnClosed();
        }
    }
    protected override void onException(TBP_EXCEPTION _value, System.Exception _exp)
    {
        Log("onException");
        // The manager gets the exception kind as its enum name, plus the original exception,
        // before any closing or dialog logic below runs.
        TSingleton<BattlesvMgr>.instance.OnException(_value.ToString(), _exp);


        // This method closes the connection only when the BattleMgr singleton is absent. While a
        // battle object exists, the connection stays open here.
        if (TSingleton<battle.BattleMgr>.instance == null)
        {
            Close();
        }

        switch (_value)
        {
            case TBP_EXCEPTION.CONNECT_REFUSED:
                {
                    // A refused connection produces a dialog only while a comeback is in progress.
                    // Every other exception kind, and a refusal outside a comeback, gets nothing
                    // beyond the notification and the possible close above.
                    if (TSingleton<BattlesvMgr>.instance.IsComeback())
                    {
                        // The callback runs when the dialog is dismissed: it hides the dialog
                        // object, then retires the battle. It reads the BattleMgr singleton at
                        // that later moment, not when the dialog opens.
                        ui.common.EventCallBack.callback csd = (GameObject obj) =>
                        {
                            obj.SetActive(false);

                            TSingleton<battle.BattleMgr>.instance.retire();
                        };

                        // The message text comes from the string table by category and two
                        // indices.
                        TSingleton<DialogMgr>.instance.openErrorDialog(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 10), csd, null);
                    }

                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Overrides the base hook with no work.
    /// </summary>
    protected override void onThink()
    {
    }

    protected override void onRecvPong()
    {
        // A pong only writes a log line; no timing or state is recorded.
        Log("onRecvPong");
    }


    //--------------------------------------------------
    // コマンド関数
    //--------------------------------------------------
    // [Test]テストを送る
    public void SendTest()
    {
        // Diagnostic command whose parameter contains a line break and ends with a trailing comma.
        string command = "Test";
        string param = "ああああああ\n";
        param += "（＾Д＾）,";
        param += "test2,";
        param += "test3,";
        Merge(command, param);
    }

    // [Test2]テストを送る
    public void SendTest2()
    {
        string command = "Test2";
        string param = string.Empty;
        // No-argument commands send string.Empty as the parameter, not null, so Merge always gets
        // a string.
        Merge(command, param);
    }

    // [AdminCmd]GM更生用
    public void SendAdminCmd(string _cmd)
    {
        string command = "AdminCmd";
        // The given text becomes the whole parameter unchanged and is logged before sending.
        string param = _cmd;
        Log(command + ": " + param);
        Merge(command, param);
    }

    // [RoomCreateRequest]ルーム作成を要求する
    public void SendRoomCreateRequest(long _space, int _roundCycle, int _srcAreaId, string _ietms, int _isFriend, int _enemyCntR, int _enemyCnt, int _robPercent, string _rescueGames, string _npcId, string _isSingLimit)
    {
        string command = "RoomCreateRequest";
        // Eleven fields are joined in this exact order. String arguments are appended as given
        // with no escaping, so a comma inside one adds separators to the result. A null string
        // becomes an empty field, because C# concatenation treats null as empty. Example: space 7,
        // cycle 3, area 12, items "a", friend 1, counts 2 and 4, percent 50, rescue "r", npc "n",
        // limit "0" gives "7,3,12,a,1,2,4,50,r,n,0".
        string param = _space.ToString();
        param += "," + _roundCycle.ToString();
        param += "," + _srcAreaId.ToString();
        param += "," + _ietms;
        param += "," + _isFriend.ToString();
        param += "," + _enemyCntR.ToString();
        param += "," + _enemyCnt.ToString();
        param += "," + _robPercent.ToString();
        param += "," + _rescueGames;
        param += "," + _npcId;
        param += "," + _isSingLimit;
        Log(command + ": " + param);
        Merge(command, param);
    }

    // [RaceRoomCreateRequest]レースコロシアムのルーム作成を要求する
    public void SendRaceRoomCreateRequest(long _space, long _userID, string _authKey, int _cup, int _userAttack, string _items, string _spearArak)
    {
        // Sends the same command name as SendRoomCreateRequest with a different seven-field list,
        // so the two calls differ only in the parameter string they produce.
        string command = "RoomCreateRequest";
        string param = _space.ToString();
        param += "," + _userID.ToString();
        param += "," + _authKey;
        param += "," + _cup.ToString();
        param += "," + _userAttack.ToString();
        param += "," + _items;
        param += "," + _spearArak;
        // Only the command name is logged, so the parameter string holding the auth key is not
        // written to the log.
        Log(command);
        Merge(command, param);
    }


    // [RoomEnterRequest]ルームに入る
    public void SendRoomEnterRequest(long _space, long _userID, string _authKey, int _activeDeck, string _items, string _weaponSetting, string _spearArak)
    {
        string command = "RoomEnterRequest";
        // Example: space 5, user 1001, key "k", deck 2, items "i", weapon "w", last "s" gives
        // "5,1001,k,2,i,w,s".
        string param = _space.ToString();
        param += "," + _userID.ToString();
        param += "," + _authKey;
        param += "," + _activeDeck.ToString();
        param += "," + _items;
        param += "," + _weaponSetting;
        param += "," + _spearArak;
        Log(command);
        Merge(command, param);
    }

    // [RaceRoomEnterRequest]
    public void SendRaceRoomEnterRequest(long _space, long _userID, string _authKey, int _cup, int _userAttack, string _items, string _spearArak)
    {
        // Shares the RoomEnterRequest command and the seven-field length with
        // SendRoomEnterRequest. Positions four to six carry cup, attack and items instead of deck,
        // items and weapon setting.
        string command = "RoomEnterRequest";
        string param = _space.ToString();
        param += "," + _userID.ToString();
        param += "," + _authKey;
        param += "," + _cup.ToString();
        param += "," + _userAttack.ToString();
        param += "," + _items;
        param += "," + _spearArak;
        Log(command);
        Merge(command, param);
    }

    //[RoomLoadingFinish]ルームのローディング開始が完了した時に送信する
    public void SendRoomLoadingFinish()
    {
        // This command is logged with an empty parameter, so its log line ends right after the
        // colon.
        string command = "RoomLoadingFinish";
        string param = string.Empty;
        Log(command + ": " + param);
        Merge(command, param);
    }

    // [RoomLeaveRequest]ルームから退室する
    public void SendRoomLeaveRequest()
    {
        string command = "RoomLeaveRequest";
        string param = string.Empty;
        Merge(command, param);
    }

    // [RoomCountdownStartRequest]ルームのカウントダウンを要求する
    public void SendRoomCountdownStartRequest()
    {
        string command = "RoomCountdownStartRequest";
        string param = string.Empty;
        Merge(command, param);
    }

    // [RoomCountdownCancelRequest]ルームのカウントダウンのキャンセルを要求する
    public void SendRoomCountdownCancelRequest()
    {
        string command = "RoomCountdownCancelRequest";
        string param = string.Empty;
        Merge(command, param);
    }

    // [RoomMatchingConditionResetRequest]ルームの募集条件をリセットする
    public void SendRoomMatchingConditionResetRequest()
    {
        string command = "RoomMatchingConditionResetRequest";
        string param = string.Empty;
        Merge(command, param);
    }

    // [Chat]チャットを発言する
    public void SendChat(int _charaID)
    {
        string command = "Chat";
        // The character id is the only field; id 3 sends "3".
        string param = _charaID.ToString();
        Merge(command, param);
    }

    // [LoadingFinish]ゲームのローディングが完了した時に送信する
    public void SendLoadingFinish()
    {
        string command = "LoadingFinish";
        // This and the other finish commands below carry no fields; each one is identified by its
        // command name alone.
        string param = string.Empty;
        Merge(command, param);
    }

    // [GameStartFinish]ゲーム開始までの準備が完了した時に送信する
    public void SendGameStartFinish()
    {
        string command = "GameStartFinish";
        string param = string.Empty;
        Merge(command, param);
    }

    // [GameNextFinish]ゲームワンクールの動作が完了した時に送信する
    public void SendGameNextFinish()
    {
        string command = "GameNextFinish";
        string param = string.Empty;
        Merge(command, param);
    }

    // [CardPlay]カード操作を行なう
    public void SendCardPlay(int _status
                           , int _startSlot
                           , int _startPosX
                           , int _startPosY
                           , int _space
                           , int _sphereId
                           , int _dstPosX
                           , int _dstPosY
                           , int _squareNum
                           , int _planId
                           , int _squareInfoNum
                           , int _mapChipId)
    {
        string command = "CardPlay";
        // Twelve integer fields in this fixed order. Example: status 1, slot 0, start (2,3), space
        // 4, sphere 5, destination (6,7), then 8, 9, 10, 11 gives "1,0,2,3,4,5,6,7,8,9,10,11".
        string param = _status.ToString();
        param += "," + _startSlot.ToString();
        param += "," + _startPosX.ToString();
        param += "," + _startPosY.ToString();
        param += "," + _space.ToString();
        param += "," + _sphereId.ToString();
        param += "," + _dstPosX.ToString();
        param += "," + _dstPosY.ToString();
        param += "," + _squareNum.ToString();
        param += "," + _planId.ToString();
        param += "," + _squareInfoNum.ToString();
        param += "," + _mapChipId.ToString();
        Merge(command, param);
    }

    // [CardPlayTimeup]カード操作を行なう
    public void SendCardPlayTimeup(int _timeup,
                    int _startSlot,
                    int _startPosX,
                    int _startPosY,
                    int _space,
                    int _sphereId,
                    int _dstPosX,
                    int _dstPosY,
                    int _cardSectionNum,
                    int _planId,
                    int _srcArea,
                    int _mapChip)
    {
        string command = "CardPlayTimeup";
        // Same twelve-slot layout as SendCardPlay. The timeup value sits in the first slot, where
        // CardPlay sends status, and the last four arguments are differently named values in the
        // same positions.
        string param = _timeup.ToString();
        param += "," + _startSlot.ToString();
        param += "," + _startPosX.ToString();
        param += "," + _startPosY.ToString();
        param += "," + _space.ToString();
        param += "," + _sphereId.ToString();
        param += "," + _dstPosX.ToString();
        param += "," + _dstPosY.ToString();
        param += "," + _cardSectionNum.ToString();
        param += "," + _planId.ToString();
        param += "," + _srcArea.ToString();
        param += "," + _mapChip.ToString();
        Merge(command, param);
    }

    // [CardPlayPlan]座標計算をして欲しい
    public void SendCardPlayPlan(int _status
         , int _startSlot
         , int _startPosX
         , int _startPosY
         , int _space
         , int _sphereId
         , int _dstPosX
         , int _dstPosY
         , int _squareNum
         , int _planId
         , int _squareInfoNum
         , int _mapChipId)
    {
        string command = "CardPlayPlan";
        // Builds the same twelve-field string as SendCardPlay for the same arguments; only the
        // command name differs.
        string param = _status.ToString();
        param += "," + _startSlot.ToString();
        param += "," + _startPosX.ToString();
        param += "," + _startPosY.ToString();
        param += "," + _space.ToString();
        param += "," + _sphereId.ToString();
        param += "," + _dstPosX.ToString();
        param += "," + _dstPosY.ToString();
        param += "," + _squareNum.ToString();
        param += "," + _planId.ToString();
        param += "," + _squareInfoNum.ToString();
        param += "," + _mapChipId.ToString();
        Merge(command, param);
    }

    // [UserAttackFinish]ユーザーアタックが完了した時に送信する
    public void SendUserAttackFinish()
    {
        string command = "UserAttackFinish";
        string param = string.Empty;
        Merge(command, param);
    }

    // [EnemyPhaseFinish]敵アタックフェイズが完了した時に送信する
    public void SendEnemyPhaseFinish()
    {
        string command = "EnemyPhaseFinish";
        string param = string.Empty;
        Merge(command, param);
    }

    // [TurnPhaseFinish]ターンフェイズ終了で送信する
    public void SendTurnPhaseFinish()
    {
        string command = "TurnPhaseFinish";
        string param = string.Empty;
        Merge(command, param);
    }

    // [Comeback]カムバックを行なう
    public void SendComeback(int _mHpCalc
                            , long _playSmxNum
                            , string _decamo
                            , int _isDirectCome)
    {
        string command = "Comeback";
        // Four fields: an int, a long, a string appended as given, and an int. For example, 100,
        // 5, "x", 1 gives "100,5,x,1".
        string param = _mHpCalc.ToString();
        param += "," + _playSmxNum.ToString();
        param += "," + _decamo;
        param += "," + _isDirectCome.ToString();

        Merge(command, param);
    }

    // [ReadyToComeback]カムバックの現状を送る
    public void SendReadyToComeback()
    {
        string command = "ReadyToComeback";
        string param = string.Empty;
        Merge(command, param);
    }

    public void SendComeback2(int _mHpCalc, long _playSmxNum, string _decamo, int _isDirectCome)
    {
        string command = "Comeback";
        // Produces exactly the same command and parameter string as SendComeback for the same
        // arguments.
        string param = _mHpCalc.ToString();
        param += "," + _playSmxNum.ToString();
        param += "," + _decamo;
        param += "," + _isDirectCome.ToString();
        Merge(command, param);
    }

    // [Continue]コンティニューを要求する
    public void SendContinue()
    {
        string command = "Continue";
        string param = string.Empty;
        Merge(command, param);
    }
    // [ContinuePhaseFinish]コンティニューフェイズ終了で送信する
    public void SendContinuePhaseFinish()
    {
        string command = "ContinuePhaseFinish";
        string param = string.Empty;
        Merge(command, param);
    }

    // [GameOverPhaseFinish]ゲームオーバーフェイズが完了した時に送信する
    public void SendGameOverPhaseFinish()
    {
        string command = "GameOverPhaseFinish";
        string param = string.Empty;
        Merge(command, param);
    }

	// [GimmickAttackPhaseFinish]ギミックアタックフェイズが完了した時に送信する
	public void SendGimmickAttackPhaseFinish()
	{
		string command = "GimmickAttackPhaseFinish";
		string param = string.Empty;
		Merge(command, param);
	}

    // [Retire]リタイアを申請する
    public void SendRetire()
    {
        string command = "Retire";
        string param = string.Empty;
        // Along with SendRoomLoadingFinish, this is one of the two no-argument commands that are
        // logged before sending.
        Log(command + ": " + param);
        Merge(command, param);
    }

    //コンサートスキップ用
    public void SendAwakeSkip()
    {
        string command = "AwakeSkip";
        string param = string.Empty;
        Merge(command, param);
    }

    // [ChaliceSphrReserve]予約の開始
    public void SendChaliceSphrReserve(int _sphereId)
    {
        string command = "ChaliceSphrReserve";
        // The sphere id is the only field and is logged before sending.
        string param = _sphereId.ToString();
        Log(command + ": " + param);
        Merge(command, param);
    }

    // [ChaliceSphrExecUserPhaseFinish]予約球の実行(ユーザーフェイズ)が完了した時に送信する
    public void SendChaliceSphrExecUserPhaseFinish()
    {
        string command = "ChaliceSphrExecUserPhaseFinish";
        string param = string.Empty;
        Merge(command, param);
    }

    // [ChaliceSphrExecEnemyPhaseFinish]予約球の実行(敵フェイズ)が完了した時に送信する
    public void SendChaliceSphrExecEnemyPhaseFinish()
    {
        string command = "ChaliceSphrExecEnemyPhaseFinish";
        string param = string.Empty;
        Merge(command, param);
    }

    //コンサートスキップ用
    public void SendChaliceSphrSkip()
    {
        string command = "ChaliceSphrSkip";
        string param = string.Empty;
        Merge(command, param);
    }

    // [BurstSkillExec]バーストスキルを使用する
    public void SendBurstSkillExec(int _selectEnemy
                        , int _startSlot
                        , int _startPosX
                        , int _startPosY
                        , int _space
                        , int _sphereId
                        , int _planId)
    {
        string command = "BurstSkillExec";
        // Seven integer fields in this order: selected enemy, start slot, start X, start Y, space,
        // sphere id, plan id. The full string is logged before sending.
        string param = _selectEnemy.ToString();
        param += "," + _startSlot.ToString();
        param += "," + _startPosX.ToString();
        param += "," + _startPosY.ToString();
        param += "," + _space.ToString();
        param += "," + _sphereId.ToString();
        param += "," + _planId.ToString();
        Log(command + ": " + param);
        Merge(command, param);
    }

    //--------------------------------------------------
    // 受信関数
    private int RecvMessageTest(string _str)
    {
        // Test messages are only logged and are not passed to any manager.
        Log("RecvMessageTest: " + _str);
        return 0;
    }

    // [RoomCreateRequestResult]ルーム作成を要求した結果を受信する
    virtual protected int RecvRoomCreateRequestResult(string _str)
    {
        Log("RecvRoomCreateRequestResult: " + _str);
        // The raw payload goes to the manager unparsed. This virtual handler, like the others, can
        // be overridden, and the registered delegate then calls the override.
        TSingleton<BattlesvMgr>.instance.OnRoomCreateRequestResult(_str);
        return 0;
    }

    // [RoomEnterRequestResult]ルームに入る要求を受信する
    virtual protected int RecvRoomEnterRequestResult(string _str)
    {
        Log("RecvRoomEnterRequestResult: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomEnterRequestResult(_str);

        return 0;
    }

    // [RoomMember]メンバー情報を受信する
    virtual protected int RecvRoomMember(string _str)
    {
        Log("RecvRoomMember: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomMember(_str);

        return 0;
    }

    // [RoomMemberReserve]参加予約メンバー情報を受信する
    virtual protected int RecvRoomMemberReserve(string _str)
    {
        Log("RecvRoomMemberReserve: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomMemberReserve(_str);

        return 0;
    }

    // [RoomDelete]ルームが削除されたのを受信する
    virtual protected int RecvRoomDelete(string _str)
    {
        Log("RecvRoomDelete: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomDelete(_str);

        return 0;
    }

    // [RoomCountdownStartRequestRes]ルームのカウントダウン開始をリクエストしたのを受信する
    virtual protected int RecvRoomCountdownStartRequestRes(string _str)
    {
        Log("RecvRoomCountdownStartRequestRes: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomCountdownStartRequestRes(_str);

        return 0;
    }

    // [RoomCountdownStart]ルームのカウントダウンが開始されたのを受信する
    virtual protected int RecvRoomCountdownStart(string _str)
    {
        Log("RecvRoomCountdownStart: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomCountdownStart(_str);

        return 0;
    }

    // [RoomCountdownFinish]ルームのカウントダウンが終了したのを受信する
    virtual protected int RecvRoomCountdownFinish(string _str)
    {
        Log("RecvRoomCountdownFinish: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomCountdownFinish(_str);

        return 0;
    }

    // [RoomCountdownFailed]ルームのカウントダウンに失敗したのを受信する
    virtual protected int RecvRoomCountdownFailed(string _str)
    {
        Log("RecvRoomCountdownFailed: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomCountdownFailed(_str);

        return 0;
    }

    // [RoomCountdownCancel]ルームのカウントダウンがキャンセルされた
    virtual protected int RecvRoomCountdownCancel(string _str)
    {
        Log("RecvRoomCountdownCancel: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomCountdownCancel(_str);

        return 0;
    }

    // [RoomMatchingConditionReset]ルームの募集条件がリセットされたのを受信する
    virtual protected int RecvRoomMatchingConditionReset(string _str)
    {
        Log("RecvRoomMatchingConditionReset: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomMatchingConditionReset(_str);

        return 0;
    }

    // [MemberChat]チャットを発言したのを受信する
    virtual protected int RecvMemberChat(string _str)
    {
        Log("RecvMemberChat: " + _str);
        TSingleton<BattlesvMgr>.instance.OnMemberChat(_str);

        return 0;
    }

    // [MemberGameOver]ゲームオーバーが発生した
    private int RecvMemberGameOver(string _str)
    {
        // Only logged; this handler passes the event to no manager.
        Log("RecvMemberGameOver: " + _str);
        return 0;
    }

    // [ApiCardPlayR]カード操作結果
    private int RecvApiCardPlayR(string _api)
    {
        Log("RecvApiCardPlayR: " + _api);
        // Battle results are queued under the handler's own name as tag, with the payload
        // unchanged. Most queue calls in this class pass false for all three flags.
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiCardPlayR", _api, false, false, false);

        return 0;
    }

    // [ApiCardPlayPlanR]座標計算結果
    private int RecvApiCardPlayPlanR(string _api)
    {
        Log("RecvApiCardPlayPlanR: " + _api);
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiCardPlayPlanR", _api, false, false, false);

        return 0;
    }

    // [ApiGameStart]ゲーム開始
    virtual protected int RecvApiGameStart(string _api)
    {
        Log("RecvApiGameStart: " + _api);

        // The payload must start with an integer and a comma. For example, "12,abc,def" gives
        // userAttackSum 12 and replaceApi "abc,def". With no comma, IndexOf returns -1 and
        // Substring(0, -1) throws ArgumentOutOfRangeException. A non-numeric first field makes
        // int.Parse throw FormatException.
        int commaIndex = _api.IndexOf(",");
        int userAttackSum = int.Parse(_api.Substring(0, commaIndex));
        string replaceApi = _api.Substring(commaIndex + 1);

        // The manager gets the sum before the rest is queued, and only the text after the first
        // comma is queued, so the queued entry never contains the sum.
        TSingleton<BattlesvMgr>.instance.OnApiGameStart(userAttackSum);
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiGameStart", replaceApi, false, false, false);

        return 0;
    }

    // [ApiTurnPhase]ターンフェイズ処理結果
    private int RecvApiTurnPhase(string _api)
    {
        Log("RecvApiTurnPhase: " + _api);
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiTurnPhase", _api, false, false, false);

        return 0;
    }

    // [ApiUserPhase]ユーザフェイズ処理結果
    private int RecvApiUserPhase(string _api)
    {
        Log("RecvApiUserPhase: " + _api);
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiUserPhase", _api, false, false, false);

        return 0;
    }

    // [ApiUserAttack]ユーザーアタックフェイズ処理結果
    private int RecvApiUserAttack(string _api)
    {
        Log("RecvApiUserAttack: " + _api);
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiUserAttack", _api, false, false, false);

        return 0;
    }

	// [ApiGimmickSkillExec]ギミック発動で死亡した場合の処理結果
	private int RecvApiGimmickSkillExec(string _api)
	{
		Log("RecvApiGimmickSkillExec: " + _api);
		TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiGimmickSkillExec", _api, false, false, false);

		return 0;
	}

    // [ApiEnemyPhase]敵フェイズ処理結果
    private int RecvApiEnemyPhase(string _api)
    {
        Log("RecvApiEnemyPhase: " + _api);
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiEnemyPhase", _api, false, false, false);

        return 0;
    }

    // [GamePause]ムーブ完了が条件の操作系で一時的にゲーム進行が止まった
    private int RecvGamePause(string _str)
    {
        // Only logged; this handler forwards the pause to no manager.
        Log("RecvGamePause: " + _str);
        return 0;
    }

    // [GameNextStart]次の処理が始まる
    virtual protected int RecvGameNextStart(string _str)
    {
        Log("RecvGameNextStart: " + _str);
        TSingleton<BattlesvMgr>.instance.OnGameNextStart(_str);

        return 0;
    }


    // [GameClose]ゲームが終了した
    virtual protected int RecvGameClose(string _str)
    {
        Log("RecvGameClose: " + _str);
        TSingleton<BattlesvMgr>.instance.OnGameClose(_str);

        return 0;
    }

    // [RoomComeback]カムバック開始
    virtual protected int RecvRoomComeback(string _str)
    {
        Log("RecvRoomComeback: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomComeback(_str);

        return 0;
    }

    // [RoomComebackFailed]カムバック失敗
    virtual protected int RecvRoomComebackFailed(string _str)
    {
        Log("RecvRoomComebackFailed: " + _str);
        TSingleton<BattlesvMgr>.instance.OnRoomComebackFailed(_str);

        return 0;
    }

    // [ComebackResult]カムバック結果
    virtual protected int RecvComebackResult(string _str)
    {
        Log("RecvComebackResult: " + _str);
        TSingleton<BattlesvMgr>.instance.OnComebackResult(_str);

        return 0;
    }

    // [ApiContinuePhaseStart] コンティニューフェイズ開始
    private int RecvApiContinuePhaseStart(string _api)
    {
        Log("RecvApiContinuePhaseStart: " + _api);
        // Continue, game over and game end results take the same queue route as the other Api
        // results.
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiContinuePhaseStart", _api, false, false, false);
        return 0;
    }

    // [ApiContinue]コンティニュー結果
    private int RecvApiContinue(string _api)
    {
        Log("RecvApiContinue: " + _api);
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiContinue", _api, false, false, false);
        return 0;
    }
    // [ApiGameOver] ゲームオーバーカード配布
    private int RecvApiGameOver(string _api)
    {
        Log("RecvApiGameOver: " + _api);
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiGameOver", _api, false, false, false);
        return 0;
    }

    // [ApiGameEnd]ゲーム終了
    private int RecvApiGameEnd(string _api)
    {
        Log("RecvApiGameEnd: " + _api);
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiGameEnd", _api, false, false, false);
        return 0;
    }

    // [ContinueResult]コンティニュー
    virtual protected int RecvContinueResult(string _str)
    {
        Log("RecvContinueResult: " + _str);
        TSingleton<BattlesvMgr>.instance.OnContinueResult(_str);

        return 0;
    }

    // [ContinueFailed]コンティニュー失敗
    private int RecvContinueFailed(string _str)
    {
        Log("RecvContinueFailed: " + _str);
        // Unlike RecvContinueResult, this handler is private, so a subclass cannot replace it.
        TSingleton<BattlesvMgr>.instance.OnContinueFailed(_str);

        return 0;
    }


    // [UserPhaseLimitTime]
    virtual protected int RecvUserPhaseLimitTime(string _str)
    {
        Log("RecvUserPhaseLimitTime: " + _str);
        TSingleton<BattlesvMgr>.instance.OnUserPhaseLimitTime(_str);

        return 0;
    }


    // [AwakeSkipExec]スキップの実行
    virtual protected int RecvAwakeSkipExec(string _str)
    {
        // The log text reads RecvAwakeSkip, not the handler's full name, so search logs for that
        // shorter text.
        Log("RecvAwakeSkip: " + _str);
        TSingleton<BattlesvMgr>.instance.OnAwakeSkipExec(_str);

        return 0;
    }

    // [ApiChaliceSphrReserve]予約の開始
    virtual protected int RecvChaliceSphrReserve(string _api)
    {
        Log("RecvChaliceSphrReserve: " + _api);
        // This is the only handler that passes true as the first flag to onRecvAdd. Its tag drops
        // the Api prefix used in the registered command name.
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvChaliceSphrReserve", _api, true, false, false);
        return 0;
    }

    // [RecvApiChaliceSphrExecUserPhase]予約球の実行(ユーザーフェイズ)
    virtual protected int RecvApiChaliceSphrExecUserPhase(string _api)
    {
        Log("RecvApiChaliceSphrExecUserPhase: " + _api);

        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiChaliceSphrExecUserPhase", _api, false, false, false);
        return 0;
    }

    // [RecvApiChaliceSphrExecEnemyPhase]予約球の実行(敵フェイズ)
    virtual protected int RecvApiChaliceSphrExecEnemyPhase(string _api)
    {
        Log("RecvApiChaliceSphrExecEnemyPhase: " + _api);

        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiChaliceSphrExecEnemyPhase", _api, false, false, false);
        return 0;
    }

    // [ChaliceSphrSkipExec]予約球のスキップ
    virtual protected int RecvChaliceSphrSkipExec(string _str)
    {
        // As with the awake skip handler, the log text is shorter than the handler name.
        Log("RecvChaliceSphrSkip: " + _str);
        TSingleton<BattlesvMgr>.instance.OnChaliceSphrSkipExec(_str);

        return 0;
    }

    // [RecvApiBurstSkillExecR]
    virtual protected int RecvApiBurstSkillExecR(string _api)
    {
        Log("RecvApiBurstSkillExecR: " + _api);

        // This is the only handler that passes false, true, true. The effect of these flags is
        // decided inside onRecvAdd.
        TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvApiBurstSkillExecR", _api, false, true, true);
        return 0;
    }

	// [GimmickAttackPhase]ギミックフェイズ開始が完了した(操作が可能になった)
	private int RecvGimmickAttackPhase(string _api)
	{
		Log("RecvGimmickAttackPhase: " + _api);
		// This payload goes to both managers: OnGimmickAction is called before the same unchanged
		// payload is queued.
		TSingleton<BattlesvMgr>.instance.OnGimmickAction(_api);
		TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvGimmickAttackPhase", _api, false, false, false);
		return 0;
	}

	// [GimmickAttackPhaseEnd]ギミックフェイズ終了が完了した(操作出来るターンに突入)
	private int RecvGimmickAttackPhaseEnd(string _api)
	{
		Log("RecvGimmickAttackPhaseEnd: " + _api);
		TSingleton<battle.BattleResultCmdMgr>.instance.onRecvAdd("RecvGimmickAttackPhaseEnd", _api, false, false, false);
		return 0;
	}

	// [GimmickMessage]ギミックによるメッセージ
	private int RecvGimmickMessage(string _str)
	{
		Log("RecvGimmickMessage: " + _str);
		// Gimmick messages are handed to the manager's OnRaceMessage method.
		TSingleton<BattlesvMgr>.instance.OnRaceMessage(_str);
		return 0;
	}

	// [GimmickTriggerMessage]ギミックによるメッセージ(二列目によるフェードイン)
	private int RecvGimmickTriggerMessage(string _str)
	{
		Log("RecvGimmickTriggerMessage: " + _str);
		// The trigger message and its end are only logged; no manager is notified.
		return 0;
	}

	// [GimmickTriggerMessageEnd]ギミックによるメッセージ終了(二列目によるフェードアウト)
	private int RecvGimmickTriggerMessageEnd(string _str)
	{
		Log("RecvGimmickTriggerMessageEnd: " + _str);
		return 0;
	}

	// [GimmickPreview]ギミックプレビュー
	private int RecvGimmickPreview(string _str)
	{
		Log("RecvGimmickPreview: " + _str);
		// Preview, fix and comeback payloads go straight to the matching BattlesvMgr method
		// without being queued.
		TSingleton<BattlesvMgr>.instance.OnGimmickPreview(_str);
		return 0;
	}

	// [GimmickFix]ギミック実行
	private int RecvGimmickFix(string _str)
	{
		Log("RecvGimmickFix: " + _str);
		TSingleton<BattlesvMgr>.instance.OnGimmickFix(_str);
		return 0;
	}

    // [GimmickComeback]ギミックのよるカムバック演出
    private int RecvGimmickComeback(string _str)
    {
        Log("RecvGimmickComeback: " + _str);
        TSingleton<BattlesvMgr>.instance.OnGimmickComeback(_str);
        return 0;
    }

	// [Disconnect]切断処理
	virtual protected int RecvDisconnect(string _str)
	{
		Log("RecvDisconnect: " + _str);
		// This handler does not close the connection itself; it only logs and notifies the
		// manager.
		TSingleton<BattlesvMgr>.instance.OnDisconnect(_str);

		return 0;
	}
}
