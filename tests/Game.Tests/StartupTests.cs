/*
 * Exercises the game's start and stop paths through the harness's scene and frame loop. These
 * cover first launch, a cloud restore offered on a fresh data path, a normal start into the menu
 * and resuming a game saved when the app went to the background. They also cover dropping an older
 * backup, rebuilding content after a version change, the back key and saving on quit. Most tests
 * change state, end the session with Engine.Pause(true) or Restart, and compare what a new start
 * reads back. CitySnapshot turns the backed-up city into one string, so a resumed city is compared
 * in a single assertion.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using RED.Models;
using RED.Service;
using UnityEngine;
using Xunit;

/// <summary>
/// Start, cloud restore offer, content upgrade, resume, back key and quit, through host/'s scene and the frame loop.
/// </summary>
public class StartupTests
{
    [Fact]
    public void FirstStartShowsLoadingThenANewGame()
    {
        // The game is created unstarted, so Launch can be called here and the loading view
        // observed within 5 seconds.
        using var game = new TestGame(start: false);
        game.Launch();
        Assert.True(Engine.RunUntil(() => game.IsOpen<LoadingView>(), 5));
        game.WaitUntilLoaded();

        Assert.True(game.IsOpen<MainGameView>());
        Assert.False(game.IsOpen<StartMenuView>());
        // The first entry is recorded in PlayerPrefs as 1, and the user service reports a first
        // game.
        Assert.Equal(1, PlayerPrefs.GetInt("user_first_entry"));
        Assert.True(game.UserService.IsFirstGame);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ACloudUploadIsOfferedAndRestoredOnAFreshInstall()
    {
        using var game = new TestGame();
        game.UserService.GainGem(321);
        long gems = game.Gems;
        bool? uploaded = null;
        // The callback passed to CloudSaveProcess uploads the user.gamedata file. The upload sets
        // the nullable result, which stays null if the callback never runs and then fails the
        // assertion.
        game.UserService.CloudSaveProcess(() =>
            game.ViewManager.iCloudService.AddDataToCloud(CommonCloudFunction.GetiCloudData("user.gamedata"), ok => uploaded = ok));
        Assert.True(uploaded);

        // The engine is reset and the data path is pointed at a sibling folder, so the rebuilt
        // scene starts like a new install. The cloud copy is still there to offer.
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(game.DataPath, "..", "fresh-install");
        MainScene.Build();
        Assert.True(Engine.RunUntil(() => game.IsOpen<PopupYesNo>(), 100));
        Engine.RunSeconds(2);
        // Yes restores the uploaded data, so the gem count matches the saved one.
        game.View<PopupYesNo>().OnBtnYesClick();
        game.WaitUntilLoaded();

        Assert.Equal(gems, game.Gems);
        Assert.True(CommonCloudFunction.IsiCloudUploaded());
        Assert.False(game.IsOpen<PopupYesNo>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NextStartOpensTheMenu()
    {
        using var game = new TestGame();
        game.Restart();

        Assert.True(game.IsOpen<StartMenuView>());
        Assert.True(game.IsOpen<MenuPanelView>());
        Assert.False(game.IsOpen<MainGameView>());
        Assert.Empty(Engine.Errors);
    }

    // The city as the backup stores it: city state, map cells and advisers (with their happiness range).
    static string CitySnapshot(UserService user)
    {
        // Equal snapshots mean the same city state, the same map cells with their tiers and the
        // same three advisers with their happiness ranges. The parts are simply joined into one
        // string.
        return user.UserCityState.GenerateCityStateJson()
            + string.Concat(user.UserMapGridObjects.Values.Select(o => o.ToJson() + o.Tier))
            + string.Concat(new[] { 1, 2, 3 }.Select(t => user.GetUserMapCharacter(t).ToJson() + user.GetUserMapCharacter(t).CurrentHappinessRange));
    }

    [Fact]
    public void AGameLeftInTheBackgroundIsResumedAtTheNextStart()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // the backup holds decimals
        try
        {
            using var game = new TestGame();
            game.UserService.SetTutorialFlag(TutorialFlag.Finish);
            // The game runs past two month refreshes plus 2 seconds, so the city has moved on from
            // its start before it is backed up.
            Engine.RunSeconds(2 * game.UserService.GeneralConfig.MonthRefreshTime + 2);
            // Pausing the engine stands for sending the app to the background, which writes the
            // backup.
            Engine.Pause(true);
            // The view open at backup time decides the expected view after the resume: the build
            // view if it was open, otherwise the pause view.
            bool building = game.IsOpen<BuildStructureView>();
            string city = CitySnapshot(game.UserService);
            game.Restart();

            Assert.True(game.UserService.HasGameBackup);
            Assert.True(game.IsOpen<MainGameView>());
            Assert.True(building ? game.IsOpen<BuildStructureView>() : game.IsOpen<PauseView>());
            Assert.Equal(city, CitySnapshot(game.UserService));
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            // The culture is restored in finally, so a failing assertion does not leave the German
            // culture for later tests.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ABackupOfAnOlderVersionIsDroppedAndTheMenuOpensWithNoGameBehindIt()
    {
        using var game = new TestGame();
        game.UserService.SetTutorialFlag(TutorialFlag.Finish);
        Engine.RunSeconds(2);
        Engine.Pause(true);
        Assert.True(game.UserService.HasGameBackup);
        // The stored backup version is set to an older one, so the next start treats the backup as
        // outdated.
        PlayerPrefs.SetString("GameBackupVersion", "0.9");
        game.Restart();

        Assert.True(game.IsOpen<MenuPanelView>());
        Assert.False(game.IsOpen<MainGameView>());
        Assert.False(game.UserService.HasGameBackup);
        // Elapsed time stays still over 3 seconds, which shows that no city runs behind the menu.
        float time = game.UserService.UserCityState.ElapsedTime;
        Engine.RunSeconds(3);
        Assert.Equal(time, game.UserService.UserCityState.ElapsedTime);

        // Sent to the background from the menu, the app opens the menu again at the next start.
        Engine.Pause(true);
        game.Restart();
        Assert.True(game.IsOpen<MenuPanelView>() && !game.IsOpen<MainGameView>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADecisionAndThenItsResultLeftOpenAreReopenedAtTheNextStart_ThePlanCostTakenOnce()
    {
        using var game = TestGame.InCity();
        // GameJobTests.Ask opens a decision from the capitalist adviser. Pausing then writes it
        // into the backup.
        GameJobTests.Ask(game, CharacterType.CapitalistId);
        Engine.Pause(true);
        game.Restart();
        var decision = game.View<DecisionView>();
        Assert.True(game.IsOpen<DecisionView>() && game.UserService.IsPaused);
        Assert.Equal(game.UserService.GetTranslatedText("Decision_PlanB_3"), decision.ABContainer.TextB.text);
        TestGame.WaitShown(decision.UIAnimation);
        // The false answer is the one whose result is shown and kept. The third effect's converted
        // amount and the treasury are noted before the second restart.
        decision.OnOkClicked(false);
        string shown = game.View<DecisionResultView>().EffectList[2].TextChangeAmountConverted.text;
        long treasury = game.UserService.UserCityState.Treasury;
        Engine.Pause(true);
        game.Restart();

        var result = game.View<DecisionResultView>();
        Assert.True(game.IsOpen<DecisionResultView>() && game.UserService.IsPaused);
        Assert.Equal(shown, result.EffectList[2].TextChangeAmountConverted.text);
        // The same effect text and an unchanged treasury after the restart show that the plan's
        // cost was not taken a second time.
        Assert.Equal(treasury, game.UserService.UserCityState.Treasury);
        // Up to 300 seconds are allowed for the blocker to hide before OK is clicked. OK closes
        // the result and unpauses the game.
        Assert.True(Engine.RunUntil(() => !result.ImageBlocker.gameObject.activeSelf, 300));
        result.OnOkClicked();
        Assert.False(game.IsOpen<DecisionResultView>() || game.UserService.IsPaused);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnUpdatedGameRebuildsItsContentAndKeepsThePlayersRows()
    {
        using var game = new TestGame();
        game.UserService.SetCityName("Saved City");
        game.UserService.GainGem(7);
        long gems = game.Gems;
        // A content value is edited straight in the database. The start that follows keeps it,
        // because the app version is unchanged.
        game.UserService.Connection.Execute("UPDATE general_config SET base_gem = ?", 999);
        game.Restart();
        Assert.Equal(999, game.UserService.GeneralConfig.BaseGem);

        // Storing an older app version makes the next start rebuild the content, which drops the
        // edit. The player's name, gems and single UserStat row are kept.
        Common.SaveAppVersion("0.9");
        game.Restart();
        Assert.NotEqual(999, game.UserService.GeneralConfig.BaseGem);
        Assert.Equal("Saved City", game.UserService.GetUserData().GetName());
        Assert.Equal(gems, game.Gems);
        Assert.Single(game.UserService.Connection.Table<UserStat>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackKeyClosesTheTopPopupThenAsksBeforeQuittingTheMenu()
    {
        using var game = new TestGame();
        game.Restart();
        // From the second session on, a What's New popup opens over the menu. One second passes
        // before the back key is pressed.
        Assert.True(game.IsOpen<PopupOK>()); // What's New, from the second session on
        Engine.RunSeconds(1);

        // The first Escape closes the top popup. The second, with only the menu left, opens the
        // exit popup instead of quitting.
        game.PressKey(KeyCode.Escape);
        Assert.False(game.IsOpen<PopupOK>());
        game.PressKey(KeyCode.Escape);
        Assert.True(game.IsOpen<ExitPopup>());
        Assert.True(game.IsOpen<MenuPanelView>());
        TestGame.WaitShown(game.View<ExitPopup>().UIAnimation);
        game.View<ExitPopup>().OnBtnQuitClick();
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void QuitSavesTheUserDataAndTheVolumes()
    {
        using var game = new TestGame();
        game.UserService.SetTutorialFlag(TutorialFlag.Finish);
        // Restart quits the game, and the flag and volume set before it are expected after the new
        // start. The volume is read from the music source itself.
        game.ViewManager.SoundManager.MusicVolume = 0.3f;
        game.Restart();

        Assert.True(game.UserService.HasTutorialFlag(TutorialFlag.Finish));
        Assert.Equal(0.3f, game.ViewManager.GetComponent<SoundManager>().MusicSource.volume);
    }
}
