/*
 * Fills one outcome row of a decision with an icon, a coloured amount and an up or down arrow, all
 * taken from the atlas set by Init, which must run before SetEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using RED.Models;

public class DecisionEffectElementView : MonoBehaviour 
{
	public const string CarbonIcon = "icon_carbon";
	public Text TextAmount;
	public Image ImageIcon;
	public Image ImageDirection;
	private SpriteAtlas _uiAtlas;

	public void Init(SpriteAtlas uiAtlas)
	{
		_uiAtlas = uiAtlas;
	}

	public void SetEffect(DecisionOutcomeData data)
	{
		switch(data.EffectType)
		{
			case EffectType.Carbon:
				ImageIcon.sprite = _uiAtlas.GetSprite(CarbonIcon);
				TextAmount.text = string.Format("<color=\"{0}\">{1}</color>", 
					data.EffectDirection == DecisionEffect.Positive ? "green" : "red", string.Format("{0}", data.AmountLong)
				);
				break;
			case EffectType.Happy:
				ImageIcon.sprite = _uiAtlas.GetSprite(GetCharacterHappinessIcon(data.AffectedCharacterId));
				// Happiness shows as a truncated percent: an AmountFloat of 0.25 prints 25%, and
				// -0.257 prints -25%.
				TextAmount.text = string.Format("<color=\"{0}\">{1}</color>", 
					data.EffectDirection == DecisionEffect.Positive ? "green" : "red", string.Format("{0}%", (int)(data.AmountFloat * 100))
				);
				break;
		}

		// The arrow uses AmountFloat only when it is above zero and AmountLong otherwise, so an
		// AmountFloat of 0 with an AmountLong of -300 gives a down arrow.
		ImageDirection.sprite = _uiAtlas.GetSprite(
			GetDirectionIcon(data.EffectDirection == DecisionEffect.Positive, data.AmountFloat > 0f ? data.AmountFloat : data.AmountLong)
		);
	}
	
	public string GetCharacterHappinessIcon(int characterTypeId)
	{
		switch(characterTypeId)
		{
			case CharacterSelected.ScientistCard:
				return "icon_environment";
			case CharacterSelected.CitizenCard:
				return "icon_support_rate";
			case CharacterSelected.CapitalistCard:
				return "icon_economy";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// The colour follows isPositive and the arrow follows the sign of amount, with zero counted as
	/// down.
	/// </summary>
	public string GetDirectionIcon(bool isPositive, float amount)
	{
		if (isPositive)
		{
			return amount > 0.0f ? "effect_status_green_up" : "effect_status_green_down";
		}
		return amount > 0.0f ? "effect_status_red_up" : "effect_status_red_down";
	}
}
