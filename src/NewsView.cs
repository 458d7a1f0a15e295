/*
 * Scrollable news list screen that rebuilds its items each time it is entered. Old element views
 * are destroyed, then one view per news entry is created from the prefab, placed under the grid
 * and returned into List.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NewsView : DefaultView
{
    public LayoutGroup Grid;
    public GameObject NewsElementViewPrefab;
    public ScrollRect ScrollRect;
    public List<NewsElementView> List = new List<NewsElementView>();

    private RED.Service.INewsService _newsService;

    public override void Init()
    {
        base.Init();
        _newsService = UserDataService.NewsService;
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);

        // Previous items are destroyed before rebuilding so entries do not pile up across visits.
        foreach (var item in List)
        {
            Destroy(item.gameObject);
        }

        // Entries with NewsId 0 or below are skipped; the highest ElapsedMonth, i.e. the newest
        // news, comes first.
        List = _newsService.UserNewsList.Where(x => x.NewsId > 0).OrderByDescending(x => x.ElapsedMonth)
            .Select(x => CreateElementView(x)).ToList();

        // A normalized position of 1 scrolls back to the top, where the newest item sits.
        ScrollRect.verticalNormalizedPosition = 1;

        UpdateTranslateText();
        // Forcing a canvas update lets the layout group place the new children right away.
        Canvas.ForceUpdateCanvases();
    }

    public void OnCloseClicked()
    {
        this.SoundManager.PlayButtonClose();
        ViewManager.BackToFrontView();
    }

    public NewsElementView CreateElementView(RED.Models.UserNews userNews)
    {
        var go = Instantiate(NewsElementViewPrefab);
        var view = go.GetComponent<NewsElementView>();
        view.Init(_newsService, userNews);

        // SetParent keeps the world transform by default, which can change the local scale, so the
        // scale is set back to one.
        view.transform.SetParent(Grid.transform);
        view.transform.localScale = Vector3.one;

        return view;
    }
}
