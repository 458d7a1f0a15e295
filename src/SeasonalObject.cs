using DG.Tweening;
using RED.Models;
using UnityEngine;

/// <summary>
/// A scenery sprite with one sprite per season, indexed by the season enum value.
/// </summary>
public class SeasonalObject : MonoBehaviour
{
    public const float FRAME_SEC = 0.031666666f;

    public SpriteRenderer SpriteRenderer;
    public Sprite[] SeasonSprites;

    /// <summary>
    /// Animated, the old sprite fades out and the new one fades in after the delay; a season with
    /// no sprite slot leaves the object unchanged.
    /// </summary>
    public void SetSeason(Season.SeasonEnum season, float delay, bool isAnimate = true)
    {
        if ((int)season >= SeasonSprites.Length)
        {
            return;
        }

        var sprite = SeasonSprites[(int)season];
        if (!isAnimate)
        {
            SpriteRenderer.sprite = sprite;
            SpriteRenderer.color = Color.white;
            return;
        }

        var seq = DOTween.Sequence();
        seq.Insert(delay, SpriteRenderer.DOFade(0f, 8.0f * FRAME_SEC));
        seq.InsertCallback(delay + 8.0f * FRAME_SEC, () => SpriteRenderer.sprite = sprite);
        seq.Insert(delay + 8.0f * FRAME_SEC, SpriteRenderer.DOFade(1f, 8.0f * FRAME_SEC));
        seq.Play();
    }
}
