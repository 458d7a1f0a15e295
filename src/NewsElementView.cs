/*
 * List item for one news entry: it shows the news text from the news service and how long ago the
 * news was published, in years and months.
 */
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

public class NewsElementView : MonoBehaviour
{
    public Image ImageIcon;
    public Text TextNews;
    public Text TextPublishTime;

    public UserNews UserNews { get; protected set; }
    private INewsService _newsManager { get; set; }

    public void Init(INewsService newsManager, UserNews userNews)
    {
        _newsManager = newsManager;
        UserNews = userNews;
        if (UserNews.News != null)
        {
            TextNews.text = _newsManager.GetNewsText(UserNews);
        }

        // Age is the current elapsed month minus the news month, e.g. 30 - 5 = 25 gives 2 years
        // and 1 month, shown as "2 years and 1 month ago".
        var totalMonths = _newsManager.GetElapsedMonths() - UserNews.ElapsedMonth;
        var years = totalMonths / 12;
        var months = totalMonths % 12;
        if (years > 0 && months > 0)
        {
            TextPublishTime.text = string.Format("{0} year{2} and {1} month{3} ago", years, months,
                                                 years > 1 || years == 0 ? "s" : string.Empty,
                                                 months > 1 || months == 0 ? "s" : string.Empty);
        }
        else if (years > 0)
        {
            TextPublishTime.text = string.Format("{0} year{1} ago", years, years > 1 || years == 0 ? "s" : string.Empty);
        }
        else
        {
            // Less than a year, or an exact number of years with zero months, lands in the earlier
            // branches or here; an age of 0 shows "0 months ago".
            TextPublishTime.text = string.Format("{0} month{1} ago", months, months > 1 || months == 0 ? "s" : string.Empty);
        }
    }
}
