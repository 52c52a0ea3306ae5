/*
 * Base class for the fusion screens. It holds an open flag that only subclasses may set and
 * defines default hooks for them to override. The base Open sets IsOpen before playing the
 * in-animation, and Close clears it before the out-animation. IsFusionable refuses by default, and
 * warning text is empty unless a subclass overrides it.
 */
using System.Collections.Generic;
using UnityEngine;
using fusion;
using proto;
using card;
using global::ui.common;


/// <summary>合成UIの基底クラス</summary>
[System.Serializable]
class FusionBaseUI
{
    bool _isOpen;


    /// <summary>開いている</summary>
    public bool IsOpen
    {
        get { return _isOpen; }
        protected set { _isOpen = value; }
    }
    
    /// <summary>初期化</summary>
    public virtual bool Initialize(){ return true; }

    public virtual void Release(){}

    public virtual void Open()
    {
        IsOpen = true;
        PlayInAnimation();
    }

    public virtual void Close(bool immediate = false)
    {
        IsOpen = false;
        PlayOutAnimation(immediate);
    }

    public virtual void UpdateUI(){}

    public virtual void ChangeViewMode(CardIcon20_00.ViewMode viewMode){}

    public virtual string CreateWarningText(List<WarningType> warnings)
    {
        return string.Empty;
    }

    /// <summary>合成送信</summary>
    public virtual void SendFusionInfo(){}

    /// <summary>合成可能かチェック</summary>
    public virtual bool IsFusionable()
    {
        return false;
    }

    public virtual void OpenFusionMenu(){}

    public virtual void CloseFusionMenu(){}

    public virtual void OpenMenuTitle()
    {
        // The title bar belongs to the menu singleton, so every fusion screen drives the same
        // title.
        menu.Menu.GetInstance().getMenuTitle.Open();
    }
    public virtual void CloseMenuTitle()
    {
        menu.Menu.GetInstance().getMenuTitle.Close();
    }
    
    protected virtual void PlayInAnimation(){}

    protected virtual void PlayOutAnimation(bool immediate){}

    protected virtual string DecorateWarningText(string text)
    {
        if(!string.IsNullOrEmpty(text)) {
            // Wraps non-empty warnings between a header string, a newline and a footer string;
            // empty or null text is returned as it is.
            text = StrTable.getString(210, 1, 2)+"\n" + text + StrTable.getString(210, 1, 3);
        }
        return text;
    }
}
