/*
 * Main menu screen that shows the player's city name, best population, longest term in years and
 * social rank, and starts a new game. On each entry it fills the texts, subscribes to the social
 * service's new-rank trigger so the rank label refreshes, and starts an endless pulse on the start
 * button. Leaving the view stops the pulse and drops the subscription.
 */
using System.Collections.Generic;
using DG.Tweening;
using Melsatra;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanelView : DefaultView
{
    public GameResultElementView HighestCityValueContainer;
    public GameResultElementView HighestYearContainer;
    public GameResultElementView RankContainer;
    public InputField InputTextCityName;
    public RectTransform BtnStartGameRoot;

    private ISocialService SocialService;
    private IStatService StatService;
    private IUserData _userData;
    private Sequence _sequence;
    private System.IDisposable _rankUpdateTrigger;

    public override void Init()
    {
        base.Init();
        _userData = UserDataService.GetUserData();

        SocialService = UserDataService.GetSocialService();
        StatService = UserDataService.GetStatService();
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);

        InputTextCityName.text = _userData.GetName();
        HighestCityValueContainer.TextValue.text = string.Format("{0:n0}", _userData.HighScorePopulation);
        // Stored as months, shown as years: 18 months gives 1.5 and shows "1.5", while 0 shows a
        // plain "0" instead of "0.0".
        var years = _userData.HighScoreMonths / 12f;
        HighestYearContainer.TextValue.text =
            (years == 0 ? string.Format("{0} {1}", years, UserDataService.GetTranslatedText("UI_GameResult_Term")) :
            string.Format("{0:0.0} {1}", years, UserDataService.GetTranslatedText("UI_GameResult_Term")));

        // Calls UpdateRank again whenever TriggerNewRank changes; the handle is kept so
        // OnLeaveView can remove it before the next entry subscribes again.
        _rankUpdateTrigger = PropertyWeakSubscription.Subscribe<ISocialService, bool>(SocialService, () => SocialService.TriggerNewRank, UpdateRank);
        AddDisposable(_rankUpdateTrigger);

        UpdateRank();
        UpdateTranslateText();

        // Any pulse from an earlier entry is stopped first so two looping sequences never scale
        // the button at once.
        if (_sequence != null)
        {
            _sequence.Kill();
        }

        // The scale is reset because a killed sequence can leave the button partway through its
        // pulse.
        BtnStartGameRoot.localScale = Vector3.one;

        _sequence = DOTween.Sequence();
        _sequence.Insert(0, BtnStartGameRoot.DOScale(1.05f, .5f).SetEase(Ease.Linear));
        _sequence.Insert(.5f, BtnStartGameRoot.DOScale(1f, .5f).SetEase(Ease.Linear));

        // A loop count of -1 repeats the 1-second grow-and-shrink pulse until the sequence is
        // killed.
        _sequence.SetLoops(-1);
        _sequence.Play();
    }

    private void UpdateRank()
    {
        var rank = SocialService.GetRank();
        // A rank of 0 means no rank yet and shows "-"; otherwise it gets thousands separators,
        // e.g. 12345 becomes "12,345".
        RankContainer.SetData(rank == 0 ? "-" : string.Format("{0:n0}", rank), false);
    }

    public void OnStartNewGameClicked()
    {
        ViewManager.StartNewGame();

        // log collection data
        if (StatService.LastGameReachSetId > 0)
        {
            // The set reached in the last game is logged only after the new game has been started.
            StatService.LogStat(StatType.decision_set_retain_n, StatService.LastGameReachSetId);
        }
    }

    public void OnCityNameChanged()
    {
        UserDataService.SetCityName(InputTextCityName.text);
    }

    public void OnBtnEditNameClick()
    {
        InputTextCityName.ActivateInputField();
        InputTextCityName.Select();
    }

    public override void OnLeaveView()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }

        if(_rankUpdateTrigger != null)
        {
            RemoveDisposable(_rankUpdateTrigger);
            _rankUpdateTrigger = null;
        }

        base.OnLeaveView();
    }

    public override void Back()
    {
        base.Back();

        // The empty callback means this view takes no action on the popup's answer.
        ViewManager.ShowQuitGamePopup(ans => { }, false);
    }
}
