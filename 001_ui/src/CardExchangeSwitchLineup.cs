/*
 * Button that flips the lineup list between the new and old views. SetProduct reads
 * CardExchangeLineupList.IsNotSwitchLineup, so it must run after the list's SetProduct. When
 * switching is not possible, the button is hidden and OpenAndSetData does nothing. The sprite
 * suffix is 00 for NEW and 01 for OLD.
 */
using UnityEngine;

/////////////////////////////////////////////////
///
///@brief ラインナップリストの切り替えボタン
///
/////////////////////////////////////////////////
public class CardExchangeSwitchLineup : UI_InOutObject
{
    [SerializeField]
    private UISprite m_btn_sprite;

    private bool m_active = false;

    public void SetProduct()
    {
        if (TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.LineupInfos.IsNotSwitchLineup)
        {
            this.m_active = false;
            this.gameObject.SetActive(false);
        }
        else
        {
            this.m_active = true;
            this.SetData();
        }
    }

    public void OpenAndSetData()
    {
        if (!m_active)
        {
            return;
        }

        if (this.isOpen)
        {
            return;
        }

        this.SetData();
        this.Open();
    }

    public void SetData()
    {
        bool activeSelf = gameObject.activeSelf;
        gameObject.SetActive(true);

        var sprite_name = this.m_btn_sprite.spriteName;
        var pos = TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.LineupInfos.ShowLineup == CardExchangeLineupList.SHOW_LINEUP.OLD ? 1 : 0;
        // Example: a sprite named "xx01" becomes "xx00" while the NEW view is shown.
        this.m_btn_sprite.spriteName = string.Format("{0}{1:D2}", sprite_name.Substring(0, sprite_name.Length - 2), pos);

        gameObject.SetActive(activeSelf);
    }

    private void OnClick()
    {
        // The sprite is refreshed only when the list actually switched.
        if (TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.LineupInfos.SwitchShowLineup())
        {
            this.SetData();
        }
    }
}
