using UnityEngine;
using System;
using System.Collections.Generic;



/// <summary>
/// Single hub between the game and DataStream: each request method stamps the header time, starts a
/// coroutine, and results come back through the four overridden handlers below.
/// </summary>
public class ConnectDataManager:ConnectDelegate{
	/// <summary>
	/// 접속시 데이터 (업데이트, 공지사항, 이벤트 공지사항, 베너 등)
	/// </summary>
	private InitConnectData initConnectData;

	/// <summary>
	/// 접속시 데이터 (업데이트, 공지사항, 이벤트 공지사항, 베너 등)
	/// </summary>
	public InitConnectData InitConnect{
		set{ initConnectData = value;}
		get{ return initConnectData;}
	}


	/// <summary>
	/// 서버와 클라이언트간의 시간 간격
	/// </summary>
	private double syncGapTime;

	/// <summary>
	/// 서버와 클라이언트간의 시간 간격
	/// </summary>
	public double SyncGapTime
	{
		// Whatever value is stored here is added to every CurrentSyncTime reading, so it also
		// shifts every request header and log TIME field.
		set{ syncGapTime = value;}
		get{ return syncGapTime;}
	}

	/// <summary>
	/// 현재 시간값
	/// </summary>
	/// <value>The current sync time.</value>
	public double CurrentSyncTime{
		// Seconds since the Unix epoch by the device clock, shifted by syncGapTime. For example, a
		// device reading 1000.0 with a gap of +5.5 reports 1005.5.
		get{
			var gmTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			double timeNow = (DateTime.UtcNow - gmTime).TotalSeconds;
			return timeNow + syncGapTime;		
		}
	}

	// 데이터 통신 객체
	private DataStream ds;
	

	/// <summary>
	/// The connection is built with empty id and hubid. A later SetConnect(id, hubid) replaces ds,
	/// and its events are attached to the new stream only.
	/// </summary>
	void Start(){
		SetConnect();
		InitializeLocal();

		// Payment results are relayed through this object's handlers. The T store payment object
		// is also wired in only in T store builds.
		setConnectDelegate (Managers.Payment);

		if(Constants.CURRENT_MARKET == StoreMarket.TSTORE_ANDROID)
			setConnectDelegate (Managers.TstorePayment);
	}
	

	/// <summary>
	/// Sets the connect.
	/// </summary>
	public void SetConnect(){
		SetConnect(string.Empty, string.Empty);
	}

