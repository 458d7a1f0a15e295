/*
 * Thanks the player for a rating, showing character 301 idling and offering OK or sending
 * feedback. Init binds the character model to the container once. ShowPopup sets the character id
 * and starts the looping idle animation, and OnLeaveView sets the id back to 0. OK and Back close
 * with No, and sending feedback opens the URL from Common.GetMailMessage and closes with Yes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RED.Service;
using DG.Tweening;
using RED.Models;

public class ThankForRatingPopup : Popup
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


    public override void Init()
    {
        base.Init();

        _characterSelected = new CharacterSelected();
        CharacterContainer.Init(_characterSelected, ViewManager.CacheManager);
    }

    /// <summary>
    /// The parameter dictionary is not read, so the popup looks the same on every show.
    /// </summary>
    public override void ShowPopup(Dictionary<string, object> param)
    {    
        _characterSelected.SetCharacterId(301);
        _characterSelected.PlayAnimation(CharacterAnimationIndex.Idle, true);

        UIAnimation.PlayShowAnimation(null);
    }

    public override void OnLeaveView()
    {
        _characterSelected.SetCharacterId(0);
        base.OnLeaveView(); 
    }

    #region Button Method
    /// <summary>
    /// Guarded by the show animation like the feedback button, so neither closes mid-animation.
    /// </summary>
    public void OnOkClicked()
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
        OnOkClicked();
    }

    public void OnSendFeedbackClicked()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        // The URL is opened before ClosePopup runs, so the Yes callback follows the open request.
        Application.OpenURL(Common.GetMailMessage());
        ClosePopup(Popup.CallBackIndex.Yes);
    }

    #endregion
}
