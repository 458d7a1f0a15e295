/*
 * Renders one news headline into a UI Text and can tint it. Init stores the translation service,
 * and SetUserNewsHeadline stores the headline model and refreshes straight away when it is not
 * null. OnAmountUpdated maps the headline's Type string to a translation key. It then fills the
 * translated template's [AMOUNT] and [UNIT] placeholders. Init must run before a non-null headline
 * is set, because the refresh reads TranslationService.
 */
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

public class NewsHeadlineElementView : DisposableMono {
    public enum ColorType {
        White,
        Red
    }

    private const string NewsHeadlinePopulationKey = "UI_NewsHeadline_Population";
    private const string NewsHeadlineOverPopulationKey = "UI_NewsHeadline_Overpopulation";
    private const string NewsHeadlineBuildingCostKey = "UI_NewsHeadline_BuildingCost";
    private const string NewsHeadlineCarbonLevelKey = "UI_NewsHeadline_CarbonLevel";
    private const string NewsHeadlineGenericKey = "UI_NewsHeadline_Generic";

    public bool IsSpace;
    public Text Text;
    public Outline Outline;

    public UserNewsHeadline UserNewsHeadline { get; private set; }
    public ITranslationService TranslationService { get; private set; }

    public void Init(ITranslationService translationService) {
        TranslationService = translationService;
    }

    public void SetUserNewsHeadline(UserNewsHeadline userNewsHeadline) {
        UserNewsHeadline = userNewsHeadline;

        if (UserNewsHeadline != null) {
            OnAmountUpdated();
        }
    }

    /// <summary>
    /// Both colours keep a black outline; only the text colour changes.
    /// </summary>
    public void SetColor(ColorType colorType) {
        switch (colorType) {
            case ColorType.White:
                Text.color = Color.white;
                Outline.effectColor = Color.black;
                break;

            case ColorType.Red:
                Text.color = Color.red;
                Outline.effectColor = Color.black;
                break;
        }
    }

    public void OnAmountUpdated() {
        if (UserNewsHeadline != null) {
            // If Type matches none of the five cases, key stays empty and is still passed to the
            // translation lookup.
            string key = string.Empty;

            switch (UserNewsHeadline.Type) {
                case "Population":
                    key = NewsHeadlinePopulationKey;
                    break;

                case "Overpopulation":
                    key = NewsHeadlineOverPopulationKey;
                    break;

                case "BuildingCost":
                    key = NewsHeadlineBuildingCostKey;
                    break;

                case "CarbonLevel":
                    key = NewsHeadlineCarbonLevelKey;
                    break;

                case "Generic":
                    key = NewsHeadlineGenericKey;
                    break;
            }

            // "{0:n0}" groups digits and drops decimals, so Amount 1234567 becomes 1,234,567 in an
            // English culture. [UNIT] is filled from the shared treasury-unit key on DefaultView.
            Text.text = TranslationService.GetTranslatedText(key).Replace(@"[AMOUNT]", string.Format("{0:n0}", UserNewsHeadline.Amount)).Replace(@"[UNIT]", TranslationService.GetTranslatedText(DefaultView.UITreasuryUnitKey));
        }
    }
}
