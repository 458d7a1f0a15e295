/*
 * Shows one row of a decision's result: an effect label and icon, an up or down arrow, and the
 * change amount, colored by whether the change is good. Init must run first, because it stores the
 * sprite atlas and translation service that every later call uses, and it sets the row's starting
 * effect type. SetEffect then fills the row from one outcome record. Show(false) swaps the row
 * back to its blocked state. UpdateTranslatedText redraws the label in the current language.
 */
using RED.Service;
using RED.Models;
using UnityEngine;
using UnityEngine.UI;

public class DecisionResultElementView : MonoBehaviour
{

	private readonly Color GreenColor = new Color(0.03137255f, 0.6627451f, 0f);
	private readonly Color RedColor = new Color(1f, 0.2627451f, 0.35686275f);
	
	private readonly Color CarbonEffectColor = new Color(0.5529412f, 0.2784314f, 0.7137255f);
	private readonly Color GrowthEffectColor = new Color(0.078431375f, 0.53333336f, 0.81960785f);
	private readonly Color TreasuryEffectColor = new Color(0.827451f, 0.29411766f, 0.1882353f);	
	private readonly Color NoEffectColor = new Color(0.40392157f, 0.38431373f, 0.37254903f);

	public string EffectDirection { get; protected set; }
	
	public bool IsPositive { get; protected set; }

	private const string GreenUpArrowSpriteName = "effect_status_green_up";
	private const string GreenDownArrowSpriteName = "effect_status_green_down";
	private const string RedUpArrowSpriteName = "effect_status_red_up";
	private const string RedDownArrowSpriteName = "effect_status_red_down";

	public Text TextEffectType;
	public Text TextChangeAmount;
	public Text TextChangeAmountConverted;
	public GameObject DisplayContainer;
	public GameObject BlockedContainer;

	public Image ImageIcon;
	public Image ImageDirectionUp;
	public Image ImageDirectionDown;

	public UIAnimation UIAnimation;

	private SpriteAtlas _uiAtlas;
	private ITranslationService _translationService;

	private string _effectType;

    public void Init(SpriteAtlas uiAtlas, ITranslationService translationService, string initEffectType)
    {
        _uiAtlas = uiAtlas;
        _translationService = translationService;
		SetEffectType(initEffectType);
    }

	/// <summary>
	/// True while the blocked container is hidden, which Show(true) and SetEffect both arrange.
	/// </summary>
	public bool IsShowing
	{
		get
		{
			return !BlockedContainer.gameObject.activeSelf;
		}
	}

    /// <summary>
    /// Show(true) leaves the label color as it was. Show(false) also greys the label, so a blocked
    /// row loses its effect color until the type is set again.
    /// </summary>
    public void Show(bool isShow)
    {
		BlockedContainer.gameObject.SetActive(!isShow);
		DisplayContainer.gameObject.SetActive(isShow);
		if (!isShow) 
		{
			TextEffectType.color = NoEffectColor;
		}
    }

	/// <summary>
	/// For carbon a fall is good, and a zero carbon change counts as positive. For every other
	/// type, the change is good when either amount is above zero.
	/// </summary>
	public void SetEffect(DecisionOutcomeData data)
	{
		BlockedContainer.gameObject.SetActive(false);
		DisplayContainer.gameObject.SetActive(true);

		IsPositive = false;

		SetEffectType(data.EffectType);
		switch (data.EffectType)
		{
			case DecisionType.DecisionTypeCarbon:
				IsPositive = data.AmountFloat <= 0;
                break;
			default:
				IsPositive = data.AmountFloat > 0 || data.AmountLong > 0;
				break;
		}
		// The arrow amount uses the percentage form unless the float is zero. For example,
		// AmountFloat 0.15 gives 15, while AmountFloat 0 with AmountLong -300 gives -300.
		long amount = data.AmountFloat != 0 ? Mathf.RoundToInt(data.AmountFloat * 100) : data.AmountLong;
		// Only the arrow that will be shown gets a new sprite. A zero amount counts as a fall and
		// uses the down arrow.
		if (amount > 0)
		{
			ImageDirectionUp.sprite = GetArrowSprite(amount, IsPositive);
		}
		else 
		{
			ImageDirectionDown.sprite = GetArrowSprite(amount, IsPositive);
		}
		ImageDirectionUp.gameObject.SetActive(amount > 0);
		ImageDirectionDown.gameObject.SetActive(amount <= 0);
		
		// Effect types not listed below leave both texts as the last call set them.
		switch (data.EffectType)
		{
			case DecisionType.DecisionTypeTreasury:
			case DecisionType.DecisionTypeCarbon:
				// Each amount takes its own plus sign: a treasury rise net of a plan's cost can be
				// "+20%" with "(-200)".
				TextChangeAmount.text = string.Format("{1}{0}%", Mathf.Round(data.AmountFloat * 100), data.AmountFloat > 0 ? "+" : string.Empty);
				TextChangeAmountConverted.text = string.Format("({1}{0})", data.AmountLong, data.AmountLong > 0 ? "+" : string.Empty);
                break;
            case DecisionType.DecisionTypeGrowth:
			case DecisionType.DecisionTypeGrowth1:
				// Growth shows only the rounded percentage. For example, 0.05 gives "+5%", and 0
				// gives "0%" with no sign.
				TextChangeAmount.text = string.Format("{1}{0}%", Mathf.Round(data.AmountFloat * 100), data.AmountFloat > 0 ? "+" : string.Empty);
				TextChangeAmountConverted.text = string.Empty;
				break;
			case DecisionType.DecisionTypeCoin:
			case DecisionType.DecisionTypeCoin1:
			case DecisionType.DecisionTypeCoin2:
				// The n0 format groups thousands in the current culture's style, so 1500 shows as
				// "+1,500" followed by the translated treasury unit.
				TextChangeAmount.text = string.Format("{1}{0:n0}{2}", data.AmountLong, data.AmountLong > 0 ? "+" : string.Empty, GetTreasuryUnit());
                TextChangeAmountConverted.text = string.Empty;
                break;
            case DecisionType.DecisionTypePopulation:
				TextChangeAmount.text = string.Format("{1}{0:n0}", data.AmountLong, data.AmountLong > 0 ? "+" : string.Empty);
                TextChangeAmountConverted.text = string.Empty;
                break;
		}

		// Both amount texts share one color, so a treasury row whose percentage and converted
		// amount differ in sign still shows a single green or red.
		TextChangeAmount.color = IsPositive ? GreenColor : RedColor;
		TextChangeAmountConverted.color = IsPositive ? GreenColor : RedColor;
	}

