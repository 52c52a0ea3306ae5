/*
 * Sends card fusion and evolution requests and hands their responses to subscribers. The send
 * methods wrap the IDs in proto send data and pass it to ProtoMgr. The receive methods are called
 * with the response, invoke the subscribed handlers, and then drop every subscription. Handlers
 * therefore run once and must be added again before each new request.
 */
using UnityEngine;
using System;

public static class CardFusionSender {

    /// <summary>
    /// Private backing events; the public events below only forward add and remove to them.
    /// </summary>
    private static event System.Action<proto.CardFusionReceiveData, proto.CommonReceiveData> m_fusionReceiveFunc = null;
    private static event System.Action<proto.CardEvolutionReceiveData, proto.CommonReceiveData> m_evoReceiveFunc = null;

    public static event System.Action<proto.CardFusionReceiveData, proto.CommonReceiveData> expFusionReceiveFunc {
        add {
            m_fusionReceiveFunc += value;
        }
        remove {
            m_fusionReceiveFunc -= value;
        }
    }

    public static event System.Action<proto.CardEvolutionReceiveData, proto.CommonReceiveData> evoFusionReceiveFunc {
        add {
            m_evoReceiveFunc += value;
        }
        remove {
            m_evoReceiveFunc -= value;
        }
    }

    public static void ExpFusionSend(long baseID, long[] materialIDs) {

        proto.CardFusionSendData card_fusion_send_data = new proto.CardFusionSendData();
        card_fusion_send_data.base_uniqid = baseID;
        // The caller's array is stored in the send data as the same reference.
        card_fusion_send_data.add_uniqids = materialIDs;

        proto_cl.ProtoMgr proto_manager = proto_cl.ProtoMgr.instance;
        proto_manager.CardFusionSend(card_fusion_send_data);
    }

    public static void EvoFusionSend(long baseID, int to_cardid, long[] materialIDs) {

        proto.CardEvolutionSendData card_evolution_send_data = new proto.CardEvolutionSendData();
        card_evolution_send_data.base_uniqid = baseID;
        // to_cardid is the evolution target card, sent together with the base card and the
        // materials.
        card_evolution_send_data.to_cardid = to_cardid;
        card_evolution_send_data.add_uniqids = materialIDs;

        proto_cl.ProtoMgr proto_manager = proto_cl.ProtoMgr.instance;
        proto_manager.CardEvolutionSend(card_evolution_send_data);
    }

    public static void OnExpFusionReceive(proto.CardFusionReceiveData data, proto.CommonReceiveData common_data) {

        if (m_fusionReceiveFunc != null) {
            m_fusionReceiveFunc(data, common_data);
        }
        // Cleared even when no handler was set, so each subscription receives at most one
        // response.
        m_fusionReceiveFunc = null;
    }

    public static void OnEvoFusionReceive(proto.CardEvolutionReceiveData data, proto.CommonReceiveData common_data) {

        if (m_evoReceiveFunc != null) {
            m_evoReceiveFunc(data, common_data);
        }
        // Same one-shot clearing as the fusion response.
        m_evoReceiveFunc = null;
    }
}
