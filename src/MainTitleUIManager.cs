/*
 * Drives the title screen's startup and login chain. Each server or SDK reply arrives through an
 * overridden callback, and that callback starts the next request. Start fetches init connect data,
 * and its reply checks clock drift and app version before popup info, balance data and balance
 * sub-data load in turn. Sub-data starts SDK login, then profile, friends and user data load, plus
 * the friends and world rankings for a Facebook account. The chain ends in SetUI(true), which
 * shows the play button and opens notice popups. Errors lead to SetUI(false) and a popup, and
 * closing a login error popup restarts the whole chain; the hub web view and the guest button are
 * other ways in.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;

public class MainTitleUIManager : PopupDelegate {

	public GameObject loadingPanel;
	public UILabel loadingText;
	public GameObject userInfomation;
	public GameObject playButton;
	public GameObject connectButton;
	public AttendanceUI attendanceUI;
	public PopupNoticeImage popupNoticeImage;
	public PopupBanner popupBanner;
	public PopupNoticeFullImage popupNoticeFullImage;
	public UIToggle info1;
	public UIToggle info2;

	public GameObject hubButton;
	
	/// <summary>
	/// Sender IDs handed to GCM.Register in PushTokenAndGCM.
	/// </summary>
	private string[] SENDER_IDS = { "YOUR_GCM_SENDER_ID" };
	
	/// <summary>
	/// Set only by SetUI: true after the login chain completes, false after any SDK error;
	/// OnClickGoRanking loads the ranking scene only while it is true.
	/// </summary>
	bool isLoginOK;
	bool tokenSent;
	/// <summary>
	/// Set by the Facebook and hub login buttons. It makes a not-logged-in IsUserLogin reply start
	/// ActionLogin instead of falling back to user data, and makes the hub auto-login reply fetch
	/// user data directly.
	/// </summary>
	bool firstLogin;

	WebViewForGameHub _webViewForGameHub;

	bool isFacebookHubNetwork;
	
	void Awake()
	{
		this.playButton.SetActive (false);
		this.connectButton.SetActive (false);
		Managers.Popup.popupNotice = popupNoticeImage; 
		Managers.Popup.popupBanner = popupBanner;
		Managers.Popup.popupFullNotice = popupNoticeFullImage;
		// Added at runtime; OnClickHubLogin subscribes to its hubDelegateEvent.
		_webViewForGameHub = gameObject.AddComponent<WebViewForGameHub>();

		// Loads the saved hub account into KakaoMyInfo before Start builds the connection from its
		// ids.
		KakaoMyInfo.Instance.setHub(PlayerPrefs.GetString("hubUserId", string.Empty), 
		                            PlayerPrefs.GetString("hubUserPw", string.Empty), 
		                            PlayerPrefs.GetString("hubNickName", string.Empty));

		loadingPanel.SetActive(false);
		
		// 일단 로컬 정보를 셋팅해서 플레이에 지장이 없도록...
		PlayerPrefs.SetInt("isGameRetry", 0);
		
		Managers.UserData.IsGameLoad = true;

		Managers.Popup.ShowLoading(false);
		// WaitForSeconds in the coroutines below counts scaled time, so a time scale left at zero
		// would stall them.
		Time.timeScale = 1;
	}
	
	void Start () 
	{
		if(Managers.Audio != null)
		{
			Managers.Audio.PlayBGMSound(AudioManager.BGM_SOUND.BGM_UI);
		}

		// Asks the Android activity through JNI for the device country code, so the country is in
		// KakaoMyInfo before any server call.
		AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity"); 
		string nativeCountry = currentActivity.Call<string>("GetNativeCountryCode"); 
		KakaoMyInfo.Instance.setCountry(nativeCountry);
		
		Managers.UserData.InitializeLocal();
		Managers.ConnectData.SetConnect (KakaoMyInfo.Instance.myInfo.facebook_id, KakaoMyInfo.Instance.myInfo.hub_id);
		setConnectDelegate(Managers.ConnectData);
		
		// Begins the server chain, which continues in DataStreamManagerEventMethod.
		Managers.ConnectData.getInitConnectData();
	}
	
	private void PushTokenAndGCM()
	{
		Debug.Log ("PushTokenAndGCM");

		// Initializes GCM with empty callbacks, registers with SENDER_IDS, and logs whatever
		// registration id GCM reports right afterwards.
		GCM.Initialize ();
		GCM.SetErrorCallback((string errorId) => {
		});
		GCM.SetMessageCallback((Dictionary<string, object> table) => {
		});
		GCM.SetRegisteredCallback ((string registrationId) => {
		});
		GCM.SetUnregisteredCallback ((string registrationId) => {
		});
		GCM.SetDeleteMessagesCallback ((int total) => {
		});
		
		GCM.Register (SENDER_IDS);
		
		Debug.Log (GCM.GetRegistrationId());
	}
	
	void Update () {
	
	}
	
	/// <summary>
	/// Reached once both terms toggles are checked. SetConnect is called with no ids here, and the
	/// balance reply continues the chain in DataStreamManagerEventMethod.
	/// </summary>
	void UserInfomationCheck()
	{
		Managers.ConnectData.SetConnect ();

		setConnectDelegate(Managers.ConnectData);
		
		Managers.ConnectData.getBalanceData();
	}
	
	IEnumerator LoginStart()
	{
		// Started by preLoginStart after balance sub-data loads. The half-second delay comes
		// before the loading panel appears, and FacebookInit's result comes back to
		// CallResponseComplete.
		yield return new WaitForSeconds(0.5f);
		
		this.loadingPanel.SetActive (true);
		this.loadingText.text = Managers.Language.GetTextValue ("MainTitle.Connecting");
		Managers.KaKao.FacebookInit();
	}
	
	IEnumerator UserInfomationOK()
	{
		yield return new WaitForSeconds(0.5f);
		
		this.userInfomation.SetActive(false);
		
		UserInfomationCheck ();
	}
	
	void OnClickLogin()
	{
		if(Managers.Audio != null)
		{
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);
		}
		Managers.KaKao.ActionLogin ();
	}
	
	void OnClickFacebookLogin()
	{
		Debug.Log ("ClickFaceBookTitleMenu");
		if(Managers.Audio != null)
		{
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);
		}

		firstLogin = true;
		setKaKaoManagerDelegate(Managers.KaKao);
		Managers.KaKao.FacebookInit();
	}

	void OnClickHubLogin()
	{
		if(Managers.Audio != null)
		{
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);
		}

		firstLogin = true;
		// Removing before adding keeps a single subscription, so repeated clicks don't run
		// hubDelegateEvent several times per event.
		_webViewForGameHub.hubDelegateEvent -= hubDelegateEvent;
		_webViewForGameHub.hubDelegateEvent += hubDelegateEvent;
		_webViewForGameHub.Login ();
	}
	
	void OnClickClose()
	{
		if(Managers.Audio != null)
		{
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);
		}

		// Skips SDK login and asks for user data with whatever ids and nicknames KakaoMyInfo
		// already holds.
		Managers.ConnectData.SetConnect (KakaoMyInfo.Instance.myInfo.facebook_id, KakaoMyInfo.Instance.myInfo.hub_id);
		Managers.ConnectData.getUserData(KakaoMyInfo.Instance.myInfo.facebookNickname, KakaoMyInfo.Instance.myInfo.hubNickname);		
	}
	
	void OnClickGuestLogin()
	{
		if(Managers.Audio != null)
		{
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);
		}

		// Stores 0 in isLoginMode; OnClickGoRanking stores 1 before loading its scene.
		PlayerPrefs.SetInt("isLoginMode", 0);
		StartCoroutine(StartLoad("Loading"));
	}
	
	void OnClickCheck1()
	{
		if(Managers.Audio != null)
		{
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);
		}

		// Each toggle handler checks its own box and goes on only when both are checked, so the
		// second click, in either order, records consent and starts UserInfomationOK.
		this.info1.isChecked = true;
		
		if(info1.isChecked && info2.isChecked)
		{
			PlayerPrefs.SetInt("UserInfomation", 1);			
			this.userInfomation.SetActive(false);	
			StartCoroutine(UserInfomationOK());
		}
	}
	
	void OnClickCheck2()
	{
		if(Managers.Audio != null)
		{
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);
		}

		this.info2.isChecked = true;
		
		if(info1.isChecked && info2.isChecked)
		{
			PlayerPrefs.SetInt("UserInfomation", 1);
			StartCoroutine(UserInfomationOK());
		}
	}

	void OnClickGoRanking()
	{
		Managers.Popup.HidePopupBanner();
		
		if(isLoginOK)
		{
			// Only reached after SetUI(true); before that, a click just hides the banner.
			PlayerPrefs.SetInt("isLoginMode", 1);		
			StartCoroutine(StartLoad("Ranking"));
		}
	}
	
	IEnumerator StartLoad(string strSceneName)
	{
		this.loadingText.text = Managers.Language.GetTextValue ("MainTitle.GameStart");
		this.loadingPanel.SetActive (true);
		// Yielding the AsyncOperation resumes this coroutine when loading finishes, so the panel
		// stays up for the whole load.
		AsyncOperation async = Application.LoadLevelAsync(strSceneName);
		yield return async;
		this.loadingPanel.SetActive (false);
	}
	
	/// <summary>
	/// Advances the SDK part of the chain: IsUserLogin, then Login if needed, then LoadGameMe,
	/// LoadGameFriends and user data. After ReadUserData, the friends ranking reply requests the
	/// world ranking, whose reply calls SetUI(true).
	/// </summary>
	protected override void CallResponseComplete(eKakaoActionType type, string response)
	{
		switch (type) 
		{
		case eKakaoActionType.IsUserLogin:
			if (Managers.KaKao.isUserLogin()) 
			{
					this.connectButton.SetActive (false);
					this.loadingPanel.SetActive (true);

					Managers.KaKao.ActionLoadGameMe ();

					this.loadingText.text = Managers.Language.GetTextValue ("MainTitle.Login");
			} 
			else 
			{
					// A user who has not pressed a login button gets the connect button and
					// continues with locally known ids, instead of being sent to the login dialog.
					if (this.firstLogin) 
					{
							this.connectButton.SetActive (false);
							Managers.KaKao.ActionLogin ();
					} 
					else 
					{
							this.connectButton.SetActive (true);
							Managers.ConnectData.SetConnect (KakaoMyInfo.Instance.myInfo.facebook_id, KakaoMyInfo.Instance.myInfo.hub_id);
							Managers.ConnectData.getUserData (KakaoMyInfo.Instance.myInfo.facebookNickname, KakaoMyInfo.Instance.myInfo.hubNickname);
					}
			}
			break;
		case eKakaoActionType.Login:
			// The reply must be exactly the string "True"; any other text, "true" included, takes
			// the user data path.
			if (response.Equals ("True")) 
			{
					this.loadingPanel.SetActive (true);
					this.loadingText.text = Managers.Language.GetTextValue ("MainTitle.UserData");
					Managers.KaKao.ActionLoadGameMe ();
			} 
			else 
			{
					Managers.ConnectData.SetConnect (KakaoMyInfo.Instance.myInfo.facebook_id, KakaoMyInfo.Instance.myInfo.hub_id);
					Managers.ConnectData.getUserData (KakaoMyInfo.Instance.myInfo.facebookNickname, KakaoMyInfo.Instance.myInfo.hubNickname);
			}
			break;
		case eKakaoActionType.LoadGameMe:
			Managers.KaKao.ActionLoadGameFriends ();
			this.loadingText.text = Managers.Language.GetTextValue ("MainTitle.Friend");
			break;
		case eKakaoActionType.LoadGameFriends:
				Managers.ConnectData.SetConnect (KakaoMyInfo.Instance.myInfo.facebook_id, KakaoMyInfo.Instance.myInfo.hub_id);
				Managers.ConnectData.getUserData (KakaoMyInfo.Instance.myInfo.facebookNickname, KakaoMyInfo.Instance.myInfo.hubNickname);
			break;
		case eKakaoActionType.FriendsRankingData:
			Managers.KaKao.ActionWorldRankingData ();
			break;
		case eKakaoActionType.WorldRankingData:
			SetUI (true);
			break;
		}
	}
	
	/// <summary>
	/// With true, shows play, logs the login kind and opens pending popups; with false, only shows
	/// the connect button. Both hide the loading panel and store the flag in isLoginOK.
	/// </summary>
	void SetUI(bool _isLogin)
	{
		if (_isLogin) 
		{	
				this.playButton.SetActive (true);
		
				if (KakaoMyInfo.Instance.myInfo.facebook_id.Length > 0) 
				{
						Managers.ConnectData.SendLog ("Login", "facebook");
				} 
				else 
				{
						Managers.ConnectData.SendLog ("Login", string.Empty);
				}


		
				if (Managers.Balance.UserDataExtend.ReceiveMessageData.isInitialize) 
				{
						if (Managers.Balance.UserDataExtend.ReceiveMessageData.ReceiveMessageItemList.Count > 0) 
						{
								Managers.Popup.ShowPopupReceiveMessage ();
						}
				}
				
				// UserInfor is read into a local, the flag is cleared, and the value is assigned
				// back, so the daily popup opens once per flag.
				if (Managers.UserData.UserInfor.DailyReward_flag) 
				{
						UserDataManager.UserInfo userInfor = Managers.UserData.UserInfor;
						userInfor.DailyReward_flag = false;
						Managers.UserData.UserInfor = userInfor;
						
						setPopUpDelegate (Managers.Popup);
						Managers.Popup.ShowPopupNotice_Daily (Managers.UserData.UserInfor.DailyRewardMessage);
				}

				if (_isLogin) 
				{
						// Only one of these opens. The full notice opens when the server list or
						// the local popup item list has entries; otherwise the plain notice opens
						// if NoticeEnable is set. Closing the full notice is handled in
						// OnComplete.
						if (Managers.ConnectData.InitConnect.FullNoticeList.Count > 0) 
						{
								setPopUpDelegate (Managers.Popup);
						
								Managers.Popup.ShowPopupFullNotice ();
						} 
						else 
						{
								if (_isLogin && Managers.UserData.PopupItemList.Count > 0) 
								{
										setPopUpDelegate (Managers.Popup);
								
										Managers.Popup.ShowPopupFullNotice ();
								} 
								else 
								{
										if (_isLogin) 
										{
												if (Managers.ConnectData.InitConnect.NoticeEnable) 
												{
														setPopUpDelegate (Managers.Popup);
												
														Managers.Popup.ShowPopupNotice ();
												}
										}
								}
						}
				}
				
				if (Managers.Balance.UserDataExtend.AttendanceData.IsInitialize) 
				{
						attendanceUI.SetDisplay ();
				}
		} 
		else 
		{
				connectButton.SetActive (true);
		}
		
		loadingPanel.SetActive (false);
		isLoginOK = _isLogin;
		
		if (_isLogin) 
		{
				// The banner is requested after the notice popups and only for a successful login.
				if (Managers.ConnectData.InitConnect.ImageBannerEnable) 
				{
						setPopUpDelegate (Managers.Popup);
			
						Managers.Popup.ShowPopupBanner ();
				}
		}
	}
	
	/// <summary>
	/// Every SDK error drops to the logged-out screen. Error code 2 does so silently; any other
	/// code also shows the error popup, and closing it in OnComplete restarts from init connect
	/// data.
	/// </summary>
	protected override void CallBackResponseError(eKakaoActionType type, int errorCode, string response)
	{
		Debug.Log ("CallBackError");
		SetUI (false);
		
		if(errorCode == 2)
		{
			return;
		}
		
		if(Managers.Popup != null)
		{
			setPopUpDelegate(Managers.Popup);
			Managers.Popup.ShowPopupKakaoErrorMessage(errorCode);
		}
	}
	
	protected override void DataStreamManagerEventMethod(string sendMode, int state)
	{
		// Balance data loads before its sub-data, and the sub-data reply starts SDK login through
		// preLoginStart.
		if (sendMode == "ReadBalanceDataDebug" || sendMode == "ReadBalanceData")
		{
				Managers.ConnectData.getBalanceSubData ();
		} 
		else if (sendMode == "ReadUserData") 
		{
				PlayerPrefs.SetInt ("initGamePlay", 1);

				// Only Facebook users get the ranking requests. Others have all four ids and
				// nicknames cleared and go straight to SetUI(true).
				if (KakaoMyInfo.Instance.myInfo.facebook_id.Length > 0) 
				{
						Managers.KaKao.ActionFriendsRankingData ();
				} 
				else 
				{
						KakaoMyInfo.Instance.myInfo.facebook_id = string.Empty;
						KakaoMyInfo.Instance.myInfo.facebookNickname = string.Empty;
						KakaoMyInfo.Instance.myInfo.hub_id = string.Empty;
						KakaoMyInfo.Instance.myInfo.hubNickname = string.Empty;
						SetUI (true);
				}

		}
		else if (sendMode == "GetConData")
		{			
				// Unix seconds now; SyncGapTime stores server minus local. Example: ServerStamp
				// 10000 and local 12000 give -2000, and since 12000 is above 10000 + 1800, the
				// time-sync error shows and the chain stops.
				DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				double unixTime= (DateTime.UtcNow - epochStart).TotalSeconds;
				
				Managers.ConnectData.SyncGapTime = Managers.ConnectData.InitConnect.ServerStamp - unixTime;
				
				double syncGap = 1800;
				
				if(Managers.ConnectData.InitConnect.ServerStamp - syncGap > unixTime || unixTime > Managers.ConnectData.InitConnect.ServerStamp + syncGap)
				{
						Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.TimeSyncError);
						return;
				}


				
				// A push token is sent only when GCM reports a non-null, non-empty registration
				// id.
				if(GCM.GetRegistrationId() != null && !GCM.GetRegistrationId().Equals(string.Empty))
				{
						Managers.ConnectData.SetPushToken();					
				}

				bool ibActive = false;
				// new Version throws on strings that are not two to four dot-separated numbers,
				// such as "1" or "1.0a".
				string strCurVersion = Managers.ConnectData.GetCurrentVersion();
				string strSrvVersion = Managers.ConnectData.InitConnect.CurrentVersion;
			
				if(Constants.CURRENT_MARKET == 1 || Constants.CURRENT_MARKET == StoreMarket.TSTORE_ANDROID)
				{
						// The versions are compared part by part as numbers. Equal or greater continues
						// to GetPopup_info; anything lower shows the update popup and ends the
						// chain.
						if(new Version(strCurVersion).CompareTo(new Version(strSrvVersion)) >= 0 )
						{
								Managers.ConnectData.GetPopup_info();
						}
						else
						{
								setPopUpDelegate(Managers.Popup);
						
								Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.Update);
						}
				}
				else if(Managers.ConnectData.InitConnect.TstoreUpdateEnable && ibActive)
				{
						setPopUpDelegate(Managers.Popup);
						
						Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.TstoreUpdate);
				}
				else
				{
						if(new Version(strCurVersion).CompareTo(new Version(strSrvVersion)) >= 0 )
						{
								Managers.ConnectData.GetPopup_info();
						}
						else
						{
								setPopUpDelegate(Managers.Popup);
						
								Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.Update);
						}
				}

		} 
		else if (sendMode == "ReadBalanceDataSub") 
		{
				preLoginStart ();
		} 
		else if(sendMode == "setHubAutoLogin")
		{
			// Hub login from the button fetches user data at once; otherwise the normal SDK login
			// chain starts.
			if (firstLogin) 
			{
				Managers.ConnectData.SetConnect (KakaoMyInfo.Instance.myInfo.facebook_id, KakaoMyInfo.Instance.myInfo.hub_id);
				Managers.ConnectData.getUserData (KakaoMyInfo.Instance.myInfo.facebookNickname, KakaoMyInfo.Instance.myInfo.hubNickname);
			}
			else
			{
				preLoginStart ();
			}
		} 
		else if(sendMode == "GetPopup_info")
		{
			// Popup info success and failure both go on to balance data, so a failed popup request
			// does not halt startup.
			Managers.ConnectData.getBalanceData();
		}
	}
	
	protected override void DataStreamManagerErrorEventMethod(string sendMode, int state)
	{
		if(sendMode == "GetPopup_info")
		{
			Managers.ConnectData.getBalanceData();
			return;
		}

		// Every other data error hides the loading indicator and shows the network error popup,
		// with no retry.
		Managers.Popup.ShowLoading (false);		
		Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.DataNetworkError);
	}
	
	void preLoginStart()
	{
		isFacebookHubNetwork = true;
		// Registers for SDK callbacks before LoginStart calls FacebookInit.
		setKaKaoManagerDelegate(Managers.KaKao);
		StartCoroutine(LoginStart());
	}
	
	protected override void OnComplete(PopupDelegate obj)
	{
		if(obj.PopupType == PopupDelegate.type.PopupReward)
		{
		}
		else if(obj.PopupType == PopupDelegate.type.Notice)
		{
		}
		else if(obj.PopupType == PopupDelegate.type.KakaoErrorMessage)
		{
			// 메세지 확인 후 다시 커넥트 데이터부터 시작한다.
			loadingPanel.SetActive(false);
			// Resets the loading state and time scale, then re-registers and starts again from
			// init connect data.
			Managers.Popup.ShowLoading(false);			
			Time.timeScale = 1;
			
			this.setConnectDelegate(Managers.ConnectData);
			Managers.ConnectData.getInitConnectData();
			
			obj.gameObject.SetActive(false);
		}
		else if(obj.PopupType == PopupDelegate.type.NoticeFull)
		{
			obj.gameObject.SetActive(false);
			
			// After the full notice closes, the plain notice opens if it is enabled; the event
			// notice is considered only when the plain notice is off.
			if(!Managers.ConnectData.InitConnect.NoticeEnable)
			{
				if(Managers.ConnectData.InitConnect.EventNoticeEnable)
				{ 
					setPopUpDelegate(Managers.Popup);
				
					Managers.Popup.ShowPopupEventNotice();
				}
			}
			
			if(Managers.ConnectData.InitConnect.NoticeEnable)
			{
				{ 
					setPopUpDelegate(Managers.Popup);
				
					Managers.Popup.ShowPopupNotice();
				}
			}
			
		}
	}
	
	private void hubDelegateEvent(string action)
	{
		if (action.Equals ("saveAccountInfo")
		    || action.Equals ("saveAccountInfoAndClose")) 
		{
				// The hub account is re-read from PlayerPrefs, then the connection is rebuilt and
				// hub auto-login is requested.
				KakaoMyInfo.Instance.setHub (PlayerPrefs.GetString ("hubUserId", string.Empty),
		                            PlayerPrefs.GetString ("hubUserPw", string.Empty),
		                            PlayerPrefs.GetString ("hubNickName", string.Empty));

				Managers.ConnectData.SetConnect (KakaoMyInfo.Instance.myInfo.facebook_id, KakaoMyInfo.Instance.myInfo.hub_id);
				Managers.ConnectData.setHubAutoLogin();
		}
	}

	// 서비스약관
	void Terms() 
	{
		// Opens the terms page in the browser, with the system language appended as the language
		// parameter.
		Application.OpenURL("http://gamehub.example/etc/agree.php?service=R100K&language=" + Managers.Language.GetSystemLanguage());
	}
}
