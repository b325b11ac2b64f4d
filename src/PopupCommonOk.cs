using UnityEngine;

/// <summary>
/// Message popup with one OK button. OK hides it and reports completion.
/// </summary>
public class PopupCommonOk : PopupDelegate {

	public enum CommonType {
		invalidGame,
		NetworkTimeError,
		TimeSyncError,
		Update,
		TstoreUpdate,
		DataNetworkError,
		IapDataError,
		IapNetworkError,
		IapCancel,
		TnkReward,
	}

	public UILabel textLabel;

	public void Show(string _text) {
		textLabel.text = _text;
		gameObject.SetActive(true);
	}

	public void OnClickOk() {
		if(Managers.Audio != null)
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);

		gameObject.SetActive(false);
		if(onCompleteDelegate != null)
			onCompleteDelegate(this);
	}
}
