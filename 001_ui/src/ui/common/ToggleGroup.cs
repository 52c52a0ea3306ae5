/*
 * Makes a set of toggles behave like radio buttons. At Awake it subscribes to each listed toggle's
 * state event. When one becomes Selected, the others that are not disabled are set Unselected
 * without events, and OnGroupStateChangeFunc reports the toggle and its index. When one becomes
 * Unselected and no toggle is left selected, it is set Selected again. A GameObject may hold
 * several ToggleBase components; state changes are copied to all of them, and after any change
 * LateUpdate aligns them to the first component's state.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ui.common
{
    /// <summary>
    /// 選択中のナンバーを取得したい場合は、GetSelectedToggleIndex()を使う
    /// 
    /// Toggleオブジェクトにコンポーネントを複数追加した場合、要素数が増えるので要注意
    /// </summary>
    public class ToggleGroup : INSMonoBehaviour
    {
        #region 外部から受け取るコールバック関数
        /// <summary>
        /// Raised with the toggle that became Selected and its index in toggles. It is not raised
        /// for Unselected or Disable changes, nor while isPostEvents is false.
        /// </summary>
        public event Action<ToggleBase, int> OnGroupStateChangeFunc;
        #endregion

        [SerializeField]
        private ToggleBase[] toggles;

        /// <summary>
        /// Set by any state change; tells LateUpdate to align objects with several components.
        /// </summary>
        private bool isUpdateState = false;

        /// <summary>
        /// Cleared by SetToggleState with postEvents false and during LateUpdate, so the group
        /// event is skipped for those changes.
        /// </summary>
        private bool isPostEvents = true;

        private void Awake()
        {
            // An empty array only logs a warning.
            if (toggles.Length == 0)
            {
                Dbg.LogWarning("Toggle objects length is 0.");
            }

            foreach (var item in toggles)
            {
                // Only the toggles listed here are subscribed. Extra components on the same
                // objects are reached through GetComponents.
                item.OnStateChangedFunc += OnToggleStateChanged;
            }
        }


        private void OnToggleStateChanged(ToggleBase state)
        {
            ToggleBase toggle = state;

            isUpdateState = true;

            switch (toggle.selectedState)
            {
                case ToggleState.Unselected:

                    // selectedを一つも持たない場合は、かならず選択状態
                    int selectedCount = toggles.Where(a => a.selectedState == ToggleState.Selected).Count();
                    if (selectedCount == 0)
                    {
                        // Set back without events so this handler does not run again. Clicking the
                        // only Selected toggle turns it Unselected, and this line makes it
                        // Selected again.
                        ChangeObjectToggleStateNotEvents(toggle, ToggleState.Selected);
                    }
                    break;
                case ToggleState.Disable:
                    // Applies Disable again, without events, to every component on that object.
                    ChangeObjectToggleStateNotEvents(toggle, ToggleState.Disable);
                    break;
                default:

                    // ユーザー操作による選択状態の場合

                    var judge = toggles.Where(a => a != toggle && a.selectedState != ToggleState.Disable);
               
                    // Disabled toggles keep their state. Setting the others without events keeps
                    // this handler from running once for each of them.
                    foreach (var item in judge)
                    {
                        // 一つのトグルが操作された場合、それ以外のトグルは未選択状態
                        ChangeObjectToggleStateNotEvents(item, ToggleState.Unselected);
                    }

                    if (isPostEvents)
                    {
                        if (OnGroupStateChangeFunc != null)
                        {
                            OnGroupStateChangeFunc(toggle, GetToggleIndex(toggle));
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// 指定された番号のトグルの状態を変更する
        /// ※ 他のトグルの状態には変更がない
        /// </summary>
        /// <param name="index"></param>
        /// <param name="state"></param>
        /// <param name="postEvents"></param>
        public void SetToggleState(int index, ToggleState state, bool postEvents)
        {
            // An out-of-range index logs an error and changes nothing.
            if (index < 0 || index >= toggles.Length)
            {
                Dbg.LogError("Index out of range. index:" + index + " toggle num:" + toggles.Length);
                return;
            }

            // false suppresses only the group event for this change, while the toggle's own state
            // event still fires. The flag returns to true afterwards.
            isPostEvents = postEvents;
            
            // Uses the path that raises events, so the group rules apply: selecting index 2
            // unselects the other toggles that are not disabled.
            ChangeObjectToggleState(toggles[index], state);
 
            isPostEvents = true;
        }


        /// <summary>
        /// リストに登録された順番で、選択状態になっている番号を取得する
        /// 取得に失敗する場合、例外が発生
        /// </summary>
        /// <returns></returns>
        public int GetSelectedToggleIndex()
        {
            // Returns the index of the first Selected toggle in array order and throws
            // ArgumentException when none is selected.
            foreach (var item in toggles.Select((a, b) => new { a, b }))
            {
                if (item.a.selectedState == ToggleState.Selected)
                {
                    return item.b;
                }
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Throws ArgumentException when the toggle is not in the array.
        /// </summary>
        private int GetToggleIndex(ToggleBase toggle)
        {
            foreach (var item in toggles.Select((a, b) => new { a, b }))
            {
                if (item.a == toggle)
                {
                    return item.b;
                }
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Every ToggleBase on the toggle's GameObject receives the state through the property, so
        /// each one raises its own event.
        /// </summary>
        private void ChangeObjectToggleState(ToggleBase toggle, ToggleState state)
        {
            // 一つの場合とユーザー操作それぞれの状態
            if (toggle.gameObject.GetComponents<ToggleBase>().Length == 1)
            {
                toggle.selectedState = state;
            }
            else
            {
                // トグルを複数追加した場合
                var cmps = toggle.gameObject.GetComponents<ToggleBase>();
                foreach (var item in cmps)
                {
                    item.selectedState = state;
                }
            }
        }

        /// <summary>
        /// Same as above but through SetSelectedFlagNotEvents, so no events fire and components
        /// already in that state are not redrawn.
        /// </summary>
        private void ChangeObjectToggleStateNotEvents(ToggleBase toggle, ToggleState state)
        {
            // 一つの場合とユーザー操作それぞれの状態
            if (toggle.gameObject.GetComponents<ToggleBase>().Length == 1)
            {
                toggle.SetSelectedFlagNotEvents(state);
            }
            else
            {
                // トグルを複数追加した場合
                var cmps = toggle.gameObject.GetComponents<ToggleBase>();
                foreach (var item in cmps)
                {
                    item.SetSelectedFlagNotEvents(state);
                }
            }
        }

        /// <summary>
        /// 状態の更新はLateUpdateで行う
        /// ※ 一度に状態が変わることを前提としているため
        /// </summary>
        private void LateUpdate()
        {
            if (isUpdateState == false)
            {
                return;
            }

            // The reassignments below can call back into OnToggleStateChanged, so the group event
            // is suppressed while they run.
            isPostEvents = false;
            foreach (var item in toggles)
            {
                // 登録されているトグルのコンポーネントを参照し、全体の状態を設定する
                var cmps = item.gameObject.GetComponents<ToggleBase>();
                // 一つの場合は関係ない
                if (cmps.Length == 1)
                {
                    continue;
                }

                // The first component on the object decides the state that the others copy.
                var state = cmps[0].selectedState;
                foreach (var cmp in cmps)
                {
                    // MEMO:他のコンポーネントは、OnStateChangedが内部的に走る
                    cmp.selectedState = state;
                }
            }
            isPostEvents = true;

            // Cleared last, because the reassignments above set it again through the handler.
            isUpdateState = false;
        }


        /// <summary>
        /// Logs each listed toggle's state as a warning.
        /// </summary>
        public void DebugPrint()
        {
            foreach (var item in toggles)
            {
                Dbg.LogWarning("state = " + item.selectedState);
            }
        }

    }
}
