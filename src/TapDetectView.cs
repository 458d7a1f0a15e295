/*
 * Tracks which accepted fingers are pressing an image area and passes each press position to a
 * callback. StartTap clears the finger slots and arms polling. Once every accepted finger is down,
 * TapDown stops the image catching raycasts. Update clears the slots of lifted fingers, which
 * turns raycasts back on, and EndTap stops polling and drops the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image)), RequireComponent(typeof(EventTrigger))]
public class TapDetectView : MonoBehaviour
{
    public Image ImageTapArea;
    /// <summary>
    /// Number of finger slots; only pointer IDs from 0 to this value minus one are tracked.
    /// </summary>
    public int AcceptFinger = 1;

    private int[] _touchIdArray;

    private bool _canUpdate;
    
    System.Action<Vector2> _tapCB;

    /// <summary>
    /// Sized from AcceptFinger on first access, so later changes to AcceptFinger do not resize it.
    /// A value of -1 marks a free slot and 1 marks a finger that is down.
    /// </summary>
    int[] TouchIdArray
    {
        get
        {
            if (_touchIdArray == null)
            {
                _touchIdArray = new int[AcceptFinger];
            }
            return _touchIdArray;
        }
    }

    /// <summary>
    /// Start Tap
    /// </summary>
    public void StartTap(System.Action<Vector2> tapCB)
    {
        ResetTap();

        _canUpdate = true;
        _tapCB = tapCB;
    }

    /// <summary>
    /// Reset Tap
    /// </summary>
    void ResetTap()
    {
        for (int i = 0; i < AcceptFinger; i++)
        {
            TouchIdArray[i] = -1;
        }

        ImageTapArea.raycastTarget = true;
    }

    /// <summary>
    /// End Tap
    /// </summary>
    public void EndTap()
    {
        _canUpdate = false;

        _tapCB = null;
    }

    /// <summary>
    /// Tap Down
    /// </summary>
    public void TapDown(BaseEventData eventData)
    {
        var isTapFinish = true;
        var touchData = (eventData as PointerEventData);
        var touchPos = touchData.position;

        // Negative IDs, which Unity uses for mouse buttons, and IDs past the slot count change no
        // slot but still reach the callback.
        if (touchData.pointerId >= 0 && touchData.pointerId < AcceptFinger)
        {
            TouchIdArray[touchData.pointerId] = 1;
        }

        //Check all finger is down
        for (int i = 0; i < AcceptFinger; i++)
        {
            if (TouchIdArray[i] < 0)
            {
                isTapFinish = false;
                break;
            }
        }

        //Turn off tapImage the raycast
        if (isTapFinish)
        {
            // With AcceptFinger 2, pointer 0 gives [1,-1] and the area stays hit-testable; pointer
            // 1 then gives [1,1] and raycasts turn off.
            ImageTapArea.raycastTarget = false;
        }

        // The callback fires on every press, whether or not all fingers are down; after EndTap it
        // is null, so presses are ignored.
        if (_tapCB != null)
        {
            _tapCB(touchPos);
        }
    }

    /// <summary>
    /// Tap Up
    /// </summary>
    /// <param name="index">Touch Index</param>
    void TapUp(int index)
    {
        TouchIdArray[index] = -1;
        ImageTapArea.raycastTarget = true;
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        if (_canUpdate)
        {
            for (int i = 0; i < AcceptFinger; i++)
            {
                if (TouchIdArray[i] > 0) //finger has tap down
                {
                    // The slot index is used as the touch index, and if there are fewer touches
                    // than that index, the finger counts as lifted.
                    if (i < Input.touchCount)
                    {
                        var touch = Input.GetTouch(i);
                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            TapUp(i);
                        }
                    }
                    else
                    {
                        TapUp(i);
                    }
                }
            }
        }
    }
}
