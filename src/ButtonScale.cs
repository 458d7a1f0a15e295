using UnityEngine;

/// <summary>
/// Press feedback for a button; the game only turns it off and on.
/// </summary>
public class ButtonScale : MonoBehaviour
{
}
