/*
 * Declares an empty Unity component that adds no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AnimateSprite : MonoBehaviour {
}
