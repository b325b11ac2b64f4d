/*
 * Runs the shop popup, where players buy jewels with real-money in-app purchases and buy coins
 * with jewels. Coin, jewel and ticket totals are copied from Managers.UserData into local fields,
 * changed by purchases, then written back and saved through Managers.ConnectData. A jewel buy
 * starts the store payment in Plugin_Purchase, and its result handlers add the jewels and bonus
 * tickets. A coin buy opens a confirmation popup, and OnConnectBuyCoin later takes the jewels. The
 * History* values remember the last purchase, so DataStreamManagerErrorEventMethod can undo it
 * when a SaveUserData request fails. Which undo it applies depends on the current tab in typeNum.
 */
using UnityEngine;
using System;

public class ShopMainManager : PopupDelegate
{
	public UIAnchor shopAnchor;
	/// <summary>
	/// The six jewel tiers are kept in parallel arrays indexed by tier, 0 to 5. Each array is held
	/// as strings from LoadingWindows.NextE, and its property converts back to ints through
	/// NextDintArray on every read.
	/// </summary>
	string[] jewelBaseList = LoadingWindows.NextE(new int[6] {10, 55, 120, 390, 700, 1500}, Constants.DefalutAppName); public int[] JewelBaseList {set {jewelBaseList = LoadingWindows.NextE(value, Constants.DefalutAppName);}get { return LoadingWindows.NextDintArray(jewelBaseList, Constants.DefalutAppName); }}
	string[] jewelBonusList = LoadingWindows.NextE(new int[6] {1, 6, 11, 30, 50, 100}, Constants.DefalutAppName); public int[] JewelBonusList {set {jewelBonusList = LoadingWindows.NextE(value, Constants.DefalutAppName);} get { return LoadingWindows.NextDintArray(jewelBonusList, Constants.DefalutAppName); }}
	/// <summary>
	/// These are display text only, not amounts charged in the game. Awake replaces this list
	/// according to the system language.
	/// </summary>
	string[] jewelPriceList = new string[6] {"\\1,100", "\\5,500", "\\11,000", "\\33,000", "\\55,000", "\\110,000"};
	string[] coinBaseList = LoadingWindows.NextE(new int[6] {5000, 27500, 60000, 175500, 315000, 450000}, Constants.DefalutAppName); public int[] CoinBaseList {set {coinBaseList = LoadingWindows.NextE(value, Constants.DefalutAppName);} get { return LoadingWindows.NextDintArray(coinBaseList, Constants.DefalutAppName); }}
	string[] coinBonusList = LoadingWindows.NextE(new int[6] {0, 2500, 10000, 40500, 90000, 150000}, Constants.DefalutAppName); public int[] CoinBonusList {set {coinBonusList = LoadingWindows.NextE(value, Constants.DefalutAppName);} get { return LoadingWindows.NextDintArray(coinBonusList, Constants.DefalutAppName); }}
	/// <summary>
	/// Coin tier prices are counted in jewels: OnPurchaseCoin compares them with Jewel, and
	/// OnConnectBuyCoin subtracts them from it.
	/// </summary>
	string[] coinPriceList = LoadingWindows.NextE(new int[6] {10, 50, 100, 270, 450, 600}, Constants.DefalutAppName); public int[] CoinPriceList {set {coinPriceList = LoadingWindows.NextE(value, Constants.DefalutAppName);} get { return LoadingWindows.NextDintArray(coinPriceList, Constants.DefalutAppName); }}
	
