/*
 * Fills in a success or failure title and description from the bool the opener passes under
 * ResultKey, plays the show animation, and closes with OK on the button or Back once that
 * animation has finished.
 */
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Tells whether the cloud upload worked; the opener passes the result under ResultKey.
/// </summary>
public class iCloudResultPopup : Popup
{
    public const string ResultKey = "ResultKey";

    public Text TextTitle;
    public Text TextDesc;
    public UIAnimation UIAnimation;

    protected virtual string ResultSuccessTitleKey { get { return "UI_iCloudResult_TitleSuccess"; } }
    protected virtual string ResultFailTitleKey { get { return "UI_iCloudResult_TitleFail"; } }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        // The cast throws when ResultKey is absent or holds something other than a bool.
        bool success = (bool) param[ResultKey];
        TextTitle.text = UserDataService.GetTranslatedText(success ? ResultSuccessTitleKey : ResultFailTitleKey);
        TextDesc.text = UserDataService.GetTranslatedText(success ? "UI_ResultPopup_DescSuccess" : "UI_ResultPopup_DescFail");
        UIAnimation.PlayShowAnimation();
    }

    public void OnBtnOKClick()
    {
        // Presses during the animation do nothing.
        if (!UIAnimation.IsPlaying)
        {
            SoundManager.PlayButtonYes();
            ClosePopup(CallBackIndex.OK);
        }
    }

    public override void Back()
    {
        base.Back();
        OnBtnOKClick();
    }
}
