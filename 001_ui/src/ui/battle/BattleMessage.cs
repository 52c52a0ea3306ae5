/*
 * Queues battle messages and shows them by running a script file. The script calls back through
 * named signals to fetch each message and to update the icon. When a script run ends and messages
 * remain, a new run starts. A click on the message destroys the running script and either restarts
 * it with the skip flag set or plays the Out clip.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace ui.battle
{
    public class BattleMessage : TMonoBehaviourSingleton<BattleMessage>
    {
        [SerializeField] private UILabel label = null;
        [SerializeField] private UISprite arthurIcon = null;
        [SerializeField] private GameObject anm = null;
        [SerializeField] private UIPanel panel = null;
        [SerializeField] private GameObject scrollBase = null;

        private ScriptorBase playingScriptor = null;
        /// <summary>
        /// The front entry is the message that is currently being handed to the script.
        /// </summary>
        private List<MessageInfo> msgStackList = new List<MessageInfo>();   // メッセージ

//		以下、スクリプトファイルの情報
        private static readonly string MESSAGE_FILE_PATH = "burst_skill_message_top_down";   //スクリプトファイル名

        private static readonly string MESSAGE_WINDOW_NAME = "msg_obj";   //スクリプトに渡すウインドウオブジェクト名
        private static readonly string MESSAGE_LABEL_NAME = "msg_lbl";   //スクリプトに渡すメッセージオブジェクト名
        private static readonly string MESSAGE_MOVE_OBJ_NAME = "move_obj";   //移動するオブジェクトの名前
        private static readonly string MESSAGE_SCROLL_MSG_BASE_NAME = "scroll_obj";   //文字が出現する枠のオブジェクト
        private static readonly string MESSAGE_SKIP_FLAG_NAME = "skip";   //渡されたメッセージをスキップするかのフラグ
        private static readonly string MESSAGE_IN_ANIM_NAME = "in_anim_name";   //In動作のアニメーション名
        private static readonly string MESSAGE_OUT_ANIM_NAME = "out_anim_name";   //Out動作のアニメーション名
        private static readonly string MESSAGE_CLIPPNG_WIDTH_VALUE_NAME = "clipping_width";   //クリッピング領域の横幅情報
        private static readonly string MESSAGE_ARTHUR_ICON_NAME = "arthur_icon";   //アーサー化身状態のアイコンオブジェクト

        /// <summary>
        /// The script raises these signal names, which StartScript binds to GetMessageSignal and
        /// ChangeIconSignal.
        /// </summary>
        private static readonly string MESSAGE_SETTING_SIGNAL_NAME = "GetMessageSignal";   //メッセージ設定座するときのシグナル名
        private static readonly string MESSAGE_CHANGE_ICON_SIGNAL_NAME = "ChangeIconSignal";   //アイコン更新するときのシグナル名

        private static readonly string MESSAGE_VALUE_NAME = "msg";   //スクリプトに送るメッセージ引数名
        private static readonly string MESSAGE_TYPE_VALUE_NAME = "arthur_type";   //スクリプトに送るアーサータイプ引数名
        private static readonly string MESSAGE_IS_BURST_VALUE_NAME = "is_burst";   //スクリプトに送る化身状態か確認引数名
        private static readonly string MESSAGE_STACK_VALUE_NAME = "is_msg_stack";   //スクリプトに送るメッセージのスタック状態か確認引数名

//		以下、アイコンに関する情報
        private static readonly string ARTHUR_ICON_SPRITE_FMT = "Battle_GrailSphr_Icon{0:d2}";   //通常時のアーサーアイコンのスプライト名
        /// <summary>
        /// Format {0:d2} pads the type to two digits, so type 3 gives "...Icon03".
        /// </summary>
        private static readonly string ARTHUR_TRANCE_ICON_SPRITE_FMT = "Battle_T_GrailSphr_Icon{0:d2}";   //化身状態のアーサーアイコンのスプライト名

//		以下、アニメーションに関する情報
        private static readonly string IN_ANIM_NAME = "Battle_T_Message_In_00";   //In時のUIアニメーション名
        private static readonly string OUT_ANIM_NAME = "Battle_T_Message_Out_00";   //Out時のUIアニメーション名

        //スクリプト動作中か
        public bool isRunningScript
        {
            // This stays non-null from StartScript until EndCallback or a click clears it, so only
            // one script runs at a time.
            get { return playingScriptor != null; }
        }

        //奥義判定外のスキルを受けた場合
        private class MessageInfo
        {
            public string message;
            public ARTHUR_TYPE arthur_type;
            public bool is_burst;
        }

        /// <summary>
        /// メッセージを追加する(Playの前に呼ぶ)
        /// </summary>
        public void AddMessage(string message, ARTHUR_TYPE type, bool is_burst)
        {
            var info = new MessageInfo();
            info.message = message;
            info.arthur_type = type;
            info.is_burst = is_burst;
            this.msgStackList.Add(info);
        }

        /// <summary>
        /// 再生(AddMessageでメッセージ確認後に呼ぶ)
        /// </summary>
        public void Play()
        {
            if (this.isRunningScript)
            {
                return;

            }

            if (this.msgStackList.Count <= 0)
            {
                return;

            }

            StartScript(false);
        }

        /// <summary>
        /// スタックに積んだメッセージを破棄します
        /// </summary>
        public void ClearMessages()
        {
            this.msgStackList.Clear();
        }

        // スクリプトを開始します
        private void StartScript(bool is_skip = false)
        {
            //常に更新で使用するとまずいのでチェック処理追加
            if (isRunningScript)
            {
                return;
            }

            if (this.msgStackList.Count <= 0)
            {
                return;
            }

            ScriptorMgr mgr = ScriptorMgr.instance;
            this.playingScriptor = mgr.createScriptor(MESSAGE_FILE_PATH);
            // If the script file fails to load, the scriptor is removed and the field is reset, so
            // isRunningScript stays false and a later Play can try again.
            if (this.playingScriptor.loadCSV("script/battle/" + MESSAGE_FILE_PATH, null) == false)
            {
                mgr.removeScriptor(this.playingScriptor);
                this.playingScriptor = null;
                return;
            }

            // Every variable and both signal handlers are set before start, so the script can use
            // them from its first step.
            this.playingScriptor.setValue(MESSAGE_WINDOW_NAME, new ScriptorVariableGameObject(this.gameObject));
            this.playingScriptor.setValue(MESSAGE_LABEL_NAME, new ScriptorVariableLabel(this.GetLabelObject()));
            this.playingScriptor.setValue(MESSAGE_MOVE_OBJ_NAME, new ScriptorVariableGameObject(this.GetAnmObject()));
            this.playingScriptor.setValue(MESSAGE_SCROLL_MSG_BASE_NAME, new ScriptorVariableGameObject(GetScrollObject()));
            // clipRange.z is the panel's clipping width, which the script receives as
            // clipping_width.
            this.playingScriptor.setValue(MESSAGE_CLIPPNG_WIDTH_VALUE_NAME, new ScriptorVariableFloat(this.GetClippingWidth()));
            this.playingScriptor.setValue(MESSAGE_ARTHUR_ICON_NAME, new ScriptorVariableGameObject(GetArthurIconObject()));
            this.playingScriptor.setValue(MESSAGE_SKIP_FLAG_NAME, new ScriptorVariableInt((is_skip ? 1 : 0)));
            this.playingScriptor.setValue(MESSAGE_IN_ANIM_NAME, new ScriptorVariableString(IN_ANIM_NAME));
            this.playingScriptor.setValue(MESSAGE_OUT_ANIM_NAME, new ScriptorVariableString(OUT_ANIM_NAME));
            this.playingScriptor.AddSignalFunc(MESSAGE_SETTING_SIGNAL_NAME, GetMessageSignal);
            this.playingScriptor.AddSignalFunc(MESSAGE_CHANGE_ICON_SIGNAL_NAME, ChangeIconSignal);
            this.playingScriptor.start(false, EndCallback);
        }

        private GameObject GetLabelObject()
        {
            return this.label.gameObject;
        }

        private GameObject GetArthurIconObject()
        {
            return this.arthurIcon.gameObject;
        }

        private GameObject GetAnmObject()
        {
            return this.anm;
        }

        private GameObject GetScrollObject()
        {
            return this.scrollBase;
        }

        private float GetClippingWidth()
        {
            return this.panel.clipRange.z;
        }

        // メッセージの設定をするシグナルです
        private void GetMessageSignal(ScriptorBase script)
        {
            string message = string.Empty;
            int arthur_type = 0;
            bool is_burst = false;

            ScriptorVariableBase message_base = script.getValue(MESSAGE_VALUE_NAME);
            // The script has a msg value only after an earlier call on the same run; in that case
            // the message already handed out is dropped from the front. The first call on a new
            // scriptor keeps the front entry.
            if (message_base != null)
            {
                if (this.msgStackList.Count > 0)
                {
                    this.msgStackList.RemoveAt(0);
                }
            }

            // The count is taken after any removal and includes the message being handed out. With
            // messages A and B, successive calls on one run give A with 2, B with 1, then an empty
            // message with 0.
            int stack_cnt = this.msgStackList.Count();
            if (this.msgStackList.Count > 0)
            {
                MessageInfo msg_info = this.msgStackList[0];

                //メッセージを取得
                if (msg_info != null)
                {
                    message = msg_info.message;
                    arthur_type = (int)msg_info.arthur_type;
                    is_burst = msg_info.is_burst;
                }
            }

            script.setValue(MESSAGE_VALUE_NAME, new ScriptorVariableString(message));
            script.setValue(MESSAGE_TYPE_VALUE_NAME, new ScriptorVariableInt(arthur_type));
            script.setValue(MESSAGE_IS_BURST_VALUE_NAME, new ScriptorVariableInt(is_burst ? 1 : 0));
            script.setValue(MESSAGE_STACK_VALUE_NAME, new ScriptorVariableInt(stack_cnt));
        }

        // アイコン外観を更新するシグナルです
        private void ChangeIconSignal(ScriptorBase script)
        {
            //描画に必要なデータを取得
            ScriptorVariableInt type_intValue = script.getValue<ScriptorVariableInt>(MESSAGE_TYPE_VALUE_NAME);
            ScriptorVariableGameObject icon_obj = script.getValue<ScriptorVariableGameObject>(MESSAGE_ARTHUR_ICON_NAME);
            ScriptorVariableInt is_burst = script.getValue<ScriptorVariableInt>(MESSAGE_IS_BURST_VALUE_NAME);

            if (type_intValue == null || icon_obj == null)
            {
                return;
            }

            // The type is clamped to the range 1 to 4 before it is put into the sprite name.
            int type = Mathf.Clamp(type_intValue.getInt(), 1, 4);

            //参照
            UISprite sprite = icon_obj.getGameObject().GetComponent<UISprite>();
            // When the burst value is missing or 0, the normal sprite is used; any other value
            // selects the trance sprite.
            bool is_ritch = (is_burst != null ? is_burst.getInt() != 0 : false);

            if (sprite == null)
            {
                return;
            }

            //化身状態か
            if (is_ritch)
            {
                sprite.spriteName = string.Format(ARTHUR_TRANCE_ICON_SPRITE_FMT, type);
            }
            else
            {
                sprite.spriteName = string.Format(ARTHUR_ICON_SPRITE_FMT, type);
            }
        }

        private void EndCallback(ScriptorBase script)
        {
            // The field is cleared first so that StartScript's running check lets a new run begin.
            this.playingScriptor = null;

            if (this.msgStackList.Count() > 0)
            {
                this.StartScript(false);
                return;

            }
        }

        private void OnClickMessage()
        {
            //スクリプトに対応する動作
            Animation outAnim = this.anm.GetComponent<Animation>();
            // Clicks are ignored while the moving object's animation plays or when it has no
            // Animation.
            if (outAnim == null || outAnim.isPlaying)
            {
                return;
            }

            if (this.playingScriptor != null)
            {
                // The end function is removed before destroy, so EndCallback cannot start another
                // run on top of the one started below.
                this.playingScriptor.setEndFunc(null);
                this.playingScriptor.destroy(true);

                if (this.msgStackList.Count > 0)
                {
                    this.playingScriptor = null;
                    // The front entry is not removed, so the new run's first GetMessageSignal
                    // hands the same message out again, this time with the skip value set to 1.
                    this.StartScript(true);
                }
                else
                {
                    outAnim.Play(OUT_ANIM_NAME);
                    this.playingScriptor = null;
                }
            }
        }
    }
}
