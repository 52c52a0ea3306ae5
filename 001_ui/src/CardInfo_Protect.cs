/*
 * Sends a card lock or unlock request through CardInfoMgr and reports the outcome: Send picks the
 * request from the card's is_lock flag, and a coroutine waits for the manager to finish. The
 * callback then gets the manager's last res_str on a non-success result code, or null on success.
 * isSending_ and the manager's IsSending together refuse a second request while one is pending.
 */
using System;
using System.Collections;
using proto;
using UnityEngine;

public class CardInfo_Protect : INSMonoBehaviour {
    private bool isSending_;
    private CardInfoMgr cardInfoMgr {
        get { return ServiceLocator<CardInfoMgr>.Instance; }
    }

    public void Init(CardInfo _info) {
        isSending_ = false;
    }

    /// <summary>
    /// When busy, returns false without calling the callback; a missing manager counts as done and
    /// calls back with null.
    /// </summary>
    public bool Send(CardInfo _info, Action<string> callback) {
        if (cardInfoMgr == null) {
            if (callback != null) {
                callback(null);
            }

            return true;
        }

        if (isSending_ || cardInfoMgr.IsSending) {
            return false;
        }
            
        if (_info.is_lock == 1) {
            StartCoroutine(lockSend(_info, callback));
        } else {
            StartCoroutine(unlockSend(_info, callback));
        }

        return true;
    }

    private IEnumerator lockSend(CardInfo info, Action<string> callback) {
        isSending_ = true;

        string msg = null;

        if (cardInfoMgr != null) {
            CardLockSendData csd = new CardLockSendData();
            csd.uniqid = info.uniqid;
            cardInfoMgr.CardLockSend(csd);

            // Checked every 0.1 seconds, so the callback may lag the reply by up to that long.
            while (cardInfoMgr.IsSending) {
                yield return new WaitForSeconds(0.1f);
            }

            if (cardInfoMgr.LastCommonData.res_code != (int)RESULT_CODE.SUCCESS) {
                msg = cardInfoMgr.LastCommonData.res_str;
            }
        }

        // Cleared before the callback, so the callback can start another Send.
        isSending_ = false;

        if (callback != null) {
            callback(msg);
        }
    }

    private IEnumerator unlockSend(CardInfo info, Action<string> callback) {
        isSending_ = true;

        string msg = null;

        if (cardInfoMgr != null) {
            CardUnlockSendData csd = new CardUnlockSendData();
            csd.uniqid = info.uniqid;
            cardInfoMgr.CardUnlockSend(csd);

            while (cardInfoMgr.IsSending) {
                yield return new WaitForSeconds(0.1f);
            }

            if (cardInfoMgr.LastCommonData.res_code != (int)RESULT_CODE.SUCCESS) {
                msg = cardInfoMgr.LastCommonData.res_str;
            }
        }

        isSending_ = false;

        if (callback != null) {
            callback(msg);
        }
    }
}
