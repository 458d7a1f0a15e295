/*
 * Runs the main menu screen. Init loads the popup-shown flags from Common. OnEnterView clears the
 * tab highlights, shows the gem count and subscribes to gem changes, picks the background music,
 * sets up the starter bundle and may open the what's-new or rate/review popups based on session
 * counters. OnLeaveView drops the gem subscription and stops the animations. Button handlers play
 * a sound and open another view, and SetBtnActive highlights the tab entries whose type matches.
 */
#pragma warning disable 0649

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq.Expressions;
using RED.Models;
using RED.Service;
using DG.Tweening;
using ChartboostSDK;
using Melsatra;

public class StartMenuView : DefaultView
{
    public Text TextGem;
    public Image ImageQuizNotify;
    public Image ImageStoreNotify;
    public StarterBundle StarterBundle;
    public BirdContainer BirdContainer;
	public Image ImageRewardInfoNotifyIcon;
	/// <summary>
	/// SetBtnActive matches entries by Type, and when it is given BtnType.None, the entries typed
	/// None are the ones set active.
	/// </summary>
	public BtnInfo[] BtnInfos;

    private IUserData _userData;

    /// <summary>
    /// These flags keep each popup to one showing per view instance. Init reloads all of them
    /// except _showedCrossPromo, so the interstitial is requested at most once while this instance
    /// lives.
    /// </summary>
    private bool _showedWhatNews;
    private bool _showedReview;
    private bool _showedShare;
    private bool _showedCrossPromo;
    private bool _showedRate;

    public enum BtnType
    {
        Collection,
        Store,
        Capsules,
        None,
    };

    [Serializable]
    public class BtnInfo
    {
        public string Name;
        public BtnType Type;
        public Button BtnSelf;
        public Image ImageBg;
        public Image ImageShadow;

        public Text TextTitle;

        public Sprite SpriteNormalBg;
        public Sprite SpriteNormalShadow;
        public Color ColorNormalOutline;

        public Sprite SpriteActiveBg;
        public Sprite SpriteActiveShadow;
        public Color ColorActiveOutline;

        public int ActivePadding = 3;

        /// <summary>
        /// Swaps the sprites and the outline colour, then sizes the background and shadow to the
        /// button's rect. When active, ActivePadding is added on each side: a 200x80 button with
        /// padding 3 gives 206x86, and inactive goes back to 200x80.
        /// </summary>
        public void SetActive(bool active)
        {
            if (active)
            {
                ImageBg.sprite = SpriteActiveBg;
                ImageShadow.sprite = SpriteActiveShadow;
                TextTitle.GetComponent<Outline>().effectColor = ColorActiveOutline;

				ImageBg.rectTransform.SetWidth(BtnSelf.GetComponent<RectTransform>().GetWidth() + ActivePadding * 2);
				ImageBg.rectTransform.SetHeight(BtnSelf.GetComponent<RectTransform>().GetHeight() + ActivePadding * 2);
				ImageShadow.rectTransform.SetWidth(BtnSelf.GetComponent<RectTransform>().GetWidth() + ActivePadding * 2);
				ImageShadow.rectTransform.SetHeight(BtnSelf.GetComponent<RectTransform>().GetHeight() + ActivePadding * 2);
            }
            else
            {
                ImageBg.sprite = SpriteNormalBg;
                ImageShadow.sprite = SpriteNormalShadow;
                TextTitle.GetComponent<Outline>().effectColor = ColorNormalOutline;

				ImageBg.rectTransform.SetWidth(BtnSelf.GetComponent<RectTransform>().GetWidth());
				ImageBg.rectTransform.SetHeight(BtnSelf.GetComponent<RectTransform>().GetHeight());
				ImageShadow.rectTransform.SetWidth(BtnSelf.GetComponent<RectTransform>().GetWidth());
				ImageShadow.rectTransform.SetHeight(BtnSelf.GetComponent<RectTransform>().GetHeight());
            }
        }
    }

