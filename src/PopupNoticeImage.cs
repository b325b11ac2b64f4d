using UnityEngine;

/// <summary>
/// Notice popup: its image (the URL, no renderer here) and, when the notice has one, a link the "more" button opens.
/// </summary>
public class PopupNoticeImage : PopupDelegate {

	public UILabel imageLabel;
	string linkURL = string.Empty;

	public void Show(string _imageURL, string _linkURL) {
		imageLabel.text = _imageURL;
		linkURL = _linkURL;
		gameObject.SetActive(true);
	}

	public void OnClickMore() {
		if(!string.IsNullOrEmpty(linkURL))
			Application.OpenURL(linkURL);
	}

	public void OnClickClose() {
		if(Managers.Audio != null)
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);

		gameObject.SetActive(false);
		if(onCompleteDelegate != null)
			onCompleteDelegate(this);
	}
}
