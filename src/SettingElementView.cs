using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the settings list; its Index tells SettingView what the row does.
/// </summary>
public class SettingElementView : MonoBehaviour
{
    /// <summary>
    /// Stored as ints in the prefabs, so new values go at the end.
    /// </summary>
    public enum SettingIndex
    {
        Music,
        Sound,
        Language,
        Leaderboard,
        RestoreIap,
        OtherGames,
        RateUs,
        EmailUs,
        MelsatraWebsite,
        FAQ,
        CloudSave,
        Notification,
        Help,
        FollowUs,
        GooglePlay,
    }

    public SettingIndex Index;
    public Text TextTitle;

    private Action<SettingElementView> _onClick;

    public void Init(Action<SettingElementView> onClick)
    {
        _onClick = onClick;
    }

    public void SetTitle(string title)
    {
        TextTitle.text = title;
    }

    public void OnBtnClick()
    {
        if (_onClick != null)
        {
            _onClick(this);
        }
    }
}
