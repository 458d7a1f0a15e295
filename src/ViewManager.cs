/*
 * Central router for the scene's screens. Init gives each view and popup this manager; the
 * services arrive later through the setters and are handed out through read-only properties.
 * Navigation keeps three layers of state, the base view, one current view on top of it and a stack
 * of popups, and every change goes through EnterView and LeaveView, which activate or deactivate
 * the object and run a view's Init only on its first entry. Popups answer through a router
 * delegate placed in their param dictionary, which closes the popup before the caller's callback
 * runs.
 */
using System;
using System.Collections.Generic;
using Melsatra;
using Melsatra.AdsService;
using Melsatra.AppsFlyerService;
using Melsatra.iCloudService;
using Melsatra.MailService;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens and closes the views and popups of the scene and hands them the services. One base view
/// fills the screen (loading, start menu or game); one view at a time sits on it (a menu panel, or
/// an overlay of the game), and popups stack on top.
/// </summary>
public class ViewManager : MonoBehaviour, IViewManager
{
    /// <summary>
    /// Scene references assigned in the inspector; each one must be set, since Init calls a method
    /// on every one of them through AllViews.
    /// </summary>
    public LoadingView LoadingView;
    public StartMenuView StartMenuView;
    public MenuPanelView MenuPanelView;
    public MainGameView MainGameView;
    public BuildStructureView BuildStructureView;
    public DecisionView DecisionView;
    public DecisionResultView DecisionResultView;
    public PauseView PauseView;
    public DebugView DebugView;
    public EndGameAnimationView EndGameAnimationView;
    public GameResultView GameResultView;
    public NewsView NewsView;
    public SettingView SettingView;
    public CollectionCategoryView CollectionCategoryView;
    public CollectionSubcategoryView CollectionSubcategoryView;
    public CollectionDetailsView CollectionDetailsView;
    public GachaView GachaView;
    public StorePanelView StorePanelView;
    public StarterPackView StarterPackView;
    public MailView MailView;
    public RewardInfoView RewardInfoView;

    [Header("Popups")]
    public PopupYesNo PopupYesNo;
    public PopupOK PopupOK;
    public PurchasePopup PurchasePopup;
    public GainItemPopup GainItemPopup;
    public GainServerItemPopup GainServerItemPopup;
    public NotEnoughGemPopup NotEnoughGemPopup;
    public TipPopup TipPopup;
    public NoCoinWatchVideoPopup NoCoinWatchVideoPopup;
    /// <summary>
    /// WatchVideoPopup and NoCoinWatchVideoPopup share a type but are separate objects, as are the
    /// two VideoFinishPopup fields, so each can be opened and stacked on its own.
    /// </summary>
    public NoCoinWatchVideoPopup WatchVideoPopup;
    public VideoFinishPopup VideoFinishInGamePopup;
    public VideoFinishPopup VideoFinishPopup;
    public NoVideoPopup NoVideoPopup;
    public RevertPopup RevertPopup;
    public TutorialPopup TutorialPopup;
    public TutorialPanelPopup TutorialPanelPopup;
    public ShareAndReviewPopup ShareAndReviewPopup;
    public ExitPopup ExitPopup;
    public RateOurGamePopup RateOurGamePopup;
    public ThankForRatingPopup ThankForRatingPopup;
    public TranslationPopup TranslationPopup;
    public OtherGamesPopup OtherGamesPopup;
    public iCloudResultPopup iCloudResultPopup;
    public RestoreResultPopup RestoreResultPopup;

    [Header("Atlases")]
    public SpriteAtlas UIAtlas;
    public SpriteAtlas ThumbnailAtlas;
    public SpriteAtlas GameAtlas;

    /// <summary>
    /// Serialized for the inspector but exposed only through the interface properties below.
    /// </summary>
    [SerializeField] private SoundManager _soundManager;
    [SerializeField] private EffectManager _effectManager;
    [SerializeField] private CacheManager _cacheManager;

    /// <summary>
    /// Null until SetUserService runs; UpdateProcess skips its work until then.
    /// </summary>
    private UserService _userService;
    private IAppsFlyerService _appsFlyerService;

