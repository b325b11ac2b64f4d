using UnityEngine;

/// <summary>
/// Sound effects and music. There is no sound device here: each request is printed as a screen line.
/// </summary>
public class AudioManager : MonoBehaviour {

	public enum FX_SOUND {
		FX_BUTTONDOWN,
	}

	public enum BGM_SOUND {
		BGM_UI,
		BGM_GAMEPLAY,
	}

	public void PlayFXSound(FX_SOUND fx, bool isLoop = false) {
		Debug.Log("sound " + fx);
	}

	public void PlayBGMSound(BGM_SOUND bgm, bool isLoop = false) {
		Debug.Log("music " + bgm);
	}
}