    public const string FromGameKey = "FromGameKey";

    public override void Init()
    {
        base.Init();

        _userData = UserDataService.GetUserData();
        // The flags are cleared first and then overwritten from Common's saved state, so their
        // values come from storage and not from an earlier entry into the view.
        _showedWhatNews = _showedReview = _showedShare = _showedRate = false;

        _showedReview = Common.ShowedReview();

        _showedRate = Common.ShowedRate();

        _showedWhatNews = Common.ShowedWhatsNew();

		LogService.Log (string.Format ("Rated: {0}, Reviewed: {1}, WasFiveStar: {2}", _showedRate, _showedReview, Common.PlayerRatedFiveStar ()), 3);
    }

    /// <summary>
    /// Kept so OnLeaveView can unregister this exact subscription.
    /// </summary>
    System.IDisposable _gemUpdateTrigger;
    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);
        ResetAllBtn();
        UpdateGem();
        // If FromGameKey is true, the music starts after 0.5 seconds. If it is false or missing,
        // the music starts at once. The stored value must be a bool, or the cast throws
        // InvalidCastException.
        if (param != null && param.ContainsKey(FromGameKey))
        {
            bool fromGame = (bool)param[FromGameKey];
            if (fromGame)
            {
                SoundManager.PlayMenuBgmWithDelay(0.5f);
            }
            else
            {
                SoundManager.PlayMenuBgm();
            }
        }
        else
        {
            SoundManager.PlayMenuBgm();
        }

        StarterBundle.Init(UserDataService.GetIapDataService().GetStartPack(), StartBundleClickCB, ViewManager.GetUIAtlas());
        // The subscription calls UpdateGem again whenever UpdateGem on the user data changes. It
        // is also registered with AddDisposable.
        _gemUpdateTrigger = PropertyWeakSubscription.Subscribe(_userData, () => _userData.UpdateGem, UpdateGem);
        AddDisposable(_gemUpdateTrigger);

        UpdateTranslateText();
        UserDataService.GetUserMapService().LoadHighScoreSnapshot();

        // What's-new takes priority. Until it has been shown, the rate/review check is skipped on
        // that entry. If the player has not rated five stars, the rate/review state is reset so
        // those popups can come back. Example: game session 8 with GameCount 1 passes the modulo
        // test (8 % 4 == 0), and so does session 3 with in-game session 2.
        if (Common.GetGameSession() >= 2)
        {
            if (!_showedWhatNews)
            {
                _showedWhatNews = true;

                ViewManager.ShowWhatsNew((ans) =>
                {
                    Common.WhatsNewDone();
                }, true);
                if (!Common.PlayerRatedFiveStar())
                {
                    _showedRate = false;
                    _showedReview = false;
                    Common.ResetPlayerRateReviewState();
                }
            }
            else if (Common.GetInGameSession() == 2 || (Common.GetGameSession() % 4 == 0 && Common.GameCount >= 1))
            {
                CheckShowRateReviewPopup();
            }
        }

        // The birds are hidden while the starter bundle is visible, and animated otherwise.
        if (StarterBundle.gameObject.activeInHierarchy)
        {
            BirdContainer.gameObject.SetActive(false);
        }
        else
        {
            BirdContainer.gameObject.SetActive(true);
            BirdContainer.PlayAnimation();
        }

        // The notify icon's visibility follows whether the pref key exists, checked each time the
        // view is entered.
        ImageRewardInfoNotifyIcon.gameObject.SetActive(PlayerPrefs.HasKey(RewardInfoNotifyPrefKey));

        if (!_showedCrossPromo)
        {
            _showedCrossPromo = true;
            Chartboost.showInterstitial(CBLocation.Default);
        }
    }

    /// <summary>
    /// The rate popup comes first. A "Yes" records a 5 and offers share/review, and ReviewDone is
    /// recorded only if that offer is accepted. Any other answer records a 1 and shows a thank-you
    /// popup whose close records ReviewDone. On a later call, the review popup opens only for
    /// five-star raters.
    /// </summary>
    private void CheckShowRateReviewPopup()
    {
        if (!_showedRate)
        {
            _showedRate = true;
            ViewManager.ShowRateOurGamePopup((ans) =>
            {
                Common.RateDone(ans == Popup.CallBackIndex.Yes ? 5 : 1);

                if (ans == Popup.CallBackIndex.Yes)
                {
                    _showedReview = true;

                    ViewManager.ShowShareAndReviewPopup(false, ans2 =>
                    {
                        if (ans2 == Popup.CallBackIndex.Yes)
                        {
                            Common.ReviewDone();
                        }
                    }, true);
                }
                else
                {
                    ViewManager.ShowThankForRatingPopup((ans2 =>
                    {
                        Common.ReviewDone();
                    }));
                }
            });
        }
        else if (!_showedReview)
        {
            _showedReview = true;

            if (Common.PlayerRatedFiveStar())
            {
                ViewManager.ShowShareAndReviewPopup(false, ans2 =>
                {
                    Common.ReviewDone();
                }, true);
            }
        }
    }

    public override void OnLeaveView()
    {
        // Setting the field to null means a second OnLeaveView skips RemoveDisposable.
        if (_gemUpdateTrigger != null)
        {
            RemoveDisposable(_gemUpdateTrigger);
            _gemUpdateTrigger = null;
        }
        base.OnLeaveView();

        BirdContainer.StopAnimation();
        StarterBundle.StopAnimation();
    }

    void UpdateGem()
    {
        TextGem.text = GetUserGemDisplay();
    }

    /// <summary>
    /// The store id is not used. Every bundle click opens the same starter pack view.
    /// </summary>
    void StartBundleClickCB(int iapStoreId)
    {
        ViewManager.GoToStarterPackView();
    }

    public void OnQuizClicked()
    {
        SoundManager.PlayButtonQuiz();
    }

	public void OnRewardInfoClicked()
	{
		SoundManager.PlayButtonRewardInfo();
		ViewManager.GoToRewardInfoView();
		ImageRewardInfoNotifyIcon.gameObject.SetActive(false);
	}

    public void OnRewardsClicked()
    {
        // Clears the tab highlight before leaving for a view with no tab.
        SetBtnActive(BtnType.None);
        SoundManager.PlayButtonRewards();
        ViewManager.GoToServerMail();
    }

    public void OnLeaderboardClicked()
    {
        SetBtnActive(BtnType.None);
        SoundManager.PlayButtonLeaderBoard();
        ViewManager.SocialManager.ShowLeaderboard();
    }

    public void OnSettingsCLicked()
    {
        SetBtnActive(BtnType.None);
        SoundManager.PlayButtonSettings();
        ViewManager.GoToSettingView();
    }

    public void OnStoreClicked()
    {
        SoundManager.PlayButtonStore();
        ViewManager.GoToStoreView();
    }

    public void OnCollectionClicked()
    {
        SoundManager.PlayButtonStore();
        ViewManager.GoToCollectionCategoryView();
    }

    public void OnBoxesClicked()
    {
        SoundManager.PlayButtonStore();
        ViewManager.GoToGachaView();
    }

    public void ShowStoreClicked()
    {
        SetBtnActive(BtnType.Store);
    }

	public void ShowCollectionClick()
	{
		SetBtnActive (BtnType.Collection);
	}

	/// <summary>
	/// Walks every entry, so the entries of type t are highlighted and all the others go back to
	/// normal.
	/// </summary>
	void SetBtnActive(BtnType t)
    {
		foreach (var btnInfo in BtnInfos)
        {
            btnInfo.SetActive(btnInfo.Type == t);
        }
    }

    void ResetAllBtn()
    {
        SetBtnActive(BtnType.None);
    }
}

[Serializable]
public class TranslateTextObject
{
    public Text TranslateText;
    public string TextKey;
}