	/// <summary>
	/// Sets the connect.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void SetConnect(string id){
		SetConnect(id, string.Empty);
	}

	/// <summary>
	/// Sets the connect.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="hubid">Hubid.</param>
	public void SetConnect(string id,string hubid){
		// Null id or hubid is turned into an empty string, so DataStream never receives null for
		// either one.
		if(id == null)	id = string.Empty;
		if(hubid == null) hubid = string.Empty;
		
		// Used only when Managers.Balance is null. Otherwise the per-market version from
		// GetCurrentVersion is sent.
		string currentVersion = "0.0.0";
		if(Managers.Balance != null)
			currentVersion = GetCurrentVersion();

		string country = KakaoMyInfo.Instance.myInfo.country;
		
		// Each call makes a fresh DataStream and rewires all four events to it, so only the newest
		// stream reports back here.
		ds = new DataStream(id, currentVersion, hubid, country);
		ds.DataStreamIAPManagerEvent += new DataStream.DataStreamIAPManagerDelegate (DataStreamIAPManagerEventMethod);
		ds.DataStreamIAPManagerErrorEvent += new DataStream.DataStreamIAPErrorManagerDelegate(DataStreamIAPManageErrorEventMethod);
		ds.DataStreamManagerEvent += new DataStream.DataStreamManagerDelegate(DataStreamManagerEventMethod);
		ds.DataStreamManagerErrorEvent += new DataStream.DataStreamManagerDelegate(DataStreamManagerErrorEventMethod);
	}


	/// <summary>
	/// 초기 데이터 설정 
	/// </summary>
	private void InitializeLocal() {
		initConnectData = new InitConnectData();
	}

	public void setHubAutoLogin(){
		Managers.Popup.ShowLoading(true);
		// Every request copies the current synced time into the message header just before its
		// coroutine starts. This keeps the header time equal to the moment of sending.
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.setHubAutoLogin());
	}

	/// <summary>
	/// Gets the init connect data.
	/// </summary>
	public void getInitConnectData(){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.getInitConnectData());
	}
	/// <summary>
	/// Sets the balance data.
	/// </summary>
	public void setBalanceData(){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.makeBalanceData(Managers.Balance.Balance));
	}

	/// <summary>
	/// Gets the balance data.
	/// </summary>
	public void getBalanceData(){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.getBalanceData());
	}


	/// <summary>
	/// Gets the user data.
	/// </summary>
	/// <param name="facebookNick">Facebook nick.</param>
	/// <param name="hubNick">Hub nick.</param>
	public void getUserData(string facebookNick, string hubNick) {
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;

		// The nicknames are joined into JSON without escaping, so a quote or backslash inside a
		// nick changes the JSON structure.
		string messageSub = "{\"FacebookNick\":\"" + facebookNick  + "\",\"HubNick\":\"" + hubNick + "\"}";
		StartCoroutine(ds.getUserData(messageSub));
	}

	/// <summary>
	/// Sets the user data.
	/// </summary>
	public void setUserData(){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.putUserData(Managers.UserData.UserInfor, "SaveUserData", string.Empty));
	}

	public void setUserData(string extendString){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.putUserData(Managers.UserData.UserInfor, "SaveUserData", extendString));
	}

	public void setUserDataTutorial(){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.putUserData(Managers.UserData.UserInfor, "SaveUserDataTutorial", string.Empty));
	}

	/// <summary>
	/// 현재 User의 배너 인덱스를 저장한다.
	/// </summary>
	public void setEventBannerUserData(){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		// Sends the banner event index received in the startup data. It is 0 until
		// getInitConnectData has filled it in.
		StartCoroutine(ds.setEventBannerUserData(Managers.UserData.UserInfor, Managers.ConnectData.InitConnect.ImageBannerEventIndex));
	}

	/// <summary>
	/// 해당 이벤트 인덱스를 User Data에 저장한다.
	/// </summary>
	/// <param name="index">해당 이벤트 인덱스</param>
	public void setEventBannerUserData(int index){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.setEventBannerUserData(Managers.UserData.UserInfor, index));
	}

	/// <summary>
	/// Sets the delete user data.
	/// </summary>
	public void SetDeleteUserData(){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SetDeleteUserData(Managers.UserData.UserInfor));
	}

	/// <summary>
	/// Gets the balance sub data.
	/// </summary>
	public void getBalanceSubData(){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.getBalanceSubData());
	}

	/// <summary>
	/// Sets the event boss3.
	/// </summary>
	/// <param name="str">String.</param>
	public void SetEventBoss3(string str){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.EventBoss3(str));
	}

	/// <summary>
	/// Sets the event invite40.
	/// </summary>
	/// <param name="str">String.</param>
	public void SetEventInvite40(string str){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.EventInvite40(str));
	}

	/// <summary>
	/// Sets the push token.
	/// </summary>
	public void SetPushToken(){
		// No loading popup here, unlike most requests, so this call runs without blocking the
		// screen.
		Debug.Log("SetPushToken!!!");
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SetPushToken());
	}

	/// <summary>
	/// Sets the world ranking game result.
	/// </summary>
	/// <param name="str">String.</param>
	public void SetWorldRankingGameResult(string str){
		// The ranking, time, invite and inbox calls below show no loading popup and run in the
		// background.
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SetWorldRankingGameResult(str));
	}
	
	/// <summary>
	/// Sets the world ranking data.
	/// </summary>
	/// <param name="str">String.</param>
	public void SetWorldRankingData(string str){
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SetWorldRankingData(str));
	}
	
	/// <summary>
	/// Sets the friends ranking data.
	/// </summary>
	/// <param name="str">String.</param>
	public void SetFriendsRankingData(string str){
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SetFriendsRankingData(str));
	}

	/// <summary>
	/// Sets the server time data.
	/// </summary>
	public void SetServerTimeData(){
		// Its success response leaves the loading popup as it is; see
		// DataStreamManagerEventMethod.
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SetServerTimeData());
	}
	
	/// <summary>
	/// Gets the invite count.
	/// </summary>
	/// <param name="str">String.</param>
	public void GetInviteCount(string str){
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.GetInviteCount(str));
	}

	/// <summary>
	/// Gets the message list.
	/// </summary>
	public void GetMessageList(){
		Debug.Log("GetMessageList.GetMessageList.GetMessageList.GetMessageList");
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.GetMessageList());
	}
	
	/// <summary>
	/// Opens the message.
	/// </summary>
	/// <param name="str">String.</param>
	public void OpenMessage(string str){
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.OpenMessage(str));
	}
	
	/// <summary>
	/// Opens all message.
	/// </summary>
	public void OpenAllMessage(){
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.OpenAllMessage());
	}
	
	/// <summary>
	/// Gets the time and message count.
	/// </summary>
	public void GetTimeAndMessageCount(){
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.GetTimeAndMessageCount());
	}

	/// <summary>
	/// Gets the popup_info.
	/// </summary>
	public void GetPopup_info(){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.GetPopup_info());
	}



	/// <summary>
	/// Gets the current version.
	/// </summary>
	/// <returns>The current version.</returns>
	public string GetCurrentVersion(){
		// Maps the market constant to a version string. Any market not listed returns an empty
		// string.
		string currentVersion = string.Empty;
		if(Constants.CURRENT_MARKET == 0){
			currentVersion = "1.0.0";
		}else if(Constants.CURRENT_MARKET == 1){
			currentVersion = "1.0.1";
		}else if(Constants.CURRENT_MARKET == 2){
			currentVersion = "1.0.0";
		}else if(Constants.CURRENT_MARKET == StoreMarket.TSTORE_ANDROID){
			currentVersion = "1.0.0";
		}else if(Constants.CURRENT_MARKET == 4){
			currentVersion = "1.0.0";
		}else if(Constants.CURRENT_MARKET == 5){
			currentVersion = "1.0.0";
		}else if(Constants.CURRENT_MARKET == 6){
			currentVersion = "1.0.0";
		}else if(Constants.CURRENT_MARKET == 99){
			currentVersion = "1.0.0";
		}
		
		return currentVersion;
	}

	/// <summary>
	/// Sends the log.
	/// </summary>
	/// <param name="tag">Tag.</param>
	public void SendLog(string tag){
		// With no arguments, only tags that do not read ags[0] work. The others throw
		// IndexOutOfRangeException.
		SendLog(tag, new string[]{});
	}
	
	/// <summary>
	/// Sends the log.
	/// </summary>
	/// <param name="tag">Tag.</param>
	/// <param name="arg1">Arg1.</param>
	public void SendLog(string tag, string arg1){	
		SendLog(tag, new string[]{arg1});
	}
	
	/// <summary>
	/// Sends the log.
	/// </summary>
	/// <param name="tag">Tag.</param>
	/// <param name="arg1">Arg1.</param>
	/// <param name="arg2">Arg2.</param>
	public void SendLog(string tag, string arg1, string arg2){
		SendLog(tag, new string[]{arg1,arg2});
	}
	
	/// <summary>
	/// Sends the log.
	/// </summary>
	/// <param name="tag">Tag.</param>
	/// <param name="arg1">Arg1.</param>
	/// <param name="arg2">Arg2.</param>
	/// <param name="arg3">Arg3.</param>
	public void SendLog(string tag, string arg1, string arg2, string arg3){		
		SendLog(tag, new string[]{arg1,arg2,arg3});
	}
	
	/// <summary>
	/// Sends the log.
	/// </summary>
	/// <param name="tag">Tag.</param>
	/// <param name="arg1">Arg1.</param>
	/// <param name="arg2">Arg2.</param>
	/// <param name="arg3">Arg3.</param>
	public void SendLog(string tag, string arg1, string arg2, string arg3, string arg4){
		SendLog(tag, new string[]{arg1,arg2,arg3,arg4});
	}


	/// <summary>
	/// Sends the log.
	/// </summary>
	/// <param name="tag">Tag.</param>
	/// <param name="ags">Ags.</param>
	public void SendLog(string tag, string[] ags){
		// Builds a JSON log line whose fields depend on the tag. The values in ags go in unquoted,
		// except the "mode" fields, so they must already be valid JSON numbers or literals. Each
		// branch reads a fixed number of entries, and fewer than that throws.
		string sendString = string.Empty;
		if(tag.Equals("ReviveOK") || tag.Equals("ReviveCancel") || tag.Equals("ReceiveMessageAll")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"Count\":{1} ,\"TIME\":{2} }}", tag, ags[0], CurrentSyncTime);	
		}else if(tag.Equals("HardGame") || tag.Equals("MainGame") || tag.Equals("MainGame2") || tag.Equals("MainGame3") || tag.Equals("MainGame4")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"result\":{1} ,\"TIME\":{2}}}", tag, ags[0], CurrentSyncTime);
		}else if(tag.Equals("FreeCharge_Tnk")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"point\":{1},\"TIME\":{2}}}", tag, ags[0], CurrentSyncTime);
		}else if(tag.Equals("PurchaseCharacter") || tag.Equals("PurchaseWeapon") || tag.Equals("selectCharacter") || tag.Equals("selectWeapon") || tag.Equals("cross_click") || tag.Equals("fullnotice_event_click") || tag.Equals("fullnotice_nomal_click")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"index\":{1},\"TIME\":{2}}}", tag, ags[0], CurrentSyncTime);
		}else if(tag.Equals("Login")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"mode\":\"{1}\",\"TIME\":{2}}}", tag, ags[0], CurrentSyncTime);
		}else if(tag.Equals("RankingItemShop")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"index\":{1},\"mode\":\"{2}\",\"TIME\":{3}}}",tag,ags[0],ags[1], CurrentSyncTime);
		}else if(tag.Equals("upgradePrimeumWeaponOK") || tag.Equals("upgradePrimeumWeaponFail") || tag.Equals("upgradeNormalWeaponOK") || tag.Equals("upgradeNormalWeaponFail") || tag.Equals("upgradeCharacter")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"type\":{1} ,\"currentLevel\":{2},\"TIME\":{3}}}", tag, ags[0], ags[1], CurrentSyncTime);
		}else if(tag.Equals("BestScoreReward") || tag.Equals("ReceiveMessage") || tag.Equals("MissionReward")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"type\":{1} ,\"index\":{2} ,\"amount\":{3},\"TIME\":{4}}}", tag, ags[0], ags[1], ags[2], CurrentSyncTime);
		}else if(tag.Equals("LevelUpReward")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"level\":{1} ,\"type\":{2} ,\"index\":{3} ,\"amount\":{4} ,\"TIME\":{5}}}", tag, ags[0], ags[1], ags[2], ags[3], CurrentSyncTime);
		}else if(tag.Equals("LevelUpRelease")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"level\":{1} ,\"type\":{2} ,\"index\":{3} ,\"TIME\":{4}}}", tag, ags[0], ags[1], ags[2], CurrentSyncTime);
		}else if(tag.Equals("ShopBuyCoin") || tag.Equals("ShopBuyJewel")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"index\":{1} ,\"item\":{2} ,\"price\":{3},\"TIME\":{4}}}", tag, ags[0], ags[1], ags[2], CurrentSyncTime);
		}else if(tag.Equals("inviteManager_reset")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"resetTime\":{1},\"TIME\":{2}}}", tag, ags[0], CurrentSyncTime);
		}else if(tag.Equals("inviteManagerReward") || tag.Equals("inviteManager")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"inviteNumber\":{1},\"TIME\":{2}}}", tag, ags[0], CurrentSyncTime);
		}else if(tag.Equals("NormalPick") || tag.Equals("PremiumPick")  || tag.Equals("PremiumPickRetry") || tag.Equals("NormalPickRetry")){
			// The pick tags allow either no arguments (tag and time only) or at least three.
			if(ags.Length == 0){
				sendString = string.Format("{{\"TAG\":\"{0}\" ,\"TIME\":{1}}}", tag, CurrentSyncTime);
			}else{
				sendString = string.Format("{{\"TAG\":\"{0}\" ,\"type\":{1} ,\"index\":{2} ,\"amount\":{3},\"TIME\":{4}}}", tag, ags[0], ags[1], ags[2], CurrentSyncTime);
			}
		}else if(tag.Equals("selectSummoner") || tag.Equals("openSummonerCoin_New") || tag.Equals("openSummonerJewe_New") || tag.Equals("openSummonerCoin_Overlap") || tag.Equals("openSummonerJewel_Overlap")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"type\":{1} ,\"grade\":{2},\"TIME\":{3}}}", tag, ags[0],ags[1], CurrentSyncTime);
		}else if(tag.Equals("WeaponSpecial_7") || tag.Equals("attendanceComplete") ||tag.Equals("RankingManagerStartHardGame") || tag.Equals("RankingManagerStartMainGame1") || tag.Equals("RankingManagerStartMainGame2") || tag.Equals("RankingManagerStartMainGame3") || tag.Equals("RankingManagerStartMainGame4") || tag.Equals("RankingManagerStartMainGame5")
		         || tag.Equals("Summon_25") || tag.Equals("Login") || tag.Equals("Tutorial") || tag.Equals("banner_event_click") || tag.Equals("banner_normal_click") || tag.Equals("notice_normal_click") || tag.Equals("notice_event_click")){
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"TIME\":{1}}}", tag, CurrentSyncTime);
		}else {
			sendString = string.Format("{{\"TAG\":\"{0}\" ,\"TIME\":{1}}}", tag, CurrentSyncTime);
		}
		
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SendLog(sendString));
	}

	/*========================= 신규 구글인앱결재 ============================*/
	public void Payment_purchaseSuccessful(GooglePurchase purchase){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SendIABValidateReceipt(purchase));
	}
	public void Payment_Tstore_purchaseSuccessful(string receiptData){
		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SendTstoreValidateReceipt(receiptData));
	}
	public void Payment_Tstore_purchaseSuccessful(GooglePurchase purchase){
		// The fields are joined without quotes, so the receipt string is JSON only if each value
		// is already a JSON literal.
		string receiptData = "{\"Signdata\":" + purchase.signature + ",\"ProductId\":" + purchase.productId + ",\"Txid\":" + purchase.orderId + "}";

		Managers.Popup.ShowLoading(true);
		ds.ChangeMsgHeaderSyncTime = CurrentSyncTime;
		StartCoroutine(ds.SendTstoreValidateReceipt(receiptData));
	}

	/// <summary>
	/// Datas the stream IAP manager event method.
	/// </summary>
	/// <param name="sendMode">Send mode.</param>
	/// <param name="state">State.</param>
	override protected void DataStreamIAPManagerEventMethod (string sendMode, int state)
	{
		// Payment callbacks always hide the loading popup before passing the result on.
		Managers.Popup.ShowLoading(false);
		Debug.Log("_dataStreamIAPOkManagerDelegate :" + sendMode + "  : " + state);
		if(_dataStreamIAPOkManagerDelegate != null)
			_dataStreamIAPOkManagerDelegate (sendMode, state);
	}

	/// <summary>
	/// Datas the stream IAP manage error event method.
	/// </summary>
	/// <param name="productIdentifier">Product identifier.</param>
	/// <param name="state">State.</param>
	override protected void DataStreamIAPManageErrorEventMethod (string productIdentifier, int state, GooglePurchase purchase)
	{
		Managers.Popup.ShowLoading(false);
		if( _dataStreamIAPErrorManagerDelegate != null)
			_dataStreamIAPErrorManagerDelegate (productIdentifier, state, purchase);
	}

	
	/// <summary>
	/// Datas the stream manager event method.
	/// </summary>
	/// <param name="sendMode">Send mode.</param>
	/// <param name="state">State.</param>
	override protected void DataStreamManagerEventMethod (string sendMode, int state)
	{
		Debug.Log("sendMode = " + sendMode);

		// Server-time responses skip hiding the popup, because SetServerTimeData never shows it.
		if(sendMode == "SetServerTimeData"){

		}else{
			Debug.Log("Test1");
			Managers.Popup.ShowLoading(false);
		}
		
		if(_dataStreamManagerDelegate != null){
			Debug.Log("Test2");
			_dataStreamManagerDelegate(sendMode, state);
		}
	}
	
	/// <summary>
	/// Datas the stream manager error event method.
	/// </summary>
	/// <param name="sendMode">Send mode.</param>
	/// <param name="state">State.</param>
	override protected void DataStreamManagerErrorEventMethod(string sendMode, int state){
		Managers.Popup.ShowLoading(false);
		// Error states 111 and 112 are rewritten to ("Error", 3) and ("Error", 1) before being
		// passed on. All other errors go through unchanged.
		if(state == 111){
			if(_dataStreamManagerErrorDelegate != null)
				_dataStreamManagerErrorDelegate("Error", 3);
		}else if(state == 112){
			if(_dataStreamManagerErrorDelegate != null)
				_dataStreamManagerErrorDelegate("Error", 1);
		}else{
			if(_dataStreamManagerErrorDelegate != null)
				_dataStreamManagerErrorDelegate(sendMode, state);
		}
	}



	/// <summary>
	/// Startup data from the server. Because it is a struct, code reading InitConnect gets a copy,
	/// and changing that copy does not update the stored data.
	/// </summary>
	public struct InitConnectData{
		private string currentVersion;
		/// <summary>
		/// The current version.
		/// </summary>
		public string CurrentVersion{
			// The version is kept encoded with the app name as key. The getter decodes it on every
			// read.
			set{ currentVersion = LoadingWindows.NextE(value, Constants.DefalutAppName);}
			get{ return LoadingWindows.NextD(currentVersion, Constants.DefalutAppName);}
		}

		private string currentTstoreVersion;
		/// <summary>
		/// The current version.
		/// </summary>
		public string CurrentTstoreVersion{
			set{ currentTstoreVersion = LoadingWindows.NextE(value, Constants.DefalutAppName);}
			get{ return LoadingWindows.NextD(currentTstoreVersion, Constants.DefalutAppName);}
		}	
		
		
		private bool tstoreUpdateEnable;
		/// <summary>
		/// <c>true</c> if this instance is UpdateEnable; otherwise, <c>false</c>.
		/// </summary>
		public bool TstoreUpdateEnable{
			set{ tstoreUpdateEnable = value;}
			get{ return tstoreUpdateEnable;}
		}
		

		private string downloadURL;
		/// <summary>
		/// Gets or sets the download U.
		/// </summary>
		/// <value>The download U.</value>
		public string DownloadURL{
			set{ downloadURL = value;}
			get{ return downloadURL;}
		}

		private bool noticeEnable;
		/// <summary>
		/// <c>true</c> if this instance is notice enable; otherwise, <c>false</c>.
		/// </summary>
		public bool NoticeEnable{
			set{ noticeEnable = value;}
			get{ return noticeEnable;}
		}

		private string noticeURL;
		/// <summary>
		/// Gets or sets the notice U.
		/// </summary>
		/// <value>The notice U.</value>
		public string NoticeURL{
			set{ noticeURL = value;}
			get{ return noticeURL;}
		}

		private string noticeImageURL;
		/// <summary>
		/// Gets or sets the notice image U.
		/// </summary>
		/// <value>The notice image U.</value>
		public string NoticeImageURL{
			set{ noticeImageURL = value;}
			get{ return noticeImageURL;}
		}

		private bool noticeMoreButtonEnable;
		/// <summary>
		/// <c>true</c> if this instance is notice more button enable; otherwise, <c>false</c>.
		/// </summary>
		public bool NoticeMoreButtonEnable{
			set{ noticeMoreButtonEnable = value;}
			get{ return noticeMoreButtonEnable;}
		}

		private string noticeLink;
		/// <summary>
		/// Gets or sets the notice link.
		/// </summary>
		/// <value>The notice link.</value>
		public string NoticeLink{
			set{ noticeLink = value;}
			get{ return noticeLink;}
		}

		private bool eventNoticeEnable;
		/// <summary>
		/// <c>true</c> if this instance is notice enable; otherwise, <c>false</c>.
		/// </summary>
		public bool EventNoticeEnable{
			set{ eventNoticeEnable = value;}
			get{ return eventNoticeEnable;}
		}
		
		private string eventNoticeURL;
		/// <summary>
		/// Gets or sets the notice U.
		/// </summary>
		/// <value>The notice U.</value>
		public string EventNoticeURL{
			set{ eventNoticeURL = value;}
			get{ return eventNoticeURL;}
		}
		
		private string eventNoticeImageURL;
		/// <summary>
		/// Gets or sets the notice image U.
		/// </summary>
		/// <value>The notice image U.</value>
		public string EventNoticeImageURL{
			set{ eventNoticeImageURL = value;}
			get{ return eventNoticeImageURL;}
		}
		
		private bool eventNoticeMoreButtonEnable;
		/// <summary>
		/// <c>true</c> if this instance is notice more button enable; otherwise, <c>false</c>.
		/// </summary>
		public bool EventNoticeMoreButtonEnable{
			set{ eventNoticeMoreButtonEnable = value;}
			get{ return eventNoticeMoreButtonEnable;}
		}
		
		private string eventNoticeLink;
		/// <summary>
		/// Gets or sets the notice link.
		/// </summary>
		/// <value>The notice link.</value>
		public string EventNoticeLink{
			set{ eventNoticeLink = value;}
			get{ return eventNoticeLink;}
		}

		private bool imageBannerEnable;
		public bool ImageBannerEnable{
			set{ imageBannerEnable = value;}
			get{ return imageBannerEnable;}
		}
		
		private string imageBannerURL;
		public string ImageBannerURL{
			set{ imageBannerURL = value;}
			get{ return imageBannerURL;}
		}
		
		private string imageBannerLink;
		public string ImageBannerLink{
			set{ imageBannerLink = value;}
			get{ return imageBannerLink;}
		}
		
		private bool imageBannerLinkEnable;
		public bool ImageBannerLinkEnable{
			set{ imageBannerLinkEnable = value;}
			get{ return imageBannerLinkEnable;}
		}
		
		private int imageBannerType;
		public int ImageBannerType{
			set{ imageBannerType = value;}
			get{ return imageBannerType;}
		}
		//이벤트 기록용 ID
		private int imageBannerEventIndex;
		public int ImageBannerEventIndex{
			set{ imageBannerEventIndex = value;}
			get{ return imageBannerEventIndex;}
		}


		private List<NoticeInfo> fullNoticeList;
		public List<NoticeInfo> FullNoticeList{
			set{ fullNoticeList = value;}
			get{ return fullNoticeList;}
		}

		/// <summary>
		/// ServerStamp is stored here. Nothing shown in this file uses it to set SyncGapTime.
		/// </summary>
		private double serverStamp;
		public double ServerStamp{
			set{serverStamp = value;}
			get{return serverStamp;}
		}
		
		private bool isInitailize;
		public bool IsInitailize{
			set{isInitailize = value;}
			get{return isInitailize;}
		}
	}
	

	/// <summary>
	/// One entry in FullNoticeList. It is a value type, so changes to an item taken from the list
	/// do not go back into the list.
	/// </summary>
	public struct NoticeInfo{
		private int eventIndex;
		public int EventIndex{
			set{ eventIndex = value;}
			get{ return eventIndex;}
		}


		private int type;
		public int Type{
			set{ type = value;}
			get{ return type;}
		}
		
		private string imageURL;
		/// <summary>
		/// Gets or sets the image U.
		/// </summary>
		/// <value>The image U.</value>
		public string ImageURL{
			set{ imageURL = value;}
			get{ return imageURL;}
		}
		
		private bool linkEnable;
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="NoticeInfo"/> is link enable.
		/// </summary>
		/// <value><c>true</c> if link enable; otherwise, <c>false</c>.</value>
		public bool LinkEnable{
			set{ linkEnable = value;}
			get{ return linkEnable;}
		}
		
		private string linkURL;
		/// <summary>
		/// Gets or sets the link U.
		/// </summary>
		/// <value>The link U.</value>
		public string LinkURL{
			set{ linkURL = value;}
			get{ return linkURL;}
		}

		private bool isInitailize;
		public bool IsInitailize{
			set{isInitailize = value;}
			get{return isInitailize;}
		}
	}
}
