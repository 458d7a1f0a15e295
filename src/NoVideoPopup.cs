/*
 * Shows a notice popup that closes with answer None from either button or from Back; the two
 * buttons differ only in the sound they play, and clicks during the show animation are ignored.
 */
using System.Collections.Generic;

public class NoVideoPopup : Popup
{
    public UIAnimation UIAnimation;

    public NoVideoPopup()
    {
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        this.UIAnimation.PlayShowAnimation(null, 0f);
    }

    public void OnBtnCloseClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            this.SoundManager.PlayButtonClose();
            this.ClosePopup(CallBackIndex.None);
        }
    }

    public override void Back()
    {
        // Back ends in the close handler, so it closes with the close sound.
        base.Back();
        this.OnBtnCloseClick();
    }

    public void OnBtnOKClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            this.SoundManager.PlayButtonYes();
            this.ClosePopup(CallBackIndex.None);
        }
    }
}
