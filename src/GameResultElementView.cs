/*
 * Fills one result row: the value text, whether the arrow and the reward container are shown, and
 * the reward amount when a reward text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResultElementView : MonoBehaviour
{
	public Text TextType;
	public Text TextValue;
	public Image ImageArrow;
	public GameObject RewardContainer;
	public Text TextRewardValue;

	public void SetData(string textValue, bool showArrow, bool showReward = false, int rewardValue = 0)
	{
		TextValue.text = textValue;
		ImageArrow.gameObject.SetActive(showArrow);
		RewardContainer.SetActive(showReward);
		if (TextRewardValue != null)
		{
			TextRewardValue.text = rewardValue.ToString();
		}
	}
}
