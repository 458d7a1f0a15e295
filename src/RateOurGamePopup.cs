/*
 * Shows a rating prompt and refreshes its translated text each time it appears. Every button is
 * ignored while the show animation plays. The five-star choice closes with the Yes callback index,
 * while one-to-four stars, close and Back call ClosePopup with no index argument, so the caller
 * can tell a top rating apart only by Yes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RED.Service;
using DG.Tweening;

public class RateOurGamePopup : Popup
{
    public Text TextTitle;
    public Text TextDesc;

    public UIAnimation UIAnimation;

    public override void Init()
    {
        base.Init();
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        UIAnimation.PlayShowAnimation(null);
        UpdateTranslateText();
    }

    public override void OnLeaveView()
    {
        base.OnLeaveView();
    }

    #region Button Method
    public void OnCloseClicked()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        ClosePopup();
    }

    public override void Back()
    {
        base.Back();
        // Back runs the base handling and then the same guarded close, so pressing Back during the
        // show animation leaves the popup open.
        OnCloseClicked();
    }

    public void OnOneToFourStarClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        ClosePopup();
    }

    public void OnFiveStarClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        ClosePopup(Popup.CallBackIndex.Yes);
    }
    #endregion
}
