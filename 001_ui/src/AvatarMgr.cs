/*
 * Keeps the client-side copy of the player's avatar parts: owned parts, equipped decks and the
 * shop lineup, each refreshed from a server response. Each request method stores a callback and
 * sends a proto message. The matching on* handler fills the lists, opens the default error dialog
 * when res_code is negative, then clears the stored callback and invokes it. Parts are resolved
 * through AvatarPartsContainer, and shop items with no master entry are dropped. A successful
 * purchase adds the part to the owned list and removes it from the lineup, which raises
 * me_notify_remove_shop_lineup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// アバター処理管理クラス.
/// </summary>
public class AvatarMgr : TSingleton<AvatarMgr> {

    /// <summary>
    /// データリストを開放したことを通知.
    /// </summary>
    public event Action<int> me_notify_remove_shop_lineup;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public AvatarMgr( ) { }

    /// <summary>
    /// 通信完了時のコールバック.
    /// </summary>
    private System.Action m_callback;

    /// <summary>
    /// 復帰時のシリーズID.
    /// </summary>
    public int? restoreSeriesId;

    /// <summary>
    /// パーツの情報一覧プロパティ.
    /// </summary>
    public proto.AvatarPartsShowReceiveData parts_info {
        // Set to the whole response by onAvatarPartsShow even when the request failed;
        // avatarPartsDeckSetSend compares edited decks against its decks.
        get; private set;
    }

    /// <summary>
    /// 現在所持しているパーツのIDの配列.
    /// </summary>
    private List<AvatarPartsCsvData> m_parts_list = new List<AvatarPartsCsvData>( );

    /// <summary>
    /// 現在所持しているパーツのIDの配列.
    /// </summary>
    public List<AvatarPartsCsvData> own_parts_list {
        // Returns the stored list itself, so callers see it cleared and refilled by each
        // onAvatarPartsShow.
        get { return m_parts_list; }
    }

    /// <summary>
    /// 編成中のパーツのIDのリスト.
    /// </summary>
    private List<proto.AvatarPartsDeckInfo> m_parts_deck_list = new List<proto.AvatarPartsDeckInfo>( );

    /// <summary>
    /// 編成中のパーツのIDのリストを取得.
    /// </summary>
    /// <param name="arhur_type">あーさータイプ.</param>
    /// <param name="idx">枠位置.</param>
    public proto.AvatarPartsDeckInfo getPartsDeckInfo( ARTHUR_TYPE arhur_type, int idx ) {
        // Linear search that returns the first deck whose arthur_type (compared as int) and slot
        // index both match, or null when none was received. The stored object itself is returned,
        // so edits to its avatar_partsids are what avatarPartsDeckSetSend later detects.
        for ( int i = 0; i < m_parts_deck_list.Count; i++ ) {
            if ( m_parts_deck_list[i].arthur_type == (int)arhur_type && m_parts_deck_list[i].idx == idx ) {
                return m_parts_deck_list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 新ショップ情報.
    /// </summary>
    public class AvatarSeriesLineupInfo {
        /// <summary>
        /// シリーズID.
        /// </summary>
        public int series_id;

        /// <summary>
        /// 新ショップラインナップ情報リスト.
        /// </summary>
        public List<proto.AvatarShopLineupInfo> lineup_list = new List<proto.AvatarShopLineupInfo>( );
    }

    /// <summary>
    /// 新ショップ情報.
    /// </summary>
    AvatarSeriesLineupInfo m_new_lineup_info = new AvatarSeriesLineupInfo( );

    /// <summary>
    /// 新ショップ情報.
    /// </summary>
    public List<proto.AvatarShopLineupInfo> new_lineup_list {
        // Returns the stored list itself; onAvatarShopShow and removeLineupInfo change it in
        // place.
        get { return m_new_lineup_info.lineup_list; }
    }

    /// <summary>
    /// 全シリーズ分の旧商品リストリスト.
    /// </summary>
    List<AvatarSeriesLineupInfo> m_old_series_list = new List<AvatarSeriesLineupInfo>( );

    /// <summary>
    /// 全シリーズ分の旧商品リストリスト.
    /// </summary>
    public List<AvatarSeriesLineupInfo> old_series_list {
        get { return m_old_series_list; }
    }

    /// <summary>
    /// 購入結果.
    /// </summary>
    public proto.AvatarShopBuyReceiveData buy_res {
        // Null after a failed purchase; otherwise holds the last successful purchase response.
        get; private set;
    }

    // 購入結果のコールバック.
    private Action<AvatarPartsCsvData> m_buy_callback;
    /// <summary>
    /// Parts ID from the last avatarShopBuySend; onAvatarShopBuy reads the ID from here, not from
    /// the reply.
    /// </summary>
    private int m_buy_parts_id;

    /// <summary>
    /// パーツIDからパーツ情報を取得.
    /// </summary>
    /// <param name="parts_id">パーツID.</param>
    /// <returns>パーツ情報.</returns>
    public proto.AvatarShopLineupInfo getLineupInfo( int parts_id ) {
        // Searches the new lineup first, then each old series in list order, and returns the first
        // entry whose partsid matches; null if the ID is in neither.
        for ( int i = 0; i < new_lineup_list.Count; ++i ) {
            if ( new_lineup_list[i].partsid == parts_id ) {
                return new_lineup_list[i];
            }
        }
        for ( int i = 0; i < old_series_list.Count; ++i ) {
            var old_list = old_series_list[i].lineup_list;
            for ( int j = 0; j < old_list.Count; ++j ) {
                if ( old_list[j].partsid == parts_id ) {
                    return old_list[j];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 所持パーツの追加.
    /// </summary>
    private void addPats( int parts_id ) {
        // Duplicates are skipped, so a part already owned leaves the list unchanged; an ID unknown
        // to AvatarPartsContainer is not added either.
        if ( isHaveParts( parts_id ) ) {
            return;
        }

        var partsContainer = TSingleton<AvatarPartsContainer>.Instance;
        AvatarPartsCsvData parts = partsContainer.getData( parts_id );
        if ( parts != null ) {
            m_parts_list.Add( parts );
        }
    }

    /// <summary>
    /// パーツを所持しているか.
    /// </summary>
    public bool isHaveParts( int parts_id ) {
        for ( int i = 0; i < m_parts_list.Count; i++ ) {
            if ( m_parts_list[i].id == parts_id ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 商品ラインナップリストからの情報削除.
    /// </summary>
    private void removeLineupInfo( int parts_id ) {
        // Removes only the first matching entry, checking the new lineup before the old series,
        // and raises me_notify_remove_shop_lineup once. If the ID is absent nothing is removed and
        // no event fires.
        for ( int i = 0; i < new_lineup_list.Count; ++i ) {
            if ( new_lineup_list[i].partsid == parts_id ) {
                new_lineup_list.RemoveAt( i );
                if ( me_notify_remove_shop_lineup != null ) {
                    me_notify_remove_shop_lineup( parts_id );
                }
                return;
            }
        }
        for ( int i = 0; i < old_series_list.Count; ++i ) {
            var old_list = old_series_list[i].lineup_list;
            for ( int j = 0; j < old_list.Count; ++j ) {
                if ( old_list[j].partsid == parts_id ) {
                    old_list.RemoveAt( j );
                    if ( me_notify_remove_shop_lineup != null ) {
                        me_notify_remove_shop_lineup( parts_id );
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// バーツ一覧情報リクエストの送信.
    /// </summary>
    public void avatarPartsShowSend( System.Action func ) {
        // Shares m_callback with avatarShopShowSend, so only one of the two requests can have a
        // pending callback; a second send before the reply replaces the first callback.
        m_callback = func;
        var snd = new proto.AvatarPartsShowSendData( );
        proto_cl.ProtoMgr.instance.AvatarPartsShowSend( snd );
    }

    /// <summary>
    /// パーツ一覧情報レスポンスメッセージ.
    /// </summary>
    /// <param name="recv">受信データ.</param>
    public void onAvatarPartsShow( ref proto.AvatarPartsShowReceiveData recv, proto.CommonReceiveData res ) {
        // 所持パーツをクリアする.
        m_parts_list.Clear( );
        // Both lists are emptied before the result is checked, so after a failed response the
        // player appears to own no parts and have no decks.
        m_parts_deck_list.Clear( );

        parts_info = recv;

        if ( res.res_code < 0 ) {
            // 失敗.
            TSingleton<DialogMgr>.Instance.openErrorDialogDefault( ref res );
        } else {
            if ( recv.partsids != null ) {
                for ( int i = 0; i < recv.partsids.Length; i++ ) {
                    var partsContainer = TSingleton<AvatarPartsContainer>.Instance;
                    AvatarPartsCsvData parts = partsContainer.getData( recv.partsids[i].partsid );
                    if ( parts != null ) {
                        m_parts_list.Add( parts );
                    }
                }
            }
            if ( recv.decks != null ) {
                for ( int i = 0; i < recv.decks.Length; i++ ) {
                    proto.AvatarPartsDeckInfo parts = new proto.AvatarPartsDeckInfo( );
                    parts.arthur_type = recv.decks[i].arthur_type;
                    parts.idx = recv.decks[i].idx;
                    // Deck IDs are copied into new arrays so that later edits through
                    // getPartsDeckInfo leave parts_info.decks as received, which is the baseline
                    // avatarPartsDeckSetSend compares with.
                    parts.avatar_partsids = new int[recv.decks[i].avatar_partsids.Length];
                    for ( int j = 0; j < recv.decks[i].avatar_partsids.Length; j++ ) {
                        parts.avatar_partsids[j] = recv.decks[i].avatar_partsids[j];
                    }
                    m_parts_deck_list.Add( parts );
                }
            }
        }

        // The field is cleared before invoking, so a callback that starts another request can
        // store its own callback without it being wiped afterwards.
        var tmp = m_callback;
        m_callback = null;
        if ( tmp != null ) {
            tmp( );
        }
    }

    private Action<bool> m_ret_callback;

    /// <summary>
    /// 装備更新リクエストの送信.
    /// </summary>
    public bool avatarPartsDeckSetSend( System.Action<bool> func ) {
        // Collects only decks whose IDs differ from the received ones. For each stored deck it
        // finds the received deck with the same arthur_type and idx, compares avatar_partsids
        // position by position and adds the deck on the first difference. Example: stored {1,5,9}
        // against received {1,5,8} is sent; {1,5,9} against {1,5,9} is not.
        m_ret_callback = func;

        List<proto.AvatarPartsDeckInfo> deck_set_list = new List<proto.AvatarPartsDeckInfo>( );
        for ( int i = 0; i < m_parts_deck_list.Count; i++ ) {
            proto.AvatarPartsDeckInfo parts = m_parts_deck_list[i];
            for ( int j = 0; j < parts_info.decks.Length; j++ ) {
                proto.AvatarPartsDeckInfo deck_info = this.parts_info.decks[j];
                if ( parts.arthur_type == deck_info.arthur_type && parts.idx == deck_info.idx ) {
                    bool same = false;
                    for ( int k = 0; k < parts.avatar_partsids.Length; k++ ) {
                        if ( parts.avatar_partsids[k] != deck_info.avatar_partsids[k] ) {
                            same = true;
                            break;
                        }
                    }
                    if ( same ) {
                        deck_set_list.Add( parts );
                    }
                    break;
                }
            }
        }

        // Returns false without sending when no deck changed; true means a request went out and
        // onAvatarPartsDeckSet will answer.
        if ( deck_set_list.Count == 0 ) {
            return false;
        }

        var snd = new proto.AvatarPartsDeckSetSendData( );
        snd.avatar_parts_decks = deck_set_list.ToArray( );
        proto_cl.ProtoMgr.instance.AvatarPartsDeckSetSend( snd );

        return true;
    }

    /// <summary>
    /// 編成完了.
    /// </summary>
    public void onAvatarPartsDeckSet( ref proto.AvatarPartsDeckSetReceiveData recv, proto.CommonReceiveData res ) {
        // The callback receives false on a negative res_code, after the error dialog has been
        // opened.
        bool is_success = res.res_code >= 0;
        if ( !is_success ) {
            // 失敗.
            TSingleton<DialogMgr>.Instance.openErrorDialogDefault( ref res );
        }
        var tmp = m_ret_callback;
        m_ret_callback = null;
        if ( tmp != null ) {
            tmp( is_success );
        }
    }

    /// <summary>
    /// ショップ一覧情報リクエストの送信.
    /// </summary>
    public void avatarShopShowSend( System.Action func ) {
        m_callback = func;
        var send_data = new proto.AvatarShopShowSendData( );
        proto_cl.ProtoMgr.instance.AvatarShopShowSend( send_data );
    }

    /// <summary>
    /// ショップ一覧情報レスポンスメッセージ.
    /// </summary>
    /// <param name="recv">受信データ.</param>
    public void onAvatarShopShow( ref proto.AvatarShopShowReceiveData recv, proto.CommonReceiveData res ) {
        // Cleared up front, so a failed or empty response leaves an empty shop.
        m_new_lineup_info.lineup_list.Clear( );
        m_old_series_list.Clear( );

        if ( res.res_code < 0 ) {
            // 失敗.
            TSingleton<DialogMgr>.Instance.openErrorDialogDefault( ref res );

        } else {
            if ( recv != null && recv.lineup != null ) {
                var partsContainer = TSingleton<AvatarPartsContainer>.Instance;

                for ( int i = 0; i < recv.lineup.Length; i++ ) {
                    var info = recv.lineup[i];
                    var parts_data = partsContainer.getData( info.partsid );
                    if ( parts_data == null ) {
                        continue;
                    }
                    // New-list items share one bucket whose series_id is overwritten by each item,
                    // so it ends up with the series of the last new item in the response.
                    if ( parts_data.is_new_list ) {
                        m_new_lineup_info.series_id = parts_data.series_id;
                        m_new_lineup_info.lineup_list.Add( info );
                    } else {
                        // Old items are grouped by series_id in order of first appearance.
                        // Example: old items A (series 3), B (series 5), C (series 3) give [3: A,
                        // C] and [5: B].
                        int idx = m_old_series_list.FindIndex( ( AvatarSeriesLineupInfo x ) => {
                            return x.series_id == parts_data.series_id;
                        } );
                        if ( idx < 0 ) {
                            // まだ作られてないシリーズリストの場合なので作る
                            AvatarSeriesLineupInfo series_info = new AvatarSeriesLineupInfo( );
                            series_info.series_id = parts_data.series_id;
                            series_info.lineup_list.Add( info );
                            m_old_series_list.Add( series_info );

                        } else {
                            AvatarSeriesLineupInfo series_info = m_old_series_list[idx];
                            series_info.lineup_list.Add( info );
                        }
                    }
                }
                // User info is updated only on success with a non-null lineup.
                TSingleton<GameMgr>.Instance.setUserInfo( ref recv.user );
            }
        }

        var tmp = m_callback;
        m_callback = null;
        if ( tmp != null ) {
            tmp( );
        }
    }

    /// <summary>
    /// 購入申請の送信.
    /// </summary>
    public void avatarShopBuySend( int parts_id, int sales_index, Action<AvatarPartsCsvData> func ) {
        // Only the latest purchase is tracked; a second send before the reply overwrites both the
        // callback and the parts ID.
        m_buy_callback = func;
        m_buy_parts_id = parts_id;

        var send_data = new proto.AvatarShopBuySendData( );
        send_data.avatar_shop_lineupid = parts_id;
        send_data.sales_index = sales_index;
        proto_cl.ProtoMgr.instance.AvatarShopBuySend( send_data );
    }

    /// <summary>
    /// 購入結果.
    /// </summary>
    /// <param name="recv">受信データ.</param>
    public void onAvatarShopBuy( ref proto.AvatarShopBuyReceiveData recv, proto.CommonReceiveData res ) {
        // parts stays null on failure, and also on success when the master has no entry for the
        // ID, so the callback must handle null.
        AvatarPartsCsvData parts = null;
        if ( res.res_code < 0 ) {
            // 失敗.
            buy_res = null;
            TSingleton<DialogMgr>.Instance.openErrorDialogDefault( ref res );
        } else {
            buy_res = recv;

            // パーツマスタから該当パーツを取得.
            var partsContainer = TSingleton<AvatarPartsContainer>.Instance;
            parts = partsContainer.getData( m_buy_parts_id );

            // The part is added to the owned list below before its lineup entry is removed, so
            // handlers of me_notify_remove_shop_lineup already see it as owned.
            TSingleton<GameMgr>.Instance.setUserInfo( ref recv.user );

            // オーブの減算.
            TSingleton<ItemCache>.Instance.OnUseItem( recv );

            // パーツの所持リストに追加.
            addPats( m_buy_parts_id );

            // ショップ売り切れ要素の削除.
            removeLineupInfo( m_buy_parts_id );
        }

        var tmp = m_buy_callback;
        m_buy_callback = null;
        if ( tmp != null ) {
            tmp( parts );
        }
    }
}
