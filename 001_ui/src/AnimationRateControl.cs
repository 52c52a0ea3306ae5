/*
 * Scales the playback speed of the Animation states and UVAnimator tweens found under this object
 * by a single rate. It can also ramp that rate linearly to a new value over a number of seconds.
 * Start records each state's speed and each tween's tween_time as a base, skipping objects in
 * disableChangeList, then applies start_rate. ChangeRate sets up a ramp that Update drives through
 * UpdateChange each frame until the target is reached, and then the end callback fires once.
 * OnDestroy puts the recorded speeds and tween times back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アニメーションの速度を制御するファイル.
/// </summary>
public class AnimationRateControl : INSMonoBehaviour
{
    /// <summary>
    /// UPDATE更新種類.
    /// </summary>
    public enum UPDATE_TYPE
    {
        /// <summary>
        /// 変更中.
        /// </summary>
        Change,
        /// <summary>
        /// 無し.
        /// </summary>
        None,
    }
    /// <summary>
    /// 動作ファンクションリスト.
    /// </summary>
    private Action[] updateFunctions = new Action[1];
    /// <summary>
    /// 初期化しているかどうか.
    /// </summary>
    private bool is_start = false;
    /// <summary>
    /// トゥイーンのスピード倍率.
    /// </summary>
    public float start_rate = 1.0f;
    /// <summary>
    /// 現在のrate.
    /// </summary>
    private float update_rate = -1.0f;
    /// <summary>
    /// 変更予定のスピード倍率.
    /// </summary>
    private float change_rate = 1.0f;
    /// <summary>
    /// rate変化量.
    /// </summary>
    private float rate_per_sec = 0.0f;
    /// <summary>
    /// 更新種類.
    /// </summary>
    public UPDATE_TYPE updateType;
    /// <summary>
    /// 切り替え終了時のコールバック.
    /// </summary>
    private System.Action end_callback = null;

    /// <summary>
    /// 管理対象リスト.
    /// </summary>
    List<AnimationInfo> animationList = new List<AnimationInfo>();
    /// <summary>
    /// 管理対象のuvAnimator一覧.
    /// </summary>
    List<UVAnimatorInfo> uvAnimatorList = new List<UVAnimatorInfo>();

    /// <summary>
    /// アニメーションの情報.
    /// </summary>
    private struct AnimationInfo
    {
        /// <summary>
        /// アニメーションのステート.
        /// </summary>
        public AnimationState state;
        /// <summary>
        /// 速度.
        /// </summary>
        public float speed;
    }

    /// <summary>
    /// UVAnimatorの情報.
    /// </summary>
    private struct UVAnimatorInfo
    {
        /// <summary>
        /// アニメーションのステート.
        /// </summary>
        public UVAnimator.Anim anim;
        /// <summary>
        /// 速度.
        /// </summary>
        public float tween_time;
    }
    /// <summary>
    /// 変更対象外リスト.
    /// </summary>
    public GameObject[] disableChangeList;

    /// <summary>
    /// 更新クラスの切り替え.
    /// </summary>
    /// <param name="rate"></param>
    public void ChangeRate(float rate, float sec, System.Action callback)
    {
        // Before Start has run nothing has been collected, so the rate is stored as start_rate and
        // applied when Start finishes. In this case sec and callback are not used.
        if(false == is_start)
        {
            //初期化前に変更の場合はrateか直接書き換える.
            start_rate = rate;
            return;
        }

        // update_rate starts at -1 and holds a real rate only after Start's UpdateRate, which is
        // why this path needs is_start.
        rate_per_sec = rate - update_rate;
        if ( rate_per_sec != 0.0f )
        {
            // When sec is zero or negative, the whole difference is used as the per-second change,
            // so the ramp takes about one second.
            if (sec > 0.0f)
            {
                // For example, going from 1.0 to 0.5 over 2 seconds gives -0.25 per second.
                rate_per_sec = rate_per_sec / sec; //一秒当たりの変化量.
            }
            //次のスピードを設定.

            change_rate = rate;
            //切り替え終了時のコールバック.
            end_callback = callback;

            // Update now calls UpdateChange every frame. A new ChangeRate during a ramp restarts
            // from the current update_rate and replaces the target and the callback.
            ChangeUpdate(UPDATE_TYPE.Change);
        }
        else
        {
            //同じスピードの場合は更新処理が必要ないのでノーマルへ.
            ChangeUpdate(UPDATE_TYPE.None);
        }
    }

    /// <summary>
    /// rateを設定して更新.
    /// </summary>
    /// <param name="rate"></param>
    private void UpdateRate(float rate)
    {
        // Skipping an unchanged rate avoids rescaling every state and tween on every frame.
        if (update_rate != rate)
        {
            foreach (AnimationInfo info in animationList)
            {
                // Speeds are computed from the recorded base, not from the current speed, so
                // repeated changes do not compound. A base of 2 at rate 0.5 gives 1. The struct
                // copy holds the same AnimationState reference, so the real state changes.
                info.state.speed = info.speed * rate;
            }
            foreach (UVAnimatorInfo info in uvAnimatorList)
            {
                // A rate of zero or below cannot divide tween_time, so the tween is paused
                // instead.
                if ( rate > 0.0f )
                {
                    info.anim.Tween.is_pause = false;
                    float prev_tween_time = info.anim.Tween.tween_time;
                    // Tween length is inverse to speed. A 1-second base at rate 2 becomes 0.5
                    // seconds.
                    info.anim.Tween.tween_time = info.tween_time / rate;
                    if (prev_tween_time > 0.0f)
                    {
                        // current_time is rescaled by the same factor so the tween keeps its
                        // progress. At 0.3 of a 1-second tween, changing to 0.5 seconds puts
                        // current_time at 0.15.
                        info.anim.Tween.current_time = (info.anim.Tween.current_time * info.anim.Tween.tween_time) / prev_tween_time;
                    }
                }
                else
                {
                    info.anim.Tween.is_pause = true;
                }
            }
            // Stored only after the new rate has been applied. This is the value the equality
            // check at the top compares against.
            update_rate = rate;
        }
    }

    /// <summary>
    /// 変更対象かどうか.
    /// </summary>
    /// <param name="checkGameObject"></param>
    /// <returns></returns>
    private bool CheckDisable(GameObject checkGameObject)
    {
        // A null list excludes nothing. Only the listed objects themselves are matched, not their
        // children.
        if (null != disableChangeList)
        {
            foreach (GameObject disable in disableChangeList)
            {
                if (checkGameObject == disable)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 起動完了.
    /// </summary>
    void Awake()
    {
        // The lists are filled in Start, so before Start UpdateRate has nothing to change.
        animationList.Clear();
        uvAnimatorList.Clear();
        //関数初期化.
        updateFunctions[(int)UPDATE_TYPE.Change] = UpdateChange;
        //初期はnone.
        updateType = UPDATE_TYPE.None;
    }

    /// <summary>
    /// インスペクターの各要素の初期化・コンポートを取得してくる.
    /// </summary>
    void Start()
    {
        //アニメーションリストの作成.
        Animation[] comps = base.gameObject.GetComponentsInChildren<Animation>();
        foreach (Animation comp in comps)
        {
            if (CheckDisable(comp.gameObject))
            {
                continue;
            }
            foreach (AnimationState state in comp)
            {
                AnimationInfo info;
                info.state = state;
                // This captured speed is the base that every later rate multiplies and that
                // OnDestroy restores.
                info.speed = state.speed;
                animationList.Add(info);
            }
        }


        // uvAnimatorリストの作成.
        UVAnimator[] uvAnimatorComps = base.gameObject.GetComponentsInChildren<UVAnimator>();
        foreach (UVAnimator comp in uvAnimatorComps)
        {
            if (CheckDisable(comp.gameObject))
            {
                continue;
            }
            foreach (UVAnimator.Anim anim in comp.anims)
            {
                // デフォルトのアニメの時.
                UVAnimatorInfo uvanim;
                uvanim.anim = anim;
                // Likewise for tween_time, which later rates divide.
                uvanim.tween_time = anim.Tween.tween_time;
                uvAnimatorList.Add(uvanim);
            }
        }

        // A rate given to ChangeRate before this point has already been stored in start_rate and
        // takes effect here.
        UpdateRate(start_rate);
        is_start = true;
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    void Update()
    {
        // updateFunctions has a slot only for Change, value 0. This check keeps None from being
        // used as an index.
        if (UPDATE_TYPE.None != updateType)
        {
            if (null != updateFunctions[(int)updateType])
            {
                updateFunctions[(int)updateType]();
            }
        }
    }

    /// <summary>
    /// 切り替え.
    /// </summary>
    void UpdateChange()
    {
        // Step for this frame. At -0.25 per second and 60 frames per second, the rate moves by
        // about 0.0042.
        float next_rate = update_rate + (rate_per_sec * Time.deltaTime);
        float min = Mathf.Min(update_rate, next_rate);
        // The target counts as reached when it lies in the half-open span between the old and new
        // rate, which works for rising and falling ramps. Stepping from 0.504 to 0.4998 with a
        // target of 0.5 snaps the rate to exactly 0.5.
        float max = Mathf.Max(update_rate, next_rate);
        //change_rateを越えるかチェック.
        if (change_rate >= min && change_rate < max)
        {
            //変更終わり.
            UpdateRate(change_rate);
            // Switching to None before calling the callback lets the callback start a new ramp
            // without that ramp being switched off.
            ChangeUpdate(UPDATE_TYPE.None);
            //終了のコールバックを呼ぶ.
            if (null != end_callback)
            {
                // The callback is copied and cleared before it is called, so a ChangeRate made
                // inside it keeps its own new callback.
                System.Action callback = end_callback;
                end_callback = null;
                callback();
            }
        }
        else
        {
            //変更継続.
            UpdateRate(next_rate);
        }
    }

    /// <summary>
    /// 更新処理設定.
    /// </summary>
    /// <param name="new_type"></param>
    private void ChangeUpdate(UPDATE_TYPE new_type)
    {
        //もし前いたものが違うならば.
        if (updateType != new_type)
        {
            //UPDATE変更.
            updateType = new_type;
        }
    }

    /// <summary>
    /// 削除時アニメーションスピードを戻しておく.
    /// </summary>
    protected override void OnDestroy()
    {
        foreach (AnimationInfo info in animationList)
        {
            // Restores the recorded base speeds and tween lengths. Pause state and current_time
            // are left as they are.
            info.state.speed = info.speed;
        }
        foreach (UVAnimatorInfo info in uvAnimatorList)
        {
            info.anim.Tween.tween_time = info.tween_time;
        }
        base.OnDestroy();
    }
}
