/*
 * Shows one HUD value, which is a plain number, a number with a currency unit, or a signed
 * percentage, beside an icon. Each Animate call stores a target value, picks text and outline
 * colours, and restarts a short scale pulse on the icon. It then either snaps the shown value or
 * starts a lerp that Update advances until the text reaches the target. UpdateTextDisplay formats
 * whatever value is currently displayed according to Type. The number, gold and text calls all
 * share _amount, so a value set by one of them counts as "unchanged" for the others.
 */
using DG.Tweening;
using RED.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUDElementView : DisposableMono
{
    public const string RedTextColor = "#ff817b";
    public const string GreenTextColor = "#cafc48";

    /// <summary>
    /// Update returns while its counter is 1 or 2, so a lerp step runs only once every
    /// UpdateInterval + 1 frames. Each step advances progress by deltaTime times this value.
    /// </summary>
    private const int UpdateInterval = 2;

    public enum HUDType
    {
        Number,
        GoldNumber,
        Percentage
    }
    public enum ColorType
    {
        White,
        Green,
        Yellow,
        Red
    }
    public Sprite SpringSprite;
    public Sprite SummerSprite;
    public Sprite AutumnSprite;
    public Sprite WinterSprite;

    public Image ImageIcon;
    public Text Text;
    public Outline TextOutline;

    /// <summary>
    /// Colour channels are 0–1 floats, so each byte value is divided by 255.
    /// </summary>
    public readonly Color YellowColor = new Color(255 / 255f, 246f / 255f, 100f / 255f, 1f);
    public readonly Color YellowOutlineColor = new Color(169f / 255f, 95f / 255f, 0f / 255f, 1f);
    public readonly Color RedColor = new Color(255f / 255f, 129f / 255f, 123f / 255f, 1f);
    public readonly Color RedOutlineColor = new Color(141f / 255f, 17f / 255f, 49f / 255f, 1f);
    public readonly Color GreenColor = new Color(202f / 255f, 252f / 255f, 72f / 255f, 1f);
    public readonly Color GreenOutlineColor = new Color(0f, 115f / 255f, 60f / 255f, 1f);
    public readonly Color SpringOutlineColor = new Color(230f / 255f, 95f / 255f, 143f / 255f, 1f);
    public readonly Color SummerOutlineColor = new Color(212f / 255f, 134f / 255f, 22 / 255f, 1f);
    public readonly Color AutumnOutlineColor = new Color(228f / 255f, 68f / 255f, 86f / 255f, 1f);
    public readonly Color WinterOutlineColor = new Color(9f / 255f, 149f / 255f, 207f / 255f, 1f);
    /// <summary>
    /// Holds the current icon pulse so that a new pulse can finish a running one first.
    /// </summary>
    private Sequence _sequence;

    private long _displayAmount;
    private float _displayPercentage;
    /// <summary>
    /// A start value of -1 makes the first call with any other amount count as a change, including
    /// 0. A first call with -1 does nothing.
    /// </summary>
    private long _amount = -1;
    private float _percentage = -1;
    private ColorType _colorType;
    private string _currencyUnit;

    private int _updateCounter;

    /// <summary>
    /// Chooses both the text format and the lerp branch. Each Animate call sets it before the
    /// change check, so even an unchanged value switches the format.
    /// </summary>
    public HUDType Type { get; set; }

    private Color _defaultOutlineColor;

    public void Awake()
    {
        // Caches the outline colour set in the inspector so the White case can restore it. This
        // must run before SetColor is first used.
        _defaultOutlineColor = TextOutline.effectColor;
    }

    /// <summary>
    /// Acts only when amount differs from the stored _amount. With isAnimate, the text counts from
    /// the currently shown _displayAmount toward the new amount; otherwise it shows the amount at
    /// once.
    /// </summary>
    public void AnimateNumberChange(long amount, ColorType colorType = ColorType.White, bool isAnimate = true)
    {
        Type = HUDType.Number;
        if (_amount != amount)
        {
            _amount = amount;
            SetColor(colorType);
            PlayAnimation();
            if (isAnimate)
            {
                PlayLerpAnimation();
            }
            else
            {
                _displayAmount = _amount;
                UpdateTextDisplay();
            }
        }
    }

    public void AnimateGoldChange(long amount, string currencyUnit, bool isAnimate = true)
    {
        Type = HUDType.GoldNumber;
        // The unit is stored even when the amount is unchanged, but the text is only redrawn on a
        // change.
        _currencyUnit = currencyUnit;
        if (_amount != amount)
        {
            _amount = amount;
            // The colour follows the sign, so 0 and negative amounts are shown in red.
            ColorType colorType = _amount > 0 ? ColorType.White : ColorType.Red;
            SetColor(colorType);
            PlayAnimation();
            if (isAnimate)
            {
                PlayLerpAnimation();
            }
            else
            {
                _displayAmount = _amount;
                UpdateTextDisplay();
            }
        }
    }

    /// <summary>
    /// percent is a fraction, so 0.25 is shown as +25%. Zero and negative values are red, positive
    /// values green.
    /// </summary>
    public void AnimatePercentageChange(float percent, bool isAnimate = true)
    {
        Type = HUDType.Percentage;
        if (_percentage != percent)
        {
            _percentage = percent;
            ColorType colorType = percent > 0 ? ColorType.Green : ColorType.Red;
            SetColor(colorType);
            PlayAnimation();
            if (isAnimate)
            {
                PlayLerpAnimation();
            }
            else
            {
                _displayPercentage = _percentage;
                UpdateTextDisplay();
            }
        }
    }

    /// <summary>
    /// text is a composite format string whose {0} receives amount, so "x{0}" with 5 shows "x5".
    /// Later calls with the same amount are ignored.
    /// </summary>
    public void AnimateTextChange(string text, long amount = 0)
    {
        if (_amount != amount)
        {
            _amount = amount;
            Text.text = string.Format(text, amount);
            PlayAnimation();
        }
    }

    /// <summary>
    /// Sets the text directly, with no change check, no pulse and no change of Type.
    /// </summary>
    public void AnimateMonthChange(string month)
    {
        Text.text = month;
    }

    /// <summary>
    /// Each season and its Carbon variant share a sprite and an outline. Any other value leaves the
    /// icon and outline as they were but still pulses.
    /// </summary>
    public void SetSeasonSprite(RED.Models.Season.SeasonEnum season)
    {
        switch (season)
        {
            case Season.SeasonEnum.SpringCarbon:
            case Season.SeasonEnum.Spring:
                TextOutline.effectColor = SpringOutlineColor;
                ImageIcon.sprite = SpringSprite;
                break;
            case Season.SeasonEnum.SummerCarbon:
            case Season.SeasonEnum.Summer:
                TextOutline.effectColor = SummerOutlineColor;
                ImageIcon.sprite = SummerSprite;
                break;
            case Season.SeasonEnum.AutumnCarbon:
            case Season.SeasonEnum.Autumn:
                TextOutline.effectColor = AutumnOutlineColor;
                ImageIcon.sprite = AutumnSprite;
                break;
            case Season.SeasonEnum.WinterCarbon:
            case Season.SeasonEnum.Winter:
                TextOutline.effectColor = WinterOutlineColor;
                ImageIcon.sprite = WinterSprite;
                break;
            default:
                break;
        }

        PlayAnimation();
    }

    private void PlayAnimation()
    {
        if (_sequence != null && _sequence.IsPlaying())
        {
            // Kill(true) completes the running pulse, so the icon lands on full scale before the
            // new pulse starts instead of squashing from a mid-pulse size.
            _sequence.Kill(true);
        }

        _sequence = DOTween.Sequence();
        // There are three 0.1 s steps: squash vertically, shrink to 0.8, then return to full size,
        // for 0.3 s in total.
        _sequence.Append(ImageIcon.transform.DOScale(new Vector3(1, 0.8f), 0.1f));
        _sequence.Append(ImageIcon.transform.DOScale(new Vector3(0.8f, 0.8f), 0.1f));
        _sequence.Append(ImageIcon.transform.DOScale(new Vector3(1, 1), 0.1f));
        _sequence.Play();
    }

    private void SetColor(ColorType colorType)
    {
        switch (colorType)
        {
            case ColorType.Green:
                Text.color = GreenColor;
                TextOutline.effectColor = GreenOutlineColor;
                break;
            case ColorType.Yellow:
                Text.color = YellowColor;
                TextOutline.effectColor = YellowOutlineColor;
                break;
            case ColorType.Red:
                Text.color = RedColor;
                TextOutline.effectColor = RedOutlineColor;
                break;
            // Covers White: white text with the cached inspector outline.
            default:
                Text.color = Color.white;
                TextOutline.effectColor = _defaultOutlineColor;
                break;
        }
    }

    private float progress;
    private bool lerping;
    private float speed = 1;

    private void PlayLerpAnimation()
    {
        // Only progress restarts; _displayAmount keeps its value, so a new target set mid-count
        // continues from the number on screen.
        progress = 0;
        lerping = true;
    }

    public void UpdateTextDisplay()
    {
        switch (Type)
        {
            case HUDType.Number:
                // n0 adds group separators and drops decimals, following the current culture.
                Text.text = string.Format("{0:n0}", _displayAmount);
                break;
            case HUDType.GoldNumber:
                Text.text = string.Format("{0:n0}{1}", _displayAmount, _currencyUnit);
                break;
            case HUDType.Percentage:
                // Rounds to a whole percent: 0.126 becomes 13 and shows "+13%". 0.004 shows "0%"
                // with no sign, and -0.05 shows "-5%" through the number's own minus sign.
                int value = Mathf.RoundToInt(_displayPercentage * 100f);
                Text.text = string.Format("{1}{0}%", value, value > 0 ? "+" : string.Empty);
                break;
        }
    }

    public void Update()
    {
        if (lerping)
        {
            if (++_updateCounter <= UpdateInterval)
            {
                return;
            }

            _updateCounter = 0;
            // At 60 fps, deltaTime is about 0.0167, so each step adds about 0.033. That takes
            // about 30 steps of 3 frames, roughly 90 frames or 1.5 s, to reach 1.
            progress += Time.deltaTime * speed * UpdateInterval;

            if (progress >= 1)
            {
                // Clamping makes the final step land exactly on the target and ends the lerp.
                progress = 1;
                lerping = false;
            }

            switch (Type)
            {
                case HUDType.Number:
                case HUDType.GoldNumber:
                    // Lerping from the already-moved display value eases out rather than moving
                    // linearly; the cast truncates, so positive steps can stall short of the
                    // target until progress reaches 1 and snaps exactly. The step is in double,
                    // as a float would round amounts above about sixteen million.
                    _displayAmount = (long)(_displayAmount + (_amount - _displayAmount) * (double)progress);
                    break;
                case HUDType.Percentage:
                    // Uses the same easing as the amounts; at progress 1 it reaches _percentage
                    // exactly.
                    _displayPercentage = Mathf.Lerp(_displayPercentage, _percentage, progress);
                    break;
            }

            UpdateTextDisplay();
        }
    }
}
