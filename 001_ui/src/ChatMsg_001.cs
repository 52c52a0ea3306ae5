/*
 * Plays a text chat stamp in a speech balloon. It picks the balloon that fits the message length
 * without tags, shows the message and starts the show animation. Update then watches for the
 * animation to stop and fires the end callback once.
 */
using System;
using UnityEngine;

public class ChatMsg_001 : INSMonoBehaviour
{
    [SerializeField]
    protected Balloon[] m_ballon = new Balloon[3];
    protected System.Action m_anim_end_callback;

    public StampCsvData IsCsv { get; protected set; }

    public bool IsPlay { get; protected set; }

    protected override void OnDestroy()
    {
        foreach (Balloon balloon in this.m_ballon)
        {
            balloon.sound_icon_tex = null;
        }
        base.OnDestroy();
    }

    public bool play(StampCsvData csv, System.Action cb)
    {
        if (csv == null)
        {
            return false;
        }
        this.IsCsv = csv;
        this.m_anim_end_callback = cb;
        Balloon balloon = null;
        string message = csv.message;
        int msg_len = StrTable.getNotIncludeTagLen(message);
        foreach (Balloon candidate in this.m_ballon)
        {
            if (msg_len <= candidate.msg_max_len)
            {
                balloon = candidate;
                break;
            }
        }
        // If the message is longer than every balloon's limit, the third balloon is used.
        if (balloon == null)
        {
            balloon = this.m_ballon[2];
        }
        balloon.obj.SetActive(true);
        balloon.msg_label.text = StrTable.convTag(message);
        // If Play returns false, IsPlay stays false and Update never fires the end callback.
        this.IsPlay = base.GetComponent<UnityEngine.Animation>().Play("Chat_BalloonShow_00");
        return this.IsPlay;
    }

    public bool play(int stamp_id, System.Action cb)
    {
        return this.play(TSingleton<global::StampContainer>.instance.getStampData(stamp_id), cb);
    }

    protected void Update()
    {
        if (this.IsPlay && !base.GetComponent<UnityEngine.Animation>().isPlaying)
        {
            this.IsPlay = false;
            this.animEndCallback();
        }
    }

    protected void animEndCallback()
    {
        if (this.m_anim_end_callback != null)
        {
            // The callback is cleared before it is invoked, so it runs at most once even if it
            // starts another play.
            System.Action action = this.m_anim_end_callback;
            this.m_anim_end_callback = null;
            action();
        }
    }

    [Serializable]
    public class Balloon
    {
        public GameObject obj;
        public UITexture sound_icon_tex;
        public UILabel msg_label;
        public int msg_max_len;
    }

    protected enum SIZE
    {
        S,
        M,
        L,
        sizeof_SIZE
    }
}
