using UnityEngine;

/// <summary>
/// Base of the screens and popups: a popup reports its completion through onCompleteDelegate, and
/// setPopUpDelegate / setKaKaoManagerDelegate route the popup manager's and KakaoManager's results
/// into the virtual handlers below.
/// </summary>
public class PopupDelegate : ConnectDelegate {

	[HideInInspector]
	public new enum type {
		PopupReward,
		Notice,
		KakaoErrorMessage,
		NoticeFull,
	}
	public type popupType;
	public type PopupType {
		get { return popupType; }
	}

	[HideInInspector]
	public delegate void CompleteDelegate(PopupDelegate obj);
	public CompleteDelegate onCompleteDelegate;

	[HideInInspector]
	public delegate void RefreshDelegate();
	public RefreshDelegate onRefreshDelegate;

	[HideInInspector]
	public delegate void NotEnoughJewelDelegate();
	public NotEnoughJewelDelegate onNotEnoughJewelDelegate;

	protected void setPopUpDelegate(PopupManager pm) {
		pm.onCompleteDelegate = OnComplete;
	}

	protected void setKaKaoManagerDelegate(KakaoManager k) {
		k.responseCompleteDelegate = CallResponseComplete;
		k.responseErrorDelegate = CallBackResponseError;
	}

	protected virtual void OnComplete(PopupDelegate obj) {
	}

	protected virtual void CallResponseComplete(eKakaoActionType type, string response) {
	}

	protected virtual void CallBackResponseError(eKakaoActionType type, int errorCode, string response) {
	}
}
