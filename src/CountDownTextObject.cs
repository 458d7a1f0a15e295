/*
 * Forwards a string to an optional TextMesh, ignoring the call when none is assigned.
 */
using UnityEngine;

public class CountDownTextObject : MonoBehaviour
{
    public TextMesh TextCountDown;

    public void SetText(string text)
    {
        if (TextCountDown != null)
            TextCountDown.text = text;
    }
}
