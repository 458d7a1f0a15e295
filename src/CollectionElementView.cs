/*
 * Base list cell for a collection item: it switches between unknown, owned and greyed out looks,
 * shows a star count, picks the frame and background for in use or limited items, and reports
 * clicks. A subclass fills _collectionId and _cb, and the click callback sends the id with the
 * type set through SetCollectionType.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectionElementView : MonoBehaviour
{
    public Image[] ImageStar; 
	public Image ImageGrayout; 
	public Image ImageUnknown;
    public Image ImageIcon;
    public Image ImageBg;
    public Image ImageNew;
	public Image ImageFrame;

    public Text TextNew;

    public Sprite SpriteNormalFrame;
    public Sprite SpriteUsingFrame; 
    public Sprite SpriteLimitedFrame; 

	public Sprite SpriteNormalBG;
    public Sprite SpriteUsingBG; 
    public Sprite SpriteLimitedBG; 

    public Image ImageUsing;

	protected CollectionType _collectionType;
	protected Action<int, CollectionType> _cb;
	protected int _collectionId;

    protected string NewKey = "UI_Collection_New";

	public void SetCollectionType(CollectionType type)
	{
		_collectionType = type;
	}

    protected void SetNew(bool show)
    {
        ImageNew.gameObject.SetActive(show);
    }

	protected void ShowUnknown()
	{
		ImageBg.gameObject.SetActive(false);
		ImageUnknown.gameObject.SetActive(true);
    }

	protected void SetImageIcon(Sprite s)
	{
		ImageIcon.sprite = s;
		ImageIcon.SetNativeSize();
	}

	/// <summary>
	/// About 27% grey, used to tint the icon of items the player does not own.
	/// </summary>
	protected Color _colorGrayout = new Color(0.2745098f, 0.2745098f, 0.2745098f, 1f);
	protected void ShowOwned()
	{
		ImageBg.gameObject.SetActive(true);
		ImageUnknown.gameObject.SetActive(false);
		ImageGrayout.gameObject.SetActive(false);
		ImageIcon.color = Color.white;
	}

	protected Color ColorGrayout{
		get{
			return _colorGrayout;
		}
	}

	protected void ShowNotOwned()
	{
		ImageBg.gameObject.SetActive(true);
		ImageUnknown.gameObject.SetActive(false);
		ImageGrayout.gameObject.SetActive(true);
		ImageIcon.color = ColorGrayout;
	}

	protected void ShowStar(int count)
	{
		for (var i=0; i < ImageStar.Length; i++){
			// Shows the first count stars; 0 or less hides all of them.
			ImageStar[i].gameObject.SetActive( i < count );
		}
	}

	public virtual string GetCacheKey()
	{
		return "collection_element_view_key";
	}

	public virtual void OnBtnSelfClick()
	{
		if (_cb != null){
			_cb(_collectionId, _collectionType);
		}
	}

    public void SetUsing(bool isUsing, bool isLimit = false, bool isOwned = false)
    {
        // Does nothing unless all four of these references are set; the limited sprites are not
        // checked.
        if (ImageFrame != null && SpriteUsingFrame != null && ImageUsing !=null && SpriteUsingBG != null){
			// In use wins over limited; a limited item only gets its limited background when
			// owned, otherwise the normal one.
			if (isUsing) {
				ImageFrame.sprite = SpriteUsingFrame;
				ImageBg.sprite = SpriteUsingBG;
			}
			else if (isLimit) {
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
            ImageUsing.gameObject.SetActive(isUsing);
        }
    }

	/// <summary>
	/// Dropping the callback stops a reused cell from reporting clicks to its previous owner.
	/// </summary>
	public virtual void Reset()
	{
		_cb = null;
	}
}
