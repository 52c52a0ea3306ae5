/*
 * Fades a GameObject, and optionally its whole child hierarchy, by driving one alpha value from a
 * TweenBase. Each fixed step advances the tween, maps its progress onto From..To and writes the
 * result into material colours, UIPanelAlpha and UIWidget alpha. Start registers swapFromTo with
 * the tween, so that ping-pong playback reverses direction by exchanging the endpoints.
 */
using UnityEngine;
public class AlphaTween : INSMonoBehaviour
{
    public TweenBase    Tween;              // 使うTweenのデータ

    public float        From;               // from
    public float        To;                 // to
    public bool         is_recursion;       // 再帰処理を行うかどうか. true: 行う, false: 行わない
    
    void Start()
    {
        Tween.setSwapFromToFunc( swapFromTo );
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so the tween
        // advances by that amount on each physics step.
        Tween.update( Time.deltaTime );

        // Mathf.Lerp clamps progress to 0..1; for example, From 0, To 1 and progress 0.25 give
        // alpha 0.25.
        apply( this.gameObject, Mathf.Lerp( From, To, Tween.getPer() ), is_recursion );
    }

    /// <summary>
    /// fromとtoを入れ替えるデリゲート
    /// </summary>
    public void swapFromTo()
    {
        // TweenBase calls this when a ping-pong loop wraps; progress then restarts from 0 against
        // the swapped endpoints, so the fade runs back.
        var        swap = From;
        From = To;
        To   = swap;
    }

    /// <summary>
    /// 透明度を設定する
    /// </summary>
    void apply( GameObject obj, float val, bool is_recursion )
    {
        if( obj == null )
        {
            return;
        }
        if( obj.GetComponent<Renderer>() != null )
        {
            // Reading Renderer.materials gives this renderer its own material instances, and only
            // the alpha channel is replaced while RGB is kept.
            for( int i = 0; i < obj.GetComponent<Renderer>().materials.Length; i++ )
            {
                Material mat = obj.GetComponent< Renderer >().materials[ i ];
                mat.color = new Color( mat.color.r, mat.color.g, mat.color.b, val );
            }
        }
        var pal_list = obj.GetComponents< UIPanelAlpha >();
        for( int i = 0; i < pal_list.Length; i++ )
        {
            pal_list[ i ].alpha = val;
        }

        var wi_list = obj.GetComponents< UIWidget >();
        for( int i = 0; i < wi_list.Length; i++ )
        {
            wi_list[ i ].alpha = val;
        }
        // childCount includes inactive children, so the recursion reaches every descendant, depth
        // first.
        if( is_recursion )
        {
            for( int i=0; i<obj.transform.childCount; i++ )
            {
                apply( obj.transform.GetChild( i ).gameObject, val, is_recursion );
            }
        }
    }
}
