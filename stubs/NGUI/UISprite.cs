// Stand-in for NGUI's UISprite (atlas sprite widget): no renderer, setting the sprite prints a screen line.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			mSpriteName = value;
			EngineHost.Print("sprite " + gameObject.name + ": " + value);
		}
	}

	// No renderer, so there is no size to fit.
	public void MakePixelPerfect() {}
}
