/*
 * Runs DoAdjust once when the component's Start message fires.
 */
using UnityEngine;

public class AdjustBlockBgUI : MonoBehaviour
{
	void Start () 
	{
		DoAdjust();
	}

	public void DoAdjust()
	{
	}
}
