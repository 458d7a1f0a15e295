/*
 * Offers to undo a carbon, population or treasury failure, chosen by the RevertType parameter.
 * Paying users get the undo directly, and other users get it after a rewarded ad. ShowPopup builds
 * the title and description keys from the type, fills the [AMOUNT] token from general config,
 * sizes fonts by language and shows the OK label that matches the paid status. OnBtnOKClick either
 * closes with Yes and reverts at once, or pauses sound, starts the ad and opens the video-finish
 * popup with a shared AdStatus. On the ad path, the revert runs only in that popup's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RED.Service;
using DG.Tweening;

public class RevertPopup : Popup
{
    public class Type
    {
        public const string Carbon = "Carbon";
        public const string Population = "Population";
        public const string Treasury = "Treasury";

    }
    public const string RevertTypeKey = "RevertType";


    public Text TextTitle;
    public Text TextDescription;
    public Image ImageWindowBg;

    public UIAnimation UIAnimation;

    public Text TextOkBtn;
    public Text TextOkBtnPaidUser;


    private ITranslationService TranslationService;
    private IStatService StatService;

    public override void Init()
    {
        base.Init();

        TranslationService = UserDataService.GetTranslationService();
        StatService = UserDataService.GetStatService();

    }

    /// <summary>
    /// Persists between shows: when a later ShowPopup call has no RevertType entry the previous
    /// type is reused, and before any type is given it is null.
    /// </summary>
    private string _revertType;

    public Text TextAdBtnFree;
    public Text TextAdBtnFreePaidUser;
    public override void ShowPopup(Dictionary<string, object> param)
    {
        if (param != null && param.ContainsKey(RevertTypeKey))
        {
            _revertType = param[RevertTypeKey].ToString();
        }

        ImageWindowBg.gameObject.SetActive(true);

         // Keys are formed by inserting the type, so Treasury gives UI_RevertTreasury_Title and
         // UI_RevertTreasury_Description.
         TextTitle.text = UserDataService.GetTranslatedText(string.Format("UI_Revert{0}_Title", _revertType));
        TextDescription.text = UserDataService.GetTranslatedText(string.Format("UI_Revert{0}_Description", _revertType));
        // Only the three known types fill [AMOUNT]; any other value leaves the translated
        // description unchanged. N0 adds group separators and drops decimals, so 1500 shows as
        // 1,500 under an English culture.
        switch (_revertType)
        {
            case RevertPopup.Type.Carbon:
                TextDescription.text =
                    TextDescription.text.Replace("[AMOUNT]",
                        string.Format("{0:N0}", UserDataService.GeneralConfig.VideoCarbonReduction));
                break;
            case RevertPopup.Type.Population:
                TextDescription.text =
                    TextDescription.text.Replace("[AMOUNT]",
                        string.Format("{0:N0}",
                            UserDataService.GeneralConfig.VideoCivilizationEndCitizenAdd));
                break;
            // The treasury amount is followed directly by the translated unit text, with no space
            // between them.
            case RevertPopup.Type.Treasury:
                TextDescription.text =
                    TextDescription.text.Replace("[AMOUNT]",
                        string.Format("{0:N0}{1}",
                            UserDataService.GeneralConfig.VideoBankruptCoinAdd,
                            UserDataService.GetTranslatedText(UITreasuryUnitKey)));
                break;

        }

        // Both Chinese codes get the larger 33 and 24 font sizes; ENG and any unlisted code fall
        // to 30 and 20.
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
        // The paid-user label is shown exactly when OnBtnOKClick will skip the ad, since both
        // check IsPayUser.
        if (UserDataService.GetStatService().IsPayUser())
        {
            TextOkBtn.gameObject.SetActive(false);
            TextOkBtnPaidUser.gameObject.SetActive(true);
        }
        else
        {
            TextOkBtn.gameObject.SetActive(true);
            TextOkBtnPaidUser.gameObject.SetActive(false);
        }
    }

    #region Button Method

    public void OnBtnNopeClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        ClosePopup(Popup.CallBackIndex.No);
    }

    public void OnBtnOKClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        var statService = UserDataService.GetStatService();
        if (statService.IsPayUser())
        {
            ClosePopup(Popup.CallBackIndex.Yes);
            RevertGameState();
        }
        else
        {
            // Sound stays paused until the video-finish callback resumes it. If that callback
            // never runs, the game stays paused and no revert happens.
            SoundManager.PauseGame(true);
            // The ad callback and the video-finish popup share this object. Setting HasAdFinished
            // lets that popup drop its blocker and allow closing before its wait time ends.
            var _adStatus = new AdStatus();
            StatService.LogStat(StatType.ironsource_ad_start);

            ViewManager.AdsService.PlayAd("InGame", (success) =>
            {
                _adStatus.HasAdFinished = true;
                StatService.LogStat(StatType.ironsource_ad_finish);
            });	
			// The revert is tied to this popup's close callback and not to the ad callback, so the
			// state changes only after the player dismisses the video-finish popup.
			ViewManager.ShowVideoFinishInGamePopup(_adStatus, index =>
            {
                SoundManager.PauseGame(false, false);
                ClosePopup(Popup.CallBackIndex.Yes);
                RevertGameState();
            });
        }
    }

    private void RevertGameState()
    {
        // Any type other than Carbon, including a null type that was never set, returns characters
        // to idle. After that, only Population and Treasury switch the background music, using
        // TriggerEmergencyState.
        if (_revertType != RevertPopup.Type.Carbon)
        {
            UserDataService.GetCharacterService().RevertCharactersToIdle();
        }

        switch (_revertType)
        {
            case RevertPopup.Type.Carbon:
                break;
            case RevertPopup.Type.Population:
            case RevertPopup.Type.Treasury:
                {
                    SoundManager.SwitchBgm(UserDataService.GameStateService.TriggerEmergencyState);
                    break;
                }
        }
    }

    public override void Back()
    {
        base.Back();
        // Back declines the offer through the same animation-guarded No path as the Nope button.
        OnBtnNopeClick();
    }
    #endregion
}
