using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
///  教學箭頭
/// </summary>
public class TutorialArrow : MonoBehaviour
{
    #region === Const & Param ===
    private Tween _tween;
    #endregion

    #region === Widget ===
    public Image ImageArrow;
    #endregion

    #region === For View ===
    /// <summary>
    /// 播放動畫
    /// </summary>
    public void PlayAnimation()
    {
        // Stopping first keeps repeated calls from stacking tweens on the same transform.
        StopAnimation();
        // Bounces along the arrow's own up axis by a quarter of its preferred height times its x
        // scale, every 0.3 s, forever; e.g. height 80 at scale 1 moves 20 units.
        _tween = ImageArrow.transform.DOLocalMove(this.ImageArrow.transform.localPosition + this.ImageArrow.transform.up * this.ImageArrow.preferredHeight * this.ImageArrow.rectTransform.localScale.x / 4, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopAnimation()
    {
        if (_tween != null)
        {
            // Rewinding before killing puts the arrow back where it started, so the next play
            // bounces from the same place.
            _tween.Rewind();
            _tween.Kill();
        }
    }
    #endregion
}
