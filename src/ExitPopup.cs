/*
 * Popup for leaving the game: showing it sets the shared character to id 201 with its too-sad
 * animation and plays the show animation, and its quit button closes the application.
 */
using System.Collections.Generic;
using RED.Models;
using RED.Service;

public class ExitPopup : ShareAndReviewPopup
{
    public override void ShowPopup(Dictionary<string, object> param)
    {
        _characterSelected.SetCharacterId(201);
        _characterSelected.PlayAnimation(CharacterAnimationIndex.TooSadToTalk);
        UIAnimation.PlayShowAnimation();
    }

    public void OnBtnQuitClick()
    {
        UnityEngine.Application.Quit();
    }
}
