using UnityEngine;

/// <summary>
/// The game hub's login page in a web view. The page reports each account action with a
/// UnitySendMessage to OnHubMessage: "action" or "action|userId|userPw|nickName".
/// </summary>
public class WebViewForGameHub : MonoBehaviour {

	public delegate void HubDelegate(string action);
	public event HubDelegate hubDelegateEvent;

	public void Login()
	{
		Application.OpenURL("http://hub.game-server.example/login.php");
	}

	// The save actions carry the account; it is kept where MainTitleUIManager reads it back.
	void OnHubMessage(string message)
	{
		string[] parts = message.Split('|');
		string action = parts[0];

		if (action.Equals("saveAccountInfo") || action.Equals("saveAccountInfoAndClose"))
		{
			PlayerPrefs.SetString("hubUserId", parts[1]);
			PlayerPrefs.SetString("hubUserPw", parts[2]);
			PlayerPrefs.SetString("hubNickName", parts[3]);
		}

		if (hubDelegateEvent != null)
			hubDelegateEvent(action);
	}
}
