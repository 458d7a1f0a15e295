/*
 * Loops a squash on the attached transform forever: after an initial wait of Delay seconds it
 * flattens Y to 0.85 and restores it, each half taking 20 frame lengths.
 */
using DG.Tweening;
using UnityEngine;

public class CloudAnimation : MonoBehaviour
{
    /// <summary>
    /// Twenty of these make about 0.633 seconds per half-cycle.
    /// </summary>
    public const float FRAME_SEC = 0.031666666f;

    public float Delay;

    public void Start()
    {
        Sequence s = DOTween.Sequence ();
        s.AppendInterval (Delay);
        s.Append (transform.DOScale (new Vector3 (1f, 0.85f, 1f), 20 * FRAME_SEC));
        s.Append (transform.DOScale (new Vector3 (1f, 1f, 1f), 20 * FRAME_SEC));
        // A loop count of -1 repeats forever, and each repeat replays the initial Delay interval.
        s.SetLoops (-1);
        s.Play ();
    }
}
