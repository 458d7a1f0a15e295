/*
 * Runs the popup that shows the outcome of a yes or no decision. Init gives each result row a
 * fixed effect type, using one character order. OnEnterView pauses the game and reads the decision
 * and outcome from its parameters. It fills one row per character from the chosen result effects
 * and marks the decision data as showing its outcome. It then plays a timed sequence that reveals
 * each row with a sound and a character reaction, while a blocker stops input. OnOkClicked, which
 * Back also uses, is ignored while any animation plays. Otherwise it closes the view, handles
 * tutorial flags and clears the outcome state.
 */
using RED.Models;
using System.Collections.Generic;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DecisionResultView : DefaultView
{
	public const float ANIMATION_START_DELAY = 0.2f;

	/// <summary>
	/// Callers must supply both keys in the parameters given to OnEnterView; a missing key throws
	/// when the value is read.
	/// </summary>
	public const string ParamDecisionDataKey = "decision_data_key";
	public const string ParamOutcomeTypeKey = "outcome_type_key";

	private const string DecisionOutcomeOkKey = "UI_DecisionOutcome_TitleYes";
	private const string DecisionOutcomeNoKey = "UI_DecisionOutcome_TitleNo";

	public Text TextTitle;
    public DecisionResultElementView[] EffectList;

	public Image ImageBlocker;

	public UIAnimation UIAnimation;

	private IDecisionManager DecisionManager;
	private ITutorialService TutorialService;
	private IStatService StatService;

	private DecisionData _decisionData;
	private string _outcomeType;

	/// <summary>
	/// The ids are keys into the result effect dictionaries, and their position sets which row
	/// shows each character.
	/// </summary>
	private readonly int[] CharacterEffectOrder = new int[]
	{
		1, // Carbon
		3, // Growth
		2 // Treasury
	};

	private Sequence _sequence;

    public override void Init()
    {
        base.Init();

		DecisionManager = UserDataService.GetDecisionManager();
		TutorialService = UserDataService.GetTutorialService();
		StatService = UserDataService.GetStatService();

		// Rows past the end of the order keep the carbon type as their starting look.
		for (int i = 0; i < EffectList.Length; i++)
		{
			string effectType = DecisionType.DecisionTypeCarbon;
			if (i < CharacterEffectOrder.Length)
			{
				switch (CharacterEffectOrder[i])
				{
					case 1:
						effectType = DecisionType.DecisionTypeCarbon;
						break;
					case 3:
						effectType = DecisionType.DecisionTypeGrowth;
                        break;
                    case 2:
						effectType = DecisionType.DecisionTypeTreasury;
                        break;
                }
			}
			
			EffectList[i].Init(ViewManager.GetUIAtlas(), UserDataService.GetTranslationService(), effectType);
		}
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
		// The pause is set even when no parameters are given, and only OnLeaveView lifts it.
		UserDataService.Pause(true);
		
        if (param != null)
        {
			_decisionData = (DecisionData)param[ParamDecisionDataKey];
			_outcomeType = (string)param[ParamOutcomeTypeKey];

            Decision decision = DecisionManager.GetDecision(_decisionData.DecisionId);

			// If the decision is not found, the title keeps its previous text, but the effects are
			// still shown.
			if (decision != null)
			{
				if (_outcomeType == DecisionOutcomeType.OK)
				{
					TextTitle.text = UserDataService.GetTranslatedText(string.Format(DecisionOutcomeOkKey, decision.DecisionId));
				}
				else 
				{
					TextTitle.text = UserDataService.GetTranslatedText(string.Format(DecisionOutcomeNoKey, decision.DecisionId));
				}
			}

			Dictionary<int, DecisionOutcomeData> dictEffects = _outcomeType == DecisionOutcomeType.OK ? _decisionData.YesResultEffects : _decisionData.NoResultEffects;
			if (dictEffects != null)
			{
				int displayIndex = 0;

				foreach (int characterId in CharacterEffectOrder)
				{
					// Each row starts blocked and stays blocked unless its character has an
					// effect, so a decision that leaves a character alone shows an empty slot.
					EffectList[displayIndex].Show(false);

					if (displayIndex < EffectList.Length)
					{
						// A yes answer that paid a treasury requirement takes that cost off the shown
						// treasury change, e.g. +500 with a 200 cost shows +300; one paid by a video shows
						// the change alone. This changes the stored outcome data, so a result reopened
						// from the backup (IsShowOutcome) is not reduced again.
						if (characterId == 2 && !_decisionData.IsAnsweredFree && decision != null &&
						    decision.RequirementTreasury > 0 && _outcomeType == DecisionOutcomeType.OK && !_decisionData.IsShowOutcome)
						{
							if (dictEffects.ContainsKey(characterId))
							{
								dictEffects[characterId].AmountLong -= decision.RequirementTreasury;
								// Once the cost outweighs the gain, the direction is marked
								// negative to match the reduced amount.
								if (dictEffects[characterId].AmountLong <= 0 && dictEffects[characterId].EffectDirection != DecisionEffect.Negative)
								{
									dictEffects[characterId].EffectDirection = DecisionEffect.Negative;
								}
							}
							else 
							{
								// If there is no treasury effect, the cost alone becomes one. For
								// example, a cost of 200 shows as "-200" with the treasury unit on
								// a coin-type row.
								dictEffects.Add(characterId, new DecisionOutcomeData() 
								{
									AffectedCharacterId = 2, 
									AmountLong = -decision.RequirementTreasury, 
									EffectDirection = DecisionEffect.Negative, 
									EffectType = DecisionType.DecisionTypeCoin,
									EffectLevel = 1
								});
                            }
							EffectList[displayIndex].SetEffect(dictEffects[characterId]);
						}
						else if (dictEffects.ContainsKey(characterId))
						{
							EffectList[displayIndex].SetEffect(dictEffects[characterId]);
						}
					}
					else 
					{
						LogService.LogError("Not enough elements to display all decision result effects");
					}

					displayIndex++;
				}
			}

			// These flags stay set until OnOkClicked clears them, so a reopened result is
			// recognised and its cost is not taken again.
			_decisionData.IsShowOutcome = true;
			_decisionData.ChosenOutcomeType = _outcomeType;

			UpdateTranslateText();

			// The blocker covers the popup until the reveal sequence ends. Scaling each row to
			// zero keeps it hidden until its own show animation runs.
			ImageBlocker.gameObject.SetActive(true);
			for (int i = 0; i < EffectList.Length; i++)
            {
    			EffectList[i].transform.localScale = Vector3.zero;
            }
            UIAnimation.PlayShowAnimation();
			PlayUIAnimation();
        }
    }

    public void OnOkClicked()
    {
		// Closing is refused while the popup or the row sequence is still animating.
		if (UIAnimation.IsPlaying)
		{
			return;
        }

		if (_sequence != null && _sequence.IsPlaying())
		{
			return;
		}

        SoundManager.PlayButtonClose();
        ViewManager.BackToFrontView();

		if (!TutorialService.HasTutorialFlag(TutorialFlag.DecisionResultClose))
        {
			TutorialService.SetTutorialFlag(TutorialFlag.DecisionResultClose);
			StatService.LogStat(StatType.nux_step_020_decision_outcome_ok);
		}

        if (!TutorialService.HasTutorialFlag(TutorialFlag.GameLose))
		{
			ViewManager.ShowTutorialPopup(TutorialFlag.GameLose);
		}

		_decisionData.IsShowOutcome = false;
		_decisionData.ChosenOutcomeType = null;
    }

	public override void OnLeaveView()
	{
		base.OnLeaveView();

		// The game is unpaused only here, when the view is left, not when OK is clicked.
		EffectManager.CloseCarbonPenaltyEffect();
		UserDataService.Pause(false);
    }

	/// <summary>
	/// Each active row is revealed ANIMATION_START_DELAY plus half a second per row index: row 0 at
	/// 0.2 s, row 1 at 0.7 s and row 2 at 1.2 s.
	/// </summary>
	private void PlayUIAnimation()
	{
		float showEffectOffset = 0.5f;

        _sequence = DOTween.Sequence();
        for (int i = 0; i  < EffectList.Length; i++)
        {
			if (EffectList[i].gameObject.activeSelf)
			{
				// The index is copied so that each callback keeps its own row and does not share
				// the loop variable.
				int index = i;
				_sequence.InsertCallback(ANIMATION_START_DELAY + showEffectOffset * i, delegate () 
				{
					EffectList[index].PlayShowAnimation();
					int characterId = 0;
                    // This maps row index to character id in the same order as
                    // CharacterEffectOrder.
                    switch (index)
                    {
                        case 0:
                            characterId = 1;
                            break;
                        case 1:
                            characterId = 3;
                            break;
                        case 2:
                            characterId = 2;
                            break;
                    }
                    // Blocked rows play their animation but get no sound or character reaction.
                    if (EffectList[index].IsShowing)
					{
                        if (EffectList[index].IsPositive)
						{
							SoundManager.PlayPositive();
                            UserDataService.GetCharacterService().CharacterPlayHappyAnimation(characterId);
						}
						else if (!EffectList[index].IsPositive)
						{
							SoundManager.PlayNegative();
							UserDataService.GetCharacterService().CharacterPlaySadAnimation(characterId);
						}
					}
				});
				// DOTween keeps a single completion callback, so setting it inside the loop
				// registers it once per active row. It lifts the blocker and may show the result
				// tutorial after the last row appears.
				_sequence.OnComplete(delegate () 
				{
					ImageBlocker.gameObject.SetActive(false);

					if (!TutorialService.HasTutorialFlag(TutorialFlag.DecisionResult))
					{
						ViewManager.ShowTutorialPopup(TutorialFlag.DecisionResult);
                    }
				});
			}   
        }
		_sequence.Play();
    }

	public override void UpdateTranslateText()
	{
		base.UpdateTranslateText();
		
		// Null rows are skipped here, unlike in Init and OnEnterView, which index every row.
		foreach (var element in EffectList)
		{
			if (element != null)
			{
				element.UpdateTranslatedText();
			}
		}
	}

	public override void Back()
    {
        base.Back();

        // The back action follows the OK path, so it is also ignored while animations play.
        OnOkClicked();
    }
}
