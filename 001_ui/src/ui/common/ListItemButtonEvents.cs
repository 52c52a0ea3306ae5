/*
 * Button events for a list item that pass pointer over, pointer out, press and release first to
 * the owning CtrlClip, then run the usual ButtonEvents handling. Clicks and double clicks are not
 * forwarded and take only the base path.
 */
namespace ui.common
{
    public class ListItemButtonEvents : ButtonEvents
    {
        #region ⑩メンバ変数定義
        /// <summary>
        /// Must be assigned in the inspector, since each forwarded event calls it directly.
        /// </summary>
        [UnityEngine.SerializeField]
        private CtrlClip m_parent = null;
        #endregion

        #region ④ 通知関数定義
        //-------------------------------------------------------------
        // マウスオーバーした際の通知用。
        //
        public override void onMouseOver()
        {
            m_parent.onMouseOver();

            base.onMouseOver();
        }

        //-------------------------------------------------------------
        // マウスアウトした際の通知用。
        //
        public override void onMouseOut()
        {
            m_parent.onMouseOut();

            base.onMouseOut();
        }

        //-------------------------------------------------------------
        // プレスした際の通知用。
        //
        public override void onPress()
        {
            m_parent.onPress();

            base.onPress();
        }

        //-------------------------------------------------------------
        // リリースした際の通知用。
        //
        public override void onRelease()
        {
            m_parent.onRelease();

            base.onRelease();
        }
        #endregion
    }
}
