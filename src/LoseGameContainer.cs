/*
 * Plays the lose-game banner animation with DOTween. Awake records the resting positions of the
 * first bar and the title. SetEffect styles the title for the loss type and stops anything still
 * running. It then builds a one-shot intro that hides every element and fades, drops and squashes
 * them in, plus a looping slide of the first bar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoseGameContainer : MonoBehaviour
{
    public enum LoseType
    {
        PopulationZero,
        TreasuryZero,
    }

    /// <summary>
    /// Timings are counted in frames of this length, so 30 frames is 0.95 s.
    /// </summary>
    private const float FRAME_SEC = 0.031666666f;

    public Image ImageDimBg;
    public Image ImageBar1;
    public Image ImageBar2;
    public Text TextTitle;
    public Text TextTitleShadow;
    public Text TextSubtitle;
    public Outline TextOutlineTitle;

    private Sequence _introSequence;
    private Sequence _barSlideSequence;

    [Header("Losetype valueds")]
    public Color TextColorPopulationZero;
    public Color TextColorTreasuryZero;
    public Color TextOutlineColorPopulationZero;
    public Color TextOutlineColorTreasuryZero;

    // Use for set effect from original point
    private Vector3 _imageBar1StartPosition;
    private Vector3 _textTitleStartPosition;
    
    public void Awake()
    {
        // Captured once, before any tween moves them, so SetEffect can put the bar back and land
        // the title drop at its resting height.
        _imageBar1StartPosition = ImageBar1.rectTransform.localPosition;
        _textTitleStartPosition = TextTitle.rectTransform.localPosition;
    }

    public void SetEffect(string title, string subtitle, LoseType loseType)
    {
        // Values other than TreasuryZero fall to the population styling; the treasury case also
        // gets a larger 66 font size.
        switch (loseType)
        {
            case LoseType.PopulationZero:
            default:
                TextTitle.color = TextColorPopulationZero;
                TextOutlineTitle.effectColor = TextOutlineColorPopulationZero;
                TextTitle.fontSize = 55;
                TextTitleShadow.fontSize = 55;
                break;
            case LoseType.TreasuryZero:
                TextTitle.color = TextColorTreasuryZero;
                TextOutlineTitle.effectColor = TextOutlineColorTreasuryZero;
                TextTitle.fontSize = 66;
                TextTitleShadow.fontSize = 66;
                break;
        }
        TextTitle.text = title;
        TextTitleShadow.text = title;
        TextSubtitle.text = subtitle;
        
        // Kill(true) applies the old sequences' end values before the bar is moved back and the
        // new tweens begin.
        StopEffect();
        ImageBar1.rectTransform.localPosition = _imageBar1StartPosition;

        // Intro sequence
        _introSequence = DOTween.Sequence();
        _introSequence.SetEase(Ease.Linear);
        if (ImageDimBg != null)
        {
            // Zero-length tweens at time 0 make every element transparent and the second bar 1.2
            // tall before they fade in.
            _introSequence.Insert(0f, ImageDimBg.DOFade(0f, 0f).SetEase(Ease.Linear));
        }
        _introSequence.Insert(0f, TextTitle.DOFade(0f, 0f).SetEase(Ease.Linear));
        _introSequence.Insert(0f, TextTitleShadow.DOFade(0f, 0f).SetEase(Ease.Linear));
        _introSequence.Insert(0f, TextSubtitle.DOFade(0f, 0f).SetEase(Ease.Linear));
        _introSequence.Insert(0f, ImageBar1.DOFade(0f, 0f).SetEase(Ease.Linear));
        _introSequence.Insert(0f, ImageBar2.DOFade(0f, 0f).SetEase(Ease.Linear));
        _introSequence.Insert(0f, ImageBar2.rectTransform.DOScaleY(1.2f, 0f).SetEase(Ease.Linear));
        SetTitleTextEffect(_introSequence, _textTitleStartPosition, TextTitle);
        // The shadow copy runs the same drop but rests 7 units below the title.
        SetTitleTextEffect(_introSequence, (_textTitleStartPosition - new Vector3(0, 7, 0)), TextTitleShadow);
        if (ImageDimBg != null)
        {
            // The dim background takes 2 s. The other intro tweens end by frame 33 (subtitle 18 +
            // 15), about 1.05 s.
            _introSequence.Insert(0.01f, ImageDimBg.DOFade(1f, 2f).SetEase(Ease.Linear));
        }
        _introSequence.Insert((18f * FRAME_SEC), TextSubtitle.DOFade(1f, (15f * FRAME_SEC)).SetEase(Ease.Linear));
        _introSequence.Insert((10 * FRAME_SEC), ImageBar1.DOFade(1f, (20f * FRAME_SEC)).SetEase(Ease.Linear));
        _introSequence.Insert((5 * FRAME_SEC), ImageBar2.DOFade(1f, (25f * FRAME_SEC)).SetEase(Ease.Linear));
        _introSequence.Insert((5 * FRAME_SEC), ImageBar2.rectTransform.DOScaleY(1f, (15f * FRAME_SEC)).SetEase(Ease.Linear));
        _introSequence.Play();

        // Bar slide sequence
        _barSlideSequence = DOTween.Sequence();
        // Each loop snaps the bar to local x 0, not the recorded start, then slides it to 42 over
        // 0.5 s. The 12 restarts take about 6.1 s.
        _barSlideSequence.Append(ImageBar1.transform.DOLocalMoveX(0f, 0.01f).SetEase(Ease.Linear));
        _barSlideSequence.Append(ImageBar1.transform.DOLocalMoveX(42f, (1f/2f)).SetEase(Ease.Linear));
        _barSlideSequence.SetLoops(12, LoopType.Restart);
        _barSlideSequence.Play();
    }

    /// <summary>
    /// Adds a title drop to seq. The text starts invisible 100 units above startPos; from frame 16
    /// it fades in over 5 frames while falling back in 4. It squashes to 0.8 tall and 1.05 wide at
    /// frame 20, overshoots to 1.05 tall at 25, and settles at scale 1 by frame 29.
    /// </summary>
    private void SetTitleTextEffect(Sequence seq, Vector3 startPos, Text text)
    {
        seq.Insert(0f, text.rectTransform.DOLocalMoveY((startPos.y + 100f), 0f).SetEase(Ease.Linear));
        seq.Insert(0f, text.rectTransform.DOScaleX(1f, 0f).SetEase(Ease.Linear));
        seq.Insert((16f * FRAME_SEC), text.DOFade(1f, (5f * FRAME_SEC)).SetEase(Ease.Linear)); // Alpha
        seq.Insert((16f * FRAME_SEC), text.rectTransform.DOLocalMoveY(startPos.y, (4f * FRAME_SEC))); // Move Y-axis
        seq.Insert((20f * FRAME_SEC), text.rectTransform.DOScaleY(0.8f, (3f * FRAME_SEC))); // Scale Y-axis
        seq.Insert((20f * FRAME_SEC), text.rectTransform.DOScaleX(1.05f, (3f * FRAME_SEC))); // Scale X-axis
        seq.Insert((25f * FRAME_SEC), text.rectTransform.DOScaleY(1.05f, (2f * FRAME_SEC))); // Scale Y-axis
        seq.Insert((27f * FRAME_SEC), text.rectTransform.DOScaleY(1f, (2f * FRAME_SEC))); // Scale Y-axis
        seq.Insert((25f * FRAME_SEC), text.rectTransform.DOScaleX(1f, (4f * FRAME_SEC))); // Scale X-axis
    }

    public void StopEffect()
    {
        if (_introSequence != null)
        {
            _introSequence.Kill(true);
        }
        if (_barSlideSequence != null)
        {
            _barSlideSequence.Kill(true);
        }
    }
}
