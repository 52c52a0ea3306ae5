/*
 * A stage map background with map icons and a stage name panel, able to zoom in on the selected
 * icon. Open shows the map, opens the name panel only on the MIDDLE_ITEM page, and starts the icon
 * manager. Close closes the name panel if it is open and hides the map. SetStage picks an icon
 * from digits of a stage id. ZoomIn and ZoomOut move and scale this object, either at once or by
 * tweens timed to the name panel's in and out animations.
 */
using System;
using UnityEngine;

public class TeamSlStBackgroundSt : UI_InOutObject
{
    [SerializeField]
    private Vector2 m_zoom_icon_offset = new Vector2(0, 0);
    [SerializeField]
    private TeamSlStMapIconMgr m_icom_mgr;
    [SerializeField]
    private TeamSlStStageName m_stage_name;

    [SerializeField]
    private UITexture m_bg_texture;

    private static readonly float ZOOM_SCALE = 2.0f;
    private static readonly Vector3 ZOOM_SCALE_VECTORE = new Vector3(ZOOM_SCALE, ZOOM_SCALE, 1f);

    public TeamSlStMapIconMgr iconMgr
    {
        get {
            return m_icom_mgr;
        }
    }

    protected void Start()
    {
        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_ExploreSl00", m_bg_texture, this);
    }

    public override void Open(Action callback = null)
    {
        Show();

        // 最初のページ以外は開く
        if (TSceneBaseBehaviourSingleton<TeamSlSt>.instance.page == TeamSlSt.PAGE.MIDDLE_ITEM)
        {
            m_stage_name.Open();
        }

        m_icom_mgr.Play();
    }

    public override void Close(Action callback = null)
    {
        if (m_stage_name.isOpen == true)
        {
            m_stage_name.Close();
        }

        Hide();
    }

    public void SetStage(int stage_id)
    {
        // Takes the thousands and ten-thousands digits: 1234567 / 1000 = 1234, and 1234 % 100 =
        // 34, which selects icon 34.
        int stage_num = stage_id/1000%100;
        SelectIcon(stage_num);
    }

    public void SelectIcon(int index)
    {
        m_icom_mgr.SelectIcon(index);
    }

    public void ZoomIn(bool anim)
    {
        TeamSlStMapIcon icon = iconMgr.m_selectIcon;  // 選択中のページのアイコン
        // Without a selected icon, nothing moves and the name panel is left untouched.
        if (icon == null)
        {
            return;
        }

        // ステージクエストページを、拡大してアイコンが中心に来るようにする
        float pos_x = 0;
        float pos_y = 0;
        // At scale 2 the icon's offset doubles, so moving this object by the negated doubled
        // offset brings the icon to the parent's origin; an icon at (100, 50) gives (-200, -100)
        // before the later shifts.
        pos_x = -icon.gameObject.transform.localPosition.x*ZOOM_SCALE;    // アイコンのx座標を0にすると、このオブジェクトのx座標が0
        pos_y = -icon.gameObject.transform.localPosition.y*ZOOM_SCALE;    // アイコンのy座標を0にすると、このオブジェクトのy座標が0

        // Then shifts by the name panel background's center, corrected on x by the screen offset,
        // and on y also by half the icon height, all doubled, plus the inspector offset.
        pos_x += ((-Global.screenOffsetX + m_stage_name.bgTransform.localPosition.x + m_stage_name.bgTransform.localScale.x/2)*ZOOM_SCALE);
        pos_y += ((m_stage_name.bgTransform.localPosition.y + m_stage_name.bgTransform.localScale.y / 2) * ZOOM_SCALE);
        pos_y += (icon.m_scaleVec.y/2 * ZOOM_SCALE);

        pos_x += m_zoom_icon_offset.x;
        pos_y += m_zoom_icon_offset.y;

        // ステージ画面の座標はここの座標に加算されているので、その分考慮して考えないといけない
        Vector3 zoom_pos = new Vector3(pos_x, pos_y, 0);

        if (anim == false)
        {
            // 直接転移する
            gameObject.transform.localPosition = zoom_pos;
            gameObject.transform.localScale = ZOOM_SCALE_VECTORE;
        }
        else
        {
            float time = m_stage_name.GetAnimTime(UI_InOut.ANIMATION.In);
            TweenPosition.Begin(gameObject, time, zoom_pos);
            TweenScale.Begin(gameObject, time, ZOOM_SCALE_VECTORE);
        }

        // The panel name is taken from TeamBtMgr's boss group info on every zoom.
        m_stage_name.SetName(TSingleton<TeamBtMgr>.instance.mbossGrpInfo.name);
        m_stage_name.Open();
    }

    public void ZoomOut(bool anim)
    {
        if (anim == false)
        {
            // 直接転移する
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            float time = m_stage_name.GetAnimTime(UI_InOut.ANIMATION.Out);
            TweenPosition.Begin(gameObject, time, Vector3.zero);
            TweenScale.Begin(gameObject, time, new Vector3(1f, 1f, 1f));
        }
        // The name panel closes at once, even when the zoom animates.
        m_stage_name.Close();
    }
} // 終了
