/*
 * Handles a treasure box the player has found. Init fades the Treasure panel out, sets the update
 * state to Stop and plays a brake animation. When the brake finishes, EndCallback starts a
 * treasure script while the state is still Stop. The script file is chosen by the type of the
 * first reward of the first box. The script's "AddReward" signal grants every reward of that box,
 * and its end callback ends the action event. Exit fades the panel back in, increments m_nEventSeq
 * and resets the state to None. m_updateType is the state these callbacks share, and it keeps the
 * script from starting twice.
 */
using UnityEngine;
using proto;

namespace Explore
{
    //--------------------------------------------------------
    // 宝箱の処理
    //--------------------------------------------------------
    public class Explore_ScriptTreasure : Explore_ActionBase
    {
        /// <summary>
        /// In the code shown, only Stop, Reward and None are ever assigned, and EndCallback acts
        /// only on Stop.
        /// </summary>
        public enum UPDATE_TYPE
        {
            Stop,
            Entry,
            Wait,
            Open,
            Reward,
            None,
        };

        //--------------------------------------------------------
        // 変数
        //--------------------------------------------------------
        public UPDATE_TYPE  m_updateType;

        /// <summary>
        /// Names of the script variables that the treasure CSV scripts read. Each is set in
        /// ScriptTreasure before the script starts.
        /// </summary>
        static readonly string SCRIPT_BOXRANK           = "box_rank";
        static readonly string SCRIPT_CARD_RARITYRANK = "card_rarityrank";
        static readonly string SCRIPT_ITEM_ID = "item_id";
        static readonly string SCRIPT_ITEMNUM = "item_num";

        protected override void Awake()
        {
            // The state stays None until Init moves it to Stop.
            m_updateType    = UPDATE_TYPE.None;
        }
        public override void Init()
        {
            // フェードオフ
            ChangeInOut( IN_OUT_TYPE.Treasure, IN_OUT_ANIMATION.Out );
            // Update内の処理を止める
            ChangeUpdate( UPDATE_TYPE.Stop );
            // プレイヤーブレーキをかける
            ChangePlayerAnimation( ModelCmnAnimData.ANIMATION_TYPE.brake,
                ( bInside ) =>
            {
                // まだ動いている最中の時は移動アニメを止める
                if ( bInside )
                {
                    // The brake callback receives bInside. When it is true, the random movement
                    // animation is stopped. Otherwise EndCallback runs straight away. EndCallback
                    // is also passed as the following callback argument.
                    stopRandAnim( true );
                }
                else
                {
                    EndCallback();
                }
            } ,
            EndCallback,
            0.1f );
        }
        public override void Exit()
        {
            ChangeInOut( IN_OUT_TYPE.Treasure, IN_OUT_ANIMATION.In );
            // Bumps the shared event sequence counter of the base class as this event closes.
            ++m_nEventSeq;
            // Update内の処理を復活
            ChangeUpdate( UPDATE_TYPE.None );
        }

        //--------------------------------------------------------
        // Updateで行う処理の切り替え
        //--------------------------------------------------------
        void ChangeUpdate( UPDATE_TYPE _update_type )
        {
            m_updateType = _update_type;
        }

