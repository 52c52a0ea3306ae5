/*
 * Animates the controls shared by all fusion screens. The Open and Close inherited from
 * FusionBaseUI play the side, money and back-button animations, while the fusion-menu switch
 * animates separately behind a flag that makes a repeated open or close do nothing.
 */
using UnityEngine;
using global::ui.common;


/// <summary>全合成時に共通で使うUIの処理</summary>
[System.Serializable]
class FusionCommonUI : FusionBaseUI
{
    /// <summary>サイドのボタン群</summary>
    public Animation sideButtonAnimation;
    /// <summary>ゴールド表示</summary>
    public Animation moneyAnimation;
    /// <summary>画材切り替え</summary>
    public Animation switchButtonAnimation;
    /// <summary>戻る系のボタン</summary>
    public Animation backButtonAnimation;

    /// <summary>決定ボタン</summary>
    public UIButton fusionStartButton;
    /// <summary>リストの画材切り替え</summary>
    public UISprite viewModeChangeSprite;


    /// <summary>
    /// Tracks whether the switch button is shown, so an in or out animation plays only on a real
    /// change of state.
    /// </summary>
    bool isOpenFusionMenuUI;


    protected override void PlayInAnimation()
    {
        sideButtonAnimation.Play("Cmn_Std_In02_00");
        moneyAnimation.Play("Cmn_Std_In02_00");
        backButtonAnimation.Play("Cmn_Std_In02_00");
    }

    protected override void PlayOutAnimation(bool immediate)
    {
        sideButtonAnimation.Play("Cmn_Std_Out02_00");
        moneyAnimation.Play("Cmn_Std_Out02_00");
        backButtonAnimation.Play("Cmn_Std_Out02_00");
    }


    public override void OpenFusionMenu()
    {
        if(!isOpenFusionMenuUI) {
            switchButtonAnimation.Play("Cmn_Std_In03_00");
        }
        isOpenFusionMenuUI = true;
    }

    public override void CloseFusionMenu()
    {
        if(isOpenFusionMenuUI) {
            switchButtonAnimation.Play("Cmn_Std_Out03_00");
        }
        isOpenFusionMenuUI = false;
    }
}
