/*
 * Shows the result card for an item gained from the gacha, driven entirely by the parameter
 * dictionary passed to ShowPopup. ShowPopup first kills any tweens left from an earlier showing
 * and picks the new or duplicate look. It then looks up the character, decoration or structure
 * data by category and id, fills up to two effect rows, applies the matching GachaUIConfig style
 * and starts the cover, glow, star-array and star-rating tweens. The sequences are held in fields
 * so that a later showing and OnLeaveView can kill them. Init must run first because ShowPopup
 * writes into the DecorationSelected it creates.
 */
using DG.Tweening;
using DG.Tweening.Core;
using RED.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GainItemPopup : Popup
{
    // Header bg type and color. Collection type as key
    [Serializable]
    public class GachaUIConfig
    {
        /// <summary>
        /// ShowPopup uses the first entry whose Type equals the gained item's collection type. When
        /// none matches, the header, name, description and max-block styling and the name and
        /// description texts keep whatever the previous showing set.
        /// </summary>
        public string Name;
        public CollectionType Type;
        public Color TextNameOutlineColor;
        public Sprite ImageHeaderBg;
        /// <summary>
        /// This color is used twice: for the description text and for the outline of the max-block
        /// text.
        /// </summary>
        public Color TextDecriptionColor;
        public Sprite ImageDescriptionBg;
        public Sprite SpriteMaxBlockBg;
    }

    /// <summary>
    /// Keys ShowPopup reads from its param dictionary. IsDupKey, TypeKey, IdKey and
    /// ShowGachaCoverAniamtionKey are read on every non-null call, and the two Dup keys only when
    /// IsDupKey is true. A missing key makes the dictionary indexer throw.
    /// </summary>
    public const string TypeKey = "TypeKey";
    public const string IdKey = "IdKey";
    public const string IsDupKey = "IsDupKey";
    public const string DupRewardKey = "DupRewardKey";
    public const string DupCurrencyKey = "DupCurrencyKey";
    public const string ShowGachaCoverAniamtionKey = "ShowGachaCoverAniamtionKey";

    /// <summary>
    /// Seconds per animation frame; the frame tables below are multiplied by it, so 20 frames ×
    /// 0.031666666 ≈ 0.633 s.
    /// </summary>
    private const float FRAME_SEC = 0.031666666f;
    /// <summary>
    /// The translated text carries a [CATEGORY] placeholder, which ShowPopup replaces for new items
    /// only.
    /// </summary>
    private const string GachaNewString = "UI_GachaReward_NewItem";

    public Image ImageBg;
    public Text TextNewGain;
    public GameObject DuplicateContainer;
    public Text TextDupValue;
    public Image ImageCurrency;
    public Image ImageHeaderBar;
    public Text TextName;
    public Image ImageDescBg;
    public Text TextDesc;
    public Image ImageIcon;
    public Sprite SpriteNewBg;
    public Sprite SpriteDupBg;
    public GachaUIConfig[] UIConfig;
    public DetailEffectComponent[] DetailEffectComponents;
    /// <summary>
    /// NormalHeight is applied to the detail background on every showing; StructureHight replaces
    /// it only for structures, which also show the max-block row.
    /// </summary>
    public float NormalHeight;
    public float StructureHight;
    public Image ImageDetailBg;
    public Image ImageMaxBlockBg;
    public Text TextMaxBlock;
    public GameObject Content;
    public Image ImageAnimation;
    public DecorationContainer DecorationContainer;
    public Image ImageReward;
    public Image ImageReward2;
    /// <summary>
    /// ShowPopup gives the two reward images either the New pair or the Dup pair, depending on the
    /// duplicate flag.
    /// </summary>
    public Color ColorNewReward;
    public Color ColorNewReward2;
    public Color ColorDupReward;
    public Color ColorDupReward2;
    /// <summary>
    /// Rating stars, one image per star; a rating higher than this array's length shows only as
    /// many stars as there are images.
    /// </summary>
    public Image[] ImageStar;
    public UIAnimation UIAnimation;


    /// <summary>
    /// Decorative stars, each animated with its own start delay from StarAnimationStartFrames;
    /// their sprite switches between new and duplicate.
    /// </summary>
    public Image[] ImageStarArray;
    public Sprite SpriteNewStar;
    public Sprite SpriteDupStar;

    /// <summary>
    /// The same instance is handed to DecorationContainer in Init. ShowPopup sets its id and Idle
    /// action for non-floor decorations, and OnLeaveView resets the id to 0.
    /// </summary>
    private DecorationSelected _decorationSelected;
    private Sequence _starAnimationSeq;
    private Sequence _rewardAnimationSeq;
    private Sequence _starArrayAnimationSeq;
    private Sequence _coverSeq;
    
    /// <summary>
    /// Start delay in frames for each decorative star by index; stars past index 15 reuse the first
    /// entry. Index 4, for example, gives 40 frames × FRAME_SEC ≈ 1.27 s.
    /// </summary>
    private readonly float[] StarAnimationStartFrames = new float[16] { 20, 30, 20, 30, 40, 50, 40, 50, 20, 30, 20, 30, 20, 30, 20, 30 };
    /// <summary>
    /// Frame positions handed unchanged to REDAnimation.AnimateStar for every decorative star.
    /// </summary>
    private readonly float[] StarFadeFrames = new float[3] { 0.00f, 45.00f, 85.00f };
    private readonly float[] StarScaleFrames = new float[3] { 0.00f, 45.00f, 85.00f };

    public override void Init()
    {
        base.Init();

        _decorationSelected = new DecorationSelected();
        DecorationContainer.Init(_decorationSelected, ViewManager.CacheManager);
    }

    private string GetSecondUnitString(int value)
    {
        // Appends the translated second unit to the number; 30, for example, becomes "30" followed
        // by that unit text. Used for the release periods in the effect rows.
        return string.Format("{0}{1}", value, UserDataService.GetTranslatedText("UI_TimeUnit_Second")); // [Time unit]s
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        // Kill every sequence from a previous showing first, so that reopening the popup does not
        // leave two tweens driving the same images.
        if (_starAnimationSeq != null)
        {
            _starAnimationSeq.Kill();
            _starAnimationSeq = null;
        }
        if (_rewardAnimationSeq != null)
        {
            _rewardAnimationSeq.Kill();
            _rewardAnimationSeq = null;
        }

        if (_starArrayAnimationSeq != null)
        {
            _starArrayAnimationSeq.Kill();
            _starArrayAnimationSeq = null;
        }
        if (_coverSeq != null)
        {
            _coverSeq.Kill();
            _coverSeq = null;
        }

        // With a null param nothing below runs, and only the translated texts are refreshed.
        if (param != null)
        {
            // Hide all effect rows and rating stars; the branches below switch back on only the
            // ones this item uses, so nothing from the previous item stays visible.
            foreach (var detailEffect in DetailEffectComponents)
            {
                detailEffect.gameObject.SetActive(false);
            }

            foreach (var starImage in ImageStar)
            {
                starImage.gameObject.SetActive(false);
            }

            SoundManager.StopMusic();

            // isDup chooses the sound, container, background, reward colors and star sprite. It
            // also decides later whether the category line is built and whether rating stars pop
            // in or appear at once.
            bool isDup = (bool)param[IsDupKey];
            if (isDup)
            {
                SoundManager.PlayGachaGemRewardWithDelay(0.5f);
                DuplicateContainer.gameObject.SetActive(true);
                TextNewGain.gameObject.SetActive(false);

                Currency type = (Currency)param[DupCurrencyKey];
                int value = (int)param[DupRewardKey];
                // A reward of 50, for example, shows as "+ 50".
                TextDupValue.text = string.Format("+ {0}", value);

                ImageBg.sprite = SpriteDupBg;
                ImageReward.color = ColorDupReward;
                ImageReward2.color = ColorDupReward2;
                for (int idx = 0; idx < ImageStarArray.Length; idx++)
                {
                    ImageStarArray[idx].sprite = SpriteDupStar;
                }
            }
            else
            {
                SoundManager.PlayGachaNewWithDelay(0.5f);
                DuplicateContainer.gameObject.SetActive(false);
                TextNewGain.gameObject.SetActive(true);

                ImageBg.sprite = SpriteNewBg;
                ImageReward.color = ColorNewReward;
                ImageReward2.color = ColorNewReward2;
                for (int idx = 0; idx < ImageStarArray.Length; idx++)
                {
                    ImageStarArray[idx].sprite = SpriteNewStar;
                }
            }

            Category gainType = (Category)param[TypeKey];
            int gainId = (int)param[IdKey];

            // These defaults apply when the data lookup returns null or the category is not
            // handled; the styling then uses the Capitalist config. The resets below undo what an
            // earlier decoration or structure showing switched on.
            CollectionType collectionType = CollectionType.Capitalist;
            string nameKey = string.Empty;
            string descriptionKey = string.Empty;
            DecorationContainer.gameObject.SetActive(false);
            ImageIcon.gameObject.SetActive(false);
            ImageMaxBlockBg.gameObject.SetActive(false);
            ImageDetailBg.rectTransform.SetHeight(NormalHeight);

            int star = 0;
            switch (gainType)
            {
                case Category.Character:
                    {
                        ICharacterData chartacterData = UserDataService.GetCharacterService().GetCharacterData(gainId);
                        if (chartacterData != null)
                        {
                            collectionType = chartacterData.CollectionType;
                            nameKey = string.Format("Characters_CharacterName_{0}", gainId);
                            descriptionKey = string.Format("Characters_CharacterDescription_{0}", gainId);
                            star = chartacterData.NumOfStar;

                            // Characters get at most one effect row, in slot 0: Citizen shows the
                            // base population, Capitalist the base treasury, and other collection
                            // types show none.
                            if (collectionType == CollectionType.Citizen)
                            {
                                string populationEffectName = UserDataService.GetTranslatedText("UI_CollectionEffect_StructurePopulation"); // Popluation
                                // The value comes from the general config rather than from the
                                // character data, and it is always shown green with a leading "+".
                                string populationEffectValue = "<color=#33AC0F>+ " + UserDataService.GeneralConfig.BasePopulation + "</color>";
                                DetailEffectComponents[0].Init(ViewManager.GetUIAtlas().GetSprite("icon_population_small"), populationEffectName, populationEffectValue);
                                DetailEffectComponents[0].gameObject.SetActive(true);
                            }
                            else if (collectionType == CollectionType.Capitalist)
                            {
                                string treasuryEffectName = UserDataService.GetTranslatedText("UI_DecisionResult_Capitalist");
                                string treasuryEffectValue = "<color=#33AC0F>+ " + UserDataService.GeneralConfig.BaseTreasury + "</color>";
                                DetailEffectComponents[0].Init(ViewManager.GetUIAtlas().GetSprite("icon_treasury"), treasuryEffectName, treasuryEffectValue);
                                DetailEffectComponents[0].gameObject.SetActive(true);
                            }
                        }
                    }
                    break;
                case Category.Decoration:
                    {
                        IDecorationData DecorationData = UserDataService.GetDecorationService().GetDecorationData(gainId);
                        if (DecorationData != null)
                        {
                            collectionType = DecorationData.CollectionType;
                            nameKey = string.Format("Decoration_DecorationName_{0}", gainId);
                            descriptionKey = string.Format("Decoration_DecoratoinDescription_{0}", gainId);

                            DecorationContainer.gameObject.SetActive(true);
                            // Floor decorations show a static thumbnail. Any other decoration is
                            // shown by setting the shared DecorationSelected to this id with the
                            // Idle action.
                            if (collectionType == CollectionType.Floor)
                            {
                                ImageIcon.sprite = ViewManager.GetThumbnailAtlas().GetSprite(DecorationData.CollectionBigIconName);
                                ImageIcon.SetNativeSize();
                                ImageIcon.gameObject.SetActive(true);
                            }
                            else
                            {
                                _decorationSelected.DecorationId = gainId;
                                _decorationSelected.Action = DecorationSelected.AnimationIndex.Idle;
                            }

                            star = DecorationData.NumOfStar;
                            // detailIndex packs the rows. Carbon takes slot 0 when present, and
                            // treasury takes the next free slot, so a decoration with both needs
                            // at least two DetailEffectComponents. Zero amounts get no row.
                            int detailIndex = 0;
                            if (DecorationData.Carbon != 0)
                            {
                                string carbonEffectName = UserDataService.GetTranslatedText("UI_CollectionEffect_Carbon");
                                // Carbon below zero is green, and above zero it is red with a "+"
                                // sign. Carbon 5 with period 30, for example, gives
                                // "<color=#FF5249>+5</color> / 30" followed by the second unit.
                                string carbonEffectValue = string.Format("<color=#{0}>{1}{2}</color> / {3}",
                                    DecorationData.Carbon < 0 ? "33AC0F" : "FF5249",
                                    DecorationData.Carbon > 0 ? "+" : string.Empty, DecorationData.Carbon,
                                    GetSecondUnitString(DecorationData.CarbonReleasePeriod)); // + 1 / 30[Time unit]s
                                DetailEffectComponents[detailIndex].Init(ViewManager.GetUIAtlas().GetSprite("icon_carbon"), carbonEffectName, carbonEffectValue);
                                DetailEffectComponents[detailIndex].gameObject.SetActive(true);
                                detailIndex++;
                            }

                            if (DecorationData.Treasury != 0)
                            {
                                string treasuryEffectName = UserDataService.GetTranslatedText("UI_DecisionResult_Capitalist");
                                // Treasury is colored the other way round: above zero it is green
                                // with "+", otherwise red. Argument {4}, the treasury unit, sits
                                // inside the color tag after the amount, and {3}, the period,
                                // follows the slash. 10 every 60, for example, gives "+10" and the
                                // unit in green, then " / 60" and the second unit.
                                string treasuryEffectValue = string.Format("<color=#{0}>{1}{2}{4}</color> / {3}", 
                                    DecorationData.Treasury > 0 ? "33AC0F" : "FF5249",
                                    DecorationData.Treasury > 0 ? "+" : string.Empty, DecorationData.Treasury, 
                                    GetSecondUnitString(DecorationData.TreasuryReleasePeriod), UserDataService.GetTranslatedText(UITreasuryUnitKey)); // + 1 / 30[Time unit]s
                                DetailEffectComponents[detailIndex].Init(ViewManager.GetUIAtlas().GetSprite("icon_treasury"), treasuryEffectName, treasuryEffectValue);
                                DetailEffectComponents[detailIndex].gameObject.SetActive(true);
                            }
                        }
                    }
                    break;
                case Category.Structure:
                    {
                        IStructureData structureData = UserDataService.GetStructureService().GetStructureData(gainId);
                        if (structureData != null)
                        {
                            collectionType = structureData.CollectionType;
                            nameKey = string.Format("Structure_StructureName_{0}", gainId);
                            descriptionKey = string.Format("Structure_StructureDescription_{0}", gainId);

                            ImageIcon.sprite = ViewManager.GetThumbnailAtlas().GetSprite(structureData.CollectionIconName);
                            ImageIcon.SetNativeSize();
                            ImageIcon.gameObject.SetActive(true);

                            star = structureData.NumOfStar;

                            int detailIndex = 0;
                            // Same slot packing and coloring as for decorations, but using
                            // AdditionalCarbon and EarnTreasuryAmount with their own periods.
                            if (structureData.AdditionalCarbon != 0)
                            {
                                string carbonEffectName = UserDataService.GetTranslatedText("UI_CollectionEffect_Carbon");
                                string carbonEffectValue = string.Format("<color=#{0}>{1}{2}</color> / {3}",
                                    structureData.AdditionalCarbon < 0 ? "33AC0F" : "FF5249",
                                    structureData.AdditionalCarbon > 0 ? "+" : string.Empty, structureData.AdditionalCarbon,
                                    GetSecondUnitString(structureData.CarbonReleasePeriod)); // + 1 / 30[Time unit]s
                                DetailEffectComponents[detailIndex].Init(ViewManager.GetUIAtlas().GetSprite("icon_carbon"), carbonEffectName, carbonEffectValue);
                                DetailEffectComponents[detailIndex].gameObject.SetActive(true);
                                detailIndex++;
                            }

                            if (structureData.EarnTreasuryAmount != 0)
                            {
                                string treasuryEffectName = UserDataService.GetTranslatedText("UI_DecisionResult_Capitalist");
                                string treasuryEffectValue = string.Format("<color=#{0}>{1}{2}{4}</color> / {3}",
                                    structureData.EarnTreasuryAmount > 0 ? "33AC0F" : "FF5249",
                                    structureData.EarnTreasuryAmount > 0 ? "+" : string.Empty, structureData.EarnTreasuryAmount,
                                    GetSecondUnitString(structureData.EarnTreasuryPeriod), UserDataService.GetTranslatedText(UITreasuryUnitKey)); // + 1 / 30[Time unit]s
                                DetailEffectComponents[detailIndex].Init(ViewManager.GetUIAtlas().GetSprite("icon_treasury"), treasuryEffectName, treasuryEffectValue);
                                DetailEffectComponents[detailIndex].gameObject.SetActive(true);
                            }

                            // Only structures show the max-block row, which is why the detail
                            // background is switched to StructureHight here.
                            ImageMaxBlockBg.gameObject.SetActive(true);
                            ImageDetailBg.rectTransform.SetHeight(StructureHight);
                            TextMaxBlock.text = string.Format("{0} {1}",
                                UserDataService.GetTranslatedText("UI_BuildStructure_MaxBlock"), structureData.MaxBlock);
                        }
                    }
                    break;
                default:
                    break;
            }

            string categoryTag;
            string newItemTemplate;
            // Only new items show the category line. For collection type Citizen, for example, the
            // key "UI_GachaTag_Citizen" is looked up and its text replaces [CATEGORY].
            if (!isDup)
            {
                categoryTag = string.Format("UI_GachaTag_{0}", collectionType.ToString());
                newItemTemplate = UserDataService.GetTranslatedText(GachaNewString);
                TextNewGain.text = newItemTemplate.Replace("[CATEGORY]", UserDataService.GetTranslatedText(categoryTag));
            }

            // The name and description are translated here, inside the matching config, using the
            // keys built in the switch above.
            foreach (GachaUIConfig config in UIConfig)
            {
                if (config.Type == collectionType)
                {
                    ImageHeaderBar.sprite = config.ImageHeaderBg;
                    TextName.GetComponent<Outline>().effectColor = config.TextNameOutlineColor;
                    ImageDescBg.sprite = config.ImageDescriptionBg;
                    TextDesc.color = config.TextDecriptionColor;

                    TextName.text = UserDataService.GetTranslatedText(nameKey);
                    TextDesc.text = UserDataService.GetTranslatedText(descriptionKey);

                    ImageMaxBlockBg.sprite = config.SpriteMaxBlockBg;
                    TextMaxBlock.GetComponent<Outline>().effectColor = config.TextDecriptionColor;
                    break;
                }
            }

            bool showGachaCoverAniamtion = (bool)param[ShowGachaCoverAniamtionKey];

            // With the cover, the content stays hidden while a white overlay fades in over 0.5 s.
            // At full opacity the content is revealed and the show animation starts, then the
            // overlay fades out over 0.5 s and is hidden, for 1 s in all.
            if (showGachaCoverAniamtion == true)
            {
                ImageBg.gameObject.SetActive(false);
                Content.gameObject.SetActive(false);
                ImageAnimation.gameObject.SetActive(true);
                ImageAnimation.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

                Sequence coverSeq = _coverSeq = DOTween.Sequence();
                coverSeq.Append(ImageAnimation.DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.5f));
                coverSeq.AppendCallback(() =>
                {
                    ImageBg.gameObject.SetActive(true);
                    Content.gameObject.SetActive(true);
                    UIAnimation.PlayShowAnimation();
                });
                coverSeq.Append(ImageAnimation.DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f));
                coverSeq.OnComplete(() =>
                {
                    ImageAnimation.gameObject.SetActive(false);
                });
            }
            else
            {
                ImageBg.gameObject.SetActive(true);
                Content.gameObject.SetActive(true);
                ImageAnimation.gameObject.SetActive(false);
                UIAnimation.PlayShowAnimation();
            }

            // animations
            _rewardAnimationSeq = DOTween.Sequence();

            float animationDuration = 2f;
            // Reset the rotation so each showing starts from 0°. The turn is split into three
            // linear 2 s legs of 120° because DOLocalRotate's default mode takes the shortest
            // path, so a single 360° target would not turn at all, and 240° to 0° continues
            // forward. One loop lasts 6 s and repeats without end.
            ImageReward.rectTransform.localRotation = Quaternion.identity;
            Sequence rewardRotateSeq = DOTween.Sequence();
            rewardRotateSeq.Append(ImageReward.rectTransform.DOLocalRotate(
                        new Vector3(0f, 0f, 120f), animationDuration).SetEase(Ease.Linear));
            rewardRotateSeq.Append(ImageReward.rectTransform.DOLocalRotate(
                new Vector3(0f, 0f, 240f), animationDuration).SetEase(Ease.Linear));
            rewardRotateSeq.Append(ImageReward.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 0f), 
                animationDuration).SetEase(Ease.Linear));

            _rewardAnimationSeq.Insert(0.0f, rewardRotateSeq);

            _rewardAnimationSeq.SetLoops(-1);
            _rewardAnimationSeq.Play();

            _starArrayAnimationSeq = DOTween.Sequence();

            // Each decorative star gets its own delay: index i uses StarAnimationStartFrames[i]
            // frames, or the first entry once i passes the table's end.
            for (int idx = 0; idx < ImageStarArray.Length; idx++)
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
                REDAnimation.AnimateStar(_starArrayAnimationSeq, animationDelay * FRAME_SEC, ImageStarArray[idx], StarFadeFrames, StarScaleFrames);
            }

            _starArrayAnimationSeq.Play();

            // With a rating of 0 no stars are shown.
            if (star > 0)
            {
                if (isDup)
                {
                    // 별 바로 표시
                    for (int starCount = 0; starCount < star; starCount++)
                    {
                        if (starCount < ImageStar.Length)
                        {
                            ImageStar[starCount].gameObject.SetActive(true);
                            ImageStar[starCount].rectTransform.localScale = Vector3.one;
                        }
                    }
                }
                else
                {
                    // Star i starts at scale 0, 30 units low, then pops to full size with a sound
                    // at frame i+2. It rises to 25 over 0.19 s, drops to -2 at frame i+8 and
                    // settles at 0 at frame i+14 over about 0.127 s. Star 2, for example, pops at
                    // 4 frames ≈ 0.127 s, one frame after star 1.
                    _starAnimationSeq = DOTween.Sequence();
                    for (int starCount = 0; starCount < star; starCount++)
                    {
                        if (starCount < ImageStar.Length)
                        {
                            ImageStar[starCount].gameObject.SetActive(true);
                            ImageStar[starCount].rectTransform.localScale = Vector3.zero;
                            _starAnimationSeq.Insert(0.0f, ImageStar[starCount].rectTransform.DOLocalMoveY(-30.0f, 0.0f));

                            _starAnimationSeq.InsertCallback(FRAME_SEC * (starCount + 2), () =>
                            {
                                SoundManager.PlayStarsPopup();
                            });

                            _starAnimationSeq.Insert(FRAME_SEC * (starCount + 2), ImageStar[starCount].rectTransform.DOScale(1.0f, 0));
                            _starAnimationSeq.Insert(FRAME_SEC * (starCount + 2), ImageStar[starCount].rectTransform.DOLocalMoveY(25, 0.19f));
                            _starAnimationSeq.Insert(FRAME_SEC * (starCount + 8), ImageStar[starCount].rectTransform.DOLocalMoveY(-2, 0.19f));
                            _starAnimationSeq.Insert(FRAME_SEC * (starCount + 14), ImageStar[starCount].rectTransform.DOLocalMoveY(0, 0.19f * 2.0f / 3.0f));
                        }
                    }

                    // Delay by the cover's 0.5 s fade-in so the stars pop in as the content is
                    // revealed.
                    if (showGachaCoverAniamtion == true)
                    {
                        _starAnimationSeq.SetDelay(0.5f);
                    }
                    _starAnimationSeq.Play();
                }
            }
        }

        // Runs whether or not param was null.
        UpdateTranslateText();
    }

    public override void OnLeaveView()
    {
        // Stops the glow, cover and rating-star tweens and resets the shared decoration id to 0
        // before the base class handles leaving.
        if (_starAnimationSeq != null)
        {
            _starAnimationSeq.Kill();
            _starAnimationSeq = null;
        }
        if (_rewardAnimationSeq != null)
        {
            _rewardAnimationSeq.Kill();
            _rewardAnimationSeq = null;
        }
        if (_coverSeq != null)
        {
            _coverSeq.Kill();
            _coverSeq = null;
        }

        if (_decorationSelected != null)
        {
            _decorationSelected.DecorationId = 0;
        }
        base.OnLeaveView();
    }

    public void OnBtnOKClick()
    {
        // Taps are ignored while the show animation plays, so the popup cannot close
        // mid-animation.
        if (UIAnimation.IsPlaying)
        {
            return;
        }
        SoundManager.PlayButtonYes();
        ClosePopup(CallBackIndex.OK);
    }

    public override void Back()
    {
        // Back closes through the same path as OK, including the animation guard and the OK
        // callback index.
        base.Back();
        OnBtnOKClick();
    }
}
