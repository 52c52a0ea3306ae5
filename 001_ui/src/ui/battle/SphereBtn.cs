/*
 * Drives the sphere toggle button in battle. It slides in or out, switches the hand display
 * between cards and spheres, and lights one image for each usable sphere slot. update reads the
 * player's arthur hand slots, lights the usable ones and keeps one light effect while any is lit.
 * It destroys the effect when nothing is lit or battle data is missing. setMode rewrites the
 * two-digit suffix of both button sprite names from the mode value. Outside initialisation it
 * forces USED when every sphere is used and tells HandSlotSet which layout to show. Battle
 * notifications lock and unlock clicks and reset the mode to CARD.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using battle;

namespace ui.battle
{
    public class SphereBtn : TMonoBehaviourSingleton<SphereBtn>
    {
        //	アニメーション関連
        private static readonly String IN_ANIM_NAME = "Cmn_Std_In01_00";
        private static readonly String OUT_ANIM_NAME = "Cmn_Std_Out01_00";
        //	エフェクト名
        private static readonly String LIGHT_FX_NAME = "ef_Btl_SphereLight00";

        //	ボタン
        [SerializeField]
        private UISprite m_btn_img = null;
        [SerializeField]
        private UISprite m_btn_buddy_img = null;

        //	光り
        [SerializeField]
        private UISprite[] m_light_imgs = null;

        //	内外フラグ
        private Boolean m_is_in = false;
        //	表示モード
        private MODE m_mode = MODE.CARD;
        //	lockフラグ
        private Boolean m_is_lock = true;

        //	エフェクト再生用オブジェクト
        private GameObject m_light_fx = null;

        //	内外フラグ
        public Boolean IsIn { get { return (m_is_in) ? true : false; } }
        //	lockフラグ
        public Boolean IsLock { get { return (m_is_lock) ? true : false; } }
        //	バディモード（SetBuddyで切り替えたボタン表示）
        public Boolean m_is_buddy { get { return m_btn_buddy_img != null && m_btn_buddy_img.enabled; } }

        //	破棄前処理
        protected override void OnDestroy()
        {
            release();

            base.OnDestroy();
        }

        //	初期化				
        public void initialize()
        {
            //	生成物の解放
            release();

            //	軽い初期化
            setMode(MODE.CARD, true);
            m_is_in = false;

            //	ロック
            setLock(true);

            // Refreshes the lights and effect from current data, or hides them if battle
            // parameters are not ready yet.
            update();
        }

        //	生成物の解放
        public void release()
        {
            //	光りエフェクト
            UnityEngine.GameObject.Destroy(m_light_fx);
            m_light_fx = null;
        }

        //	更新			
        public void update()
        {
            //	まだパラメータ作ってないから表示しない
            if (TSingleton<BattleParamMgr>.instance == null)
            {
                // Missing data at any level jumps to the shared cleanup below, which darkens every
                // light and destroys the effect.
                goto NOT_SHPERE;
            }

            //	念のため
            MemberData member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            if (member == null)
            {
                goto NOT_SHPERE;
            }

            //	念のため
            if (member.arthur == null)
            {
                goto NOT_SHPERE;
            }

            // Counts lit slots; for example, usable slots 1 and 3 give 2, and any value above 0
            // keeps the effect.
            Int32 fx_funk = 0;
            for (Int32 i = 0; i < m_light_imgs.Length; i++)
            {
                //	プレイヤーデータから取る
                if (i < Const.DECK_SPHR_MAX)
                {
                    // Slot enum values start at 1, so light index 0 maps to slot 1; lights past
                    // DECK_SPHR_MAX are always dark.
                    BATTLE5_SPHR_SLOT slot = (BATTLE5_SPHR_SLOT)(1 + i);
                    HandsData.HandSlot hand_slot = member.arthur.hands_data.getHandSlot(BATTLE5_CARD_TYPE.NONE, slot);
                    // A slot is lit only when it exists and its hand reports isUse(); a null slot
                    // stays dark.
                    m_light_imgs[i].enabled = (hand_slot != null && hand_slot.hand.isUse()) ? true : false;
                    if (m_light_imgs[i].enabled)
                    {
                        ++fx_funk;
                    }
                }
                //	最大枠数以降は消す
                else
                {
                    m_light_imgs[i].enabled = false;
                }
            }

            //	光りエフェクト
            //	１つでも使えるものがあったら出す
            if (0 < fx_funk)
            {
                // A request is made only when no effect is held. The load is asynchronous, so
                // another update before it returns can request again. The callback destroys any
                // effect already held before storing the new one.
                if (m_light_fx == null)
                {
					TSingleton< EffectMgr >.Instance.create2DAsync(
						LIGHT_FX_NAME
						, m_btn_img.transform
						, 0.0f
						, ( GameObject a ) =>
						{
							UnityEngine.GameObject.Destroy(m_light_fx);
							m_light_fx = a;

							if (m_light_fx != null)
							{
								// The effect is created under the button sprite, then moved under
								// this object.
								GameObjectMgr.setTransform(ref m_light_fx, this.transform, false, true);
							}
						}
					);
				}
            }
            //	ないと消す
            else
            {
                UnityEngine.GameObject.Destroy(m_light_fx);
                m_light_fx = null;
            }

            // The normal path ends here, so the cleanup label below runs only through goto.
            return;

        //	設定を作り終えるまで表示しない
        NOT_SHPERE:
            for (Int32 i = 0; i < m_light_imgs.Length; i++)
            {
                m_light_imgs[i].enabled = false;
            }

            //	光りエフェクト
            UnityEngine.GameObject.Destroy(m_light_fx);
            m_light_fx = null;
        }

        //	モードを設定
        public void setMode(MODE a_mode, Boolean a_init)
        {
            // During initialisation the mode is stored as given, with no USED check and no layout
            // change.
            if (a_init)
            {
                m_mode = a_mode;
                // Replaces the last two characters with the mode as two digits, so a name ending
                // in 01 ends in 02 for SPHERE; both names need at least two characters.
                m_btn_img.spriteName = String.Format("{0}{1:d2}", m_btn_img.spriteName.Substring(0, m_btn_img.spriteName.Length - 2), (Int32)m_mode);
                m_btn_buddy_img.spriteName = String.Format("{0}{1:d2}", m_btn_buddy_img.spriteName.Substring(0, m_btn_buddy_img.spriteName.Length - 2), (Int32)m_mode);

                return;
            }

            // USED takes over once every sphere is used, yet the layout below still follows
            // a_mode.
            m_mode = (isAllUsed()) ? MODE.USED : a_mode;
            m_btn_img.spriteName = String.Format("{0}{1:d2}", m_btn_img.spriteName.Substring(0, m_btn_img.spriteName.Length - 2), (Int32)m_mode);
            m_btn_buddy_img.spriteName = String.Format("{0}{1:d2}", m_btn_buddy_img.spriteName.Substring(0, m_btn_buddy_img.spriteName.Length - 2), (Int32)m_mode);

            //	レイアウトを変える
            switch (a_mode)
            {
                case MODE.CARD:
                    TMonoBehaviourSingleton<HandSlotSet>.Instance.setDisplay(HandSlotSet.DISPLAY.CARD, true);
                    break;

                case MODE.SPHERE:
                    TMonoBehaviourSingleton<HandSlotSet>.Instance.setDisplay(HandSlotSet.DISPLAY.SPHERE, true);
                    break;
            }
        }

        //	イン・アウト切り替え
        public void inout(Boolean a_is_in, Boolean a_ignore)
        {
            //	指定無視でなくセットされてなかったら表示しない
            if (a_ignore == false && isSet() == false)
            {
                // Unless a_ignore is true, nothing slides while no sphere is set, and m_is_in
                // keeps its old value.
                return;
            }

            m_is_in = a_is_in;
            if (a_is_in)
            {
                // The animation is not restarted if it is already playing, so repeated calls do
                // not rewind it.
                if (GetComponent<Animation>().IsPlaying(IN_ANIM_NAME) == false)
                {
                    GetComponent<Animation>().Stop();
                    GetComponent<Animation>().Play(IN_ANIM_NAME);
                }
            }
            else
            {
                if (GetComponent<Animation>().IsPlaying(OUT_ANIM_NAME) == false)
                {
                    GetComponent<Animation>().Stop();
                    GetComponent<Animation>().Play(OUT_ANIM_NAME);
                }
            }
        }

        public void SetBuddy(bool a_is_buddy)
        {
            // Only one of the two button images is shown; m_is_buddy reads this state back from
            // the buddy image.
            m_btn_img.enabled = !a_is_buddy;
            m_btn_buddy_img.enabled = a_is_buddy;
        }

        //	クリック処理
        public void onClick()
        {
            //	lockされてたら無視
            if (m_is_lock)
            {
                return;
            }

            //	スフィアが全部使用済みだったら帰る
            if (isAllUsed())
            {
                return;
            }

            // Toggles between CARD and SPHERE; USED matches no case, so a click in USED mode does
            // nothing.
            switch (m_mode)
            {
                case MODE.CARD:
                    setMode(MODE.SPHERE, false);
                    break;

                case MODE.SPHERE:
                    setMode(MODE.CARD, false);
                    break;
            }
        }

        //	通知_フェイズ切り替え開始時
        public void notifyTurnPhase()
        {
            //	スフィア表示させたままターンが切り替わる時、
            //	カードを表示させるために毎回呼ぶことにした
            setMode(MODE.CARD, false);
        }

        //	通知_入力開始時
        public void notifyInputStart()
        {
            //	スフィア表示させたままターンが切り替わる時、
            //	カードを表示させるために毎回呼ぶことにした
            setMode(MODE.CARD, false);
            // Refreshes the lights for the new input phase after the mode is reset to CARD.
            update();
        }

        //	通知_入力準備完了時
        public void notifyInput()
        {
            //	lockを解除
            setLock(false);
        }

        //	通知_入力終了時
        public void notifyInputEnd()
        {
            //	lockする
            setLock(true);
        }

        //	通知_対象確定
        public void notifyTargetDecide()
        {
            //	表示がスフィアだったら戻しておく
            switch (m_mode)
            {
                case MODE.SPHERE:
                    setMode(MODE.CARD, false);
                    break;
            }
        }

        //	内部実装========================================================================
        private void setLock(Boolean a_is_lock)
        {
            m_is_lock = a_is_lock;
        }

        //	スフィアがセットされてるか？
        private Boolean isSet()
        {
            if (TSingleton<BattleParamMgr>.instance == null)
            {
                return false;
            }

            MemberData member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            if (member == null)
            {
                return false;
            }

            if (member.arthur == null)
            {
                return false;
            }

            // Whether a sphere is set comes from the deck, not from the hand slots.
            return member.arthur.deck_data.isSetSphr();
        }

        //	スフィアが全部使用不可か？
        private Boolean isAllUsed()
        {
            if (isSet() == false)
            {
                // No sphere set counts as not all used, so clicks can still toggle the mode.
                return false;
            }

            MemberData member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            for (Int32 i = 0; i < Const.DECK_SPHR_MAX; i++)
            {
                BATTLE5_SPHR_SLOT slot = (BATTLE5_SPHR_SLOT)(1 + i);
                HandsData.HandSlot hand_slot = member.arthur.hands_data.getHandSlot(BATTLE5_CARD_TYPE.NONE, slot);
                // One slot with an unused hand is enough; null slots are skipped, so a deck whose
                // slots are all null counts as all used.
                if (hand_slot != null && hand_slot.hand.isUsed() == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each value is also the two-digit sprite name suffix, 01 to 03.
        /// </summary>
        public enum MODE
		{
			CARD = 0x01,
			SPHERE = 0x02,
			USED = 0x03,
		}
    }
}