	/// <summary>
	/// The running totals are stored as NextE strings. The int properties below convert them on
	/// every get and set.
	/// </summary>
	string coin = string.Empty, jewel = string.Empty, box = string.Empty, ticket = string.Empty;
	/// <summary>
	/// The "#,#" format renders zero as an empty string, so zero is written with plain ToString to
	/// keep "0" on the label. For example, 27500 shows as "27,500".
	/// </summary>
	public int Coin {get{ return LoadingWindows.NextDint(coin, Constants.DefalutAppName);} set {
			coin = LoadingWindows.NextE(value, Constants.DefalutAppName); 
			if(Coin == 0) {
				coinLabel.text = Coin.ToString();
			}else{
				coinLabel.text = Coin.ToString("#,#");
			}
		} 
	}
	public int Jewel {get{ return LoadingWindows.NextDint(jewel, Constants.DefalutAppName);} set {
			jewel = LoadingWindows.NextE(value, Constants.DefalutAppName);
			if(Jewel == 0) {
				jewelLabel.text = Jewel.ToString();
			}else{
				jewelLabel.text = Jewel.ToString("#,#");
			}
		}
	}
	/// <summary>
	/// Unlike Coin and Jewel, the Ticket total has no label to update.
	/// </summary>
	public int Ticket {get {return LoadingWindows.NextDint(ticket, Constants.DefalutAppName);} set {ticket = LoadingWindows.NextE(value, Constants.DefalutAppName);}}

	PopupManager popupManager;	public PopupManager Popup {set{popupManager = value;}get{return popupManager;}}
	public GameObject[] tap3TopButtonSelectedList;
	public GameObject[] tap3TopButtonList;
	public GameObject[] shopRootList;
	public UILabel[] topLabelSelectedList;
	public UILabel[] topLabelButtonList;
	public UILabel coinLabel, jewelLabel;
	public UISprite localization_ShopTitleSprite;
	public UILabel[] localization_onoffTabLabelList;
	public UILabel[] localization_JewelBonusLabelList;
	public UILabel[] localization_CoinBonusLabelList;
	public UILabel[] localization_coinLabelList;
	public UILabel[] localization_JewelLabelList;
	/// <summary>
	/// This is the selected tab: 0 for jewels, 1 for coins and 2 for free charge. The save-result
	/// handlers also read it to choose which purchase to refresh or undo.
	/// </summary>
	int typeNum;	public int TypeNum { get { return typeNum; } set { typeNum = value; } }
	/// <summary>
	/// This holds the purchase object from the last store error with state 111 or 112, so that
	/// RetryPurchase can resubmit it.
	/// </summary>
	GooglePurchase transaction;
	public GameObject uiCamera;
	public UILabel[] jewelBaseLabelList;
	public UILabel[] jewelBonusLabelList;
	public UILabel[] jewelPriceLabelList;
	public UILabel[] coinBaseLabelList;
	public UILabel[] coinBonusLabelList;
	public UILabel[] coinPriceLabelList;

	bool isOK;

	void Awake ()
	{
		// The shop camera stays hidden until SetDisplay turns it on. The totals are loaded from
		// UserData before any labels are written.
		uiCamera.SetActive (false);
		syncReciveData ();

		Localization_text ();
		
		// The jewel price text is picked by system language. For example, "ja" gives "￥100" to
		// "￥9,800", and any language not listed falls back to dollar prices.
		if (Managers.Language.GetSystemLanguage ().Equals ("ko")) {
			jewelPriceList = new string[6] {"\\1,100", "\\5,500", "\\11,000", "\\33,000", "\\55,000", "\\110,000"};
		} else if (Managers.Language.GetSystemLanguage ().Equals ("ja")) {
			jewelPriceList = new string[6] {"￥100", "￥500", "￥1,000", "￥3,000", "￥5,000", "￥9,800"};
		} else if (Managers.Language.GetSystemLanguage ().Equals ("fr")) {
			jewelPriceList = new string[6] {"€0.99", "€4.99", "€9.99", "€29.99", "€49.99", "€99.99"};
		} else if (Managers.Language.GetSystemLanguage ().Equals ("zh")) {
			jewelPriceList = new string[6] {"元0.99", "元4.99", "元9.99", "元29.99", "元49.99", "元99.99"};
		} else if (Managers.Language.GetSystemLanguage ().Equals ("es")) {
			jewelPriceList = new string[6] {"€0.99", "€4.99", "€9.99", "€29.99", "€49.99", "€99.99"};
		} else {
			jewelPriceList = new string[6] {"$0.99", "$4.99", "$9.99", "$29.99", "$49.99", "$99.99"};
		}
	}
	
	void Start() {
		refreshTotal ();
	}
	
