/*
 * Checks the title start-up chain against the local server. It covers the order of the steps for a
 * new guest and a returning player's daily reward. It also covers where the chain stops on a
 * skewed clock, an older client version, refused balance data or a silent server, and that a
 * failed popup info request does not stop it.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using LitJson;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void StartUpChainRunsInOrderForANewGuest()
	{
		using (var session = new Session().Boot())
		{
			string[] steps = { "log: getInitConnectData", "log: SetPushToken!!!", "log: GetPopup_info", "log: getBalanceData",
				"log: getBalanceSubData", "label LoadingText: " + Session.Text("MainTitle.Connecting"), "object ConnectButton shown",
				"log: getUserData getUserData getUserData getUserData", "object PlayButton shown",
				"label PopupNotice: http://notice.example/r100g/notice.png", "label PopupBanner: http://notice.example/r100g/banner.png" };
			// Index gives -1 for a line never seen, so two checks are needed: no -1, and the
			// indexes already in order.
			int[] at = steps.Select(Session.Index).ToArray();
			Assert.DoesNotContain(-1, at);
			Assert.Equal(at.OrderBy(i => i), at);
			Assert.Equal(GCM.GetRegistrationId(), session.Server.Tokens[SystemInfo.deviceUniqueIdentifier]);
			Assert.Contains(session.Server.Logs, l => l.StartsWith("{\"TAG\":\"Login\" ,\"mode\":\"\","));
			Assert.False(Session.Saw("object Attendance shown"));

			session.Tap("MainTitle", "OnClickGuestLogin");
			// A guest login stores isLoginMode 0; the -1 default tells a stored 0 from an absent
			// key.
			Assert.Equal(0, PlayerPrefs.GetInt("isLoginMode", -1));
			Assert.True(Session.Index("label LoadingText: " + Session.Text("MainTitle.GameStart")) < Session.Index("error: Level 'Loading' (-1) couldn't be loaded because it has not been added to the build settings."));
		}
	}

	[Fact]
	public void ReturningPlayerGetsTheDailyRewardAndAttendance()
	{
		using (var session = new Session())
		{
			// A user stored under this device id is loaded at boot: 7 jewels, the reward popup,
			// DailyReward_flag cleared and attendance at 1.
			session.Server.Users[SystemInfo.deviceUniqueIdentifier] = (JsonObject)JsonNode.Parse(JsonMapper.ToJson(new UserDataManager.UserInfo { Jewel = 7 }));
			session.Boot();
			Assert.Equal(7, Managers.UserData.Jewel);
			Assert.True(Session.Saw("object PopupCommonOk shown"));
			Assert.False(Managers.UserData.UserInfor.DailyReward_flag);
			Assert.True(Session.Saw("object Attendance shown"));
			Assert.True(Session.Saw("label Attendance: 1"));
		}
	}

	[Fact]
	public void DeviceClockOffByMoreThanHalfAnHourStopsWithTimeSyncError()
	{
		using (var session = new Session())
		{
			// An offset of 1900, over half an hour, stops the chain before GetPopup_info.
			session.Server.ClockOffset = 1900;
			session.Boot();
			Assert.True(Session.Saw(Session.Popup("Popup.TimeSyncError")));
			Assert.False(Session.Saw("log: GetPopup_info"));
		}
	}

	[Fact]
	public void OlderClientVersionShowsUpdateAndStops()
	{
		using (var session = new Session())
		{
			// A newer server version stops the chain with the update popup.
			session.Server.Connect["CurrentVersion"] = "1.0.1";
			session.Boot();
			Assert.True(Session.Saw(Session.Popup("Popup.Update")));
			Assert.False(Session.Saw("log: GetPopup_info"));
		}
	}

	[Fact]
	public void VersionsCompareAsNumbers()
	{
		using (var session = new Session())
		{
			// 1.00.0 must not count as newer, because the parts compare as numbers and 00 is 0.
			session.Server.Connect["CurrentVersion"] = "1.00.0";
			session.Boot();
			Assert.True(Session.Saw("log: GetPopup_info"));
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RefusedBalanceDataShowsDataNetworkError(bool sub)
	{
		using (var session = new Session())
		{
			// Clearing either balance set on the server makes its read fail with the data network
			// error popup.
			if (sub) session.Server.BalanceSub = null; else session.Server.Balance = null;
			session.Boot();
			Assert.True(Session.Saw(Session.Popup("Popup.DataNetworkError")));
		}
	}

	[Fact]
	public void ServerThatDoesNotAnswerShowsDataNetworkError()
	{
		using (var session = new Session())
		{
			session.Server.Stop();
			session.Boot();
			Assert.True(Session.Saw(Session.Popup("Popup.DataNetworkError")));
			Assert.False(Session.Saw("log: GetPopup_info"));
		}
	}

	[Fact]
	public void FailedPopupInfoStillLoadsBalanceData()
	{
		using (var session = new Session())
		{
			PlayerPrefs.SetInt("GameIntro", 1);
			Application.LoadLevel(Layouts.FirstScene);
			// Single frames around the switch confine the failing address to one frame; the chain
			// then logs an error yet still reaches balance data and the play button with no error
			// popup.
			Session.RunUntil("log: getInitConnectData");
			EngineHost.Frame();
			// The popup server is down just as the chain asks it.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
			EngineHost.Frame();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", session.Server.Url);
			EngineHost.Settle();
			Assert.Contains(EngineHost.Lines, l => l.StartsWith("log: error "));
			Assert.True(Session.Index("log: GetPopup_info") < Session.Index("log: getBalanceData"));
			Assert.True(Session.Saw("object PlayButton shown"));
			Assert.False(Session.Saw(Session.Popup("Popup.DataNetworkError")));
		}
	}
}
