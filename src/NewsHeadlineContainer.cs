/*
 * Scrolls news headline elements leftward across a bar as a recycled chain. Init subscribes to the
 * news service's update trigger, hands the translation service to every element and lays out the
 * chain. Each Update moves every element left. Once the tail's right edge passes RightRoot, the
 * head element gets the next headline (unless IsSpace is set) and moves behind the tail. When the
 * trigger changes, elements holding a headline of that type refresh their amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RED;
using RED.Service;
using Melsatra;

public class NewsHeadlineContainer : DisposableMono
{
    public RectTransform RightRoot;
    public RectTransform LeftRoot;

    public Image ImageNewsIcon; 
    public Image NewsTextArea; // Background image News Text

    private INewsService NewsService;
    private ITranslationService TranslationService;

    public NewsHeadlineElementView[] TextList;    

    List<NewsHeadlineElementView> _centipedeList; 
    bool _isInit = false; // Used for control update timing
    float _newsTextSpeed = 40f; // How fast the news headline bar moves horizontally

    public void Init(INewsService newsService, ITranslationService translationService)
    {
        // The list exists only after this runs, so Reset relies on Init having run first.
        _centipedeList = new List<NewsHeadlineElementView>();
        NewsService = newsService;
        TranslationService = translationService;
        AddDisposable(PropertyWeakSubscription.Subscribe<INewsService, string>(NewsService, () => NewsService.TriggerNewsHeadlineUpdate, OnNewsHeadlineUpdated));
        _isInit = false;
        foreach(var text in TextList){
            text.Init(TranslationService);
        }
        InitNewsElements();
    }

    public void Reset()
    {
        _isInit = false;
        _centipedeList.Clear();
        InitNewsElements();
    }

    // Set news in the centipede, initliaze the same location of news text
    public void InitNewsElements()
    {
        // The list is empty here, so TextList[0] gets a headline and lands at the text area's
        // pivot x. The rest are parked at -Screen.width and appended without SetNewsText, so they
        // get a headline only when recycled.
        AddTextToCentipede(TextList[0]);
        for (int i = 1; i < TextList.Length; i++)
        {
            TextList[i].transform.localPosition = new Vector3(-Screen.width, TextList[i].transform.localPosition.y, TextList[i].transform.localPosition.z);
            _centipedeList.Add(TextList[i]);
        }
        _isInit = true;
    }

    // The news headlines bar moves horizontally by the lerp function
    public void Update()
    {  
        if(_isInit){
            for (int i = 0; i < _centipedeList.Count; i++)
            {
                var position = _centipedeList[i].transform.localPosition;
                // Lerp from x toward x - 40 with t = deltaTime moves 40 * deltaTime, so the speed
                // is 40 units per second, about 0.67 per frame at 60 fps.
                position.x = Mathf.Lerp(position.x, position.x - _newsTextSpeed, Time.deltaTime);
                _centipedeList[i].transform.localPosition = position;
            }
            // The tail's left x plus its preferred text width is its right edge; at most one
            // element is recycled per frame.
            if (_centipedeList[_centipedeList.Count - 1].Text.rectTransform.localPosition.x + _centipedeList[_centipedeList.Count - 1].Text.preferredWidth < RightRoot.localPosition.x)
            {
                AddTextToCentipede(_centipedeList[0]);
            }
        }
    }

    private void AddTextToCentipede(NewsHeadlineElementView text) {
        // Removing it first keeps it from being listed twice and makes the tail below the element
        // before it.
        if (_centipedeList.Contains(text))
        {
            _centipedeList.Remove(text);
        }

        if (!text.IsSpace)
        {
            SetNewsText(text);
        }

        if (_centipedeList.Count > 0)
        {
            var lastOne = _centipedeList[_centipedeList.Count - 1];
            // Placed one rect width after the tail, sharing the tail's y and z.
            text.Text.rectTransform.localPosition = lastOne.Text.rectTransform.localPosition + new Vector3(lastOne.Text.rectTransform.GetWidth(), 0);
            _centipedeList.Add(text);
        } else {
            var pivotX = NewsTextArea.rectTransform.pivot.x;
            text.Text.rectTransform.localPosition = new Vector3(pivotX, text.Text.rectTransform.localPosition.y, text.Text.rectTransform.localPosition.z);
            
            _centipedeList.Add(text);
        }
    }

    private void SetNewsText(NewsHeadlineElementView element)
    {
        var nextNews = NewsService.GetNextUserNewsHeadline();
        element.SetUserNewsHeadline(nextNews);
    }

    private void OnNewsHeadlineUpdated()
    {
        // Elements without a headline are skipped.
        var list = _centipedeList.Where(x => (x.UserNewsHeadline != null) && (x.UserNewsHeadline.Type == NewsService.TriggerNewsHeadlineUpdate));
        foreach (var item in list)
        {
            item.OnAmountUpdated();
        }
    }
}
