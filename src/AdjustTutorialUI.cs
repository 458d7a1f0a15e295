/*
 * Runs DoAdjust once at Start and exposes a Delta vector to the Inspector.
 */
using UnityEngine;

public class AdjustTutorialUI : MonoBehaviour
{
	public Vector3 Delta;

	void Start () 
	{
		DoAdjust();
	}

	public void DoAdjust()
	{
	}
}
