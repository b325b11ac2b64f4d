using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Facebook;

/// <summary>
/// Social login and rankings for the title. Each action answers once, through
/// responseCompleteDelegate (or responseErrorDelegate), which setKaKaoManagerDelegate sets.
/// </summary>
public class KakaoManager : MonoBehaviour {

	[HideInInspector]
	public delegate void ResponseCompleteDelegate(eKakaoActionType type, string response);
	[HideInInspector]
	public delegate void ResponseErrorDelegate(eKakaoActionType type, int errorCode, string response);

	public ResponseCompleteDelegate responseCompleteDelegate;
	public ResponseErrorDelegate responseErrorDelegate;

	// Only the newest ranking action may answer.
	int rankingRequest;

	public void FacebookInit()
	{
		FB.Init(() => ResponseComplete(eKakaoActionType.IsUserLogin, string.Empty));
	}

	public bool isUserLogin()
	{
		return FB.IsLoggedIn;
	}

	// The result arrives as the text "True" or "False".
	public void ActionLogin()
	{
		FB.Login((bool result) => ResponseComplete(eKakaoActionType.Login, result.ToString()));
	}

	public void ActionLoadGameMe()
	{
		FB.Me((string id, string name) => {
			KakaoMyInfo.Instance.myInfo.facebook_id = id;
			KakaoMyInfo.Instance.myInfo.facebookNickname = name;
			ResponseComplete(eKakaoActionType.LoadGameMe, id);
		});
	}

	public void ActionLoadGameFriends()
	{
		FB.Friends((List<string> friends) => {
			KakaoMyInfo.Instance.friends = friends;
			ResponseComplete(eKakaoActionType.LoadGameFriends, friends.Count.ToString());
		});
	}

	public void ActionFriendsRankingData()
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["id"] = KakaoMyInfo.Instance.myInfo.facebook_id;
		body["friends"] = KakaoMyInfo.Instance.friends;

		int count = KakaoLeaderBoard.Instance.friendsRankingCount;
		Managers.ConnectData.SetFriendsRankingData(JsonMapper.ToJson(body));
		StartCoroutine(WaitRanking(eKakaoActionType.FriendsRankingData, count, ++rankingRequest));
	}

	public void ActionWorldRankingData()
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["id"] = KakaoMyInfo.Instance.myInfo.facebook_id;

		int count = KakaoLeaderBoard.Instance.worldRankingCount;
		Managers.ConnectData.SetWorldRankingData(JsonMapper.ToJson(body));
		StartCoroutine(WaitRanking(eKakaoActionType.WorldRankingData, count, ++rankingRequest));
	}

	/// <summary>
	/// DataStream hands the ranking answer to KakaoLeaderBoard; ConnectDataManager's events belong to
	/// the title, so this waits until the board has counted one more answer. A failed request is
	/// reported by ConnectDataManager, and the next ranking action ends this wait.
	/// </summary>
	IEnumerator WaitRanking(eKakaoActionType type, int count, int request)
	{
		KakaoLeaderBoard board = KakaoLeaderBoard.Instance;
		bool friends = type == eKakaoActionType.FriendsRankingData;
		while ((friends ? board.friendsRankingCount : board.worldRankingCount) == count)
		{
			if (request != rankingRequest)
				yield break;
			yield return null;
		}
		if (request == rankingRequest)
			ResponseComplete(type, friends ? board.friendsRankingText : board.worldRankingText);
	}

	void ResponseComplete(eKakaoActionType type, string response)
	{
		if (responseCompleteDelegate != null)
			responseCompleteDelegate(type, response);
	}
}