	/// <summary>
	/// The order matters here: UserData is synchronised before the labels and tabs are drawn, and
	/// SetPurchaseInterface needs the tab roots to exist.
	/// </summary>
	void refreshTotal() {
		refreshData ();
		refreshCoinJewel ();
		SetDisplayLabel();
		SetUI ();
		SetPurchaseInterface ();
	}
	
	public void RefreshDelegateMethod() {
		if(onRefreshDelegate != null)
			onRefreshDelegate();
	}
	
	void Localization_text()
	{
		localization_ShopTitleSprite.spriteName = Managers.Language.GetTextValue ("Shop.ShopTitleSprite");
		localization_ShopTitleSprite.MakePixelPerfect ();

		// The shop localisation text must split on '|' into at least three parts: the jewel, coin
		// and free-charge names. Each name fills two label pairs, so part 0 goes to labels 0, 1, 6
		// and 7.
		string[] _commKey = Managers.Language.GetTextValue ("Shop.onoffTabLabelList").Split ('|');
		localization_onoffTabLabelList [0].text = _commKey [0];
		localization_onoffTabLabelList [1].text = _commKey [0];
		localization_onoffTabLabelList [2].text = _commKey [1];
		localization_onoffTabLabelList [3].text = _commKey [1];
		localization_onoffTabLabelList [4].text = _commKey [2];
		localization_onoffTabLabelList [5].text = _commKey [2];
		localization_onoffTabLabelList [6].text = _commKey [0];
		localization_onoffTabLabelList [7].text = _commKey [0];
		localization_onoffTabLabelList [8].text = _commKey [1];
		localization_onoffTabLabelList [9].text = _commKey [1];
		localization_onoffTabLabelList [10].text = _commKey [2];
		localization_onoffTabLabelList [11].text = _commKey [2];
		
		// "#,#" is safe for the jewel bonuses because none of them is zero; for example, tier 5
		// shows "x100".
		for (int i=0; i< localization_JewelBonusLabelList.Length; i++) {
			localization_JewelBonusLabelList [i].text = "x"+JewelBonusList [i].ToString ("#,#");
		}
		
		// "#,0" keeps the zero bonus of coin tier 0 visible as "+ 0" where "#,#" would print "+ ".
		for (int i=0; i< localization_CoinBonusLabelList.Length; i++) {
			localization_CoinBonusLabelList [i].text = "+ "+CoinBonusList [i].ToString ("#,0");
		}
		
		// Jewel item labels get part 0 (the jewel name) and coin item labels get part 1.
		string _coin = _commKey[0];
		for (int i=0; i< localization_JewelLabelList.Length; i++) {
			localization_JewelLabelList [i].text = _coin;
		}
		
		_coin = _commKey[1];
		for (int i=0; i< localization_coinLabelList.Length; i++) {
			localization_coinLabelList [i].text = _coin;
		}
	}
	
	void SetDisplayLabel() {
		// Each label list is indexed into six-element tier arrays, so no list may hold more than
		// six labels.
		for(int i=0; i<jewelBaseLabelList.Length; i++) {
			jewelBaseLabelList[i].text = JewelBaseList[i].ToString("#,#");
		}
		
		for(int i=0; i<jewelPriceLabelList.Length; i++) {
			jewelPriceLabelList[i].text = jewelPriceList[i];
		}
		
		for(int i=0; i<coinBaseLabelList.Length; i++) {
			coinBaseLabelList[i].text = CoinBaseList[i].ToString("#,#");
		}
		
		for(int i=0; i<coinPriceLabelList.Length; i++) {
			coinPriceLabelList[i].text = CoinPriceList[i].ToString("#,#");
		}
	}
	
	void refreshCoinJewel() {
		// Assigning each value to itself runs the setter again, which rewrites coinLabel and
		// jewelLabel from the current totals.
		Coin = Coin;
		Jewel = Jewel;
	}
	
	/// <summary>
	/// This does nothing when Managers.UserData is null, so the local totals keep their previous
	/// values.
	/// </summary>
	void syncReciveData() {
		if (Managers.UserData != null) {
			Coin = Managers.UserData.Coin;
			Jewel = Managers.UserData.Jewel;
			Ticket = Managers.UserData.Ticket;
		}
	}
	
