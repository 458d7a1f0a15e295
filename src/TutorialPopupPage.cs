using UnityEngine;
using UnityEngine.UI;
using RED.Service;
using DG.Tweening;

/// <summary>
/// 教學 Page
/// </summary>
public class TutorialPopupPage : MonoBehaviour {
    #region === Const & Param ===

    #endregion

    #region === Widget ===
    public TranslateTextObject[] TranslateTextList;
    public TutorialArrow[] TutorialArrowList;
    public Transform CharacterRoot;
    private ITranslationService _translationService;
    public Text TextParam;
    public Image ImageArrow;
    private DG.Tweening.Tween _tween;
    #endregion

    #region === For View ===
    public void Init(ITranslationService translationService)
    {
        _translationService = translationService;
    }

    /// <summary>
    /// 更新文字
    /// </summary>
    public virtual void UpdateTranslateText()
    {
        // Entries are skipped until Init has supplied a translation service.
        foreach (var translateTextObject in TranslateTextList)
        {
            if (translateTextObject.TranslateText != null && _translationService != null)
            {
                translateTextObject.TranslateText.text = _translationService.GetTranslatedText(translateTextObject.TextKey);
            }
        }
    }

    public void Play()
    {
        foreach (var arrow in TutorialArrowList)
        {
            arrow.PlayAnimation();
        }

        if (ImageArrow != null)
        {
            // Killing the old tween first stops a second Play from stacking another bounce.
            if (_tween != null)
            {
                _tween.Rewind();
                _tween.Kill();
            }
            // Measured from the current y, which the rewind above and in Stop has put back at the
            // start, so the bounce does not drift.
            _tween = ImageArrow.rectTransform.DOLocalMoveY(ImageArrow.rectTransform.localPosition.y + 5, 0.5f).SetLoops(-1, DG.Tweening.LoopType.Yoyo).Play();
        }
    }

    public void Stop()
    {
        if (_tween != null)
        {
            // Rewinding before killing leaves the image where it started.
            _tween.Rewind();
            _tween.Kill();
        }

        foreach (var arrow in TutorialArrowList)
        {
            arrow.StopAnimation();
        }
    }
    #endregion
}
