/*
 * An error message window whose background grows taller when the message runs past three lines.
 * create returns WindowMgr data whose callback fills in the message and attaches an EventCallBack
 * set to react to a screen touch. The same callback deactivates the clone and keeps it across
 * scene loads. Awake measures the height of one text line, and setMsg uses that height to resize
 * the background.
 */
using UnityEngine;

namespace ui.cmn
{
    public class CmnWindow01 : CmnWindowBase
    {
        // 標準のラベル行数
        private const int BASE_LINE_NUM = 3;

        [SerializeField] protected UILabel m_msg_lbl;

        [SerializeField] protected UISprite m_background;

        private Transform m_background_trans;

        private Vector3 m_base_size = Vector3.zero;
        private float m_label_height_per_line = 0;

        //==============================================
        // 生成・初期化処理
        //==============================================

        public static WindowMgr.CreateData create(string arg_message, ui.common.EventCallBack.callback arg_cb)
        {
            WindowMgr.CreateData window_data = new WindowMgr.CreateData();
            window_data.uiPrefabName = "Cmn_Window01";
            window_data.kind = WindowMgr.KIND.ERROR;
            window_data.errMsg = arg_message;
            window_data.errCb = arg_cb;

            // The callback reads errMsg and errCb from window_data when it runs, so changes made
            // to the returned data before creation take effect.
            window_data.createCb = (GameObject cloneObj) =>
            {
                if (cloneObj == null)
                {
                    return;
                }

                GameObject error_obj = cloneObj;

                CmnWindow01 error_window = error_obj.GetComponent<CmnWindow01>();
                ui.common.EventCallBack event_cb = error_obj.AddComponent<ui.common.EventCallBack>();

                error_window.setMsg(window_data.errMsg);
                event_cb.setCallback(window_data.errCb);
                event_cb.setTouchScreen(true);

                error_obj.SetActive(false);

                GameObject.DontDestroyOnLoad(error_obj);
            };

            return window_data;
        }

        protected override void Awake()
        {
            base.Awake();

            //=================================
            // 背景の設定
            //=================================
            if (m_background != null)
            {
                // 背景のサイズ
                m_background_trans = m_background.transform;
                // The prefab's scale is the size used for up to BASE_LINE_NUM lines.
                m_base_size = m_background_trans.localScale;

                // テキストの表示行数からサイズを決める
                // とりあえず１行決め打ちじゃなくて現状のメッセージから計算してみる
                {
                    // 改行込みの消さえた状態だと正しく取得できないので、適当に文字を挿入してから计算する
                    // この時に入れた文字についてはこの後の処理で消す
                    // UILabelの計算ロジックに依存するの良くないが、仕方ない。

                    m_msg_lbl.text = " ";
                    // 1行分の高さを算出
                    m_label_height_per_line = m_msg_lbl.transform.localScale.y * m_msg_lbl.relativeSize.y;

                    // 仕込んだテキストを消す
                    m_msg_lbl.text = string.Empty;
                }
            }
        }

        //==============================================
        // 設定
        //==============================================
        public void setMsg(string text)
        {
            m_msg_lbl.text = StrTable.convTag(text);

            // This branch depends on m_background_trans, m_base_size and the per-line height that
            // Awake stores; with no background, only the text is set.
            if (m_background != null)
            {
                // テキストの行数
                int line_num = m_msg_lbl.processedText.Split('\n').Length;

                if (line_num > BASE_LINE_NUM)
                {
                    // Example: with a base y scale of 100, a line height of 20 and a five-line
                    // message, the height becomes 100 + 20 × (5 − 3) = 140; three lines or fewer
                    // restore the base size.
                    m_background_trans.localScale = new Vector3(m_base_size.x, m_base_size.y + (m_label_height_per_line * (line_num - BASE_LINE_NUM)), m_base_size.z);
                }
                else
                {
                    m_background_trans.localScale = m_base_size;
                }
            }
        }

        protected override bool NotifyBack()
        {
            // Returns true for every back press without calling base.NotifyBack.
            return true;
        }
    }
}
