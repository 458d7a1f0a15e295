/*
 * Switches a button between normal and selected looks by swapping its background sprite and text
 * outline color, and blocks clicks while it is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnSelected : MonoBehaviour
{

	public Image ImageBg;
	public Text Text;
	public Sprite SpriteNormal;
	public Sprite SpriteSelected;
	public Color ColorNormal;
	public Color ColorSelected;
	public Button BtnSelf;
	bool _selected;
	public void SetSelected(bool selected)
	{
		_selected = selected;
		if (_selected) {
			ImageBg.sprite = SpriteSelected;
			Outline outline = Text.GetComponent<Outline>();
			// The Outline is optional: without one, only the sprite changes.
			if(outline != null)
			{
				outline.effectColor = ColorSelected;
			}
		} else {
			ImageBg.sprite = SpriteNormal;
			Outline outline = Text.GetComponent<Outline>();
			if(outline != null)
			{
				outline.effectColor = ColorNormal;
			}
		}
		// A selected button stays unclickable until SetSelected(false) is called.
		BtnSelf.interactable = !_selected;
	}
}
