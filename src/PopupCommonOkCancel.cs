using UnityEngine;

/// <summary>
/// Question popup: the OK popup with a Cancel button. OK hides it and reports completion (the opener's
/// OK action runs then); Cancel only hides it.
/// </summary>
public class PopupCommonOkCancel : PopupCommonOk {

	public new enum CommonType {
		RetryPurchase,
		RetryNetwork,
	}

	public void OnClickCancel() {
		if(Managers.Audio != null)
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);

		gameObject.SetActive(false);
	}
}
