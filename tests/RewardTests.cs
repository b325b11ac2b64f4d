/*
 * Covers rewards and small components: free-charge points becoming saved jewels with a retry after
 * a failed save, the summoner slot's sprites, name colour and selection event, the tutorial's
 * steps and next scene, and the push manager's device token. Every test except the last boots a
 * Session against the local server.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardTests
{
	[Fact]
	public void TnkWithdrawnPointsBecomeSavedJewelsAndAFailedSaveIsRetried()
	{
		using (var session = new Session().Boot())
		{
			ShopMainManager shop = Layouts.OpenShop();
			session.Tap("Shop", "OnClickFreeChargeTab");
			Assert.True(shop.shopRootList[2].activeSelf);
			int jewels = Managers.UserData.Jewel;
			session.Tap("TnkManager", "ReturnTnkWithdrawPoints", "30");
			Assert.Equal(jewels + 30, Managers.UserData.Jewel);
			// SaveHistory is keyed by device id, and its last entry names the latest save, here
			// the reward of 30 points.
			Assert.Equal("FreeCharge_Tnk_30", session.Server.SaveHistory[SystemInfo.deviceUniqueIdentifier].Last());
			Assert.True(Session.Saw(Session.Popup("Popup.TnkReward", "30")));

			// At this address the save of 20 points fails and the retry popup shows; the server
			// URL is restored before OK, so the retried save reaches the server.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
			session.Tap("TnkManager", "ReturnTnkWithdrawPoints", "20");
			Assert.True(Session.Saw("label PopupCommonOkCancel: " + Session.Text("Popup.RetryNetwork")));
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", session.Server.Url);
			session.Tap("PopupCommonOkCancel", "OnClickOk");
			Assert.Equal("FreeCharge_Tnk_20", session.Server.SaveHistory[SystemInfo.deviceUniqueIdentifier].Last());
			// The stored user holds jewels + 50, the 30 and the 20 together, so the retried reward
			// was saved exactly once.
			Assert.Contains("\"Jewel\":" + (jewels + 50), session.Server.Users[SystemInfo.deviceUniqueIdentifier].ToJsonString());

			session.Tap("TnkManager", "ReturnTnkQueryPoint", "1500");
			// Point labels use thousands separators, so 1500 shows as "1,500", and zero still
			// shows "0".
			Assert.Equal("1,500", shop.shopRootList[2].GetComponent<TnkManager>().pointLabel.text);
			session.Tap("TnkManager", "ReturnTnkQueryPoint", "0");
			Assert.Equal("0", shop.shopRootList[2].GetComponent<TnkManager>().pointLabel.text);

			// The open shop spends the rewarded jewels and keeps them in the save.
			session.Tap("Shop", "OnClickCoinTab");
			session.Tap("ShopCoin", "OnClickTier", "0");
			session.Tap("PopupCommonOkCancel", "OnClickOk");
			// Tier 0 costs 10 jewels, as the shop tests show, so jewels + 50 - 10 leaves jewels +
			// 40.
			Assert.Equal(jewels + 40, shop.Jewel);
			Assert.Contains("\"Jewel\":" + (jewels + 40), session.Server.Users[SystemInfo.deviceUniqueIdentifier].ToJsonString());
		}
	}

	[Fact]
	public void SummonerSlotShowsOwnershipAndReportsItsIndexToOneSubscriber()
	{
		using (var session = new Session().Boot())
		{
			SummonController slot = Layouts.Widget<SummonController>("Slot");
			slot.imgSummon = Layouts.Widget<UISprite>("SlotImage");
			slot.imgGrade = Layouts.Widget<UISprite>("SlotGrade");
			slot.imgBg = Layouts.Widget<UISprite>("SlotBg");
			slot.imgCloud = Layouts.Widget<UISprite>("SlotCloud");
			slot.lblName = Layouts.Widget<UILabel>("SlotName");
			slot.fxSelected = new GameObject("SlotSelected");

			slot.SetSummonData(new GameBalanceDataManager.Summoner { Type = 3, Grade = 2, Index = 7 }, "Owl", 1);
			// The last argument of SetSummonData acts as a state: 1 shows plain sprites and a dark
			// name, 0 hides the image, and 2 lights the selection effect, the _on sprites and a
			// blue name.
			Assert.Equal(new[] { "summon3_2", "grade_2", "bird_bg", "cloud" }, new[] { slot.imgSummon, slot.imgGrade, slot.imgBg, slot.imgCloud }.Select(s => s.spriteName));
			Assert.Equal("[3d2a1a]Owl[-]", slot.lblName.text);
			Assert.False(slot.fxSelected.activeSelf);

			slot.SetSummonData(new GameBalanceDataManager.Summoner { Type = 3, Grade = 2, Index = 7 }, "Owl", 0);
			Assert.False(slot.imgSummon.gameObject.activeSelf);

			slot.SetSummonData(new GameBalanceDataManager.Summoner { Type = 3, Grade = 2, Index = 7 }, "Owl", 2);
			Assert.True(slot.imgSummon.gameObject.activeSelf && slot.fxSelected.activeSelf);
			Assert.Equal(new[] { "bird_bg_on", "cloud_on", "[345aa8]Owl[-]" }, new[] { slot.imgBg.spriteName, slot.imgCloud.spriteName, slot.lblName.text });

			var prime = new GameBalanceDataManager.Summoner { Type = 6, Grade = 1, Index = 9 };
			slot.SetSummonData(prime, "Prime", 1);
			Assert.Equal("prime_bg", slot.imgBg.spriteName);
			UserDataManager.UserInfo user = Managers.UserData.UserInfor;
			// Type 6 in state 1 shows prime_bg until every list entry is 1 except the Lion slot;
			// then the same call shows prime_bg_on. The list is changed on a copy and written back
			// through UserInfor.
			for (int i = 0; i < user.SummonList.Length; i++) user.SummonList[i] = i == (int)Summon.Lion ? 0 : 1;
			Managers.UserData.UserInfor = user;
			slot.SetSummonData(prime, "Prime", 1);
			Assert.Equal("prime_bg_on", slot.imgBg.spriteName);
			slot.SetSummonData(prime, "Prime", 2);
			Assert.Equal("prime_bg_select", slot.imgBg.spriteName);

			int first = -1, second = -1;
			slot.OnSelectSummoner += i => first = i;
			slot.OnSelectSummoner += i => second = i;
			// Both handlers are added, yet only the first receives index 9 and the second stays
			// -1.
			session.Tap("Slot", "OnClickSummoner");
			Assert.Equal(9, first);
			Assert.Equal(-1, second);
		}
	}

	[Fact]
	public void TutorialSetsUpTheCharacterStepsOnTapsThenGoesToLoadingFirstAndRankingLater()
	{
		using (var session = new Session().Boot())
		{
			Managers.UserData.CurrentCharacter = 1;
			// The tutorial runs twice: the first finish tries Loading and the second tries
			// Ranking, and each load fails because that scene is not in the build.
			for (int time = 0; time < 2; time++)
			{
				Application.LoadLevel("GameTutorial");
				EngineHost.Settle();
				MainCharacter character = UnityEngine.Object.FindObjectOfType<MainCharacter>();
				Assert.Equal(2, character.CharacterLevel);
				Assert.Equal(Managers.Balance.WeaponDamage.WeaponInitDamageList[0], character.WeaponDamage);
				Assert.Equal(MainCharacter.CharacterState.CharacterIntro, character.characterState);
				Assert.True(Session.Saw("button JumpButton: disabled"));
				foreach (int step in new[] { 1, 2, 3 })
				{
					Assert.True(Session.Saw("label GameUITutorial(Clone): " + Session.Text("Tutorial.Step" + step)));
					session.Tap("GameUITutorial(Clone)", "OnClickNext");
				}
				Assert.Equal(1, PlayerPrefs.GetInt("GameUITutorial"));
				Assert.True(Session.Saw("error: Level '" + (time == 0 ? "Loading" : "Ranking") + "' (-1) couldn't be loaded because it has not been added to the build settings."));
				EngineHost.Lines.Clear();
			}
		}
	}

	[Fact]
	public void PushManagerKeepsTheDeviceTokenAndTurnsPushOn()
	{
		EngineHost.Reset();
		PushManager push = Layouts.Widget<PushManager>("PushManager");
		Assert.False(push.GetAccessPush);
		// SendMessage delivers the token as its string argument, and push access turns on from
		// false.
		push.SendMessage("SetDeviceToken", "abc");
		Assert.Equal("abc", push.GetDeviceToken);
		Assert.True(push.GetAccessPush);
	}
}
