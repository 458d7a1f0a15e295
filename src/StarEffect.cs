/*
 * Runs two endless decorative animations. One is a glow image turning 90 degrees per second, with
 * incremental loops so the rotation keeps adding up. The other is a set of star images driven by
 * REDAnimation.AnimateStar, using frame tables converted to seconds via FRAME_SEC. PlayEffect
 * starts both, and StopEffect kills them and clears the fields.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarEffect : MonoBehaviour {
    private const float FRAME_SEC = 0.031666666f;

    public Image ImageRewardGlow;
    public Image[] ImageStar;

    /// <summary>
    /// Start frames are indexed per star, and stars past the table's end reuse entry 0. For
    /// example, star index 4 starts at 20 * FRAME_SEC ≈ 0.63 s.
    /// </summary>
    private readonly float[] StarAnimationStartFrames = {0, 10, 0, 10, 20, 30};
    private readonly float[] StarFadeFrames = {0, 35, 65};
    private readonly float[] StarScaleFrames = {0, 45, 85};
    private Sequence _rewardSeq;
    private Sequence _starSeq;

    public void PlayEffect() {
        _rewardSeq = DOTween.Sequence();
        _rewardSeq.Append(ImageRewardGlow.rectTransform.DOLocalRotate(new Vector3(0, 0, 90), 1).SetEase(Ease.Linear));
        _rewardSeq.SetLoops(-1, LoopType.Incremental);
        _rewardSeq.Play();

        _starSeq = DOTween.Sequence();
        {
            for (int i = 0; i < ImageStar.Length; i++) {
                float animationStartFrame = i < StarAnimationStartFrames.Length ? StarAnimationStartFrames[i] : StarAnimationStartFrames[0];
                REDAnimation.AnimateStar(_starSeq, animationStartFrame * FRAME_SEC, ImageStar[i], StarFadeFrames, StarScaleFrames);
            }

            _starSeq.SetLoops(-1);
            _starSeq.Play();
        }
    }

    public void StopEffect() {
        if (_rewardSeq != null) {
            // Kill(false) stops the tweens where they are, without jumping to their end values.
            _rewardSeq.Kill(false);
            _rewardSeq = null;
        }

        if (_starSeq != null) {
            _starSeq.Kill(false);
            _starSeq = null;
        }
    }
}
