/*
 * Extension methods on PvpResetInfo: a null check that shows an error dialog and sends the player
 * home, a test of whether the current server time lies in the reset period, and the time left
 * until its end.
 */
using System;
using UnityEngine;

namespace menu
{
	internal static class TimeDeterminationExtensions
	{
        static ui.common.EventCallBack.callback eve;
        /// <summary>
        /// Shared reference point; both time methods subtract it from SVTime's current time to get
        /// a seconds count.
        /// </summary>
        static DateTime local = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).ToLocalTime();
		public static bool checkInfo(this proto.PvpResetInfo self)
		{
			if(self == null)
			{
				TSingleton<DialogMgr>.Instance.openErrorDialog(StrTable.getString(240, 20, 3),
				delegate(GameObject go)
				{
					TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
					TSingleton<ScreenEffectMgr>.Instance.fade(UnityEngine.Color.black, UnityEngine.Color.black, 0, Global.LAYER.FADE, true, true);
				});

				return false;
			}
			return true;
        }

        // ピリオドの期限内かどうかを判定
        public static bool timeDetermination(this proto.PvpResetInfo self)
        {
            long cut = (long)(TSingleton<SVTime>.Instance.GetNow() - local).TotalSeconds;

            // Both bounds are inclusive, so cut equal to start_time or end_time counts as inside.
            if (self.start_time <= cut && cut <= self.end_time) return true;
            
            return false;
        }

        // サーバーの設定時間に調整される
        public static DateTime remainingTime(this proto.PvpResetInfo self)
        {
            DateTime start = local;
            // Reads end_time from GameMgr's NotificationInfo.pvp_reset, not from self, and adds
            // the seconds left to local.
            DateTime cut = start.AddSeconds(TSingleton<GameMgr>.Instance.NotificationInfo.pvp_reset.end_time - (long)(TSingleton<SVTime>.Instance.GetNow() - local).TotalSeconds);
            return cut;
        }
    }
}