    /// <summary>
    /// The layers: _baseView fills the screen, _currentView sits on it, and the last item of
    /// _popups is the top popup. _initedViews holds each view whose Init has run.
    /// </summary>
    private DefaultView _baseView;
    private DefaultView _currentView;
    private readonly List<DefaultView> _popups = new List<DefaultView>();
    private readonly HashSet<DefaultView> _initedViews = new HashSet<DefaultView>();

    public IUserDataService UserDataService { get { return _userService; } }
    public ISoundManager SoundManager { get { return _soundManager; } }
    public IEffectManager EffectManager { get { return _effectManager; } }
    public ICacheManager CacheManager { get { return _cacheManager; } }
    /// <summary>
    /// Each of these service properties is null until its setter below runs.
    /// </summary>
    public IiCloudService iCloudService { get; private set; }
    public IIapManager IapManager { get; private set; }
    public SocialManager SocialManager { get; private set; }
    public IMailService MailService { get; private set; }
    public IAdsService AdsService { get; private set; }

    public IAppsFlyerService AppsFlyerService
    {
        get
        {
            // Created on first access, and the same instance is returned afterwards.
            if (_appsFlyerService == null)
            {
                _appsFlyerService = new AppsFlyerService();
            }
            return _appsFlyerService;
        }
    }

    private DefaultView[] AllViews
    {
        get
        {
            // A new array on each access; it lists every view and popup field once and is read
            // only by Init.
            return new DefaultView[] {
                LoadingView, StartMenuView, MenuPanelView, MainGameView, BuildStructureView, DecisionView,
                DecisionResultView, PauseView, DebugView, EndGameAnimationView, GameResultView, NewsView,
                SettingView, CollectionCategoryView, CollectionSubcategoryView, CollectionDetailsView, GachaView,
                StorePanelView, StarterPackView, MailView, RewardInfoView,
                PopupYesNo, PopupOK, PurchasePopup, GainItemPopup, GainServerItemPopup, NotEnoughGemPopup, TipPopup,
                NoCoinWatchVideoPopup, WatchVideoPopup, VideoFinishInGamePopup, VideoFinishPopup, NoVideoPopup,
                RevertPopup, TutorialPopup, TutorialPanelPopup, ShareAndReviewPopup, ExitPopup, RateOurGamePopup,
                ThankForRatingPopup, TranslationPopup, OtherGamesPopup, iCloudResultPopup, RestoreResultPopup
            };
        }
    }

    /// <summary>
    /// Runs before any service exists, so the views get only their manager here; each view's own
    /// Init runs when it is first opened.
    /// </summary>
    public void Init()
    {
        foreach (DefaultView view in AllViews)
        {
            // Only the manager reference is set here; no view is activated or initialised.
            view.SetViewManager(this);
        }
    }

    #region Services

    /// <summary>
    /// The setters only store the reference; nothing is initialised or subscribed here.
    /// </summary>
    public void SetiCloudService(iCloudService service)
    {
        iCloudService = service;
    }

    public void SetUserService(UserService userService)
    {
        _userService = userService;
    }

    public void SetIapManager(IapManager iapManager)
    {
        IapManager = iapManager;
    }

    public void SetSocialManager(SocialManager socialManager)
    {
        SocialManager = socialManager;
    }

    public void SetMailService(IMailService mailService)
    {
        MailService = mailService;
    }

    public void SetAdsService(IAdsService adsService)
    {
        AdsService = adsService;
    }

    public SpriteAtlas GetUIAtlas()
    {
        return UIAtlas;
    }

    public SpriteAtlas GetThumbnailAtlas()
    {
        return ThumbnailAtlas;
    }

    public SpriteAtlas GetGameAtlas()
    {
        return GameAtlas;
    }

    /// <summary>
    /// The game tick, called by GameManager every frame: the game clock, the bundle countdown and
    /// the free-spin countdown.
    /// </summary>
    public void UpdateProcess(float deltaTime)
    {
        // A tick before SetUserService is dropped rather than queued.
        if (_userService == null)
        {
            return;
        }
        // The game clock is processed before the iap and user data updates within the same frame.
        _userService.ProcessCityStateTime(deltaTime);
        _userService.UpdateIap(deltaTime);
        _userService.UpdateUserData(deltaTime);
    }

    #endregion

    #region Views

    private void EnterView(DefaultView view, Dictionary<string, object> param)
    {
        view.gameObject.SetActive(true);
        // Add is true only when the view was not yet recorded, so Init runs before the first
        // OnEnterView and once per view, until GoToGameView removes MainGameView.
        if (_initedViews.Add(view))
        {
            view.Init();
        }
        view.OnEnterView(param);
    }

