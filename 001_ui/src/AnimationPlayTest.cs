/*
 * A debug screen tool that collects the Animation components under this object and the names of
 * their states. It shows a button that plays the selected name and PREV and NEXT buttons that
 * cycle through the names. UpdateList runs each frame while update_list is true and adds new
 * components and names without duplicates, so animation_list keeps first-seen order. now_anim is
 * set to the first name once one exists, and OnGUI draws nothing until then.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アニメーションプレイテスト.
/// </summary>
public class AnimationPlayTest : INSMonoBehaviour {

    /// <summary>
    /// 選択表示アニメーション名.
    /// </summary>
    private string now_anim = null;
    /// <summary>
    /// アニメーション一覧.
    /// </summary>
    private List<Animation> script_list = new List<Animation>();
    /// <summary>
    /// アニメーションリスト.
    /// </summary>
    private List<string> animation_list = new List<string>();
    /// <summary>
    /// リスト情報を更新する.
    /// </summary>
    public bool update_list = true;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
        UpdateList();
	}

    /// <summary>
    /// リスト情報を更新する.
    /// </summary>
    void UpdateList()
    {
        if (false == update_list)
        {
            return;
        }
        // The default overload includes this object's own components and skips inactive children.
        Animation[] comps = base.gameObject.GetComponentsInChildren<Animation>();
        foreach (Animation comp in comps)
        {
            if (false == script_list.Contains(comp))
            {
                script_list.Add(comp);
            }
            // Iterating an Animation yields one AnimationState per clip it holds, and the state
            // name is what gets listed.
            foreach (AnimationState state in comp)
            {
                if (false == animation_list.Contains(state.name))
                {
                    animation_list.Add(state.name);
                    update_list = true;
                }
            }
        }
        // Only the first pick is automatic. Once now_anim is set, names added later never replace
        // it.
        if (null == now_anim)
        {
            if (0 < animation_list.Count)
            {
                now_anim = animation_list[0];
                Debug.Log("UpdateList " + now_anim);
            }
        }
    }

    /// <summary>
    /// 指定アニメーション再生.
    /// </summary>
    /// <param name="anim">Animationの名前</param>
    void PlayAnim(string anim)
    {
        // A null or empty name is ignored, so in that case no component is stopped either.
        if (string.IsNullOrEmpty(anim) == false)
        {
            // Each collected component is handled on its own, so only the components that own the
            // clip keep animating.
            foreach (Animation comp in script_list)
            {
                // 存在チェック
                if (null == comp.GetClip(anim))
                {
                    // なかったら止める
                    comp.Stop();
                }
                else
                {
                    // あったら再生する
                    comp.Play(anim);
                }
            }
        }
    }

    /// <summary>
    /// 指定アニメーションを1つ前にする.
    /// </summary>
    void ChangePrevAnim()
    {
        now_anim = GetPrevAnim();
    }

    /// <summary>
    /// 指定アニメーションを1つ次にする.
    /// </summary>
    void ChangeNextAnim()
    {
        now_anim = GetNextAnim();
    }

    /// <summary>
    /// 指定アニメーションの1つ前を取得する.
    /// </summary>
    /// <returns></returns>
    string GetPrevAnim()
    {
        // With an empty list this returns null, which ChangePrevAnim stores into now_anim and
        // which hides the buttons in OnGUI.
        if (0 < animation_list.Count)
        {
            if (string.IsNullOrEmpty(now_anim) == false &&
                animation_list.Contains(now_anim) == true)
            {
                // The first entry wraps round to the last. With names A, B, C, PREV from A gives C
                // and PREV from C gives B.
                if (animation_list[0].CompareTo(now_anim) == 0)
                {
                    return animation_list[animation_list.Count - 1];
                }
                for (int ii = 1; ii < animation_list.Count; ++ii)
                {
                    if (animation_list[ii].CompareTo(now_anim) == 0)
                    {
                        return animation_list[ii - 1];
                    }
                }
            }
            // Reached when now_anim is empty or not in the list, so the selection falls back to
            // the first name.
            return animation_list[0];
        }
        return null;
    }

    /// <summary>
    /// 指定アニメーションの1つ次を取得する.
    /// </summary>
    /// <returns></returns>
    string GetNextAnim()
    {
        if (0 < animation_list.Count)
        {
            if (string.IsNullOrEmpty(now_anim) == false &&
                animation_list.Contains(now_anim) == true)
            {
                // The Count > 1 check makes a one-name list skip the wrap, so it falls through and
                // returns that same name. With A, B, C, NEXT from C gives A.
                if (animation_list.Count > 1 &&
                    animation_list[animation_list.Count - 1].CompareTo(now_anim) == 0)
                {
                    return animation_list[0];
                }
                // The loop stops before the last index because the last name is already handled by
                // the wrap above.
                for (int ii = 0; ii < animation_list.Count - 1; ++ii)
                {
                    if (animation_list[ii].CompareTo(now_anim) == 0)
                    {
                        return animation_list[ii + 1];
                    }
                }
            }
            return animation_list[0];
        }
        return null;
    }

	/// <summary>
	/// OnGUI this instance.
	/// </summary>
	void OnGUI () {
        if ( now_anim == null )
        {
            return;
        }
        // The play button is centred horizontally, 30% of the screen wide, 10% high and 10 pixels
        // from the top. On 1280x720 it is 384x72 and spans x 448 to 832.
        Vector2 center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Vector2 size = new Vector2(Screen.width * 0.3f, Screen.height * 0.1f);
        Rect pos = new Rect(center.x - size.x * 0.5f, 10, size.x, size.y);
        // GUI.Button returns true only in the event pass of the click, so each press plays the
        // animation once.
        bool push = GUI.Button(pos, now_anim);
        if (push)
        {
            PlayAnim(now_anim);
        }
        // PREV and NEXT are 100 pixels wide and centred at size.x to the left and right of the
        // screen centre. On 1280x720, PREV spans 206 to 306 and NEXT spans 974 to 1074.
        pos = new Rect(center.x - size.x - 50, 10, 100, size.y);
        push = GUI.Button(pos, "PREV");
        if (push)
        {
            ChangePrevAnim();
        }
        pos = new Rect(center.x + size.x - 50, 10, 100, size.y);
        push = GUI.Button(pos, "NEXT");
        if (push)
        {
            ChangeNextAnim();
        }
    }
}
