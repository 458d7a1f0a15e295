/*
 * Plays a one-shot notice when a population reward target is reached. ShowEffect writes the
 * population, kills any sequence still running, activates the object and builds one DOTween
 * sequence. The sequence's inserts are placed on a running time cursor t. Zero-length inserts at
 * time 0 reset positions and alphas. The panel then slides in, the target-reached text and trophy
 * pop in, the trophy wobbles, and the next-target and population elements fade in and hold for
 * about four seconds. Finally everything fades, the panel slides back, and OnComplete deactivates
 * the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;

public class RewardInfoNotify : MonoBehaviour {
    public Text TextPopulation;
    public Text TextNextTargetAt;
    public Text TextTargetReached;

    public RectTransform DetailsContainer;

    public Image ImageDetailsBg;
    public Image ImageTrophy;
    public Image ImageBling;
    public Image ImagePopulationBg;
    public Image ImagePopulationIcon;

    private Sequence _sequence;

    public void OnRewardInfoNotifyClicked() {}

    public void ShowEffect(long population) {
        TextPopulation.text = string.Format(@"{0:n0}", population);

        // Kill(true) completes the old sequence first, which runs its OnComplete and deactivates
        // the object. That is why SetActive(true) has to come after this.
        if (_sequence != null) {
            _sequence.Kill(true);
        }

        gameObject.SetActive(true);

        float t = 0.2f;

        _sequence = DOTween.Sequence();
        
        // reset
        _sequence.Insert(0, ImageDetailsBg.rectTransform.DOLocalMoveX(0, 0f));
        _sequence.Insert(0, TextPopulation.DOFade(0, 0f));
        _sequence.Insert(0, TextNextTargetAt.DOFade(0, 0f));
        _sequence.Insert(0, TextTargetReached.DOFade(0, 0f));
        _sequence.Insert(0, ImageTrophy.DOFade(0, 0f));
        _sequence.Insert(0, ImageBling.DOFade(0, 0f));
        _sequence.Insert(0, ImagePopulationBg.DOFade(0, 0f));
        _sequence.Insert(0, ImagePopulationIcon.DOFade(0, 0f));
        _sequence.Insert(0, TextTargetReached.rectTransform.DOLocalMoveY(-15, 0f));
        _sequence.Insert(0, TextNextTargetAt.rectTransform.DOLocalMoveY(24, 0f));
        _sequence.Insert(0, TextPopulation.rectTransform.DOLocalMoveY(-24, 0f));
        _sequence.Insert(0, ImageTrophy.rectTransform.DOScale(2, 0.2f));

        // The panel overshoots to -300 over 0.4 s, then settles back to -260 over 0.1 s.
        _sequence.Insert(0.01f, ImageDetailsBg.rectTransform.DOLocalMoveX(-300, 0.4f));
        _sequence.Insert(0.41f, ImageDetailsBg.rectTransform.DOLocalMoveX(-260, 0.1f));

        // target reached
        _sequence.Insert(t, TextTargetReached.DOFade(1f, 0.2f));
        _sequence.Insert(t, ImageTrophy.DOFade(1f, 0.2f));
        _sequence.Insert(t, ImageTrophy.rectTransform.DOScale(1, 0.2f));
        // The bling loop is its own tween started by a callback, not part of _sequence: 10 yoyo
        // loops of 0.15 s last 1.5 s. The fade at the end tweens the same alpha.
        _sequence.InsertCallback(t, () => { ImageBling.DOFade(1, 0.15f).SetLoops(10, LoopType.Yoyo); });
        _sequence.Insert(t, TextTargetReached.rectTransform.DOLocalMoveY(15, 0.2f));
        // Timeline trace: t starts at 0.2. The bounce is at 0.5 and the text leaves at 0.9. The
        // wobble runs from 1.1 to 1.55, and the next target and population appear at 1.25.
        // Everything fades at 5.25 and the panel slides back from 5.55 to 6.05.
        t += 0.2f;

        _sequence.Insert(t + 0.1f, TextTargetReached.rectTransform.DOLocalMoveY(0, 0.1f));
        t += 0.5f;

        // disappear
        _sequence.Insert(t, TextTargetReached.rectTransform.DOLocalMoveY(15, 0.2f));
        _sequence.Insert(t, TextTargetReached.DOFade(0, 0.2f));
        t += 0.2f;

        _sequence.Insert(t, ImageTrophy.rectTransform.DOLocalRotate(new Vector3(0, 0, 25), 0.15f));
        _sequence.Insert(t + 0.15f, ImageTrophy.rectTransform.DOLocalRotate(new Vector3(0, 0, -10), 0.15f));
        _sequence.Insert(t + 0.3f, ImageTrophy.rectTransform.DOLocalRotate(new Vector3(0, 0, 0), 0.15f));
        // t advances only 0.15, so the wobble overlaps the next-target and population fade-ins.
        t += 0.15f;

        // show next target
        _sequence.Insert(t, TextNextTargetAt.DOFade(1f, 0.5f));
        _sequence.Insert(t, TextNextTargetAt.rectTransform.DOLocalMoveY(12, 0.3f));

        // show population
        _sequence.Insert(t, ImagePopulationBg.DOFade(1f, 0.5f));
        _sequence.Insert(t, TextPopulation.rectTransform.DOLocalMoveY(-9.3f, 0.3f));
        _sequence.Insert(t, TextPopulation.DOFade(1f, 0.5f));
        _sequence.Insert(t, ImagePopulationIcon.DOFade(1f, 0.5f));
        t += 4f;

        // population disappear
        _sequence.Insert(t, TextPopulation.DOFade(0f, 0.3f));
        _sequence.Insert(t, TextNextTargetAt.DOFade(0f, 0.3f));
        _sequence.Insert(t, TextTargetReached.DOFade(0f, 0.3f));
        _sequence.Insert(t, ImageBling.DOFade(0f, 0.3f));
        _sequence.Insert(t, ImagePopulationBg.DOFade(0f, 0.3f));
        _sequence.Insert(t, ImagePopulationIcon.DOFade(0f, 0.3f));
        _sequence.Insert(t + 0.15f, ImageTrophy.DOFade(0f, 0.3f));
        t += 0.3f;

        _sequence.Insert(t, ImageDetailsBg.rectTransform.DOLocalMoveX(0, 0.5f));

        _sequence.OnComplete(() => { gameObject.SetActive(false); });
        // Linear applies to the sequence as a whole; each inner tween keeps its own ease.
        _sequence.SetEase(Ease.Linear);
        _sequence.Play();
    }
}
