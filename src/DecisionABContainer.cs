/*
 * Holds UI references for a two-plan choice, each with its own cost button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DecisionABContainer: MonoBehaviour
{
	public Text TextA;
	public Text TextB;
	public Text TextTreasuryCost;
	public CostButton BtnPlanA;
	public CostButton BtnPlanB;
}