	/// <summary>
	/// A positive amount gives an up arrow and anything else a down arrow. Green or red comes from
	/// isPositive, not from the sign, so a carbon fall shows a green down arrow.
	/// </summary>
	private Sprite GetArrowSprite(long amount, bool isPositive)
	{
		if (amount > 0)
		{
			return isPositive ? _uiAtlas.GetSprite(GreenUpArrowSpriteName) : _uiAtlas.GetSprite(RedUpArrowSpriteName);
		}
		else
		{
			return isPositive ? _uiAtlas.GetSprite(GreenDownArrowSpriteName) : _uiAtlas.GetSprite(RedDownArrowSpriteName);
		}
	}

	/// <summary>
	/// Stores the type for UpdateTranslatedText, then sets the label, color and icon. Treasury and
	/// the three coin types share one look, as do the two growth types. An unknown type keeps the
	/// old label and icon, but the icon is still resized.
	/// </summary>
	private void SetEffectType(string effectType)
	{
		_effectType = effectType;
		switch (effectType)
		{
			case DecisionType.DecisionTypeCarbon:
				TextEffectType.text = _translationService.GetTranslatedText("UI_DecisionResult_Scientist");
				TextEffectType.color = CarbonEffectColor;
                ImageIcon.sprite = _uiAtlas.GetSprite("icon_carbon");
				break;
			case DecisionType.DecisionTypeGrowth:
			case DecisionType.DecisionTypeGrowth1:
				TextEffectType.text = _translationService.GetTranslatedText("UI_DecisionResult_Citizen");
                TextEffectType.color = GrowthEffectColor;
                ImageIcon.sprite = _uiAtlas.GetSprite("icon_birth_rate");
                break;
            case DecisionType.DecisionTypeTreasury:
			case DecisionType.DecisionTypeCoin:
			case DecisionType.DecisionTypeCoin1:
			case DecisionType.DecisionTypeCoin2:
				TextEffectType.text = _translationService.GetTranslatedText("UI_DecisionResult_Capitalist");
                TextEffectType.color = TreasuryEffectColor;
                ImageIcon.sprite = _uiAtlas.GetSprite("icon_treasury");
                break;
            case DecisionType.DecisionTypePopulation:
				TextEffectType.text = _translationService.GetTranslatedText("UI_DecisionResult_Population");
				TextEffectType.color = GrowthEffectColor;
                ImageIcon.sprite = _uiAtlas.GetSprite("icon_population_small");
                break;
		}
		// Resizes the icon to the new sprite's own pixel size, since the icons may differ in size.
		ImageIcon.SetNativeSize();
	}

	private string GetTreasuryUnit()
	{
		return _translationService.GetTranslatedText(DefaultView.UITreasuryUnitKey);
	}

	/// <summary>
	/// Rows without an animation component simply skip the animation.
	/// </summary>
	public void PlayShowAnimation()
	{
		if (UIAnimation != null)
		{
			UIAnimation.PlayShowAnimation();
		}
	}

    /// <summary>
    /// Only the label text is refreshed; the color and icon stay as SetEffectType left them.
    /// </summary>
    public void UpdateTranslatedText()
    {
        switch (_effectType)
		{
			case DecisionType.DecisionTypeCarbon:
				TextEffectType.text = _translationService.GetTranslatedText("UI_DecisionResult_Scientist");
				break;
			case DecisionType.DecisionTypeGrowth:
			case DecisionType.DecisionTypeGrowth1:
				TextEffectType.text = _translationService.GetTranslatedText("UI_DecisionResult_Citizen");
				break;
            case DecisionType.DecisionTypeTreasury:
			case DecisionType.DecisionTypeCoin:
			case DecisionType.DecisionTypeCoin1:
			case DecisionType.DecisionTypeCoin2:
				TextEffectType.text = _translationService.GetTranslatedText("UI_DecisionResult_Capitalist");
				break;
            case DecisionType.DecisionTypePopulation:
				TextEffectType.text = _translationService.GetTranslatedText("UI_DecisionResult_Population");
				break;
        }
    }
}
