/*
 * Xunit tests that drive a headless game through a running city: the clock and HUD, adviser
 * decisions with their tips, videos, results and rules, building, population levels, and tapping
 * the pet or decoration. The Ask helper forces an adviser into DecisionReady and taps it, so each
 * decision test starts from an open DecisionView. WatchVideo finishes the shared prompt-and-finish
 * popup flow that tips, decisions and building all use. Views are only tapped after their entry
 * animation or blocker has finished, and every test ends by asserting that Engine.Errors is empty.
 * AnswerAndCheck bypasses the UI and checks the arithmetic of UserService.AnswerDecision directly.
 */
using System.Linq;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestGame;

/// <summary>
/// The player's jobs in a running city (JOBS.md 19-26): the game clock and HUD, the advisers'
/// decisions with their tips, videos, results and rules, building, and tapping the pet or decoration.
/// </summary>
public class GameJobTests
{
    // The adviser's decision comes due and the player taps the adviser (1 scientist, 2 capitalist,
    // 3 citizen; the content gives each one decision: 2 YesNo for 800, 3 A/B for 1,000, 1 YesNo for 500).
    internal static DecisionView Ask(TestGame game, int characterTypeId)
    {
        // Forcing the state makes the tap below open the decision at once; an adviser not in this
        // state only thinks, as the busy-adviser test shows.
        game.UserService.GetUserMapCharacter(characterTypeId).ChangeState(CharacterState.DecisionReady);
        var main = game.View<MainGameView>();
        // Any id other than the scientist's or the capitalist's falls to the civilian tap, so an
        // unknown id behaves as the citizen.
        if (characterTypeId == CharacterType.ScientistId) main.OnScientistClicked();
        else if (characterTypeId == CharacterType.CapitalistId) main.OnCapitalistClicked();
        else main.OnCivilianClicked();
        var view = game.View<DecisionView>();
        Assert.True(game.IsOpen<DecisionView>());
        // The view is returned only once its entry animation has finished, so callers can tap its
        // buttons straight away.
        WaitShown(view.UIAnimation);
        return view;
    }

    // Answers the open video prompt with Yes and closes the video-finish popup once the ad ends.
    static void WatchVideo(TestGame game, NoCoinWatchVideoPopup prompt)
    {
        Assert.True(prompt.gameObject.activeSelf);
        WaitShown(prompt.UIAnimation);
        prompt.OnBtnOKClick();
        var finish = game.ViewManager.VideoFinishInGamePopup;
        Assert.True(finish.gameObject.activeSelf);
        // The OK button is tapped only after the blocker clears; RunUntil returns false if that
        // has not happened within its bound of 300.
        Assert.True(Engine.RunUntil(() => !finish.ImageBlocker.gameObject.activeSelf, 300));
        finish.OnBtnOKClick();
        Assert.False(finish.gameObject.activeSelf);
    }

    // The headless build has no art: the UI atlas gets its four effect arrows.
    static void AddArrowSprites(TestGame game)
    {
        foreach (string arrow in new[] { "green_up", "green_down", "red_up", "red_down" })
        {
            // The key is the "effect_status_" prefix plus the arrow, while the sprite is named
            // with the bare arrow, which is what Arrows reads back.
            game.ViewManager.GetUIAtlas().SpriteDictionary["effect_status_" + arrow] = new Sprite { name = arrow };
        }
    }

    // The arrow each tip slot shows; slots are Carbon, Growth, Treasury, Population.
    static string[] Arrows(DecisionTipElementView[] slots)
    {
        // An inactive slot reads "hidden", and an active one reads its first effect image's sprite
        // name, or null if it has no sprite; for example
        // {"green_down","green_up","red_down","hidden"}.
        return slots.Take(4).Select(s => s.gameObject.activeSelf ? s.EffectLevelImages[0].sprite?.name : "hidden").ToArray();
    }

