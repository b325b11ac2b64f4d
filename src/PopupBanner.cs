using UnityEngine;

/// <summary>
/// Image banner of the title: a notice image whose tap on the banner opens its link, when it has one.
/// </summary>
public class PopupBanner : PopupNoticeImage {

	public void OnClickBanner() {
		OnClickMore();
	}
}
