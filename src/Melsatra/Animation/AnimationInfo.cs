using System;
using UnityEngine;

namespace Melsatra.Animation {
    /// <summary>
    /// One named animation of a SpriteAnimator: its frames, its base fps and the playing position.
    /// </summary>
    [Serializable]
    public class AnimationInfo {
        public string Name;
        public Sprite[] Frames;
        public float FPS = 30f;

        private float _timer;
        private int _currentFrame;
        private bool _isEnd;

        /// <summary>
        /// The frame to show now; null when the animation has no frames.
        /// </summary>
        public Sprite CurrentSprite {
            get { return Frames.Length > 0 ? Frames[_currentFrame] : null; }
        }

        /// <summary>
        /// Rewinds to the first frame.
        /// </summary>
        public void Init() {
            _timer = 0f;
            _currentFrame = 0;
            _isEnd = false;
        }

        /// <summary>
        /// A looping animation never ends; a single pass ends on its last frame.
        /// </summary>
        public bool IsAnimationEnd() {
            return _isEnd;
        }

        public void AddTimer(float dt, bool loop, float fpsMultiplier) {
            if (Frames.Length == 0) {
                _isEnd = true;
                return;
            }
            _timer += dt * FPS * fpsMultiplier;
            var frame = (int)_timer;
            if (frame >= Frames.Length) {
                if (loop) {
                    _timer %= Frames.Length;
                    frame = (int)_timer;
                } else {
                    frame = Frames.Length - 1;
                    _isEnd = true;
                }
            }
            _currentFrame = frame;
        }
    }
}
