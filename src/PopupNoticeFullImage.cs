using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Full-screen notices shown one after another: close steps to the next one, and after the last it
/// hides and reports completion.
/// </summary>
public class PopupNoticeFullImage : PopupDelegate {

	public UILabel imageLabel;
	List<string> imageURLList = new List<string>();
	List<string> linkURLList = new List<string>();
	int index;

	public void Show(List<string> _imageURLList, List<string> _linkURLList) {
		imageURLList = _imageURLList;
		linkURLList = _linkURLList;
		index = 0;
		imageLabel.text = imageURLList[index];
		gameObject.SetActive(true);
	}

	public void OnClickMore() {
		if(!string.IsNullOrEmpty(linkURLList[index]))
			Application.OpenURL(linkURLList[index]);
	}

	public void OnClickClose() {
		if(Managers.Audio != null)
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);

		index++;
		if(index < imageURLList.Count) {
			imageLabel.text = imageURLList[index];
			return;
		}

		gameObject.SetActive(false);
		if(onCompleteDelegate != null)
			onCompleteDelegate(this);
	}
}
