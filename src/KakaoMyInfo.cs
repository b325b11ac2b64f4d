using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

/// <summary>
/// The player's accounts (social and hub), country, friends and what the message server said.
/// </summary>
public class KakaoMyInfo {

	static KakaoMyInfo instance;
	public static KakaoMyInfo Instance {
		get {
			if (instance == null)
				instance = new KakaoMyInfo();
			return instance;
		}
	}

	public class MyInfo {
		public string facebook_id = string.Empty;
		public string facebookNickname = string.Empty;
		public string hub_id = string.Empty;
		public string hub_pwd = string.Empty;
		public string hubNickname = string.Empty;
		public string country = string.Empty;
	}

	public MyInfo myInfo = new MyInfo();

	// Social ids of the signed-in player's friends.
	public List<string> friends = new List<string>();

	public int inviteCount;
	public double serverTime;
	public int messageCount;

	public void setHub(string id, string pw, string nickname)
	{
		myInfo.hub_id = id;
		myInfo.hub_pwd = pw;
		myInfo.hubNickname = nickname;
	}

	public void setCountry(string code)
	{
		myInfo.country = code;
	}

	// {"InviteCount":n}
	public void setInviteCount(string json)
	{
		inviteCount = JSON.Parse(json)["InviteCount"].AsInt;
	}

	// {"time":t} from the rank server, or {"ServerTime":t,"MessageCount":n} from the message server.
	public void setServerTimeData(string json)
	{
		JSONNode root = JSON.Parse(json);
		if (root["time"] != null)
			serverTime = double.Parse(root["time"].Value, CultureInfo.InvariantCulture);
		if (root["ServerTime"] != null)
			serverTime = double.Parse(root["ServerTime"].Value, CultureInfo.InvariantCulture);
		if (root["MessageCount"] != null)
			messageCount = root["MessageCount"].AsInt;
	}
}
