/*
 * Runs the main in-game HUD screen. Init caches each service from UserDataService and binds the
 * character, decoration, news and carbon-bar child views. It then subscribes one handler to each
 * watched property, so changes in game state, rewards, pause, save resume and character animations
 * refresh readouts, spawn floating text or open other views. Right after subscribing, Init calls
 * most value handlers once so the HUD shows current values at once. PostInit, started at the end
 * of Init, waits for the frame's end and then moves the effect anchors under a shared effect
 * layer. OnLeaveView drops the subscriptions with the same ClearDisposables call that Init makes
 * before subscribing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RED.Service;
using RED.Models;
using Melsatra;
using DG.Tweening;

public class MainGameView : DefaultView
{
    public const string YearDisplayKey = "MainGame_Year";

    /// <summary>
    /// HUD readouts, refreshed by the On...Changed handlers through their animate calls;
    /// MonthContainer also takes its season sprite from OnSeasonChanged.
    /// </summary>
    public HUDElementView PopulationContainer;
    public HUDElementView YearContainer;
    public HUDElementView MonthContainer;
    public HUDElementView GrowthContainer;
    public HUDElementView TreasuryContainer;
    public HUDElementView CarbonContainer;
    public Image ImageNewsIcon;
    public Button BtnPause;
    public Button BtnMail;
    public Button BtnNews;
    public Button BtnScientist;
    public Button BtnCitizen;
    public Button BtnCapitalist;
    public SeasonalUIObject OrbSeasonalObject;

    [Header("Effect Position Objects")]
    public RectTransform OverPopEffectPosition;
    public RectTransform CarbonPenaltyEffectPosition;
    public RectTransform PetEffectPosition;
    public RectTransform DecoEffectPosition;
    public RectTransform CivilianEffectPosition;
    public RectTransform ScientistEffectPosition;
    public RectTransform CapitalistEffectPosition;

    /// <summary>
    /// Given the yellow, red and max carbon thresholds in Init; its State after SetAmount picks the
    /// colour of the carbon number.
    /// </summary>
    public CarbonBar CarbonBarContainer;
    public CharacterContainer Scientist;
    public CharacterContainer Capitalist;
    public CharacterContainer Citizen;
    public DecorationContainer PetContainer;
    public DecorationContainer DecoContainer;
    public Image ImageFloor;
    public RewardInfoNotify RewardInfoNotifyContainer;
    public NewsHeadlineContainer NewsHeadlineContainer;
    /// <summary>
    /// Hidden in Init and in OnLeaveView, and handed to the end-game animation view when the game
    /// finishes.
    /// </summary>
    public Image ImageGray;
    /// <summary>
    /// Enabled in OnEnterView only when the selected pet (or, for DecoTapArea, decoration) has data
    /// with an active effect.
    /// </summary>
    public TapDetectView PetTapArea;
    public TapDetectView DecoTapArea;
    /// <summary>
    /// Shown whenever the tutorial is unfinished, otherwise it follows the pause flag; see
    /// OnPauseStateChanged.
    /// </summary>
    public Image ImagePauseBlocker;
    public Button BtnDebug;

    private IGameStateService GameStateService;
    private IDecisionManager DecisionManager;
    private INewsService NewsService;
    private IStructureService StructureService;
    private ICharacterService CharacterService;
    private IDecorationService DecorationService;
    private IRewardService RewardService;
    private ITranslationService TranslationService;
    private ITutorialService TutorialService;
    private ISaveService SaveService;

    /// <summary>
    /// Character statuses keyed by type id: 1 scientist, 2 capitalist, 3 citizen, matching the ids
    /// the click handlers use. Filled only in Init, so the click handlers depend on Init having
    /// run.
    /// </summary>
    private Dictionary<int, ICharacterStatus> _userCharacterDisplay;
    /// <summary>
    /// Set by PostInit only when the whole Canvas/SafeArea/EffectLayerContainer path exists;
    /// otherwise it stays null and the anchors keep their prefab parent.
    /// </summary>
    private Transform _effectLayerContainer;
    /// <summary>
    /// Set before the lookup, so the reparenting is tried at most once per instance, even when Init
    /// runs again or the lookup fails.
    /// </summary>
    private bool _isEffectPositionInited;
    /// <summary>
    /// The last animation state a character sound was played for, so the same cue is not replayed
    /// on every animation change.
    /// </summary>
    private CharacterAnimationIndex _animIndexForSfx;

    override public void Init()
    {
        base.Init();

        // The services are cached in fields; the handlers below read current values back from them
        // because the subscriptions pass no arguments.
        GameStateService = this.UserDataService.GameStateService;
        NewsService = UserDataService.NewsService;
        CharacterService = UserDataService.GetCharacterService();
        DecorationService = UserDataService.GetDecorationService();
        RewardService = UserDataService.GetRewardService();
        DecisionManager = UserDataService.GetDecisionManager();
        TranslationService = UserDataService.GetTranslationService();
        TutorialService = UserDataService.GetTutorialService();
        SaveService = UserDataService.GetSaveService();

        NewsHeadlineContainer.Init(NewsService, TranslationService);

        // Keys 1–3 are the character type ids that GetCharacterStatus and OnCharacterClicked use.
        _userCharacterDisplay = new Dictionary<int, ICharacterStatus>();
        _userCharacterDisplay.Add(1, GameStateService.GetCharacterStatus(1));
        _userCharacterDisplay.Add(2, GameStateService.GetCharacterStatus(2));
        _userCharacterDisplay.Add(3, GameStateService.GetCharacterStatus(3));

        // Each container is bound to the currently selected status object and to the shared cache
        // manager.
        Scientist.Init(CharacterService.ScientistSelected, ViewManager.CacheManager);
        Capitalist.Init(CharacterService.CapitalistSelected, ViewManager.CacheManager);
        Citizen.Init(CharacterService.CitizenSelected, ViewManager.CacheManager);

        PetContainer.Init(DecorationService.PetSelected, ViewManager.CacheManager);
        DecoContainer.Init(DecorationService.DecorationSelected, ViewManager.CacheManager);

        // Only show debug button when CheatMode is on
        BtnDebug.gameObject.SetActive(REDApplicationDetails.CurrentDetails.EnableCheat);

        // Threshold order is yellow, red, max; CarbonBarContainer classifies each later SetAmount
        // value into its State from these.
        CarbonBarContainer.Init(UserDataService.GeneralConfig.CarbonYellowPercentage,
                UserDataService.GeneralConfig.CarbonRedPercentage,
                UserDataService.GeneralConfig.CarbonMax);

        // Without a game state service nothing is subscribed and no initial sync runs, so the HUD
        // keeps its prefab values.
        if (GameStateService != null)
        {
            // Earlier subscriptions are dropped before this set is added.
            this.ClearDisposables();

            // Each subscription watches one property on the given source object and calls a
            // handler that takes no arguments; the handler reads the new value back from the
            // service itself.
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerGameFinish, OnTriggerGameFinish));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerEmergencyState, OnEmergencyStateTriggered));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService.ClimateStatus, () => GameStateService.ClimateStatus.CurrentSeason, OnSeasonChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService.PopulationStatus, () => GameStateService.PopulationStatus.Population, OnPopulationChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService.TreasuryStatus, () => GameStateService.TreasuryStatus.Treasury, OnTreasuryChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService.PopulationStatus, () => GameStateService.PopulationStatus.Growth, OnGrowthChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService.CarbonStatus, () => GameStateService.CarbonStatus.CarbonEmission, OnCarbonEmissionChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService.DateTimeStatus, () => GameStateService.DateTimeStatus.ElapsedMonths, OnMonthChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerOverPopState, OnOverPopStateTriggered));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerOverPopDeductionEffect, OnOverPopDeductionTriggered));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerCarbonGrowthDeductionEffect, OnCarbonGrowthDeductionTriggered));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerPetFartCarbon, OnTriggerPetCarbonEffect));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerPetEmitTreasury, OnTriggerPetTreasuryEffect));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerDecoEmitTreasury, OnTriggerDecorationTreasuryEffect));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerDecoEmitCarbon, OnTriggerDecorationCarbonEffect));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerHelpPanel, OnTriggerHelpPanel));
            AddDisposable(PropertyWeakSubscription.Subscribe(DecorationService, () => DecorationService.FloorSelected, OnFloorChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerBuildPanel, OnBuildPanelTriggered));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerRevertCarbon, OnRevertCarbonTriggered));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerScientistPenalty, OnTriggerScientistPenalty));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerCitizenPenalty, OnTriggerCitizenPenalty));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerCapitalistPenalty, OnTriggerCapitalistPenalty));
            // Fires on any change of the target; the handler ignores values of zero or less.
            AddDisposable(PropertyWeakSubscription.Subscribe(RewardService, () => RewardService.NextRewardTargetPopulation, OnNextRewardTargetPopulationReached));
            AddDisposable(PropertyWeakSubscription.Subscribe(GameStateService, () => GameStateService.TriggerGameStart, OnNewGameStarted));
            // All three characters share one handler, which looks at the animation states of all
            // three together, not just the one that changed.
            AddDisposable(PropertyWeakSubscription.Subscribe(CharacterService.ScientistSelected, () => CharacterService.ScientistSelected.TriggerAnimation, CharacterAnimationChange));
            AddDisposable(PropertyWeakSubscription.Subscribe(CharacterService.CapitalistSelected, () => CharacterService.CapitalistSelected.TriggerAnimation, CharacterAnimationChange));
            AddDisposable(PropertyWeakSubscription.Subscribe(CharacterService.CitizenSelected, () => CharacterService.CitizenSelected.TriggerAnimation, CharacterAnimationChange));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserDataService, () => UserDataService.IsPaused, OnPauseStateChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(SaveService, () => SaveService.TriggerResume, OnResumeGameFromSave));

            // The initial sync pushes current values into the HUD, music, floor and pause blocker.
            // The trigger-style handlers (penalties, pet and decoration effects, game finish) are
            // left out, so they react only to later changes. OnNewGameStarted is included, so
            // every Init resets the headlines and may show the start tutorial.
            OnEmergencyStateTriggered();
            OnSeasonChanged();
            OnPopulationChanged();
            OnGrowthChanged();
            OnTreasuryChanged();
            OnCarbonEmissionChanged();
            OnMonthChanged();
            OnFloorChanged();
            OnNewGameStarted();
            OnPauseStateChanged();
        }

        ImageGray.gameObject.SetActive(false);

        // Each tap forwards to DecorationService; whether the tap areas are active is decided on
        // each OnEnterView.
        PetTapArea.StartTap(TapOnPet);
        DecoTapArea.StartTap(TapOnDeco);

        // The anchors are moved a frame later by PostInit, not here.
        StartCoroutine(PostInit());
    }

    /// <summary>
    /// Because SetParent(..., true) keeps world position, the anchors are moved only after the
    /// end-of-frame wait, once their laid-out positions exist.
    /// </summary>
    IEnumerator PostInit()
    {
        yield return new WaitForEndOfFrame();
        //hack for adjust size after Prefab instantiate 
        if (!_isEffectPositionInited)
        {
            _isEffectPositionInited = true;

            // The lookup is by name along Canvas, SafeArea, EffectLayerContainer; a missing level
            // at any step leaves every anchor where it is, without an error.
            var canvasObject = GameObject.Find("Canvas");
            if (canvasObject != null)
            {
                var safeAreaTransform = canvasObject.transform.Find("SafeArea");
                if (safeAreaTransform != null)
                {
                    var effectLayerContainer = safeAreaTransform.transform.Find("EffectLayerContainer");
                    if (effectLayerContainer != null)
                    {
                        _effectLayerContainer = effectLayerContainer;
                        CarbonPenaltyEffectPosition.SetParent(_effectLayerContainer, true);
                        OverPopEffectPosition.SetParent(_effectLayerContainer, true);

                        DecoEffectPosition.SetParent(_effectLayerContainer, true);
                        PetEffectPosition.SetParent(_effectLayerContainer, true);

                        ScientistEffectPosition.SetParent(_effectLayerContainer, true);
                        CivilianEffectPosition.SetParent(_effectLayerContainer, true);
                        CapitalistEffectPosition.SetParent(_effectLayerContainer, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on every entry, so a pet or decoration selected while another view was open updates the
    /// tap areas here. Missing decoration data disables the area.
    /// </summary>
    override public void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);

        IDecorationData decoData = DecorationService.GetDecorationData(DecorationService.PetSelected.DecorationId);
        PetTapArea.gameObject.SetActive(decoData != null && decoData.HasActiveEffect);

        decoData = DecorationService.GetDecorationData(DecorationService.DecorationSelected.DecorationId);
        DecoTapArea.gameObject.SetActive(decoData != null && decoData.HasActiveEffect);
    }

    void TapOnPet(Vector2 pos)
    {
        DecorationService.TapPet();
    }

    void TapOnDeco (Vector2 pos)
    {
        DecorationService.TapDeco();
    }

    /// <summary>
    /// Chooses one sound category across all three characters, in the priority DecisionWaiting,
    /// Impatient, Angry, then Idle, and plays a sound only when the category changes. Example: the
    /// scientist enters DecisionWaiting and the excited sound plays. The capitalist then turns
    /// Impatient while the scientist still waits, so the first branch still matches and nothing
    /// plays. When nobody waits any longer, the impatient sound plays. Idle resets the category so
    /// the next wait plays again. With none of the four states present, the category stays as it
    /// was.
    /// </summary>
    void CharacterAnimationChange()
    {
        if (CharacterService.ScientistSelected.AnimIndex == CharacterAnimationIndex.DecisionWaiting
            || CharacterService.CapitalistSelected.AnimIndex == CharacterAnimationIndex.DecisionWaiting
            || CharacterService.CitizenSelected.AnimIndex == CharacterAnimationIndex.DecisionWaiting)
        {
            if (_animIndexForSfx != CharacterAnimationIndex.DecisionWaiting)
            {
                SoundManager.PlayCharacterExcited();
                _animIndexForSfx = CharacterAnimationIndex.DecisionWaiting;
            }
        }
        else if (CharacterService.ScientistSelected.AnimIndex == CharacterAnimationIndex.Impatient
            || CharacterService.CapitalistSelected.AnimIndex == CharacterAnimationIndex.Impatient
            || CharacterService.CitizenSelected.AnimIndex == CharacterAnimationIndex.Impatient)
        {
            if (_animIndexForSfx != CharacterAnimationIndex.Impatient)
            {
                SoundManager.PlayCharacterImpatient();
                _animIndexForSfx = CharacterAnimationIndex.Impatient;
            }
        }
        else if (CharacterService.ScientistSelected.AnimIndex == CharacterAnimationIndex.Angry
            || CharacterService.CapitalistSelected.AnimIndex == CharacterAnimationIndex.Angry
            || CharacterService.CitizenSelected.AnimIndex == CharacterAnimationIndex.Angry)
        {
            if (_animIndexForSfx != CharacterAnimationIndex.Angry)
            {
                SoundManager.PlayCharacterAngry();
                _animIndexForSfx = CharacterAnimationIndex.Angry;
            }
        }
        else if (CharacterService.ScientistSelected.AnimIndex == CharacterAnimationIndex.Idle
            || CharacterService.CapitalistSelected.AnimIndex == CharacterAnimationIndex.Idle
            || CharacterService.CitizenSelected.AnimIndex == CharacterAnimationIndex.Idle)
        {
            _animIndexForSfx = CharacterAnimationIndex.Idle;
        }
    }


    /// <summary>
    /// Called from Init and whenever TriggerGameStart changes.
    /// </summary>
    void OnNewGameStarted()
    {
        NewsHeadlineContainer.Reset();

        if (!TutorialService.HasTutorialFlag(TutorialFlag.GameStart))
        {
            ViewManager.ShowTutorialPopup(TutorialFlag.GameStart);
        }

        // Resets the flag that the growth, treasury and carbon handlers pass to their animations.
        EffectManager.IsPauseCarbonPenaltyEffect = false;

        // Replace with new translation when switching back from settings
        UpdateTranslateText();
    }

    void OnPopulationChanged()
    {
        PopulationContainer.AnimateNumberChange(GameStateService.PopulationStatus.Population, HUDElementView.ColorType.White, true);
    }

    void OnGrowthChanged()
    {
        GrowthContainer.AnimatePercentageChange(GameStateService.PopulationStatus.Growth, EffectManager.IsPauseCarbonPenaltyEffect);
    }

    void OnTreasuryChanged()
    {
        // The unit text is translated on each change, so a new language shows up with the next
        // treasury update.
        TreasuryContainer.AnimateGoldChange(GameStateService.TreasuryStatus.Treasury, UserDataService.GetTranslatedText(UITreasuryUnitKey), EffectManager.IsPauseCarbonPenaltyEffect);
    }

    public void OnCarbonEmissionChanged()
    {
        CarbonBarContainer.SetAmount(GameStateService.CarbonStatus.CarbonEmission);

        // The colour follows the bar state, so SetAmount must run first. High is red, Mid is
        // yellow, anything else is green.
        CarbonContainer.AnimateNumberChange(GameStateService.CarbonStatus.CarbonEmission,
                                            CarbonBarContainer.State == CarbonBarState.High ? HUDElementView.ColorType.Red :
                                                CarbonBarContainer.State == CarbonBarState.Mid ? HUDElementView.ColorType.Yellow :
                                                                                            HUDElementView.ColorType.Green,
                                            EffectManager.IsPauseCarbonPenaltyEffect);
    }

    /// <summary>
    /// Subscribed to ElapsedMonths but shows Month and Year; month 3, for example, looks up the key
    /// "UI_Month_3".
    /// </summary>
    public void OnMonthChanged()
    {
        int month = GameStateService.DateTimeStatus.Month;
        MonthContainer.AnimateMonthChange(UserDataService.GetTranslatedText(string.Format("UI_Month_{0}", month)));
        YearContainer.AnimateTextChange("{0}", GameStateService.DateTimeStatus.Year);
    }

    public void OnEmergencyStateTriggered()
    {
        // Music follows the emergency flag; the call from Init sets the right track on entry.
        SoundManager.SwitchBgm(GameStateService.TriggerEmergencyState);
    }

    public void OnOverPopStateTriggered()
    {
    }

    public void OnOverPopDeductionTriggered()
    {
        // The stored deduction is shown negated; a deduction of 5 appears as -5 growth at the
        // over-population anchor.
        var deduction = GameStateService.TriggerOverPopDeductionEffect;

        var effectObject = EffectManager.DisplayTextEffect(TextAnimation.Type.Growth,
                                                           -deduction,
                                                           null,
                                                           OverPopEffectPosition.transform.localPosition,
                                                           0f);
        AdjustEffectObjectSize(effectObject);
    }

    public void OnCarbonGrowthDeductionTriggered()
    {
        // Shown negated like the over-population deduction, through the carbon-penalty effect at
        // its own anchor.
        var deduction = GameStateService.TriggerCarbonGrowthDeductionEffect;
        var effectObject = EffectManager.DisplayCarbonPenaltyEffect(-deduction, CarbonPenaltyEffectPosition.transform.localPosition);
        AdjustEffectObjectSize(effectObject);
    }

    void OnTriggerPetCarbonEffect()
    {
        // Pet emissions are shown as the raw positive amount at the pet anchor; carbon text has no
        // unit, treasury text gets the translated unit.
        var carbon = GameStateService.TriggerPetFartCarbon;
        EffectManager.DisplayTextEffect(TextAnimation.Type.Carbon,
                                        carbon,
                                        null,
                                        PetEffectPosition.localPosition,
                                        0f);
    }

    void OnTriggerPetTreasuryEffect()
    {
        var treasury = GameStateService.TriggerPetEmitTreasury;
        EffectManager.DisplayTextEffect(TextAnimation.Type.Treasury,
                                        treasury,
                                        UserDataService.GetTranslatedText(UITreasuryUnitKey),
                                        PetEffectPosition.localPosition,
                                        0f);
    }

    void OnTriggerDecorationTreasuryEffect()
    {
        var treasury = GameStateService.TriggerDecoEmitTreasury;
        EffectManager.DisplayTextEffect(TextAnimation.Type.Treasury,
                                        treasury,
                                        UserDataService.GetTranslatedText(UITreasuryUnitKey),
                                        DecoEffectPosition.localPosition,
                                        0f);
    }

    void OnTriggerDecorationCarbonEffect()
    {
        // Uses the same pattern as the pet effects, but at the decoration anchor.
        var carbon = GameStateService.TriggerDecoEmitCarbon;
        EffectManager.DisplayTextEffect(TextAnimation.Type.Carbon,
                                        carbon,
                                        null,
                                        DecoEffectPosition.localPosition,
                                        0f);
    }

    void OnTriggerScientistPenalty()
    {
        // Character penalties use the pausable text effect and pass the value without negating it,
        // unlike the over-population and carbon-growth deductions. The scientist penalty is shown
        // as carbon at the scientist anchor.
        var deduction = GameStateService.TriggerScientistPenalty;

        Vector2 textOffset = new Vector2(0f, -50f);
        Vector2 effectPosition = textOffset + Scientist.GetComponent<RectTransform>().anchoredPosition;
        GameObject effectObject = EffectManager.DisplayPausableTextEffect(PausableTextAnimation.Type.Carbon,
                                                                          deduction,
                                                                          null,
                                                                          ScientistEffectPosition.localPosition,
                                                                          0f,
                                                                          3f);
        AdjustEffectObjectSize(effectObject);
    }

    void OnTriggerCitizenPenalty()
    {
        // The citizen penalty is shown as growth at the civilian anchor.
        var deduction = GameStateService.TriggerCitizenPenalty;

        Vector2 textOffset = new Vector2(0f, -50f);
        Vector2 effectPosition = textOffset + Citizen.GetComponent<RectTransform>().anchoredPosition;
        GameObject effectObject = EffectManager.DisplayPausableTextEffect(PausableTextAnimation.Type.Growth,
                                                                          deduction,
                                                                          null,
                                                                          CivilianEffectPosition.localPosition,
                                                                          0f,
                                                                          3f);
        AdjustEffectObjectSize(effectObject);
    }

    public void OnTriggerCapitalistPenalty()
    {
        // The capitalist penalty is shown as treasury with the translated unit at the capitalist
        // anchor.
        var deduction = GameStateService.TriggerCapitalistPenalty;
        Vector2 textOffset = new Vector2(0f, -50f);
        Vector2 effectPosition = textOffset + Capitalist.GetComponent<RectTransform>().anchoredPosition;
        GameObject effectObject = EffectManager.DisplayPausableTextEffect(PausableTextAnimation.Type.Treasury,
                                                                          deduction,
                                                                          UserDataService.GetTranslatedText(UITreasuryUnitKey),
                                                                          CapitalistEffectPosition.localPosition,
                                                                          0f,
                                                                          3f);
        AdjustEffectObjectSize(effectObject);
    }

    public void OnSeasonChanged()
    {
        // The same season drives both the orb and the month readout's sprite; Init calls this once
        // so both match on entry.
        OrbSeasonalObject.SetSeason(GameStateService.ClimateStatus.CurrentSeason, 0.0f, true);
        MonthContainer.SetSeasonSprite(GameStateService.ClimateStatus.CurrentSeason);
    }

    public void OnFloorChanged()
    {
        // A null sprite name, or a name the game atlas lacks, leaves the current floor image
        // unchanged.
        string floorSpriteName = DecorationService.GetSelectedFloorSpriteName();
        if (floorSpriteName != null)
        {
            Sprite floorSprite = ViewManager.GetGameAtlas().GetSprite(floorSpriteName);
            if (floorSprite != null)
            {
                ImageFloor.sprite = floorSprite;
                // Resizes the image to the new sprite's own pixel size, since floor sprites may
                // differ in size.
                ImageFloor.SetNativeSize();
            }
        }
    }

    public void OnNextRewardTargetPopulationReached()
    {
        // Only positive targets are announced; zero or a negative value shows nothing.
        if (RewardService.NextRewardTargetPopulation > 0)
        {
            RewardInfoNotifyContainer.ShowEffect(RewardService.NextRewardTargetPopulation);
        }
    }

    public void OnScientistClicked()
    {
        // Opens a decision only when the cached status allows one; otherwise the character plays
        // its thinking animation instead.
        if (_userCharacterDisplay[1].CanStartDecision())
        {
            OnCharacterClicked(1);
        }
        else
        {
            //Play think animation
            UserDataService.GetCharacterService().CharacterPlayThinkingAnimation(1);
        }
    }

    public void OnCivilianClicked()
    {
        if (_userCharacterDisplay[3].CanStartDecision())
        {
            OnCharacterClicked(3);
        }
        else
        {
            //Play think animation
            UserDataService.GetCharacterService().CharacterPlayThinkingAnimation(3);
        }
    }

    public void OnCapitalistClicked()
    {
        if (_userCharacterDisplay[2].CanStartDecision())
        {
            OnCharacterClicked(2);
        }
        else
        {
            //Play think animation
            UserDataService.GetCharacterService().CharacterPlayThinkingAnimation(2);
        }
    }

    void OnCharacterClicked(int characterTypeId)
    {
        // The click sound plays even when no decision is produced.
        SoundManager.PlayButtonCharacter();

        DecisionData decisionData = DecisionManager.GenerateDecision(characterTypeId);
        // With no decision generated, the view stays where it is.
        if (decisionData == null)
        {
            return;
        }

        // A mismatch is only logged; navigation still goes ahead with the clicked character's id.
        if (DecisionManager.GetDecision(decisionData.DecisionId).CharacterTypeId != characterTypeId)
        {
            LogService.LogError("Error: decision generated belongs to different character type", 1);
        }

        // Character loop sounds are stopped before leaving, so they do not carry over into the
        // decision view.
        SoundManager.StopCharacterAngry();
        SoundManager.StopCharacterExcited();
        SoundManager.StopCharacterImpatient();
        ViewManager.GoToDecisionView(characterTypeId, decisionData, false);
    }

    public void OnTriggerGameFinish()
    {
        ViewManager.GoToEndGameAnimationView(ImageGray);
    }

    public void OnTriggerHelpPanel()
    {
        ViewManager.ShowTutorialPanelPopup(true);
    }

    public void OnBuildPanelTriggered()
    {
        ViewManager.GoToBuildStructureView();
    }

    public void OnPauseClicked()
    {
        // Pausing is refused until the tutorial's Finish flag is set.
        if (!UserDataService.GetTutorialService().HasTutorialFlag(TutorialFlag.Finish))
        {
            return;
        }

        SoundManager.PlayButtonPause();
        ViewManager.GoToPauseView();
    }

    public void OnMailClicked()
    {
        SoundManager.PlayCollectMail();
        ViewManager.GoToMailView();
    }

    public void OnNewsClicked()
    {
        ViewManager.GoToNewsView();
    }

    public void OnDebugClicked()
    {
        ViewManager.GoToDebugView();
    }

    public void OnBuildStructureClicked()
    {
        ViewManager.GoToBuildStructureView();
    }

    override public void OnLeaveView()
    {
        // The overlay is hidden before the base leave logic runs, and the subscriptions are
        // dropped after it.
        ImageGray.gameObject.SetActive(false);
        base.OnLeaveView();

        ClearDisposables();
    }

    public void UpdateDebugCharacterText(Text uiText, ICharacterStatus userCharacter)
    {
        // Format slots: {0} is the state name, {1} the remaining countdown and {2} the colour.
        // DecisionReady is lime, Dead red, Impatient yellow, Answered orange, and any other state
        // cyan.
        uiText.text = string.Format("State:\n<color=\"{2}\">{0}</color>\nCountdown: {1}", userCharacter.State.ToString(), userCharacter.RemainCountdown,
                                     userCharacter.State == CharacterState.DecisionReady ? "lime"
                                    : userCharacter.State == CharacterState.Dead ? "red"
                                    : userCharacter.State == CharacterState.Impatient ? "yellow"
                                    : userCharacter.State == CharacterState.Answered ? "orange"
                                    : "cyan"); 
    }

    public void OnPauseStateChanged()
    {
        // Before the tutorial finishes, the blocker stays on whatever the pause flag says.
        if (!TutorialService.HasTutorialFlag(TutorialFlag.Finish))
        {
            ImagePauseBlocker.gameObject.SetActive(true);
        }
        else
        {
            ImagePauseBlocker.gameObject.SetActive(UserDataService.IsPaused);
        }
    }

    public void OnRevertCarbonTriggered() 
    {
        // The offer needs both the one-shot flag and an available "InGame" ad; if either is
        // missing nothing happens.
        if(!GameStateService.CanPlayVideoInCarbon || !ViewManager.AdsService.HasAds("InGame"))
        {
            return;
        }

        // The flag is cleared before the popup opens, so later triggers in the same game do not
        // offer the video again.
        GameStateService.CanPlayVideoInCarbon = false;

        // The game stays paused while the popup is open and resumes in the callback whatever the
        // answer is.
        UserDataService.Pause(true);
        ViewManager.ShowRevertPopup("Carbon", (index)=>
        {
            if(index == Popup.CallBackIndex.Yes)
            {
                // Accepting lowers the accumulated emission by the configured amount; for example,
                // 120 with a reduction of 30 leaves 90.
                UserDataService.GameStateService.CarbonStatus.AccumulatedCarbonEmission -= UserDataService.GeneralConfig.VideoCarbonReduction;
                // Clearing the flag reaches OnEmergencyStateTriggered through the Init
                // subscription, which switches the music back.
                UserDataService.GameStateService.TriggerEmergencyState = false;
            }

            UserDataService.Pause(false);
        });

    }

    public void OnResumeGameFromSave()
    {
        // The subscription also fires when the flag changes back, so only a true flag acts.
        if (SaveService.TriggerResume)
        {
            // Restore priority is the build panel first, then an open decision (with its
            // bought-tip state), then a shown outcome, and otherwise the pause view.
            if (GameStateService.TriggerBuildPanel)
            {
                ViewManager.GoToBuildStructureView();
            }
            else if (SaveService.CurrentDecisionData != null &&
                     SaveService.CurrentDecisionData.IsShowDecision)
            {
                ViewManager.GoToDecisionView(SaveService.CurrentDecisionData.CharacterTypeId,
                                             SaveService.CurrentDecisionData,
                                             SaveService.CurrentDecisionData.IsBoughtTip);
            }
            else if (SaveService.CurrentDecisionData != null &&
                     SaveService.CurrentDecisionData.IsShowOutcome)
            {
                ViewManager.GoToDecisionResultView(SaveService.CurrentDecisionData, SaveService.CurrentDecisionData.ChosenOutcomeType);
            }
            else
            {
                ViewManager.GoToPauseView();
            }

            // Tells the save service the resume has been handled.
            SaveService.OnResumeGameFinished();
        }
    }

    void AdjustEffectObjectSize( GameObject effectObject)
    {
        if (effectObject == null) return;
    }
}
