using System.IO;
using Melsatra.AdsService;
using Melsatra.MailService;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Store, restore, cloud save, server mail, video ads and analytics through host/'s scene.
/// </summary>
public class PlatformTests
{
    static long Gems(TestGame game)
    {
        return game.UserService.GetUserData().GetGem();
    }

    // Buys as the store views do and waits for the store's answer.
    static bool Buy(TestGame game, int iapStoreId, bool paid)
    {
        bool? granted = null;
        StandInStore.NextPurchasePaid = paid;
        game.ViewManager.IapManager.Purchase(iapStoreId, (id, ok) => granted = ok);
        Assert.True(Engine.RunUntil(() => granted != null, 30));
        return granted.Value;
    }

    [Fact]
    public void GemsAreGrantedOnlyWhenTheStoreAnswersPaid_ABundleOnlyOnce()
    {
        using var game = new TestGame();
        long gems = Gems(game);
        Assert.False(Buy(game, 1, false));
        Assert.Equal(gems, Gems(game));
        Assert.False(game.UserService.IsPayUser());

        Assert.True(Buy(game, 1, true));
        Assert.Equal(gems + 100, Gems(game));
        Assert.True(game.UserService.IsPayUser());

        int bundle = game.UserService.GeneralConfig.StarterPackId;
        Assert.True(Buy(game, bundle, true));
        Assert.True(game.UserService.IsBundlePurchased(bundle));
        Assert.Equal(gems + 300, Gems(game));
        Assert.False(Buy(game, bundle, true));
        Assert.Equal(gems + 300, Gems(game));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RestoreAsksTheStoreAndReportsAFailureWhereItCannotRestore()
    {
        using var game = new TestGame();
        (int id, bool ok)? report = null;
        game.ViewManager.IapManager.Restore((id, ok) => report = (id, ok));
        Assert.Equal((0, false), report);

        report = null;
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            game.ViewManager.IapManager.Restore((id, ok) => report = (id, ok));
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
        }
        Assert.Null(report);
    }

    [Fact]
    public void ACloudUploadIsOfferedAndRestoredOnAFreshInstall()
    {
        using var game = new TestGame();
        game.UserService.GainGem(321);
        long gems = Gems(game);
        bool? uploaded = null;
        game.UserService.CloudSaveProcess(() =>
            game.ViewManager.iCloudService.AddDataToCloud(CommonCloudFunction.GetiCloudData("user.gamedata"), ok => uploaded = ok));
        Assert.True(uploaded);

        Engine.Reset();
        Application.persistentDataPath = Path.Combine(game.DataPath, "..", "fresh-install");
        MainScene.Build();
        Assert.True(Engine.RunUntil(() => game.IsOpen<PopupYesNo>(), 100));
        Engine.RunSeconds(2);
        game.View<PopupYesNo>().OnBtnYesClick();
        game.WaitUntilLoaded();

        Assert.Equal(gems, Gems(game));
        Assert.True(CommonCloudFunction.IsiCloudUploaded());
        Assert.False(game.IsOpen<PopupYesNo>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AServerMailIsClaimedOnce()
    {
        using var game = new TestGame(start: false);
        File.WriteAllText(Path.Combine(game.DataPath, "mailbox.txt"), "7 gem 50\n");
        game.Start();
        long gems = Gems(game);

        game.ViewManager.GoToServerMail();
        Engine.RunSeconds(2);
        MailElementView mail = Assert.Single(game.View<MailView>().List);
        mail.OnBtnClaimClick();
        mail.OnBtnClaimClick();

        Assert.Equal(gems + 50, Gems(game));
        Assert.True(game.IsOpen<GainServerItemPopup>());
        MailService.Instance.GetMailList(mails => Assert.Empty(mails), true);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SignInOutFollowsThePlatformAndANewHighScoreTakesItsRank()
    {
        using var game = new TestGame();
        SocialManager social = game.ViewManager.SocialManager;
        game.UserService.TriggerNewScore = true;
        Assert.Equal(0, game.UserService.GetRank());

        social.SignIn(ok => Assert.True(ok));
        Assert.True(social.IsSignedIn);
        game.UserService.TriggerNewScore = true;
        Assert.Equal(1, game.UserService.GetRank());
        social.SignOut(ok => Assert.True(ok));
        Assert.False(social.IsSignedIn);
    }

    // The menu's gacha: a free spin plays the "FreeSpin" video (and logs it to analytics) before it spins.
    static TestGame FreeSpin(TestGame game)
    {
        game.Restart();
        game.ViewManager.GoToGachaView();
        Engine.RunSeconds(2);
        game.View<GachaView>().OnBtnFreeGachaClick();
        Engine.RunFrames(2);
        return game;
    }

    [Fact]
    public void AFreeSpinVideoGrantsItsSpinAndWithoutAdsReachesTheNoVideoPopup()
    {
        using var game = FreeSpin(new TestGame());
        VideoFinishPopup videoFinish = game.ViewManager.VideoFinishPopup;
        Assert.True(videoFinish.gameObject.activeSelf);
        Engine.RunSeconds(2);
        videoFinish.OnBtnOKClick();
        Assert.True(Engine.RunUntil(() => game.IsOpen<GainItemPopup>(), 600));
        Assert.Empty(Engine.Errors);

        IronSourceService.NoAds = true;
        try
        {
            using var noAds = FreeSpin(new TestGame());
            Assert.True(noAds.IsOpen<NoVideoPopup>());
            Assert.False(noAds.ViewManager.VideoFinishPopup.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            IronSourceService.NoAds = false;
        }
    }
}
