/*
 * Base class for popups. On entering the view it stores two callbacks from the parameter
 * dictionary and sets the background block, then calls UpdateTranslateText and the subclass's
 * ShowPopup. A subclass finishes by calling ClosePopup with an answer, which passes the answer,
 * the stored real callback and the popup itself to the view manager callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class Popup : DefaultView
{
    public Image ImageBlock;
    public const string PopupToViewManagerCBKey = "popup_to_viewmanager";
    public const string RealCBKey = "real_call_back_key";
    public const string ShowBlockKey = "show_block";
    public const string TitleKey = "title_key";
    public const string DescKey = "desc_key";
    public const string GemCostKey = "gem_cost_key";
    private Action<CallBackIndex, Action<CallBackIndex>, Popup> _toViewManagerCB;
    private Action<CallBackIndex> _realCB;

    protected Popup()
    {
    }

    protected void ClosePopup(CallBackIndex ans = CallBackIndex.None)
    {
        // Both callbacks are taken and cleared before the call, so only the first ClosePopup after
        // an OnEnterView reaches the view manager; later calls find null and do nothing.
        Action<CallBackIndex, Action<CallBackIndex>, Popup> cb = this._toViewManagerCB;
        Action<CallBackIndex> realCB = this._realCB;
        this._toViewManagerCB = null;
        this._realCB = null;
        if (cb != null)
        {
            cb(ans, realCB, this);
        }
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);
        // Reset so callbacks from an earlier showing never carry into one whose parameters lack
        // the keys.
        this._toViewManagerCB = null;
        this._realCB = null;
        if (param.ContainsKey(PopupToViewManagerCBKey))
        {
            this._toViewManagerCB = (Action<CallBackIndex, Action<CallBackIndex>, Popup>) param[PopupToViewManagerCBKey];
        }
        if (param.ContainsKey(RealCBKey))
        {
            this._realCB = (Action<CallBackIndex>) param[RealCBKey];
        }
        if (param.ContainsKey(ShowBlockKey))
        {
            this.ShowBlock((bool) param[ShowBlockKey]);
        }
        else
        {
            this.ShowBlock(false);
        }
        this.UpdateTranslateText();
        // ShowPopup runs last, so a subclass runs after its callbacks and block are already set.
        this.ShowPopup(param);
    }

    public override void OnLeaveView()
    {
        base.OnLeaveView();
    }

    protected void ShowBlock(bool show)
    {
        if (show)
        {
            // Keeps the image's RGB and sets alpha to 0.3 when shown or 0 when hidden.
            this.ImageBlock.color = new Color(this.ImageBlock.color.r, this.ImageBlock.color.g, this.ImageBlock.color.b, 0.3f);
        }
        else
        {
            this.ImageBlock.color = new Color(this.ImageBlock.color.r, this.ImageBlock.color.g, this.ImageBlock.color.b, 0f);
        }
    }

    public abstract void ShowPopup(Dictionary<string, object> param);

    public enum CallBackIndex
    {
        None,
        OK,
        Yes,
        No
    }
}
