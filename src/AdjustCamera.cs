/*
 * Sets the orthographic camera to half the 1136-unit design height, so it shows 1136 units
 * vertically, and scales the EventSystem drag threshold by screen width, on Awake and also in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AdjustCamera : MonoBehaviour
{
	private float _originalWidth = 640;
	private float _originalHeight = 1136;

	void Awake () 
	{
		DoAdjust();
	}

	public void DoAdjust()
	{
		Camera selfCam = this.GetComponent<Camera>();
		selfCam.orthographicSize = _originalHeight / 2f;

		var eventSys = GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>();
		// Example: a 1080-pixel-wide screen gives 20 * 1080 / 640 = 33 pixels.
		eventSys.pixelDragThreshold = (int)(20 * Screen.width/_originalWidth);
	}
}
