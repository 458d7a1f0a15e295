/*
 * Shows the result of an in-app purchase. On success it shows the product icon, a translated title
 * and a description with the amount bought, spins a glow, loops star animations and plays a
 * collect sound. On failure it shows a cross and the failure texts. Both OK and Close stop the
 * looping sequences and then answer OK, once neither show animation is playing.
 */
using DG.Tweening;
using RED;
using RED.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PurchasePopup : Popup
{
    /// <summary>
    /// Start frame for each star in the star sequence, indexed by the star's position; stars past
    /// the sixth use the first entry.
    /// </summary>
    private readonly float[] StarAnimationStartFrames = new float[] { 0f, 10f, 0f, 10f, 20f, 30f };
    private Sequence _rewardSeq;
    private Quaternion _imageGlowStartRotation;
    private Sequence _starSeq;
    private readonly float[] StarFadeFrames = new float[] { 0f, 35f, 65f };
    private readonly float[] StarScaleFrames = new float[] { 0f, 45f, 85f };
    /// <summary>
    /// Seconds per frame, used to turn frame counts into sequence times: a start frame of 10 gives
    /// 10 × 0.031666666 ≈ 0.317 s.
    /// </summary>
    private const float FRAME_SEC = 0.031666666f;
    public Color ColorSuccess;
    public Color ColorFail;
    public Text TextTitle;
    public Text TextDesc;
    public Image ImageIcon;
    public GameObject RewardContainer;
    public Image ImageRewardGlow;
    public Image[] ImageStar;
    public Image ImageTick;
    public Image ImageCross;
    public Image ImageBg;
    public UIAnimation UIAnimationSuccess;
    public UIAnimation UIAnimationFailure;
    public const string SuccessKey = "SuccessKey";
    public const string IapStoreId = "IapStoreId";
    public const string InGameKey = "InGameKey";
    public const string UISuccessTitleText = "UI_PurcharePopup_SuccessTitle";
    public const string UIFailTitleText = "UI_PurcharePopup_FailTitle";
    public const string UIRemoveAdSuccessTitleText = "UI_PurcharePopup_RemoveAdSuccessTitle";
    public const string UIFailText = "UI_PurcharePopup_FailDesc";
    public const string UISuccessText = "UI_PurcharePopup_SuccessDesc";
    public const string UIRemoveAdSuccessText = "UI_PurcharePopup_RemoveAdSuccessDesc";
    /// <summary>
    /// Local y of the background: NormalY for a failure and for a success outside a game, InGameY
    /// for a success inside a game.
    /// </summary>
    private const float NormalY = -99f;
    private const float InGameY = -40f;

    public PurchasePopup()
    {
    }

    public void Awake()
    {
        // The glow's starting rotation is saved once, so each success showing restarts the spin
        // from the same angle.
        this._imageGlowStartRotation = this.ImageRewardGlow.rectTransform.localRotation;
    }

    public void OnBtnCloseClick()
    {
        if (!this.UIAnimationSuccess.IsPlaying && !this.UIAnimationFailure.IsPlaying)
        {
            this.SoundManager.PlayButtonClose();
            this.ClosePurchasePopup();
        }
    }

    public void OnBtnOKClick()
    {
        if (!this.UIAnimationSuccess.IsPlaying && !this.UIAnimationFailure.IsPlaying)
        {
            this.SoundManager.PlayButtonYes();
            this.ClosePurchasePopup();
        }
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        if (param != null)
        {
            // Both keys must exist, SuccessKey holding a bool and IapStoreId an int, or the
            // indexer or the unboxing throws.
            bool success = (bool) param[SuccessKey];
            int iapId = (int) param[IapStoreId];
            IapStore store = UserDataService.GetIapDataService().GetIapStore(iapId);
            this.RewardContainer.gameObject.SetActive(success);
            this.ImageTick.gameObject.SetActive(success);
            this.ImageCross.gameObject.SetActive(!success);
            this.ImageIcon.sprite = this.ViewManager.GetUIAtlas().GetSprite(store.Icon);
            if (success)
            {
                this.TextTitle.color = this.ColorSuccess;
                this.TextTitle.text = UserDataService.GetTranslatedText(UISuccessTitleText);
                // The remove-ad product uses its own success text; any other product type uses the
                // general one.
                string ori = (store.ProductType != ProductTypeStr.RemoveAd) ? UserDataService.GetTranslatedText(UISuccessText) : UserDataService.GetTranslatedText(UIRemoveAdSuccessText);
                if (store.IsBundle())
                {
                    // For a bundle, the first bundle item of type Gem fills [AMOUNT]; with no gem
                    // item, the description keeps the text it already had.
                    for (int i = 0; i < store.BundleDetail.StoreProductBundleCount; i++)
                    {
                        if (store.BundleDetail.GetStoreProductBundle(i).Type == BundleTypeStr.Gem)
                        {
                            this.TextDesc.text = ori.Replace("[AMOUNT]", store.BundleDetail.GetStoreProductBundle(i).Value.ToString());
                            break;
                        }
                    }
                }
                else
                {
                    // Otherwise the product's own Amount fills [AMOUNT].
                    this.TextDesc.text = ori.Replace("[AMOUNT]", store.Amount.ToString());
                }
                this.ImageRewardGlow.rectTransform.localRotation = this._imageGlowStartRotation;
                this._rewardSeq = DOTween.Sequence();
                this._rewardSeq.Append(this.ImageRewardGlow.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 90f), 1f, RotateMode.Fast).SetEase(Ease.Linear));
                // Each 1 s step turns the glow by 90 degrees, and Incremental loops continue from
                // where the last step ended, so it spins without end: 90, 180, 270 and so on.
                this._rewardSeq.SetLoops(-1, LoopType.Incremental);
                this._rewardSeq.Play();
                this._starSeq = DOTween.Sequence();
                for (int j = 0; j < this.ImageStar.Length; j++)
                {
                    // For example, the star at index 3 starts at frame 10, about 0.317 s into the
                    // sequence, and a seventh star starts at frame 0.
                    float animationStartFrame = (j >= this.StarAnimationStartFrames.Length) ? this.StarAnimationStartFrames[0] : this.StarAnimationStartFrames[j];
                    REDAnimation.AnimateStar(this._starSeq, animationStartFrame * FRAME_SEC, this.ImageStar[j], this.StarFadeFrames, this.StarScaleFrames);
                }
                // SetLoops(-1) repeats the star sequence forever, until ClosePurchasePopup kills
                // it.
                this._starSeq.SetLoops(-1);
                this._starSeq.Play();
                // InGameKey is read only here, on success, and must then be present as a bool.
                if ((bool) param[InGameKey])
                {
                    this.ImageBg.rectTransform.localPosition = new Vector3(this.ImageBg.rectTransform.localPosition.x, InGameY, this.ImageBg.rectTransform.localPosition.z);
                }
                else
                {
                    this.ImageBg.rectTransform.localPosition = new Vector3(this.ImageBg.rectTransform.localPosition.x, NormalY, this.ImageBg.rectTransform.localPosition.z);
                }
                this.SoundManager.PlayCollectGem();
                this.UIAnimationSuccess.PlayShowAnimation(null, 0f);
            }
            else
            {
                this.ImageBg.rectTransform.localPosition = new Vector3(this.ImageBg.rectTransform.localPosition.x, NormalY, this.ImageBg.rectTransform.localPosition.z);
                this.TextTitle.color = this.ColorFail;
                this.TextTitle.text = UserDataService.GetTranslatedText(UIFailTitleText);
                this.TextDesc.text = UserDataService.GetTranslatedText(UIFailText);
                // A failure starts no sequences, so the fields are cleared and ClosePurchasePopup
                // has nothing to kill.
                this._rewardSeq = null;
                this._starSeq = null;
                this.UIAnimationFailure.PlayShowAnimation(null, 0f);
            }
        }
        // Runs even when param is null, and is then the only step taken.
        this.UpdateTranslateText();
    }

    public override void Back()
    {
        base.Back();
        this.OnBtnCloseClick();
    }

    private void ClosePurchasePopup()
    {
        // The sequences loop forever, so they are killed here without completing before the popup
        // closes.
        if (this._rewardSeq != null)
        {
            this._rewardSeq.Kill(false);
            this._rewardSeq = null;
        }
        if (this._starSeq != null)
        {
            this._starSeq.Kill(false);
            this._starSeq = null;
        }
        // OK and Close both end here and answer OK.
        this.ClosePopup(CallBackIndex.OK);
    }
}
