/*
 * Plays a new-record medal pop in one DOTween sequence timed in frames. PlayAnimation resets the
 * container, white flash and ribbon angles at time 0. It then pops the container in with an
 * overshoot while the flash fades and the ribbons swing and settle. Each star is added through
 * REDAnimation.AnimateStar at its own start frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewRecordMedal : MonoBehaviour
{
    private const float FRAME_SEC = 0.031666666f;

    public RectTransform Container;
    public Image ImageRibbonLeft;
    public Image ImageRibbonRight;
    public Image ImageMedalWhite;
    public Image ImageMedalText;
    public Image[] ImageStarArray;

    private Sequence _sequence;

    /// <summary>
    /// Start frame per star, by index; stars past these seven reuse the first entry.
    /// </summary>
    private readonly float[] StarAnimationStartFrames = { 20f, 30f, 40f, 30f, 50f, 70f, 30f };
    private readonly float[] StarFadeFrames = { 0f, 45f };
    private readonly float[] StarScaleFrames = { 0f, 45f, 85f };

    public void PlayAnimation()
    {
        // Only a sequence that is still playing is completed first; otherwise the reference is
        // simply replaced.
        if (_sequence != null && _sequence.IsPlaying())
        {
            _sequence.Kill(true);
        }
        _sequence = DOTween.Sequence();
	    _sequence.Insert(0f*FRAME_SEC, Container.DOScale(0f, 0f));
        _sequence.Insert(0f*FRAME_SEC, ImageMedalWhite.DOFade(0.9f, 0f));
	    _sequence.Insert(0f*FRAME_SEC, ImageRibbonLeft.rectTransform.DOLocalRotate(new Vector3(0f,0f,-15f), 0f, RotateMode.Fast));
    	_sequence.Insert(0f*FRAME_SEC, ImageRibbonRight.rectTransform.DOLocalRotate(new Vector3(0f,0f,15f), 0f, RotateMode.Fast));
        // The container stays at scale 0 until frame 9, jumps to 1.3, shrinks to 0.95 by frame 18
        // and settles at 1 by frame 24.
        _sequence.Insert((9f*FRAME_SEC), Container.DOScale(1.3f, 0f));
        _sequence.Insert((10f*FRAME_SEC), Container.DOScale(0.95f, (8f*FRAME_SEC)));
        _sequence.Insert((18f*FRAME_SEC), Container.DOScale(1f, (6f*FRAME_SEC)));
        _sequence.Insert((10f*FRAME_SEC), ImageMedalWhite.DOFade(0f, (8f*FRAME_SEC)));
        // The ribbons start at -15 and 15 degrees, swing to the opposite angles by frame 18,
        // overshoot back to -2 and 2 by frame 24, and rest flat by frame 26.
        _sequence.Insert((10f*FRAME_SEC), ImageRibbonLeft.rectTransform.DOLocalRotate(new Vector3(0f,0f,15f), (8f*FRAME_SEC), RotateMode.Fast));
    	_sequence.Insert((10f*FRAME_SEC), ImageRibbonRight.rectTransform.DOLocalRotate(new Vector3(0f,0f,-15f), (8f*FRAME_SEC), RotateMode.Fast));
    	_sequence.Insert((18f*FRAME_SEC), ImageRibbonLeft.rectTransform.DOLocalRotate(new Vector3(0f,0f,-2f), (6f*FRAME_SEC), RotateMode.Fast));
    	_sequence.Insert((18f*FRAME_SEC), ImageRibbonRight.rectTransform.DOLocalRotate(new Vector3(0f,0f,2f), (6f*FRAME_SEC), RotateMode.Fast));
    	_sequence.Insert((24f*FRAME_SEC), ImageRibbonLeft.rectTransform.DOLocalRotate(new Vector3(0f,0f,0f), (2f*FRAME_SEC), RotateMode.Fast));
    	_sequence.Insert((24f*FRAME_SEC), ImageRibbonRight.rectTransform.DOLocalRotate(new Vector3(0f,0f,0f), (2f*FRAME_SEC), RotateMode.Fast));

        for (int i = 0; i < ImageStarArray.Length; i++)
        {
            // With nine stars, the stars at index 7 and 8 start at frame 20.
            var animationStartFrame = (i < StarAnimationStartFrames.Length) ? StarAnimationStartFrames[i] : StarAnimationStartFrames[0];
            REDAnimation.AnimateStar(_sequence, (animationStartFrame * FRAME_SEC), ImageStarArray[i], StarFadeFrames, StarScaleFrames);
        }
    }

    public void SetNewRecordImage(Sprite sprite)
    {
        // A null sprite leaves the current image and size unchanged.
        if (sprite != null)
        {
            ImageMedalText.sprite = sprite;
            ImageMedalText.SetNativeSize();
        }
    }
}
