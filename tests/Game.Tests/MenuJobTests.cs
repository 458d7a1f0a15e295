/*
 * Tests drive the start menu and its side screens through the TestGame harness. Each test builds a
 * game, fresh or already in the menu through InMenu, and calls the views' own button handlers. It
 * then checks which views are open, the user's data, PlayerPrefs and the printed output. Restart
 * shows what survives into the next start, and every test ends by requiring Engine.Errors to be
 * empty, so any logged error fails it. CollectionPage and RatingAsked are shared walks through
 * several screens that return the view the assertions need.
 */
using System;
using System.Linq;
using Melsatra.Data;
using Melsatra.iCloudService;
using RED.Models;
using RED.Service;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The menu's jobs (JOBS.md 9-16) and the start-up ones no other test drives (3, 7), through
/// host/'s scene and the menu's own buttons.
/// </summary>
public class MenuJobTests
{
    [Fact]
    public void AnUploadedBackupIsRefreshedAtTheNextStart()
    {
        using var game = new TestGame();
        // The cloud service comes from the running ViewManager, so the backup below is taken by
        // the same service that the next start will use.
        var cloud = game.ViewManager.iCloudService;
        // Backed up once, as the settings' cloud row does.
        cloud.AddDataToCloud(CommonCloudFunction.GetiCloudData("user.gamedata"), ok => PlayerPrefs.SetString("last_icloud_date", "earlier"));
        // The upload's callback wrote "earlier" as the last backup date; only a fresh upload
        // during this second start can replace it.
        game.Restart();

        int? session = null;
        // A separate service reads back whatever the cloud now holds, so the check sees the stored
        // copy and not the in-memory user data.
        new iCloudService().GetFileFromCloud(data => session = (int)data.GetIntByKey("game_session"));
        // A session count of 2 can only come from a copy written during the second start; the
        // backup taken before the restart would still carry 1.
        Assert.Equal(2, session);
        Assert.NotEqual("earlier", PlayerPrefs.GetString("last_icloud_date"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ComingBackFromTheBackgroundCountsTheTimeAwayOffTheStarterPack()
    {
        using var game = InMenu();
        // Pausing stands for the app going to the background, so the sign-out time set next is the
        // one read when the app resumes.
        Engine.Pause(true);
        var user = (UserData)game.UserService.GetUserData();
        double remain = game.UserService.GetStartPack().RemainTime;
        user.SignOutTime = DateTime.UtcNow.AddHours(-1);
        Engine.Pause(false);
        // One hour is 3600 seconds off the pack's clock: 3599 allows for rounding, and the upper
        // bound leaves room for clock time spent by the test itself.
        Assert.InRange(remain - game.UserService.GetStartPack().RemainTime, 3599, 3700);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StartingANewGameFromTheMenuGivesAFreshCityAndTheGameStartTutorial()
    {
        using var game = InMenu();
        var user = game.UserService;
        // Treasury and months are set away from their start values so that the reset by a new game
        // shows in the assertions below.
        user.UserCityState.Treasury = 1;
        user.UserCityState.ElapsedMonths = 40;

        game.View<MenuPanelView>().OnStartNewGameClicked();
        Assert.True(game.IsOpen<MainGameView>());
        Assert.False(game.IsOpen<StartMenuView>());
        Assert.True(game.IsOpen<TutorialPopup>());
        Assert.Equal(user.GeneralConfig.BaseTreasury, user.UserCityState.Treasury);
        Assert.Equal(0, user.UserCityState.ElapsedMonths);
        // Character types 1, 2 and 3 start with characters 101, 201 and 301 on the map.
        Assert.Equal(new[] { 101, 201, 301 }, new[] { 1, 2, 3 }.Select(t => user.GetUserMapCharacter(t).CharacterId));
        var hud = game.View<MainGameView>();
        // The HUD takes a couple of seconds to count up to its values; StartsWith allows more text
        // after the formatted treasury.
        Engine.RunSeconds(2);
        Assert.StartsWith(string.Format("{0:n0}", user.GeneralConfig.BaseTreasury), hud.TreasuryContainer.Text.text);
        Assert.Equal(string.Format("{0:n0}", user.GeneralConfig.BasePopulation), hud.PopulationContainer.Text.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ARenamedCityKeepsItsNameAfterARestart()
    {
        using var game = InMenu();
        var menu = game.View<MenuPanelView>();
        menu.OnBtnEditNameClick();
        menu.InputTextCityName.text = "Greenhaven";
        // The name is committed only by this handler; setting the input text alone saves nothing.
        menu.OnCityNameChanged();
        game.Restart();

        Assert.Equal("Greenhaven", game.UserService.GetUserData().GetName());
        Assert.Equal("Greenhaven", game.View<MenuPanelView>().InputTextCityName.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheMenuShowsTheBestCityAndTheRank()
    {
        using var game = new TestGame();
        var user = (UserData)game.UserService.GetUserData();
        user.HighScorePopulation = 123456;
        user.HighScoreMonths = 18;
        // The scores must be saved before the restart, or the menu would read the old values.
        user.Save();
        game.Restart();

        var menu = game.View<MenuPanelView>();
        string term = game.UserService.GetTranslatedText("UI_GameResult_Term");
        // The population is shown with thousands separators: 123456 becomes "123,456".
        Assert.Equal("123,456", menu.HighestCityValueContainer.TextValue.text);
        // Months are shown as years: 18 / 12 = 1.5, followed by the translated term.
        Assert.Equal("1.5 " + term, menu.HighestYearContainer.TextValue.text);
        // With no signed-in player there is no rank, and the menu shows "-".
        Assert.Equal("-", menu.RankContainer.TextValue.text);

        // Signing in brings a rank, which the open menu takes at once.
        game.ViewManager.SocialManager.SignIn(null);
        // Raising TriggerNewScore makes the open menu fetch the rank again, without reopening it.
        game.UserService.TriggerNewScore = true;
        Assert.Equal("1", menu.RankContainer.TextValue.text);
        Assert.Empty(Engine.Errors);
    }

    // Opens a page of the collection from the menu's button; its cells in screen order.
    static CollectionElementView[] CollectionPage(TestGame game, Action<CollectionCategoryView> button)
    {
        // The collection opens from the start menu, and its category screen must finish showing
        // before a category button is clicked.
        game.View<StartMenuView>().OnCollectionClicked();
        var category = game.View<CollectionCategoryView>();
        WaitShown(category.UIAnimation);
        button(category);
        Assert.True(game.IsOpen<CollectionSubcategoryView>());
        var page = game.View<CollectionSubcategoryView>();
        WaitShown(page.UIAnimation);
        // GetComponentsInChildren returns the cells in hierarchy order, which is the order they
        // appear on the page.
        return page.Content.GetComponentsInChildren<CollectionElementView>();
    }

    static bool Owned(CollectionElementView cell)
    {
        // An owned cell shows its background and hides the gray cover; a locked cell or a padding
        // cell fails one of the two checks.
        return cell.ImageBg.gameObject.activeSelf && !cell.ImageGrayout.gameObject.activeSelf;
    }

    [Fact]
    public void TheCollectionListsTheDecorationsAndAnEquippedPetComesWithTheNextGame()
    {
        using var game = InMenu();
        var user = game.UserService;
        // A pet won after the first game: owned, not in use, marked new.
        user.GainGem(30);
        Assert.True(user.UnlockDecortaion(103));
        // Pets 101 and 103, deco pieces 102 and 107, floor 104, each group padded to a row of 3.
        var cells = CollectionPage(game, c => c.OnBtnDecorationClick());
        // Nine cells: pets 101 and 103 plus one blank, pieces 102 and 107 plus one blank, and
        // floor 104 plus two blanks.
        Assert.Equal(9, cells.Length);
        Assert.Equal(user.GetTranslatedText("UI_CollectionCategory_Decoration"), game.View<CollectionSubcategoryView>().TextTitle.text);
        // Owned are pet 101 at 0, the new pet 103 at 1, piece 102 at 3 and floor 104 at 6; piece
        // 107 at 4 is still locked.
        Assert.Equal(new[] { 0, 1, 3, 6 }, Enumerable.Range(0, 9).Where(i => Owned(cells[i])));
        Assert.True(cells[1].ImageNew.gameObject.activeSelf);
        // Showing the page clears the item's new state in the data, while the cell it has already
        // built keeps its badge.
        Assert.False(user.GetUserDecoration(103).IsNew());

        cells[1].OnBtnSelfClick();
        var detail = game.View<CollectionDetailsView>();
        Assert.True(game.IsOpen<CollectionDetailsView>());
        Assert.Equal(user.GetTranslatedText("Decoration_DecorationName_103"), detail.TextName.text);
        Assert.Contains(detail.DetailEffectComponents, e => e.gameObject.activeSelf);
        Assert.True(detail.DecorationContainer.gameObject.activeSelf && detail.BtnUse.gameObject.activeSelf);
        WaitShown(detail.UIAnimation);
        detail.OnBtnUseClick();

        Assert.False(detail.BtnUse.gameObject.activeSelf);
        Assert.Equal(user.GetTranslatedText("UI_CollectionDetail_InUse"), detail.TextUsedOwned.text);
        // Using pet 103 deselects pet 101, which was in use until now.
        Assert.False(user.GetUserDecoration(101).IsSelected);
        game.View<MenuPanelView>().OnStartNewGameClicked();
        // The pet chosen in the collection is the one the new game starts with.
        Assert.Equal(103, user.PetSelected.DecorationId);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCharacterAndStructurePagesOpenTheDetailsOfTheirItems()
    {
        using var game = InMenu();
        var user = game.UserService;
        CollectionPage(game, c => c.OnBtnCharacterClick())[0].OnBtnSelfClick();
        var detail = game.View<CollectionDetailsView>();
        Assert.Equal(user.GetTranslatedText("Characters_CharacterName_101"), detail.TextName.text);
        // Character 101 is one the player starts with, so its details read as appointed.
        Assert.Equal(user.GetTranslatedText("UI_CollectionDetail_Appointed"), detail.TextUsedOwned.text);
        Assert.True(detail.CharacterContainer.gameObject.activeSelf);

        // The first eco-friendly structure is the first cell on the structure page; it is read
        // before the page is opened.
        int structure = user.GetEcoFriendlyStructure(true)[0];
        CollectionPage(game, c => c.OnBtnStructureClick())[0].OnBtnSelfClick();
        Assert.Equal(user.GetTranslatedText("UI_CollectionCategory_Structure"), game.View<CollectionSubcategoryView>().TextTitle.text);
        // The same details view is reused, so the earlier reference now shows the structure.
        Assert.Equal(user.GetTranslatedText("Structure_StructureName_" + structure), detail.TextName.text);
        Assert.True(detail.ImageMaxBlockBg.gameObject.activeSelf);
        // The lock image shows exactly when the structure is not owned.
        Assert.Equal(user.GetStructureData(structure).IsOwned, !detail.ImageLocked.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AGroupThatFillsWholeRowsGetsNoBlankRow()
    {
        using var game = new TestGame();
        // A third pet and a third eco structure in the content.
        game.UserService.Connection.Execute("INSERT INTO decoration (decoration_id, decoration_name, sequence, type, rarity) VALUES (?, ?, 3, 'Pet', 'Common')", 105, 105);
        game.UserService.Connection.Execute("INSERT INTO structure (structure_id, sequence, is_eco_friendly, rarity, structure_name, image_id) VALUES (?, 3, 1, 'Epic', 'Dam', ?)", 212, 212);
        // The restart makes the game load the new content rows.
        game.Restart();

        // Still nine cells: three pets with no blank, two pieces plus one blank, one floor plus
        // two blanks.
        Assert.Equal(9, CollectionPage(game, c => c.OnBtnDecorationClick()).Length);
        var header = game.View<CollectionSubcategoryView>().Content.GetComponentsInChildren<SubcategoryHeader>()[0];
        // The first header counts owned over total pets: only 101 of the three is owned.
        Assert.Equal("1 / 3", header.TextCount.text);
        Assert.Equal(6, CollectionPage(game, c => c.OnBtnStructureClick()).Length);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLeaderboardButtonOpensThePlatformLeaderboard()
    {
        using var game = InMenu();
        // Printed captures what the call writes to the output, which is where the platform
        // leaderboard request shows up.
        string printed = Printed(() => game.View<StartMenuView>().OnLeaderboardClicked());
        Assert.Contains("leaderboard leaderboard_population", printed);
        Assert.Empty(Engine.Errors);
    }

    // Closes What's New on the second start, then ends the install's second game back in the
    // menu, which asks for a rating.
    static RateOurGamePopup RatingAsked(TestGame game)
    {
        // On the second start the What's New popup comes first and must be closed before the menu
        // can be used.
        Assert.True(game.IsOpen<PopupOK>());
        WaitShown(game.View<PopupOK>().UIAnimation);
        game.View<PopupOK>().OnBtnOKClick();
        // Closing What's New stores the app version it was shown for.
        Assert.Equal("1.0.0", PlayerPrefs.GetString("whats_new_app_version"));

        // The tutorial is marked done before the new game starts.
        game.UserService.SetTutorialFlag(TutorialFlag.Finish);
        game.View<MenuPanelView>().OnStartNewGameClicked();
        // Leaving the game and going back to the menu ends the install's second game, and that is
        // when the rating request opens.
        game.UserService.LeaveGame(false);
        game.ViewManager.GoToMenuViewFromGame();
        Assert.True(game.IsOpen<RateOurGamePopup>());
        WaitShown(game.View<RateOurGamePopup>().UIAnimation);
        return game.View<RateOurGamePopup>();
    }

    [Fact]
    public void WhatsNewThenFiveStarsAndAReviewLeadToTheStore()
    {
        using var game = InMenu();
        RatingAsked(game).OnFiveStarClick();
        // Five stars are stored as 5 in rate_done.
        Assert.Equal(5, PlayerPrefs.GetInt("rate_done"));

        var review = game.View<ShareAndReviewPopup>();
        Assert.True(game.IsOpen<ShareAndReviewPopup>());
        WaitShown(review.UIAnimation);
        Assert.Contains("OpenURL: https://go.onelink.me", Printed(review.OnBtnDoItClick));
        // Following the review link marks the review as done and closes the popup.
        Assert.Equal(1, PlayerPrefs.GetInt("review_done"));
        Assert.False(game.IsOpen<ShareAndReviewPopup>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FewerThanFiveStarsThankThePlayerAndOfferAFeedbackMail()
    {
        using var game = InMenu();
        RatingAsked(game).OnOneToFourStarClick();
        // Any rating from one to four stars is stored as 1, not as the number of stars.
        Assert.Equal(1, PlayerPrefs.GetInt("rate_done"));

        var thanks = game.View<ThankForRatingPopup>();
        Assert.True(game.IsOpen<ThankForRatingPopup>());
        Assert.False(game.IsOpen<ShareAndReviewPopup>());
        WaitShown(thanks.UIAnimation);
        Assert.Contains("OpenURL: mailto:", Printed(thanks.OnSendFeedbackClicked));
        Assert.Equal(1, PlayerPrefs.GetInt("review_done"));
        Assert.False(game.IsOpen<ThankForRatingPopup>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheQuizButtonOnlyPlaysItsSound()
    {
        using var game = InMenu();
        // The list of active views is taken before the click, so the later list can show that
        // nothing opened or closed.
        var shown = UnityEngine.Object.FindObjectsOfType<DefaultView>().Where(v => v.gameObject.activeSelf).ToList();
        game.View<StartMenuView>().OnQuizClicked();
        Assert.Equal("ButtonQuiz", game.ViewManager.GetComponent<SoundManager>().SoundSource.lastOneShot.name);
        Assert.Equal(shown, UnityEngine.Object.FindObjectsOfType<DefaultView>().Where(v => v.gameObject.activeSelf).ToList());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ANewGameAfterOneThatReachedADecisionSetReportsThatSet()
    {
        using var game = InMenu();
        // The reached decision set is logged before the new game, whose start reports it.
        game.UserService.LogStat(StatType.decision_set_reach_n, 50);
        string printed = Printed(game.View<MenuPanelView>().OnStartNewGameClicked);
        Assert.Contains("Tapjoy stand-in: decision_set_retain_02", printed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheMenuShowsOneInterstitialPerStartMenu()
    {
        using var game = new TestGame();
        string printed = Printed(() =>
        {
            // Restart opens the start menu; going to settings and back reopens it, and the single
            // matching line shows the second opening brought no further interstitial.
            game.Restart();
            game.ViewManager.GoToSettingView();
            game.ViewManager.GoToMenuView();
        });
        Assert.Single(printed.Split('\n'), l => l.StartsWith("Chartboost: interstitial"));
        Assert.Empty(Engine.Errors);
    }
}
