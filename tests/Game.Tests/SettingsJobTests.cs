/*
 * Drives the running game's settings screen through the test harness and checks what each row
 * changes. Each test builds a game, usually in its menu, opens the settings view and clicks rows
 * found by their SettingIndex. It then reads back the view state, PlayerPrefs, the user service's
 * database and the console lines captured by Printed. Platform actions such as opening a URL,
 * reporting an achievement or sending a usage event are checked as that printed text. Several
 * tests call Restart to prove that a choice survives a new start. Every test ends by asserting
 * that the engine logged no errors, so an error logged inside a click handler fails the test.
 */
using System.IO;
using System.Linq;
using Melsatra;
using RED.Models;
using RED.Service;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The settings list and its rows (volume, language, achievements, sign-in, restore, cloud save,
/// other games, links, help) and the usage events, through host/'s scene.
/// </summary>
public class SettingsJobTests
{
    /// <summary>
    /// Finds the row view whose Index matches. First throws when the list has no such row, so a
    /// missing row fails the test at once instead of yielding null.
    /// </summary>
    static SettingElementView Row(SettingView settings, SettingElementView.SettingIndex index)
    {
        return settings.SettingElementViews.First(v => v.Index == index);
    }

    [Fact]
    public void TheSettingsOpenFromTheMenuWithTheirRowsAndCloseBackToIt()
    {
        using var game = InMenu();
        var settings = game.OpenSettings();
        Assert.True(game.IsOpen<SettingView>());
        Assert.False(game.IsOpen<MenuPanelView>());
        // Titles are compared with the translated text, not with literals, so the check holds
        // whatever language the service has loaded.
        Assert.Equal(game.UserService.GetTranslatedText("UI_Settings_Language"), Row(settings, SettingElementView.SettingIndex.Language).TextTitle.text);
        Assert.Equal(game.UserService.GetTranslatedText("UI_Settings_Connect"), Row(settings, SettingElementView.SettingIndex.GooglePlay).TextTitle.text);
        // On the default Android platform the sign-in row is shown and the cloud save row is
        // hidden.
        Assert.True(Row(settings, SettingElementView.SettingIndex.GooglePlay).gameObject.activeSelf);
        Assert.False(Row(settings, SettingElementView.SettingIndex.CloudSave).gameObject.activeSelf);

        // Closing the settings brings back both the menu panel and the start menu view.
        settings.OnBtnCloseClick();
        Assert.False(game.IsOpen<SettingView>());
        Assert.True(game.IsOpen<MenuPanelView>());
        Assert.True(game.IsOpen<StartMenuView>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheMusicAndSoundRowsCycleTheVolumeOnTheSoundSources()
    {
        using var game = InMenu();
        var settings = game.OpenSettings();
        var soundManager = (SoundManager)game.ViewManager.SoundManager;
        var music = (SettingOnOffElement)Row(settings, SettingElementView.SettingIndex.Music);
        // The volume is set to a known value before clicking, because the click picks the next
        // step from the current volume. Traced here, a click takes 1 to 0, which shows ImageOff
        // and hides ImageOn, and the next click takes 0 to 0.3.
        soundManager.MusicVolume = 1f;
        music.OnBtnClick();
        Assert.Equal(0f, soundManager.MusicVolume);
        Assert.True(music.ImageOff.gameObject.activeSelf && !music.ImageOn.gameObject.activeSelf);
        music.OnBtnClick();
        Assert.Equal(0.3f, soundManager.MusicVolume);
        Assert.True(music.ImageOn.gameObject.activeSelf);

        var sound = (SettingOnOffElement)Row(settings, SettingElementView.SettingIndex.Sound);
        // The sound row follows the same cycle. From 0.3 a click gives 0.7 and the title gains the
        // translated middle-level suffix after " : ". The next click gives 1, which is written to
        // PlayerPrefs under SoundVolumeKey and applied to the sound source.
        soundManager.SoundVolume = 0.3f;
        sound.OnBtnClick();
        Assert.Equal(0.7f, soundManager.SoundVolume);
        Assert.Equal(game.UserService.GetTranslatedText("UI_Settings_Sound") + " : " + game.UserService.GetTranslatedText("UI_Settings_Middle"), sound.TextTitle.text);
        sound.OnBtnClick();
        Assert.Equal(1f, PlayerPrefs.GetFloat(SoundManager.SoundVolumeKey));
        Assert.Equal(1f, soundManager.SoundSource.volume);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PickingALanguageSwitchesTheOpenTextsAndIsKeptForTheNextStart()
    {
        using var game = InMenu();
        var settings = game.OpenSettings();
        // A text row without the chosen language is left out, not read as a crash.
        game.UserService.Connection.Execute("INSERT INTO translation_text (key, eng, s_chi, t_chi) VALUES (?, ?, NULL, NULL)", "Test_Key", "Text");
        var language = Row(settings, SettingElementView.SettingIndex.Language);
        language.OnBtnClick();
        var popup = game.View<TranslationPopup>();
        Assert.True(game.IsOpen<TranslationPopup>());
        // The popup's show animation is run to its end before its buttons are clicked.
        WaitShown(popup.UIAnimation);
        popup.OnBtnChineseCNClick();
        // The chosen language's button is disabled while the others stay clickable.
        Assert.False(popup.BtnChineseCN.BtnSelf.interactable);
        Assert.True(popup.BtnEng.BtnSelf.interactable);

        // The choice is stored as "CH" under the "language" key. The already open language row is
        // retitled at once, without reopening the settings.
        Assert.Equal("CH", PlayerPrefs.GetString("language"));
        Assert.Equal("语言", language.TextTitle.text);
        // The inserted key has NULL in both Chinese columns, so the lookup returns an empty string
        // instead of failing.
        Assert.Equal("", game.UserService.GetTranslatedText("Test_Key"));
        popup.OnBtnCloseClick();
        Assert.False(game.IsOpen<TranslationPopup>());

        // After a restart the stored key alone selects the language, and translations come back in
        // it.
        game.Restart();
        Assert.Equal("语言", game.UserService.GetTranslatedText("UI_Settings_Language"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheAchievementRowShowsThePlatformListAndACollectedStructureIsSubmitted()
    {
        using var game = InMenu();
        var settings = game.OpenSettings();
        // Printed captures the console output, so the achievement list opened by the leaderboard
        // row is checked as text.
        string shown = Printed(() => Row(settings, SettingElementView.SettingIndex.Leaderboard).OnBtnClick());
        Assert.Contains("Social stand-in: achievements", shown);

        // The starter pack holds the wind farm: collecting it completes its achievement, and the
        // progress goes to the platform.
        string submitted = Printed(() => Assert.True(game.BuyPaid(game.UserService.GeneralConfig.StarterPackId)));
        Assert.Contains("Social stand-in: achievement ach_wind_farm 100%", submitted);
        Assert.Contains("Social stand-in: achievement ach_collect_structures 33.3", submitted);
        // The progress is stored in the user data, so it is read back after a restart.
        game.Restart();
        Assert.Equal(100f, game.UserService.GetSocialAchievementProgress()["ach_wind_farm"]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSignInRowSignsInAndOutAndItsTitleFollows()
    {
        using var game = InMenu();
        var settings = game.OpenSettings();
        var row = Row(settings, SettingElementView.SettingIndex.GooglePlay);
        // The row toggles. The first click signs in and retitles the row to Disconnect, and the
        // second click signs out and brings back Connect.
        row.OnBtnClick();
        Assert.True(game.ViewManager.SocialManager.IsSignedIn);
        Assert.Equal(game.UserService.GetTranslatedText("UI_Settings_Disconnect"), row.TextTitle.text);
        row.OnBtnClick();
        Assert.False(game.ViewManager.SocialManager.IsSignedIn);
        Assert.Equal(game.UserService.GetTranslatedText("UI_Settings_Connect"), row.TextTitle.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRestoreRowFailsOnAndroid_OnAppleItRegrantsTheBundlesOfAReinstallWithTheirPopupsInTurn()
    {
        // A plain new game is used, not the menu, because the test quits and reinstalls it.
        using var game = new TestGame();
        int pack = game.UserService.GeneralConfig.StarterPackId;
        // The content holds a second bundle, and a fourth entry (gems) in the starter pack.
        void AddBundles()
        {
            // Store product 12 is added as a bundle, and a gem entry is added to the starter pack.
            // A decoration 103 entry is added to bundle 12. Restart makes the game load the edited
            // content.
            game.UserService.Connection.Execute("INSERT INTO iap_store (iap_store_id, product_type, sku, purchase_type, is_enable) VALUES (12, 'Bundle', 'deco_pack', 'IAP', 1)");
            game.UserService.Connection.Execute("INSERT INTO store_product_bundle (iap_store_id, type, value) VALUES (?, 'Gem', 50), (12, 'Decoration', 103)", pack);
            game.Restart();
        }
        AddBundles();
        Assert.True(game.BuyPaid(pack) && game.BuyPaid(12));
        // The game is installed anew; the store account keeps both bundles.
        Engine.Quit();
        Directory.Delete(game.DataPath, true);
        game.Start();
        // The rows must be added again, because the new install builds its database from the
        // shipped content.
        AddBundles();
        var settings = game.OpenSettings();
        Assert.False(game.UserService.IsBundlePurchased(pack));

        // The row is hidden on Android, where the store cannot restore: a failure is shown.
        var row = Row(settings, SettingElementView.SettingIndex.RestoreIap);
        // The hidden row can still be clicked in code, and on Android that click only opens the
        // failure result.
        Assert.False(row.gameObject.activeSelf);
        row.OnBtnClick();
        var result = game.View<RestoreResultPopup>();
        Assert.True(game.IsOpen<RestoreResultPopup>());
        Assert.Equal(game.UserService.GetTranslatedText("UI_RestoreResult_TitleFail"), result.TextTitle.text);
        WaitShown(result.UIAnimation);
        result.OnBtnOKClick();
        Assert.False(game.UserService.IsBundlePurchased(pack));

        // The platform is switched only for this one click. The finally block puts Android back
        // even if the click throws, so later tests start from the default platform.
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            row.OnBtnClick();
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
        }
        // The restore marks the starter pack as bought and grants its decoration 107 before any
        // popup is closed.
        Assert.True(game.UserService.IsBundlePurchased(pack));
        Assert.True(game.UserService.GetUserDecoration(107).IsOwned);
        // The starter pack's first two entries each open a gain popup. Each is held for 2 seconds,
        // closed, and given 2 frames so the next queued popup can open.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Engine.RunUntil(() => game.IsOpen<GainItemPopup>(), 30));
            Engine.RunSeconds(2);
            game.View<GainItemPopup>().OnBtnOKClick();
            Engine.RunFrames(2);
        }
        // A purchase success popup comes after the two gain popups.
        Assert.True(Engine.RunUntil(() => game.IsOpen<PurchasePopup>(), 30));
        Assert.False(game.IsOpen<GainItemPopup>());
        // The fourth entry has no popup of its own; the second bundle's comes next.
        WaitShown(game.View<PurchasePopup>().UIAnimationSuccess);
        game.View<PurchasePopup>().OnBtnOKClick();
        // Once that popup is closed, bundle 12's gain popup opens and decoration 103 is owned.
        Assert.True(Engine.RunUntil(() => game.IsOpen<GainItemPopup>(), 30));
        Assert.True(game.UserService.GetUserDecoration(103).IsOwned);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCloudSaveRowUploadsAfterYesAndShowsTheResult()
    {
        using var game = InMenu();
        var settings = game.OpenSettings();
        Row(settings, SettingElementView.SettingIndex.CloudSave).OnBtnClick();
        var ask = game.View<PopupYesNo>();
        Assert.True(game.IsOpen<PopupYesNo>());
        // Two seconds pass before Yes is pressed on the confirmation popup.
        Engine.RunSeconds(2);
        ask.OnBtnYesClick();
        // The upload may take many frames, so up to 100 seconds are allowed for the result popup.
        // The recorded upload date must then be non-empty.
        Assert.True(Engine.RunUntil(() => game.IsOpen<iCloudResultPopup>(), 100));
        Assert.Equal(game.UserService.GetTranslatedText("UI_iCloudResult_TitleSuccess"), game.View<iCloudResultPopup>().TextTitle.text);
        Assert.NotEmpty(CommonCloudFunction.GetLastiCloudUploadDateStr());

        // The game goes on saving into the reopened database.
        game.UserService.GainGem(7);
        long gems = game.Gems;
        game.Restart();
        Assert.Equal(gems, game.Gems);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OtherGamesOpenTheirStorePages()
    {
        using var game = InMenu();
        var settings = game.OpenSettings();
        Row(settings, SettingElementView.SettingIndex.OtherGames).OnBtnClick();
        var popup = game.View<OtherGamesPopup>();
        Assert.True(game.IsOpen<OtherGamesPopup>());
        WaitShown(popup.UIAnimation);
        // The three download buttons are clicked inside one capture. Exactly three printed lines
        // must open an http URL.
        string opened = Printed(() => { popup.OnBtnDownloadEVLClick(); popup.OnBtnDownloadMTDClick(); popup.OnBtnDownloadTTBClick(); });
        Assert.Equal(3, opened.Split('\n').Count(l => l.StartsWith("OpenURL: http")));
        popup.OnBtnCloseClick();
        Assert.False(game.IsOpen<OtherGamesPopup>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLinkRowsOpenTheirPagesAndHelpOpensTheHelpPanel()
    {
        using var game = InMenu();
        var settings = game.OpenSettings();
        string opened = Printed(() =>
        {
            // Six rows are clicked, yet five OpenURL lines are expected. The rate and email lines
            // are taken by their click order, first and second.
            foreach (var index in new[] { SettingElementView.SettingIndex.RateUs, SettingElementView.SettingIndex.EmailUs,
                SettingElementView.SettingIndex.MelsatraWebsite, SettingElementView.SettingIndex.FAQ,
                SettingElementView.SettingIndex.FollowUs, SettingElementView.SettingIndex.Notification })
            {
                Row(settings, index).OnBtnClick();
            }
        });
        string[] urls = opened.Split('\n').Where(l => l.StartsWith("OpenURL: ")).ToArray();
        Assert.Equal(5, urls.Length);
        Assert.StartsWith("OpenURL: market://", urls[0]);
        Assert.StartsWith("OpenURL: mailto:", urls[1]);
        // The email link carries the app version after the URL-encoded "Version:" label.
        Assert.Contains("Version%3A" + ApplicationDetails.CurrentDetails.ApplicationVersion, urls[1]);

        Row(settings, SettingElementView.SettingIndex.Help).OnBtnClick();
        Assert.True(game.IsOpen<TutorialPanelPopup>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TutorialStepsSendUsageEventsUntilTheUserIsMarkedCheated()
    {
        // A new game is used, because the tutorial popup opens by itself. Up to 600 seconds are
        // allowed for it.
        using var game = new TestGame();
        var tutorial = game.View<TutorialPopup>();
        Assert.True(Engine.RunUntil(() => game.IsOpen<TutorialPopup>(), 600));
        WaitShown(tutorial.UIAnimation);
        // A tutorial step prints a usage event whose name starts with nux_step_.
        Assert.Contains("Tapjoy stand-in: nux_step_", Printed(() => tutorial.OnBtnNextClick()));

        // After the user is marked as cheated, the next step prints no event but still changes the
        // tutorial flags.
        game.UserService.SetCheatUser();
        WaitShown(tutorial.UIAnimation);
        TutorialFlag flags = game.UserService.TutorialFlags;
        Assert.DoesNotContain("Tapjoy", Printed(() => tutorial.OnBtnNextClick()));
        Assert.NotEqual(flags, game.UserService.TutorialFlags);
        Assert.Empty(Engine.Errors);
    }
}
