/*
 * Fills and animates one card of a starter bundle offer. Init must run first: it creates the
 * DecorationSelected once, hands it to DecorationContainer and stores the translation service that
 * every text lookup uses. InitDecoration, InitStructure and InitLeaves each start with
 * ResetImageContainer to hide all optional parts. Each then shows only its own icon, stars and
 * effect rows, with a title outline color for that kind. PlayUIAnimation drops the visible stars
 * in one after another, and ResetItem clears the sprites and the selected decoration id.
 */
using DG.Tweening;
using RED.Models;
using RED.Service;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BundleItem : MonoBehaviour
{
    /// <summary>
    /// These are title outline colors, one per bundle kind, given as 0–255 channel values scaled to
    /// Unity's 0–1 range.
    /// </summary>
    private static readonly Color DecorationOutline = new Color(207f / 255f, 68f / 255f, 0f);
    private static readonly Color LeaveOutline = new Color(21f / 255f, 88f / 255f, 165f / 255f);
    private static readonly Color StructureOutline = new Color(2f / 255f, 112 / 255f, 63f / 255f);

    public Image ImageHeader;
    public Image ImageBundleBg;
    
    // Decoration
    public DecorationContainer DecorationContainer;
    /// <summary>
    /// This is the same instance passed to DecorationContainer in Init, so InitDecoration and
    /// ResetItem write to the object the container holds.
    /// </summary>
    private DecorationSelected _decorationSelected;

    // Leaves
    public Image ImageLeaveIcon;

    //Structure
    public Image ImageStructureIcon;

    // star
    public GameObject StarContainer;
    /// <summary>
    /// Fill methods show the first NumOfStar entries, while PlayUIAnimation only looks at the first
    /// three.
    /// </summary>
    public Image[] ImageStars;

    public Text TextName;
    public Text TextTitle;

    // Effect    
    public Effect[] Effects;

    private ITranslationService _translationService;

    // Animation        
    private const float FRAME_SEC = 0.031666666f;
    /// <summary>
    /// Star timings in PlayUIAnimation are whole multiples of FRAME_SEC.
    /// </summary>
    private Sequence _starAnimationSeq;

    /// <summary>
    /// One effect row: an icon plus a text line. Decorations and structures use up to two rows,
    /// carbon and then treasury.
    /// </summary>
    [Serializable]
    public class Effect
    {
        public GameObject EffectContainer;
        public Image ImageIcon;
        public Text TextEffect;
    }

    /// <summary>
    /// The null check builds the DecorationSelected and initialises the container only on the first
    /// call. The translation service is replaced on every call. Every other method needs this call
    /// first.
    /// </summary>
    public void Init(ICacheManager cacheManager, ITranslationService translationService)
    {
        if (_decorationSelected == null)
        {
            _decorationSelected = new DecorationSelected();
            DecorationContainer.Init(_decorationSelected, cacheManager);
        }
        _translationService = translationService;
    }

    /// <summary>
    /// Hiding every star and effect row here keeps counts from a previous fill from lingering when
    /// the card is filled again with fewer stars or effects.
    /// </summary>
    private void ResetImageContainer()
    {
        DecorationContainer.gameObject.SetActive(false);
        ImageLeaveIcon.gameObject.SetActive(false);
        ImageStructureIcon.gameObject.SetActive(false);

        foreach (Image image in ImageStars)
        {
            image.gameObject.SetActive(false);
        }

        foreach (Effect e in Effects)
        {
            e.EffectContainer.SetActive(false);
        }
    }

    /// <summary>
    /// For example, 10 becomes "10" followed directly by the translated second unit, with no space
    /// between them.
    /// </summary>
    private string GetSecondUnitString(int value)
    {
        return string.Format("{0}{1}", value, _translationService.GetTranslatedText("UI_TimeUnit_Second"));
    }

    public void InitDecoration(IDecorationData decoration, SpriteAtlas uiAtlas, Sprite spriteBg, Sprite spriteHeader)
    {
        ResetImageContainer();
        DecorationContainer.gameObject.SetActive(true);
        _decorationSelected.DecorationId = decoration.DecorationId;
        _decorationSelected.Action = DecorationSelected.AnimationIndex.Idle;
        TextName.text = _translationService.GetTranslatedText($"Decoration_DecorationName_{decoration.DecorationId}");
        TextTitle.text = _translationService.GetTranslatedText("UI_StarterBundle_Decoration");
        TextTitle.GetComponent<Outline>().effectColor = DecorationOutline;
        ImageBundleBg.sprite = spriteBg;
        ImageHeader.sprite = spriteHeader;
        
        // The loop is bounded by both NumOfStar and the image count: 5 stars with 3 images shows
        // 3, and 0 or a negative count shows none.
        for (int i = 0; i < decoration.NumOfStar && i < ImageStars.Length; i++)
        {
            ImageStars[i].gameObject.SetActive(true);
        }

        // Rows fill from Effects[0] in a fixed order, carbon first and then treasury. If Carbon is
        // 0, the treasury line takes row 0.
        int unitIndex = 0;
        if (decoration.Carbon != 0)
        {
            // When this resource is the decoration's active effect, the period text is the
            // translated tap label instead of a seconds count.
            string periodDetail = decoration.ActiveEffect == DecorationEffectType.Carbon ? _translationService.GetTranslatedText("UI_CollectionDetail_Tap") : GetSecondUnitString(decoration.CarbonReleasePeriod);
            // For carbon, negative values are green and positive ones red, and a plus sign is
            // added only for positive values. For example, -3 gives green "-3" and 4 gives red
            // "+4".
            string carbonDetail = $"<color=#{(decoration.Carbon < 0 ? "33AC0F" : "FF5249")}>{(decoration.Carbon > 0 ? "+" : string.Empty)}{decoration.Carbon}</color> / {periodDetail}";
            // For narrow Japanese text
            if (carbonDetail.Length > 33)
            {
                // The 33-character limit also counts the markup: "<color=#33AC0F>" is 15
                // characters, "</color>" is 8 and " / " is 3. That leaves only 7 for the value and
                // period before spaces are stripped.
                carbonDetail = carbonDetail.Replace(" ", string.Empty);
            }
            UpdateEffect(unitIndex, uiAtlas.GetSprite("icon_carbon"), carbonDetail);
            unitIndex++;   
        } 
        if (decoration.Treasury != 0)
        {
            string periodDetail = decoration.ActiveEffect == DecorationEffectType.Treasury ? _translationService.GetTranslatedText("UI_CollectionDetail_Tap") : GetSecondUnitString(decoration.TreasuryReleasePeriod);
            // Treasury coloring is the reverse of carbon: positive is green and negative red. The
            // translated unit sits inside the color tag next to the number.
            string treasuryDetail = $"<color=#{(decoration.Treasury > 0 ? "33AC0F" : "FF5249")}>{(decoration.Treasury > 0 ? "+" : string.Empty)}{decoration.Treasury}{_translationService.GetTranslatedText(DefaultView.UITreasuryUnitKey)}</color> / {periodDetail}";
            // For narrow Japanese text
            if (treasuryDetail.Length > 33)
            {
                treasuryDetail = treasuryDetail.Replace(" ", string.Empty);
            }
            UpdateEffect(unitIndex, uiAtlas.GetSprite("icon_treasury"), treasuryDetail);
            unitIndex++;
        }
    }

    /// <summary>
    /// This uses the same layout as InitDecoration, but the period is always shown in seconds, and
    /// the structure sprite is sized to its native size.
    /// </summary>
    public void InitStructure(IStructureData structure, SpriteAtlas uiAtlas, Sprite spriteStructure, Sprite spriteBg, Sprite spriteHeader)
    {
        ResetImageContainer();
        ImageStructureIcon.gameObject.SetActive(true);
        ImageStructureIcon.sprite = spriteStructure;
        ImageStructureIcon.SetNativeSize();
        ImageBundleBg.sprite = spriteBg;
        ImageHeader.sprite = spriteHeader;
        TextName.text = _translationService.GetTranslatedText($"Structure_StructureName_{structure.StructureId}");
        TextTitle.text = _translationService.GetTranslatedText("UI_StarterBundle_Eco");
        TextTitle.GetComponent<Outline>().effectColor = StructureOutline;
        
        for (int i = 0; i < structure.NumOfStar && i < ImageStars.Length; i++)
        {
            ImageStars[i].gameObject.SetActive(true);
        }

        int unitIndex = 0;
        if (structure.AdditionalCarbon != 0)
        {
            // The sign colors match InitDecoration's carbon line. Here the '#' is part of each
            // ternary branch, so the markup length is the same.
            string carbonDetail = $"<color={(structure.AdditionalCarbon < 0 ? "#33AC0F" : "#FF5249")}>{(structure.AdditionalCarbon > 0 ? "+" : string.Empty)}{structure.AdditionalCarbon}</color> / {GetSecondUnitString(structure.CarbonReleasePeriod)}";
            // For narrow Japanese text
            if (carbonDetail.Length > 33)
            {
                carbonDetail = carbonDetail.Replace(" ", string.Empty);
            }
            UpdateEffect(unitIndex, uiAtlas.GetSprite("icon_carbon"), carbonDetail);
            unitIndex++;
        }
        if (structure.EarnTreasuryAmount != 0)
        {
            string treasuryDetail = $"<color={(structure.EarnTreasuryAmount > 0 ? "#33AC0F" : "#FF5249")}>{(structure.EarnTreasuryAmount > 0 ? "+" : string.Empty)}{structure.EarnTreasuryAmount}{_translationService.GetTranslatedText(DefaultView.UITreasuryUnitKey)}</color> / {GetSecondUnitString(structure.EarnTreasuryPeriod)}";
            // For narrow Japanese text
            if (treasuryDetail.Length > 33)
            {
                treasuryDetail = treasuryDetail.Replace(" ", string.Empty);
            }
            UpdateEffect(unitIndex, uiAtlas.GetSprite("icon_treasury"), treasuryDetail);
            unitIndex++;
        }
    }

    /// <summary>
    /// The index must be below Effects.Length. The callers pass 0 or 1, so two effect rows are
    /// needed when both carbon and treasury are non-zero.
    /// </summary>
    private void UpdateEffect(int index, Sprite spriteIcon, string detail)
    {
        Effects[index].ImageIcon.sprite = spriteIcon;
        Effects[index].ImageIcon.SetNativeSize();
        Effects[index].TextEffect.text = detail;
        Effects[index].EffectContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// A leaves card shows no stars and no effect rows, only the leaf icon. The "[AMOUNT]"
    /// placeholder in the translated name is replaced; for example, 500 gives the text with "500"
    /// in place.
    /// </summary>
    public void InitLeaves(int amount, Sprite spriteLeaves, Sprite spriteBg, Sprite spriteHeader)
    {
        ResetImageContainer();
        TextName.text = _translationService.GetTranslatedText("UI_StarterBundle_Leaves").Replace("[AMOUNT]", amount.ToString());
        TextTitle.text = _translationService.GetTranslatedText("UI_StarterBundle_Currency");
        TextTitle.GetComponent<Outline>().effectColor = LeaveOutline;
        ImageBundleBg.sprite = spriteBg;
        ImageHeader.sprite = spriteHeader;
        
        ImageLeaveIcon.gameObject.SetActive(true);
        ImageLeaveIcon.sprite = spriteLeaves;
        ImageLeaveIcon.SetNativeSize();
    }

    /// <summary>
    /// This needs Init to have run, because _decorationSelected is dereferenced without a null
    /// check.
    /// </summary>
    public void ResetItem()
    {
        ImageHeader.sprite = null;
        ImageBundleBg.sprite = null;
        ImageLeaveIcon.sprite = null;
        _decorationSelected.DecorationId = 0;
    }

    /// <summary>
    /// Each visible star among the first three drops in one frame after the previous one.
    /// </summary>
    public void PlayUIAnimation()
    {
        // Stop first
        StopAnimation();

        _starAnimationSeq = DOTween.Sequence();
        for (int i = 0; i < 3; i++)
        {
            // activeInHierarchy is also false when the card itself is inactive, so no star
            // animates in that case.
            if (i < ImageStars.Length && ImageStars[i].gameObject.activeInHierarchy)
            {
                // The star is shrunk to zero right away, outside the sequence, so it stays hidden
                // until its own scale step.
                ImageStars[i].rectTransform.localScale = Vector3.zero;
                // Example for star i=1: at time 0 it jumps to y=25 and at 3 frames it pops to full
                // scale. It then slides to y=-2 over 12 frames, and from frame 15 it settles at
                // y=0 over 4 frames. Star 0 starts at y=0 and appears at frame 2.
                _starAnimationSeq.Insert(0f, ImageStars[i].rectTransform.DOLocalMoveY(25f * i, 0f));
                _starAnimationSeq.Insert(FRAME_SEC * (i + 2f), ImageStars[i].rectTransform.DOScale(1f, 0f));
                _starAnimationSeq.Insert(FRAME_SEC * (i + 2f), ImageStars[i].rectTransform.DOLocalMoveY(-2f, 12f * FRAME_SEC));
                _starAnimationSeq.Insert(FRAME_SEC * (i + 14f), ImageStars[i].rectTransform.DOLocalMoveY(0f, 4f * FRAME_SEC));
            }
        }
        _starAnimationSeq.Play();
    }

    public void StopAnimation()
    {
        // This kills the star sequence but leaves each star at whatever scale and position it had
        // reached.
        if (_starAnimationSeq != null)
        {
            _starAnimationSeq.Kill();
        }
    }
}
