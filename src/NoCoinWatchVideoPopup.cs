/*
 * Shows a two-choice popup whose answer goes back through the Popup base callback: the OK button
 * answers Yes, and the Nope button or Back answers No. Init must run before ShowPopup, because
 * ShowPopup reads the translation service's language to pick font sizes.
 */
using System.Collections.Generic;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

public class NoCoinWatchVideoPopup : Popup
{
    public Text TextTitle;
    public Text TextDescription;
    public Image ImageWindowBg;
    public UIAnimation UIAnimation;
    private ITranslationService TranslationService;

    public NoCoinWatchVideoPopup()
    {
    }

    public override void Init()
    {
        base.Init();
        this.TranslationService = UserDataService.GetTranslationService();
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        this.ImageWindowBg.gameObject.SetActive(true);
        // "ZH" or "CH" get the larger pair, title 33 and description 24; any other language gets
        // 30 and 20.
        string language = this.TranslationService.Language;
        if (language == "ZH" || language == "CH")
        {
            this.TextTitle.fontSize = 33;
            this.TextDescription.fontSize = 24;
        }
        else
        {
            this.TextTitle.fontSize = 30;
            this.TextDescription.fontSize = 20;
        }
        this.UIAnimation.PlayShowAnimation(null, 0f);
    }

    public void OnBtnNopeClick()
    {
        // Clicks are ignored while the show animation runs, so the popup cannot close half-shown.
        if (!this.UIAnimation.IsPlaying)
        {
            this.ClosePopup(CallBackIndex.No);
        }
    }

    public override void Back()
    {
        base.Back();
        this.OnBtnNopeClick();
    }

    public void OnBtnOKClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            this.ClosePopup(CallBackIndex.Yes);
        }
    }
}
