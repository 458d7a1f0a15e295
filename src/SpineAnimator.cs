using System;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Plays named animations on one track of the Spine skeleton on this object. Base of the
/// character, decoration and builder panel animators.
/// </summary>
public class SpineAnimator : MonoBehaviour
{
    protected SkeletonGraphic _skeletonGraphic;
    private string _callbackAnimation;
    private Action _onComplete;
    private Action _onStart;

    /// <summary>
    /// The animation playing now, following the queue as each queued animation starts; null after
    /// Stop.
    /// </summary>
    public string CurrentAnimation { get; private set; }

    public virtual void Init()
    {
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
        _skeletonGraphic.AnimationState.Start += OnAnimationStart;
        _skeletonGraphic.AnimationState.Complete += OnAnimationComplete;
    }

    /// <summary>
    /// Replaces whatever plays and clears the queue. The callbacks run once, when this animation
    /// starts and when it first completes.
    /// </summary>
    public void Play(string animationName, bool loop, Action onComplete = null, Action onStart = null)
    {
        _callbackAnimation = animationName;
        _onComplete = onComplete;
        _onStart = onStart;
        CurrentAnimation = animationName;
        _skeletonGraphic.AnimationState.SetAnimation(0, animationName, loop);
    }

    /// <summary>
    /// Plays the animations in order; only the last may loop.
    /// </summary>
    public void PlayAnimations(string[] animationNames, bool loopLast)
    {
        var last = animationNames.Length - 1;
        Play(animationNames[0], loopLast && last == 0);
        for (var i = 1; i <= last; i++)
        {
            _skeletonGraphic.AnimationState.AddAnimation(0, animationNames[i], loopLast && i == last, 0f);
        }
    }

    public void Stop()
    {
        _onComplete = null;
        _onStart = null;
        _skeletonGraphic.AnimationState.ClearTracks();
        CurrentAnimation = null;
    }

    private void OnAnimationStart(TrackEntry entry)
    {
        CurrentAnimation = entry.Animation.Name;
        if (_onStart != null && entry.Animation.Name == _callbackAnimation)
        {
            var callback = _onStart;
            _onStart = null;
            callback();
        }
    }

    private void OnAnimationComplete(TrackEntry entry)
    {
        if (_onComplete != null && entry.Animation.Name == _callbackAnimation)
        {
            var callback = _onComplete;
            _onComplete = null;
            callback();
        }
    }
}
