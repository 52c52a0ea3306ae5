/*
 * Window showing the avatar model. Dragging horizontally spins the model, each tap plays the next
 * of three motions, and setVisibleLoad toggles a loading indicator created asynchronously in
 * Awake. A drag starts in onPress, is tracked every frame in Update while the window is open, and
 * ends when input stops or the window closes.
 */
using UnityEngine;

public class AvatarModelWindow : UI_InOutObject
{
    [SerializeField]
    private GameObject m_link_load;

    //------

    private GameObject          m_load_obj;

    private Avatar              m_scene_base;
    private bool                m_press;
    private Vector3             m_last_touch_pos;

    private int                 m_motion_idx;

    //------

    protected override void Awake()
    {
        base.Awake();

        // The loader prefab is parented under m_link_load, which is then hidden until
        // setVisibleLoad turns it on; OnDestroy destroys the created object.
        UIMgr.create2DAsync("Loading_Load02", m_link_load.transform, (create_obj) =>
        {
            m_load_obj = create_obj;
            m_link_load.SetActive(false);
        }, this);
    }

    protected void Update()
    {
        if(isOpen == true && m_press == true)
        {
            InputMgr input = TSingleton<InputMgr>.Instance;
            
            if(input.isNotInput() == true)
            {
                m_press = false;
            } 
            else
            {
                Vector3 now_pos = input.getLastPos();
                // Horizontal pointer movement since the last frame becomes degrees around the up
                // axis: moving the pointer 15 units right turns the model 15 degrees.
                float add_rot_y = now_pos.x - m_last_touch_pos.x;

                if(add_rot_y != 0f)
                {
                    m_scene_base.ArthurModel.ModelObject.transform.Rotate(Vector3.up, add_rot_y);
                }

                m_last_touch_pos = now_pos;
            }
        }
    }

    protected override void OnDestroy()
    {
        if(m_load_obj != null)
        {
            GameObject.Destroy(m_load_obj);
            m_load_obj = null;
        }

        base.OnDestroy();
    }

    public void initialize(Avatar scene_base)
    {
        m_scene_base = scene_base;
    }

    public override void Close(System.Action handler = null)
    {
        m_press = false;
        base.Close(handler);
    }


    public void setVisibleLoad(bool is_visible)
    {
        m_link_load.SetActive(is_visible);
    }

    void onClick()
    {
        string   anm_name = string.Empty;
        string   ev_animation_name = string.Empty;

        // Motions cycle 0, 1, 2, then back to 0 (attack, buff, win), and each pairs a motion clip
        // with an event clip.
        switch(m_motion_idx)
        {
            case 0: 
                anm_name = "mot_1000_pvp_Attack00";
                ev_animation_name = "event_1000_pvp_Attack00";
                break;

            case 1:
                anm_name = "mot_1000_pvp_buff00";
                ev_animation_name = "event_1000_pvp_buff00";
                break;

            case 2:
                anm_name = "mot_1000_pvp_Win00";
                ev_animation_name = "event_1000_pvp_Win00";
                break;

            default:
                break;
        }

        m_motion_idx = (m_motion_idx + 1) % 3;

        m_scene_base.ArthurModel.Control.playAnimation(
            anm_name,
            null,
            (is_event) =>
            {
                if(is_event == true)
                {
                    m_scene_base.ArthurModel.Control.ChangeEventAnimation(ev_animation_name, false);
                }
                else
                {
                    m_scene_base.ArthurModel.Control.playWaitAnimation(true);
                }
            },
            () => 
            {
                m_scene_base.ArthurModel.Control.playWaitAnimation(true);
            },
            0.0f,
            true,
            ModelCmnAnimData.ANIMATION_TYPE.none
        );
    }


    void onPress()
    {
        // Records the pointer position as the drag origin; the press is ignored while the window
        // is closed or a drag is already active.
        if(isOpen == true && m_press == false && TSingleton<InputMgr>.Instance != null)
        {
            m_press = true;
            m_last_touch_pos = TSingleton<InputMgr>.Instance.getLastPos();
        }
    }

}
