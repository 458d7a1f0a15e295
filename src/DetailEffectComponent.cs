/*
 * Fills an effect row with an icon resized to its sprite's native size, plus the title and detail
 * texts when those fields are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailEffectComponent: MonoBehaviour
{
	public Image ImageIcon;
	public Text TextTitle;
	public Text TextDetail;

	public void Init(Sprite icon, string title, string detail)
	{
		ImageIcon.sprite = icon;
		ImageIcon.SetNativeSize();
		if (TextTitle != null) TextTitle.text = title;
		if (TextDetail != null) TextDetail.text = detail;
	}
}
