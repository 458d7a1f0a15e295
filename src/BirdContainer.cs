/*
 * Drives a looping bird greeting. PlayAnimation resets the bird to its start pose, slides it in
 * from the right and then pops in a welcome bubble. Meanwhile the body breathes and the face
 * blinks on endless DOTween loops. StopAnimation kills those two looping sequences and puts the
 * root back at its start position.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BirdContainer : MonoBehaviour
{
    public RectTransform Root;

    public Image ImageBirdBody;
    public Image ImageBirdFace;
    public Image ImageBubbleBg;

    public Text TextWelcomeBack;

    private Sequence _eyeSeq;
    private Sequence _bodySeq;

    public void PlayAnimation()
    {
        // Killing the previous loops first keeps repeated calls from stacking extra body and eye
        // sequences on the same images.
        StopAnimation();

        Root.localPosition = new Vector3(140f, 0f, 0f);
        // These zero-duration fades and the scale put the text and bubble at their hidden start
        // values: invisible, with the bubble at 0.8 scale.
        TextWelcomeBack.DOFade(0f, 0f);
        ImageBubbleBg.DOFade(0f, 0f);
        ImageBubbleBg.rectTransform.DOScale(0.8f, 0f);
        ImageBirdBody.rectTransform.localScale = Vector3.one;

        Root.DOLocalMoveX(-60f, 0.5f).OnComplete(() =>
        {
            Sequence textSeq = DOTween.Sequence();
            textSeq.Insert(0f, TextWelcomeBack.DOFade(1f, 0.3f));
            textSeq.Insert(0f, ImageBubbleBg.DOFade(1f, 0.3f));
            // Over the first 0.3s the bubble grows from 0.8 to 1.1 while it fades in.
            textSeq.Insert(0f, ImageBubbleBg.rectTransform.DOScale(1.1f, 0.3f));
            // affect an overshoot
            textSeq.Insert(0.3f, ImageBubbleBg.rectTransform.DOScale(1f, 0.2f));
            textSeq.Play();
        });

        _bodySeq = DOTween.Sequence();
        // Y scale swings between 1 and 0.95 every 0.5s and back again, because of the Yoyo loop
        // below.
        _bodySeq.Append(ImageBirdBody.rectTransform.DOScaleY(0.95f, 0.5f));
        _bodySeq.SetLoops(-1, LoopType.Yoyo);
        _bodySeq.Play();

        _eyeSeq = DOTween.Sequence();
        // The face hides for 0.1s, shows for 0.2s, hides for 0.1s, then shows for 3s and restarts,
        // giving a double blink about every 3.4s.
        _eyeSeq.Append(ImageBirdFace.DOFade(0f, 0f));
        _eyeSeq.AppendInterval(0.1f);

        _eyeSeq.Append(ImageBirdFace.DOFade(1f, 0f));
        _eyeSeq.AppendInterval(0.2f);

        _eyeSeq.Append(ImageBirdFace.DOFade(0f, 0f));
        _eyeSeq.AppendInterval(0.1f);

        _eyeSeq.Append(ImageBirdFace.DOFade(1f, 0f));
        _eyeSeq.AppendInterval(3f);

        _eyeSeq.SetLoops(-1, LoopType.Restart);
        _eyeSeq.Play();
    }

    public void StopAnimation()
    {
        if (_bodySeq != null)
        {
            _bodySeq.Kill();
        }

        if (_eyeSeq != null)
        {
            _eyeSeq.Kill();
        }

        Root.localPosition = new Vector3(140f, 0f, 0f);
    }
}
