/*
 * Runs the decision popup that a character raises. OnEnterView reads the character id, the
 * DecisionData and the bought-tip flag from its parameters. It fills in the translated texts and
 * sets up either Yes/No or Plan A/B controls by comparing the treasury with the decision's cost,
 * and can swap the paid choice for an ad-funded one. Answer buttons pass the choice to
 * DecisionManager and open the result view. Buying a tip, with gems or by watching an ad, reopens
 * the view with the tip flag set so the tip panel shows. Init must run before OnEnterView, because
 * every service is cached there, and the game stays paused from entry until OnLeaveView.
 */
using UnityEngine;
using DG.Tweening;
using RED.Models;
using UnityEngine.UI;
using RED.Service;
using System;
using System.Collections.Generic;

public class DecisionView : DefaultView
{
    /// <summary>
    /// Translation key templates. The decision id fills the {0} slot, so decision 7 asks for the
    /// text under "Decision_DecisionText_7".
    /// </summary>
    private const string DecisionTextKey = "Decision_DecisionText_{0}";
	private const string DecisionQuestionKey = "Decision_DecisionTitle_{0}";
    private const string DecisionPlanATextKey = "Decision_PlanA_{0}";
    private const string DecisionPlanBTextKey = "Decision_PlanB_{0}";

    public Text TextQuestion;
    public Text TextDescription;
    public Button ButtonTip;
    public RectTransform TipsContainer;

    /// <summary>
    /// Tip rows are indexed by DecisionTipTypeIndex values, so each array needs an element at
    /// positions 1 (Growth), 2 (Treasury) and 3 (Population).
    /// </summary>
    public DecisionTipElementView[] NoEffectList;
    public DecisionTipElementView[] YesEffectList;

    public Image ImageBubbleArrow;
    public Image ImageTipGem;
    public Image ImageTipBought;
    public Button BtnAdsTip;

    /// <summary>
    /// Parameter keys for OnEnterView. When the character id key is present, the other two keys
    /// must be present too, with an int, a DecisionData and a bool.
    /// </summary>
    public const string ParamCharacterTypeIdKey = "character_type_id";
    public const string ParamDecisionDataKey = "decision_data";
    public const string ParamBoughtTipKey = "bought_tip";

    private IDecisionManager DecisionManager;
    private DecisionData _decisionData;
    private int _characterTypeId;
    private bool _boughtTip;

    private IGameStateService GameStateService;
    private ICharacterService CharacterService;
    private ITutorialService TutorialService;
    private IStatService StatService;
    private ITranslationService TranslationService;
    private ITreasuryStatus _treasuryStatus;

    public UIAnimation UIAnimation;
    public CostButton BtnAdsDecision;

    [Header("DecisionView")]
    public DecisionRequirementContainer RequirementContainer;
    public Button BtnYes; 
    public Image ImageYesButtonBlock;

    [Header("DecisionABView")]
    public DecisionABContainer ABContainer;

    public Text TextAdBtnFree;
    public Text TextAdBtnFreePaidUser;
    public Image ImageAdTipFree;
    public Image ImageAdTipFreePaidUser;

    /// <summary>
    /// Order in which ApplyTipInfo fills the tip rows: Growth, then Population, then Treasury.
    /// </summary>
    private readonly int[] CharacterEffectOrder = { (int) DecisionTipTypeIndex.Growth, (int) DecisionTipTypeIndex.Population, (int)DecisionTipTypeIndex.Treasury};

    /// <summary>
    /// Whether the tip panel is expanded. PlayTipAnimation reads it to pick grow or shrink, and
    /// OnTipClicked toggles it.
    /// </summary>
    private bool _isTipShowing;
	private SpriteAtlas _UIAtlas;

    /// <summary>
    /// The running tip scale tween, kept so that a new one can kill it first.
    /// </summary>
    private Sequence _sequence;
	
	/// <summary>
	/// Keys of the outcome-effect dictionaries, also used as indexes into the tip row arrays.
	/// </summary>
	private enum DecisionTipTypeIndex{ Carbon = 0, Growth = 1, Treasury = 2, Population = 3 };

