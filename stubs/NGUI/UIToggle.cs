// Stand-in for NGUI's UIToggle (check box): setting the state prints a screen line.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			mChecked = value;
			EngineHost.Print("toggle " + gameObject.name + ": " + (value ? "checked" : "unchecked"));
		}
	}
}
