using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Common popups of every scene (object "UI_common_pop_up" of scene "Common Popup"). Each popup it
/// opens reports back to OnPopupComplete, which runs the OK action of a question popup and then
/// passes the popup on to onCompleteDelegate, which the current screen sets with setPopUpDelegate.
/// Texts are the language texts "Popup.{type}", followed by the detail when there is one.
/// </summary>
public class PopupManager : PopupDelegate {

	public GameObject loading;
	public PopupCommonOk popupCommonOk;
	public PopupCommonOkCancel popupCommonOkCancel;
	// The title screen hands these in.
	public PopupNoticeImage popupNotice;
	public PopupBanner popupBanner;
	public PopupNoticeFullImage popupFullNotice;

	// What OK on popupCommonOkCancel does; set by whichever call opened it.
	System.Action okAction;

	// Loaded once beside the Managers object, the popups live on through every later scene.
	void Awake() {
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(loading);
		DontDestroyOnLoad(popupCommonOk);
		DontDestroyOnLoad(popupCommonOkCancel);
	}

	public void ShowLoading(bool _isShow) {
		loading.SetActive(_isShow);
	}

	public void ShowPopupCommonOk(PopupCommonOk.CommonType _type) {
		ShowPopupCommonOk(_type, null);
	}

	public void ShowPopupCommonOk(PopupCommonOk.CommonType _type, string _text) {
		ShowOk(_type == PopupCommonOk.CommonType.TnkReward ? type.PopupReward : type.Notice, "Popup." + _type, _text);
	}

	public void ShowPopupCommonOkCancel(PopupCommonOkCancel.CommonType _type) {
		if(_type == PopupCommonOkCancel.CommonType.RetryPurchase)
			ShowOkCancel(Text("Popup." + _type, null), () => FindObjectOfType<ShopMainManager>().RetryPurchase());
		else
			ShowOkCancel(Text("Popup." + _type, null), () => FindObjectOfType<TnkManager>().RetryConnect());
	}

	public void ShowPopupCommonOkCancel_Quit() {
		ShowOkCancel(Text("Popup.Quit", null), () => Application.Quit());
	}

	public void ShowPopupBuyInfoCoin(int _item, int _price, int _index) {
		string text = string.Format(Managers.Language.GetTextValue("Popup.BuyInfoCoin"), _item, _price);
		ShowOkCancel(text, () => FindObjectOfType<ShopMainManager>().OnConnectBuyCoin(_item, _price, _index));
	}

	public void ShowPopupReceiveMessage() {
		ShowOk(type.Notice, "Popup.ReceiveMessage", Managers.Balance.UserDataExtend.ReceiveMessageData.ReceiveMessageItemList.Count.ToString());
	}

	public void ShowPopupNotice_Daily(string _text) {
		ShowOk(type.Notice, "Popup.DailyReward", _text);
	}

	public void ShowPopupKakaoErrorMessage(int _code) {
		ShowOk(type.KakaoErrorMessage, "Popup.KakaoErrorMessage", _code.ToString());
	}

	public void ShowPopupNotice() {
		ConnectDataManager.InitConnectData connect = Managers.ConnectData.InitConnect;
		ShowImage(popupNotice, type.Notice);
		popupNotice.Show(connect.NoticeImageURL, connect.NoticeMoreButtonEnable ? connect.NoticeLink : string.Empty);
	}

	public void ShowPopupEventNotice() {
		ConnectDataManager.InitConnectData connect = Managers.ConnectData.InitConnect;
		ShowImage(popupNotice, type.Notice);
		popupNotice.Show(connect.EventNoticeImageURL, connect.EventNoticeMoreButtonEnable ? connect.EventNoticeLink : string.Empty);
	}

	/// <summary>
	/// The server's full notices, or when there are none the cross-promotion popup items.
	/// </summary>
	public void ShowPopupFullNotice() {
		List<string> imageURLList = new List<string>();
		List<string> linkURLList = new List<string>();
		List<ConnectDataManager.NoticeInfo> noticeList = Managers.ConnectData.InitConnect.FullNoticeList;
		if(noticeList.Count > 0) {
			foreach(ConnectDataManager.NoticeInfo notice in noticeList) {
				imageURLList.Add(notice.ImageURL);
				linkURLList.Add(notice.LinkEnable ? notice.LinkURL : string.Empty);
			}
		} else {
			foreach(GameBalanceDataManager.PopupItem item in Managers.UserData.PopupItemList) {
				imageURLList.Add(item.ImageURL);
				linkURLList.Add(item.LinkURL);
			}
		}
		ShowImage(popupFullNotice, type.NoticeFull);
		popupFullNotice.Show(imageURLList, linkURLList);
	}

	public void ShowPopupBanner() {
		ConnectDataManager.InitConnectData connect = Managers.ConnectData.InitConnect;
		ShowImage(popupBanner, type.Notice);
		popupBanner.Show(connect.ImageBannerURL, connect.ImageBannerLinkEnable ? connect.ImageBannerLink : string.Empty);
	}

	public void HidePopupBanner() {
		popupBanner.gameObject.SetActive(false);
	}

	// No box-opening popup exists in this code, so there is nothing to hide.
	public void HidePopupBoxOpen() {
	}

	string Text(string _key, string _text) {
		string text = Managers.Language.GetTextValue(_key);
		if(_text != null)
			text += " " + _text;
		return text;
	}

	void ShowOk(type _popupType, string _key, string _text) {
		popupCommonOk.popupType = _popupType;
		popupCommonOk.onCompleteDelegate = OnPopupComplete;
		popupCommonOk.Show(Text(_key, _text));
	}

	void ShowOkCancel(string _text, System.Action _okAction) {
		okAction = _okAction;
		popupCommonOkCancel.popupType = type.Notice;
		popupCommonOkCancel.onCompleteDelegate = OnPopupComplete;
		popupCommonOkCancel.Show(_text);
	}

	void ShowImage(PopupDelegate _popup, type _popupType) {
		_popup.popupType = _popupType;
		_popup.onCompleteDelegate = OnPopupComplete;
	}

	void OnPopupComplete(PopupDelegate obj) {
		if(obj == popupCommonOkCancel && okAction != null) {
			System.Action action = okAction;
			okAction = null;
			action();
		}

		if(onCompleteDelegate != null)
			onCompleteDelegate(obj);
	}
}
