/*
 * Holds UI references showing a decision's treasury cost and success chance.
 */
using UnityEngine;
using UnityEngine.UI;

public class DecisionRequirementContainer: MonoBehaviour
{
	public GameObject CostContainer;
	public GameObject SuccessChanceContainer;
	public Text TextTreasuryCost;
	public Text TextSuccessChance;
}
