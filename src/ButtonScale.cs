using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Press feedback for a button: it shrinks while pressed and springs back on release. Disabling
/// the component turns the feedback off.
/// </summary>
public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float PressedScale = 0.9f;
    private const float DURATION = 0.1f;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (enabled)
        {
            transform.DOScale(PressedScale, DURATION);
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
