/*
 * Asks whether to spend gems on a tip, showing the cost from GetTipGemCost and the player's
 * current gem display. The cost is read on each show and kept for the Yes button. Yes closes with
 * Yes only when the player can spend that amount, and otherwise opens the not-enough-gems popup,
 * whose callback refreshes the balance label. No closes with No.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RED.Service;
using DG.Tweening;

public class TipPopup : Popup
{
    public Text TextGemCost;
    public Text TextUserGems;
    public Text TextTitle;
    public Text TextDescription;
    public Image ImageDisabledYesBg;
    public ButtonScale YesButtonScale;

    public UIAnimation UIAnimation;

    private ITranslationService TranslationService;

    public override void Init()
    {
        base.Init();

        TranslationService = UserDataService.GetTranslationService();
    }

    /// <summary>
    /// Set only in ShowPopup, so OnBtnYesClick checks the cost captured at the last show, even if
    /// the configured cost changes while the popup is open.
    /// </summary>
    private int _gemCost;

    public override void ShowPopup(Dictionary<string, object> param)
    {
        UpdateUserGem();
        _gemCost = UserDataService.GetTipGemCost();

        // A cost of 0 or below hides the cost label. In both branches the Yes button scale stays
        // enabled and the disabled background stays hidden.
        if (_gemCost > 0)
        {
            TextGemCost.text = _gemCost.ToString();
            TextGemCost.gameObject.SetActive(true);
            ImageDisabledYesBg.gameObject.SetActive(false);
            YesButtonScale.enabled = true;
        }
        else
        {
            TextGemCost.gameObject.SetActive(false);
            ImageDisabledYesBg.gameObject.SetActive(false);
            YesButtonScale.enabled = true;
        }

        // ZH and CH use 33 and 24 point fonts; ENG and any other code use 30 and 20.
        switch (TranslationService.Language)
        {
            case "ZH":
            case "CH":
                {
                    TextTitle.fontSize = 33;
                    TextDescription.fontSize = 24;

                }
                break;
            case "ENG":
            default:
                {
                    TextTitle.fontSize = 30;
                    TextDescription.fontSize = 20;
                }
                break;
        }

        UIAnimation.PlayShowAnimation(null);
    }

    private void UpdateUserGem()
    {
        TextUserGems.text = GetUserGemDisplay();
    }

    #region Button Method

    public void OnBtnYesClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        if (UserDataService.CanSpend(Currency.Gem, _gemCost))
        {
            ClosePopup(Popup.CallBackIndex.Yes);
        }
        else
        {
            // The tip popup stays open here. The callback re-reads the gem display, so a Yes tap
            // after buying gems is checked against the new balance.
            ViewManager.ShowNotEnoughGemPopup(true, () => { UpdateUserGem(); }, true);
        }        
    }


    public void OnBtnNoClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        ClosePopup(Popup.CallBackIndex.No);
    }
    #endregion
}
