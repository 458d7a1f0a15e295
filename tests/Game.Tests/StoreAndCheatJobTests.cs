/*
 * Drives the gem store, the gacha and the cheat build's tools through the test harness.
 * BuyFirstProduct decides through StandInStore.NextPurchasePaid whether a purchase succeeds, then
 * waits for the purchase popup. OpenGacha sets the gem balance to an exact amount before opening
 * the gacha, and Spin clicks a draw and closes its reward popup. WithCheats turns the EnableCheat
 * flag on for one loaded game and off again in finally. The NoAds test restores its flag in
 * finally as well, because both flags are static and outlive a single test.
 */
using System;
using System.Linq;
using Melsatra.AdsService;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static TestGame;

/// <summary>
/// Jobs 34-36 and 49-50: gem purchases, the not-enough-gem route to the store, gacha draws
/// by gems, video and the free-spin timer, and the cheat build's debug view and settings buttons.
/// </summary>
public class StoreAndCheatJobTests
{
    // The game with EnableCheat on, set after the scene is built and before its first frame on the
    // details the game reads (those GameManager.Awake registered first in this process, kept across
    // scenes); `run` gets the loaded game, and the flag is switched off again afterwards.
    static void WithCheats(Action<TestGame> run)
    {
        // The game is created unstarted, so the flag can be set after Launch but before the
        // loading frames run.
        using var game = new TestGame(start: false);
        game.Launch();
        REDApplicationDetails.CurrentDetails.EnableCheat = true;
        try
        {
            game.WaitUntilLoaded();
            run(game);
        }
        finally
        {
            REDApplicationDetails.CurrentDetails.EnableCheat = false;
        }
    }

    // Buys the first product of the open store view (or not-enough-gem popup), paid by default.
    static void BuyFirstProduct(TestGame game, StorePanelView store, bool paid = true)
    {
        WaitShown(store.UIAnimation);
        // The next store purchase succeeds or fails by this flag. The purchase popup opens either
        // way, and up to 30 seconds are allowed for it.
        StandInStore.NextPurchasePaid = paid;
        store.List[0].OnBtnClick();
        Assert.True(Engine.RunUntil(() => game.IsOpen<PurchasePopup>(), 30));
    }

    // Opens the gacha from the menu with `gems` gems and waits for its show animation.
    static GachaView OpenGacha(TestGame game, long gems)
    {
        // The whole balance is spent before the new amount is granted, so the balance ends equal
        // to gems. For example, OpenGacha(game, 0) leaves no gems at all.
        game.UserService.Spend(Currency.Gem, game.Gems);
        game.UserService.GainGem(gems);
        game.View<StartMenuView>().OnBoxesClicked();
        var gacha = game.View<GachaView>();
        WaitShown(gacha.UIAnimation);
        return gacha;
    }

