using RED.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One population milestone: the population to reach, its gem reward, and whether the best city
/// has reached it.
/// </summary>
public class RewardInfoElementView : MonoBehaviour
{
    public Text TextPopulation;
    public Text TextReward;
    public Image ImageReached;

    public void Init(Reward reward, bool reached)
    {
        TextPopulation.text = string.Format("{0:n0}", reward.PopulationValue);
        TextReward.text = string.Format("{0:n0}", reward.RewardAmount);
        ImageReached.gameObject.SetActive(reached);
    }
}
