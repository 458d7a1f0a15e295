/*
 * Switches the game among the ENG, ZH and CH language codes and marks the button of the active
 * code as selected. Each language button passes its code to UpdateTranslation, which does nothing
 * when that code is already active. Otherwise it sets the language, refreshes the buttons and asks
 * the view manager to retranslate every view. Close and Back close with No.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RED.Service;
using DG.Tweening;

public class TranslationPopup : Popup
{    
    public BtnSelected BtnEng;
    public BtnSelected BtnChineseZH;
    public BtnSelected BtnChineseCN;

    public UIAnimation UIAnimation;

    public override void ShowPopup(Dictionary<string, object> param)
    {
        UIAnimation.PlayShowAnimation(null);
        UpdateButton();
    }

    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
    }

    #region Button Method

    public void OnBtnCloseClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        ClosePopup(Popup.CallBackIndex.No);
    }

    public override void Back()
    {
        base.Back();
        OnBtnCloseClick();
    }

    public void OnBtnEnglishClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        UpdateTranslation("ENG");
    }

    public void OnBtnChineseZHClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        UpdateTranslation("ZH");
    }

    public void OnBtnChineseCNClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        // BtnChineseCN maps to the CH code, matching UpdateButton.
        UpdateTranslation("CH");
    }

    private void UpdateTranslation(string language)
    {
        // Returning early on an unchanged code stops repeated clicks from retranslating every
        // view.
        if (UserDataService.GetTranslationService().Language != language)
        {
            UserDataService.GetTranslationService().SetLanguage(language);

            // Buttons are refreshed before the global retranslation, so the selection already
            // reflects the new code during that pass.
            UpdateButton();
            ViewManager.UpdateAllViewTranslation();
        }
    }

    private void UpdateButton()
    {
        // At most one button is selected. If the active language is none of the three codes, no
        // button is selected.
        BtnEng.SetSelected(UserDataService.GetTranslationService().Language == "ENG");
        BtnChineseCN.SetSelected(UserDataService.GetTranslationService().Language == "CH");
        BtnChineseZH.SetSelected(UserDataService.GetTranslationService().Language == "ZH");
    }

    #endregion
}
