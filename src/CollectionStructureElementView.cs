/*
 * A collection list cell for one structure: Init fills the icon, stars, owned or greyed out look,
 * limited frame and new badge from the structure data, or shows an unknown cell when no data is
 * passed. Reset calls Init with no arguments, so a reused cell goes back to the unknown state
 * before the base class drops its callback.
 */
using System;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

public class CollectionStructureElementView : CollectionElementView
{
	public const int CellWidth = 145;
	public const int CellHeight = 191;

	public const string CacheKey = "collection_structure_element_view";

	public void Init(IStructureData structureData = null, SpriteAtlas atlas = null, Action<int, CollectionType> cb = null, ITranslationService translationService = null)
	{
		_cb = cb;

		// With no structure data the id becomes 0 and the cell shows as unknown with no stars,
		// badge or limited frame.
		if (structureData != null){
			_collectionId = structureData.StructureId;
			if (atlas != null){
				SetImageIcon(atlas.GetSprite(structureData.CollectionIconName));
			}
			ShowStar(structureData.NumOfStar);

			if (structureData.IsOwned){
				ShowOwned();
			}else{
				ShowNotOwned();
			}
			SetLimited(structureData.IsLimited,structureData.IsOwned);

            // New
            SetNew(structureData.IsNew());
            structureData.SetNew(false);
		}else{
			_collectionId = 0;
			ShowUnknown();
			ShowStar(0);
            SetNew(false);
			SetLimited(false, false);
		}

        if (TextNew != null && translationService != null) {
            TextNew.text = translationService.GetTranslatedText(NewKey);
        }
    }

	public void SetLimited(bool isLimit, bool isOwned)
	{
        // Does nothing unless all four references are set; a limited item gets the limited
        // background only when owned.
        if (ImageFrame != null && SpriteLimitedFrame != null && ImageBg != null && SpriteLimitedBG != null){
			if (isLimit) {
				ImageFrame.sprite = SpriteLimitedFrame;
				if (isOwned){
					ImageBg.sprite = SpriteLimitedBG;
				}
				else {
					ImageBg.sprite = SpriteNormalBG;
				}
			}
			else {
				ImageFrame.sprite = SpriteNormalFrame;
				ImageBg.sprite = SpriteNormalBG;
			}
        }
    }

	public override string GetCacheKey()
	{
		return CacheKey;
	}

	public override void Reset ()
	{
		// Init with no arguments shows the unknown state and sets the callback to null.
		Init();
		base.Reset();
	}
}
