/*
 * Tests open the starter pack, mail, reward info, tutorial and help screens through their buttons
 * and check the views, the user's flags and stored data. Most tests build a running game with
 * TestGame or InMenu, click handlers on views fetched with game.View, and use WaitShown before
 * clicking a popup that is still animating. PassTutorial is the shared step that waits for a
 * tutorial popup and clicks Next until it closes; the tutorial test calls it after each screen
 * that brings a tutorial. Restart checks what persists, and each test ends by requiring
 * Engine.Errors to be empty.
 */
using System.IO;
using System.Linq;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static TestGame;

/// <summary>
/// The starter pack, mail, reward info, tutorial and help screens, opened from their buttons in
/// host/'s scene.
/// </summary>
public class ScreenTests
{
    // Clicks through the open tutorial until it closes.
    static void PassTutorial(TestGame game)
    {
        // The view is fetched once and reused for every page, since the same popup stays in place
        // while it steps through its pages.
        var tutorial = game.View<TutorialPopup>();
        // Up to 600 steps are allowed for the tutorial to appear; on failure the message lists the
        // logged errors.
        Assert.True(Engine.RunUntil(() => game.IsOpen<TutorialPopup>(), 600), string.Join("\n", Engine.Errors));
        // The cap of ten clicks makes a tutorial that never closes fail the assertion below
        // instead of looping without end.
        for (int i = 0; i < 10 && game.IsOpen<TutorialPopup>(); i++)
        {
            WaitShown(tutorial.UIAnimation);
            tutorial.OnBtnNextClick();
        }
        Assert.False(game.IsOpen<TutorialPopup>());
    }

