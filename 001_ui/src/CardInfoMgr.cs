/*
 * Sends card lock and unlock requests and keeps each response for later polling. A send sets
 * IsSending, and the matching on... callback clears it and stores the received data. Both
 * callbacks write m_common_data, so it holds whichever response arrived last.
 */
using UnityEngine;
using proto;

public class CardInfoMgr : INSMonoBehaviour {
    proto.CardLockReceiveData m_card_lock_data;
    proto.CardUnlockReceiveData m_card_unlock_data;
	proto.CommonReceiveData m_common_data;
	
	/// <summary>
	/// Stays true from a send until its callback arrives. A single flag covers both lock and
	/// unlock.
	/// </summary>
	bool m_is_sending;


    public proto.CardLockReceiveData LastCardLockData {
        get { return m_card_lock_data; }
    }

    public proto.CardUnlockReceiveData LastCardUnlockData {
        get { return m_card_unlock_data; }
    }
	
    public proto.CommonReceiveData LastCommonData {
        get { return m_common_data; }
    }
	
	public bool IsSending {
		get { return m_is_sending; }
	}

    public void CardLockSend(proto.CardLockSendData sendData) {
        proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.instance;
		// Set before the request is handed to ProtoMgr.
		m_is_sending = true;
        mgr.CardLockSend(sendData);
    }

    public void onCardLock(ref proto.CardLockReceiveData receiveData, proto.CommonReceiveData commonData) {
		m_is_sending = false;
        m_card_lock_data = receiveData;
		m_common_data = commonData;
    }

    public void CardUnlockSend(proto.CardUnlockSendData sendData) {
        proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.instance;
		m_is_sending = true;
        mgr.CardUnlockSend(sendData);
    }

    public void onCardUnlock(ref proto.CardUnlockReceiveData receiveData, proto.CommonReceiveData commonData) {
		m_is_sending = false;
        m_card_unlock_data = receiveData;
		m_common_data = commonData;
    }
}
