/*
 * Opening a tutorial queues the indexes of its Steps, and the Next button walks that queue one
 * page at a time until it is empty and the popup closes. _currentStep is -1 exactly when no step
 * is showing, and ShowPopup starts the queue only then, so a call made during a tutorial just
 * appends its steps. _tutorials remembers which flags have been queued since the popup last
 * closed, and it is cleared when the queue runs out. The flag and the stat are recorded when a
 * step is passed, not when it is shown, so a page left open records nothing.
 */
using System.Collections.Generic;
using RED.Service;

/// <summary>
/// The guided first game. Each tutorial, named by the flag it is opened with, is a few pages;
/// passing a page sets that page's tutorial flag and logs its nux step, so the game goes on where
/// the tutorial left off. The last page of GameLose sets Finish, which starts the clock.
/// </summary>
public class TutorialPopup : Popup
{
    public const string TutorialFlagKey = "TutorialFlagKey";

    /// <summary>
    /// One page per entry of Steps, in the same order.
    /// </summary>
    public TutorialPopupPage[] Pages;
    public UIAnimation UIAnimation;

    /// <summary>
    /// Tutorial groups the step under the flag ShowPopup is called with, and Flag is what passing
    /// the step saves; the two can differ, as when GameStart's second page saves Intro.
    /// </summary>
    private class Step
    {
        public readonly TutorialFlag Tutorial;
        public readonly TutorialFlag Flag;
        public readonly StatType Stat;

        public Step(TutorialFlag tutorial, TutorialFlag flag, StatType stat)
        {
            Tutorial = tutorial;
            Flag = flag;
            Stat = stat;
        }
    }

    /// <summary>
    /// Order matters twice here: it is the order the pages show in within one tutorial, and each
    /// Steps index is also the index into Pages. Decision has two steps, and both save the Decision
    /// flag.
    /// </summary>
    private static readonly Step[] Steps =
    {
        new Step(TutorialFlag.GameStart, TutorialFlag.GameStart, StatType.nux_step_001_start),
        new Step(TutorialFlag.GameStart, TutorialFlag.Intro, StatType.nux_step_002_welcome),
        new Step(TutorialFlag.GameStart, TutorialFlag.Year, StatType.nux_step_003_calender),
        new Step(TutorialFlag.GameStart, TutorialFlag.Population, StatType.nux_step_004_population),
        new Step(TutorialFlag.Build, TutorialFlag.Build, StatType.nux_step_005_build_panel_show),
        new Step(TutorialFlag.Build, TutorialFlag.Eco, StatType.nux_step_006_ecofriendly_building),
        new Step(TutorialFlag.Build, TutorialFlag.NonEco, StatType.nux_step_007_industrial_building),
        new Step(TutorialFlag.Character, TutorialFlag.BuildResult, StatType.nux_step_010_build_completion_dialogue),
        new Step(TutorialFlag.Character, TutorialFlag.Character, StatType.nux_step_011_advisor),
        new Step(TutorialFlag.Decision, TutorialFlag.Decision, StatType.nux_step_012_decision),
        new Step(TutorialFlag.Decision, TutorialFlag.Decision, StatType.nux_step_013_decision_intro),
        new Step(TutorialFlag.DecisionResult, TutorialFlag.DecisionResult, StatType.nux_step_016_outcome_intro),
        new Step(TutorialFlag.DecisionResult, TutorialFlag.Carbon, StatType.nux_step_017_carbon_explain),
        new Step(TutorialFlag.DecisionResult, TutorialFlag.Growth, StatType.nux_step_018_citizen_growth_explain),
        new Step(TutorialFlag.DecisionResult, TutorialFlag.Treasury, StatType.nux_step_019_treasury_explain),
        new Step(TutorialFlag.GameLose, TutorialFlag.GameLose, StatType.nux_step_021_lose_explain),
        new Step(TutorialFlag.GameLose, TutorialFlag.GameWin, StatType.nux_step_022_win_explain),
        new Step(TutorialFlag.GameLose, TutorialFlag.Finish, StatType.nux_step_023_tutorial_finish),
    };

    private readonly List<TutorialFlag> _tutorials = new List<TutorialFlag>();
    private readonly Queue<int> _stepQueue = new Queue<int>();
    private int _currentStep = -1;
    private ITutorialService _tutorialService;
    private IStatService _statService;

    public override void Init()
    {
        base.Init();
        _tutorialService = UserDataService.GetTutorialService();
        _statService = UserDataService.GetStatService();
        foreach (var page in Pages)
        {
            page.Init(UserDataService.GetTranslationService());
            page.gameObject.SetActive(false);
        }
    }

    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
        foreach (var page in Pages)
        {
            page.UpdateTranslateText();
        }
    }

    /// <summary>
    /// A tutorial asked for while one is still showing follows it, and one already on its way is
    /// not added again.
    /// </summary>
    public override void ShowPopup(Dictionary<string, object> param)
    {
        // The parameter must hold a TutorialFlag under TutorialFlagKey, because a missing key
        // makes the dictionary indexer throw.
        TutorialFlag tutorial = (TutorialFlag) param[TutorialFlagKey];
        if (!_tutorials.Contains(tutorial))
        {
            _tutorials.Add(tutorial);
            // For example, Build queues 4, 5 and 6.
            for (int i = 0; i < Steps.Length; i++)
            {
                if (Steps[i].Tutorial == tutorial)
                {
                    _stepQueue.Enqueue(i);
                }
            }
        }
        if (_currentStep < 0)
        {
            ShowStep(_stepQueue.Dequeue());
            // The show animation plays only for the first step; later steps swap pages inside the
            // popup that is already open.
            UIAnimation.PlayShowAnimation();
        }
    }

    void ShowStep(int index)
    {
        _currentStep = index;
        // A step with no page in Pages still becomes current, so the next click passes it and
        // records its flag without ever showing anything.
        if (index < Pages.Length)
        {
            Pages[index].gameObject.SetActive(true);
            Pages[index].Play();
        }
    }

    void PassStep()
    {
        if (_currentStep < Pages.Length)
        {
            Pages[_currentStep].Stop();
            Pages[_currentStep].gameObject.SetActive(false);
        }
        Step step = Steps[_currentStep];
        _tutorialService.SetTutorialFlag(step.Flag);
        // The citizen brings the first decision once the advisers have been introduced.
        if (step.Flag == TutorialFlag.Character)
        {
            _tutorialService.ActivateCitizenDecision();
        }
        _statService.LogStat(step.Stat);
    }

    public void OnBtnNextClick()
    {
        // Clicks are ignored while the popup animates and while no step is showing, which keeps
        // PassStep from indexing Steps with -1.
        if (UIAnimation.IsPlaying || _currentStep < 0)
        {
            return;
        }

        SoundManager.PlayButtonYes();
        PassStep();
        if (_stepQueue.Count > 0)
        {
            ShowStep(_stepQueue.Dequeue());
        }
        else
        {
            // Resetting here lets a later ShowPopup queue the same tutorials again.
            _currentStep = -1;
            _tutorials.Clear();
            ClosePopup(CallBackIndex.OK);
        }
    }

    public override void Back()
    {
        // Back acts as Next: it passes the current step rather than skipping the tutorial.
        base.Back();
        OnBtnNextClick();
    }
}
