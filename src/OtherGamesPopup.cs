/*
 * Popup listing other titles. Each showing loads its images from Resources and starts an endless
 * pulse on the buttons, and leaving the view unloads those images and stops the pulse. The
 * download buttons open an external URL and leave the popup open, while Close or Back stops the
 * pulse and answers No. All buttons ignore clicks while the show animation plays.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OtherGamesPopup : Popup
{
    public SpriteInfo[] LoadSpriteInfo;
    public RectTransform[] Buttons;
    public UIAnimation UIAnimation;
    private Sequence _sequence;

    public OtherGamesPopup()
    {
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        foreach (SpriteInfo info in this.LoadSpriteInfo)
        {
            // The resource path is Path, then a slash, then Name; for example, Path "UI" and Name
            // "Logo" give "UI/Logo".
            info.Image.sprite = Resources.Load<Sprite>(info.Path + "/" + info.Name);
        }
        this.UIAnimation.PlayShowAnimation(null, 0f);
        if (this._sequence != null)
        {
            // Kill(false) stops an earlier pulse without completing it, so reopening does not
            // stack two loops on the same buttons.
            this._sequence.Kill(false);
        }
        this._sequence = DOTween.Sequence();
        for (int i = 0; i < this.Buttons.Length; i++)
        {
            // Resetting the scale keeps a pulse that was killed midway from leaving a button at up
            // to 1.05.
            this.Buttons[i].localScale = Vector3.one;
            this._sequence.Insert(0f, this.Buttons[i].DOScale(1.05f, 0.5f).SetEase(Ease.Linear));
            // Every button grows to 1.05 from 0 to 0.5 s and shrinks back to 1 from 0.5 to 1 s.
            // All are inserted at the same times, so they pulse together, and SetLoops(-1) repeats
            // the pulse forever.
            this._sequence.Insert(0.5f, this.Buttons[i].DOScale(1f, 0.5f).SetEase(Ease.Linear));
        }
        this._sequence.SetLoops(-1, LoopType.Restart);
        this._sequence.Play();
    }

    public override void OnLeaveView()
    {
        foreach (SpriteInfo info in this.LoadSpriteInfo)
        {
            Sprite sprite = info.Image.sprite;
            if (sprite != null)
            {
                // The sprite is detached before unloading, so the Image never points at an
                // unloaded asset.
                info.Image.sprite = null;
                Resources.UnloadAsset(sprite);
            }
        }
        Resources.UnloadUnusedAssets();
        base.OnLeaveView();
        if (this._sequence != null)
        {
            this._sequence.Kill(false);
        }
    }

    public void OnBtnDownloadEVLClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            this.SoundManager.PlayButtonYes();
            Application.OpenURL("https://go.onelink.me/ONELINK_ID_EVL?c=REDOtherGames");
        }
    }

    public void OnBtnDownloadMTDClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            this.SoundManager.PlayButtonYes();
            Application.OpenURL("http://m.onelink.me/ONELINK_ID_MTD");
        }
    }

    public void OnBtnDownloadTTBClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            this.SoundManager.PlayButtonYes();
            Application.OpenURL("https://go.onelink.me/ONELINK_ID_TTB?c=REDOtherGames");
        }
    }

    public void OnBtnCloseClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            if (this._sequence != null)
            {
                this._sequence.Kill(false);
            }
            this.SoundManager.PlayButtonClose();
            this.ClosePopup(CallBackIndex.No);
        }
    }

    public override void Back()
    {
        base.Back();
        this.OnBtnCloseClick();
    }

    [Serializable]
    public class SpriteInfo
    {
        public string Name;
        public string Path;
        public Image Image;
    }
}
