/*
 * Sets up a purchase button: interactability toggles the blocker image and picks the label outline
 * colour, and the cost chooses between a formatted price and the free label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostButton : MonoBehaviour
{
    public Image ImageBlocker;
    public Image ImageCurrencyIcon;
    public Button Button;
    public Text TextCost;
    public Text Text;
    public Text TextFree;
    public Outline TextOutline;
    public bool IsAdButton;

    /// <summary>
    /// Blue marks an enabled normal button, purple an enabled ad button, and grey any disabled one.
    /// </summary>
    private readonly Color BlueTextOutline = new Color(0.18039216f, 0.43529412f, 0.7921569f);
    private readonly Color GreyTextOutline = new Color(0.3529412f, 0.38431373f, 0.4509804f);
    private readonly Color PurpleTextOutline = new Color(0.44313726f, 0.050980393f, 0.7882353f);

    public void Set(long cost, string unit, bool isInteractable)
    {
        Button.interactable = isInteractable;
        if (isInteractable)
        {
            ImageBlocker.gameObject.SetActive(false);
            if (IsAdButton)
            {
                TextOutline.effectColor = PurpleTextOutline;
            }
            else
            {
                TextOutline.effectColor = BlueTextOutline;
            }
        }
        else
        {
            ImageBlocker.gameObject.SetActive(true);
            TextOutline.effectColor = GreyTextOutline;
        }

        // A zero or negative cost shows TextFree. The n0 format groups digits without decimals, so
        // 1500 with unit "G" reads "1,500G" where the culture uses commas.
        if (cost > 0)
        {
            TextFree.gameObject.SetActive(false);
            TextCost.gameObject.SetActive(true);
            TextCost.text = string.Format("{0:n0}{1}", cost, unit);
        }
        else
        {
            TextFree.gameObject.SetActive(true);
            TextCost.gameObject.SetActive(false);
        }
    }
}
