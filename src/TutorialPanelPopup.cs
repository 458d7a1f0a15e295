/*
 * Pages through the help pages one at a time. ShowPopup reads the pause flag, pauses the game when
 * it is set and opens the first page; the previous and next handlers move one page while no show
 * animation runs, and closing stops the page and resumes the game only if this popup paused it.
 */
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The help pages, browsed with previous and next. FlagKey true means the running game opened it,
/// so the game is paused while the pages are read.
/// </summary>
public class TutorialPanelPopup : Popup
{
    public const string FlagKey = "FlagKey";

    public TutorialPopupPage[] Pages;
    public Button BtnPrev;
    public Button BtnNext;
    public Text TextPage;
    public UIAnimation UIAnimation;

    private int _pageIndex;
    private bool _pauseGame;

    public override void Init()
    {
        base.Init();
        foreach (var page in Pages)
        {
            page.Init(UserDataService.GetTranslationService());
        }
    }

    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
        foreach (var page in Pages)
        {
            page.UpdateTranslateText();
        }
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        // A missing key counts as false; a present key must hold a bool or the cast throws.
        _pauseGame = param.ContainsKey(FlagKey) && (bool) param[FlagKey];
        if (_pauseGame)
        {
            UserDataService.Pause(true);
        }
        ShowPage(0);
        UIAnimation.PlayShowAnimation();
    }

    void ShowPage(int index)
    {
        _pageIndex = index;
        for (int i = 0; i < Pages.Length; i++)
        {
            // Every page is stopped and hidden before the chosen one plays, so only one page
            // animates.
            Pages[i].Stop();
            Pages[i].gameObject.SetActive(i == index);
        }
        // Guards an empty Pages array: index 0 then plays nothing and the text reads "1/0".
        if (index < Pages.Length)
        {
            Pages[index].Play();
        }
        BtnPrev.gameObject.SetActive(index > 0);
        BtnNext.gameObject.SetActive(index < Pages.Length - 1);
        // Numbered from one: index 2 of 5 pages shows "3/5".
        TextPage.text = string.Format("{0}/{1}", index + 1, Pages.Length);
    }

    public void OnBtnPrevClick()
    {
        if (!UIAnimation.IsPlaying && _pageIndex > 0)
        {
            SoundManager.PlayButtonYes();
            ShowPage(_pageIndex - 1);
        }
    }

    public void OnBtnNextClick()
    {
        if (!UIAnimation.IsPlaying && _pageIndex < Pages.Length - 1)
        {
            SoundManager.PlayButtonYes();
            ShowPage(_pageIndex + 1);
        }
    }

    public void OnBtnCloseClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonClose();
        if (_pageIndex < Pages.Length)
        {
            Pages[_pageIndex].Stop();
        }
        if (_pauseGame)
        {
            // Paired with the Pause(true) in ShowPopup; a popup opened without the flag never
            // touches the pause state.
            UserDataService.Pause(false);
        }
        ClosePopup(CallBackIndex.OK);
    }

    public override void Back()
    {
        base.Back();
        OnBtnCloseClick();
    }
}
