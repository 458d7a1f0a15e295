/*
 * Shows a floating resource-change label made of an icon and a signed, coloured number.
 * InitFadeAnimation sets the text, colours and active icon and then freezes the layout.
 * StartFadeAnimation pops the label in and, unless pause was requested, lets it rise and fade. A
 * paused label waits for FinishFadeAnimation to rise and fade. The completion callback runs only
 * when the rise-and-fade sequence finishes.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class PausableTextAnimation : MonoBehaviour 
{
    public enum Type {
        Population,
        Carbon,
        Treasury,
        Growth,
    }

    public const float FRAME_SEC = 0.031666666f;
    public const float DURATION = 1f;
    public const float BOUNCE_AMOUNT = 15f;
    public const float RISE_AMOUNT = 30f;
    public const float PADDING_Y = 6f;

    public Image ImagePopulationIcon;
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

    /// <summary>
    /// Type, callback and trail text are kept so that ResetAnimation can rebuild the label with
    /// only a new amount.
    /// </summary>
    Type _type;
    Action _callback;
    string _trailText;

    Sequence _sequence;

    /// <summary>
    /// _isPause decides whether StartFadeAnimation stops after the pop-in or continues into the
    /// rise-and-fade.
    /// </summary>
    float _pauseTime;
    bool _isPause;

    public void InitFadeAnimation(Type type, long amount, string trailText, Action callback, bool isPause, float pauseTime = 0f)
    {
        _type = type;
        _callback = callback;
        _trailText = trailText;
        _pauseTime = pauseTime;
        // For example, amount 1234 with Type.Growth and an empty trail gives "+1,234%" with the
        // current culture's group separator. Negative values take their minus sign from the number
        // format, and zero gets no sign.
        string finalText = string.Format("{1}{0:n0}{2}{3}", amount, amount > 0 ? "+" : string.Empty, type == Type.Growth ? "%" : string.Empty, trailText);
        // For Carbon, a drop or zero counts as good and uses the positive colours. For every other
        // type, any non-negative amount does.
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
        TextElement.text = finalText;

        ImageCarbonIcon.gameObject.SetActive(_type == Type.Carbon);
        ImagePopulationIcon.gameObject.SetActive(_type == Type.Population);
        ImageTreasuryIcon.gameObject.SetActive(_type == Type.Treasury);
        ImageGrowthIcon.gameObject.SetActive(_type == Type.Growth);

        // The layout is rebuilt once for the new text width and then switched off, so the layout
        // does not recompute the children's positions while the tweens move them.
        LayoutGroup.enabled = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(TextArrayRoot);
        LayoutGroup.enabled = false;

        _isPause = isPause;
    }

    public void StartFadeAnimation(float delay = 0f)
    {
        Image iconElement = null;
        switch (_type)
        {
            case Type.Carbon:
                iconElement = ImageCarbonIcon;
                break;
            case Type.Population:
                iconElement = ImagePopulationIcon;
                break;
            case Type.Treasury:
                iconElement = ImageTreasuryIcon;
                break;
            case Type.Growth:
                iconElement = ImageGrowthIcon;
                break;
        }

        // Kill(false) does not complete the old sequence, so its callback is not fired.
        if (_sequence != null && _sequence.IsPlaying())
            _sequence.Kill(false);

        _sequence = DOTween.Sequence();
        // Zero-length fades hide the icon at time 0 and show it at delay. The text follows 0.001
        // seconds later.
        _sequence.Insert(0, iconElement.DOFade(0f, 0f));
        _sequence.Insert(delay, iconElement.DOFade(1f, 0f));
        _sequence.Insert(delay, iconElement.transform.DOLocalMoveY (PADDING_Y, 0f, false));

        _sequence.Insert(0, TextElement.DOFade(0f, 0f));
        _sequence.Insert(delay + 0.001f, TextElement.DOFade(1f, 0f));

        // The icon bounces 0.8 → 1.2 → 1 over 0.3 seconds.
        _sequence.Insert(delay + 0.001f, iconElement.transform.DOScale (new Vector3 (0.8f, 0.8f), 0.1f));
        _sequence.Insert(delay + 0.101f, iconElement.transform.DOScale (new Vector3 (1.2f, 1.2f), 0.1f));
        _sequence.Insert(delay + 0.201f, iconElement.transform.DOScale (new Vector3 (1f, 1f), 0.1f));
        // With pause requested, the sequence ends after the bounce and the label stays visible
        // with no callback.
        if (!_isPause)
        {
            // pauseTime is a hold before rising. With delay 0 and pauseTime 0.5, the rise starts
            // at 0.801 seconds, the fade runs from 1.301 to 1.801, and the callback fires then.
            delay = delay + _pauseTime;
            _sequence.Insert(delay + 0.301f, iconElement.transform.DOLocalMoveY (RISE_AMOUNT + PADDING_Y, 1f, false));
            _sequence.Insert(delay + 0.301f + 0.5f, iconElement.DOFade(0f, 0.5f));

            _sequence.Insert(delay + 0.301f, TextElement.transform.DOLocalMoveY (RISE_AMOUNT, 1f, false));
            _sequence.Insert(delay + 0.301f + 0.5f, TextElement.DOFade(0f, 0.5f));

            _sequence.OnComplete (delegate ()
            {
                if (_callback != null)
                    _callback();
            });
        }

        _sequence.Play ();
    }

    public void FinishFadeAnimation(float delay = 0f)
    {
        // This only acts on a label initialised with isPause true. Otherwise StartFadeAnimation
        // already scheduled the exit.
        if (!_isPause)
            return;

        Image iconElement = null;
        switch (_type)
        {
        case Type.Carbon:
            iconElement = ImageCarbonIcon;
            break;
        case Type.Population:
            iconElement = ImagePopulationIcon;
            break;
        case Type.Treasury:
            iconElement = ImageTreasuryIcon;
            break;
        case Type.Growth:
            iconElement = ImageGrowthIcon;
            break;
        }

        if (_sequence != null && _sequence.IsPlaying())
            _sequence.Kill(false);

        _sequence = DOTween.Sequence();
        // The icon rise starts 0.001 seconds after the text rise. Both fade out over the second
        // half of their one-second rise.
        _sequence.Insert(delay + 0.001f, iconElement.transform.DOLocalMoveY (RISE_AMOUNT + PADDING_Y, 1f, false));
        _sequence.Insert(delay + 0.5f, iconElement.DOFade(0f, 0.5f));

        _sequence.Insert(delay, TextElement.transform.DOLocalMoveY (RISE_AMOUNT, 1f, false));
        _sequence.Insert(delay + 0.5f, TextElement.DOFade(0f, 0.5f));

        _sequence.OnComplete (delegate ()
        {
            if (_callback != null)
                _callback();
        });

        _sequence.Play ();
    }

    public void ResetAnimation(long amount, bool isPause)
    {
        // pauseTime is not passed, so it resets to 0. The new animation starts immediately with no
        // delay.
        InitFadeAnimation(_type, amount, _trailText, _callback, isPause);
        StartFadeAnimation ();
    }
}
