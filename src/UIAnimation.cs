/*
 * Plays a frame-timed show animation for a UI window by building one DOTween sequence from
 * inspector lists of move, scale and fade tracks. Awake records each content object's starting
 * active state, and every PlayShowAnimation restores those states and completes any previous
 * sequence. It then inserts tweens at times derived from frame counts multiplied by FRAME_SEC.
 * Content objects active at build time are hidden at time zero and shown again at
 * ShowContentFrame, and the optional callback runs when the sequence completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UIAnimation : MonoBehaviour
{
    /// <summary>
    /// A position track: the target snaps to its current position plus StartDelta, then, from
    /// StartFrame on, moves through each frame's offset from that same position.
    /// </summary>
    [Serializable]
    public class UIMoveAnimationConfig
    {
        public int StartFrame;
        public RectTransform Target;
        public Vector3 StartDelta;
        public UIVector3Frame[] Frames;
    }

    /// <summary>
    /// A scale track on one axis or on all axes: it is set to StartValue at once, then eased
    /// linearly through each frame value.
    /// </summary>
    [Serializable]
    public class UIScaleAnimationConfig
    {
        public int StartFrame;
        public float StartValue;
        public RectTransform Target;
        public UIFloatFrame[] Frames;
        public ScaleType ScaleType;
    }

    /// <summary>
    /// An alpha track on a UI graphic: it is set to StartValue at once, then faded through each
    /// frame value.
    /// </summary>
    [Serializable]
    public class UIFadeAnimationConfig
    {
        public int StartFrame;
        public float StartValue;
        public MaskableGraphic Target;
        public UIFloatFrame[] Frames;
    }

    [Serializable]
    public class UIShowAnimationConfig
    {
        public int StartFrame;
        public MaskableGraphic Target;
    }

    [Serializable]
    public class UIFloatFrame
    {
        /// <summary>
        /// Target value of one keyframe; Length is how many frames the linear tween to it lasts.
        /// </summary>
        public float Value;
        public int Length;
    }

    [Serializable]
    public class UIVector3Frame
    {
        public Vector3 Value;
        public int Length;
    }

    public enum ScaleType
    {
        All,
        X,
        Y,
        Z,
    }

    /// <summary>
    /// Seconds per animation frame, so a Length of 10 lasts about 0.317 s.
    /// </summary>
    private const float FRAME_SEC = 0.031666666f;

    public Image ImageWindowBg;
    public int ShowContentFrame;
    public GameObject[] ContentArray;
    public UIMoveAnimationConfig[] MoveContentArray;
    public UIScaleAnimationConfig[] ScaleContentArray;
    public UIFadeAnimationConfig[] FadeContentArray;

    private List<GameObject> _contentList;
    private Sequence _sequence;

    private const float DURATION_2 = 0.4f;
    private System.Action _callback;

    //延遲播放時間（播放後延遲n秒）
    private float _startDelay = 0;

    /// <summary>
    /// obj是否一開始會呼叫setactive(true)
    /// </summary>
    Dictionary<GameObject, bool> _initContentActiveDictionary;

    /// <summary>
    /// Created on first access so that Awake and ResetInit share one dictionary; a duplicate object
    /// in ContentArray keeps a single entry.
    /// </summary>
    Dictionary<GameObject, bool> InitContentActiveDictionary
    {
        get
        {
            if (_initContentActiveDictionary == null)
            {
                _initContentActiveDictionary = new Dictionary<GameObject, bool>();
            }

            return _initContentActiveDictionary;
        }
    }

    void Awake()
    {
        foreach (var content in ContentArray)
        {
            InitContentActiveDictionary[content] = content.activeSelf;
        }
    }

    void ResetInit()
    {
        foreach (var item in InitContentActiveDictionary)
        {
            item.Key.SetActive(item.Value);
        }
    }

    /// <summary>
    /// 播放動畫
    /// </summary>
    /// <param name="callback">播放完回傳的delegate</param>
    /// <param name="startDelay">延遲播放時間（播放後延遲n秒）</param>
    public void PlayShowAnimation(System.Action callback = null, float startDelay = 0f)
    {
        // Restoring the recorded active states first makes the active checks below start from the
        // same states on every play.
        ResetInit();

        #region === 參數初始化 ===
        _startDelay = startDelay;
        if (_sequence != null)
        {
            // Kill(true) completes the old sequence, which runs its own callback, so the new one
            // is stored only after it.
            _sequence.Kill(true);
        }
        _callback = callback;
        if (_contentList == null)
        {
            _contentList = new List<GameObject>();
        }
        // The list is cleared rather than replaced, because the callbacks inserted below read it
        // when they fire.
        _contentList.Clear();

        _sequence = DOTween.Sequence();
        #endregion

        #region === Move Animation Config ===
        //警告：若於AnimationConfig物件有設定此物件為inactive狀態時
        //     播放時可能會出現和設定不符合的情形(不播放)
        //     請於播放動畫前確保此物件為active狀態(但此時物件還是會顯示)
        //     或是於播放動畫後變更此物件active狀態
        foreach (var moveConfig in MoveContentArray)
        {
            if (moveConfig.Target.gameObject.activeInHierarchy)
            {
                // With no delay, StartFrame 6 gives 6 × 0.031666666 + 0.01 = 0.2 s; the 0.01 s
                // places the first frame tween after the zero-duration snap at time 0.
                var startTime = _startDelay + (moveConfig.StartFrame * FRAME_SEC) + 0.01f;
                // The origin is read when the sequence is built, so frame values are offsets from
                // wherever the target sits at that moment.
                var origin = moveConfig.Target.localPosition;

                _sequence.Insert(0, moveConfig.Target.DOLocalMove(origin + moveConfig.StartDelta, 0));

                foreach (var frame in moveConfig.Frames)
                {
                    _sequence.Insert(startTime, moveConfig.Target.DOLocalMove(origin + frame.Value, frame.Length * FRAME_SEC).SetEase(Ease.Linear));
                    // Frames are chained, so Lengths 5 and 10 starting at 0.2 s begin at 0.2 s and
                    // about 0.358 s.
                    startTime += frame.Length * FRAME_SEC;
                }
            }
        }
        #endregion

        #region === Scale Animation Config ===
        //警告：若於AnimationConfig物件有設定此物件為inactive狀態時
        //     播放時可能會出現和設定不符合的情形(不播放)
        //     請於播放動畫前確保此物件為active狀態(但此時物件還是會顯示)
        //     或是於播放動畫後變更此物件active狀態
        foreach (var scaleConfig in ScaleContentArray)
        {
            if (scaleConfig.Target.gameObject.activeInHierarchy)
            {
                // The start value is applied only on the chosen axis; the other axes keep their
                // current scale.
                switch (scaleConfig.ScaleType)
                {
                    case ScaleType.X:
                        _sequence.Insert(0, scaleConfig.Target.DOScaleX(scaleConfig.StartValue, 0));
                        break;
                    case ScaleType.Y:
                        _sequence.Insert(0, scaleConfig.Target.DOScaleY(scaleConfig.StartValue, 0));
                        break;
                    case ScaleType.Z:
                        _sequence.Insert(0, scaleConfig.Target.DOScaleZ(scaleConfig.StartValue, 0));
                        break;
                    case ScaleType.All:
                        _sequence.Insert(0, scaleConfig.Target.DOScale(scaleConfig.StartValue, 0));
                        break;
                    default:
                        break;
                }

                var startTime = _startDelay + (scaleConfig.StartFrame * FRAME_SEC) + 0.01f;

                foreach (var frame in scaleConfig.Frames)
                {
                    switch (scaleConfig.ScaleType)
                    {
                        case ScaleType.X:
                            _sequence.Insert(startTime, scaleConfig.Target.DOScaleX(frame.Value, frame.Length * FRAME_SEC).SetEase(Ease.Linear));
                            break;
                        case ScaleType.Y:
                            _sequence.Insert(startTime, scaleConfig.Target.DOScaleY(frame.Value, frame.Length * FRAME_SEC).SetEase(Ease.Linear));
                            break;
                        case ScaleType.Z:
                            _sequence.Insert(startTime, scaleConfig.Target.DOScaleZ(frame.Value, frame.Length * FRAME_SEC).SetEase(Ease.Linear));
                            break;
                        case ScaleType.All:
                        // Any ScaleType other than X, Y or Z tweens all axes.
                        default:
                            _sequence.Insert(startTime, scaleConfig.Target.DOScale(frame.Value, frame.Length * FRAME_SEC).SetEase(Ease.Linear));
                            break;
                    }

                    startTime += frame.Length * FRAME_SEC;
                }
            }
        }
        #endregion

        #region === Fade Animation Config ===
        //警告：若於AnimationConfig物件有設定此物件為inactive狀態時
        //     播放時可能會出現和設定不符合的情形(不播放)
        //     請於播放動畫前確保此物件為active狀態(但此時物件還是會顯示)
        //     或是於播放動畫後變更此物件active狀態
        foreach (var fadeConfig in FadeContentArray)
        {
            if (fadeConfig.Target.gameObject.activeInHierarchy)
            {
                // DOFade changes only the alpha, so the graphic's colour is kept.
                _sequence.Insert(0, fadeConfig.Target.DOFade(fadeConfig.StartValue, 0));

                var startTime = _startDelay + (fadeConfig.StartFrame * FRAME_SEC) + 0.01f;
                foreach (var frame in fadeConfig.Frames)
                {
                    _sequence.Insert(startTime, fadeConfig.Target.DOFade(frame.Value, frame.Length * FRAME_SEC).SetEase(Ease.Linear));
                    startTime += frame.Length * FRAME_SEC;
                }
            }
        }
        #endregion

        #region === Content ActiveCheck To SetActive False ===
        // Only objects active by their own flag at build time are collected; the sequence leaves
        // the others untouched.
        foreach (var item in ContentArray)
        {
            if (item.activeSelf)
            {
                _contentList.Add(item);
            }
        }
        // The collected objects are deactivated at time 0 and reactivated at the start delay plus
        // ShowContentFrame frames plus 0.01 s; for example, ShowContentFrame 12 with no delay
        // gives 0.39 s.
        _sequence.InsertCallback(0f, () =>
        {
            foreach (var item in _contentList)
            {
                item.gameObject.SetActive(false);
            }
        });
        _sequence.InsertCallback(0.01f + _startDelay + ShowContentFrame * FRAME_SEC, () =>
        {
            foreach (var item in _contentList)
            {
                item.gameObject.SetActive(true);
            }
        });
        #endregion

        #region === Sequence OnComplete ===
        // The callback field is read when the sequence completes.
        _sequence.OnComplete(() =>
        {
            if (_callback != null)
            {
                _callback();
            }
        });
        #endregion

        _sequence.Play();
    }

    public bool IsPlaying
    {
        get
        {
            // False before the first play, when no sequence exists yet.
            return _sequence != null && _sequence.IsPlaying();
        }
    }
}