	void syncSendCharacterData() {
		if(Managers.UserData != null) {
			Managers.UserData.Coin 		= Coin;
			Managers.UserData.Jewel		= Jewel;
			Managers.UserData.Ticket	= Ticket;
		}
	}
	
	/// <summary>
	/// Local totals are pushed first and then read back, so values held here overwrite UserData,
	/// and the labels then show what UserData holds.
	/// </summary>
	void refreshData() {	
		syncSendCharacterData ();
		syncReciveData ();
	}
	
	/// <summary>
	/// This is called each time the shop is shown again. It re-reads UserData, which may have
	/// changed while the shop was hidden, and redraws the totals and tabs.
	/// </summary>
	public void SetDisplay () {
		uiCamera.SetActive (true);
		syncReciveData ();
		
		refreshCoinJewel ();
		SetUI ();
		SetPurchaseInterface ();
	}
	
	void SetUI () {
		// The selected-button, button and root lists must be the same length. Only the entry at
		// typeNum gets its selected button and root shown; every other entry shows its plain
		// button.
		for(int i=0; i<tap3TopButtonSelectedList.Length; i++) {
			gameObject.SetActive(true);
			if(typeNum == i)
			{
				tap3TopButtonSelectedList[i].SetActive(true);
				tap3TopButtonList[i].SetActive(false);
				shopRootList[i].SetActive(true);
			}else{
				tap3TopButtonSelectedList[i].SetActive(false);
				tap3TopButtonList[i].SetActive(true);
				shopRootList[i].SetActive(false);
			}
		}
	}
	
	void SetPurchaseInterface() {
		// Tab root 0 must carry a ShopJewelManager and root 1 a ShopCoinManager, because
		// GetComponent results are used without a check.
		ShopJewelManager jewel = shopRootList[0].GetComponent<ShopJewelManager>();
		jewel.OnPurchaseJewel += new ShopJewelManager.DelegateParam1(OnPurchaseJewel);
		
		ShopCoinManager coin = shopRootList[1].GetComponent<ShopCoinManager>();
		coin.OnPurchaseCoin += new ShopCoinManager.DelegateParam1(OnPurchaseCoin);
	}
	
	void OnPurchaseJewel(int _index) {
		Debug.Log ("OnPurchaseJewel");
		syncReciveData ();
		// The tier's jewel amount and bonus are stored before paying, because the purchase result
		// handler in Plugin_Purchase credits Jewel and Ticket from these History values.
		HistoryItem = JewelBaseList[_index];
		HistoryTicket = JewelBonusList[_index];
		Plugin_Purchase(_index);
	}

	void OnPurchaseCoin (int _index) {
		// Only opens a confirmation popup; jewels are taken later in OnConnectBuyCoin. UserData is read
		// first: a free-charge reward adds to it while the shop is open.
		syncReciveData ();
		// For example, tier 2 costs 100 jewels for 60000 coins: with 120 jewels the popup opens,
		// and with 80 only onNotEnoughJewelDelegate runs.
		if (Jewel >= CoinPriceList [_index]) {
			popupManager.ShowPopupBuyInfoCoin (CoinBaseList [_index], CoinPriceList [_index], _index);
		} else {
			if(onNotEnoughJewelDelegate != null) {
				onNotEnoughJewelDelegate();
				return;
			}
		}
	}
	
	void OnClickClose() {
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false);

