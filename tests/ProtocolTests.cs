/*
 * Exercises ConnectDataManager's requests against answers with a spoiled checksum, a server clock
 * that disagrees with the device, and the field layout of each log record. A Listener gathers the
 * sendMode and state pairs reported back. The requests run in the background and finish in no
 * fixed order, so the results are sorted before comparing.
 */
using System;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class ProtocolTests
{
	[Fact]
	public void AnswersWithAWrongChecksumAreRefused()
	{
		using (var session = new Session().Boot())
		using (var proxy = new TamperingProxy(session.Server.Url))
		{
			// The user data is saved to the real server before the proxy is switched in, so only
			// the three reads below pass through the proxy.
			Managers.ConnectData.setUserData();
			EngineHost.Settle();
			Listener listener = Listener.Attach();
			// WWW reads GAME_SERVER_URL again for each new request, so every request made after
			// this line reaches the proxy, which turns each check value into "0".
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", proxy.Url);
			Managers.ConnectData.getBalanceData();
			Managers.ConnectData.getUserData(string.Empty, string.Empty);
			Managers.ConnectData.getInitConnectData();
			EngineHost.Settle();
			Assert.Equal(new[] { "GetConData error 531", "ReadBalanceData error 231", "ReadUserData error 431" }, listener.Results.OrderBy(r => r));
		}
	}

	[Fact]
	public void ServerTimeErrorIsReportedAs1133WithTheTimePopup()
	{
		using (var session = new Session().Boot())
		{
			Listener listener = Listener.Attach();
			// The offset is set after Boot, so boot runs with matching clocks and only the two
			// reads below meet the skewed time.
			session.Server.ClockOffset = 120;
			Managers.ConnectData.getBalanceSubData();
			Managers.ConnectData.getUserData(string.Empty, string.Empty);
			EngineHost.Settle();
			Assert.Equal(new[] { "ReadBalanceDataSub error 1133", "ReadUserData error 1133" }, listener.Results.OrderBy(r => r));
			Assert.True(Session.Saw(Session.Popup("Popup.NetworkTimeError")));
		}
	}

	[Fact]
	public void EachLogFormatReachesTheLogServerAsJson()
	{
		// Each case pairs a tag with its arguments and the expected JSON property names in order;
		// an unknown tag such as SomethingElse is expected to yield only TAG and TIME.
		var cases = new (string tag, string[] args, string fields)[] {
			("ReviveOK", new[] { "3" }, "TAG Count TIME"),
			("MainGame", new[] { "1" }, "TAG result TIME"),
			("FreeCharge_Tnk", new[] { "30" }, "TAG point TIME"),
			("selectWeapon", new[] { "2" }, "TAG index TIME"),
			("Login", new[] { "facebook" }, "TAG mode TIME"),
			("RankingItemShop", new[] { "1", "coin" }, "TAG index mode TIME"),
			("upgradeCharacter", new[] { "1", "2" }, "TAG type currentLevel TIME"),
			("MissionReward", new[] { "1", "2", "3" }, "TAG type index amount TIME"),
			("LevelUpReward", new[] { "5", "1", "2", "3" }, "TAG level type index amount TIME"),
			("LevelUpRelease", new[] { "5", "1", "2" }, "TAG level type index TIME"),
			("ShopBuyJewel", new[] { "1", "55", "5500" }, "TAG index item price TIME"),
			("inviteManager_reset", new[] { "100" }, "TAG resetTime TIME"),
			("inviteManager", new[] { "4" }, "TAG inviteNumber TIME"),
			("NormalPick", new string[0], "TAG TIME"),
			("PremiumPick", new[] { "1", "2", "3" }, "TAG type index amount TIME"),
			("selectSummoner", new[] { "6", "2" }, "TAG type grade TIME"),
			("Tutorial", new string[0], "TAG TIME"),
			("SomethingElse", new string[0], "TAG TIME"),
		};
		using (var session = new Session().Boot())
		{
			session.Server.Logs.Clear();
			foreach (var c in cases) Managers.ConnectData.SendLog(c.tag, c.args);
			EngineHost.Settle();
			Assert.Equal(cases.Length, session.Server.Logs.Count);
			foreach (var c in cases)
			{
				// Single demands exactly one log per tag, so a duplicated or lost send fails here;
				// the arguments must be the properties right after TAG, in order.
				JsonElement log = session.Server.Logs.Select(l => JsonDocument.Parse(l).RootElement).Single(l => l.GetProperty("TAG").GetString() == c.tag);
				Assert.Equal(c.fields, string.Join(" ", log.EnumerateObject().Select(p => p.Name)));
				Assert.Equal(c.args, log.EnumerateObject().Skip(1).Take(c.args.Length).Select(p => p.Value.ToString()));
			}
		}
	}
}
