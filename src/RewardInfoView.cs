/*
 * Each time the view is entered, it clears the badge key and destroys the rows left from the last
 * visit. It then builds one row per reward, ordered by PopulationValue, and marks a row reached
 * when the saved high-score population is at least that value. Finally it scrolls to the top,
 * refreshes the translated text and plays the show animation. Close and Back both lead to the
 * menu, unless the animation is still playing.
 */
using System.Collections.Generic;
using System.Linq;
using RED.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The population milestones and their rewards, lowest first; opening it clears the menu's
/// reward-info badge.
/// </summary>
public class RewardInfoView : DefaultView
{
    public LayoutGroup Grid;
    public GameObject RewardInfoElementViewPrefab;
    public ScrollRect ScrollRect;
    public UIAnimation UIAnimation;
    public List<RewardInfoElementView> List = new List<RewardInfoElementView>();

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);
        PlayerPrefs.DeleteKey(RewardInfoNotifyPrefKey);
        // Saving writes the deletion now, so the badge stays cleared even if the app quits.
        PlayerPrefs.Save();

        foreach (var item in List)
        {
            Destroy(item.gameObject);
        }
        long bestPopulation = UserDataService.GetUserData().HighScorePopulation;
        // Replacing List with the new rows lets the next entry destroy exactly these rows.
        List = UserDataService.GetRewardService().GetRewardList().OrderBy(x => x.PopulationValue)
            .Select(x => CreateElementView(x, bestPopulation)).ToList();
        // A value of 1 is the top of the scroll range.
        ScrollRect.verticalNormalizedPosition = 1;

        UpdateTranslateText();
        UIAnimation.PlayShowAnimation();
    }

    public RewardInfoElementView CreateElementView(Reward reward, long bestPopulation)
    {
        var go = Instantiate(RewardInfoElementViewPrefab);
        var view = go.GetComponent<RewardInfoElementView>();
        // Equal counts as reached. With a best of 12,000, a 10,000 row is reached and a 15,000 row
        // is not.
        view.Init(reward, bestPopulation >= reward.PopulationValue);

        view.transform.SetParent(Grid.transform);
        // SetParent keeps the world transform, so the scale is reset to one after parenting under
        // the grid.
        view.transform.localScale = Vector3.one;

        return view;
    }

    public void OnBtnCloseClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonClose();
        ViewManager.GoToMenuView();
    }

    public override void Back()
    {
        base.Back();
        // base.Back runs first, then the close path, which returns early while the animation
        // plays.
        OnBtnCloseClick();
    }
}
