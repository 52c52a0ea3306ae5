using UnityEngine;

namespace ui.common
{
  /// <summary>
  /// UI にイベントコールバックをさせる.
  /// </summary>
  public class EventCallBack : INSMonoBehaviour
  {
    /// <summary>
    /// コールバック.
    /// </summary>
    public delegate void callback(GameObject a);

    private callback m_cb;
    private bool m_is_touchscreen;

    // ここからprivate :

    private void Update()
    {
      if (isValid() == false) {
        return;
      }

      // タッチスクリーンによるコールバック.
      if (m_is_touchscreen == true && TSingleton<InputMgr>.I.isPush() == true) {
        m_cb(gameObject);
      }
    }

    // ここからpublic :

    /// <summary>
    /// コールバック登録.
    /// </summary>
    /// <param name="a"></param>
    public void setCallback(callback a)
    {
      m_cb = a;
    }

    /// <summary>
    /// タッチスクリーンによるコールバックを設定.
    /// </summary>
    /// <param name="a"></param>
    public void setTouchScreen(bool a)
    {
      m_is_touchscreen = a;
    }

    /// <summary>
    /// UIButtonMessage の追加.
    /// </summary>
    /// <param name="a"></param>
    public void setUIButtonMessage(UIButtonMessage.Trigger a)
    {
      var uibtn_msg = gameObject.AddComponent<UIButtonMessage>();
      uibtn_msg.target = gameObject;
      uibtn_msg.trigger = a;
      // UIButtonMessage calls this method on this object with no arguments.
      uibtn_msg.functionName = "onEventCallBack"; // 引数は無し.
    }

    /// <summary>
    /// 有効状態か.
    /// </summary>
    /// <returns></returns>
    public bool isValid()
    {
      // Both the touch and the message path do nothing until a callback is set.
      return m_cb != null && true;
    }

    /// <summary>
    /// message.
    /// </summary>
    public void onEventCallBack()
    {
      if (isValid() == false) {
        return;
      }

      m_cb(gameObject);
    }
  }
}
