using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.UI;

/// <summary>
/// Small preview of one effect: a single arrow showing direction and whether it is good.
/// </summary>
public class DecisionTipElementView : MonoBehaviour
{

	private SpriteAtlas _uiAtlas;

    public const int MAX_EFFECT_LEVEL = 3;

	public Image ImageIcon;

	public Image[] EffectLevelImages;

	public void Init(SpriteAtlas uiAtlas)
	{
		_uiAtlas = uiAtlas;
	}

	public void SetEffect(RED.Models.DecisionOutcomeData data)
	{
		// Only the first level image is active; the others are filled but hidden.
		// EffectLevelImages needs at least MAX_EFFECT_LEVEL entries.
		for (int i = 0; i < MAX_EFFECT_LEVEL; i++)
		{
			// Without data a neutral yellow marker is shown.
			if (data == null)
			{
				EffectLevelImages[i].gameObject.SetActive(i == 0);
				EffectLevelImages[i].sprite = _uiAtlas.GetSprite("effect_status_yellow");
				continue;
			}
			bool isPositive = false;
			switch (data.EffectType)
			{
				case RED.Models.DecisionType.DecisionTypeCarbon:
					// As in the result element, for carbon a fall is good; the change is read as the
					// arrow below reads it, the float unless it is zero, else the integer amount.
					isPositive = (data.AmountFloat != 0 ? data.AmountFloat : data.AmountLong) <= 0;
					break;
				default:
					isPositive = data.AmountFloat > 0 || data.AmountLong > 0;
					break;
			}
			EffectLevelImages[i].sprite = GetArrowSprite(data.AmountFloat != 0 ? Mathf.RoundToInt(data.AmountFloat * 100) : data.AmountLong, isPositive);
			EffectLevelImages[i].gameObject.SetActive(i == 0);
		}
	}

	private Sprite GetArrowSprite(long amount, bool isPositive)
	{
		if (amount > 0)
		{
			return isPositive ? _uiAtlas.GetSprite("effect_status_green_up") : _uiAtlas.GetSprite("effect_status_red_up");
		}
		else
		{
			return isPositive ? _uiAtlas.GetSprite("effect_status_green_down") : _uiAtlas.GetSprite("effect_status_red_down");
		}
	}
}
