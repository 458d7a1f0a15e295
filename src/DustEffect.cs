/*
 * Plays a frame-by-frame sprite animation at one frame per 0.0375 seconds, starting after an
 * optional delay. When it finishes, it clears the sprite, hands its GameObject to
 * CacheEffectCallback and disables itself until Play is called again.
 */
using System;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class DustEffect : MonoBehaviour {
    public Action<GameObject> CacheEffectCallback
    {
        get;
        set;
    }

    public SpriteRenderer DisplayTarget;
    public Sprite[] Frames;

    float _passedTime;
    int _currentFrame;

    public void Play(float delayStart)
    {
        DisplayTarget.sprite = null;
        // A negative clock holds back the first frame: with delayStart 0.1, frame 0 appears after
        // about 0.1375 seconds of accumulated deltaTime.
        _passedTime = -delayStart;
        _currentFrame = 0;
        this.enabled = true;
    }

    public void Update()
    {
        if (Frames.Length > 0)
        {
            // Only one frame advances per Update, so a long frame hitch delays the animation
            // instead of skipping frames.
            if (_passedTime >= 0.0375f)
            {
                if (_currentFrame >= Frames.Length)
                {
                    DisplayTarget.sprite = null;
                    _currentFrame = 0;
                    // The callback runs before the component disables itself.
                    if (CacheEffectCallback != null)
                        CacheEffectCallback(this.gameObject);
                    this.enabled = false;
                    return;
                }

                DisplayTarget.sprite = Frames[_currentFrame];

                _passedTime -= 0.0375f;
                _currentFrame++;
            }
            _passedTime += Time.deltaTime;
        }
    }
}
