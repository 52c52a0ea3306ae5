/*
 * Plays a picture chat stamp. play stores the start and end callbacks and passes the stamp to the
 * ChatImage base through setData. After the base loads the icon, postLoadIcon starts the show
 * animation and fires the start callback, or fires the end callback at once if the animation fails
 * to start. Update fires the end callback when the animation stops.
 */
using ui.common;
using UnityEngine;

public class ChatPict_001 : ChatImage
{
    [SerializeField]
    private UITexture m_sound_icon_tex;
    protected System.Action m_anim_start_callback;
    protected System.Action m_anim_end_callback;

    protected override void OnDestroy()
    {
        this.m_sound_icon_tex = null;
        base.OnDestroy();
    }

    protected void Update()
    {
        if (this.IsPlay && !base.GetComponent<UnityEngine.Animation>().isPlaying)
        {
            this.IsPlay = false;
            this.animEndCallback();
        }
    }

    public override bool initialize()
    {
        // m_size is set before the base initialization runs.
        this.m_size = 10;
        return base.initialize();
    }

    public bool play(StampCsvData csv, System.Action cbStart, System.Action cbEnd)
    {
        if (csv == null)
        {
            return false;
        }
        this.m_anim_start_callback = cbStart;
        this.m_anim_end_callback = cbEnd;
        base.setData(csv);
        // Returns true as soon as the data is handed over; the animation starts only after the
        // icon has loaded.
        return true;
    }

    public bool play(int stamp_id, System.Action cbStart, System.Action cbEnd)
    {
        return this.play(TSingleton<global::StampContainer>.instance.getStampData(stamp_id), cbStart, cbEnd);
    }

    protected override void postLoadIcon()
    {
        base.postLoadIcon();
        this.IsPlay = base.GetComponent<UnityEngine.Animation>().Play("Chat_BalloonShow_00");
        if (this.IsPlay)
        {
            this.animStartCallback();
        }
        else
        {
            this.animEndCallback();
        }
    }

    /// <summary>
    /// Both callbacks are cleared before they are invoked, so each fires at most once per play.
    /// </summary>
    protected void animStartCallback()
    {
        if (this.m_anim_start_callback != null)
        {
            System.Action action = this.m_anim_start_callback;
            this.m_anim_start_callback = null;
            action();
        }
    }

    protected void animEndCallback()
    {
        if (this.m_anim_end_callback != null)
        {
            System.Action action = this.m_anim_end_callback;
            this.m_anim_end_callback = null;
            action();
        }
    }

    public bool IsPlay { get; protected set; }
}
