/*
 * Spawns pooled visual effects on an effect layer: currency icons that fly to the top-bar icons,
 * fading text, and pausable text for carbon penalties. Each effect is taken from PoolManager by a
 * string key and reparented under EffectLayerContainer. It is handed back to the pool under the
 * same key when its animation completes. SetCoinIcon and SetGemIcon must be called before
 * FlyCurrencyToTop, which reads those icons for its target. One pausable text at a time is tracked
 * so later penalty calls can reuse it.
 */
using System;
using UnityEngine;

using DG.Tweening;

public class EffectManager : MonoBehaviour, IEffectManager
{
    public PoolManager PoolManager;
    public GameObject EffectLayerContainer;

	/// <summary>
	/// Forwarded to the penalty text on creation and on every reset.
	/// </summary>
	public bool IsPauseCarbonPenaltyEffect { get; set; }

    private GameObject _topCoinIcon;
    private GameObject _topGemIcon;

    public const string CoinEffect = "coin_effect";
    public const string GemEffect = "gem_effect";
    public const string TextAnimationEffect = "text_animation";
	public const string PausableTextAnimationEffect = "pausable_text_animation";

	/// <summary>
	/// Shared by both pausable methods, so a penalty call may reset a text that
	/// DisplayPausableTextEffect started.
	/// </summary>
	private PausableTextAnimation _pausableTextAnimation;

    public void Init()
    {
    }

    public void SetCoinIcon(GameObject coin)
    {
        _topCoinIcon = coin;
    }

    public void SetGemIcon(GameObject gem)
    {
        _topGemIcon = gem;
    }

    public void FlyCurrencyToTop(Vector3 start, Currency curr, long amount, System.Action<Currency, long> cb = null)
    {
        // Any currency other than Gem, Token included, uses the coin effect and flies to the coin
        // icon.
        string objName = curr == Currency.Gem ? GemEffect : CoinEffect;
        GameObject obj = PoolManager.GetObject(objName);

        Vector3 target;
         
        // With no pooled object nothing happens and cb is never invoked.
        if (obj != null)
        {
            obj.transform.SetParent(EffectLayerContainer.transform, false);
            obj.transform.localPosition = start;
            obj.transform.localScale = Vector3.one;
            target = curr == Currency.Gem ? _topGemIcon.transform.position : _topCoinIcon.transform.position;

            obj.transform.DOMove(target, 1f, false).OnComplete(() =>
            {
                if (cb != null)
                {
                    cb(curr, amount);
                }
                // The object is returned to the pool only after the callback has run.
                PoolManager.CacheObject(objName, obj);
            });
        }

    }

	public GameObject DisplayTextEffect (TextAnimation.Type type, long amount, string trailText, Vector3 pos, float delay = 0.0f) {
        GameObject obj = PoolManager.GetObject(TextAnimationEffect);

        if (obj != null)
        {
            obj.transform.localScale = Vector3.one;
            TextAnimation textAnimation = obj.GetComponent<TextAnimation>();
            if (textAnimation != null)
            {
				textAnimation.InitFadeAnimation(type, amount, trailText, delegate() {
                    PoolManager.CacheObject(TextAnimationEffect, obj);
                });
            	textAnimation.PlayFadeAnimation(delay);
            }
            // Parenting with worldPositionStays false, then setting pos, makes pos a layer-local
            // position.
            obj.transform.SetParent(EffectLayerContainer.transform, false);
            obj.transform.localPosition = pos;
        }

        return obj;
    }

	public GameObject DisplayCarbonPenaltyEffect (long amount, Vector3 pos) {
		// A penalty text still tracked is reset with the new amount instead of spawning another.
		if (_pausableTextAnimation == null) {
			GameObject obj = PoolManager.GetObject(PausableTextAnimationEffect);

			if (obj != null)
			{
				obj.transform.localScale = Vector3.one;
				PausableTextAnimation pausableTextAnimation = obj.GetComponent<PausableTextAnimation>();
				if (pausableTextAnimation != null)
				{
					pausableTextAnimation.InitFadeAnimation(PausableTextAnimation.Type.Growth, amount, null, delegate() {
						PoolManager.CacheObject(PausableTextAnimationEffect, obj);
						// Clearing this lets the next penalty spawn a fresh effect, unless a newer
						// text holds the field now.
						if (_pausableTextAnimation == pausableTextAnimation) {
							_pausableTextAnimation = null;
						}
					}, IsPauseCarbonPenaltyEffect);
					pausableTextAnimation.StartFadeAnimation();
				}
				obj.transform.SetParent(EffectLayerContainer.transform, false);
				obj.transform.localPosition = pos;
				_pausableTextAnimation = pausableTextAnimation;
				return _pausableTextAnimation.gameObject;
			}
		} else {
			_pausableTextAnimation.ResetAnimation(amount, IsPauseCarbonPenaltyEffect);
			return _pausableTextAnimation.gameObject;
		}
		// Reached when the pool returns no object; the field stays null.
		return null;
	}

	public GameObject DisplayPausableTextEffect (PausableTextAnimation.Type type, long amount, string trailText, Vector3 pos, float delay = 0.0f, float pauseTime = 0.0f) {
		GameObject obj = PoolManager.GetObject(PausableTextAnimationEffect);

		if (obj != null)
		{
			obj.transform.localScale = Vector3.one;
			PausableTextAnimation pausableTextAnimation = obj.GetComponent<PausableTextAnimation>();
			if (pausableTextAnimation != null)
			{
				pausableTextAnimation.InitFadeAnimation(type, amount, trailText, delegate() {
					PoolManager.CacheObject(PausableTextAnimationEffect, obj);
					if (_pausableTextAnimation == pausableTextAnimation) {
						_pausableTextAnimation = null;
					}
				}, false, pauseTime);
				pausableTextAnimation.StartFadeAnimation();
			}
			obj.transform.SetParent(EffectLayerContainer.transform, false);
			obj.transform.localPosition = pos;
			// Replaces the tracked text, so the earlier text's callback no longer matches and
			// leaves the field alone.
			_pausableTextAnimation = pausableTextAnimation;
		}

		return obj;
	}

	public void CloseCarbonPenaltyEffect () {
		if (_pausableTextAnimation != null) {
			// The field is not cleared here; that is left to the completion callback registered at
			// creation.
			_pausableTextAnimation.FinishFadeAnimation();
		}
	}
}
