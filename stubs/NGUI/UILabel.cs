// Stand-in for NGUI's UILabel (text widget): no renderer, setting the text prints a screen line.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	string mText = string.Empty;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value;
			EngineHost.Print("label " + gameObject.name + ": " + value);
		}
	}
}