    public override void Init()
    {
        base.Init();

        // These services are cached once here, so OnEnterView and the click handlers rely on Init
        // having run after the view manager was set.
        GameStateService = UserDataService.GameStateService;
        DecisionManager = UserDataService.GetDecisionManager();
        CharacterService = UserDataService.GetCharacterService();
        TutorialService = UserDataService.GetTutorialService();
        StatService = UserDataService.GetStatService();
        TranslationService = UserDataService.GetTranslationService();
        _treasuryStatus = UserDataService.GameStateService.TreasuryStatus;

        // Both tip row arrays get the same UI atlas before any effect is applied to them.
        foreach(DecisionTipElementView element in NoEffectList)
        {
            element.Init(ViewManager.GetUIAtlas());
        }

        foreach(DecisionTipElementView element in YesEffectList)
        {
            element.Init(ViewManager.GetUIAtlas());
        }
		
		_UIAtlas = ViewManager.GetUIAtlas();
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        // Pauses the game while the popup is open. OnLeaveView resumes it.
        UserDataService.Pause(true);
        SoundManager.PlayOpenDecisionPopup();
        
        //Decide TextQuestion and TextDescription
        if(param != null && param.ContainsKey(ParamCharacterTypeIdKey))
        {
            // These direct indexer reads and casts throw if either of the other two keys is
            // missing or holds the wrong type. When the character id key is absent, all three
            // fields keep their values from the previous entry.
            _characterTypeId = (int) param[ParamCharacterTypeIdKey];
            _decisionData = (DecisionData) param[ParamDecisionDataKey];
            _boughtTip = (bool) param[ParamBoughtTipKey];

            // A null decision skips the text and button setup below. The tip, arrow and
            // bookkeeping steps still run.
            Decision decision = DecisionManager.GetDecision(_decisionData.DecisionId);

            if(decision != null)
            {
                TextQuestion.text = UserDataService.GetTranslatedText(
                    string.Format(DecisionQuestionKey, decision.DecisionId));
                TextDescription.text = UserDataService.GetTranslatedText(
                    string.Format(DecisionTextKey, decision.DecisionId));
                    
            	// The gem tip button is offered only when Chance is exactly 0. Decisions with a
            	// success chance show that chance instead.
            	ButtonTip.gameObject.SetActive(decision.Chance == 0f);

                switch(decision.Type)
                {
                    case DecisionType.AB:
                        if(ABContainer != null)
                        {
                            // The A/B layout reuses the same id with separate Plan A and Plan B
                            // keys.
                            ABContainer.TextA.text = UserDataService.GetTranslatedText(string.Format(DecisionPlanATextKey, decision.DecisionId));
                            ABContainer.TextB.text = UserDataService.GetTranslatedText(string.Format(DecisionPlanBTextKey, decision.DecisionId));

                            // "{0:n0}" adds group separators, so a requirement of 1500 shows as
                            // "1,500" followed by the translated treasury unit.
                            ABContainer.TextTreasuryCost.text = string.Format("{0:n0}{1}", decision.RequirementTreasury,UserDataService.GetTranslatedText(UITreasuryUnitKey) );
                            // Plan A is always free and enabled. Plan B costs the requirement and
                            // is enabled only if the treasury covers it, so a treasury of 800
                            // against a cost of 1000 disables it.
                            ABContainer.BtnPlanA.Set(0, null, true);
                            ABContainer.BtnPlanB.Set(decision.RequirementTreasury, UserDataService.GetTranslatedText(UITreasuryUnitKey), _treasuryStatus.Treasury >= decision.RequirementTreasury);
                            ABContainer.BtnPlanB.gameObject.SetActive(true);
                        }
                        // A/B decisions never use the Yes-button block overlay.
                        ImageYesButtonBlock.gameObject.SetActive(false);
                        break;
                    case DecisionType.YesNo:
                    default:
                        if(RequirementContainer != null)
                        {
                            // The requirement panel appears if there is a cost or a chance, and
                            // each sub-panel only for its own value. A chance of 0.35 shows as
                            // "35%" after rounding 35 to an int.
                            RequirementContainer.gameObject.SetActive(decision.RequirementTreasury > 0 || decision.Chance > 0);
                            RequirementContainer.CostContainer.SetActive(decision.RequirementTreasury > 0);
                            RequirementContainer.SuccessChanceContainer.SetActive(decision.Chance > 0);

                            RequirementContainer.TextSuccessChance.text = string.Format("{0}%", Mathf.RoundToInt(decision.Chance * 100f));
                            RequirementContainer.TextTreasuryCost.text = string.Format("{0:n0}{1}", decision.RequirementTreasury, UserDataService.GetTranslatedText(UITreasuryUnitKey));
                        }

                        BtnYes.gameObject.SetActive(true);
                        // The overlay covers Yes when funds fall short, for example a treasury of
                        // 800 under a cost of 1000.
                        ImageYesButtonBlock.gameObject.SetActive(_treasuryStatus.Treasury < decision.RequirementTreasury);
                        break;
                }

            }

            // When the player cannot pay but an in-game ad is available, the paid choice is
            // swapped for an ad-funded one at the same displayed cost.
            if(decision != null && _treasuryStatus.Treasury < decision.RequirementTreasury && GameStateService.CanPlayVideoInDecision && ViewManager.AdsService.HasAds("InGame"))
            {
                // Only the paid option is hidden: Plan B for A/B, and Yes plus its overlay for
                // Yes/No. Plan A or No stays available.
                switch(decision.Type)
                {
                    case DecisionType.AB:
                        if(ABContainer != null)
                        {
                            ABContainer.BtnPlanB.gameObject.SetActive(false); 
                        }
                        break;
                    default:
                        BtnYes.gameObject.SetActive(false);
                        ImageYesButtonBlock.gameObject.SetActive(false);
                        break;
                }

                BtnAdsDecision.gameObject.SetActive(true);
                // The ad button shows the decision's cost and is always enabled. Answering through
                // it goes to OnOkClicked with isFree set.
                BtnAdsDecision.Set(decision.RequirementTreasury, UserDataService.GetTranslatedText(UITreasuryUnitKey), true);
            }
            else
            {
                // Hidden whenever funds suffice, the decision video was used, no ad is loaded, or
                // the decision is null.
                BtnAdsDecision.gameObject.SetActive(false);
            }
	
            
            //Decide TipsContainer
            if(_boughtTip)
            {
                // With a bought tip, both outcome lists are drawn now, and no ad tip is needed.
                ApplyTipInfo(YesEffectList, _decisionData.YesResultEffects);
                ApplyTipInfo(NoEffectList, _decisionData.NoResultEffects);
                BtnAdsTip.gameObject.SetActive(false);
            }
            else
            {
                // The ad tip is considered only where the gem tip button is active, meaning Chance
                // is 0.
                if(ButtonTip.gameObject.activeSelf)
                {
                    // This test ignores ad availability for the decision ad. So whenever funds are
                    // short and the decision video is allowed, the ad tip stays hidden even if the
                    // decision ad button was not shown.
                    if(decision == null || _treasuryStatus.Treasury >= decision.RequirementTreasury || !GameStateService.CanPlayVideoInDecision)
                    {
                        if(GameStateService.CanPlayVideoInTip && ViewManager.AdsService.HasAds("InGame"))
                        {
                            BtnAdsTip.gameObject.SetActive(true);
                            // The ad tip replaces the gem tip button rather than sitting beside
                            // it.
                            ButtonTip.gameObject.SetActive(false);
                        }
                        else
                        {
                            BtnAdsTip.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        BtnAdsTip.gameObject.SetActive(false);
                    }
                }
                else
                {
                    BtnAdsTip.gameObject.SetActive(false);
                }
            }      

            // The tip panel and the bought marker appear only after a purchase. Until then the gem
            // cost icon shows.
            TipsContainer.gameObject.SetActive(_boughtTip);
            ImageTipBought.gameObject.SetActive(_boughtTip);
            ImageTipGem.gameObject.SetActive(!_boughtTip);

            //Decide ImageBubbleArrow
            switch(_characterTypeId)
            {
                case (int) CharacterType.Environmentalist:
                    ImageBubbleArrow.transform.localPosition = 
                        new Vector3(-165f, ImageBubbleArrow.transform.localPosition.y, 0.0f);
                    break;
                case (int)CharacterType.Businessman:
                    ImageBubbleArrow.transform.localPosition = 
                        new Vector3(0f, ImageBubbleArrow.transform.localPosition.y, 0.0f);
                    break;
                case (int)CharacterType.Activist:
                    ImageBubbleArrow.transform.localPosition = 
                        new Vector3(165f, ImageBubbleArrow.transform.localPosition.y, 0.0f);
                    break;
            }
            
            //Mark character as showing decision
            CharacterService.CharacterDecisionShowing(_characterTypeId);
            _decisionData.IsShowDecision = true;
            _decisionData.IsBoughtTip = _boughtTip;
        }

        UpdateTranslateText();

        // A first opening plays the show animation and then raises the decision tutorial popup if
        // its flag is not yet set. Re-entering with a bought tip skips the show animation and
        // expands the tips straight away.
        if(!_boughtTip)
        {
            UIAnimation.PlayShowAnimation(delegate(){
                if(!TutorialService.HasTutorialFlag(TutorialFlag.Decision))
                {
                    ViewManager.ShowTutorialPopup(TutorialFlag.Decision);
                }
            }, 0f);
        }
        else
        {
            _isTipShowing = true;
            PlayTipAnimation();
        }

        // "ZH" and "CH" get larger font sizes. Every other language code uses the "ENG" sizes.
        switch(TranslationService.Language)
        {
            case "ZH":
            case "CH":
                TextQuestion.fontSize = 33;
                TextDescription.fontSize = 24;
                break;
            case "ENG":
            default:
                TextQuestion.fontSize = 30;
                TextDescription.fontSize = 20;
            break;
        }
		
		// Paying users see the "free" variants of the ad text and icon, and non-paying users the
		// plain ones, so exactly one of each pair is active.
		bool hasPaidAcc = UserDataService.GetStatService().IsPayUser();
		TextAdBtnFree.gameObject.SetActive(!hasPaidAcc);
		TextAdBtnFreePaidUser.gameObject.SetActive(hasPaidAcc);
		ImageAdTipFree.gameObject.SetActive(!hasPaidAcc);
		ImageAdTipFreePaidUser.gameObject.SetActive(hasPaidAcc);
		
		if (hasPaidAcc)
		{
			Sprite sprite = null;
			// The icon sprite is picked by language code, and unknown codes fall back to the "_en"
			// sprite. SetNativeSize then resizes the image to that sprite.
			switch(TranslationService.Language)
			{
				case "ZH":
					sprite = _UIAtlas.GetSprite("free_tip_icon_tc");
					break;
				case "CH":
					sprite = _UIAtlas.GetSprite("free_tip_icon_sc");
					break;
				default:
				case "ENG":
					sprite = _UIAtlas.GetSprite("free_tip_icon_en");
					break;
			}
			
			ImageAdTipFreePaidUser.sprite = sprite;
			ImageAdTipFreePaidUser.SetNativeSize();
		}
    }

    /// <summary>
    /// Fills one outcome list (yes or no) from an effect dictionary keyed by DecisionTipTypeIndex.
    /// Growth and Population share a display: exactly one of their two rows is shown, chosen by the
    /// EffectType stored under the Population key.
    /// </summary>
    private void ApplyTipInfo(DecisionTipElementView[] uiElements, Dictionary<int, DecisionOutcomeData> effects)
    {
        //Clear all outcome effect
        foreach(DecisionTipElementView element in uiElements)
        {
            // Every row is reset first, so effects from an earlier decision never linger. Null
            // rows are skipped here, but rows 1 and 3 are indexed without a check below.
            if(element != null)
            {
                element.SetEffect(null);
            }
        }
        
        // Growth or Population only show one of them
        if(effects.ContainsKey((int) DecisionTipTypeIndex.Population))
        {
            switch(effects[(int) DecisionTipTypeIndex.Population].EffectType)
            {
                case DecisionType.DecisionTypeGrowth:
                case DecisionType.DecisionTypeGrowth1:
                    uiElements[(int)DecisionTipTypeIndex.Growth].gameObject.SetActive(true);
                    uiElements[(int)DecisionTipTypeIndex.Population].gameObject.SetActive(false);
                    break;
                case DecisionType.DecisionTypePopulation:
                    uiElements[(int)DecisionTipTypeIndex.Growth].gameObject.SetActive(false);
                    uiElements[(int)DecisionTipTypeIndex.Population].gameObject.SetActive(true);
                    break;
            }
        }
        else
        {
            // Without a Population entry, the Growth row is shown by default.
            uiElements[(int)DecisionTipTypeIndex.Growth].gameObject.SetActive(true);
            uiElements[(int)DecisionTipTypeIndex.Population].gameObject.SetActive(false);
        }
        
        foreach(int effectKey in CharacterEffectOrder)
        {
            // For a Population entry, the slot follows its EffectType. If that type matches none
            // of the listed cases, the index stays 0.
            int uiElementIndex = 0;

            if(effects.ContainsKey(effectKey))
            {
                DecisionOutcomeData outcomeData = effects[effectKey];
                switch(effectKey)
                {
                    case (int)DecisionTipTypeIndex.Growth:
                        uiElementIndex = 0;
                        uiElements[uiElementIndex].SetEffect(outcomeData);
                        break;
                    case (int)DecisionTipTypeIndex.Population:
                        switch(effects[(int)DecisionTipTypeIndex.Population].EffectType)
                        {
                            case DecisionType.DecisionTypeGrowth:
                            case DecisionType.DecisionTypeGrowth1:
                                uiElementIndex = (int)DecisionTipTypeIndex.Growth;
                                break;
                            case DecisionType.DecisionTypePopulation:
                                uiElementIndex = (int)DecisionTipTypeIndex.Population;
                                break;
                        }
                        uiElements[uiElementIndex].SetEffect(outcomeData);
                        break;
                    case (int)DecisionTipTypeIndex.Treasury:
                        uiElementIndex = (int)DecisionTipTypeIndex.Treasury;
                        uiElements[uiElementIndex].SetEffect(outcomeData);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Answers "OK". isFree is true when the answer was paid for by an ad. Clicks are ignored while
    /// the show animation plays.
    /// </summary>
    public void OnOkClicked(bool isFree)
    {
        if(UIAnimation.IsPlaying)
        {
            return;
        }

		SoundManager.PlayDecisionYes();
		
        _decisionData.IsAnsweredFree = isFree;
        // The answer is recorded before moving to the result view, and GetDecisionsMadeCount below
        // is read after this call.
        DecisionManager.AnswerDecision(_decisionData, DecisionOutcomeType.OK, isFree);
        ViewManager.GoToDecisionResultView(_decisionData, DecisionOutcomeType.OK);

        // The first answer ever, Yes or No, sets the DecisionChoose flag and logs which intro step
        // was taken. Later answers skip this.
        if(!TutorialService.HasTutorialFlag(TutorialFlag.DecisionChoose))
        {
            TutorialService.SetTutorialFlag(TutorialFlag.DecisionChoose);
            StatService.LogStat(StatType.nux_step_014_decision_intro_ok);
        }

        // In the first game only, the second-decision step is logged once, when the made count
        // equals exactly 2.
        if(TutorialService.IsFirstGame && !TutorialService.HasTutorialFlag(TutorialFlag.SecondDecision) &&
            GameStateService.GetDecisionsMadeCount() == 2)
        {
            TutorialService.SetTutorialFlag(TutorialFlag.SecondDecision);
            StatService.LogStat(StatType.nux_step_024_decision_2);
        }
        // Cleared last, after navigation and tutorial logging have used the data.
        _decisionData.IsShowDecision = false;
    }

    public void OnNoClicked()
    {
        if(UIAnimation.IsPlaying)
        {
            return;
        }

		SoundManager.PlayDecisionNo();
		
        // A "No" answer is never marked free.
        DecisionManager.AnswerDecision(_decisionData, DecisionOutcomeType.NO, false);
        ViewManager.GoToDecisionResultView(_decisionData, DecisionOutcomeType.NO);

        if(!TutorialService.HasTutorialFlag(TutorialFlag.DecisionChoose))
        {
            TutorialService.SetTutorialFlag(TutorialFlag.DecisionChoose);
            StatService.LogStat(StatType.nux_step_015_decision_intro_no);
        }

        if(TutorialService.IsFirstGame && !TutorialService.HasTutorialFlag(TutorialFlag.SecondDecision) &&
            GameStateService.GetDecisionsMadeCount() == 2)
        {
            TutorialService.SetTutorialFlag(TutorialFlag.SecondDecision);
            StatService.LogStat(StatType.nux_step_024_decision_2);
        }
        _decisionData.IsShowDecision = false;
    }

    /// <summary>
    /// Before purchase, asks to buy a tip. Afterwards the same button toggles the tip panel.
    /// </summary>
    public void OnTipClicked()
    {
        if(UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonTip();
        if(!_boughtTip)
        {
            ViewManager.ShowBuyTipPopup(delegate(Popup.CallBackIndex ans){
                if(ans == Popup.CallBackIndex.Yes)
                {
                    SoundManager.PlaySpendGem();
                    // Yes spends the tip's gem cost and reopens the decision view with boughtTip
                    // true, which draws the tips. No reopens it unchanged.
                    UserDataService.SpendGem(UserDataService.GetTipGemCost());
                    ViewManager.GoToDecisionView(_characterTypeId, _decisionData, true);

                    // The first tip purchase is logged once, guarded by a stat flag.
                    if(!StatService.HasStatFlag(StatFlag.FirstBuyTip))
                    {
                        StatService.SetStatFlag(StatFlag.FirstBuyTip);
                        StatService.LogStat(StatType.first_tip);
                    }
                }
                else
                {
                    ViewManager.GoToDecisionView(_characterTypeId, _decisionData, false);
                    SoundManager.PlayButtonNo();
                }
            }, false);
        }
        else
        {
            // The panel is already filled, so only the show/hide animation runs.
            _isTipShowing = !_isTipShowing;
            PlayTipAnimation();
        }
    }

    public void OnAdsTipClick()
    {
        if(UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonTip();
        // Paying users get the tip at once, with no video popup.
        if(UserDataService.GetStatService().IsPayUser())
        {
            // Clearing this flag stops OnEnterView from offering the ad tip again.
            GameStateService.CanPlayVideoInTip = false;
            ViewManager.GoToDecisionView(_characterTypeId, _decisionData, true);
        }
        else
        {
            ViewManager.ShowWatchVideoPopup(delegate(Popup.CallBackIndex ans){
                if(ans == Popup.CallBackIndex.Yes)
                {
                    GameStateService.CanPlayVideoInTip = false;
                    ViewManager.GoToDecisionView(_characterTypeId, _decisionData, true);
                }
                else
                {
                    ViewManager.GoToDecisionView(_characterTypeId, _decisionData, false);
                    SoundManager.PlayButtonNo();
                }
            }, true);
        }
    }

    /// <summary>
    /// Answers OK for free in return for an ad. This handler has no animation guard.
    /// </summary>
    public void OnBtnAdsDecisionClick()
    {
        if(UserDataService.GetStatService().IsPayUser())
        {
            GameStateService.CanPlayVideoInDecision = false;
            OnOkClicked(true);
        }
        else
        {
            // For non-paying users, declining the first popup does nothing, and the decision stays
            // open.
            ViewManager.ShowNoCoinVideoPopup(delegate(Popup.CallBackIndex index) {
                if(index == Popup.CallBackIndex.Yes)
                {
                    // Game audio is paused for the ad and resumed in the finish popup's callback.
                    SoundManager.PauseGame(true, true);
                    // Shared with the finish popup. The ad's completion callback sets
                    // HasAdFinished on it.
                    AdStatus adStatus = new AdStatus();
                    StatService.LogStat(StatType.ironsource_ad_start);
                    ViewManager.AdsService.PlayAd("InGame", delegate(bool ans) {
                        adStatus.HasAdFinished = true;
                        StatService.LogStat(StatType.ironsource_ad_finish);
                    });

                    // Whatever button closes the finish popup, the decision is answered OK as free
                    // and the decision video is used up.
                    ViewManager.ShowVideoFinishInGamePopup(adStatus, delegate(Popup.CallBackIndex index2) {
                        SoundManager.PauseGame(false, false);
                        OnOkClicked(true);
                        GameStateService.CanPlayVideoInDecision = false;
                    });
                }
            });
        }
    }

    /// <summary>
    /// Animates the tip panel's scale by _isTipShowing. Showing snaps to 0, holds for 0.2s, grows
    /// to 1.1 over 0.2s and settles at 1 over 0.05s, 0.45s in all. Hiding snaps to 1, shrinks to
    /// 0.4 over 0.25s and snaps to 0.
    /// </summary>
    public void PlayTipAnimation()
    {
        if(_sequence != null && _sequence.IsPlaying())
        {
            // Kill(true) completes the running tween, so the new sequence starts from a final
            // scale rather than a midway one.
            _sequence.Kill(true);
        }

        _sequence = DOTween.Sequence();
        if(_isTipShowing)
        {
            _sequence.Append(TipsContainer.DOScale(0f, 0f)); //position correction 

            // Tweening from 0 to 0 acts as a 0.2s delay before the grow.
            _sequence.Append(TipsContainer.DOScale(0f, 0.2f));
            _sequence.Append(TipsContainer.DOScale(1.1f, 0.2f));
            _sequence.Append(TipsContainer.DOScale(1f, 0.05f));
        }
        else
        {
            _sequence.Append(TipsContainer.DOScale(1f, 0f));

            _sequence.Append(TipsContainer.DOScale(0.4f, 0.25f));
            _sequence.Append(TipsContainer.DOScale(0f, 0f));
        }
        _sequence.Play();
    }

    public override void OnLeaveView()
    {
        base.OnLeaveView();

        // Ends the pause started in OnEnterView.
        UserDataService.Pause(false);
    }
}
