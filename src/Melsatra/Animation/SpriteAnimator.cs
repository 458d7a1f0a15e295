using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Melsatra.Animation {
    /// <summary>
    /// Object animator, use to control the animation in object component
    /// Primary usage in unit animation
    /// </summary>
    public class SpriteAnimator : MonoBehaviour {
        /// <summary>
        /// All Animations (Automatically load and class by sprite name)
        /// </summary>
        public AnimationInfo[] Animations;
        /// <summary>
        /// Init animation of this animator
        /// </summary>
        public string InitAnimation;
        /// <summary>
        /// The Playing animation
        /// </summary>
        protected AnimationInfo _currentAnimation;
        /// <summary>
        /// for access all animations
        /// </summary>
        protected Dictionary<string, AnimationInfo> _animationInfoDictionary;
        /// <summary>
        /// The base fps will multiply by this value to control the animation playing speed
        /// </summary>
        public float FPSMultiplier = 1.0f;

        public bool IsPlaying { get; private set; }

        public bool IsLoop { get; private set; }
        /// <summary>
        /// to access AnimationInfoDictionary
        /// </summary>
        protected Dictionary<string, AnimationInfo> AnimationInfoDictionary {
            get {
                if (_animationInfoDictionary == null) {
                    _animationInfoDictionary = new Dictionary<string, AnimationInfo>();
                }
                return _animationInfoDictionary;
            }
        }

        /// <summary>
        /// Must run before Play or ForcePlay, or every name misses and only a warning is logged.
        /// Dictionary.Add throws ArgumentException when two animations share a Name. Calling Init
        /// again rebuilds the lookup from scratch.
        /// </summary>
        public virtual void Init() {
            AnimationInfoDictionary.Clear();
            foreach (AnimationInfo info in Animations) {
                AnimationInfoDictionary.Add(info.Name, info);
                info.Init();
            }
        }
        /// <summary>
        /// Tried to play animation (run if animation is not playing)
        /// </summary>
        /// <param name="animationName"></param>
        public virtual void Play(string animationName, bool loop = true) {
            // Asking for the current name again does nothing, even with a different loop flag.
            // After Stop the old name still counts as current, so use ForcePlay to restart it.
            if (_currentAnimation == null || _currentAnimation.Name != animationName) {
                ForcePlay(animationName, loop);
            }
        }
        /// <summary>
        ///  Forces play, given Animation (the given animation will play immediately)
        /// </summary>
        /// <param name="animationName"></param>
        /// <param name="loop"></param>
        public virtual void ForcePlay(string animationName, bool loop = true, int startFrame = 0) {
            if (AnimationInfoDictionary.ContainsKey(animationName) == true) {
                _currentAnimation = AnimationInfoDictionary[animationName];
                _currentAnimation.Init();
                IsLoop = loop;
                IsPlaying = true;
                // Shows the first frame now rather than one frame later, when the coroutine first
                // runs.
                UpdateSprite();
                // Only one PlayAnimation coroutine may drive the timer, or frames would advance
                // twice per frame.
                StopAllCoroutines();
                StartCoroutine(PlayAnimation());
            } else {
                Debug.LogWarning("can't find animation " + animationName);
            }
        }

        /// <summary>
        /// Plays a animation.
        /// </summary>
        /// <returns>The animation.</returns>
        protected virtual IEnumerator PlayAnimation() {
            while (_currentAnimation != null && !_currentAnimation.IsAnimationEnd()) {
                // Timing comes from Time.deltaTime, so it follows Time.timeScale as well as
                // FPSMultiplier.
                _currentAnimation.AddTimer(Time.deltaTime, IsLoop, FPSMultiplier);
                UpdateSprite();
                yield return new WaitForEndOfFrame();
            }
            // Clearing this lets a later Play with the same name start again.
            _currentAnimation = null;
            IsPlaying = false;
        }

        public virtual void Stop() {
            StopAllCoroutines();
            IsPlaying = false;
        }

        public virtual void UpdateSprite() {
            //Child class override
        }
    }
}
