/*
 * Shows the current starter pack offer. Each entry into the view fetches the pack from the iap
 * data service, destroys the cards of the previous visit and builds one card per bundle entry
 * under the grid, choosing the card type from the bundle type. Update then refreshes the
 * countdown, and a successful purchase or the close button returns to the menu view.
 */
using System.Collections.Generic;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The starter pack offer: one BundleItem card per bundle entry, the price against the bundle's
/// worth, the time left, and buying through the IapManager like the store.
/// </summary>
public class StarterPackView : DefaultView
{
    public Text TextPrice;
    public Text TextValue;
    public Text TextRemainTime;
    public LayoutGroup Grid;
    public GameObject BundleItemPrefab;
    public List<BundleItem> List = new List<BundleItem>();
    public UIAnimation UIAnimation;

    [Header("Card Sprites")]
    public Sprite SpriteLeaves;
    public Sprite SpriteLeavesBg;
    public Sprite SpriteLeavesHeader;
    public Sprite SpriteDecorationBg;
    public Sprite SpriteDecorationHeader;
    public Sprite SpriteStructureBg;
    public Sprite SpriteStructureHeader;

    private IIapDataService _iapDataService;
    private IStarterPack _starterPack;
    private int _lastRemainTime;

    public override void Init()
    {
        base.Init();
        // The service is fetched once, at the view's first open, and kept for later visits.
        _iapDataService = UserDataService.GetIapDataService();
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);
        // The pack is fetched on each visit rather than kept from Init, so each visit shows the
        // current pack.
        _starterPack = _iapDataService.GetStartPack();

        foreach (var item in List)
        {
            Destroy(item.gameObject);
        }
        // Emptied after the destroys so the list holds only this visit's cards.
        List.Clear();
        // Bundle values are a gem amount for "Gem" and an item id for the other types.
        for (int i = 0; i < _starterPack.BundleDetail.StoreProductBundleCount; i++)
        {
            StoreProductBundle bundle = _starterPack.BundleDetail.GetStoreProductBundle(i);
            BundleItem item = CreateBundleItem();
            if (bundle.Type == BundleTypeStr.Gem)
            {
                item.InitLeaves(bundle.Value, SpriteLeaves, SpriteLeavesBg, SpriteLeavesHeader);
            }
            else if (bundle.Type == BundleTypeStr.Decoration)
            {
                item.InitDecoration(UserDataService.GetDecorationService().GetDecorationData(bundle.Value), ViewManager.GetUIAtlas(), SpriteDecorationBg, SpriteDecorationHeader);
            }
            else if (bundle.Type == BundleTypeStr.Structure)
            {
                IStructureData structure = UserDataService.GetStructureService().GetStructureData(bundle.Value);
                // Structure cards also take a thumbnail, looked up by the structure's collection
                // icon name in the thumbnail atlas.
                item.InitStructure(structure, ViewManager.GetUIAtlas(), ViewManager.GetThumbnailAtlas().GetSprite(structure.CollectionIconName), SpriteStructureBg, SpriteStructureHeader);
            }
            item.PlayUIAnimation();
            List.Add(item);
        }

        // Both amounts use two decimals: a cost of 4.99 shows "$4.99" and a worth of 20 shows
        // "$20.00".
        TextPrice.text = string.Format("${0:0.00}", _starterPack.PurchaseCost);
        TextValue.text = string.Format("${0:0.00}", _starterPack.BundleValue);
        UpdateRemainTime();
        UpdateTranslateText();
        UIAnimation.PlayShowAnimation();
    }

    BundleItem CreateBundleItem()
    {
        var go = Instantiate(BundleItemPrefab);
        var item = go.GetComponent<BundleItem>();
        item.Init(CacheManager, UserDataService.GetTranslationService());

        // Parented to the grid so its layout group places the card; SetParent keeps the world
        // transform, so the local scale is reset to one afterwards.
        item.transform.SetParent(Grid.transform);
        item.transform.localScale = Vector3.one;

        return item;
    }

    void Update()
    {
        // The countdown text is rebuilt only when the whole second changes.
        if (_starterPack != null && _lastRemainTime != (int) _starterPack.RemainTime)
        {
            UpdateRemainTime();
        }
    }

    void UpdateRemainTime()
    {
        // The remaining time is truncated to whole seconds: 59.7 becomes 59.
        _lastRemainTime = (int) _starterPack.RemainTime;
        TextRemainTime.text = Converters.ShowNoUnitTimerText(_lastRemainTime, 3, true);
    }

    public void OnBtnBuyClick()
    {
        // Taps are ignored while the show animation plays.
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonYes();
        ViewManager.IapManager.Purchase(_starterPack.IapStoreId, (id, success) => ShowPurahsePopup(id, success));
    }

    /// <summary>
    /// A bought pack is not offered again, so the view returns to the menu once the result popup
    /// is closed.
    /// </summary>
    void ShowPurahsePopup(int iapStoreId, bool success)
    {
        ViewManager.ShowPurahsePopup(iapStoreId, success, false, (ans) =>
        {
            if (success)
            {
                // A failed purchase leaves the view open.
                ViewManager.GoToMenuView();
            }
        }, true);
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

    public override void OnLeaveView()
    {
        base.OnLeaveView();
        foreach (var item in List)
        {
            // Leaving stops each card's animation; the cards themselves stay until the next visit
            // destroys them.
            item.StopAnimation();
        }
    }

    public override void Back()
    {
        base.Back();
        // Back does what the close button does, including its guard while the animation plays.
        OnBtnCloseClick();
    }
}
