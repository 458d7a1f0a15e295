/*
 * Each test opens a city through InCity, drives it by calling view handlers directly and advancing
 * frames with Engine.RunUntil or Engine.RunSeconds, then checks view state and UserService values,
 * and finally that Engine.Errors stayed empty. WatchVideo and AssertTicker bundle steps that
 * several tests share. WatchVideo needs a RevertPopup to be open already. One test sets the static
 * IronSourceService.NoAds and restores it in a finally block, because that flag is shared with
 * every other test in the process.
 */
using System.Linq;
using Melsatra.AdsService;
using RED.Models;
using RED.Service;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The running game's flow: news, population milestone, pause, carbon revert, end of game and
/// revive, and the result with its end rewards, through host/'s scene and the frame loop.
/// </summary>
public class GameFlowJobTests
{
    // Accepts the open revert popup: the video plays and its finish popup is closed.
    static void WatchVideo(TestGame game)
    {
        var revert = game.View<RevertPopup>();
        // Each popup's show animation is awaited with WaitShown before its button handler is
        // called, both for the revert popup and for the finish popup.
        WaitShown(revert.UIAnimation);
        revert.OnBtnOKClick();
        var video = game.View<VideoFinishPopup>();
        Assert.True(game.IsOpen<VideoFinishPopup>());
        WaitShown(video.UIAnimation);
        video.OnBtnCloseClick();
        // Closing the finish popup must leave neither popup open; callers then check what the
        // video changed in the city.
        Assert.False(game.IsOpen<VideoFinishPopup>() || game.IsOpen<RevertPopup>());
    }

    // The ticker's distinct texts, and the two headlines the city has for it.
    static void AssertTicker(TestGame game)
    {
        var user = game.UserService;
        // Distinct and OrderBy turn the cycling ticker into a sorted set, so repeats do not
        // matter. The expected array is written in that sorted order, with "Next building" before
        // "Next eco". {0:n0} adds group separators, e.g. 12000 gives "12,000" under an English
        // culture.
        var shown = game.View<MainGameView>().NewsHeadlineContainer.TextList.Select(h => h.Text.text).Distinct().OrderBy(t => t);
        Assert.Equal(new[] {
            string.Format("Next building at {0:n0} citizens", user.UserNewsHeadlineDictionary["Population"].Amount),
            string.Format("Next eco building costs {0:n0} coins", user.NextEcoCandidate.TreasuryCost)
        }, shown);
    }