    private void LeaveView(DefaultView view)
    {
        // OnLeaveView runs while the object is still active; the view is hidden afterwards.
        view.OnLeaveView();
        view.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves the view on top and the base view, and enters the new base view, even when it is
    /// the same one (the start menu plays its music again on each entry).
    /// </summary>
    private void ChangeBaseView(DefaultView view, Dictionary<string, object> param)
    {
        // The overlay leaves first, so a view on top never stays over a replaced base.
        CloseView();
        if (_baseView != null)
        {
            // Null after FinishLoading or before the first base view, in which case nothing is
            // left.
            LeaveView(_baseView);
        }
        _baseView = view;
        EnterView(view, param);
    }

    /// <summary>
    /// Leaves the view on top (also when it is the same one, so it enters again with the new
    /// param) and enters the new one.
    /// </summary>
    private void ChangeView(DefaultView view, Dictionary<string, object> param)
    {
        CloseView();
        // The base view and the popup stack are untouched; only the top view changes.
        _currentView = view;
        EnterView(view, param);
    }

    private void CloseView()
    {
        if (_currentView != null)
        {
            DefaultView view = _currentView;
            // Cleared before LeaveView, so a CloseView reached again from the view's OnLeaveView
            // finds nothing and the view is not left twice.
            _currentView = null;
            LeaveView(view);
        }
    }

    public void ShowLoading()
    {
        ChangeBaseView(LoadingView, null);
    }

    public void FinishLoading()
    {
        // Loading is left without entering a new base; _baseView is cleared so the next
        // ChangeBaseView does not leave LoadingView a second time.
        LeaveView(LoadingView);
        _baseView = null;
    }

    public void GoToMenuView()
    {
        // Order matters: ChangeBaseView closes the top view, so entering the menu panel first
        // would close it right away.
        ChangeBaseView(StartMenuView, null);
        ChangeView(MenuPanelView, null);
    }

    public void GoToMenuViewFromGame()
    {
        // Same as GoToMenuView, but the start menu gets FromGameKey set to true.
        ChangeBaseView(StartMenuView, new Dictionary<string, object> { { StartMenuView.FromGameKey, true } });
        ChangeView(MenuPanelView, null);
    }

    /// <summary>
    /// A game starts on each entry (GameManager restores a saved game over it with LoadSnapshot).
    /// It starts before MainGameView enters, whose Init shows the new game once by hand. The view
    /// drops the subscriptions of its Init when it is left, so each entry runs its Init again.
    /// </summary>
    public void GoToGameView()
    {
        _userService.StartNewGame();
        _initedViews.Remove(MainGameView);
        ChangeBaseView(MainGameView, null);
    }

    public void StartNewGame()
    {
        // Same path as GoToGameView: a new game starts and the game view is entered afresh.
        GoToGameView();
    }

    /// <summary>
    /// Closes the overlay and returns to the game view under it.
    /// </summary>
    public void BackToFrontView()
    {
        // The base view is not re-entered; it stayed active under the overlay the whole time.
        CloseView();
    }

    /// <summary>
    /// The back key: the top popup, else the view on top, else the base view.
    /// </summary>
    public void BackBtnClicked()
    {
        if (_popups.Count > 0)
        {
            // The manager only forwards the key; whether anything closes is up to that view's
            // Back.
            _popups[_popups.Count - 1].Back();
        }
        else if (_currentView != null)
        {
            _currentView.Back();
        }
        else if (_baseView != null)
        {
            // The base view's Back runs only when no overlay or popup is open.
            _baseView.Back();
        }
    }

    public void GoToBuildStructureView()
    {
        // Unlike the other GoTo methods, reopening BuildStructureView while it is on top is
        // skipped, so it is not left and entered again.
        if (_currentView != BuildStructureView)
        {
            ChangeView(BuildStructureView, null);
        }
    }

    public void GoToDecisionView(int characterTypeId, DecisionData decisionData, bool boughtTip)
    {
        // A new dictionary is built per call, so no param is shared between entries.
        ChangeView(DecisionView, new Dictionary<string, object> {
            { DecisionView.ParamCharacterTypeIdKey, characterTypeId },
            { DecisionView.ParamDecisionDataKey, decisionData },
            { DecisionView.ParamBoughtTipKey, boughtTip }
        });
    }

    public void GoToDecisionResultView(DecisionData decisionData, string outcomeType)
    {
        ChangeView(DecisionResultView, new Dictionary<string, object> {
            { DecisionResultView.ParamDecisionDataKey, decisionData },
            { DecisionResultView.ParamOutcomeTypeKey, outcomeType }
        });
    }

    public void GoToPauseView()
    {
        // A pause overlay replaces whatever overlay is on top, leaving the game base view active.
        ChangeView(PauseView, null);
    }

    public void GoToDebugView()
    {
        ChangeView(DebugView, null);
    }

    public void GoToNewsView()
    {
        ChangeView(NewsView, null);
    }

    public void GoToEndGameAnimationView(Image imageGray)
    {
        // The gray image travels to the next view by reference in the param dictionary.
        ChangeView(EndGameAnimationView, new Dictionary<string, object> { { EndGameAnimationView.GrayImageKey, imageGray } });
    }

    public void GoToGameResultView(Image imageGray)
    {
        ChangeView(GameResultView, new Dictionary<string, object> { { GameResultView.GrayImageKey, imageGray } });
    }

    public void GoToSettingView()
    {
        ChangeView(SettingView, null);
    }

    public void GoToCollectionCategoryView()
    {
        ChangeView(CollectionCategoryView, null);
    }

    public void GoToCollectionSubcategoryView(Category category)
    {
        ChangeView(CollectionSubcategoryView, new Dictionary<string, object> { { CollectionSubcategoryView.CategoryKey, category } });
    }

    public void GoToCollectionDetail(CollectionType type, int id)
    {
        ChangeView(CollectionDetailsView, new Dictionary<string, object> {
            { CollectionDetailsView.CollectionTypeKey, type },
            { CollectionDetailsView.CollectionIdKey, id }
        });
    }

    public void GoToGachaView()
    {
        ChangeView(GachaView, null);
    }

    public void GoToStoreView()
    {
        ChangeView(StorePanelView, null);
    }

    public void GoToStarterPackView()
    {
        ChangeView(StarterPackView, null);
    }

    public void GoToRewardInfoView()
    {
        ChangeView(RewardInfoView, null);
    }

    public void GoToServerMail()
    {
        // Enters MailView with no param, whereas GoToMailView passes FromGameKey set to true.
        ChangeView(MailView, null);
    }

    public void GoToMailView()
    {
        ChangeView(MailView, new Dictionary<string, object> { { MailView.FromGameKey, true } });
    }

    /// <summary>
    /// Views not opened yet take their texts when they are first opened.
    /// </summary>
    public void UpdateAllViewTranslation()
    {
        foreach (DefaultView view in _initedViews)
        {
            view.UpdateTranslateText();
        }
    }

    #endregion

    #region Popups

    /// <summary>
    /// A popup shown again while it is open moves to the top of the stack rather than being
    /// stacked twice.
    /// </summary>
    private void OpenPopup(DefaultView popup, Dictionary<string, object> param)
    {
        _popups.Remove(popup);
        _popups.Add(popup);
        // SetAsLastSibling also draws the popup above its sibling objects, matching the stack
        // order.
        popup.transform.SetAsLastSibling();
        // A reopened popup runs OnEnterView again with the new param, but not Init.
        EnterView(popup, param);
    }

    private void ClosePopup(DefaultView popup)
    {
        // Unlike LeaveView, the popup is hidden before OnLeaveView runs, and then it leaves the
        // stack; a popup not on the stack is only hidden and left.
        popup.gameObject.SetActive(false);
        popup.OnLeaveView();
        _popups.Remove(popup);
    }

    /// <summary>
    /// Opens a popup with the router keys of Popup.OnEnterView: the popup answers once through
    /// ClosePopup, the router closes it and then passes the answer to cb.
    /// </summary>
    private void ShowPopup(Popup popup, Dictionary<string, object> param, Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        // A null param becomes an empty dictionary; a caller's dictionary gets the three router
        // keys written into it, replacing any entries with the same keys.
        if (param == null)
        {
            param = new Dictionary<string, object>();
        }
        // The router's type takes the answer, the real callback and the popup, the same three
        // arguments OnPopupAnswered receives.
        param[Popup.PopupToViewManagerCBKey] = new Action<Popup.CallBackIndex, Action<Popup.CallBackIndex>, Popup>(OnPopupAnswered);
        param[Popup.RealCBKey] = cb;
        param[Popup.ShowBlockKey] = showBlock;
        OpenPopup(popup, param);
    }

    private void OnPopupAnswered(Popup.CallBackIndex ans, Action<Popup.CallBackIndex> cb, Popup popup)
    {
        // Closed before cb runs, so a callback that opens another popup, even this one, does not
        // have it closed by this call.
        ClosePopup(popup);
        if (cb != null)
        {
            cb(ans);
        }
    }

    public void ShowYesNoPopup(string title, string desc, int gemCost, Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        // Title, description and gem cost go in as Popup keys; ShowPopup adds the router keys.
        ShowPopup(PopupYesNo, new Dictionary<string, object> {
            { Popup.TitleKey, title },
            { Popup.DescKey, desc },
            { Popup.GemCostKey, gemCost }
        }, cb, showBlock);
    }

    /// <summary>
    /// Shown before the user service exists, so the text is fixed.
    /// </summary>
    public void ShowiCloudRestorePopup(Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        // A gem cost of 0 is passed for this plain yes/no question.
        ShowYesNoPopup("iCloud", "A saved game was found in iCloud. Restore it?", 0, cb, showBlock);
    }

    public void ShowiCloudUploadPopup(Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        string desc = UserDataService.GetTranslatedText("UI_iCloudUpload_Desc");
        // The last upload date goes on a new line only after an earlier upload.
        if (CommonCloudFunction.IsiCloudUploaded())
        {
            desc += "\n" + CommonCloudFunction.GetLastiCloudUploadDateStr();
        }
        ShowYesNoPopup(UserDataService.GetTranslatedText("UI_Settings_CloudSave"), desc, 0, cb, showBlock);
    }

    public void ShowWhatsNew(Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        // The translated description is a format string with the app version as its first
        // argument.
        ShowPopup(PopupOK, new Dictionary<string, object> {
            { Popup.TitleKey, UserDataService.GetTranslatedText("UI_WhatsNew_Title") },
            { Popup.DescKey, string.Format(UserDataService.GetTranslatedText("UI_WhatsNew_Desc"), ApplicationDetails.CurrentDetails.ApplicationVersion) }
        }, cb, showBlock);
    }

    public void ShowPurahsePopup(int iapStoreId, bool success, bool inGame, Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(PurchasePopup, new Dictionary<string, object> {
            { PurchasePopup.SuccessKey, success },
            { PurchasePopup.IapStoreId, iapStoreId },
            { PurchasePopup.InGameKey, inGame }
        }, cb, showBlock);
    }

    public void ShowGainItemPopup(Category category, int id, bool isDup, int dupReward, Currency dupCurrency, bool showGachaCover, Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(GainItemPopup, new Dictionary<string, object> {
            { GainItemPopup.TypeKey, category },
            { GainItemPopup.IdKey, id },
            { GainItemPopup.IsDupKey, isDup },
            { GainItemPopup.DupRewardKey, dupReward },
            { GainItemPopup.DupCurrencyKey, dupCurrency },
            { GainItemPopup.ShowGachaCoverAniamtionKey, showGachaCover }
        }, cb, showBlock);
    }

    public void ShowGainServerItemPopup(ServerRewardItem item, Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(GainServerItemPopup, new Dictionary<string, object> { { GainServerItemPopup.ServerRewardItemKey, item } }, cb, showBlock);
    }

    /// <summary>
    /// NotEnoughGemPopup is a store view, not a Popup: its router takes the real callback (an
    /// Action) and the view.
    /// </summary>
    public void ShowNotEnoughGemPopup(bool inGame, Action cb, bool showBlock = false)
    {
        // Opened through OpenPopup directly, skipping ShowPopup and OnPopupAnswered; the inline
        // router closes the view and then runs the real callback.
        OpenPopup(NotEnoughGemPopup, new Dictionary<string, object> {
            { Popup.PopupToViewManagerCBKey, new Action<Action, DefaultView>((realCB, view) => {
                ClosePopup(view);
                if (realCB != null)
                {
                    realCB();
                }
            }) },
            { Popup.RealCBKey, cb },
            { Popup.ShowBlockKey, showBlock },
            { NotEnoughGemPopup.InGameKey, inGame }
        });
    }

    public void ShowBuyTipPopup(Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        // No extra param: ShowPopup still adds the router keys to a new dictionary.
        ShowPopup(TipPopup, null, cb, showBlock);
    }

    public void ShowNoCoinVideoPopup(Action<Popup.CallBackIndex> cb)
    {
        // showBlock is fixed to true here, as it is for the other video popups.
        ShowPopup(NoCoinWatchVideoPopup, null, cb, true);
    }

    /// <summary>
    /// The tip's caller grants it on Yes, so Yes plays the video here and is answered only once it was watched.
    /// </summary>
    public void ShowWatchVideoPopup(Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(WatchVideoPopup, null, ans => {
            // Worked cases: Yes with an "InGame" ad plays it and reports Yes only if it was
            // watched, else No; Yes with no ad reports No; any other answer passes through
            // unchanged.
            if (ans == Popup.CallBackIndex.Yes && AdsService.HasAds("InGame"))
            {
                AdsService.PlayAd("InGame", watched => cb(watched ? ans : Popup.CallBackIndex.No));
            }
            else
            {
                cb(ans == Popup.CallBackIndex.Yes ? Popup.CallBackIndex.No : ans);
            }
        }, showBlock);
    }

    public void ShowVideoFinishInGamePopup(AdStatus adStatus, Action<Popup.CallBackIndex> cb)
    {
        // Both video finish popups use VideoFinishPopup's key, as they are the same type.
        ShowPopup(VideoFinishInGamePopup, new Dictionary<string, object> { { VideoFinishPopup.AdStatusObjectKey, adStatus } }, cb, true);
    }

    public void ShowVideoFinishPopup(AdStatus adStatus, Action<Popup.CallBackIndex> cb)
    {
        ShowPopup(VideoFinishPopup, new Dictionary<string, object> { { VideoFinishPopup.AdStatusObjectKey, adStatus } }, cb, true);
    }

    public void ShowNoVideoPopup(Action<Popup.CallBackIndex> cb)
    {
        ShowPopup(NoVideoPopup, null, cb, true);
    }

    public void ShowRevertPopup(string revertType, Action<Popup.CallBackIndex> cb)
    {
        ShowPopup(RevertPopup, new Dictionary<string, object> { { RevertPopup.RevertTypeKey, revertType } }, cb, true);
    }

    public void ShowTutorialPopup(TutorialFlag flag)
    {
        // No callback: OnPopupAnswered skips a null cb, so the popup just closes.
        ShowPopup(TutorialPopup, new Dictionary<string, object> { { TutorialPopup.TutorialFlagKey, flag } }, null, true);
    }

    public void ShowTutorialPanelPopup(bool fromGame = false)
    {
        // fromGame becomes the popup's FlagKey, which makes TutorialPanelPopup pause the game
        // while it is open.
        ShowPopup(TutorialPanelPopup, new Dictionary<string, object> { { TutorialPanelPopup.FlagKey, fromGame } }, null, true);
    }

    public void ShowQuitGamePopup(Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(ExitPopup, null, cb, showBlock);
    }

    public void ShowRateOurGamePopup(Action<Popup.CallBackIndex> cb)
    {
        ShowPopup(RateOurGamePopup, null, cb, true);
    }

    public void ShowShareAndReviewPopup(bool isShare, Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(ShareAndReviewPopup, new Dictionary<string, object> { { ShareAndReviewPopup.IsShareKey, isShare } }, cb, showBlock);
    }

    public void ShowThankForRatingPopup(Action<Popup.CallBackIndex> cb)
    {
        ShowPopup(ThankForRatingPopup, null, cb, true);
    }

    public void ShowTranslationPopup(Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(TranslationPopup, null, cb, showBlock);
    }

    public void ShowOtherGamesPopup(Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(OtherGamesPopup, null, cb, showBlock);
    }

    public void ShowiCloudResultPopup(bool success, Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(iCloudResultPopup, new Dictionary<string, object> { { iCloudResultPopup.ResultKey, success } }, cb, showBlock);
    }

    public void ShowRestoreResultPopup(bool success, Action<Popup.CallBackIndex> cb, bool showBlock)
    {
        ShowPopup(RestoreResultPopup, new Dictionary<string, object> { { iCloudResultPopup.ResultKey, success } }, cb, showBlock);
    }

    #endregion
}
