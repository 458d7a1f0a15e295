using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pooled effect: an icon and a number pop in, rise and fade, then the callback runs. The
/// non-pausable twin of PausableTextAnimation.
/// </summary>
public class TextAnimation : MonoBehaviour
{
    public enum Type
    {
        Growth,
        Carbon,
        Treasury,
    }

    public const float RISE_AMOUNT = 30f;
    public const float PADDING_Y = 6f;

    public Image ImageCarbonIcon;
    public Image ImageGrowthIcon;
    public Image ImageTreasuryIcon;
    public RectTransform TextArrayRoot;
    public HorizontalLayoutGroup LayoutGroup;

    public Text TextElement;
    public Outline TextOutlineElement;

    public Color ColorPositiveOutline;
    public Color ColorPositiveFill;

    public Color ColorNegativeOutline;
    public Color ColorNegativeFill;

    Type _type;
    Action _callback;
    Sequence _sequence;

    public void InitFadeAnimation(Type type, long amount, string trailText, Action callback)
    {
        _type = type;
        _callback = callback;
        // Amount 15 for Growth with trail "!" gives "+15%!"; negative amounts keep their minus.
        TextElement.text = string.Format("{1}{0:n0}{2}{3}", amount, amount > 0 ? "+" : string.Empty, type == Type.Growth ? "%" : string.Empty, trailText);
        // Less carbon is good news, so carbon uses the positive colours for a drop.
        if (type == Type.Carbon ? amount <= 0 : amount >= 0)
        {
            TextElement.color = ColorPositiveFill;
            TextOutlineElement.effectColor = ColorPositiveOutline;
        }
        else
        {
            TextElement.color = ColorNegativeFill;
            TextOutlineElement.effectColor = ColorNegativeOutline;
        }

        ImageCarbonIcon.gameObject.SetActive(type == Type.Carbon);
        ImageGrowthIcon.gameObject.SetActive(type == Type.Growth);
        ImageTreasuryIcon.gameObject.SetActive(type == Type.Treasury);

        // Laid out once, then the group is turned off so the tweens can move icon and text.
        LayoutGroup.enabled = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(TextArrayRoot);
        LayoutGroup.enabled = false;
    }

    public void PlayFadeAnimation(float delay)
    {
        Image iconElement = _type == Type.Carbon ? ImageCarbonIcon : _type == Type.Growth ? ImageGrowthIcon : ImageTreasuryIcon;

        if (_sequence != null && _sequence.IsPlaying())
            _sequence.Kill(false);

        _sequence = DOTween.Sequence();
        _sequence.Insert(0, iconElement.DOFade(0f, 0f));
        _sequence.Insert(0, TextElement.DOFade(0f, 0f));
        _sequence.Insert(0, iconElement.transform.DOLocalMoveY(PADDING_Y, 0f));
        _sequence.Insert(0, TextElement.transform.DOLocalMoveY(0f, 0f));
        _sequence.Insert(delay, iconElement.DOFade(1f, 0f));
        _sequence.Insert(delay, TextElement.DOFade(1f, 0f));

        // Bounce 0.8 → 1.2 → 1, then rise for 1 s, fading over its second half.
        _sequence.Insert(delay, iconElement.transform.DOScale(new Vector3(0.8f, 0.8f), 0.1f));
        _sequence.Insert(delay + 0.1f, iconElement.transform.DOScale(new Vector3(1.2f, 1.2f), 0.1f));
        _sequence.Insert(delay + 0.2f, iconElement.transform.DOScale(new Vector3(1f, 1f), 0.1f));
        _sequence.Insert(delay + 0.3f, iconElement.transform.DOLocalMoveY(RISE_AMOUNT + PADDING_Y, 1f));
        _sequence.Insert(delay + 0.8f, iconElement.DOFade(0f, 0.5f));
        _sequence.Insert(delay + 0.3f, TextElement.transform.DOLocalMoveY(RISE_AMOUNT, 1f));
        _sequence.Insert(delay + 0.8f, TextElement.DOFade(0f, 0.5f));

        _sequence.OnComplete(delegate ()
        {
            if (_callback != null)
                _callback();
        });
        _sequence.Play();
    }
}
