/*
 * Declares the single object the views go through. It hands out the services, including sound,
 * effects, cache, ads, store, iCloud and mail, and the three sprite atlases. GoTo calls switch
 * between views, some of them with the data the next view needs. Show calls open popups; most take
 * a callback with the popup's answer and a showBlock flag.
 */
using System;
using Melsatra.AdsService;
using Melsatra.iCloudService;
using Melsatra.MailService;
using RED.Models;
using RED.Service;
using UnityEngine.UI;

/// <summary>
/// What the views reach through DefaultView.ViewManager: the services, the atlases, navigation
/// between views and the popups. Every Show* answers its callback once, when the popup closes.
/// </summary>
public interface IViewManager
{
    /// <summary>
    /// Services reached by every view; MailView, for one, gets its reward service from
    /// UserDataService and lists mail through MailService.
    /// </summary>
    IUserDataService UserDataService { get; }
    ISoundManager SoundManager { get; }
    IEffectManager EffectManager { get; }
    ICacheManager CacheManager { get; }
    IAdsService AdsService { get; }
    SocialManager SocialManager { get; }
    IIapManager IapManager { get; }
    IiCloudService iCloudService { get; }
    IMailService MailService { get; }

    /// <summary>
    /// The three sprite atlases, one each for UI, thumbnails and the game.
    /// </summary>
    SpriteAtlas GetUIAtlas();
    SpriteAtlas GetThumbnailAtlas();
    SpriteAtlas GetGameAtlas();

    /// <summary>
    /// Navigation between views; the parameters carry what the target view opens with.
    /// </summary>
    void GoToMenuView();
    void GoToMenuViewFromGame();
    void StartNewGame();
    void BackToFrontView();
    void GoToBuildStructureView();
    /// <summary>
    /// The decision view gets the character type id, the decision and whether a tip was already
    /// bought.
    /// </summary>
    void GoToDecisionView(int characterTypeId, DecisionData decisionData, bool boughtTip);
    void GoToDecisionResultView(DecisionData decisionData, string outcomeType);
    void GoToPauseView();
    void GoToDebugView();
    void GoToEndGameAnimationView(Image imageGray);
    void GoToGameResultView(Image imageGray);
    void GoToSettingView();
    void GoToCollectionCategoryView();
    void GoToCollectionSubcategoryView(Category category);
    void GoToCollectionDetail(CollectionType type, int id);
    void GoToGachaView();
    void GoToStoreView();
    void GoToStarterPackView();
    void GoToRewardInfoView();
    void GoToServerMail();
    void GoToMailView();
    void GoToNewsView();
    /// <summary>
    /// Lets every view reload its translated texts at once.
    /// </summary>
    void UpdateAllViewTranslation();

    /// <summary>
    /// Popups that take an answer callback; gemCost and the other arguments fill in the popup's
    /// content.
    /// </summary>
    void ShowYesNoPopup(string title, string desc, int gemCost, Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowPurahsePopup(int iapStoreId, bool success, bool inGame, Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowGainItemPopup(Category category, int id, bool isDup, int dupReward, Currency dupCurrency, bool showGachaCover, Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowGainServerItemPopup(ServerRewardItem item, Action<Popup.CallBackIndex> cb, bool showBlock);
    /// <summary>
    /// Unlike the others, its callback is a plain Action with no answer index, and showBlock is
    /// optional and defaults to false.
    /// </summary>
    void ShowNotEnoughGemPopup(bool inGame, Action cb, bool showBlock = false);
    void ShowBuyTipPopup(Action<Popup.CallBackIndex> cb, bool showBlock);
    /// <summary>
    /// The video popups, like the revert, rating and thank-you popups, take no showBlock argument.
    /// </summary>
    void ShowNoCoinVideoPopup(Action<Popup.CallBackIndex> cb);
    void ShowWatchVideoPopup(Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowVideoFinishInGamePopup(AdStatus adStatus, Action<Popup.CallBackIndex> cb);
    void ShowVideoFinishPopup(AdStatus adStatus, Action<Popup.CallBackIndex> cb);
    void ShowNoVideoPopup(Action<Popup.CallBackIndex> cb);
    void ShowRevertPopup(string revertType, Action<Popup.CallBackIndex> cb);
    /// <summary>
    /// The two tutorial popups take no callback; the panel popup's fromGame defaults to false.
    /// </summary>
    void ShowTutorialPopup(TutorialFlag flag);
    void ShowTutorialPanelPopup(bool fromGame = false);
    void ShowQuitGamePopup(Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowRateOurGamePopup(Action<Popup.CallBackIndex> cb);
    void ShowShareAndReviewPopup(bool isShare, Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowThankForRatingPopup(Action<Popup.CallBackIndex> cb);
    void ShowWhatsNew(Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowTranslationPopup(Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowOtherGamesPopup(Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowRestoreResultPopup(bool success, Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowiCloudResultPopup(bool success, Action<Popup.CallBackIndex> cb, bool showBlock);
    void ShowiCloudUploadPopup(Action<Popup.CallBackIndex> cb, bool showBlock);
}
