/*
 * Lists the player's server mails and lets each one be claimed. OnEnterView destroys the previous
 * rows, shows the no-mail text, then asks the mail service for the list and builds one
 * MailElementView per mail under Grid, each wired back to OnClaimClicked. A claim asks the service
 * to remove the mail and, only on a non-null answer, grants the reward, drops the row and opens
 * the gained-item popup. Close and Back go to the game or the menu depending on the FromGameKey
 * parameter.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.MailService;
using RED.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The server mail list, opened from the menu or from the game; claiming a mail removes it on the
/// server, grants its reward and shows it in GainServerItemPopup.
/// </summary>
public class MailView : DefaultView
{
    /// <summary>
    /// true when opened from the game, which the view returns to on close; otherwise it returns
    /// to the menu.
    /// </summary>
    public const string FromGameKey = "FromGameKey";

    public LayoutGroup Grid;
    public GameObject MailElementViewPrefab;
    public Text TextNoMail;
    public UIAnimation UIAnimation;
    public List<MailElementView> List = new List<MailElementView>();

    /// <summary>
    /// Set in Init, so Init must run before any claim.
    /// </summary>
    private IRewardService _rewardService;
    private bool _fromGame;

    public override void Init()
    {
        base.Init();
        _rewardService = UserDataService.GetRewardService();
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);
        // A missing param or key counts as opened from the menu; a value under the key that is not
        // a bool makes the cast throw.
        _fromGame = param != null && param.ContainsKey(FromGameKey) && (bool) param[FromGameKey];

        // Rows from the previous visit are destroyed first, so re-entering the view does not stack
        // two lists.
        foreach (var item in List)
        {
            Destroy(item.gameObject);
        }
        List.Clear();
        // Shows the no-mail text while the list is still loading; the callback below updates it
        // again.
        UpdateNoMail();
        ViewManager.MailService.GetMailList(mails =>
        {
            // Replaces List with the freshly built rows, one per mail the service returned.
            List = mails.Select(x => CreateElementView(x)).ToList();
            UpdateNoMail();
        }, true);

        UpdateTranslateText();
        UIAnimation.PlayShowAnimation();
    }

    public MailElementView CreateElementView(MailInfo mail)
    {
        var go = Instantiate(MailElementViewPrefab);
        var view = go.GetComponent<MailElementView>();
        view.Init(mail, GetMailDesc(mail), OnClaimClicked);

        // SetParent keeps the world transform by default, so the local scale is reset to one
        // afterwards.
        view.transform.SetParent(Grid.transform);
        view.transform.localScale = Vector3.one;

        return view;
    }

    string GetMailDesc(MailInfo mail)
    {
        // A gem mail reads its amount: with RewardValue 50, [AMOUNT] becomes "50".
        if (mail.RewardType == ServerMailRewardType.Gem)
        {
            return UserDataService.GetTranslatedText("UI_ServerMail_MailGem").Replace("[AMOUNT]", mail.RewardValue.ToString());
        }
        // Any reward type other than Character or Decoration uses the structure key; a Decoration
        // with RewardValue 7 looks up Decoration_DecorationName_7.
        string nameKey = mail.RewardType == ServerMailRewardType.Character ? "Characters_CharacterName_{0}"
            : mail.RewardType == ServerMailRewardType.Decoration ? "Decoration_DecorationName_{0}"
            : "Structure_StructureName_{0}";
        return UserDataService.GetTranslatedText("UI_ServerMail_MailItem").Replace("[NAME]", UserDataService.GetTranslatedText(string.Format(nameKey, mail.RewardValue)));
    }

    void UpdateNoMail()
    {
        TextNoMail.gameObject.SetActive(List.Count == 0);
    }

    void OnClaimClicked(MailElementView element)
    {
        // Taps during the show animation are ignored.
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        // The reward is granted only for a mail the server removed, so a second tap on the same
        // mail gives nothing.
        ViewManager.MailService.RemoveMail(element.Mail.MailId, mail =>
        {
            if (mail == null)
            {
                return;
            }

            bool dup;
            int dupReward;
            Currency dupCurrency;
            // Grants the reward; dup, dupReward and dupCurrency come back for the popup.
            _rewardService.ServerMailReward(mail.RewardType, mail.RewardValue, out dup, out dupReward, out dupCurrency);

            // The row is removed and destroyed only after the reward is granted.
            List.Remove(element);
            Destroy(element.gameObject);
            UpdateNoMail();

            SoundManager.PlayCollectMail();
            // OrgValue takes the reward value cast to int.
            ServerRewardItem rewardItem = new ServerRewardItem
            {
                Duplicate = dup,
                Type = mail.RewardType,
                OrgValue = (int) mail.RewardValue,
                DupValue = dupReward,
            };
            ViewManager.ShowGainServerItemPopup(rewardItem, (ans) => {}, true);
        });
    }

    /// <summary>
    /// Close is ignored while the show animation plays.
    /// </summary>
    public void OnBtnCloseClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonClose();
        if (_fromGame)
        {
            ViewManager.BackToFrontView();
        }
        else
        {
            ViewManager.GoToMenuView();
        }
    }

    /// <summary>
    /// Back goes through the same path as the close button.
    /// </summary>
    public override void Back()
    {
        base.Back();
        OnBtnCloseClick();
    }
}
