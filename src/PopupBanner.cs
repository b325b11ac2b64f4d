using UnityEngine;

/// <summary>
/// Image banner of the title: its image (the URL, no renderer here) and, when it has one, a link the banner tap opens.
/// </summary>
public class PopupBanner : PopupDelegate {

	public UILabel imageLabel;
	string linkURL = string.Empty;

	public void Show(string _imageURL, string _linkURL) {
		imageLabel.text = _imageURL;
		linkURL = _linkURL;
		gameObject.SetActive(true);
	}

	public void OnClickBanner() {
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
