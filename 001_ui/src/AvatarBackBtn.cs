/*
 * Back/home side button for the avatar scene: isBackSceneStack swaps its sprite between two names,
 * and a click forwards to the Avatar scene passed to initialize, which must be called before the
 * first click.
 */
using UnityEngine;

public class AvatarBackBtn : UI_InOutObject
{
    [SerializeField]
    private UISprite btnSprite;

    private Avatar m_scene_base;

    //--------

    private static readonly string     BACK_BTN_SPRITE_NAME = "SideBtn_Back_00";
    private static readonly string     HOME_BTN_SPRITE_NAME = "SideBtn_Home_00";

    public void initialize(Avatar scene_root)
    {
        this.m_scene_base = scene_root;
    }


    public void isBackSceneStack(bool is_back)
    {
        btnSprite.spriteName = is_back == true ? BACK_BTN_SPRITE_NAME : HOME_BTN_SPRITE_NAME;
    }

    void onClick()
    {
        m_scene_base.notifyBack();
    }

}
