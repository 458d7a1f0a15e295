/*
 * Shown after a rewarded ad, this popup blocks closing until the ad reports finished or
 * WAIT_VIDEO_CALLBACK_TIME seconds pass. ShowPopup takes an optional shared AdStatus, shows the
 * blocker image and starts a timer that Update advances each frame. Update hides the blocker and
 * stops counting once either condition holds. Close, OK and Back all go through OnBtnCloseClick,
 * which applies the same test before closing and stopping the star effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class VideoFinishPopup : Popup
{
    public const string AdStatusObjectKey = "AdStatus";
    public const float WAIT_VIDEO_CALLBACK_TIME = 5;
	
    public StarEffect StarEffect;
    public Image ImageBlocker;

    public UIAnimation UIAnimation;

    private float _displayTime;
    private bool _countDisplayTime;
    private AdStatus _adStatus;

    public override void ShowPopup(Dictionary<string, object> param)
    {
        if (param != null && param.ContainsKey(AdStatusObjectKey))
        {
            // The as cast leaves _adStatus null for a value of another type. Without the key, the
            // status from the previous show is kept.
            _adStatus = param[AdStatusObjectKey] as AdStatus;
        }

        ImageBlocker.gameObject.SetActive(true);
        // The timer and blocker are reset on every show, so each ad gets a fresh five-second wait.
        _displayTime = 0;
        _countDisplayTime = true;
        UIAnimation.PlayShowAnimation(null);
        if (StarEffect != null)
            StarEffect.PlayEffect();
    }

    public override void OnLeaveView()
    {
        base.OnLeaveView();

        // Stops Update from advancing the timer after the popup leaves.
        _countDisplayTime = false;
    }

    #region Button Method

    public void OnBtnCloseClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        
        // For example, with the ad unfinished at 3.2 seconds the click is ignored. At 5.0 seconds,
        // or as soon as HasAdFinished is true, the close proceeds. A null status allows closing at
        // once, even though the blocker stays up until the timer runs out.
        if (_adStatus != null && !_adStatus.HasAdFinished && _displayTime < WAIT_VIDEO_CALLBACK_TIME)
        {
            return;
        }
        SoundManager.PlayButtonClose();
        ClosePopup();
        if (StarEffect != null)
            StarEffect.StopEffect();
    }


    public void OnBtnOKClick()
    {
        OnBtnCloseClick();
    }

    public override void Back()
    {
        base.Back();
        OnBtnCloseClick();
    }
    #endregion
    public void Update()
    {
        if (_countDisplayTime)
        {
            _displayTime += Time.deltaTime;

            if (_displayTime >= WAIT_VIDEO_CALLBACK_TIME)
            {
                ImageBlocker.gameObject.SetActive(false);
                _countDisplayTime = false;
            }

            // Once finished, counting stops with _displayTime below the limit, so the close check
            // must pass on HasAdFinished rather than on time.
            if (_adStatus != null && _adStatus.HasAdFinished)
            {
                ImageBlocker.gameObject.SetActive(false);
                _countDisplayTime = false;
            }
        }
    }
}
/// <summary>
/// Shared by reference between the ad callback, which sets HasAdFinished, and VideoFinishPopup,
/// which polls it each frame.
/// </summary>
public class AdStatus
{
    public bool HasAdFinished { get; set; }
}
