/*
 * Lists the store's products and buys them. Each visit destroys the previous rows and builds one
 * row per id from the store list, each wired to OnProductClicked, which starts a purchase whose
 * result refreshes the gem count and shows the purchase popup.
 */
using System.Collections.Generic;
using System.Linq;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store: the gem products of the iap store, the player's gems, and buying through the
/// IapManager.
/// </summary>
public class StorePanelView : DefaultView
{
    public Text TextGem;
    public LayoutGroup Grid;
    public GameObject StoreProductElementViewPrefab;
    public UIAnimation UIAnimation;
    public List<StoreProductElementView> List = new List<StoreProductElementView>();

    private IIapDataService _iapDataService;

    public override void Init()
    {
        base.Init();
        _iapDataService = UserDataService.GetIapDataService();
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);

        // Rows are rebuilt on each visit, in the store's sequence order.
        foreach (var item in List)
        {
            Destroy(item.gameObject);
        }
        // Select maps the ids to new rows in list order, and ToList runs it right away, so the
        // rows exist before the gem text and the animation start.
        List = _iapDataService.GetStoreIapList().Select(id => CreateElementView(_iapDataService.GetIapStore(id))).ToList();

        UpdateGem();
        UpdateTranslateText();
        UIAnimation.PlayShowAnimation();
    }

    public StoreProductElementView CreateElementView(IapStore store)
    {
        var go = Instantiate(StoreProductElementViewPrefab);
        var view = go.GetComponent<StoreProductElementView>();
        // The row gives back only its iap store id when tapped.
        view.Init(store, ViewManager.GetUIAtlas(), OnProductClicked);

        view.transform.SetParent(Grid.transform);
        view.transform.localScale = Vector3.one;

        return view;
    }

    void UpdateGem()
    {
        TextGem.text = GetUserGemDisplay();
    }

    void OnProductClicked(int iapStoreId)
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonYes();
        ViewManager.IapManager.Purchase(iapStoreId, (id, success) => ShowPurahsePopup(id, success));
    }

    protected virtual void ShowPurahsePopup(int iapStoreId, bool success)
    {
        // The gem text is refreshed before the popup opens, whatever the result.
        UpdateGem();
        // The popup's answer is ignored; the store stays open.
        ViewManager.ShowPurahsePopup(iapStoreId, success, false, (ans) => {}, true);
    }

    public void OnBtnCloseClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonClose();
        // Closing goes back to the menu view.
        ViewManager.GoToMenuView();
    }

    public override void Back()
    {
        base.Back();
        OnBtnCloseClick();
    }
}
