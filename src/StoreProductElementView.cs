using System;
using RED.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One product of the store: icon, gem amount, price and the best-value badge; a tap asks to buy
/// it.
/// </summary>
public class StoreProductElementView : MonoBehaviour
{
    public Image ImageIcon;
    public Image ImageBestValue;
    public Text TextAmount;
    public Text TextCost;

    private int _iapStoreId;
    private Action<int> _onClick;

    public void Init(IapStore store, SpriteAtlas uiAtlas, Action<int> onClick)
    {
        _iapStoreId = store.IapStoreId;
        _onClick = onClick;
        ImageIcon.sprite = uiAtlas.GetSprite(store.Icon);
        ImageBestValue.gameObject.SetActive(store.BestValue);
        // Only gem products have an amount; the others are told by their icon.
        TextAmount.gameObject.SetActive(store.ProductType == ProductTypeStr.Gem);
        TextAmount.text = string.Format("{0:n0}", store.Amount);
        // Gem-priced products show the gem count, the others their price in dollars.
        TextCost.text = store.IsGemPurchase() ? string.Format("{0:n0}", store.PurchaseCost) : string.Format("${0:0.00}", store.PurchaseCost);
    }

    public void OnBtnClick()
    {
        if (_onClick != null)
        {
            _onClick(_iapStoreId);
        }
    }
}
