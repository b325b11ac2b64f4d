/*
 * Holds the push device token passed to SetDeviceToken, marks push access on once a token arrives,
 * and persists across scene loads.
 */
using UnityEngine;

public class PushManager : MonoBehaviour{
	string m_DeviceToken;
	public string GetDeviceToken{
		get{ return m_DeviceToken; }
	}

	// 원격알림 On/Off
	bool m_AccessPush = false;
	public bool GetAccessPush{
		get{ return m_AccessPush; }
	}

	public void SetDeviceToken( string deviceToken ){
		Debug.Log ( "SetDeviceToken = " + deviceToken);

		m_DeviceToken = deviceToken;

		m_AccessPush = true;
	}

	void Start(){
		DontDestroyOnLoad ( gameObject );
	}
}
