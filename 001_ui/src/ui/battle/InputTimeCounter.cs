/*
 * Counts down the battle input time limit and starts the bar display at ten seconds left. Awake
 * publishes the newest instance through a static property. initialize and resetTime both ask
 * getInputTime for the limit. In online PvP that limit is the PvP manager's LimitTime. Otherwise
 * it is 40 seconds while burst is enabled and any user member's arthur is in burst, and 30 seconds
 * in all other cases.
 */
using System;
using UnityEngine;
using battle;

namespace ui.battle
{
    //	クラス宣言
	public class InputTimeCounter : ui.common.TimeCounter
	{
        //	定数宣言
        private const Single TIME_SELECT = 30f;         //	通常秒数
        private const Single TIME_SELECT_BOADER = 10f; //	残り10秒からはバー表示にする
        private const Single TIME_SELECT_BURST = 40f;   //	バースト時秒数
        //	UI制御
        [SerializeField] private UISprite m_normal_base;
        [SerializeField] private UISprite m_buddy_base;

        /// <summary>
        /// Each Awake overwrites this, so the counter that awoke last is the one returned.
        /// </summary>
        private static InputTimeCounter s_instance = null;
        public static InputTimeCounter Instance
        {
            get
            {
                return s_instance;
            }
            private set
            {
                s_instance = value;
            }
        }

        protected void Awake()
        {
            Instance = this;
        }

		//	初期化
		public Boolean initialize()
		{
            //	時間制限のセット（バトルが出してくる値を使う）
            Single time = getInputTime();

            //	初期化
            if (initialize(time, 0f, true) == false)
            {
                return false;
            }

            //	バー表示を開始する時間
            m_boader = (Int32)TIME_SELECT_BOADER;

			return true;
		}

		//	再リセット
		public void resetTime()
		{
			// Reads the limit again, so a burst that starts between turns raises the next
			// countdown from 30 to 40 seconds.
			Single time = getInputTime();

            setRange(time, 0f);
            setTime(time);
        }

        public void SetBuddy(bool a_is_buddy)
        {
            m_normal_base.enabled = !a_is_buddy;
            m_buddy_base.enabled = a_is_buddy;
        }

		//	インプット中の制限時間を取得する
		//	オンラインならサーバから飛んできた値を使う
		private float getInputTime()
		{
            //	値を返す
            if (BattleDefs.isOnlineBattle() && BattleDefs.isPvPMode())
            {
				//	ルール値
                return TSingleton< PvPsvMgr >.instance.LimitTime;
            }

			if( TSingleton< BattleMgr >.instance.isBurstEnable )
			{
				// Stops at the first member in burst; members without data or without an arthur
				// are skipped.
				for( Int32 i = 0; i < Const.BATTLE5_USER_MAX; i++ )
				{
					MemberData member = TSingleton< BattleParamMgr >.instance.getMemberData( BattleDefs.cnvIndex2UserMemberType( i ) );
					if( member == null )
					{
						continue;
					}

					if( member.arthur == null )
					{
						continue;
					}

					if( member.arthur.isBurst() )
					{
						return TIME_SELECT_BURST;
					}
				}
			}

            return TIME_SELECT;
        }
    }
}
