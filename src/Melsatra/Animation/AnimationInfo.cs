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
        private bool _isEnd;

        /// <summary>
        /// Rewinds to the first frame.
        /// </summary>
        public void Init() {
            _timer = 0f;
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
            if ((int)_timer >= Frames.Length) {
                if (loop) {
                    _timer %= Frames.Length;
                } else {
                    _isEnd = true;
                }
            }
        }
    }
}
