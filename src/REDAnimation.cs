using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class REDAnimation
{
    private const float FRAME_SEC = 0.031666666f;

    /// <summary>
    /// Adds one twinkle of a star to seq: from startSec, its alpha and scale go 0 → 1 → 0 through
    /// the given keyframes (in frames), e.g. {0, 45, 85}: hidden at 0, full at 45, gone at 85.
    /// </summary>
    public static void AnimateStar(Sequence seq, float startSec, Image star, float[] fadeFrames, float[] scaleFrames)
    {
        seq.Insert(startSec + fadeFrames[0] * FRAME_SEC, star.DOFade(0f, 0f));
        for (int i = 1; i < fadeFrames.Length; i++)
        {
            seq.Insert(startSec + fadeFrames[i - 1] * FRAME_SEC, star.DOFade(i < fadeFrames.Length - 1 ? 1f : 0f, (fadeFrames[i] - fadeFrames[i - 1]) * FRAME_SEC));
        }

        seq.Insert(startSec + scaleFrames[0] * FRAME_SEC, star.rectTransform.DOScale(0f, 0f));
        for (int i = 1; i < scaleFrames.Length; i++)
        {
            seq.Insert(startSec + scaleFrames[i - 1] * FRAME_SEC, star.rectTransform.DOScale(i < scaleFrames.Length - 1 ? 1f : 0f, (scaleFrames[i] - scaleFrames[i - 1]) * FRAME_SEC));
        }
    }
}
