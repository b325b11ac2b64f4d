/*
 * Covers sign-in on the title: an account loading profile, friends and both rankings in order;
 * login with no account; a hub account with a right and a wrong password; the two terms checks;
 * sign-in error codes and the ranking button; and the message, invite and time requests. Session's
 * account argument becomes SIGNIN_ACCOUNT.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class SignInTests
{
	/// <summary>
	/// The line logged when user data is read, used to tell whether a step led to a user data load.
	/// </summary>
	const string UserDataRead = "log: getUserData getUserData getUserData getUserData";

	[Fact]
	public void SignedInChainLoadsProfileFriendsAndBothRankings()
	{
		using (var session = new Session("u1:Alice:u2"))
		{
			// Ranks are seeded before Boot so the chain reads them: friends ranking holds only
			// friend u2, and world ranking orders u3 at 90 before u2 at 40.
			session.Server.Ranks["u2"] = (JsonObject)JsonNode.Parse("{\"id\":\"u2\",\"score\":40}");
			session.Server.Ranks["u3"] = (JsonObject)JsonNode.Parse("{\"id\":\"u3\",\"score\":90}");
			session.Boot();
			Assert.Equal("u1", KakaoMyInfo.Instance.myInfo.facebook_id);
			Assert.Equal("Alice", KakaoMyInfo.Instance.myInfo.facebookNickname);
			Assert.Equal(new[] { "u2" }, KakaoMyInfo.Instance.friends);
			Assert.Equal(new[] { "u2" }, KakaoLeaderBoard.Instance.friendsRanking.Select(r => r.id));
			Assert.Equal(new[] { "u3", "u2" }, KakaoLeaderBoard.Instance.worldRanking.Select(r => r.id));
			Assert.True(Session.Index("log: SetFriendsRankingData") < Session.Index("log: SetWorldRankingData"));
			Assert.True(Session.Index("log: SetWorldRankingData") < Session.Index("object PlayButton shown"));
			Assert.Contains(session.Server.Logs, l => l.StartsWith("{\"TAG\":\"Login\" ,\"mode\":\"facebook\","));
		}
	}

	[Fact]
	public void FacebookLoginWithoutAnAccountIsCancelledAndLoadsUserDataWithEmptyIds()
	{
		using (var session = new Session().Boot())
		{
			EngineHost.Lines.Clear();
			session.Tap("MainTitle", "OnClickFacebookLogin");
			Assert.True(Session.Saw(UserDataRead));
			Assert.Equal(string.Empty, KakaoMyInfo.Instance.myInfo.facebook_id);
			Assert.False(Managers.KaKao.isUserLogin());
		}
	}

	[Fact]
	public void HubLoginKeepsAHeldAccountAndClearsAWrongPassword()
	{
		using (var session = new Session())
		{
			session.Server.Users["hubuser"] = (JsonObject)JsonNode.Parse(LitJson.JsonMapper.ToJson(new UserDataManager.UserInfo { Jewel = 9 }));
			session.Boot();
			session.Tap("MainTitle", "OnClickHubLogin");
			Assert.True(Session.Saw("open url http://hub.game-server.example/login.php"));
			EngineHost.Lines.Clear();
			session.Tap("MainTitle", "OnHubMessage", "saveAccountInfo|hubuser|hubpass|Runner");
			// The stored nickname gains a Hub prefix.
			Assert.Equal("HubRunner", PlayerPrefs.GetString("hubNickName"));
			Assert.Equal(9, Managers.UserData.Jewel);

			session.Tap("MainTitle", "OnHubMessage", "saveAccountInfo|hubuser|wrong|Runner");
			// The "x" default shows that the keys hold empty strings rather than being absent,
			// since an absent key would return x.
			Assert.Equal(string.Empty, PlayerPrefs.GetString("hubUserId", "x"));
			Assert.Equal(string.Empty, PlayerPrefs.GetString("hubUserPw", "x"));
			Assert.Equal(string.Empty, PlayerPrefs.GetString("hubNickName", "x"));
		}
	}

	[Fact]
	public void TermsNeedBothChecksBeforeBalanceDataLoads()
	{
		using (var session = new Session().Boot())
		{
			EngineHost.Lines.Clear();
			// UserInfomation stays 0 and balance data is not requested until the second check is
			// also set.
			session.Tap("MainTitle", "OnClickCheck1");
			Assert.Equal(0, PlayerPrefs.GetInt("UserInfomation"));
			Assert.False(Session.Saw("log: getBalanceData"));
			session.Tap("MainTitle", "OnClickCheck2");
			Assert.Equal(1, PlayerPrefs.GetInt("UserInfomation"));
			Assert.True(Session.Saw("log: getBalanceData"));
		}
	}

	[Fact]
	public void SignInErrorsAndTheRankingButton()
	{
		using (var session = new Session().Boot())
		{
			// Code 2: back to the connect button, no popup, and no ranking until a login.
			EngineHost.Lines.Clear();
			// Error code 2 on Login is fed straight to the delegate: the connect button returns,
			// no popup shows, and the ranking button starts no game.
			Managers.KaKao.responseErrorDelegate(eKakaoActionType.Login, 2, string.Empty);
			EngineHost.Settle();
			Assert.True(GameObject.Find("ConnectButton").activeSelf);
			Assert.False(Session.Saw("object PopupCommonOk shown"));
			session.Tap("MainTitle", "OnClickGoRanking");
			Assert.False(Session.Saw("label LoadingText: " + Session.Text("MainTitle.GameStart")));

			// Code 5 on LoadGameMe shows the error popup with the code appended, and its OK asks
			// for init connect data before user data.
			Managers.KaKao.responseErrorDelegate(eKakaoActionType.LoadGameMe, 5, string.Empty);
			EngineHost.Settle();
			Assert.True(Session.Saw(Session.Popup("Popup.KakaoErrorMessage", "5")));
			EngineHost.Lines.Clear();
			session.Tap("PopupCommonOk", "OnClickOk");
			Assert.True(Session.Index("log: getInitConnectData") < Session.Index(UserDataRead));

			// After that OK, the ranking button stores isLoginMode 1 and tries the Ranking scene.
			session.Tap("MainTitle", "OnClickGoRanking");
			Assert.Equal(1, PlayerPrefs.GetInt("isLoginMode"));
			Assert.True(Session.Saw("error: Level 'Ranking' (-1) couldn't be loaded because it has not been added to the build settings."));

			EngineHost.Lines.Clear();
			session.Tap("MainTitle", "OnClickClose");
			Assert.True(Session.Saw(UserDataRead));
			session.Tap("MainTitle", "Terms");
			Assert.True(Session.Saw("open url http://gamehub.example/etc/agree.php?service=R100K&language=" + Managers.Language.GetSystemLanguage()));
		}
	}

	[Fact]
	public void MessageInviteAndTimeRequestsAreKept()
	{
		using (var session = new Session().Boot())
		{
			string me = SystemInfo.deviceUniqueIdentifier;
			session.Server.AddMessage(me, "{\"Text\":\"hello\"}");
			session.Server.AddMessage(me, "{\"Text\":\"again\"}");
			Listener listener = Listener.Attach();
			Managers.ConnectData.GetMessageList();
			EngineHost.Settle();
			Assert.Equal(2, KakaoLeaderBoard.Instance.reciveMessages.Count);

			// Opening the first message by its MessageIndex leaves one unread, so the count is 1.
			Managers.ConnectData.OpenMessage("{\"MessageIndex\":" + KakaoLeaderBoard.Instance.reciveMessages[0]["MessageIndex"].AsInt + "}");
			EngineHost.Settle();
			Managers.ConnectData.GetTimeAndMessageCount();
			EngineHost.Settle();
			Assert.Equal(1, KakaoMyInfo.Instance.messageCount);
			Managers.ConnectData.OpenAllMessage();
			// After all messages are opened and the invite is saved, the count is 0 and the invite
			// count 1; server time must fall within the minute before the server clock.
			Managers.ConnectData.SetEventInvite40("{\"invite\":1}");
			EngineHost.Settle();
			Managers.ConnectData.GetTimeAndMessageCount();
			Managers.ConnectData.GetInviteCount("{\"id\":\"\"}");
			Managers.ConnectData.SetServerTimeData();
			EngineHost.Settle();
			Assert.Equal(0, KakaoMyInfo.Instance.messageCount);
			Assert.Equal(1, KakaoMyInfo.Instance.inviteCount);
			Assert.InRange(KakaoMyInfo.Instance.serverTime, session.Server.Clock - 60, session.Server.Clock);
			// Every request reports 401 except the invite event, which reports 5102.
			Assert.Equal(new[] { "GetInviteCount 401", "GetMessageList 401", "GetTimeAndMessageCount 401", "GetTimeAndMessageCount 401",
				"OpenAllMessage 401", "OpenMessage 401", "SaveInvite40Event 5102", "SetServerTimeData 401" }, listener.Results.OrderBy(r => r, StringComparer.Ordinal));

			using (var proxy = new TamperingProxy(session.Server.Url))
			{
				// The proxy zeroes the check value, so the same request now reports error 431.
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", proxy.Url);
				listener.Results.Clear();
				Managers.ConnectData.GetTimeAndMessageCount();
				EngineHost.Settle();
				Assert.Equal(new[] { "GetTimeAndMessageCount error 431" }, listener.Results);
			}
		}
	}
}
