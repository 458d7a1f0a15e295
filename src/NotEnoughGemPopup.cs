/*
 * Store panel shown as a popup when gems run short. It derives from StorePanelView, not Popup, so
 * it reads the same callback and block keys as Popup but keeps its own callback pair. Closing
 * hands the stored real callback and this view to the view manager callback. A purchase result
 * goes to the view manager's ShowPurahsePopup together with the in-game flag taken from the entry
 * parameters, and a successful purchase also closes this panel.
 */
using System;
using System.Collections.Generic;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughGemPopup : StorePanelView
{
    public Image ImageBlock;
    private Action<Action, DefaultView> _toViewManagerCB;
    private Action _realCB;
    public const string InGameKey = "InGameKey";
    private bool _isInGame;

    public NotEnoughGemPopup()
    {
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);
        // Clearing first means a key missing from this showing leaves the field empty instead of
        // keeping the previous showing's value.
        this._toViewManagerCB = null;
        this._realCB = null;
        this._isInGame = false;
        if (param.ContainsKey(Popup.PopupToViewManagerCBKey))
        {
            this._toViewManagerCB = (Action<Action, DefaultView>) param[Popup.PopupToViewManagerCBKey];
        }
        if (param.ContainsKey(Popup.RealCBKey))
        {
            this._realCB = (Action) param[Popup.RealCBKey];
        }
        if (param.ContainsKey(Popup.ShowBlockKey))
        {
            this.ShowBlock((bool) param[Popup.ShowBlockKey]);
        }
        else
        {
            this.ShowBlock(false);
        }
        if (param.ContainsKey(InGameKey))
        {
            this._isInGame = (bool) param[InGameKey];
        }
        this.UIAnimation.PlayShowAnimation(null, 0f);
    }

    protected void ShowBlock(bool show)
    {
        if (show)
        {
            // Only alpha changes: 0.3 when shown and 0 when hidden, while the image's RGB stays as
            // set.
            this.ImageBlock.color = new Color(this.ImageBlock.color.r, this.ImageBlock.color.g, this.ImageBlock.color.b, 0.3f);
        }
        else
        {
            this.ImageBlock.color = new Color(this.ImageBlock.color.r, this.ImageBlock.color.g, this.ImageBlock.color.b, 0f);
        }
    }

    protected override void ShowPurahsePopup(int iapStoreId, bool success)
    {
        base.ViewManager.ShowPurahsePopup(iapStoreId, success, this._isInGame, delegate (Popup.CallBackIndex ans) {
        }, true);
        if (success)
        {
            this.OnBtnClosePopup();
        }
    }

    public void OnBtnClosePopup()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            this.SoundManager.PlayButtonClose();
            Action<Action, DefaultView> cb = this._toViewManagerCB;
            Action realCB = this._realCB;
            // The fields are cleared before the callback runs, so a second close, or a close from
            // inside the callback, finds no callback and does nothing.
            this._toViewManagerCB = null;
            this._realCB = null;
            if (cb != null)
            {
                cb(realCB, this);
            }
        }
    }

    public override void Back()
    {
        this.OnBtnClosePopup();
    }
}
