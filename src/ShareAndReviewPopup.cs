/*
 * Shows either a share prompt or a store-review prompt, chosen by the required boolean IsShareKey
 * parameter, with a character idling beside the text. Init binds one CharacterSelected model to
 * the container. ShowPopup then sets that model's character id and facing for the chosen mode, and
 * OnLeaveView sets the id to 0. The do-it button opens the native share sheet or the store page
 * and closes with Yes, while Later and Back close with No.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RED.Service;
using DG.Tweening;
using RED.Models;

public class ShareAndReviewPopup : Popup
{
    public Text TextTitle;
    public Text TextDesc;
    public CharacterContainer CharacterContainer;
     
    public UIAnimation UIAnimation;

    public const string IsShareKey = "IsShareKey";
    public const string ShareTitleKey = "UI_ShareReview_ShareTitle";
    public const string ShareDescKey = "UI_ShareReview_ShareDesc";
    public const string ReviewTitleKey = "UI_ShareReview_ReviewTitle";
    public const string ReviewDescKey = "UI_ShareReview_ReviewDesc";
    protected CharacterSelected _characterSelected;

    /// <summary>
    /// Set on every show and read by OnBtnDoItClick, so the action always matches the text the
    /// player saw.
    /// </summary>
    private bool _isShare;
    public override void Init()
    {
        base.Init();

        _characterSelected = new CharacterSelected();
        CharacterContainer.Init(_characterSelected, ViewManager.CacheManager);
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {        
        // param must be non-null and hold a bool under IsShareKey. A missing key throws, and a
        // value of another type fails the cast.
        _isShare = (bool)param[IsShareKey];
        if (_isShare)
        {
            TextTitle.text = UserDataService.GetTranslatedText(ShareTitleKey);
            TextDesc.text = UserDataService.GetTranslatedText(ShareDescKey);
            _characterSelected.SetCharacterId(301);
            CharacterContainer.transform.localScale = Vector3.one;
        }
        else
        {
            TextTitle.text = UserDataService.GetTranslatedText(ReviewTitleKey);
            TextDesc.text = UserDataService.GetTranslatedText(ReviewDescKey);
            _characterSelected.SetCharacterId(101);
            // A -1 x scale mirrors the character in review mode; share mode resets it to one
            // because the same container is reused across shows.
            CharacterContainer.transform.localScale = new Vector3(-1, 1, 1);
        }

        _characterSelected.PlayAnimation(CharacterAnimationIndex.Idle,true);

        UIAnimation.PlayShowAnimation(null);
    }

    public override void OnLeaveView()
    {
        _characterSelected.SetCharacterId(0);
        base.OnLeaveView(); 
    }

    #region Button Method
    public void OnBtnLaterClick()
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
        OnBtnLaterClick();
    }

    public void OnBtnDoItClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        if (_isShare)
        {
            // The shared text is the translated message followed by a newline and a fixed link.
            ViewManager.SocialManager.ShowNativeShare(
                UserDataService.GetTranslatedText("UI_ShareReview_ShareMessage")
                + "\nhttps://go.onelink.me/fWUA?c=REDShare");
        }
        else
        {
           Common.GoToStorePage();
        }
        // Both branches close with Yes right after starting the external action, without waiting
        // for its result.
        ClosePopup(Popup.CallBackIndex.Yes);
    }
    #endregion
}
