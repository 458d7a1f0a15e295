/*
 * Pause screen that halts game sound and the user data service while it is open and resumes both
 * on leave. Its buttons ignore clicks while the show animation plays. Main menu asks for
 * confirmation first, help opens the tutorial, and close or back returns to the front view.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauseView : DefaultView
{
    public UIAnimation UIAnimation;

    public const string QuitGameTitleKey = "UI_Pause_QuitTitle";
    public const string QuitGameDescriptionKey = "UI_Pause_QuitDescription";

    public override void Init()
    {
        base.Init();
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);

        UpdateTranslateText();

        // Sound and game state are paused together here and resumed together in OnLeaveView.
        SoundManager.PauseGame(true);
        UserDataService.Pause(true);
        UIAnimation.PlayShowAnimation();
    }

    public void OnMainMenuClicked()
    {
        // Clicks are ignored while the show animation is still running.
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonNo();

        // On Yes the sound is unpaused before moving to the menu, and the game is then left with
        // LeaveGame(false); on No only a sound plays and the pause screen stays.
        ViewManager.ShowYesNoPopup(UserDataService.GetTranslatedText(QuitGameTitleKey), UserDataService.GetTranslatedText(QuitGameDescriptionKey), 0, ans =>
        {
            if (ans == Popup.CallBackIndex.Yes)
            {
                SoundManager.PauseGame(false);

                ViewManager.GoToMenuViewFromGame();
                SoundManager.PlayButtonMenu();

                UserDataService.GameStateService.LeaveGame(false);
            }
            else
            {
                SoundManager.PlayButtonNo();
            }
        }, true);
    }

    public void OnSettingClicked()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        // Only plays the button sound; this handler opens no settings view.
        SoundManager.PlayButtonYes();
    }

    public void OnHelpClicked()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonYes();
        ViewManager.ShowTutorialPanelPopup();
    }

    public void OnCloseClicked()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonClose();
        ViewManager.BackToFrontView();
    }

    public override void OnLeaveView()
    {
        SoundManager.PauseGame(false);
        UserDataService.Pause(false);
        base.OnLeaveView();
    }

    public override void Back()
    {
        base.Back();

        // Back goes through OnCloseClicked, so the same animation guard applies.
        OnCloseClicked();
    }
}