    [Fact]
    public void TheStoreListsItsProductsAndOnlyAPaidPurchaseGrantsTheGems()
    {
        using var game = InMenu();
        long gems = game.Gems;
        game.View<StartMenuView>().OnStoreClicked();
        var store = game.View<StorePanelView>();
        // The store shows one entry per product in the service's IAP list.
        Assert.Equal(game.UserService.GetStoreIapList().Count, store.List.Count);
        // The gem text uses the "{0:n0}" format, with group separators and no decimals. In an
        // English culture, for example, 1234 shows as "1,234".
        Assert.Equal(string.Format("{0:n0}", gems), store.TextGem.text);
        IapStore product = game.UserService.GetIapStore(game.UserService.GetStoreIapList()[0]);
        // A failed purchase shows the cross, leaves the gems as they were and does not mark a
        // paying user.
        BuyFirstProduct(game, store, paid: false);
        Assert.True(game.View<PurchasePopup>().ImageCross.gameObject.activeSelf);
        Assert.Equal(gems, game.Gems);
        Assert.False(game.UserService.IsPayUser());
        WaitShown(game.View<PurchasePopup>().UIAnimationFailure);
        game.View<PurchasePopup>().OnBtnOKClick();
        // Up to 300 seconds are allowed for the failure popup to close before the paid purchase.
        Assert.True(Engine.RunUntil(() => !game.IsOpen<PurchasePopup>(), 300));

        BuyFirstProduct(game, store);

        // The paid purchase adds the product's Amount, marks a paying user and refreshes the
        // store's gem text.
        Assert.Equal(gems + product.Amount, game.Gems);
        Assert.True(game.UserService.IsPayUser());
        Assert.Equal(string.Format("{0:n0}", gems + product.Amount), store.TextGem.text);
        var popup = game.View<PurchasePopup>();
        Assert.True(popup.ImageTick.gameObject.activeSelf && !popup.ImageCross.gameObject.activeSelf);
        WaitShown(popup.UIAnimationSuccess);
        popup.OnBtnOKClick();
        Assert.False(game.IsOpen<PurchasePopup>());
        Assert.True(game.IsOpen<StorePanelView>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShortOfGemsTheGachaOffersTheGemStoreAndAPurchaseThereClosesIt()
    {
        using var game = InMenu();
        var gacha = OpenGacha(game, 0);
        // With 0 gems, a draw opens the not-enough-gem popup and grants nothing.
        gacha.OnBtnGachaClick();
        Assert.True(game.IsOpen<NotEnoughGemPopup>());
        Assert.False(game.IsOpen<GainItemPopup>());

        BuyFirstProduct(game, game.View<NotEnoughGemPopup>());
        // A purchase made from that popup closes it, leaves the gacha open and refreshes the
        // gacha's gem text.
        Assert.False(game.IsOpen<NotEnoughGemPopup>());
        Assert.True(game.IsOpen<GachaView>());
        Assert.Equal(string.Format("{0:n0}", game.Gems), gacha.TextGem.text);

        WaitShown(game.View<PurchasePopup>().UIAnimationSuccess);
        game.View<PurchasePopup>().OnBtnOKClick();
        // The store button opens the store panel in place of the gacha.
        gacha.OnBtnGoToStoreClick();
        Assert.True(game.IsOpen<StorePanelView>());
        Assert.False(game.IsOpen<GachaView>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShortOfGemsTheTipPopupOffersTheGemStoreAndAfterBuyingYesCloses()
    {
        using var game = new TestGame();
        game.UserService.Spend(Currency.Gem, game.Gems);
        Popup.CallBackIndex? answer = null;
        game.ViewManager.ShowBuyTipPopup(ans => answer = ans, false);
        var tip = game.View<TipPopup>();
        WaitShown(tip.UIAnimation);
        // With no gems, Yes opens the not-enough-gem popup and leaves the callback uncalled.
        tip.OnBtnYesClick();
        Assert.True(game.IsOpen<NotEnoughGemPopup>());
        Assert.Null(answer);

        BuyFirstProduct(game, game.View<NotEnoughGemPopup>());
        Assert.False(game.IsOpen<NotEnoughGemPopup>());
        // After the purchase, the tip popup shows the new balance, and Yes now answers the
        // callback and closes.
        Assert.Equal(string.Format("{0:n0}", game.Gems), tip.TextUserGems.text);
        tip.OnBtnYesClick();
        Assert.Equal(Popup.CallBackIndex.Yes, answer);
        Assert.False(game.IsOpen<TipPopup>());
        Assert.Empty(Engine.Errors);
    }

    // Spins and closes the reward popup; returns whether it showed a new item.
    static bool Spin(TestGame game, Action click)
    {
        click();
        var popup = game.View<GainItemPopup>();
        // Up to 600 seconds are allowed for the reward popup. The engine's errors are joined into
        // the failure message.
        Assert.True(Engine.RunUntil(() => game.IsOpen<GainItemPopup>(), 600), string.Join("\n", Engine.Errors));
        // Whether the item is new is read before the popup is closed. The popup is held for 3
        // seconds before OK is clicked.
        bool isNew = popup.TextNewGain.gameObject.activeSelf;
        WaitShown(popup.UIAnimation);
        Engine.RunSeconds(3);
        popup.OnBtnOKClick();
        Assert.False(game.IsOpen<GainItemPopup>());
        return isNew;
    }

    [Fact]
    public void AGemSpinCostsItsTicketAndAFreeSpinStartsTheCountdown()
    {
        using var game = InMenu();
        int cost = game.UserService.GeneralConfig.GachaTicketRequirement;
        // Exactly one ticket's worth of gems is granted, so the paid spin leaves 0 gems. The draw
        // button stays clickable even with no gems.
        var gacha = OpenGacha(game, cost);
        // The first spin of a player never repeats an owned item.
        Assert.True(Spin(game, gacha.OnBtnGachaClick));
        Assert.Equal(0, game.Gems);
        Assert.True(gacha.BtnGacha.interactable);

        // A paying player spins for free without a video; the free button then counts down.
        game.UserService.SetPayUser();
        Assert.True(gacha.BtnFreeGacha.interactable);
        Spin(game, gacha.OnBtnFreeGachaClick);
        Assert.False(game.ViewManager.VideoFinishPopup.gameObject.activeSelf);
        Assert.False(gacha.BtnFreeGacha.interactable);
        // After a free spin, the countdown lies between 1 second and FreeSpinTime, and its text
        // changes within 2 seconds.
        double left = game.UserService.GetUserData().FreeSpinCountDown;
        Assert.InRange(left, 1, game.UserService.GeneralConfig.FreeSpinTime);
        string shown = gacha.TextFreeGachaCountDown.text;
        Engine.RunSeconds(2);
        Assert.NotEqual(shown, gacha.TextFreeGachaCountDown.text);

        // UpdateUserData is given the remaining time less one second. After 3 more seconds of
        // frames the free button is expected to be clickable and its block image hidden.
        game.UserService.UpdateUserData((float)left - 1);
        Engine.RunSeconds(3);
        Assert.True(gacha.BtnFreeGacha.interactable);
        Assert.False(gacha.ImageFreeGachaBlock.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFirstDrawGivesAMissingItem_DuplicatesPayGemsBackAndEveryThirdInARowLooksForOne()
    {
        using var game = InMenu();
        var user = game.UserService;
        // Every decoration, character 102 and structure 210 are made owned, which leaves structure
        // 211 as the missing item. The first draw spends one ticket's worth of the 4 granted,
        // leaving 3.
        user.UnlockAllDecorations();
        user.GetUserCharacter(102).IsOwned = user.GetUserStructure(210).IsOwned = true;
        int cost = user.GeneralConfig.GachaTicketRequirement;
        var gacha = OpenGacha(game, 4 * cost);
        // Whatever it draws, a player's first draw ends on the one item still missing.
        Assert.True(Spin(game, gacha.OnBtnGachaClick));
        Assert.True(user.GetUserStructure(211).IsOwned);
        var popup = game.View<GainItemPopup>();
        Assert.Equal(user.GetTranslatedText("Structure_StructureName_211"), popup.TextName.text);
        Assert.Equal(user.GetTranslatedText("Structure_StructureDescription_211"), popup.TextDesc.text);
        Assert.Equal(3 * cost, game.Gems);

        var streak = new int[3];
        for (int spin = 0; spin < 3; spin++)
        {
            long gems = game.Gems;
            Assert.False(Spin(game, gacha.OnBtnGachaClick));
            // Each duplicate costs one ticket and pays back between 5 and 10 gems. With a cost of
            // 100, for example, 500 gems end between 405 and 410.
            Assert.InRange(game.Gems, gems - cost + 5, gems - cost + 10);
            streak[spin] = PlayerPrefs.GetInt("gacha_dup_count");
        }
        // The stored duplicate streak reads 1, then 2, then 0, so the third duplicate in a row
        // resets it.
        Assert.Equal(new[] { 1, 2, 0 }, streak);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFreeSpinPlaysItsVideoFirst_WithoutAdsTheNoVideoPopupShows()
    {
        using var game = InMenu();
        // A non-paying player with 0 gems gets a video before the free spin. Its finish popup must
        // appear within 30 seconds, and its OK leads to the reward.
        OpenGacha(game, 0).OnBtnFreeGachaClick();
        var videoFinish = game.ViewManager.VideoFinishPopup;
        Assert.True(Engine.RunUntil(() => videoFinish.gameObject.activeSelf, 30));
        Engine.RunSeconds(2);
        videoFinish.OnBtnOKClick();
        Assert.True(Engine.RunUntil(() => game.IsOpen<GainItemPopup>(), 600));
        Assert.Empty(Engine.Errors);

        // With the NoAds flag set, a second game opened in the same test shows the no-video popup
        // within 2 frames and never opens the video finish popup.
        IronSourceService.NoAds = true;
        try
        {
            using var noAds = InMenu();
            OpenGacha(noAds, 0).OnBtnFreeGachaClick();
            Engine.RunFrames(2);
            Assert.True(noAds.IsOpen<NoVideoPopup>());
            Assert.False(noAds.ViewManager.VideoFinishPopup.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            IronSourceService.NoAds = false;
        }
    }

    [Fact]
    public void TheDebugViewOfACheatBuildChangesTheCityAtOnce()
    {
        WithCheats(game =>
        {
            var user = game.UserService;
            // The cheat build marks the single UserStat row as cheated, and the main view shows
            // the debug button.
            Assert.True(user.Connection.Table<UserStat>().Single().IsCheated);
            user.SetTutorialFlag(TutorialFlag.Finish);
            var main = game.View<MainGameView>();
            Assert.True(main.BtnDebug.gameObject.activeSelf);
            main.OnDebugClicked();
            var debug = game.View<DebugView>();
            Assert.True(game.IsOpen<DebugView>());

            long population = user.UserCityState.Population, treasury = user.UserCityState.Treasury, gems = game.Gems;
            long carbon = user.UserCityState.AccumulatedCarbonEmission;
            // Each debug button changes its value at once by the given amount. The happiness
            // change of -2 brings the citizen adviser to 0 from this start state.
            debug.OnChangePopulationClicked(1000);
            debug.OnChangeCarbonEmissionClicked(500);
            debug.OnGainTreasuryClicked(300);
            debug.OnGainGem(50);
            debug.OnChangeCitizenHappinessClicked(-2f);
            Assert.Equal(population + 1000, user.UserCityState.Population);
            Assert.Equal(carbon + 500, user.UserCityState.AccumulatedCarbonEmission);
            Assert.Equal(treasury + 300, user.UserCityState.Treasury);
            Assert.Equal(gems + 50, game.Gems);
            Assert.Equal(0f, user.GetUserMapCharacter(CharacterType.CitizenId).Happiness);
            // Reaching the end game fills the map up to MAX_STRUCTURE_COUNT structures and sets
            // the population to 10,000,000.
            debug.OnReachEndGameClicked(false);
            Assert.Equal(UserService.MAX_STRUCTURE_COUNT, user.UserMapGridObjects.Values.Count(x => x.ObjectType == MapObjectType.Structure));
            Assert.Equal(10000000L, user.UserCityState.Population);

            debug.OnCloseClicked();
            Assert.False(game.IsOpen<DebugView>());
            Assert.True(game.IsOpen<MainGameView>());
            Assert.Empty(Engine.Errors);
        });
    }

    [Fact]
    public void TheCheatButtonsOfTheSettingsSetTheirTestStates()
    {
        WithCheats(game =>
        {
            game.Restart();
            var user = game.UserService;
            var settings = game.OpenSettings();

            // Cheat 0 opens the share and review popup, cheat 2 makes every decoration owned, and
            // cheat 4 clears the paying state set just before it. Cheat 5 resets the stored
            // RateDone flag to 0.
            settings.OnBtnCheat(0);
            Assert.True(game.IsOpen<ShareAndReviewPopup>());
            settings.OnBtnCheat(2);
            Assert.All(user.Connection.Table<Decoration>(), d => Assert.True(user.GetUserDecoration(d.DecorationId).IsOwned));
            settings.OnBtnCheat(3);
            user.SetPayUser();
            settings.OnBtnCheat(4);
            Assert.False(user.IsPayUser());
            PlayerPrefs.SetInt(CommonString.RateDone, 1);
            settings.OnBtnCheat(5);
            Assert.Equal(0, PlayerPrefs.GetInt(CommonString.RateDone));

            // The loaded gacha sequence hands out its structure after the two decorations.
            settings.OnBtnCheat(6);
            game.ViewManager.GoToMenuView();
            var gacha = OpenGacha(game, 3 * user.GeneralConfig.GachaTicketRequirement);
            Spin(game, gacha.OnBtnGachaClick);
            Spin(game, gacha.OnBtnGachaClick);
            Assert.False(user.GetUserStructure(210).IsOwned);
            Spin(game, gacha.OnBtnGachaClick);
            Assert.True(user.GetUserStructure(210).IsOwned);
            Assert.Empty(Engine.Errors);

            // Reset, clicked within a frame as the UI does: the scene reloads at its end into a
            // fresh install that goes straight into a first game.
            game.ViewManager.GoToSettingView();
            Action click = null;
            // The handler removes itself before calling reset, so the reset runs exactly once,
            // inside the next frame run by RunFrames(1). The scene then reloads into a new first
            // game without structure 210.
            click = () => { Engine.Updated -= click; settings.OnBtnCheatResetGameClick(); };
            Engine.Updated += click;
            Engine.RunFrames(1);
            game.WaitUntilLoaded();
            Assert.True(game.IsOpen<MainGameView>());
            Assert.False(game.UserService.GetUserStructure(210).IsOwned);
            Assert.True(game.UserService.IsFirstGame);
            Assert.Empty(Engine.Errors);
        });
    }
}
