using RED.Service;
using UnityEngine;
using Xunit;

/// <summary>
/// Start, resume, back key, game time and quit, through host/'s scene and the frame loop.
/// </summary>
public class StartupTests
{
    [Fact]
    public void FirstStartShowsLoadingThenANewGame()
    {
        using var game = new TestGame(start: false);
        game.Launch();
        Assert.True(Engine.RunUntil(() => game.IsOpen<LoadingView>(), 5));
        game.WaitUntilLoaded();

        Assert.True(game.IsOpen<MainGameView>());
        Assert.False(game.IsOpen<StartMenuView>());
        Assert.Equal(1, PlayerPrefs.GetInt("user_first_entry"));
        Assert.True(game.UserService.IsFirstGame);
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

    [Fact]
    public void GameTimeRunsAndASavedGameIsResumedAtTheNextStart()
    {
        using var game = new TestGame();
        game.UserService.SetTutorialFlag(TutorialFlag.Finish);
        int months = game.UserService.UserCityState.ElapsedMonths;
        Engine.RunSeconds(3 * game.UserService.GeneralConfig.MonthRefreshTime + 2);
        months = game.UserService.UserCityState.ElapsedMonths - months;
        Assert.True(months >= 2, "months passed: " + months);

        Engine.Pause(true);
        bool building = game.IsOpen<BuildStructureView>();
        int saved = game.UserService.UserCityState.ElapsedMonths;
        game.Restart();

        Assert.True(game.UserService.HasGameBackup);
        Assert.True(game.IsOpen<MainGameView>());
        Assert.True(building ? game.IsOpen<BuildStructureView>() : game.IsOpen<PauseView>());
        Assert.Equal(saved, game.UserService.UserCityState.ElapsedMonths);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackKeyGoesToTheTopPopupThenToTheCurrentView()
    {
        using var game = new TestGame();
        game.Restart();
        Assert.True(game.IsOpen<PopupOK>()); // What's New, from the second session on
        Engine.RunSeconds(1);

        game.PressKey(KeyCode.Escape);
        Assert.False(game.IsOpen<PopupOK>());
        game.PressKey(KeyCode.Escape);
        Assert.True(game.IsOpen<ExitPopup>());
        Assert.True(game.IsOpen<MenuPanelView>());
    }

    [Fact]
    public void QuittingAGameToTheMenuAndStartingAnotherGivesALiveGame()
    {
        using var game = new TestGame();
        game.UserService.SetTutorialFlag(TutorialFlag.Finish);
        game.Restart();
        game.View<MenuPanelView>().OnStartNewGameClicked();
        Assert.True(game.IsOpen<MainGameView>());
        Assert.False(game.IsOpen<StartMenuView>());

        game.View<MainGameView>().OnPauseClicked();
        Engine.RunSeconds(1);
        game.View<PauseView>().OnMainMenuClicked();
        Engine.RunSeconds(1);
        game.View<PopupYesNo>().OnBtnYesClick();
        Assert.False(game.IsOpen<PopupYesNo>());
        Assert.False(game.IsOpen<PauseView>());
        Assert.False(game.IsOpen<MainGameView>());
        Assert.True(game.IsOpen<MenuPanelView>());

        // The second game's view follows the game again: the build panel opens by itself.
        game.View<MenuPanelView>().OnStartNewGameClicked();
        Assert.True(Engine.RunUntil(() => game.IsOpen<BuildStructureView>(), 3000));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void QuitSavesTheUserDataAndTheVolumes()
    {
        using var game = new TestGame();
        game.UserService.SetTutorialFlag(TutorialFlag.Finish);
        game.ViewManager.SoundManager.MusicVolume = 0.3f;
        game.Restart();

        Assert.True(game.UserService.HasTutorialFlag(TutorialFlag.Finish));
        Assert.Equal(0.3f, game.ViewManager.GetComponent<SoundManager>().MusicSource.volume);
    }
}
