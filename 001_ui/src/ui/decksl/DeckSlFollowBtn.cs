/*
 * A follow button for the user shown on the deck card info screen. The caller supplies the friend
 * state list through SetFriendInfo and the user through SetUserID. The button shows itself only
 * while CanFollowUser holds for that user. A click sends a follow request, and on reply the id is
 * added to a local list so the button stays hidden for that user until a friend list is supplied
 * again.
 */
using proto;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace ui.decksl
{
    //! デッキカード情報画面に表示されたユーザーをフレンド登録するボタン.
    public class DeckSlFollowBtn : INSMonoBehaviour
    {
        private int userID = 0;
        private FriendStateInfo[] friendInfoList = null;
        /// <summary>
        /// Ids sent follow requests since the last public SetFriendInfo call, which clears this
        /// list.
        /// </summary>
        private List<int> addUserIDList = new List<int>();
        private Action recvCallback = null;

        private void Awake()
        {
            // Starts hidden until SetUserID decides whether to show it.
            SetShow(false);
        }

        public void SetUserID(int id)
        {
            userID = id;

            SetShow(CanFollowUser(id));
        }

        public void SetFriendInfo(FriendStateInfo[] infos)
        {
            addUserIDList.Clear();
            friendInfoList = infos;
        }

        public bool CanFollowUser(int userid)
        {
            if (userid == 0)
            {
                return false;
            }

            // Without a friend list, no user can be followed.
            if (friendInfoList == null)
            {
                return false;
            }

            if (TSingleton<GameMgr>.instance.user_info.userid == userid)
            {
                return false;
            }

            if (IsAddUserList(userid))
            {
                return false;
            }

            // Users missing from the list, or listed with a state other than those below, can be
            // followed.
            FriendStateInfo info = friendInfoList.FirstOrDefault((a) => a.userid == userid);
            if (info != null)
            {
                switch ((FRIEND_STATE)info.friend_state)
                {
                case FRIEND_STATE.FRIEND:
                case FRIEND_STATE.MYSELF:
                case FRIEND_STATE.FOLLOW:
                    return false;
                }
            }

            return true;
        }

        public bool IsAddUserList(int id)
        {
            return addUserIDList.Contains(id);
        }

        public void AddFollowUser(int id, Action callback = null)
        {
            userID = id;
            recvCallback = callback;

            FriendMgr friend_mgr = ServiceLocator<FriendMgr>.instance;
            // Captured so the reply records the id that was actually sent, even if SetUserID
            // changes userID before the reply arrives.
            int followID = userID;

            friend_mgr.FollowAddSend(userID, () => 
            {
                CommonReceiveData ret = friend_mgr.CommonReceiveData_data;
                if (ret.res_code == 0)
                {
                }

                // The user sent is recorded as followed whatever the result code, so a failed
                // request still stops a retry; the button then shows only if the user shown now
                // can still be followed.
                SetFriendInfo(followID);
                SetShow(CanFollowUser(userID));

                if (recvCallback != null)
                {
                    // The callback is cleared before it runs, so it fires at most once per
                    // request.
                    Action cb = recvCallback;
                    recvCallback = null;
                    cb();
                }
            });
        }

        private void SetShow(bool show)
        {
            gameObject.SetActive(show);
        }

        private void SetFriendInfo(int id)
        {
            addUserIDList.Add(id);
        }

        private void onClick()
        {
            if (userID != 0)
            {
                AddFollowUser(userID, null);
            }
        }
    }
}