		// The component passes itself to onCompleteDelegate; closing is left to whatever handles
		// that delegate.
		if(onCompleteDelegate != null)
			onCompleteDelegate(this);
	}
	
	// 보석 구매
	void OnClickJewelPurchase() {
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false);
	}
	
	// 코인 구매
	void OnClickCoinPurchase() {
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false);	
	}
	
	void OnClickSelect() {
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false);
	}
	
	// 보석 탭
	void OnClickJewelTab() {
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false );
			
		typeNum = 0;
		SetUI();
	}
	
	// 코인 탭
	void OnClickCoinTab() {
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false );
			
		typeNum = 1;
		SetUI();
	}
	
	// 무료충전 탭
	void OnClickFreeChargeTab()	{
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false );
			
		typeNum = 2;
		SetUI();
	}
	
	void OnClickTab3Jewel()	{
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false );
			
		typeNum = 0;
		SetUI();
	}
	
	void OnClickTab3Coin()	{
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false );
			
		typeNum = 1;
		SetUI();
	}
	
	void ButtonFunction(int _type) {
		if( Managers.Audio != null )
			Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false);
	}
	
	/// <summary>
	/// These remember the last purchase, starting at -1, so a failed save can be reversed in
	/// DataStreamManagerErrorEventMethod.
	/// </summary>
	string historyItem = LoadingWindows.NextE(-1, Constants.DefalutAppName), historyPrice = LoadingWindows.NextE(-1, Constants.DefalutAppName), historyTicket = LoadingWindows.NextE(-1, Constants.DefalutAppName);
	public int HistoryItem {
		set {
			historyItem = LoadingWindows.NextE (value, Constants.DefalutAppName);
		}
		get {
			return LoadingWindows.NextDint (historyItem, Constants.DefalutAppName);
		}
	}
	public int HistoryPrice {
		set {
			historyPrice = LoadingWindows.NextE (value, Constants.DefalutAppName);
		}
		get {
			return LoadingWindows.NextDint (historyPrice, Constants.DefalutAppName);
		}
	}
	public int HistoryTicket {
		set {
			historyTicket = LoadingWindows.NextE (value, Constants.DefalutAppName);
		}
		get {
			return LoadingWindows.NextDint (historyTicket, Constants.DefalutAppName);
		}
	}

	public void OnConnectBuyCoin (int _item, int _price, int _index) {
		// The exchange is applied locally before the save. For example, tier 0 adds 5000 coins and
		// takes 10 jewels, and if the save then fails these History values let the error handler
		// undo it.
		Coin += _item;
		Jewel -= _price;
		HistoryItem = _item;
		HistoryPrice = _price;
		syncSendCharacterData ();
		syncReciveData ();
		setConnectDelegate (Managers.ConnectData);
		// The saved user data is tagged with item, price and tier, for example
		// "ShopBuyCoin_5000_10_0".
		Managers.ConnectData.setUserData(string.Format("ShopBuyCoin_{0}_{1}_{2}", _item.ToString(), _price.ToString(), _index.ToString()));
		Managers.ConnectData.SendLog ("ShopBuyCoin", _index.ToString(), _item.ToString(), _price.ToString());
	}
	
	public void OnConnectBuyJewel (int _item, int _price, int _index) {

		// This overload does not set HistoryTicket, so the purchase result handler adds whatever
		// bonus was stored last.
		HistoryItem = _item;
		HistoryPrice = _price;
		Plugin_Purchase(_index);
	}

	public void OnConnectBuyJewel (int _item, int _bonus, int _price, int _index) {
		
		HistoryItem = _item;
		HistoryPrice = _price;
		HistoryTicket = _bonus;
		Plugin_Purchase(_index);
	}

	void Plugin_Purchase(int _index) {
		// The chosen identifier is captured by both handlers below. The ok handler credits the
		// purchase only when the store returns this same identifier.
		string productIdentifier = string.Empty;
		// The T store market uses the Korean store product codes, and any other market uses the app store
		// ids; both lists follow the tier order.
		if (Constants.CURRENT_MARKET == StoreMarket.TSTORE_ANDROID) {
			string[] productIdentifierList_Tstore = new string[6]{"0910010237", "0910010238", "0910010239", "0910010240", "0910010241", "0910010242"};
			productIdentifier = productIdentifierList_Tstore[_index];
		} else {
			string[] productIdentifierList = new string[6]{"com.rentanix.r100g.10", "com.rentanix.r100g.55", "com.rentanix.r100g.120", "com.rentanix.r100g.390", "com.rentanix.r100g.700", "com.rentanix.r100g.jewels.1500"};
			productIdentifier = productIdentifierList[_index];
		}
		
		// A new handler is added on each purchase. On a match it credits the jewels and bonus
		// tickets, pushes them to UserData and saves; on a mismatch it only shows a data error.
		Managers.ConnectData.DataStreamIAPOkManagerEvent += delegate (string returnProductIdentifier, int state) {
			if(productIdentifier.Equals(returnProductIdentifier)) {
				Jewel += HistoryItem;
				// HistoryTicket is the tier's bonus; the OnConnectBuyJewel overload without a bonus
				// leaves its last value, -1 at first.
				Ticket += HistoryTicket;
				syncSendCharacterData ();
				syncReciveData ();
				setConnectDelegate (Managers.ConnectData);
				Managers.ConnectData.setUserData();
				Managers.ConnectData.SendLog ("ShopBuyJewel", _index.ToString(), HistoryItem.ToString(), HistoryPrice.ToString());
			}else {
				Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.IapDataError);
			}
			if(onRefreshDelegate != null) {
				onRefreshDelegate();
			}
		};
		
		// The loading popup is hidden first. States 1, 2 and 3 show network, cancel and data error
		// popups, while 111 and 112 offer a retry, and any other state shows nothing.
		Managers.ConnectData.DataStreamIAPErrorManagerEvent += delegate(string errorMessage, int state, GooglePurchase dataObject) {
			Managers.Popup.ShowLoading(false);
			if(state == 1) {
				Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.IapNetworkError);
			}else if(state == 2) {
				Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.IapCancel);
			}else if(state == 3) {
				Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.IapDataError);
			}else if(state == 111) {
				// The purchase object is stored so that RetryPurchase can send it again if the
				// player chooses to retry.
				transaction = dataObject;
				Managers.Popup.ShowPopupCommonOkCancel(PopupCommonOkCancel.CommonType.RetryPurchase);
			}else if(state == 112) {
				transaction = dataObject;
				Managers.Popup.ShowPopupCommonOkCancel(PopupCommonOkCancel.CommonType.RetryPurchase);
			}
		};

		// The handlers are added before the payment call, so a result raised by the call can still
		// be handled.
		if (Constants.CURRENT_MARKET == StoreMarket.TSTORE_ANDROID) {
			Managers.TstorePayment.CallPaymentRequest (productIdentifier);
		} else {
			Managers.Payment.PurchaseProduct (productIdentifier, 1);
		}
	}

	/// <summary>
	/// This resubmits the transaction stored by the last 111 or 112 error through the success path
	/// of the current market.
	/// </summary>
	public void RetryPurchase() {
		if (Constants.CURRENT_MARKET == StoreMarket.TSTORE_ANDROID) {
			Managers.ConnectData.Payment_Tstore_purchaseSuccessful (transaction);
		} else {
			Managers.ConnectData.Payment_purchaseSuccessful (transaction);
		}
	}
	
	protected override void  DataStreamManagerEventMethod (string sendMode, int state)
	{
		// After a successful save, the shop reloads and notifies onRefreshDelegate only while the
		// jewel or coin tab is selected.
		if (sendMode == "SaveUserData") {
			if (typeNum == 0) {
				refreshTotal();
				if(onRefreshDelegate != null) {
					onRefreshDelegate();
				}
			} else if (typeNum == 1) {
				refreshTotal();
				if(onRefreshDelegate != null) {
					onRefreshDelegate();
				}
			}
		}
	}
	
	protected override void  DataStreamManagerErrorEventMethod (string sendMode, int state)
	{
		// The undo is chosen by the selected tab. For example, after coin tier 0 on tab 1, Coin
		// loses 5000 and Jewel gets 10 back. Tab 0 removes the credited jewels and tickets, and
		// tab 2 returns HistoryPrice jewels.
		if (sendMode == "SaveUserData") {
			if (typeNum == 0) {
				Jewel -= HistoryItem;
				Ticket -= HistoryTicket;
				syncSendCharacterData ();
				syncReciveData ();
			} else if (typeNum == 1) {
				Coin -= HistoryItem;
				Jewel += HistoryPrice;
				syncSendCharacterData ();
				syncReciveData ();
			} else if (typeNum == 2) {
				Jewel += HistoryPrice;
				syncSendCharacterData ();
				syncReciveData ();
			}
			Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.DataNetworkError);
		}
	}
}
