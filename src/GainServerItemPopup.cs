/*
 * Shows a reward received from a server mail, described by the single ServerRewardItem in the
 * param dictionary. ShowPopup hides all three frames, then turns one on and fills the description
 * according to the duplicate flag and reward type. It then starts a glow spin and a looping star
 * sequence alongside the show animation. Both sequences are kept in fields and killed in
 * CloseGainItemPopup, which the close, OK and Back paths reach once the show animation has
 * finished.
 */
using DG.Tweening;
using DG.Tweening.Core;
using RED.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GainServerItemPopup : Popup
{
    public const string ServerRewardItemKey = "ServerRewardItemKey";
    private const float FRAME_SEC = 0.031666666f;

    public Text TextDesc;
    public Image ImageRewardGlow;
    public Image[] ImageStar;
    public Image ImageGemFrame;
    public Image ImageCDFrame;
    public Image ImageStructureFrame;
    public Image ImageCD;
    public Image ImageStructure;
    public UIAnimation UIAnimation;

    /// <summary>
    /// Start delays in frames for each star by index; stars past index 5 reuse the first entry.
    /// Index 5, for example, starts at 30 × FRAME_SEC ≈ 0.95 s.
    /// </summary>
    private readonly float[] StarAnimationStartFrames = new float[6] { 0, 10, 0, 10, 20, 30 };
    /// <summary>
    /// Fade and scale keyframes differ here, and both are passed to REDAnimation.AnimateStar for
    /// every star.
    /// </summary>
    private readonly float[] StarFadeFrames = new float[3] { 0.0f, 35.0f, 65.0f };
    private readonly float[] StarScaleFrames = new float[3] { 0.0f, 45.0f, 85.0f };

    private Sequence _rewardSeq;
    private Sequence _starSeq;
    private Quaternion _imageGlowStartRotation;

    public void Awake()
    {
        // Captured once, so every showing restarts the glow from its authored rotation, whatever
        // angle a previous showing left it at.
        _imageGlowStartRotation = ImageRewardGlow.rectTransform.localRotation;
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        // Hide every frame first. One frame is switched on below, or none when a non-duplicate
        // reward has an unhandled type.
        ImageGemFrame.gameObject.SetActive(false);
        ImageCDFrame.gameObject.SetActive(false);
        ImageStructureFrame.gameObject.SetActive(false);

        ServerRewardItem serverRewardItem = (ServerRewardItem)param[ServerRewardItemKey];
        // Duplicates always use the gem frame. The first line names the item through a
        // type-specific template, and the second gives the gem amount from DupValue; DupValue 50,
        // for example, replaces [AMOUNT] with "50". The two lines are joined by " \n ".
        if (serverRewardItem.Duplicate)
        {
            ImageGemFrame.gameObject.SetActive(true);
            string rewardName = string.Empty;
            if (serverRewardItem.Type == ServerMailRewardType.Character)
            {
                // [Name] duplicated / You acquired [Amount] gems.
                string rewardTemplate = UserDataService.GetTranslatedText("UI_ServerMail_RewardDupCharacter");
                string localizeNameKey = string.Format("Characters_CharacterName_{0}", serverRewardItem.OrgValue);
                rewardName = rewardTemplate.Replace("[NAME]", UserDataService.GetTranslatedText(localizeNameKey));
            }
            else if (serverRewardItem.Type == ServerMailRewardType.Decoration)
            {
                string rewardTemplate = UserDataService.GetTranslatedText("UI_ServerMail_RewardDupDecoration");
                string localizeNameKey = string.Format("Decoration_DecorationName_{0}", serverRewardItem.OrgValue);
                rewardName = rewardTemplate.Replace("[NAME]", UserDataService.GetTranslatedText(localizeNameKey));
            }
            else if (serverRewardItem.Type == ServerMailRewardType.Structure)
            {
                string rewardTemplate = UserDataService.GetTranslatedText("UI_ServerMail_RewardDupStructure");
                string localizeNameKey = string.Format("Structure_StructureName_{0}", serverRewardItem.OrgValue);
                rewardName = rewardTemplate.Replace("[NAME]", UserDataService.GetTranslatedText(localizeNameKey));
            }

            string rewardDecriptionLocaliztionKey = UserDataService.GetTranslatedText("UI_ServerMail_RewardDup");
            rewardDecriptionLocaliztionKey = rewardDecriptionLocaliztionKey.Replace("[AMOUNT]", serverRewardItem.DupValue.ToString());
            TextDesc.text = string.Format("{0} \n {1}", rewardName, rewardDecriptionLocaliztionKey);
        }
        else if (serverRewardItem.Type == ServerMailRewardType.Character || serverRewardItem.Type == ServerMailRewardType.Decoration)
        {
            ImageCDFrame.gameObject.SetActive(true);

            if (serverRewardItem.Type == ServerMailRewardType.Character)
            {
                // [Name] acquired.
                string rewardTemplate = UserDataService.GetTranslatedText("UI_ServerMail_RewardCharacter");
                string localizeNameKey = string.Format("Characters_CharacterName_{0}", serverRewardItem.OrgValue);
                TextDesc.text = rewardTemplate.Replace("[NAME]", UserDataService.GetTranslatedText(localizeNameKey));

                // The lookup result is used without a null check, so OrgValue must name an
                // existing character.
                ICharacterData characterData = UserDataService.GetCharacterService().GetCharacterData(serverRewardItem.OrgValue);
                ImageCD.sprite = ViewManager.GetThumbnailAtlas().GetSprite(characterData.CollectionIconName);
                ImageCD.SetNativeSize();
                Common.UpdateUIImagePosByPivot(ImageCD, 0, 0);
            }
            else if (serverRewardItem.Type == ServerMailRewardType.Decoration)
            {
                // [Name] acquired.
                string rewardTemplate = UserDataService.GetTranslatedText("UI_ServerMail_RewardDecoration");
                string localizeNameKey = string.Format("Decoration_DecorationName_{0}", serverRewardItem.OrgValue);
                TextDesc.text = rewardTemplate.Replace("[NAME]", UserDataService.GetTranslatedText(localizeNameKey));

                // As with characters, OrgValue must name an existing decoration.
                IDecorationData decorationData = UserDataService.GetDecorationService().GetDecorationData(serverRewardItem.OrgValue);
                ImageCD.sprite = ViewManager.GetThumbnailAtlas().GetSprite(decorationData.CollectionIconName);
                ImageCD.SetNativeSize();
                Common.UpdateUIImagePosByPivot(ImageCD, 0, 0);
            }
        }
        else if (serverRewardItem.Type == ServerMailRewardType.Structure)
        {
            ImageStructureFrame.gameObject.SetActive(true);

            string rewardTemplate = UserDataService.GetTranslatedText("UI_ServerMail_RewardStructure");
            string localizeNameKey = string.Format("Structure_StructureName_{0}", serverRewardItem.OrgValue);
            TextDesc.text = rewardTemplate.Replace("[NAME]", UserDataService.GetTranslatedText(localizeNameKey));

            // OrgValue must name an existing structure.
            IStructureData structureData = UserDataService.GetStructureService().GetStructureData(serverRewardItem.OrgValue);
            ImageStructure.sprite = ViewManager.GetThumbnailAtlas().GetSprite(structureData.CollectionIconName);
            ImageStructure.SetNativeSize();
        }
        else if (serverRewardItem.Type == ServerMailRewardType.Gem)
        {
            ImageGemFrame.gameObject.SetActive(true);

            // You received [Count] gems.
            string rewardString = UserDataService.GetTranslatedText("UI_ServerMail_RewardGem");
            // For gems, OrgValue is the gem count rather than an item id.
            TextDesc.text = rewardString.Replace("[AMOUNT]", serverRewardItem.OrgValue.ToString());
        }

        // The glow turns 90° each second. Incremental looping adds each loop to the last, so it
        // keeps spinning instead of jumping back to the start angle.
        ImageRewardGlow.rectTransform.localRotation = _imageGlowStartRotation;
        _rewardSeq = DOTween.Sequence();
        _rewardSeq.Append(ImageRewardGlow.rectTransform.DOLocalRotate(
                    new Vector3(0f, 0f, 90f), 1f).SetEase(Ease.Linear));
        _rewardSeq.SetLoops(-1, LoopType.Incremental);
        _rewardSeq.Play();

        _starSeq = DOTween.Sequence();
        // Each star starts after its own delay from StarAnimationStartFrames, and the whole
        // sequence then loops without end.
        for (int idx = 0; idx < ImageStar.Length; idx++)
        {
            float animationDelay = 0.00f;
            if (idx < StarAnimationStartFrames.Length)
            {
                animationDelay = StarAnimationStartFrames[idx];
            }
            else
            {
                animationDelay = StarAnimationStartFrames[0];
            }
            REDAnimation.AnimateStar(_starSeq, animationDelay * FRAME_SEC, ImageStar[idx], StarFadeFrames, StarScaleFrames);
        }
        _starSeq.SetLoops(-1);
        _starSeq.Play();

        UIAnimation.PlayShowAnimation();
    }

    public void OnBtnCloseClick()
    {
        // Clicks are ignored while the show animation plays.
        if (UIAnimation.IsPlaying)
            return;

        SoundManager.PlayButtonClose();
        CloseGainItemPopup();
    }

    public void OnBtnOKClick()
    {
        if (UIAnimation.IsPlaying)
            return;

        SoundManager.PlayButtonYes();
        CloseGainItemPopup();
    }

    public override void Back()
    {
        // Back follows the close-button path, so it plays the close sound rather than the OK
        // sound.
        base.Back();
        OnBtnCloseClick();
    }

    private void CloseGainItemPopup()
    {
        // Both sequences loop forever, so they are killed here before the popup closes.
        if (_rewardSeq != null)
        {
            _rewardSeq.Kill();
            _rewardSeq = null;
        }
        if (_starSeq != null)
        {
            _starSeq.Kill();
            _starSeq = null;
        }
        ClosePopup(CallBackIndex.OK);
    }
}
