/*
 * Shows a time-limited starter pack button. Init hides the object when there is no pack or no time
 * left; otherwise it stores the pack, callback and atlas, picks the icon by store id and starts
 * the animations. Update polls the pack every frame, hides the object once time runs out or the
 * pack is bought, and rewrites the countdown only when the whole-second value changes.
 * PlayAnimation stops earlier sequences and starts three: a looping glow spin, looping stars and a
 * one-shot intro for the icon and time badge.
 */
using System;
using RED.Models;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarterBundle : MonoBehaviour {
    private const float FRAME_SEC = 0.031666666f;

    public Text TextRemain;
    public Image ImageGlow;
    public Image[] ImageStar;
    public Image ImageIcon;

    public Image ImageRemainTimeBg;
    public Text TextRemainTime;

    private readonly float[] StarAnimationStartFrames = {20, 45, 35, 65};
    private readonly float[] StarFadeFrames = {0, 25, 65};
    private readonly float[] StarScaleFrames = {0, 25, 65};
    private IStarterPack _starterPack;
    private Action<int> _cb;
    private SpriteAtlas _uiAtlas;
    /// <summary>
    /// Holds the last whole-second value written to TextRemain, so Update does not rebuild the text
    /// every frame.
    /// </summary>
    private int _lastRemainTime;

    #region Animation

    private Sequence _starSeq;
    private Sequence _glowSeq;
    private Sequence _mainSeq;

    #endregion

    #region Setter / Getter

    public void Init(IStarterPack starterPack, Action<int> cb, SpriteAtlas uiAtlas) {
        // On this early return, fields set by an earlier Init are left as they were.
        if (starterPack == null || starterPack.RemainTime <= 0) {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        _starterPack = starterPack;
        _cb = cb;
        _uiAtlas = uiAtlas;

        // The sprite name is built from the store id, e.g. IapStoreId 3 looks up
        // "btn_starter_pack_3".
        ImageIcon.sprite = _uiAtlas.GetSprite(string.Format(@"btn_starter_pack_{0}", _starterPack.IapStoreId));
        ImageIcon.SetNativeSize();

        PlayAnimation();
    }

    private void UpdateText() {
        if (_starterPack != null) {
            TextRemain.text = Converters.ShowNoUnitTimerText((int) _starterPack.RemainTime, 3, true);
        }
    }

    #endregion

    #region Interaction

    public void OnBtnClick() {
        if (_cb != null && _starterPack != null) {
            _cb.Invoke(_starterPack.IapStoreId);
        }
    }

    #endregion

    private void Update() {
        if (_starterPack != null) {
            if (_starterPack.RemainTime <= 0 || _starterPack.Purchased) {
                gameObject.SetActive(false);
            } else {
                // Whole seconds are compared: 59.7 and 59.2 both give 59, so the text is rewritten
                // only when the value drops to 58.
                if (_lastRemainTime != (int) _starterPack.RemainTime) {
                    UpdateText();
                    _lastRemainTime = (int) _starterPack.RemainTime;
                }
            }
        }
    }

    #region Animation

    public void PlayAnimation() {
        StopAnimation();

        // The glow's incremental loops add up rotation, so it is reset here to make each replay
        // start from zero.
        ImageGlow.rectTransform.rotation = Quaternion.identity;
        _glowSeq = DOTween.Sequence();
        _glowSeq.Append(ImageGlow.rectTransform.DOLocalRotate(new Vector3(0, 0, 90), 1).SetEase(Ease.Linear));
        _glowSeq.SetLoops(-1, LoopType.Incremental);
        _glowSeq.Play();

        _starSeq = DOTween.Sequence();
        {
            for (int i = 0; i < ImageStar.Length; i++) {
                // The scale is reset because StopAnimation's Kill(false) can leave a star
                // mid-scale.
                ImageStar[i].transform.localScale = Vector3.one;
                // Stars beyond the four table entries reuse the first start frame (20, about 0.63
                // s).
                float animationStartFrame = i < StarAnimationStartFrames.Length ? StarAnimationStartFrames[i] : StarAnimationStartFrames[0];
                
                REDAnimation.AnimateStar(_starSeq, animationStartFrame * FRAME_SEC, ImageStar[i], StarFadeFrames, StarScaleFrames);
            }

            _starSeq.SetLoops(-1, LoopType.Restart);
            _starSeq.Play();
        }

        {
            _mainSeq = DOTween.Sequence();
            // These zero-length inserts at time 0 hide the glow and icon and drop the icon 15
            // units, so the intro always starts from the same pose.
            _mainSeq.Insert(0 * FRAME_SEC, ImageGlow.rectTransform.DOScale(0, 0 * FRAME_SEC));
            _mainSeq.Insert(0 * FRAME_SEC, ImageGlow.DOFade(0, 0 * FRAME_SEC));
            _mainSeq.Insert(0, ImageIcon.rectTransform.DOScale(0, 0 * FRAME_SEC));
            _mainSeq.Insert(0, ImageIcon.rectTransform.DOLocalMoveY(-15, 0 * FRAME_SEC));

            _mainSeq.Insert(3 * FRAME_SEC, ImageGlow.rectTransform.DOScale(1, 12 * FRAME_SEC));
            _mainSeq.Insert(3 * FRAME_SEC, ImageGlow.DOFade(1, 12 * FRAME_SEC));
            // The icon pops to full size at frame 3. It then rises to 5 by frame 10, dips to -2 by
            // frame 14 and settles at 0 by frame 16, about 0.51 s.
            _mainSeq.Insert(3 * FRAME_SEC, ImageIcon.rectTransform.DOScale(1, 0 * FRAME_SEC));
            _mainSeq.Insert(3 * FRAME_SEC, ImageIcon.rectTransform.DOLocalMoveY(5, 7 * FRAME_SEC));
            _mainSeq.Insert(10 * FRAME_SEC, ImageIcon.rectTransform.DOLocalMoveY(-2, 4 * FRAME_SEC));
            _mainSeq.Insert(14 * FRAME_SEC, ImageIcon.rectTransform.DOLocalMoveY(0, 2 * FRAME_SEC));

            // The badge is hidden at 0 and shown at frame 1. It jumps to -15, rises to 15 by frame
            // 7 and settles at 0 by frame 12.
            _mainSeq.Insert(0, ImageRemainTimeBg.rectTransform.DOScale(0, 0));
            _mainSeq.Insert(1 * FRAME_SEC, ImageRemainTimeBg.rectTransform.DOScale(1, 0));
            _mainSeq.Insert(1 * FRAME_SEC, ImageRemainTimeBg.rectTransform.DOLocalMoveY(-15, 0));
            _mainSeq.Insert(1 * FRAME_SEC, ImageRemainTimeBg.rectTransform.DOLocalMoveY(15, 6 * FRAME_SEC));
            _mainSeq.Insert(7 * FRAME_SEC, ImageRemainTimeBg.rectTransform.DOLocalMoveY(0, 5 * FRAME_SEC));

            // The badge text follows a smaller bounce and finishes at -3 by frame 11, not at 0.
            _mainSeq.Insert(1 * FRAME_SEC, TextRemainTime.rectTransform.DOLocalMoveY(-6, 0));
            _mainSeq.Insert(1 * FRAME_SEC, TextRemainTime.rectTransform.DOLocalMoveY(0, 6 * FRAME_SEC));
            _mainSeq.Insert(7 * FRAME_SEC, TextRemainTime.rectTransform.DOLocalMoveY(-3, 4 * FRAME_SEC));

            _mainSeq.Play();
        }
    }

    /// <summary>
    /// Kill(false) leaves tweened values where they stopped, which is why PlayAnimation resets the
    /// glow rotation and star scales itself. The fields are not cleared here.
    /// </summary>
    public void StopAnimation() {
        if (_glowSeq != null) {
            _glowSeq.Kill(false);
        }

        if (_starSeq != null) {
            _starSeq.Kill(false);
        }

        if (_mainSeq != null) {
            _mainSeq.Kill(false);
        }
    }

    #endregion
}
