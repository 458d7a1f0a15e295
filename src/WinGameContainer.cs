/*
 * Plays the win popup animation. SetEffect writes the texts, kills any running effect and builds
 * one DOTween sequence. At time 0 that sequence snaps every element to an invisible or zero-scale
 * start. It then animates the window, ribbons, decorations, glow, texts and stars at frame offsets
 * converted with FRAME_SEC. The glow spin starts from a callback as its own tween, so StopEffect
 * kills it separately from the sequence.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class WinGameContainer : MonoBehaviour
{

/// <summary>
/// Seconds per frame; 15 frames is 15 × 0.031666666, about 0.475 s.
/// </summary>
private const float FRAME_SEC = 0.031666666f;
public Image ImageGlow1;
public Image ImageGlow2;
public Text TextTitle;
public Text TextSubtitle;
public Text TextMessage;
public Image ImageWindowBg;
public Image ImageYearBg;
public Image[] ImageStarArray;
public Image ImageRibbonLeft;
public Image ImageRibbonRight;
public Image ImageDecoLeft;
public Image ImageDecoRight;
#region Local Variable
private Sequence _sequence;
private Tween _glowSpin;
private Quaternion _imageGlow1StartRotation;
/// <summary>
/// Start frame of each star by index; entries of ImageStarArray past the end of this table use the
/// first value.
/// </summary>
private readonly float[] StarAnimationStartFrames = new float[]{
    20.0f, 30.0f, 20.0f, 30.0f,// h star 1~4
    40.0f, 50.0f, 40.0f, 50.0f,// h star 5~8
    20.0f, 30.0f, 20.0f, 30.0f // h star 9~12
};
/// <summary>
/// Frame keys passed to REDAnimation.AnimateStar for the fade and scale of every star.
/// </summary>
private readonly float[] StarFadeFrames = new float[]{
	0.0f, 45.0f, 85.0f
};
private readonly float[] StarScaleFrames = new float[]{
	0.0f, 45.0f, 85.0f
};
#endregion
public void Awake()
{
	// Captured once so each SetEffect restarts the glow from the same angle rather than from where
	// the last spin stopped.
	_imageGlow1StartRotation = ImageGlow1.rectTransform.localRotation;
}

public void SetEffect(string title, string subtitle, string message)
{
	TextTitle.text = title;
    TextSubtitle.text = subtitle;
    TextMessage.text = message;
    // Killing the previous sequence and spin first keeps two runs from driving the same images.
    StopEffect();

    ImageGlow1.rectTransform.localRotation = _imageGlow1StartRotation;

	#region make sequence and start animation
    _sequence = DOTween.Sequence();
    // Zero-duration tweens at time 0 set the start state: the window at scale 0 and the glows and
    // side decorations transparent.
    _sequence.Insert(0f, ImageWindowBg.rectTransform.DOScale(0, 0.0f));
    _sequence.Insert(0f, ImageGlow1.DOFade(0, 0.0f));
    _sequence.Insert(0f, ImageGlow2.DOFade(0, 0.0f));
    _sequence.Insert(0f, ImageDecoLeft.DOFade(0, 0.0f));
    _sequence.Insert(0f, ImageDecoRight.DOFade(0, 0.0f));

    // - winwindow ----
    _sequence.Insert(4.0f * FRAME_SEC, ImageWindowBg.rectTransform.DOScale(0.3f, 1.0f * FRAME_SEC));
    // Window pop: scale 0.3 at frame 4, an overshoot to 1.2 over frames 5 to 15, then 1.0 by frame
    // 19.
    _sequence.Insert(5.0f * FRAME_SEC, ImageWindowBg.rectTransform.DOScale(1.2f, 10.0f * FRAME_SEC));
    _sequence.Insert(15.0f * FRAME_SEC, ImageWindowBg.rectTransform.DOScale(1.0f, 4.0f * FRAME_SEC));

    // - winwindow - ribbon ----
    _sequence.Insert(5.0f * FRAME_SEC, ImageRibbonLeft.rectTransform.DOLocalRotate(new Vector3(0,0,-15.0f), 10f * FRAME_SEC, RotateMode.Fast));
    _sequence.Insert(5.0f * FRAME_SEC, ImageRibbonRight.rectTransform.DOLocalRotate(new Vector3(0,0,15.0f), 10f * FRAME_SEC, RotateMode.Fast));
    // The ribbons swing outward, then across to the opposite side, then back to 0 by frame 35.
    _sequence.Insert(15.0f * FRAME_SEC, ImageRibbonLeft.rectTransform.DOLocalRotate(new Vector3(0,0,25.0f), 10f * FRAME_SEC, RotateMode.Fast));
    _sequence.Insert(15.0f * FRAME_SEC, ImageRibbonRight.rectTransform.DOLocalRotate(new Vector3(0,0,-25.0f), 10f * FRAME_SEC, RotateMode.Fast));
    _sequence.Insert(25.0f * FRAME_SEC, ImageRibbonLeft.rectTransform.DOLocalRotate(new Vector3(0,0,0), 10f * FRAME_SEC, RotateMode.Fast));
    _sequence.Insert(25.0f * FRAME_SEC, ImageRibbonRight.rectTransform.DOLocalRotate(new Vector3(0,0,0), 10f * FRAME_SEC, RotateMode.Fast));

    // - winwindow - label animation ----
    _sequence.InsertCallback(15.0f * FRAME_SEC, delegate()
    {
        ImageGlow1.DOFade(1.0f, 0.0f);
    	// Turns 90 degrees per second for 6 incremental loops, 540 degrees over 6 s; it runs
    	// outside the sequence, so it is kept in _glowSpin.
    	_glowSpin = ImageGlow1.rectTransform.DOLocalRotate(new Vector3(0,0,90.0f), 1.0f, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(6, LoopType.Incremental);
    });
    _sequence.Insert(15.0f * FRAME_SEC, ImageDecoLeft.DOFade(1.0f, 10f * FRAME_SEC));
    _sequence.Insert(15.0f * FRAME_SEC, ImageDecoRight.DOFade(1.0f, 10f * FRAME_SEC));
    _sequence.Insert(15.0f * FRAME_SEC, ImageDecoLeft.rectTransform.DOLocalRotate(new Vector3(0,0,15.0f), 12f * FRAME_SEC, RotateMode.Fast));
    _sequence.Insert(15.0f * FRAME_SEC, ImageDecoRight.rectTransform.DOLocalRotate(new Vector3(0,0,-15.0f), 12f * FRAME_SEC, RotateMode.Fast));
    _sequence.Insert(27.0f * FRAME_SEC, ImageDecoLeft.rectTransform.DOLocalRotate(new Vector3(0,0,0), 10f * FRAME_SEC, RotateMode.Fast));
    _sequence.Insert(27.0f * FRAME_SEC, ImageDecoRight.rectTransform.DOLocalRotate(new Vector3(0,0,0), 10f * FRAME_SEC, RotateMode.Fast));
    _sequence.Insert(19.0f * FRAME_SEC, ImageGlow2.DOFade(0.6f, 12f * FRAME_SEC));

    _sequence.Insert(0.0f, TextTitle.DOFade(0, 0.0f));
    _sequence.Insert(0.0f, TextTitle.rectTransform.DOLocalMoveY(25f, 0.0f));
    // The title appears at frame 17 from 25 units up and lands at frame 22. It then squashes to
    // 0.9 and stretches to 1.1 before settling at 1.0 by frame 31.
    _sequence.Insert(17.0f * FRAME_SEC, TextTitle.DOFade(1.0f, 0.0f));
    _sequence.Insert(17.0f * FRAME_SEC, TextTitle.rectTransform.DOLocalMoveY(0.0f, 5.0f * FRAME_SEC));
    _sequence.Insert(22.0f * FRAME_SEC, TextTitle.rectTransform.DOScaleY(0.9f, 3f * FRAME_SEC));
    _sequence.Insert(25.0f * FRAME_SEC, TextTitle.rectTransform.DOScaleY(1.1f, 3f * FRAME_SEC));
    _sequence.Insert(28.0f * FRAME_SEC, TextTitle.rectTransform.DOScaleY(1.0f, 3f * FRAME_SEC));

    _sequence.Insert(0.0f, ImageYearBg.DOFade(0, 0.0f));
    // The year background jumps to -40 and shows at frame 15, rises past its rest to 15, then
    // drops back to 0 by frame 30.
    _sequence.Insert(15.0f * FRAME_SEC, ImageYearBg.rectTransform.DOLocalMoveY(-40f, 0.0f));
    _sequence.Insert(15.0f * FRAME_SEC, ImageYearBg.DOFade(1.0f, 0.0f));
    _sequence.Insert(15.0f * FRAME_SEC, ImageYearBg.rectTransform.DOLocalMoveY(15.0f, 10f * FRAME_SEC));
    _sequence.Insert(25.0f * FRAME_SEC, ImageYearBg.rectTransform.DOLocalMoveY(0.0f, 5f * FRAME_SEC));

    _sequence.Insert(0f, TextMessage.DOFade(0f, 0f));
    _sequence.Insert(0f, TextMessage.rectTransform.DOLocalMoveY(27, 0f));
    // The message shows at frame 30 and slides from 27 down to 7 over 7 frames.
    _sequence.Insert(30f * FRAME_SEC, TextMessage.DOFade(1f, 0f));
    _sequence.Insert(30f * FRAME_SEC, TextMessage.rectTransform.DOLocalMoveY(7f, 7 * FRAME_SEC));

    _sequence.Insert(0.0f, TextSubtitle.DOFade(0, 0.0f));
    _sequence.Insert(27.0f * FRAME_SEC, TextSubtitle.DOFade(1.0f, 5.0f * FRAME_SEC));

    #region Stars
    for (int i = 0;i < ImageStarArray.Length;i++)
    {
        // Star index 4, for example, starts at frame 40, about 1.27 s; index 12 and above fall
        // back to frame 20.
        float animStartSec = (i < StarAnimationStartFrames.Length ? StarAnimationStartFrames[i] : StarAnimationStartFrames[0]) * FRAME_SEC;

        REDAnimation.AnimateStar(
        	_sequence, 
        	animStartSec/*Sec*/, 
        	ImageStarArray[i],
        	StarFadeFrames,
        	StarScaleFrames
        );
    }
    #endregion

    #endregion

    _sequence.Play();

}



/// <summary>
/// Kill(true) jumps the tweens to their end values before removing the sequence; the glow spin is
/// stopped where it is.
/// </summary>
public void StopEffect()
{
	if (_sequence != null)
	{
		_sequence.Kill(true);
	}
	if (_glowSpin != null)
	{
		_glowSpin.Kill();
	}
}

}