    [Fact]
    public void TheTutorialSetsItsFlagsStepByStepAndEndsWithFinish()
    {
        using var game = new TestGame();
        var user = game.UserService;
        PassTutorial(game);
        Assert.True(user.HasTutorialFlag(TutorialFlag.GameStart | TutorialFlag.Intro | TutorialFlag.Year | TutorialFlag.Population));
        // The build tutorial's flag is set only once the build panel shows its own tutorial.
        Assert.False(user.HasTutorialFlag(TutorialFlag.Build));

        // The build panel opens by itself and shows its tutorial; the first building brings the
        // advisers' tutorial, after which the citizen has a decision ready.
        Assert.True(Engine.RunUntil(() => game.IsOpen<BuildStructureView>(), 600));
        PassTutorial(game);
        Assert.True(user.HasTutorialFlag(TutorialFlag.Build | TutorialFlag.Eco | TutorialFlag.NonEco));
        var build = game.View<BuildStructureView>();
        // The build panel must stop its animation before a build click takes effect.
        Assert.True(Engine.RunUntil(() => !build.IsPlaying, 300));
        build.OnBuildClicked(true);
        PassTutorial(game);
        Assert.True(user.HasTutorialFlag(TutorialFlag.BuildResult | TutorialFlag.Character));
        // After the first building the citizen's decision is ready, which the civilian button
        // below opens.
        Assert.Equal(CharacterState.DecisionReady, user.GetUserMapCharacter(CharacterType.CitizenId).State);

        game.View<MainGameView>().OnCivilianClicked();
        Assert.True(game.IsOpen<DecisionView>());
        PassTutorial(game);
        Assert.True(user.HasTutorialFlag(TutorialFlag.Decision));
        var decision = game.View<DecisionView>();
        WaitShown(decision.UIAnimation);
        decision.OnOkClicked(false);
        Assert.True(game.IsOpen<DecisionResultView>());
        PassTutorial(game);
        Assert.True(user.HasTutorialFlag(TutorialFlag.DecisionResult | TutorialFlag.Carbon | TutorialFlag.Growth | TutorialFlag.Treasury));
        // Finish is set only after the decision result has been dismissed and the final tutorial
        // passed.
        Assert.False(user.HasTutorialFlag(TutorialFlag.Finish));

        game.View<DecisionResultView>().OnOkClicked();
        PassTutorial(game);
        Assert.True(user.HasTutorialFlag(TutorialFlag.GameLose | TutorialFlag.GameWin | TutorialFlag.Finish));

        game.View<MainGameView>().OnPauseClicked();
        Assert.True(game.IsOpen<PauseView>());
        game.Restart();
        // The tutorial flags persist across a restart, so the next start does not replay them.
        Assert.True(game.UserService.HasTutorialFlag(TutorialFlag.Finish | TutorialFlag.GameStart));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheStarterPackShowsItsBundleAndABoughtPackReturnsToTheMenu()
    {
        using var game = InMenu();
        var menu = game.View<StartMenuView>();
        Assert.True(menu.StarterBundle.gameObject.activeSelf);
        menu.StarterBundle.OnBtnClick();
        var pack = game.View<StarterPackView>();
        Assert.True(game.IsOpen<StarterPackView>());
        IStarterPack starterPack = game.UserService.GetStartPack();
        // The pack view lists one row for each product in the bundle.
        Assert.Equal(starterPack.BundleDetail.StoreProductBundleCount, pack.List.Count);
        // The price is shown with two decimals after a dollar sign: a cost of 4.99 reads "$4.99".
        Assert.Equal(string.Format("${0:0.00}", starterPack.PurchaseCost), pack.TextPrice.text);

        WaitShown(pack.UIAnimation);
        // The next purchase from StandInStore is set to succeed, so the purchase below completes.
        StandInStore.NextPurchasePaid = true;
        pack.OnBtnBuyClick();
        Assert.True(Engine.RunUntil(() => game.IsOpen<PurchasePopup>(), 30));
        Assert.True(game.UserService.IsBundlePurchased(starterPack.IapStoreId));
        var popup = game.View<PurchasePopup>();
        // The purchase popup plays its success animation before its OK button is used.
        WaitShown(popup.UIAnimationSuccess);
        popup.OnBtnOKClick();
        Assert.False(game.IsOpen<StarterPackView>());
        Assert.True(game.IsOpen<MenuPanelView>());
        // A bought pack is no longer offered in the menu.
        Assert.False(menu.StarterBundle.gameObject.activeSelf);

        // The pack is sold once: a second purchase is refused and grants nothing.
        long gems = game.Gems;
        // The pack is bought once only: a second purchase returns false and the gem count stays as
        // it was.
        Assert.False(game.BuyPaid(starterPack.IapStoreId));
        Assert.Equal(gems, game.Gems);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheStarterPackOfferEndsWhenItsCountdownRunsOutAndStaysGoneAfterARestart()
    {
        using var game = InMenu();
        var menu = game.View<StartMenuView>();
        var pack = game.UserService.GetStartPack();
        menu.StarterBundle.OnBtnClick();
        var view = game.View<StarterPackView>();
        // After two seconds the menu's countdown and the pack view's countdown show the same time.
        Engine.RunSeconds(2);
        Assert.Equal(menu.StarterBundle.TextRemain.text, view.TextRemainTime.text);

        // All but the last second passes in one step; the clock takes the rest.
        game.UserService.UpdateIap((float)pack.RemainTime - 1);
        Engine.RunSeconds(2);
        // The remaining time stops at zero instead of going negative.
        Assert.Equal(0, pack.RemainTime);
        Assert.Equal("00:00:00", view.TextRemainTime.text);
        Assert.False(menu.StarterBundle.gameObject.activeSelf);
        WaitShown(view.UIAnimation);
        view.OnBtnCloseClick();
        Assert.True(game.IsOpen<MenuPanelView>());
        // Once the offer has ended, the menu shows its bird container.
        Assert.True(menu.BirdContainer.gameObject.activeSelf);

        game.Restart();
        Assert.False(game.View<StartMenuView>().StarterBundle.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AMailOfAnOwnedDecorationFromTheGameGivesGemsBackAndReturnsToTheGame()
    {
        // The game is built unstarted so the mailbox file exists before the first start reads it.
        using var game = new TestGame(start: false);
        // Four mails: piece 107 twice, then characters 102 and 101.
        File.WriteAllText(Path.Combine(game.DataPath, "mailbox.txt"), "4 deco 107\n5 deco 107\n6 char 102\n7 char 101\n");
        game.Start();
        game.UserService.SetTutorialFlag(TutorialFlag.Finish);
        long gems = game.Gems;

        game.View<MainGameView>().OnMailClicked();
        var mail = game.View<MailView>();
        Assert.Equal(4, mail.List.Count);
        WaitShown(mail.UIAnimation);
        var first = mail.List[0];
        first.OnBtnClaimClick();
        // The second click on the same mail must add neither the item nor gems.
        first.OnBtnClaimClick(); // a second tap on the same mail claims nothing more
        Assert.True(game.UserService.GetUserDecoration(107).IsOwned);
        // A piece the player does not own yet is granted as the item, with no gems.
        Assert.Equal(gems, game.Gems);
        game.View<GainServerItemPopup>().OnBtnOKClick();

        // Each claimed mail leaves the list, so index 0 is now the second mail for piece 107,
        // already owned, which pays out gems instead.
        mail.List[0].OnBtnClaimClick();
        Assert.True(game.Gems > gems);
        Assert.True(game.View<GainServerItemPopup>().ImageGemFrame.gameObject.activeSelf);
        game.View<GainServerItemPopup>().OnBtnOKClick();

        // A character is granted as the gacha grants one: new when not owned, gems when owned.
        gems = game.Gems;
        // Character 102 is not owned yet, so it is granted as a character and no gems change
        // hands.
        mail.List[0].OnBtnClaimClick();
        Assert.True(game.UserService.GetUserCharacter(102).IsOwned);
        Assert.Equal(gems, game.Gems);
        game.View<GainServerItemPopup>().OnBtnOKClick();
        // Character 101 is owned from the start, so this mail pays gems instead.
        mail.List[0].OnBtnClaimClick();
        Assert.True(game.Gems > gems);
        Assert.Empty(mail.List);
        // With every mail claimed the list is empty and the no-mail text shows.
        Assert.True(mail.TextNoMail.gameObject.activeSelf);

        mail.OnBtnCloseClick();
        Assert.False(game.IsOpen<MailView>());
        Assert.True(game.IsOpen<MainGameView>());
        game.Restart();
        Assert.True(game.UserService.GetUserCharacter(102).IsOwned);
        // A character granted by mail stays owned and new after a restart.
        Assert.True(game.UserService.GetUserCharacter(102).IsNew());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RewardInfoListsTheMilestonesAndClearsTheBadge()
    {
        using var game = InMenu();
        // The badge key is set first so the test can see that opening the view clears it.
        PlayerPrefs.SetInt(DefaultView.RewardInfoNotifyPrefKey, 1);
        game.View<StartMenuView>().OnRewardInfoClicked();
        var info = game.View<RewardInfoView>();
        Assert.True(game.IsOpen<RewardInfoView>());
        Assert.Equal(game.UserService.GetRewardList().Count, info.List.Count);
        // The first row holds the smallest population milestone, shown with thousands separators.
        Assert.Equal(string.Format("{0:n0}", game.UserService.GetRewardList().Min(r => r.PopulationValue)), info.List[0].TextPopulation.text);
        Assert.False(PlayerPrefs.HasKey(DefaultView.RewardInfoNotifyPrefKey));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATutorialAskedForWhileAnotherIsOpenFollowsItOnce()
    {
        using var game = new TestGame();
        var user = game.UserService;
        // The player reads the first tutorial while the build panel opens beneath it.
        Assert.True(Engine.RunUntil(() => game.IsOpen<BuildStructureView>(), 600));
        // Three seconds let the build panel settle beneath the open tutorial before the first
        // tutorial is asked for again.
        Engine.RunSeconds(3);
        // Asking again for the tutorial that is open must not queue it a second time.
        game.ViewManager.ShowTutorialPopup(TutorialFlag.GameStart);
        PassTutorial(game);
        // Passing the tutorials also sets the build panel's flags, so the tutorial asked for under
        // the first one followed it.
        Assert.True(user.HasTutorialFlag(TutorialFlag.Population | TutorialFlag.Build | TutorialFlag.NonEco));

        // The back key reaches the view on top again, not the closed tutorial.
        game.ViewManager.GoToPauseView();
        Engine.RunSeconds(2);
        // Escape must close the pause view; if the closed tutorial still took the back key, the
        // pause view would stay open.
        game.PressKey(KeyCode.Escape);
        Assert.False(game.IsOpen<PauseView>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AShowAnimationPlayedAgainEndsTheFirstWithItsOwnCallbackAndCallsTheNewOneAtItsEnd()
    {
        using var game = InMenu();
        var animation = game.View<PopupOK>().UIAnimation;
        var called = new System.Collections.Generic.List<string>();
        animation.PlayShowAnimation(() => called.Add("first"));
        // Playing again ends the first animation at once and calls its callback, while the second
        // callback waits for the new animation to end.
        animation.PlayShowAnimation(() => called.Add("second"));
        Assert.Equal(new[] { "first" }, called);
        WaitShown(animation);
        Assert.Equal(new[] { "first", "second" }, called);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheHelpPanelBrowsesItsPagesAndPausesTheGameThatOpenedIt()
    {
        using var game = new TestGame();
        game.UserService.SetTutorialFlag(TutorialFlag.Finish);
        var panel = game.View<TutorialPanelPopup>();
        // The first page's arrow, with its art, bounces and comes back to its place on each page change.
        var arrow = panel.Pages[0].TutorialArrowList[0].ImageArrow;
        // The arrow is given a sprite before the panel opens.
        arrow.sprite = new Sprite();
        // The arrow's resting place is recorded so each page change and the close can be checked
        // against it.
        Vector3 place = arrow.transform.localPosition;
        game.View<MainGameView>().OnTriggerHelpPanel();
        Assert.True(game.IsOpen<TutorialPanelPopup>());
        // The help panel pauses the game that opened it.
        Assert.True(game.UserService.IsPaused);
        WaitShown(panel.UIAnimation);
        // There is no previous page from the first page, so its button is hidden.
        Assert.False(panel.BtnPrev.gameObject.activeSelf);
        panel.OnBtnNextClick();
        Assert.True(panel.Pages[1].gameObject.activeSelf && !panel.Pages[0].gameObject.activeSelf);
        // The page text reads current over total, so page 2 of N shows "2/N".
        Assert.Equal("2/" + panel.Pages.Length, panel.TextPage.text);
        // A page change puts the arrow back in its place at once.
        Assert.Equal(place, arrow.transform.localPosition);
        panel.OnBtnPrevClick();
        Assert.True(panel.Pages[0].gameObject.activeSelf);
        Engine.RunSeconds(0.2f);
        // After 0.2 seconds on the first page the arrow has moved from its place, as it bounces.
        Assert.NotEqual(place, arrow.transform.localPosition);

        game.PressKey(KeyCode.Escape);
        Assert.False(game.IsOpen<TutorialPanelPopup>());
        // Closing the panel puts the arrow back in its place and resumes the game.
        Assert.Equal(place, arrow.transform.localPosition);
        Assert.False(game.UserService.IsPaused);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackOnTheNotEnoughGemStoreClosesOnlyThatPopup()
    {
        using var game = new TestGame();
        bool answered = false;
        // The popup is asked for over the running game, with a callback that records it was
        // answered.
        game.ViewManager.ShowNotEnoughGemPopup(true, () => answered = true, true);
        WaitShown(game.View<NotEnoughGemPopup>().UIAnimation);
        game.PressKey(KeyCode.Escape);
        // Back runs the popup's callback and closes only this popup: the game view stays open and
        // the start menu does not open.
        Assert.True(answered);
        Assert.False(game.IsOpen<NotEnoughGemPopup>());
        Assert.True(game.IsOpen<MainGameView>());
        Assert.False(game.IsOpen<StartMenuView>());
        Assert.Empty(Engine.Errors);
    }
}
