/*
 * Wraps a child model object with legacy Animation playback and tracks which clip is current.
 * Initialize picks the named child, then scans its descendants for a root and a center transform,
 * and makes sure the model has a ModelNodeList and an Animation component. SetAnimation registers
 * clips under names, and ChangeAnimation switches to one, either instantly or by crossfade, and
 * stores a callback. That callback fires once through CalcEndCallback when the animation stops, is
 * replaced or is stopped explicitly. After each switch, Update records the root position, which
 * move_speed measures against.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelDraw : MonoBehaviour
{
    private GameObject	m_model	= null;
    /// <summary>
    /// モデル中心
    /// </summary>
    protected Transform	m_model_center	= null;

    /// <summary>
    /// Both names are matched as substrings of transform names in SettingModel, so a node called
    /// "chr_root_01" also counts as the root.
    /// </summary>
    const string	ROOT_NAME = "chr_root";
    /// <summary>
    /// The center match tries this name and then its lowercase form, so "Bip01 Spine1" and
    /// "bip01_spine1" both match, and so would "Spine10".
    /// </summary>
    const string	CENTER_NAME_BASE = "Spine1";

    private ModelNodeList	m_model_nodelist;
    private Animation		m_model_animation;

    protected Transform		m_model_root;
    protected string		m_now_anim;
    private AnimationClip	m_now_clip;
    private AnimationState	m_now_state;
    protected bool			m_animation_end;
    /// <summary>
    /// ChangeAnimation sets this, and the next Update uses it: it copies model_root.position into
    /// start_position and clears the flag.
    /// </summary>
    protected bool			update_start_position;

    protected System.Action	end_callback;

    protected Vector3	start_position = Vector3.zero;

    /// <summary>
    /// Holds the names added through SetAnimation so that ClearAnimeClip can remove exactly those
    /// clips; a name added twice appears twice.
    /// </summary>
    private List<string>	m_add_anime_name = new List<string>();

    public GameObject model
    {
        get { return m_model;}
    }

    /// <summary>
    /// Falls back to this component's own transform when SettingModel found no spine node, so
    /// callers get a usable transform rather than null.
    /// </summary>
    public Transform		model_center
    {
        get
        {
            if( m_model_center != null )
            {
                return m_model_center;
            }
            return transform;
        }
    }

    public ModelNodeList	model_nodelist
    {
        get { return m_model_nodelist; }
    }
    public Animation		model_animation
    {
        get { return m_model_animation; }
    }

    public Transform		model_root
    {
        get
        {
            if( m_model_root == null )
            {
                return this.gameObject.transform;
            }
            return m_model_root; }
    }
    /// <summary>
    /// Changing the name drops the cached clip and state, so now_clip and now_state look them up
    /// again for the new name on their next access.
    /// </summary>
    public string		now_anim
    {
        get { return m_now_anim; }
        set
        {
            m_now_anim = value;
            m_now_clip  = null;
            m_now_state = null;
        }
    }
    protected AnimationClip now_clip
    {
        get
        {
            if( m_now_clip == null
            &&  model_animation != null
            &&  !string.IsNullOrEmpty( now_anim ) )
            {
                m_now_clip = m_model_animation.GetClip( now_anim );
            }

            return m_now_clip;
        }
    }
    /// <summary>
    /// Finds the state lazily by enumerating the Animation's states and keeping the first whose
    /// name compares equal to now_anim; it stays null if no state has that name.
    /// </summary>
    public AnimationState now_state
    {
        get
        {
            if( m_now_state == null
            &&  model_animation != null
            &&  !string.IsNullOrEmpty( now_anim ) )
            {
                foreach( AnimationState ianime in m_model_animation )
                {
                    if( now_anim.CompareTo( ianime.name ) == 0 )
                    {
                        m_now_state = ianime; break;
                    }
                }
            }
            return m_now_state;
        }
    }

    public bool animation_end
    {
        get { return m_animation_end; }
    }

    public bool	now_play_loop
    {
        get
        {
            return ( now_clip != null && now_clip.wrapMode == WrapMode.Loop ); }
    }
    /// <summary>
    /// This is the displacement of the root since the last ChangeAnimation, not a per-second rate:
    /// a start of (0,0,0) with the root now at (0,0,2) gives (0,0,2).
    /// </summary>
    public Vector3 move_speed
    {
        get { return (this.model_root.position - this.start_position); }
    }
    public System.Action set_end_callback
    {
        set { this.end_callback = value; }
    }

    //===========================================================
    // メッセージ
    //===========================================================
    protected virtual void Awake(){ }

    protected virtual void Start(){}

    /// <summary>
    /// While the Animation is not playing, this calls CalcEndCallback every frame; the end flag
    /// stays true, but the stored callback runs only on the first such frame because
    /// CalcEndCallback clears it.
    /// </summary>
    protected virtual void Update()
    {
        if( this.update_start_position )
        {
            this.start_position = model_root.position;
            this.update_start_position = false;
        }

        if( m_model_animation != null 
        &&  !m_model_animation.isPlaying )
        {
            this.CalcEndCallback( true );
        }
    }

    /// <summary>
    /// Returns false if there is no child of that name; otherwise it stores the child as the model
    /// and returns SettingModel's result. The animation methods mostly return early until this has
    /// run.
    /// </summary>
    public virtual bool Initialize( string name )
    {
        var	self_transform	= this.transform.FindChild( name );
        // transform からモデルを設定する
        if( self_transform == null )
        {
            return false;
        }

        m_model	= self_transform.gameObject;
        if( m_model == null )
        {
            return false;
        }

        return this.SettingModel();
    }

    /// <summary>
    /// Scans the model and all its descendants once. The first name containing ROOT_NAME becomes
    /// the root and the first containing the spine name becomes the center. Both are set only while
    /// null, so a later match or a second Initialize call never replaces them.
    /// </summary>
    bool SettingModel()
    {
        Transform[] trans = m_model.transform.GetComponentsInChildren<Transform>();
        foreach( Transform n in trans )
        {
            if( m_model_root == null
            &&  n.name.Contains( ROOT_NAME ) )
            {
                m_model_root =n;
            }

            // モデルの重心位置を探す
            if( m_model_center == null )
            {
                if( n.name.Contains( CENTER_NAME_BASE ) )
                {
                    m_model_center = n;
                }
                else if( n.name.Contains( CENTER_NAME_BASE.ToLower() ) )
                {
                    m_model_center = n;
                }
            }
        }

        // ノードリストを設定する
        m_model_nodelist = m_model.GetComponent<ModelNodeList>();
        // ノードリストを持っていない場合追加する
        if( m_model_nodelist == null )
        {
            m_model_nodelist = m_model.AddComponent<ModelNodeList>();
        }

        // アニメション設定
        m_model_animation = m_model.GetComponentInChildren<Animation>();
        // The Animation may sit on any descendant; one is added to the model itself only when none
        // exists.
        if( m_model_animation == null )
        {
            m_model_animation = m_model.AddComponent<Animation>();
        }

        if( m_model_animation != null )
        {
            // AlwaysAnimate keeps clips advancing while the model is off screen, so the end check
            // in Update still happens.
            m_model_animation.cullingType	= AnimationCullingType.AlwaysAnimate;
        }
        return true;
    }

    // モデルへセットされているアニメーションをクリアする
    public void ClearAnimeClip()
    {
        if( m_model_animation == null )
        {
            return;
        }

        // 使用アニメーション以外は削除する
        for( int i=m_add_anime_name.Count-1; 0<=i; i-- )
        {
            string name = m_add_anime_name[i];
            if( name != now_anim )
            {
                m_model_animation.RemoveClip( name );
                m_add_anime_name.RemoveAt( i );
            }
        }
    }

    /// <summary>
    /// True when a clip is registered under that name, whether it was added through SetAnimation or
    /// was already on the Animation.
    /// </summary>
    public bool IsAnimation( string name )
    {
        if( string.IsNullOrEmpty( name ) )
        {
            return false;
        }

        return	m_model_animation.GetClip( name ) != null;
    }

    /// <summary>
    /// モデルアニメーションをセットする
    /// </summary>
    /// <param name="anime_set_name">アニメーションセット名</param>
    /// <returns></returns>
    public virtual bool SetAnimation( string ANIME_SET_NAME, AnimationClip clip )
    {
        if( clip == null
        ||  string.IsNullOrEmpty( ANIME_SET_NAME ) )
        {
            return false;
        }

        if( m_model_animation == null )
        {
            return false;
        }


        // ChangeAnimation later plays the clip by this name; recording the name lets
        // ClearAnimeClip remove it.
        m_model_animation.AddClip( clip, ANIME_SET_NAME );
        m_add_anime_name.Add( ANIME_SET_NAME );

        return true;
    }

    /// <summary>
    /// モデルアニメーションを切り替える
    /// </summary>
    /// <param name="anime_name">アニメーション名</param>
    /// <param name="altanim_end">終了時に呼ぶコールバック関数</param>
    /// <param name="morph_time">モーフィングする時間</param>
    /// <returns></returns>
    public virtual bool	ChangeAnimation( string anime_name, System.Action altanim_end, float morph_time=0.0f )
    {
        // Each failure path calls altanim_end right away, so the caller's continuation still runs
        // even when nothing plays.
        if( m_model_animation == null )
        {
            if( altanim_end != null ) { altanim_end(); }
            return false;
        }

        if( string.IsNullOrEmpty( anime_name ) )
        {
            if( altanim_end != null ) { altanim_end(); }
            return false;
        }


        // 存在チェック

        // 存在している場合は読み込む
        AnimationClip clip = m_model_animation.GetClip( anime_name );
        if( clip == null )
        {
            Dbg.LogError( "No entry " + anime_name + " animation (" + m_model + " animation)" );
            if( altanim_end != null ) { altanim_end(); }
            return false;
        }


        // 再生

		var chr = model.GetComponent<chr.ChrModel>();


        // 終了イベントの呼び出し、今使っているキャラクターのアニメーションを停止する

        // モデルアニメーションの終了イベント
        CalcEndCallback( true );

        // now_state still describes the outgoing animation here. When there is none, either on
        // first play or because its name matched no state, the new clip is simply played.
        if( now_state == null )
        {
            // アニメーションが存在していない
            if( !m_model_animation.Play( anime_name ) )
            {
                Dbg.LogError( "Can't play " + anime_name + " animation (" + m_model + " animation)" );
                if( altanim_end != null ) { altanim_end(); } return false;
            }
        }
        else
        {	
            if( morph_time <= 0.0f )
            {
                // Stop halts every state, so the new clip starts from its beginning with no
                // blending.
                m_model_animation.Stop();
                // すでに初期化されているアニメーションと現在のアニメーションを同期先させる
                if( !m_model_animation.Play( anime_name ) )
                {
                    Dbg.LogError( "Can't play " + anime_name + " animation (" + m_model + " animation)" );
                    if( altanim_end != null ) { altanim_end(); } return false;
                }
            }
            else
            {
                // 一回再生のアニメーションはクロスフェード中に終わらないように設定しなおす
                if( now_state.wrapMode == WrapMode.Once )
                {
                    // With Once, the outgoing state could end partway through the fade;
                    // ClampForever holds its last pose until the crossfade finishes. The block
                    // after the switch undoes this when the state next becomes current.
                    now_state.wrapMode	= WrapMode.ClampForever;
                }



                //
                // アニメーションを実行していない場合は始めに実行させる
                //
                if( !m_model_animation.isPlaying )
                {
                    // 初期化
                    m_model_animation.Play( now_state.name );
                    // モデルの動きがずれてしまうので一番最後のフレームを再生する
                    now_state.time		= now_state.length - 0.01f ;					// アニメーションがはみ出してしまう場合がある
                }

                if( morph_time > 0.0f )
                {
                    // If nothing was playing, the outgoing state was restarted just above and
                    // placed 0.01 seconds before its end, so the fade starts from its final pose;
                    // a 1.5 second clip is placed at 1.49.
                    m_model_animation.CrossFade( anime_name, morph_time );		// クロスフェードして次のアニメーションへ
                }
                else
                {
                    m_model_animation.CrossFade( anime_name );					// クロスフェードして次のアニメーションへ
                }
            }
        }

        // If the model has a ChrModel component, the same name is passed to its
        // PlayPartsAnimation.
        if( chr != null )
        {
            chr.PlayPartsAnimation( anime_name );
        }
        
        // The new callback is stored only after CalcEndCallback above has fired and cleared the
        // previous one, so the switch that installs it does not trigger it.
        this.set_end_callback = altanim_end;

        // アニメーションネームを変更する
        now_anim			= anime_name;

        // アニメーション切り替え処理
        if( now_state != null )
        {
            // now_anim was just changed, so now_state here is the new animation's state. A state
            // left at ClampForever by an earlier crossfade goes back to Once, and so does any
            // other state set to ClampForever.
            if( now_state.wrapMode == WrapMode.ClampForever )
            {
                now_state.wrapMode	= WrapMode.Once;
            }
        }
        // アニメーション終了フラグを初期化
        m_animation_end	= false;

        // The next Update takes the root position as the new start for move_speed.
        this.update_start_position = true;

        return true ;
    }

    /// <summary>
    /// アニメーション終了
    /// </summary>
    public virtual void StopAnimation()
    {
        if( m_model_animation == null )
        {
            return;
        }

        if( string.IsNullOrEmpty( now_anim ) )
        {
            return;
        }

        // Stops only the current animation's state, then reports the end so that a pending
        // callback runs at once.
        m_model_animation.Stop( now_anim );

        CalcEndCallback( true );
        return;
    }

    public float GetAnimationTime()
    {
        if( now_state != null )
        {
            return now_state.length;
        }
        return 0f;
    }

    public float GetCurrentTime()
    {
        if( now_state != null )
        {
            return now_state.time;
        }
        return 0f;
    }

    /// <summary>
    /// Accepts only times below the clip length: for a 2.0 second state, 1.5 is applied and 2.0 is
    /// refused. With no current state the length reads as 0, so any non-negative time is refused.
    /// </summary>
    public virtual bool	SetCurrentTime( float time )
    {
        float anime_time = GetAnimationTime();
        if( anime_time <= time )
        {
            return false;
        }

        now_state.time	= time ;
        return true;
    }

    /// <summary>
    /// アニメーション中か確認する
    /// </summary>
    /// <returns></returns>
    public bool CheckPlaying()
    {
        if( m_model_animation == null )
        {
            return false;
        }

        return (m_model_animation.isPlaying );
    }

    /// <summary>
    /// A null name gives false; otherwise the Animation answers for that one state, whatever
    /// now_anim is.
    /// </summary>
    public bool CheckPlaying( string anime_name )
    {
        if( m_model_animation == null )
        {
            return false;
        }

        if( anime_name == null )
        {
            return false;
        }

        return m_model_animation.IsPlaying( anime_name );
    }

    /// <summary>
    /// The field is cleared before the call, so a callback that starts a new animation keeps the
    /// callback it registers, and each stored callback runs at most once.
    /// </summary>
    public void CalcEndCallback( bool flag )
    {
        m_animation_end = flag;
        if( this.end_callback != null )
        {
            var callback = this.end_callback;
            this.end_callback = null;
            callback();
        }
    }

}
