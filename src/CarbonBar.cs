/*
 * Shows a carbon amount as a bar whose width scales with the amount over a maximum, and whose
 * sprites switch among three sets by threshold. Awake measures the full widths, and Init must
 * supply the thresholds and maximum before SetAmount resizes the bar. When SetAmount crosses into
 * a new band, it fades out the previous sprites.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public enum CarbonBarState
{
    Low,
    Mid, 
    High,
}

public class CarbonBar : MonoBehaviour
{
    public Sprite SpriteFrameLow;
    public Sprite SpriteFrameMid;
    public Sprite SpriteFrameHigh;

    public Sprite SpriteFillLow;
    public Sprite SpriteFillMid;
    public Sprite SpriteFillHigh;

    public Image ImageFrame;
    public Image ImageFill;

    public Image ImageFrameTransition;
    public Image ImageFillTransition;

    float _barFrameWidth = 87f;
    float _barFillWidth = 85f;
    /// <summary>
    /// Fractions of _carbonMax that SetAmount compares against the clamped ratio; for example, 0.5
    /// means half full.
    /// </summary>
    float _yellowPercentage;
    float _redPercentage;
    long _carbonMax;

    Sequence _sequence;

    public void Awake ()
    {
        _barFrameWidth = ImageFrame.rectTransform.GetWidth();
        _barFillWidth = ImageFill.rectTransform.GetWidth();
    }

    /// <summary>
    /// Starts as Low, so a first SetAmount in the low band swaps no sprites and plays no fade.
    /// </summary>
    public CarbonBarState State { get; protected set; }

    public void Init (float yellowPecentage, float redPercentage, long carbonMax)
    {
        _yellowPercentage = yellowPecentage;
        _redPercentage = redPercentage;
        _carbonMax = carbonMax;
    }

    public void SetAmount(long fill)
    {
        // Example: 30 of 200 gives 0.15, while 5 of 200 gives 0.025, which is raised to 0.1, the
        // smallest width fraction the bar shows.
        float ratio = (float)fill / _carbonMax;
        if (ratio > 1f) ratio = 1f;
        if (ratio < 0.1f) ratio = 0.1f;
        ImageFill.rectTransform.SetWidth(_barFillWidth * ratio);
        ImageFrame.rectTransform.SetWidth(_barFrameWidth * ratio);
        // Red is checked first and both tests are strict, so a ratio exactly at the red threshold
        // is Mid.
        var state = (ratio > _redPercentage)? CarbonBarState.High : (ratio > _yellowPercentage)? CarbonBarState.Mid : CarbonBarState.Low;
        if (State != state)
        {
            State = state;
            ImageFrameTransition.sprite = ImageFrame.sprite;
            ImageFillTransition.sprite = ImageFill.sprite;
            switch (state)
            {
                case CarbonBarState.Low:
                    ImageFill.sprite = SpriteFillLow;
                    ImageFrame.sprite = SpriteFrameLow;
                    break;
                case CarbonBarState.Mid:
                    ImageFill.sprite = SpriteFillMid;
                    ImageFrame.sprite = SpriteFrameMid;
                    break;
                case CarbonBarState.High:
                    ImageFill.sprite = SpriteFillHigh;
                    ImageFrame.sprite = SpriteFrameHigh;
                    break;
            }
            // Kill(true) completes a running fade before the next one starts.
            if (_sequence != null) _sequence.Kill(true);
            _sequence = DOTween.Sequence();
            // The transition images snap to opaque at time 0, then fade out over one second
            // starting 1 ms later.
            _sequence.Insert(0f, ImageFillTransition.DOFade(1f, 0f));
            _sequence.Insert(0f, ImageFrameTransition.DOFade(1f, 0f));
            _sequence.Insert(1f/1000f, ImageFillTransition.DOFade(0f, 1f));
            _sequence.Insert(1f/1000f, ImageFrameTransition.DOFade(0f, 1f));
            _sequence.Play();
        }
    }
}