    [Fact]
    public void TheTickerCyclesTheHeadlinesAndTheNewsListDatesThePopulationNews()
    {
        using var game = InCity(TutorialFlag.Finish);
        var user = game.UserService;
        // A city past the tutorial opens the build panel by itself; the ticker is read only once
        // the panel is open.
        Assert.True(Engine.RunUntil(() => game.IsOpen<BuildStructureView>(), 600));
        AssertTicker(game);

        // A building moves both targets on; the headlines on screen follow at once.
        long cost = user.NextEcoCandidate.TreasuryCost;
        var build = game.View<BuildStructureView>();
        // The build click is made only after the panel stops playing, and it must change the eco
        // building's cost.
        Assert.True(Engine.RunUntil(() => !build.IsPlaying, 300));
        build.OnBuildClicked(true);
        Assert.NotEqual(cost, user.NextEcoCandidate.TreasuryCost);
        AssertTicker(game);

        // At least two months are run so that news has piled up before the list is opened.
        Assert.True(Engine.RunUntil(() => user.UserCityState.ElapsedMonths >= 2, 3000));
        game.View<MainGameView>().OnNewsClicked();
        var rows = game.View<NewsView>().List;
        // News keeps coming: the newest row is of this month.
        Assert.NotEmpty(rows);
        Assert.Equal("0 months ago", rows[0].TextPublishTime.text);
        // Every row, old or new, must quote the current population target with the same n0 format
        // as the ticker.
        Assert.All(rows, row => Assert.Contains(string.Format(" {0:n0} citizens", user.UserNewsHeadlineDictionary["Population"].Amount), row.TextNews.text));
        game.View<NewsView>().OnCloseClicked();
        Assert.True(game.IsOpen<MainGameView>() && !game.IsOpen<NewsView>());
        // A queued news becomes the current one in turn.
        user.PushNews("Overpopulation");
        // Single fails the test unless PushNews queued exactly one Overpopulation entry; News?.
        // skips entries that have no News.
        var queued = user.UserNewsList.Single(n => n.News?.TriggerType == "Overpopulation");
        Assert.True(Engine.RunUntil(() => user.CurrentNewsRecord == queued, 300));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PassingAPopulationMilestoneShowsTheNextTarget()
    {
        using var game = InCity(TutorialFlag.Finish);
        var user = game.UserService;
        var notice = game.View<MainGameView>().RewardInfoNotifyContainer;
        long target = user.NextRewardTargetPopulation;
        // One citizen above the target crosses the milestone. The target must then rise, and the
        // notice shows the new one.
        user.UserCityState.Population = target + 1;
        Assert.True(Engine.RunUntil(() => user.NextRewardTargetPopulation > target, 300));
        Assert.True(notice.gameObject.activeSelf);
        Assert.Equal(string.Format("{0:n0}", user.NextRewardTargetPopulation), notice.TextPopulation.text);

        // Within seven seconds of frames the notice must have hidden itself.
        Engine.RunSeconds(7);
        Assert.False(notice.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseStopsTheClockOffersHelpAndQuittingToTheMenuDropsTheBackupForANewGame()
    {
        using var game = InCity(TutorialFlag.Finish);
        var user = game.UserService;
        var main = game.View<MainGameView>();
        // The phone puts the app in the background and back: the game is backed up.
        Engine.Pause(true);
        Engine.Pause(false);
        Assert.True(user.HasGameBackup);
        main.OnPauseClicked();
        var pause = game.View<PauseView>();
        WaitShown(pause.UIAnimation);
        Assert.True(user.IsPaused && main.ImagePauseBlocker.gameObject.activeSelf);
        float time = user.UserCityState.ElapsedTime;
        // ElapsedTime is compared for exact equality, so any frame that moved the clock during the
        // pause fails the test.
        Engine.RunSeconds(5);
        Assert.Equal(time, user.UserCityState.ElapsedTime);
        Assert.True(game.IsOpen<PauseView>());

        pause.OnHelpClicked();
        var help = game.View<TutorialPanelPopup>();
        WaitShown(help.UIAnimation);
        help.OnBtnCloseClick();
        // Closing help goes back to the still-open pause view without unpausing.
        Assert.True(user.IsPaused && game.IsOpen<PauseView>());
        pause.OnCloseClicked();
        Assert.False(user.IsPaused || game.IsOpen<PauseView>());
        Engine.RunSeconds(2);
        // After unpausing, two seconds of frames must move the clock forward again.
        Assert.True(user.UserCityState.ElapsedTime > time);

        main.OnPauseClicked();
        WaitShown(pause.UIAnimation);
        pause.OnMainMenuClicked();
        var confirm = game.View<PopupYesNo>();
        WaitShown(confirm.UIAnimation);
        // Confirming the quit must open the menu, close the game views and drop the backup.
        confirm.OnBtnYesClick();
        Assert.True(game.IsOpen<MenuPanelView>() && !game.IsOpen<MainGameView>() && !game.IsOpen<PauseView>());
        Assert.False(user.HasGameBackup);

        // The next game's view follows the game again: the build panel opens by itself.
        game.View<MenuPanelView>().OnStartNewGameClicked();
        Assert.True(Engine.RunUntil(() => game.IsOpen<BuildStructureView>(), 3000));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ACarbonEmergencyOffersAVideoThatCutsTheCarbonAndResumesPlay()
    {
        using var game = InCity(TutorialFlag.Finish);
        var user = game.UserService;
        // The carbon is set to exactly EmergencyActivateValue, so the test relies on equality
        // already triggering the emergency.
        user.UserCityState.AccumulatedCarbonEmission = user.GeneralConfig.EmergencyActivateValue;
        Assert.True(Engine.RunUntil(() => game.IsOpen<RevertPopup>(), 300));
        var revert = game.View<RevertPopup>();
        Assert.Equal(string.Format("Watch a video to remove {0:N0} carbon.", user.GeneralConfig.VideoCarbonReduction), revert.TextDescription.text);
        Assert.True(user.TriggerEmergencyState && user.IsPaused);
        long carbon = user.UserCityState.AccumulatedCarbonEmission;

        WatchVideo(game);
        // The video removes exactly VideoCarbonReduction: with 1,000 carbon and a reduction of
        // 300, 700 remains.
        Assert.Equal(carbon - user.GeneralConfig.VideoCarbonReduction, user.UserCityState.AccumulatedCarbonEmission);
        Assert.False(user.TriggerEmergencyState || user.IsPaused);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABankruptCityIsRevivedOnceByVideoAndTheNextLossGoesToTheResult()
    {
        using var game = InCity(TutorialFlag.Finish);
        var user = game.UserService;
        user.UserCityState.Treasury = 0;
        // A treasury of 0 must show the bankrupt lose screen within 60 frames.
        Assert.True(Engine.RunUntil(() => game.IsOpen<EndGameAnimationView>(), 60));
        var end = game.View<EndGameAnimationView>();
        Assert.True(end.LoseGameContainer.gameObject.activeSelf);
        Assert.Equal("Bankrupt!", end.LoseGameContainer.TextTitle.text);

        // The revert popup follows the lose animation; the 600 is the frame bound given to
        // RunUntil.
        Assert.True(Engine.RunUntil(() => game.IsOpen<RevertPopup>(), 600));
        Assert.Equal("Save the treasury?", game.View<RevertPopup>().TextTitle.text);
        WatchVideo(game);
        Assert.False(game.IsOpen<EndGameAnimationView>());
        // Starting from a treasury of 0, the revive leaves exactly VideoBankruptCoinAdd.
        Assert.Equal(user.GeneralConfig.VideoBankruptCoinAdd, user.UserCityState.Treasury);
        float time = user.UserCityState.ElapsedTime;
        Engine.RunSeconds(2);
        Assert.True(user.UserCityState.ElapsedTime > time);

        user.UserCityState.Treasury = 0;
        // A second bankruptcy goes to the result without a revert popup, so the revive is offered
        // only once.
        Assert.True(Engine.RunUntil(() => game.IsOpen<GameResultView>(), 600));
        Assert.False(game.IsOpen<RevertPopup>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ACityWithoutCitizensIsRevivedWithCitizensAndGrowth()
    {
        using var game = InCity(TutorialFlag.Finish);
        var city = game.UserService.UserCityState;
        city.Growth = -0.5f;
        city.Population = 0;
        Assert.True(Engine.RunUntil(() => game.IsOpen<EndGameAnimationView>(), 60));
        Assert.Equal("No citizens left!", game.View<EndGameAnimationView>().LoseGameContainer.TextTitle.text);

        Assert.True(Engine.RunUntil(() => game.IsOpen<RevertPopup>(), 600));
        Assert.Equal("Bring people back?", game.View<RevertPopup>().TextTitle.text);
        WatchVideo(game);
        Assert.Equal(game.UserService.GeneralConfig.VideoCivilizationEndCitizenAdd, city.Population);
        // Population and growth must equal the two config values exactly; the config member names
        // are used as they stand.
        Assert.Equal(game.UserService.GeneralConfig.VideoCiviliaztionEndGrowthAdd, city.Growth);
        Assert.False(game.IsOpen<EndGameAnimationView>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutAnAdNoVideoIsOfferedAndALossGoesStraightToTheResult()
    {
        // The flag is static and shared, so the finally block below restores it even when an
        // assert fails.
        IronSourceService.NoAds = true;
        try
        {
            using var game = InCity();
            var user = game.UserService;
            user.UserCityState.Treasury = 100;
            var decision = GameJobTests.Ask(game, CharacterType.ScientistId);
            // Without an ad the ad button of the scientist's decision is hidden; the yes button
            // shows together with its block image.
            Assert.False(decision.BtnAdsDecision.gameObject.activeSelf);
            Assert.True(decision.BtnYes.gameObject.activeSelf && decision.ImageYesButtonBlock.gameObject.activeSelf);
            game.ViewManager.BackToFrontView();

            var build = game.View<BuildStructureView>();
            game.View<MainGameView>().OnBuildStructureClicked();
            // With no ad, the panel's build button is not interactable and only the eco build
            // button is shown.
            Assert.False(build.EcoStructureCardView.BtnBuild.interactable);
            Assert.False(build.BtnAdsBuild.gameObject.activeSelf);
            Assert.True(build.BtnEcoBuild.gameObject.activeSelf);
            game.ViewManager.BackToFrontView();

            user.UserCityState.AccumulatedCarbonEmission = user.GeneralConfig.EmergencyActivateValue;
            Assert.True(Engine.RunUntil(() => user.TriggerEmergencyState, 300));
            // The emergency still triggers, but with no video to offer, no revert popup opens and
            // the game is not paused.
            Assert.False(game.IsOpen<RevertPopup>() || user.IsPaused);

            user.UserCityState.Treasury = 0;
            Assert.True(Engine.RunUntil(() => game.IsOpen<GameResultView>(), 600));
            Assert.False(game.IsOpen<RevertPopup>());
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            IronSourceService.NoAds = false;
        }
    }

    [Fact]
    public void TheResultShowsTheCityPaysTheEndRewardsAndReturnsToTheMenu()
    {
        using var game = InCity(TutorialFlag.Finish);
        var user = game.UserService;
        // The social manager is signed in so that the end of the game reports the score, which
        // Printed captures as console output.
        game.ViewManager.SocialManager.SignIn(null);
        Assert.True(Engine.RunUntil(() => user.UserCityState.ElapsedMonths >= 1, 3000));
        long gems = game.Gems;
        // Outlasting the best game (none yet) is a win: no revive is offered, the leaderboard gets its score.
        user.UserCityState.Treasury = 0;
        string printed = Printed(() =>
        {
            // With no earlier best game any result beats it, so the win container shows and no
            // revive is offered.
            Assert.True(Engine.RunUntil(() => game.View<EndGameAnimationView>().WinGameContainer.gameObject.activeSelf, 60));
            Assert.True(Engine.RunUntil(() => game.IsOpen<GameResultView>(), 600));
        });
        Assert.Contains("score " + user.GetHighestScore() + " to ", printed);
        Assert.NotEqual(0, user.GetHighestScore());

        var result = game.View<GameResultView>();
        var city = user.UserCityState;
        Assert.Equal(string.Format("{0:n0}", city.HighestPopulation), result.PopulationResultElement.TextValue.text);
        // Years are months over 12 with one decimal: 18 months gives "1.5 years".
        Assert.Equal(string.Format("{0:0.0} years", city.ElapsedMonths / 12f), result.CivilizationResultElement.TextValue.text);
        // The reward texts must be plain digits: int.Parse with its default style rejects group
        // separators such as "1,200".
        int earned = int.Parse(result.PopulationResultElement.TextRewardValue.text) + int.Parse(result.CivilizationResultElement.TextRewardValue.text);
        Assert.True(earned > 0);
        // The gems shown as rewards must be exactly what was added to the balance.
        Assert.Equal(gems + earned, game.Gems);
        Assert.True(result.HighScoreMedal.gameObject.activeSelf && result.PopulationResultElement.ImageArrow.gameObject.activeSelf);
        // The new high score stores this city's highest population and months.
        Assert.Equal(city.HighestPopulation, user.GetUserData().HighScorePopulation);
        Assert.Equal(city.ElapsedMonths, user.GetUserData().HighScoreMonths);
        Assert.True(user.HasTutorialFlag(TutorialFlag.EndFirstGame));

        result.OnNewGameClicked();
        Assert.True(game.IsOpen<MenuPanelView>() && !game.IsOpen<GameResultView>());
        // Starting a new game from the result returns to the menu and leaves no backup.
        Assert.False(user.HasGameBackup);
        Assert.Empty(Engine.Errors);
    }
}