    [Fact]
    public void TheClockRunsOnlyAfterTheTutorialAndTheHudFollowsTheCity()
    {
        using var game = new TestGame();
        var user = game.UserService;
        var city = user.UserCityState;
        int months = city.ElapsedMonths;
        // Before the tutorial is finished, more than a full month refresh passes and the month
        // count must not move.
        Engine.RunSeconds(user.GeneralConfig.MonthRefreshTime + 2);
        Assert.Equal(months, city.ElapsedMonths);

        user.SetTutorialFlag(TutorialFlag.Finish);
        // Two refresh periods plus a margin must add at least two months; the >= tolerates an
        // extra tick.
        Engine.RunSeconds(2 * user.GeneralConfig.MonthRefreshTime + 2);
        Assert.True(city.ElapsedMonths >= months + 2);
        // Pausing holds the city values still, and the next three seconds let the HUD catch up
        // before its texts are compared.
        user.Pause(true);
        Engine.RunSeconds(3);
        var hud = game.View<MainGameView>();
        // The "n0" format groups digits by the current culture, e.g. 1234 becomes "1,234" under
        // en-US.
        Assert.Equal(string.Format("{0:n0}", city.Population), hud.PopulationContainer.Text.text);
        Assert.Equal(string.Format("{0:n0}{1}", city.Treasury, user.GetTranslatedText(DefaultView.UITreasuryUnitKey)), hud.TreasuryContainer.Text.text);
        Assert.Equal(user.GetTranslatedText("UI_Month_" + user.DateTimeStatus.Month), hud.MonthContainer.Text.text);
        Assert.Equal(user.DateTimeStatus.Year.ToString(), hud.YearContainer.Text.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnAdviserWithADecisionOpensItAndPausesTheGame_ABusyOneOnlyThinks()
    {
        using var game = InCity();
        var user = game.UserService;
        var main = game.View<MainGameView>();
        // The capitalist was never set to DecisionReady, so tapping it plays "thinking" and opens
        // nothing.
        main.OnCapitalistClicked();
        Assert.False(game.IsOpen<DecisionView>());
        Assert.Equal("thinking", main.Capitalist.GetComponentInChildren<CharacterAnimator>().CurrentAnimation);

        var view = Ask(game, CharacterType.ScientistId);
        Assert.True(user.IsPaused);
        Assert.Equal(user.GetTranslatedText("Decision_DecisionTitle_2"), view.TextQuestion.text);
        Assert.Equal(user.GetTranslatedText("Decision_DecisionText_2"), view.TextDescription.text);
        Assert.Equal(string.Format("{0:n0}{1}", 800, user.GetTranslatedText(DefaultView.UITreasuryUnitKey)), view.RequirementContainer.TextTreasuryCost.text);
        Assert.True(view.BtnYes.gameObject.activeSelf && !view.ImageYesButtonBlock.gameObject.activeSelf);
        // The decision opens with its success chance and tips hidden and the video-tip button
        // offered; the video-pay button is absent while Yes is available.
        Assert.False(view.RequirementContainer.SuccessChanceContainer.activeSelf);
        Assert.False(view.TipsContainer.gameObject.activeSelf);
        Assert.True(view.BtnAdsTip.gameObject.activeSelf);
        Assert.False(view.BtnAdsDecision.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlanBPaysItsCostAndTheResultShowsItsEffects_ClosingResumesTheCity()
    {
        using var game = InCity();
        var user = game.UserService;
        var city = user.UserCityState;
        var view = Ask(game, CharacterType.CapitalistId);
        Assert.Equal(user.GetTranslatedText("Decision_PlanA_3"), view.ABContainer.TextA.text);
        Assert.Equal(user.GetTranslatedText("Decision_PlanB_3"), view.ABContainer.TextB.text);
        Assert.True(view.ABContainer.BtnPlanB.Button.interactable);

        long treasury = city.Treasury, carbon = city.AccumulatedCarbonEmission;
        // Passing false picks plan B of this A/B decision.
        view.OnOkClicked(false);
        // The result shows the treasury effect net of the plan's cost.
        var effects = user.CurrentDecisionData.YesResultEffects;
        // Effects are keyed by adviser id: the capitalist's entry is the treasury change and the
        // scientist's is the carbon change.
        long shown = effects[CharacterType.CapitalistId].AmountLong;
        Assert.Equal(treasury + shown, city.Treasury);
        Assert.Equal(carbon + effects[CharacterType.ScientistId].AmountLong, city.AccumulatedCarbonEmission);

        var result = game.View<DecisionResultView>();
        Assert.True(game.IsOpen<DecisionResultView>());
        Assert.Equal(user.GetTranslatedText("UI_DecisionOutcome_TitleYes"), result.TextTitle.text);
        Assert.Equal(user.GetTranslatedText("UI_DecisionResult_Scientist"), result.EffectList[0].TextEffectType.text);
        Assert.Equal(user.GetTranslatedText("UI_DecisionResult_Citizen"), result.EffectList[1].TextEffectType.text);
        // The change is shown in brackets with a sign when positive, e.g. 250 gives "(+250)", -300
        // gives "(-300)" and 0 gives "(0)".
        Assert.Equal(string.Format("({0}{1})", shown > 0 ? "+" : "", shown), result.EffectList[2].TextChangeAmountConverted.text);
        Assert.Equal(CharacterState.Answered, user.GetUserMapCharacter(CharacterType.CapitalistId).State);

        Assert.True(Engine.RunUntil(() => !result.ImageBlocker.gameObject.activeSelf, 300));
        result.OnOkClicked();
        Assert.False(game.IsOpen<DecisionResultView>());
        Assert.True(game.IsOpen<MainGameView>());
        // Closing the result unpauses the game that opening the decision paused.
        Assert.False(user.IsPaused);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATipIsRevealedOnceByVideoThenForGems()
    {
        using var game = InCity();
        var user = game.UserService;
        long gems = game.Gems;
        var view = Ask(game, CharacterType.ScientistId);
        // While the video tip is on offer, the paid tip button stays hidden.
        Assert.False(view.ButtonTip.gameObject.activeSelf);
        view.OnAdsTipClick();
        var prompt = game.ViewManager.WatchVideoPopup;
        WaitShown(prompt.UIAnimation);
        // After the video, the tips appear only two frames later, not at once.
        prompt.OnBtnOKClick();
        Assert.False(view.TipsContainer.gameObject.activeSelf);
        Engine.RunFrames(2);
        Assert.True(game.IsOpen<DecisionView>() && view.TipsContainer.gameObject.activeSelf);
        // The video tip can be used once, so the next decision has to pay gems.
        Assert.False(user.CanPlayVideoInTip);
        // Answering No closes the scientist's decision so that another adviser can be asked.
        view.OnNoClicked();
        var result = game.View<DecisionResultView>();
        Assert.True(Engine.RunUntil(() => !result.ImageBlocker.gameObject.activeSelf, 300));
        result.OnOkClicked();

        // The next tip costs gems; the slots show the content's directions of decision 1.
        AddArrowSprites(game);
        view = Ask(game, CharacterType.CitizenId);
        Assert.False(view.BtnAdsTip.gameObject.activeSelf);
        view.OnTipClicked();
        var tip = game.View<TipPopup>();
        Assert.Equal(user.GetTipGemCost().ToString(), tip.TextGemCost.text);
        WaitShown(tip.UIAnimation);
        tip.OnBtnYesClick();
        Assert.False(game.IsOpen<TipPopup>());
        // The gem price shown in the popup is exactly what gets deducted.
        Assert.Equal(gems - user.GetTipGemCost(), game.Gems);
        Assert.True(view.TipsContainer.gameObject.activeSelf && view.ImageTipBought.gameObject.activeSelf);
        // Four slots each for Yes and No; the fourth is inactive for decision 1.
        Assert.Equal(new[] { "green_down", "green_up", "red_down", "hidden" }, Arrows(view.YesEffectList));
        Assert.Equal(new[] { "red_up", "red_down", "green_up", "hidden" }, Arrows(view.NoEffectList));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AVideoPaysForADecisionTheTreasuryCannotAfford()
    {
        using var game = InCity();
        var user = game.UserService;
        // 300 is below the 800 that decision 2 costs, so Yes is replaced by the video-pay button.
        user.UserCityState.Treasury = 300;
        var view = Ask(game, CharacterType.ScientistId);
        Assert.False(view.BtnYes.gameObject.activeSelf);
        Assert.True(view.BtnAdsDecision.gameObject.activeSelf);
        Assert.Equal(string.Format("{0:n0}{1}", 800, user.GetTranslatedText(DefaultView.UITreasuryUnitKey)), view.BtnAdsDecision.TextCost.text);

        view.OnBtnAdsDecisionClick();
        WatchVideo(game, game.ViewManager.NoCoinWatchVideoPopup);
        Assert.True(game.IsOpen<DecisionResultView>());
        var treasuryEffect = user.CurrentDecisionData.YesResultEffects[CharacterType.CapitalistId];
        // On the video path the treasury effect is a fraction of the treasury, truncated by the
        // cast: an AmountFloat of 0.1 would give 300 + 30 = 330.
        Assert.Equal(300 + (long)(300 * treasuryEffect.AmountFloat), user.UserCityState.Treasury);
        // The video for decisions can be used once.
        Assert.False(user.CanPlayVideoInDecision);
        Assert.Equal(CharacterState.Answered, user.GetUserMapCharacter(CharacterType.ScientistId).State);
        // The result shows the treasury change alone, the unpaid cost not taken off, and so again when reopened.
        long change = user.UserCityState.Treasury - 300;
        string shown = string.Format("({0}{1})", change > 0 ? "+" : "", change);
        Assert.Equal(shown, game.View<DecisionResultView>().EffectList[2].TextChangeAmountConverted.text);
        Engine.Pause(true);
        // The restart reloads the saved game, and the result view must come back with the same
        // change text.
        game.Restart();
        Assert.Equal(shown, game.View<DecisionResultView>().EffectList[2].TextChangeAmountConverted.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADecisionGoneFromTheContentReopensFromTheBackupAndCanBeAnswered()
    {
        using var game = InCity();
        Ask(game, CharacterType.CapitalistId);
        // An update of the content drops the open decision (3, an A/B with a cost) before the game resumes.
        game.UserService.Connection.Execute("DELETE FROM decision WHERE decision_id = 3");
        Engine.Pause(true);
        // After the restart the decision still opens, although its content row is gone.
        game.Restart();
        var view = game.View<DecisionView>();
        Assert.True(game.IsOpen<DecisionView>());
        WaitShown(view.UIAnimation);
        view.OnOkClicked(false);
        var result = game.View<DecisionResultView>();
        Assert.True(game.IsOpen<DecisionResultView>());
        Assert.True(Engine.RunUntil(() => !result.ImageBlocker.gameObject.activeSelf, 300));
        result.OnOkClicked();
        Assert.True(game.IsOpen<MainGameView>() && !game.UserService.IsPaused);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheExactCostBuildsAndAVideoBuildsTheEcoStructureTheTreasuryCannotAfford()
    {
        using var game = InCity();
        var user = game.UserService;
        var candidate = user.NextEcoCandidate;
        var build = game.View<BuildStructureView>();
        // A treasury exactly equal to the cost is enough to build.
        user.UserCityState.Treasury = candidate.TreasuryCost;
        game.View<MainGameView>().OnBuildStructureClicked();
        Assert.True(build.EcoStructureCardView.BtnBuild.interactable && build.BtnEcoBuild.gameObject.activeSelf);
        // The panel is closed before it is reopened with a smaller treasury.
        game.ViewManager.BackToFrontView();

        // One unit short disables the card's build button and offers the video instead.
        user.UserCityState.Treasury = candidate.TreasuryCost - 1;
        game.View<MainGameView>().OnBuildStructureClicked();
        Assert.False(build.EcoStructureCardView.BtnBuild.interactable);
        Assert.True(build.BtnAdsBuild.gameObject.activeSelf);
        Assert.False(build.BtnEcoBuild.gameObject.activeSelf);

        // The video button is tapped only once the panel's entry animation has ended.
        Assert.True(Engine.RunUntil(() => !build.IsPlaying, 300));
        build.OnBtnAdsBuildClick();
        WatchVideo(game, game.ViewManager.NoCoinWatchVideoPopup);
        Assert.False(game.IsOpen<BuildStructureView>());
        // The video covers the whole cost, so the treasury is unchanged.
        Assert.Equal(candidate.TreasuryCost - 1, user.UserCityState.Treasury);
        // Exactly one structure is placed, and it is the candidate's.
        Assert.Single(user.UserMapGridObjects.Values, o => o.ObjectType == MapObjectType.Structure
            && o.ObjectId == candidate.UserMapStructure.Structure.StructureId);
        Assert.False(user.CanPlayVideoInBuild);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheOpenBuildPanelStaysAsItIsWhileTheClockTicks()
    {
        using var game = InCity();
        var user = game.UserService;
        // In a running city the build panel opens by itself within the bound.
        Assert.True(Engine.RunUntil(() => game.IsOpen<BuildStructureView>(), 600));
        var build = game.View<BuildStructureView>();
        Assert.True(Engine.RunUntil(() => !build.IsPlaying, 300));
        // The clock runs on behind the panel, but the panel does not replay its entry: a tap builds.
        float time = user.UserCityState.ElapsedTime;
        // RunUntil is expected to fail here: over 60 steps the panel never starts playing again.
        Assert.False(Engine.RunUntil(() => build.IsPlaying, 60));
        // The clock advanced more than 1.5 during those steps, so it ran behind the open panel.
        Assert.True(user.UserCityState.ElapsedTime > time + 1.5f);
        build.OnBuildClicked(false);
        Assert.False(game.IsOpen<BuildStructureView>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APopulationFallingBelowItsRangeTakesThatRangesBlockBack()
    {
        using var game = InCity();
        var user = game.UserService;
        var city = user.UserCityState;
        Assert.True(Engine.RunUntil(() => game.IsOpen<BuildStructureView>(), 600));
        var build = game.View<BuildStructureView>();
        Assert.True(Engine.RunUntil(() => !build.IsPlaying, 300));
        build.OnBuildClicked(false);
        var structure = user.UserMapGridObjects.Values.Single(o => o.ObjectType == MapObjectType.Structure);
        // The content's ranges step at 1,000, 1,300 and 1,700 with one block each.
        city.Population = 1290;
        Assert.True(Engine.RunUntil(() => city.Population >= 1300, 600));
        // Reaching the 1,300 range adds that range's block, giving level 2.
        Assert.Equal((1300, 2), (city.CurrentPopulationRange, structure.ObjectLevel));

        // Negative growth makes the population shrink.
        city.Growth = -0.05f;
        Assert.True(Engine.RunUntil(() => city.Population < 1300, 600));
        // The city is caught between 1,000 and 1,300, so only the 1,300 range's block is lost and
        // the building drops back to level 1.
        Assert.InRange(city.Population, 1001, 1299);
        Assert.Equal((1000, 1), (city.CurrentPopulationRange, structure.ObjectLevel));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TappingThePetAndTheDecorationPieceReleaseTheirEffects()
    {
        using var game = InCity();
        var user = game.UserService;
        var city = user.UserCityState;
        var main = game.View<MainGameView>();
        Assert.True(main.PetTapArea.gameObject.activeSelf && main.DecoTapArea.gameObject.activeSelf);
        long treasury = city.Treasury, carbon = city.AccumulatedCarbonEmission;

        // The default pet (101) releases 20 treasury, the default piece (102) takes 10 carbon.
        main.PetTapArea.TapDown(new PointerEventData(null) { pointerId = 0 });
        main.DecoTapArea.TapDown(new PointerEventData(null) { pointerId = 0 });
        Assert.Equal(treasury + 20, city.Treasury);
        Assert.Equal(carbon - 10, city.AccumulatedCarbonEmission);
        Assert.Equal("fart", main.PetContainer.GetComponentInChildren<DecorationAnimator>().CurrentAnimation);
        Assert.Equal("function", main.DecoContainer.GetComponentInChildren<DecorationAnimator>().CurrentAnimation);
        // Every floating text now in the scene is collected, so the effect labels can be found
        // among them.
        var texts = Object.FindObjectsOfType<TextAnimation>().Select(t => t.TextElement.text).ToList();
        Assert.Contains("+20" + user.GetTranslatedText(DefaultView.UITreasuryUnitKey), texts);
        // The carbon label carries no unit, unlike the treasury label.
        Assert.Contains("-10", texts);

        // The next game shows the same pet again, not a copy of it.
        var pet = main.PetContainer.GetComponentInChildren<DecorationAnimator>();
        user.LeaveGame(false);
        game.ViewManager.GoToMenuViewFromGame();
        game.View<MenuPanelView>().OnStartNewGameClicked();
        // Leaving, going to the menu and starting a new game must reuse the same pet animator
        // rather than create a new one.
        Assert.Same(pet, main.PetContainer.GetComponentInChildren<DecorationAnimator>());
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Records the treasury, carbon and growth, answers, then checks each change: "OK" uses the Yes
    /// effects and YesTreasuryCost, while any other answer uses the No effects at no cost.
    /// ToDictionary throws if two effects share a type, and exactly three types are required.
    /// Growth is compared to 5 decimal places; e.g. a cost of 800 with a Treasury effect of 200
    /// takes 1,000 down to 400. A "Positive" carbon direction must come with a negative carbon
    /// amount.
    /// </summary>
    static void AnswerAndCheck(UserService userService, DecisionData data, string answer)
    {
        var city = userService.UserCityState;
        long treasury = city.Treasury, carbon = city.CarbonEmission;
        float growth = city.Growth;
        userService.AnswerDecision(data, answer, false);
        var effects = (answer == "OK" ? data.YesResultEffects : data.NoResultEffects).Values.ToDictionary(e => e.EffectType);
        Assert.Equal(3, effects.Count);
        long cost = answer == "OK" ? data.YesTreasuryCost : 0;
        Assert.Equal(treasury - cost + effects["Treasury"].AmountLong, city.Treasury);
        Assert.Equal(carbon + effects["Carbon"].AmountLong, city.CarbonEmission);
        Assert.Equal(growth + effects["Growth"].AmountFloat, city.Growth, 5);
        Assert.Equal(effects["Carbon"].EffectDirection == "Positive", effects["Carbon"].AmountLong < 0);
    }

    [Fact]
    public void UntilTheDecisionTutorialEveryAdviserAsksFromGroupOne_AnswersApplyTheirEffects()
    {
        using var game = new TestGame();
        var user = game.UserService;
        // Before the decision tutorial, even the citizen gets a decision from group 1.
        var first = user.GenerateDecision(CharacterType.CitizenId);
        Assert.Equal(1, user.GetDecision(first.DecisionId).GroupId);
        AnswerAndCheck(user, first, "OK");
        // After the decision tutorial flag, the decision must belong to the adviser that asks.
        user.SetTutorialFlag(TutorialFlag.Decision);
        var second = user.GenerateDecision(CharacterType.ScientistId);
        Assert.Equal(CharacterType.ScientistId, user.GetDecision(second.DecisionId).CharacterTypeId);
        AnswerAndCheck(user, second, "NO");
        // Both answers are counted as made decisions.
        Assert.Equal(2, user.GetDecisionsMadeCount());
        Assert.Empty(Engine.Errors);
    }
}
