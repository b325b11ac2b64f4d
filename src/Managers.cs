/*
 * Gathers the game's manager components from one persistent GameObject and exposes them through
 * static properties, so any script can reach them as Managers.UserData, Managers.Audio and so on.
 * Awake fills the statics and loads the shared popup scene. Start looks up the popup manager and
 * applies the device language. Update and OnApplicationPause turn the Android back key and app
 * pausing into popups.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (GameBalanceDataManager))]
[RequireComponent (typeof (LanguageManager))]
[RequireComponent (typeof (UserDataManager))]
[RequireComponent (typeof (ConnectDataManager))]
[RequireComponent (typeof (PaymentManager))]
[RequireComponent (typeof (AudioManager))]
public class Managers : MonoBehaviour {
	
	static UserDataManager userDataManager;
	public static UserDataManager UserData { get { return userDataManager; } }
	
	static AudioManager audioManager;
	public static AudioManager Audio { get { return audioManager; } }
	
	static GameBalanceDataManager gameBalanceDataManager;
	public static GameBalanceDataManager Balance { get { return gameBalanceDataManager; } }
	
	static LanguageManager languageManager;
	public static LanguageManager Language { get { return languageManager; } }

	static KakaoManager kakaoManager;
	public static KakaoManager KaKao { get { return kakaoManager; } }

	static ConnectDataManager connectDataManager;
	public static ConnectDataManager ConnectData { get { return connectDataManager; } }
	
	static PopupManager popupManager;
	public static PopupManager Popup { get { return popupManager; } }
	
	static PaymentManager paymentManager;
	public static PaymentManager Payment { get { return paymentManager; } }

	// tstore
	static TstoreAndroidBridge tstoreAndroidBridgeManager;
	public static TstoreAndroidBridge TstorePayment { get { return tstoreAndroidBridgeManager; } }
	
	void Awake()
	{
		audioManager = GetComponent<AudioManager>();
		userDataManager = GetComponent<UserDataManager>();
		gameBalanceDataManager = GetComponent<GameBalanceDataManager>();
		languageManager = GetComponent<LanguageManager>();
		kakaoManager = GetComponent<KakaoManager>();
		connectDataManager = GetComponent<ConnectDataManager>();
		paymentManager = GetComponent<PaymentManager>();

		if( Constants.CURRENT_MARKET == StoreMarket.TSTORE_ANDROID ) {
			// The store bridge is added at runtime only for that market, so TstorePayment stays
			// null in every other build.
			tstoreAndroidBridgeManager = gameObject.AddComponent<TstoreAndroidBridge>();
		}		

		// Because popupManager is static, a later Managers instance created after a scene reload
		// finds it already set and does not load the popup scene a second time.
		if(popupManager == null) Application.LoadLevelAdditive("Common Popup");
		Screen.fullScreen = true;
		DontDestroyOnLoad (gameObject);
	}
	
	void Start()
	{
		// The popup object comes from the scene loaded in Awake and is found by its GameObject
		// name.
		if(popupManager == null) popupManager = GameObject.Find("UI_common_pop_up").GetComponent<PopupManager>();
		else{}
		
		string systemLanguage = languageManager.GetSystemLanguage();
		if(languageManager.IsLanguageSupported(systemLanguage)){
			languageManager.ChangeLanguage(systemLanguage);	
		}
		else{}
		

	StartCoroutine( ForceToSpeaker() );
	}

	void Update()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			// On Android the back key asks to quit from every scene except MainGame and
			// GameTutorial, where this class ignores it.
			if( !(Application.loadedLevelName.Equals("MainGame")) && !Application.loadedLevelName.Equals("GameTutorial")) {

				if(Input.GetKeyDown(KeyCode.Escape))	popupManager.ShowPopupCommonOkCancel_Quit( );
			}
		}
	}


	float total = 0;

	private IEnumerator ForceToSpeaker(){

		yield return null;
		while(true ) {
			
			total += Time.smoothDeltaTime;
			
			if(total >= 1f) {
				total = 0;
			}
			yield return null;
		}
	}

	void OnApplicationPause(bool pause) {

		// Unity calls this on both pausing and resuming; the null checks cover a call before Awake
		// and Start have filled the statics.
		if ( UserData != null && Popup != null ) {
			if ( UserData.IsGameLoad == false ) {
				Popup.ShowPopupCommonOk( PopupCommonOk.CommonType.invalidGame );
			}
		}
	}
}
