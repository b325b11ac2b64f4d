/*
 * Tests the shop with 100 starting jewels. A coin pack is bought with jewels and rolled back when
 * its save fails. Jewel packs go through billing and are tried unpaid, paid, refused and
 * unanswered. A store bridge relays receipts and errors. The checks read user state, the server's
 * saves, receipts and logs, and the recorded labels and popups.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShopTests
{
	static string Me { get { return SystemInfo.deviceUniqueIdentifier; } }

	/// <summary>The title, then the shop opened as the lobby would, with 100 jewels.</summary>
	static ShopMainManager OpenShop()
	{
		// Jewel is set before the shop opens, so its Jewel label shows 100.
		Managers.UserData.Jewel = 100;
		ShopMainManager shop = Layouts.OpenShop();
		EngineHost.Settle();
		return shop;
	}

	[Fact]
	public void CoinPackCostsJewelsAndIsRolledBackWhenTheSaveFails()
	{
		using (var session = new Session().Boot())
		{
			ShopMainManager shop = OpenShop();
			Assert.True(Session.Saw("label Jewel: 100"));
			Assert.True(Session.Saw("label JewelBase1: 55"));
			Assert.True(Session.Saw("label JewelPrice1: $4.99"));
			Assert.True(Session.Saw("label CoinPrice5: 600"));
			Assert.True(Session.Saw("label TabName2: Coin"));
			session.Tap("Shop", "OnClickCoinTab");
			Assert.True(shop.shopRootList[1].activeSelf);
			Assert.False(shop.shopRootList[0].activeSelf);

			session.Tap("ShopCoin", "OnClickTier", "0");
			Assert.True(Session.Saw("label PopupCommonOkCancel: Buy 5000 coins for 10 jewels?"));
			session.Tap("PopupCommonOkCancel", "OnClickOk");
			Assert.Equal(5000, Managers.UserData.Coin);
			Assert.Equal(90, Managers.UserData.Jewel);
			// The save names the same purchase as the log record below: item 5000, price 10 and
			// index 0.
			Assert.Equal("ShopBuyCoin_5000_10_0", session.Server.SaveHistory[Me].Last());
			Assert.Contains(session.Server.Logs, l => l.StartsWith("{\"TAG\":\"ShopBuyCoin\" ,\"index\":0 ,\"item\":5000 ,\"price\":10,"));

			// A save the server refuses, then one it does not answer.
			session.Server.SaveError = "DB_ERROR";
			// First the server refuses the save, then it is stopped so nothing answers; both times
			// coins stay 5000, jewels stay 90 and the data network error popup shows.
			foreach (bool stopped in new[] { false, true })
			{
				if (stopped) session.Server.Stop();
				EngineHost.Lines.Clear();
				session.Tap("ShopCoin", "OnClickTier", "0");
				session.Tap("PopupCommonOkCancel", "OnClickOk");
				Assert.Equal(5000, Managers.UserData.Coin);
				Assert.Equal(90, Managers.UserData.Jewel);
				Assert.True(Session.Saw(Session.Popup("Popup.DataNetworkError")));
			}

			bool notEnough = false;
			shop.onNotEnoughJewelDelegate = () => notEnough = true;
			// With 90 jewels, tier 5 calls the not-enough-jewel delegate instead of asking to buy.
			session.Tap("ShopCoin", "OnClickTier", "5");
			Assert.True(notEnough);
		}
	}

	[Fact]
	public void JewelPackUnpaidGrantsNothing()
	{
		using (var session = new Session().Boot())
		{
			OpenShop();
			session.Tap("ShopJewel", "OnClickTier", "1");
			// Billing reports the pack as unpaid, so the error popup shows, jewels stay 100 and
			// the server records no save for this device.
			Assert.True(Session.Saw("billing: purchase com.rentanix.r100g.55 failed: unpaid"));
			Assert.True(Session.Saw(Session.Popup("Popup.IapNetworkError")));
			Assert.Equal(100, Managers.UserData.Jewel);
			Assert.False(session.Server.SaveHistory.ContainsKey(Me));
		}
	}

	[Fact]
	public void PaidJewelPackIsCheckedGrantedSavedAndLogged()
	{
		using (var session = new Session().Boot())
		{
			OpenShop();
			GooglePurchase bought = null;
			GoogleIABManager.purchaseSucceededEvent += p => bought = p;
			GoogleIAB.answersPaid = true;
			session.Tap("ShopJewel", "OnClickTier", "1");
			// The receipt check stores the order id; the pack adds 55 jewels, taking 100 to 155,
			// and tickets end at 6.
			Assert.Contains(bought.orderId, session.Server.Receipts);
			Assert.Equal(155, Managers.UserData.Jewel);
			Assert.Equal(6, Managers.UserData.Ticket);
			Assert.Contains("\"Jewel\":155", session.Server.Users[Me].ToJsonString());
			Assert.Contains(session.Server.Logs, l => l.StartsWith("{\"TAG\":\"ShopBuyJewel\" ,\"index\":1 ,\"item\":55 ,"));

		}
	}

	[Fact]
	public void UnansweredOrRefusedReceiptCheckAsksToRetryAndOkSendsItAgain()
	{
		using (var session = new Session().Boot())
		{
			OpenShop();
			GoogleIAB.answersPaid = true;
			string retry = "label PopupCommonOkCancel: " + Session.Text("Popup.RetryPurchase");
			// Requests fail at this address, so the receipt check goes unanswered and the retry
			// popup shows.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
			session.Tap("ShopJewel", "OnClickTier", "1");
			Assert.True(Session.Saw(retry));

			// The server holds the order as validated already: refused.
			session.Server.Receipts.Add("GPA.0001");
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", session.Server.Url);
			EngineHost.Lines.Clear();
			// Because GPA.0001 is held already, the resent check is refused and the retry popup
			// shows again with jewels at 100; once Receipts is cleared, the next OK grants the
			// pack.
			session.Tap("PopupCommonOkCancel", "OnClickOk");
			Assert.True(Session.Saw(retry));
			Assert.Equal(100, Managers.UserData.Jewel);

			session.Server.Receipts.Clear();
			session.Tap("PopupCommonOkCancel", "OnClickOk");
			Assert.Equal(155, Managers.UserData.Jewel);
			Assert.Equal(6, Managers.UserData.Ticket);
		}
	}

	[Fact]
	public void TstoreBridgeSendsReceiptsRelaysErrorsAndItsPaymentRequestIsUnpaid()
	{
		using (var session = new Session().Boot())
		{
			// What Managers and ConnectDataManager do in T store builds.
			TstoreAndroidBridge bridge = GameObject.Find("Managers").AddComponent<TstoreAndroidBridge>();
			// setConnectDelegate is not public, so reflection calls it with the bridge as its
			// argument.
			typeof(ConnectDelegate).GetMethod("setConnectDelegate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Managers.ConnectData, new object[] { bridge });
			EngineHost.Frame();
			Listener listener = Listener.Attach();

			session.Tap("Managers", "PurchaseComplete", "{\"Signdata\":\"sig\",\"ProductId\":\"0910010238\",\"Txid\":\"TX1\"}");
			Assert.Contains("TX1", session.Server.Receipts);
			session.Tap("Managers", "PurchaseError", "1000");
			// A completed purchase is reported with its product id and state 101, and an error
			// with its code and state 1.
			Assert.Equal(new[] { "0910010238 iap 101", "1000 iap error 1" }, listener.Results);

			// CallPaymentRequest returns -1, and the line it logs marks the product as unpaid.
			Assert.Equal(-1, bridge.CallPaymentRequest("0910010238"));
			Assert.True(Session.Saw("tstore PaymentRequest YOUR_TSTORE_APP_ID 0910010238: unpaid"));
		}
	}
}
