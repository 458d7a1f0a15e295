/*
 * Fills a build card for one Structure. Init must supply the sprite atlas before SetEffect runs.
 * SetEffect shows one star per rarity level and the block cap plus variance. It writes treasury
 * income and carbon text coloured by sign through rich-text color tags, and sets the thumbnail. It
 * then shows either the free label or the cost, and enables building only when affordable.
 */
using RED.Models;
using UnityEngine;
using UnityEngine.UI;

public class StructureCardView : MonoBehaviour {
    public const string GreenTextColor = @"#33ac0f";
    public const string RedTextColor = @"#ff5249";
    public const string BrownTextColor = @"#5a564b";

    public Image ImageStructureThumbnail;
    public Text TextTreasuryIncome;
    public Text TextCarbonEmission;
    public Text TextMaxBlockAmount;
    public Image[] ImageStarArray;

    private SpriteAtlas _atlas;
    public Text TextFree;
    public Text TextBuildCost;
    public Button BtnBuild;
    public Image ImageButtonBlock;

    public void Init(SpriteAtlas atlas) {
        _atlas = atlas;
    }

    public Structure Structure { get; set; }

    public void SetEffect(Structure structure, long cost, string unit, bool canAfford, string timeUnit) {
        Structure = structure;

        for (int i = 0; i < ImageStarArray.Length; i++) {
            if (ImageStarArray[i] != null) {
                // Stars with index below RarityInt are shown, so RarityInt 3 shows the first
                // three.
                ImageStarArray[i].gameObject.SetActive(i < Structure.RarityInt);
            }
        }

        TextMaxBlockAmount.text = (Structure.BuildBlockCap + Structure.BuildBlockVariance).ToString();

        // Example: amount 1500, period 10, unit "g" and timeUnit "min" give a green "+1,500g"
        // followed by " / 10min". A negative amount is red with its own minus sign, and zero is
        // brown.
        TextTreasuryIncome.text = string.Format(@"<color=""{3}"">{2}{0:n0}{4}</color> / {1}{5}", structure.EarnTreasuryAmount, structure.EarnTreasuryPeriod, structure.EarnTreasuryAmount > 0 ? @"+" : string.Empty,
            structure.EarnTreasuryAmount > 0 ? GreenTextColor : (structure.EarnTreasuryAmount < 0 ? RedTextColor : BrownTextColor), unit, timeUnit);

        // Carbon colours are the reverse of income: a reduction (negative) is green and added
        // carbon is red.
        TextCarbonEmission.text = string.Format(@"<color=""{3}"">{2}{0:n0}</color> / {1}{4}", structure.AdditionalCarbon, structure.CarbonReleasePeriod,
            structure.AdditionalCarbon > 0 ? @"+" : string.Empty,
            structure.AdditionalCarbon < 0 ? GreenTextColor : (structure.AdditionalCarbon > 0 ? RedTextColor : BrownTextColor), timeUnit);

        ImageStructureThumbnail.sprite = _atlas.GetSprite(structure.Thumbnail);

        // A negative cost shows neither the free label nor the cost text.
        TextFree.gameObject.SetActive(cost == 0);
        TextBuildCost.gameObject.SetActive(cost > 0);
        TextBuildCost.text = string.Format(@"{0:n0}{1}", cost, unit);

        BtnBuild.interactable = canAfford;
        ImageButtonBlock.gameObject.SetActive(!canAfford);
    }
}