        //--------------------------------------------------------
        // 宝箱を開くブレーキ終了後の処理
        //--------------------------------------------------------
        void EndCallback()
        {
            // Only Stop triggers the script. A successful start moves the state to Reward, so a
            // later call from the brake callbacks does nothing.
            switch ( m_updateType )
            {
            case UPDATE_TYPE.Stop:
                if ( ScriptTreasure() )
                {
                    // The player is set to stand while the treasure script plays.
                    ChangePlayerAnimation( ModelCmnAnimData.ANIMATION_TYPE.stand, null, null );
                    ChangeUpdate( UPDATE_TYPE.Reward );
                    return;
                }
                // No treasure box data was available, so the event ends without a script.
                ChangeActionEventEnd();
                break;
            }
        }
        //--------------------------------------------------------
        // スクリプトのスタート
        /// <summary>
        /// 見つけたのが宝箱の場合は宝箱スクリプトを開始する
        /// </summary>
        //--------------------------------------------------------
        bool ScriptTreasure()
        {
            ExploreEventInfo release_event_info = ServiceLocator<ExploreMgr>.Resolve().GetEventInfo();
            // With no treasurebox list the method returns false and EndCallback ends the event.
            if ( release_event_info.treasureboxes != null )
            {
                // 使用するスクリプト
                ExploreScriptor script      = TSingleton<ScriptorMgr>.Instance.createScriptor<ExploreScriptor>( "Explore_ScriptTreasure" );
                // 使用ファイル
                string read_file            = "script/explore/treasure_item";
                // Only the first box, and its first reward, decide which script runs. The code
                // needs at least one box and one reward here.
                ExploreEventTreasureboxInfo temp_info = release_event_info.treasureboxes[0];
                RewardInfo temp_reward = temp_info.reward[0];
                // CARD and CARD_STACK load "treasure", SPHR loads "treasure_sphr", and every other
                // type keeps "treasure_item". This replaces the value assigned above.
                switch ((REWARD_TYPE)temp_reward.type)
                {
                case REWARD_TYPE.CARD:
                case REWARD_TYPE.CARD_STACK:
                    read_file   = "script/explore/treasure";
                    break;
                case REWARD_TYPE.SPHR:
                    read_file   = "script/explore/treasure_sphr";
                    break;
                default:
                    read_file   = "script/explore/treasure_item";
                    break;
                }
                script.loadCSV( read_file );
                // パートナーID
                int card_id                     = temp_info.talk_cardid;
                CardCsvData temp_card           = TSingleton<CardDataContainer>.Instance.getCardCsvData( card_id );
                SphrCsvData sphr_data           = TSingleton<SphrContainer>.Instance.getData( card_id );
                // レア
                script.setValue( SCRIPT_BOXRANK , new ScriptorVariableInt( temp_info.is_rare ) );
                // パートナーID
                script.setValue( SCRIPT_LEADER_ID , new ScriptorVariableInt( card_id ) );
                // コメント
                script.setValue( SCRIPT_LEADER_COMMENT , new ScriptorVariableString( temp_card.GetComment(CardCsvData.COMMENT_TYPE.EXPLORE_TREASURE) ) );
                // ボイス
                script.setValue( SCRIPT_EVENT_VOICE , new ScriptorVariableInt( temp_card.GetVoiceID(CardCsvData.VOICE_TYPE.EXPLORE_TREASURE) ) );
                // アイテムID
                script.setValue( SCRIPT_ITEM_ID , new ScriptorVariableInt( temp_reward.reward_typeid ) );
                // アイテム数
                switch ( (REWARD_TYPE)temp_reward.type )
                {
                // For card rewards, reward_typeid is looked up as a card id. Its rarity is
                // converted to a rarity rank for the script. No item count is set in this case.
                case REWARD_TYPE.CARD:
                case REWARD_TYPE.CARD_STACK:
                    {
                        temp_card           = TSingleton<CardDataContainer>.Instance.getCardCsvData( temp_reward.reward_typeid );
                        CARD_RARITYRANK arity = CardMgr.convRarity2RarityRank( (RARITY)temp_card.rarity );
                        script.setValue( SCRIPT_CARD_RARITYRANK, new ScriptorVariableInt( (int)arity ) );
                    }
                    break;
                // For SPHR rewards, the rarity comes from the SPHR data of reward_typeid instead.
                // As with cards, no item count is set.
                case REWARD_TYPE.SPHR:
                    {
                        sphr_data           = TSingleton<SphrContainer>.Instance.getData( temp_reward.reward_typeid );
                        CARD_RARITYRANK arity = CardMgr.convRarity2RarityRank( (RARITY)sphr_data.rarity );
                        script.setValue( SCRIPT_CARD_RARITYRANK, new ScriptorVariableInt( (int)arity ) );
                    }
                    break;
                // The item id set above is replaced by a fixed id, and the coin amount is passed
                // as the item count.
                case REWARD_TYPE.COIN:
                    // エンペリアをコインに代用
                    script.setValue( SCRIPT_ITEM_ID , new ScriptorVariableInt( 10050 ) );
                    script.setValue( SCRIPT_ITEMNUM , new ScriptorVariableInt( temp_reward.num ) );
                    break;
                default:
                    // Every other reward type keeps its own item id and passes its amount.
                    script.setValue( SCRIPT_ITEMNUM , new ScriptorVariableInt( temp_reward.num ) );
                    break;
                }
                // 副作用紐付け
                script.AddSignalFunc( "AddReward", notifySignalAddReward );
                // 終了コールバック
                script.start( true, ScriptEndCallback );
            }
            else
            {
                return false;
            }
            // Returning true tells EndCallback the script has started, so the event must not end
            // yet.
            return true;
        }

        //--------------------------------------------------------
        // スクリプト終了コールバック
        //--------------------------------------------------------
        public void ScriptEndCallback( ScriptorBase _sb )
        {
            ChangeActionEventEnd();
        }

        //--------------------------------------------------------
        // 副作用設定
        //--------------------------------------------------------
        public void notifySignalAddReward( ScriptorBase _sb )
        {
            // Event info is read again when the signal fires. Every reward in the first box's list
            // is added, not only the first reward. A null reward list adds nothing.
            ExploreEventInfo release_event_info = ServiceLocator<ExploreMgr>.Resolve().GetEventInfo();
            if ( release_event_info.treasureboxes != null )
            {
                ExploreEventTreasureboxInfo temp_info = release_event_info.treasureboxes[0];
                if ( temp_info.reward != null )
                {
                    foreach (var i in temp_info.reward )
                    {
                        AddReward( i );
                    }
                }
            }
        }
    }
}
