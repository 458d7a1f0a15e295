using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Press feedback for a button: it shrinks while pressed and springs back on release. Disabling
/// the component turns the feedback off.
/// </summary>
public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private const float PRESSED_SCALE = 0.9f;
    private const float DURATION = 0.1f;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (enabled)
        {
            transform.DOScale(PRESSED_SCALE, DURATION);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (enabled)
        {
            transform.DOScale(1f, DURATION);
        }
    }
}
