using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Structure button when used for structure id input
/// </summary>
public class TestStructureButton : MonoBehaviour
{
	#region === Widget ===
	public Text Text;
	#endregion

	#region === For View ===
	/// <summary>
	/// Set by the owner before the click; handed unchanged to Callback.
	/// </summary>
	public int StructureId {
		get;
		set;
	}

	public Action<int> Callback {
		get;
		set;
	}

	public void OnClick ()
	{
		// A click with no callback assigned does nothing.
		if(Callback != null) {
			Callback(StructureId);
		}
	}
	#endregion
}
