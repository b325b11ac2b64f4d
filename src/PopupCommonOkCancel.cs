using UnityEngine;

/// <summary>
/// Question popup: OK hides it and reports completion (the opener's OK action runs then); Cancel only
/// hides it.
/// </summary>
public class PopupCommonOkCancel : PopupDelegate {

	public enum CommonType {
		RetryPurchase,
		RetryNetwork,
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

	public void OnClickCancel() {
		if(Managers.Audio != null)
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);

		gameObject.SetActive(false);
	}
}
