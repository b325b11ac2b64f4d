// Stand-in for NGUI's UIButton: setting whether it takes presses prints a screen line.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	bool mEnabled = true;

	public bool isEnabled
	{
		get { return mEnabled; }
		set
		{
			mEnabled = value;
			EngineHost.Print("button " + gameObject.name + ": " + (value ? "enabled" : "disabled"));
		}
	}
}
