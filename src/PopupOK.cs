/*
 * Shows a title and description from the parameters, falling back to placeholder text when a key
 * is missing. It closes with answer OK from the button or from Back once the show animation has
 * finished.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupOK : Popup
{
    public Text TextTitle;
    public Text TextDesc;
    public UIAnimation UIAnimation;

    public PopupOK()
    {
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        // Any value type works here because ToString is called on it.
        this.TextTitle.text = !param.ContainsKey(TitleKey) ? "Title" : param[TitleKey].ToString();
        this.TextDesc.text = !param.ContainsKey(DescKey) ? "Desc Desc Desc" : param[DescKey].ToString();
        this.UIAnimation.PlayShowAnimation(null, 0f);
    }

    public void OnBtnOKClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            this.SoundManager.PlayButtonYes();
            this.ClosePopup(CallBackIndex.OK);
        }
    }

    public override void Back()
    {
        base.Back();
        this.OnBtnOKClick();
    }
}
