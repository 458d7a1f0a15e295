/*
 * Yes/No popup with an optional gem price. A cost above zero replaces the OK label with the cost
 * and greys out Yes when the user has fewer gems than that. The Yes click checks the gem count
 * again at click time, and No or Back answer No.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupYesNo : Popup
{
    public Text TextTitle;
    public Text TextDesc;
    public Text TextGemCost;
    public Text TextOk;
    public Text TextNo;
    public Image ImageDisabledYesBg;
    public Outline TextOkOutline;
    public ButtonScale YesButtonScale;
    public UIAnimation UIAnimation;
    private int _gemCost;

    public PopupYesNo()
    {
    }

    public override void ShowPopup(Dictionary<string, object> param)
    {
        this.TextTitle.text = !param.ContainsKey(TitleKey) ? "Title" : param[TitleKey].ToString();
        this.TextDesc.text = !param.ContainsKey(DescKey) ? "Desc Desc Desc" : param[DescKey].ToString();
        // The value must be a boxed int; a missing key means cost 0, which shows the plain OK
        // label.
        this._gemCost = !param.ContainsKey(GemCostKey) ? 0 : ((int) param[GemCostKey]);
        if (this._gemCost > 0)
        {
            this.TextGemCost.text = !param.ContainsKey(GemCostKey) ? "0" : param[GemCostKey].ToString();
            this.TextGemCost.gameObject.SetActive(true);
            this.TextOk.gameObject.SetActive(false);
            // For example, a cost of 50 with 30 gems gives a grey outline, a disabled background
            // over Yes and no press scaling; with 50 or more gems the button looks normal.
            if (UserDataService.GetUserData().GetGem() < this._gemCost)
            {
                this.TextOkOutline.effectColor = base.GreyOutlineColor;
                this.ImageDisabledYesBg.enabled = true;
                this.YesButtonScale.enabled = false;
            }
            else
            {
                this.TextOkOutline.effectColor = base.BlueOutlineColor;
                this.ImageDisabledYesBg.enabled = false;
                this.YesButtonScale.enabled = true;
            }
        }
        else
        {
            this.TextGemCost.gameObject.SetActive(false);
            this.TextOk.gameObject.SetActive(true);
            this.TextOkOutline.effectColor = base.BlueOutlineColor;
            this.ImageDisabledYesBg.enabled = false;
            this.YesButtonScale.enabled = true;
        }
        this.UIAnimation.PlayShowAnimation(null, 0f);
    }

    public void OnBtnYesClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            if (this._gemCost == 0)
            {
                this.ClosePopup(CallBackIndex.Yes);
            }
            else if (this._gemCost <= UserDataService.GetUserData().GetGem())
            {
                this.ClosePopup(CallBackIndex.Yes);
            }
        }
    }

    public void OnBtnNoClick()
    {
        if (!this.UIAnimation.IsPlaying)
        {
            this.ClosePopup(CallBackIndex.No);
        }
    }

    public override void Back()
    {
        base.Back();
        this.OnBtnNoClick();
    }
}
