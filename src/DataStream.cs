/*
 * Sends game requests to several HTTP endpoints as Unity coroutines and reports each outcome to
 * listeners as a mode string plus an integer state code. The constructor builds one MsgHeader from
 * device and login details. Most requests serialize that header to JSON, add a body, and sign
 * header plus body with an MD5 checksum salted by a constant. Replies are parsed into the shared
 * clsReturn or read with SimpleJSON. Signed replies have their checksum and server time checked
 * before being handed to the Managers singletons. Only one handler per event is kept, and the
 * receipt coroutines use their own IAP delegates, which also carry a GooglePurchase.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using SimpleJSON;


/// <summary>
/// Holds no Unity component state. Each public IEnumerator is meant to be driven by a
/// MonoBehaviour's StartCoroutine, and results arrive only through the delegates registered on the
/// four events.
/// </summary>
public class DataStream
{

    
#region Server_IP_Setting

    private const bool BALANCE_TEST_MODE = false;
    private const bool OUT_DEBUG_MESSAGE = false;
    /// <summary>
    /// Appended to every string before hashing in getParameterCheckSum. The server must append the
    /// same value, or every request check and every reply check will fail to match.
    /// </summary>
    private const string PARAMETER_CHECKSUM_SEED = "CHECKSUM_SEED_PLACEHOLDER";

    // game server
    private const string URL_BALANCE_DATA = "http://r100g.game-server.example/r100g/balance_data.php";
    /// <summary>
    /// Default target of the mode-routing chains. Any mode not listed as a balance mode or
    /// "GetConData" is posted here, including every mode that putUserData's caller passes in.
    /// </summary>
    private const string URL_USER_DATA = "http://r100g.game-server.example/r100g/user_data.php";
    /// <summary>
    /// Chosen by the routing chains for mode "GetConData", and posted to directly by
    /// getInitConnectData.
    /// </summary>
    private const string URL_INITCONNECT_DATA = "http://r100g.game-server.example/r100g/connect.php";
    /// <summary>
    /// Reached only through the "ReadBalanceDataSub" branch, which exists only in
    /// getBalanceSubData's routing chain.
    /// </summary>
    private const string URL_BALANCESUB_DATA = "http://r100g.game-server.example/r100g/balance_sub.php";
    /// <summary>
    /// Shared by EventBoss3 and EventInvite40; the mode field tells the two requests apart.
    /// </summary>
    private const string URL_EVENT_DATA = "http://r100g.game-server.example/r100g/event_log.php";
    private const bool IAP_TEST_MODE = false;
    /// <summary>
    /// Both receipt coroutines post here with mode "SaveChargeData".
    /// </summary>
    private const string URL_IAP_CHECK = "http://r100g.game-server.example/r100g/appcharge.php";
    /// <summary>
    /// Used as the base of a GET query string in SetPushToken, not as a form post.
    /// </summary>
    private const string URL_PUSH_DATA = "http://r100g.game-server.example/r100g/token.php";
    /// <summary>
    /// Only setEventBannerUserData posts here, with mode "CheckAndUpdateUser".
    /// </summary>
    private const string URL_EVENTBANNER_DATA = "http://r100g.game-server.example/r100g/banner_touch.php";

    // message server
    private const string URL_GETINVITE_DATA = "http://r100g.game-server.example/r100g/invite.php";
    /// <summary>
    /// GetMessageList, OpenMessage, OpenAllMessage and GetTimeAndMessageCount all post here and
    /// differ only in mode and body.
    /// </summary>
    private const string URL_GETMESSAGE_DATA = "http://r100g.game-server.example/r100g/message.php";


    // rank server    
    private const string URL_WORLDRANKING_GAMERESULT = "https://rank.game-server.example/r100g/update_result.php";
    /// <summary>
    /// SetWorldRankingData posts only a body and its checksum here, without the shared header or a
    /// mode field.
    /// </summary>
    private const string URL_WORLDRANKING_DATA = "https://rank.game-server.example/r100g/get_ranking.php";
    /// <summary>
    /// Same body-and-check form as the world ranking request; the reply is passed whole to
    /// KakaoLeaderBoard.
    /// </summary>
    private const string URL_FRIENDSRANKING_DATA = "https://rank.game-server.example/r100g/get_ranking_friends.php";
    /// <summary>
    /// SetServerTimeData posts an empty form here.
    /// </summary>
    private const string URL_SERVERTIME_DATA = "https://rank.game-server.example/r100g/get_time.php";



    // hub server
    private const string URL_HUB_AUTOLOGIN = "https://hub.game-server.example/auto_login_check.php";
    /// <summary>
    /// GetPopup_info posts the header JSON here under the field name "data" instead of "head".
    /// </summary>
    private const string URL_POPUP_INFO = "http://hub.game-server.example/cross_popup/popup_info.php";


    // log server
    private const string URL_LOG = "http://log.game-server.example/glog/put.php";


    // result event
    private DataStreamManagerDelegate _dataStreamManagerDelegate;
    /// <summary>
    /// Receives failure codes from every non-receipt coroutine. The add accessor below keeps at
    /// most one handler.
    /// </summary>
    private DataStreamManagerDelegate _dataStreamManagerErrorDelegate;
    /// <summary>
    /// Success callback for the receipt coroutines. Its first argument is the product id from the
    /// verified reply, not a mode name.
    /// </summary>
    private DataStreamIAPManagerDelegate _dataStreamIAPManagerDelegate;
    /// <summary>
    /// Failure callback for the receipt coroutines. It also receives the GooglePurchase describing
    /// the transaction that failed.
    /// </summary>
    private DataStreamIAPErrorManagerDelegate _dataStreamIAPManagerErrorDelegate;
#endregion

#region Class_Variable_Setting
    // Send_Header_Info_d (System_Public_Data)
    private string osType;
    /// <summary>
    /// mType holds Constants.CURRENT_MARKET as text. Together with osType and gameCode it is copied
    /// into msgHeader once, in the constructor.
    /// </summary>
    private string mType;
    private string gameCode;
    public static readonly string networkType = "R";
    /// <summary>
    /// MsgHeader is a struct stored in this field, so changes through ChangeMsgHeaderSyncTime alter
    /// this copy directly. Each coroutine serializes it afresh when it builds its request.
    /// </summary>
    private MsgHeader msgHeader;
    /// <summary>
    /// Shared by all coroutines. Each parsing coroutine replaces it with a new object from the
    /// reply, so coroutines running at the same time overwrite each other's result.
    /// </summary>
    private ClsReturn clsReturn;
    /// <summary>
    /// Cleared at the start of most coroutines. Only sendToServer and sendToServerGET put a reply
    /// text or an error into it.
    /// </summary>
    private string msgResult;
    /// <summary>
    /// Backing text for MsgBuffer, which empties it every time it is read.
    /// </summary>
    private string msgBuffer;
    /// <summary>
    /// JsonMapper.ToJson turns this struct into the "head" form field. Its public property names
    /// therefore become the JSON keys the server receives, and renaming one changes the request
    /// format.
    /// </summary>
    public struct MsgHeader
    {
        private string deviceid;
        private string ostype;
        private string service;
        private string mtype;
        private string loginid;
        private string os;
        private string language;
        private string model;
        private string appversion;
        /// <summary>
        /// Exposed under the JSON name "ct". It stays 0 until ChangeMsgHeaderSyncTime sets it.
        /// </summary>
        private double clientTime;
        private string hubid;
        private string country;
        private string adid;

        public string Deviceid
        {
            get
            {
                return deviceid;
            }
            set
            {
                deviceid = value;
            }
        }

        public string Ostype
        {
            get
            {
                return ostype;
            }
            set
            {
                ostype = value;
            }
        }

        public string Service
        {
            get
            {
                return service;
            }
            set
            {
                service = value;
            }
        }

        public string Mtype
        {
            get
            {
                return mtype;
            }
            set
            {
                mtype = value;
            }
        }

        public string Loginid
        {
            get
            {
                return loginid;
            }
            set
            {
                loginid = value;
            }
        }

        public string Os
        {
            get
            {
                return os;
            }
            set
            {
                os = value;
            }
        }

        public string Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }

        public string Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
            }
        }

        public string AppVersion
        {
            get
            {
                return appversion;
            }
            set
            {
                appversion = value;
            }
        }

        /// <summary>
        /// Because LitJson uses the property name, this value is sent under the key "ct" and not
        /// "clientTime".
        /// </summary>
        public double ct
        {
            get
            {
                return clientTime;
            }
            set
            {
                clientTime = value;
            }
        }

        public string Hubid
        {
            get
            {
                return hubid;
            }
            set
            {
                hubid = value;
            }
        }
        public string Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
            }
        }
        /// <summary>
        /// Set to an empty string by the constructor. Nothing in this class assigns it afterwards.
        /// </summary>
        public string ADID
        {
            get
            {
                return adid;
            }
            set
            {
                adid = value;
            }
        }
    }
    /// <summary>
    /// Shape of the server's JSON reply envelope. LitJson fills these properties by name, so the
    /// reply keys must match them, for example "result", "error_msg" and "data".
    /// </summary>
    public class ClsReturn
    {
        public ClsReturn()
        {
        }
        /// <summary>
        /// false means the server rejected the request. Callers then branch on error_msg values
        /// such as "TIME_ERROR" or "USER_NOT_FOUND".
        /// </summary>
        public bool result
        {
            get;
            set;
        }
        public string error_msg
        {
            get;
            set;
        }
        public string data
        {
            get;
            set;
        }
        /// <summary>
        /// MD5 over data plus the seed, and in getUserData over data plus extend plus the seed. The
        /// coroutines recompute it and compare it with this value before using data.
        /// </summary>
        public string check
        {
            get;
            set;
        }

        /// <summary>
        /// Extra JSON that is only consumed by getUserData, which passes it to
        /// Managers.Balance.SetUserDataExtend when it is not empty.
        /// </summary>
        public string extend
        {
            get;
            set;
        }
        /// <summary>
        /// Resets the current object to false and empty strings. Callers that then assign a freshly
        /// parsed object to clsReturn replace this instance anyway, so the reset matters only until
        /// that assignment.
        /// </summary>
        public void init()
        {
            this.result = false;
            this.error_msg = string.Empty;
            this.data = string.Empty;
            this.check = string.Empty;
            this.extend = string.Empty;
        }
    }
#endregion

#region Constructor
    /// <summary>
    /// リクエストデータ共通ヘッダー文情報の作成
    /// </summary>
    /// <param name="loginid">プレイヤID</param>
    /// <param name="ver">バージョン情報</param>
    public DataStream(string loginid, string ver, string hubid, string country)
    {
        // The same operating-system code "2" is written literally into the push-token query in
        // SetPushToken. The two must stay in step.
        this.osType = "2";
        this.mType = Constants.CURRENT_MARKET.ToString();
        this.gameCode = "R100G";

        msgBuffer = string.Empty;
        msgHeader = new MsgHeader();
        // The same device identifier is also sent as "udid" in SetPushToken, so header and push
        // registration name the same device.
        msgHeader.Deviceid = SystemInfo.deviceUniqueIdentifier;
        msgHeader.Ostype = osType;
        msgHeader.Service = gameCode;
        msgHeader.Mtype = mType;
        msgHeader.Loginid = loginid;
        msgHeader.Os = SystemInfo.operatingSystem;
        // Language comes from Managers.Language at construction time. A later change of system
        // language is not picked up by an existing DataStream.
        msgHeader.Language = Managers.Language.GetSystemLanguage();
        msgHeader.Model = SystemInfo.deviceModel;
        msgHeader.AppVersion = ver;
        msgHeader.Hubid = hubid;
        msgHeader.Country = country;
        // Country and hubid are fixed for the lifetime of this object, because no setter here
        // changes them after construction.
        msgHeader.ADID = string.Empty;
         
        addMessageBuffer("DataStream Init. OK...");
        // Created after the header is built so that clsReturn.init() in the coroutines always has
        // an object to reset.
        clsReturn = new ClsReturn();
    }


    /// <summary>
    /// The add accessor sets the backing delegate to null and then adds value. Each subscription
    /// therefore replaces the previous handler rather than chaining, so only the last subscriber is
    /// called.
    /// </summary>
    public event DataStreamManagerDelegate DataStreamManagerEvent
    {
        add
        {
            // Because the field is nulled first, the following null test is always true, and value
            // is always attached as the sole handler.
            _dataStreamManagerDelegate = null;

            if (_dataStreamManagerDelegate == null)
            {
                _dataStreamManagerDelegate += value;
            }
        }

        remove
        {
            _dataStreamManagerDelegate -= value;
        }
    }

    /// <summary>
    /// Follows the same replace-on-add rule as DataStreamManagerEvent. Only the most recently added
    /// error handler receives failure codes.
    /// </summary>
    public event DataStreamManagerDelegate DataStreamManagerErrorEvent
    {
        add
        {
            _dataStreamManagerErrorDelegate = null;

            if (_dataStreamManagerErrorDelegate == null)
            {
                _dataStreamManagerErrorDelegate += value;
            }
        }
        remove
        {
            _dataStreamManagerErrorDelegate -= value;
        }
    }

    /// <summary>
    /// Keeps a single IAP success handler. A new subscription replaces the old one.
    /// </summary>
    public event DataStreamIAPManagerDelegate DataStreamIAPManagerEvent
    {
        add
        {
            _dataStreamIAPManagerDelegate = null;

            if (_dataStreamIAPManagerDelegate == null)
            {
                _dataStreamIAPManagerDelegate += value;
            }
        }

        remove
        {
            _dataStreamIAPManagerDelegate -= value;
        }
    }

    /// <summary>
    /// Keeps a single IAP error handler. Removing a handler that is not the current one leaves the
    /// stored handler as it was.
    /// </summary>
    public event DataStreamIAPErrorManagerDelegate DataStreamIAPManagerErrorEvent
    {
        add
        {
            _dataStreamIAPManagerErrorDelegate = null;

            if (_dataStreamIAPManagerErrorDelegate == null)
            {
                _dataStreamIAPManagerErrorDelegate += value;
            }
        }
        remove
        {
            _dataStreamIAPManagerErrorDelegate -= value;
        }
    }
    /// <summary>
    /// Write-only. It stores the value into the header's "ct" field, so every request built
    /// afterwards carries this client time.
    /// </summary>
    public double ChangeMsgHeaderSyncTime
    {
        set
        {
            // This assignment works on the field itself, not on a copy, because msgHeader is a
            // field and not a property returning a struct.
            msgHeader.ct = value;
        }
    }
    #endregion

#region Main_Common_Messeage
    /// <summary>
    /// Read-once. The getter returns the accumulated text and empties the buffer, so a second read
    /// right after returns an empty string.
    /// </summary>
    public string MsgBuffer
    {
        get
        {
            string retVal = msgBuffer;
            msgBuffer = string.Empty;

            return retVal;
        }
    }
#endregion

    
    #region GETHUB
    /// <summary>
    /// Posts the stored hub id and password with a header and an empty body. It then branches on
    /// the integer "status" in the reply: 1 sends 6601, 0 with "Login failed" sends 6602, 0 with
    /// any other message sends 6613, another status sends 6612, and a transport error sends 6611.
    /// </summary>
    public IEnumerator setHubAutoLogin()
    {
        Debug.Log("setHubAutoLogin");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = string.Empty;
        // With an empty body the checksum covers the header JSON and the seed only.
        string check = getParameterCheckSum(header + body);

        clsReturn.init();

        string sendMode = "setHubAutoLogin";
        string url = URL_HUB_AUTOLOGIN;
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);
        // These two fields are posted in addition to the usual mode, head, body and check fields.
        // They are read from KakaoMyInfo at the moment the form is built.
        form.AddField("loginid", KakaoMyInfo.Instance.myInfo.hub_id);
        form.AddField("loginpw", KakaoMyInfo.Instance.myInfo.hub_pwd);

        WWW www = new WWW(url, form);

        yield return www;


        // Only transport success is tested here. A reply with an error status still enters this
        // branch and is decoded below.
        if (www.error == null || www.error.Equals(string.Empty))
        {
            clsReturn.init();   // return data clear.
            // The reply is also mapped into clsReturn, but the branching below reads only the
            // SimpleJSON view of the same text.
            clsReturn = JsonMapper.ToObject<ClsReturn>(www.text);

            JSONNode root = JSON.Parse(www.text);
            if(root["status"].AsInt == 1)
            {
                // The nickname is saved first and then read back with the stored id and password.
                // setHub therefore receives what PlayerPrefs holds, not the values that were
                // posted.
                PlayerPrefs.SetString("hubNickName", (string)root["nickname"]);
                KakaoMyInfo.Instance.setHub(
                    PlayerPrefs.GetString("hubUserId", string.Empty),
                    PlayerPrefs.GetString("hubUserPw", string.Empty),
                    PlayerPrefs.GetString("hubNickName", string.Empty)
                    );

                if (_dataStreamManagerDelegate != null)
                {
                    _dataStreamManagerDelegate(sendMode, 6601);
                }
            }
            else if(root["status"].AsInt == 0)
            {
                string error_msg  = root["error_msg"].Value;

                // An exact, case-sensitive match. Only this message clears the saved credentials;
                // any other text from a status-0 reply leaves them in place.
                if(error_msg.Equals("Login failed"))
                {
                    // All three keys are blanked before setHub is called, so the hub info is reset
                    // to empty strings and the success delegate is told 6602.
                    PlayerPrefs.SetString("hubUserId", string.Empty);
                    PlayerPrefs.SetString("hubUserPw", string.Empty);
                    PlayerPrefs.SetString("hubNickName", string.Empty);

                    KakaoMyInfo.Instance.setHub(
                        PlayerPrefs.GetString("hubUserId", string.Empty),
                        PlayerPrefs.GetString("hubUserPw", string.Empty),
                        PlayerPrefs.GetString("hubNickName", string.Empty)
                        );

                    if (_dataStreamManagerDelegate != null)
                    {
                        _dataStreamManagerDelegate(sendMode, 6602);
                    }

                }
                else
                {
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        // A status-0 reply with an unrecognised message is reported as 6613, and
                        // the stored credentials are kept.
                        _dataStreamManagerErrorDelegate(sendMode, 6613);
                    }
                }
            }
            else
            {
                if (_dataStreamManagerErrorDelegate != null)
                {
                    // Any status other than 0 or 1, including a missing status that SimpleJSON
                    // reads as 0, is handled above. Only other values reach 6612.
                    _dataStreamManagerErrorDelegate(sendMode, 6612);
                }
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);

            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 6611);
            }
        }
    }
    #endregion

    #region Balance_Function

    // ================ 초기 밸런스 데이터 관련 ================

    // 서버와 밸런스 데이터 초기화
    public IEnumerator makeBalanceData(object obj)
    {
        // Posts obj as JSON in the body to the balance endpoint and reports 101 on any transport
        // success or 111 on a transport error. The reply text is not parsed.
        Debug.Log("makeBalanceData");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = JsonMapper.ToJson(obj);
        string check = getParameterCheckSum(header + body);

        clsReturn.init();   // return data clear.

        string sendMode = "MakeBalanceData";
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);
        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www;
        // sendMode is a fixed literal in this method, so the chain always takes its first branch.
        // Here "MakeBalanceData" selects URL_BALANCE_DATA.
        if (sendMode.Equals("ReadBalanceData") || sendMode.Equals("ReadBalanceDataDebug") || sendMode.Equals("MakeBalanceData"))
        {
            www = new WWW(URL_BALANCE_DATA, form);
        }
        else if (sendMode.Equals("GetConData"))
        {
            www = new WWW(URL_INITCONNECT_DATA, form);
        }
        else
        {
            www = new WWW(URL_USER_DATA, form);
        }

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            // Success is decided by transport status alone. A reply carrying result false is still
            // reported as 101.
            addMessageBuffer("RESPONSE OK: " + www.text);

            if (_dataStreamManagerDelegate != null)
            {
                _dataStreamManagerDelegate(sendMode, 101);
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);

            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 111);
            }
        }
         
    }

    // 서버에서 밸런스 데이터 읽기
    // 서버 데이터의 무결성을 점검해서 로컬 데이터를 갱신함
    public IEnumerator getBalanceData()
    {
        // Requests balance data with the literal body "N/A". Success (201) needs, in order: a
        // transport success, result true, a matching checksum over data, a non-null
        // Managers.Balance, and a server stamp within the time window.
        Debug.Log("getBalanceData");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        // The text "N/A" is what the server receives as body and what the checksum covers. It is
        // not a null or empty marker.
        string body = "N/A";
        string check = getParameterCheckSum(header + body);

        string sendMode = "ReadBalanceData";     // "ReadBalanceData" or "ReadBalanceDataDebug"
        
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www;
        if (sendMode.Equals("ReadBalanceData") || sendMode.Equals("ReadBalanceDataDebug") || sendMode.Equals("MakeBalanceData"))
        {
            www = new WWW(URL_BALANCE_DATA, form);
        }
        else if (sendMode.Equals("GetConData"))
        {
            www = new WWW(URL_INITCONNECT_DATA, form);
        }
        else
        {
            www = new WWW(URL_USER_DATA, form);
        }

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);

            clsReturn.init();   // return data clear.
            clsReturn = JsonMapper.ToObject<ClsReturn>(www.text);

            // Each failed step sends its own code: 211 for result false, 231 for a checksum
            // mismatch, 221 when Managers.Balance is null, and 1133 for a stamp outside the
            // window.
            if (clsReturn.result)
            {
                // The reply checksum covers only data plus the seed. For example, data "{...}" is
                // checked against MD5("{...}" + seed).
                if (clsReturn.check.Equals(getParameterCheckSum(clsReturn.data)))
                {
                    if (Managers.Balance != null)
                    {
                        // The data is stored before the time check. ServerStamp below is read from
                        // this freshly stored balance, which is why the time check has to follow
                        // the store.
                        Managers.Balance.SetBalanceData(clsReturn.data);

                        if (getTimeCheck(Managers.Balance.Balance.ServerStamp))
                        {
                            if (_dataStreamManagerDelegate != null)
                            {
                                _dataStreamManagerDelegate(sendMode, 201);
                            }
                        }
                        else
                        {
                            // On a time mismatch the data just stored is replaced by an empty
                            // BalanceData, so the rejected values are not left in place.
                            Managers.Balance.Balance = new GameBalanceDataManager.BalanceData();

                            Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                            if (_dataStreamManagerErrorDelegate != null)
                            {
                                _dataStreamManagerErrorDelegate(sendMode, 1133);
                            }
                        }
                    }                    
                    else
                    {
                        if (_dataStreamManagerErrorDelegate != null)
                        {
                            _dataStreamManagerErrorDelegate(sendMode, 221);
                        }
                    }
                }
                else
                {
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 231);
                    }
                }
            }
            else
            {
                if (_dataStreamManagerErrorDelegate != null)
                {
                    _dataStreamManagerErrorDelegate(sendMode, 211);
                }
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);
            if (_dataStreamManagerErrorDelegate != null)
            {
                // A transport error sends 211, the same code as a reply with result false, so a
                // listener cannot tell the two apart by code.
                _dataStreamManagerErrorDelegate(sendMode, 211);
            }
        }
        
    }

    // 서버에서 밸런스 서브 데이터 읽기
    // 서버 데이터의 무결성을 점검해서 로컬 데이터를 갱신함
    public IEnumerator getBalanceSubData()
    {
        // Same verification chain as getBalanceData for the sub data. Its codes are 601 on
        // success, 611 for result false or a transport error, 631 for a checksum mismatch, 621
        // when Managers.Balance is null, and 1133 for a time mismatch, including a server-reported
        // "TIME_ERROR".
        Debug.Log("getBalanceSubData");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = "N/A";
        string check = getParameterCheckSum(header + body);

        string sendMode = "ReadBalanceDataSub";

        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www;
        // With sendMode "ReadBalanceDataSub" the first two tests fail and the third picks
        // URL_BALANCESUB_DATA.
        if (sendMode.Equals("ReadBalanceData") || sendMode.Equals("ReadBalanceDataDebug") || sendMode.Equals("MakeBalanceData"))
        {
            www = new WWW(URL_BALANCE_DATA, form);
        }
        else if (sendMode.Equals("GetConData"))
        {
            www = new WWW(URL_INITCONNECT_DATA, form);
        }
        else if (sendMode.Equals("ReadBalanceDataSub"))
        {
            www = new WWW(URL_BALANCESUB_DATA, form);
        }
        else
        {
            www = new WWW(URL_USER_DATA, form);
        }

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);

            clsReturn.init();   // return data clear.
            clsReturn = JsonMapper.ToObject<ClsReturn>(www.text);

            if (clsReturn.result)
            {
                if (clsReturn.check.Equals(getParameterCheckSum(clsReturn.data)))
                {
                    if (Managers.Balance != null)
                    {
                        Managers.Balance.SetBalanceSubData(clsReturn.data);

                        if (getTimeCheck(Managers.Balance.BalanceSub.ServerStamp))
                        {
                            if (_dataStreamManagerDelegate != null)
                            {
                                _dataStreamManagerDelegate(sendMode, 601);
                            }
                        }
                        else
                        {
                            GameBalanceDataManager.BalanceSubData newBalance = new GameBalanceDataManager.BalanceSubData();
                            // As in getBalanceData, the sub data stored a moment earlier is
                            // replaced with an empty object when its stamp falls outside the
                            // window.
                            Managers.Balance.BalanceSub = newBalance;

                            Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                            if (_dataStreamManagerErrorDelegate != null)
                            {
                                _dataStreamManagerErrorDelegate(sendMode, 1133);
                            }
                        }
                    }
                    else
                    {
                        if (_dataStreamManagerErrorDelegate != null)
                        {
                            _dataStreamManagerErrorDelegate(sendMode, 621);
                        }
                    }
                }
                else
                {
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 631);
                    }
                }
            }
            else if (!clsReturn.result && clsReturn.error_msg == "TIME_ERROR")
            {
                // The server's own "TIME_ERROR" rejection shows the same popup and code 1133 as a
                // failed local time check.
                Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                if (_dataStreamManagerErrorDelegate != null)
                {
                    _dataStreamManagerErrorDelegate(sendMode, 1133);
                }
            }
            else
            {
                if (_dataStreamManagerErrorDelegate != null)
                {
                    _dataStreamManagerErrorDelegate(sendMode, 611);
                }
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 611);
            }
        }
    }

    // ================ 사용자 데이터 관련 ================

    // 사용자 데이터 저장
    public IEnumerator putUserData(object obj, string strSendmode, string extendString)
    {
        // Posts obj as JSON with an optional extend string under the caller's mode. It reports 301
        // on result true, 40 for "USER_NOT_FOUND", 1133 for "TIME_ERROR", 44444 for
        // "MEM_RESET_ERROR", and 311 for any other failure.
        addMessageBuffer("putUserData");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = JsonMapper.ToJson(obj);
        string extend = extendString;

        // A null extend becomes the empty string, so the checksum and the "extend" form field are
        // built from the same value.
        if (extendString == null)
        {
            extend = string.Empty;
        }

        // The checksum spans all three parts in order. For header H, body B and an empty extend,
        // it is MD5(H + B + seed).
        string check = getParameterCheckSum(header + body + extend);

        string sendMode = strSendmode;
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("extend", extend);
        form.AddField("check", check);

        WWW www;
        // The destination depends on the caller's mode: the three balance modes go to
        // URL_BALANCE_DATA, "GetConData" to URL_INITCONNECT_DATA, and anything else, for example
        // "SaveUserData", to URL_USER_DATA.
        if (sendMode.Equals("ReadBalanceData") || sendMode.Equals("ReadBalanceDataDebug") || sendMode.Equals("MakeBalanceData"))
        {
            www = new WWW(URL_BALANCE_DATA, form);
        }
        else if (sendMode.Equals("GetConData"))
        {
            www = new WWW(URL_INITCONNECT_DATA, form);
        }
        else
        {
            www = new WWW(URL_USER_DATA, form);
        }

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);

            clsReturn.init();   // return data clear.
            clsReturn = JsonMapper.ToObject<ClsReturn>(www.text);

            // The reply checksum is not checked here. result true alone is enough to report 301.
            if (clsReturn.result)
            {
                if (_dataStreamManagerDelegate != null)
                {
                    _dataStreamManagerDelegate(sendMode, 301);
                }
            }
            else if (!clsReturn.result)
            {
                if (clsReturn.error_msg == "TIME_ERROR")
                {
                    Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 1133);
                    }
                }
                else if (clsReturn.error_msg == "USER_NOT_FOUND")//user not found
                {
                    // rebalance request
                    if (_dataStreamManagerDelegate != null)
                    {
                        // "USER_NOT_FOUND" is sent through the success delegate with state 40, not
                        // through the error delegate, so listeners must check for 40 there.
                        _dataStreamManagerDelegate(sendMode, 40);
                    }
                }
                else if (clsReturn.error_msg == "MEM_RESET_ERROR")
                {
                    Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.invalidGame);

                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        // "MEM_RESET_ERROR" shows the invalidGame popup before reporting 44444.
                        _dataStreamManagerErrorDelegate(sendMode, 44444);
                    }
                }
                else
                {
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 311);
                    }
                }
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 311);
            }
        }
    }

    // 사용자 데이터 읽기
    public IEnumerator getUserData(string _body)
    {
        // Fetches the user record with the caller's body. If every check passes it replaces
        // Managers.UserData.UserInfor and reports 401. The other outcomes are 431 for a checksum
        // mismatch, 421 when Managers.UserData is null, 1133 for time problems, 40 for
        // "USER_NOT_FOUND", and 411 for a transport error.
        Debug.Log("getUserData getUserData getUserData getUserData");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = _body;

        string check = getParameterCheckSum(header + body);
        // The coroutine pauses one frame after computing the checksum and before building and
        // sending the form.
        yield return null;
       
        string sendMode = "ReadUserData";     
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www;
        if (sendMode.Equals("ReadBalanceData") || sendMode.Equals("ReadBalanceDataDebug") || sendMode.Equals("MakeBalanceData"))
        {
            www = new WWW(URL_BALANCE_DATA, form);
        }
        else if (sendMode.Equals("GetConData"))
        {
            www = new WWW(URL_INITCONNECT_DATA, form);
        }
        else
        {
            www = new WWW(URL_USER_DATA, form);
        }

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);

            clsReturn.init();   // return data clear.
            clsReturn = JsonMapper.ToObject<ClsReturn>(www.text);
            if (clsReturn.result)
            {
                // Unlike the other readers, this checksum spans data followed by extend. With data
                // D and extend E it must equal MD5(D + E + seed), and with an empty extend it
                // reduces to MD5(D + seed).
                if (clsReturn.check.Equals(getParameterCheckSum(clsReturn.data + clsReturn.extend)))
                {
                    if (Managers.UserData != null)
                    {
                        UserDataManager.UserInfo newUserInfo = Managers.UserData.UserInfor;
                        // The record is decoded from the reply data. The value read from UserInfor
                        // on the line above is replaced by this result.
                        newUserInfo = JsonMapper.ToObject<UserDataManager.UserInfo>(clsReturn.data);

                        // rewardList
                        if (newUserInfo.RewardPresentList == null)
                        {
                            // A missing list is replaced with four zero entries, so code reading
                            // it can index 0 to 3 without a null check.
                            newUserInfo.RewardPresentList = new Int32[4];
                        }

                        // specialRewardMessageList
                        if (newUserInfo.SpecialRewardMessageList == null)
                        {
                            // A missing list becomes empty rather than null.
                            newUserInfo.SpecialRewardMessageList = new List<string> { };
                        }

                        // NewInviteTime
                        if (newUserInfo.NewInviteTime.Equals(string.Empty))
                        {
                            newUserInfo.NewInviteTime = 0;
                        }

                        // The extend data goes to Managers.Balance before the time check, so it is
                        // applied even when the stamp check below rejects the user record.
                        if (clsReturn.extend != null && !clsReturn.extend.Equals(string.Empty))
                        {
                            Managers.Balance.SetUserDataExtend(clsReturn.extend);
                        }

                        // Only the assignment of UserInfor waits for the time check. A stamp
                        // outside the window leaves the previous user record in place and reports
                        // 1133.
                        if (getTimeCheck(newUserInfo.ServerStamp))
                        {
                            Managers.UserData.UserInfor = newUserInfo;
                            if (_dataStreamManagerDelegate != null)
                            {
                                _dataStreamManagerDelegate(sendMode, 401);
                            }
                        }
                        else
                        {
                            Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                            if (_dataStreamManagerErrorDelegate != null)
                            {
                                _dataStreamManagerErrorDelegate(sendMode, 1133);
                            }
                        }
                    }
                    else
                    {
                        if (_dataStreamManagerErrorDelegate != null)
                        {
                            _dataStreamManagerErrorDelegate(sendMode, 421);
                        }
                    }
                }
                else
                {
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 431);
                    }
                }
            }
            else if (!clsReturn.result)
            {
                // With result false, only "TIME_ERROR" and "USER_NOT_FOUND" produce a callback.
                // Any other error_msg ends the coroutine without notifying a listener.
                if (clsReturn.error_msg == "TIME_ERROR")
                {
                    Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 1133);
                    }
                }
                else if (clsReturn.error_msg == "USER_NOT_FOUND")
                {
                    if (_dataStreamManagerDelegate != null)
                    {
                        _dataStreamManagerDelegate(sendMode, 40);
                    }
                }
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);
            if (_dataStreamManagerErrorDelegate != null)
            {
                // Transport failures report 411, which is separate from the parse-level codes
                // above.
                _dataStreamManagerErrorDelegate(sendMode, 411);
            }
        }
    }
    #endregion

    #region WorldRanking_Function
    //랭킹 점수 업로드
    public IEnumerator SetWorldRankingGameResult(string str)
    {
        // Posts a caller-built body and its checksum, with no header or mode, to the ranking
        // result endpoint. It reports 401 on transport success and 1133 on a transport error,
        // without reading the reply.
        Debug.Log("SetWorldRankingGameResult");

        string body = str;
        // The checksum covers the body alone plus the seed, because this endpoint receives no
        // header.
        string check = getParameterCheckSum(body);

        string sendMode = "SetWorldRankingGameResult";
        yield return null;

        WWWForm form = new WWWForm();
        form.AddField("body", body);
        form.AddField("check", check);


        WWW www = new WWW(URL_WORLDRANKING_GAMERESULT, form);

        yield return www;

        if (www.error == null || www.error.Equals(string.Empty))
        {

            if (_dataStreamManagerDelegate != null)
            {
                _dataStreamManagerDelegate(sendMode, 401);
            }
        }
        else
        {
            if (_dataStreamManagerErrorDelegate != null)
            {
                // The ranking requests use 1133 for a network failure, the same code that other
                // requests use for a time mismatch.
                _dataStreamManagerErrorDelegate(sendMode, 1133);
            }
        }
    }
    //랭킹다운
    public IEnumerator SetWorldRankingData(string str)
    {
        // Downloads world rankings with a body-only form and hands the raw reply text to
        // KakaoLeaderBoard before reporting 401.
        Debug.Log("SetWorldRankingData");

        string body = str;
        string check = getParameterCheckSum(body);

        string sendMode = "SetWorldRankingData";
        yield return null;

        WWWForm form = new WWWForm();
        form.AddField("body", body);
        form.AddField("check", check);
        
        WWW www = new WWW(URL_WORLDRANKING_DATA, form);

        yield return www;

        if (www.error == null || www.error.Equals(string.Empty))
        {
            // The reply is passed on unparsed and unverified. Any interpretation, including an
            // error payload, happens in setWorldRankingData.
            KakaoLeaderBoard.Instance.setWorldRankingData((www.text));
            if (_dataStreamManagerDelegate != null)
            {
                _dataStreamManagerDelegate(sendMode, 401);
            }
        }
        else
        {
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 1133);
            }
        }
    }
    //친구 랭킹다운
    public IEnumerator SetFriendsRankingData(string str)
    {
        // Same flow as SetWorldRankingData, but for the friends endpoint and
        // setFriendsRankingData.
        Debug.Log("SetFriendsRankingData");

        string body = str;
        string check = getParameterCheckSum(body);

        string sendMode = "SetFriendsRankingData";
        yield return null;

        WWWForm form = new WWWForm();
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_FRIENDSRANKING_DATA, form);

        yield return www;

        if (www.error == null || www.error.Equals(string.Empty))
        {
            // This call runs on any transport success, before the listener is told 401.
            KakaoLeaderBoard.Instance.setFriendsRankingData((www.text));
            if (_dataStreamManagerDelegate != null)
            {
                _dataStreamManagerDelegate(sendMode, 401);
            }
        }
        else
        {
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 1133);
            }
        }
    }
    #endregion

    #region Message_Function

    /// <summary>
    /// Posts the caller's body with the shared header to the message endpoint. It reads the
    /// SimpleJSON "result" flag and passes "data" to KakaoMyInfo.setInviteCount, reporting 401, 431
    /// for result false, or 1133 for a transport error.
    /// </summary>
    public IEnumerator GetInviteCount(string _body)
    {
        Debug.Log("GetInviteCount");
        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = _body;

        string check = getParameterCheckSum(header + body);

        yield return null;

        string sendMode = "GetInviteCount";

        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_GETINVITE_DATA, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            // SimpleJSON is used here instead of ClsReturn, so clsReturn is left as the previous
            // request set it.
            JSONNode root = JSON.Parse(www.text);

            string strData = (string)root["data"];
            string strcheck = (string)root["check"];
            bool result = root["result"].AsBool;

            if (result)
            {
                // Only the data field is passed, as a string. The reply checksum is not compared
                // here.
                KakaoMyInfo.Instance.setInviteCount((strData));
                if (_dataStreamManagerDelegate != null)
                {
                    _dataStreamManagerDelegate(sendMode, 401);
                }
            }
            else
            {
                if (_dataStreamManagerErrorDelegate != null)
                {
                    _dataStreamManagerErrorDelegate(sendMode, 431);
                }
            }
        }
        else
        {
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 1133);
            }
        }
    }

    /// <summary>
    /// Sends an empty form to the server-time endpoint and passes the whole reply text to
    /// KakaoMyInfo.setServerTimeData. It reports 401 or, on a transport error, 1133.
    /// </summary>
    public IEnumerator SetServerTimeData()
    {
        Debug.Log("SetServerTimeData");

        string sendMode = "SetServerTimeData";

        yield return null;

        WWWForm form = new WWWForm();
        WWW www = new WWW(URL_SERVERTIME_DATA, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            KakaoMyInfo.Instance.setServerTimeData((www.text));
            if (_dataStreamManagerDelegate != null)
            {
                _dataStreamManagerDelegate(sendMode, 401);
            }
        }
        else
        {
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 1133);
            }
        }
    }

    /// <summary>
    /// Requests the message list with body "N/A". When "result" is true it passes the entire reply
    /// text, not only the data field, to KakaoLeaderBoard.setReciveMessages.
    /// </summary>
    public IEnumerator GetMessageList()
    {
        Debug.Log("GetMessageList");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = "N/A";

        string check = getParameterCheckSum(header + body);
        yield return null;

        string sendMode = "GetMessageList";

        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_GETMESSAGE_DATA, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            JSONNode root = JSON.Parse(www.text);

            string strData = (string)root["data"];
            string strcheck = (string)root["check"];
            bool result = root["result"].AsBool;

            if (result)
            {
                // The full JSON text, envelope included, is handed over, so the receiver must pick
                // the data out of it itself.
                KakaoLeaderBoard.Instance.setReciveMessages((www.text));
                if (_dataStreamManagerDelegate != null)
                {
                    _dataStreamManagerDelegate(sendMode, 401);
                }
            }
            else
            {
                if (_dataStreamManagerErrorDelegate != null)
                {
                    _dataStreamManagerErrorDelegate(sendMode, 431);
                }
            }
        }
        else
        {
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 1133);
            }
        }
    }

    /// <summary>
    /// Sends the caller's body under mode "OpenMessage". It reports 401 or 431 from the "result"
    /// flag alone, and 1133 for a transport error. No reply data is stored.
    /// </summary>
    public IEnumerator OpenMessage(string _body)
    {
        Debug.Log("OpenMessage");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = _body;

        string check = getParameterCheckSum(header + body);

        yield return null;

        string sendMode = "OpenMessage";

        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_GETMESSAGE_DATA, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            JSONNode root = JSON.Parse(www.text);

            string strData = (string)root["data"];
            string strcheck = (string)root["check"];
            bool result = root["result"].AsBool;

            if (result)
            {
                if (_dataStreamManagerDelegate != null)
                {
                    _dataStreamManagerDelegate(sendMode, 401);
                }
            }
            else
            {
                if (_dataStreamManagerErrorDelegate != null)
                {
                    _dataStreamManagerErrorDelegate(sendMode, 431);
                }
            }
        }
        else
        {
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 1133);
            }
        }
    }

    /// <summary>
    /// Same form and code mapping as OpenMessage, with body "N/A" and mode "OpenAllMessage".
    /// </summary>
    public IEnumerator OpenAllMessage()
    {
        Debug.Log("OpenAllMessage");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = "N/A";

        string check = getParameterCheckSum(header + body);

        yield return null;

        string sendMode = "OpenAllMessage";

        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_GETMESSAGE_DATA, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            JSONNode root = JSON.Parse(www.text);

            string strData = (string)root["data"];
            string strcheck = (string)root["check"];
            bool result = root["result"].AsBool;

            if (result)
            {
                if (_dataStreamManagerDelegate != null)
                {
                    _dataStreamManagerDelegate(sendMode, 401);
                }
            }
            else
            {
                if (_dataStreamManagerErrorDelegate != null)
                {
                    _dataStreamManagerErrorDelegate(sendMode, 431);
                }
            }
        }
        else
        {
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 1133);
            }
        }
    }

    /// <summary>
    /// Requests server time and message count. Unlike the other message calls, it checks the reply
    /// checksum over the data field before passing that data to KakaoMyInfo.setServerTimeData.
    /// </summary>
    public IEnumerator GetTimeAndMessageCount()
    {
        Debug.Log("GetTimeAndMessageCount");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = "N/A";

        string check = getParameterCheckSum(header + body);

        yield return null;

        string sendMode = "GetTimeAndMessageCount";

        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_GETMESSAGE_DATA, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            JSONNode root = JSON.Parse(www.text);

            string strData = (string)root["data"];
            string strcheck = (string)root["check"];
            bool result = root["result"].AsBool;

            if (result)
            {
                // A checksum mismatch and result false both report 431, so the listener sees one
                // code for either failure.
                if(strcheck.Equals(getParameterCheckSum(strData)))
                {
                    KakaoMyInfo.Instance.setServerTimeData((strData));
                    if (_dataStreamManagerDelegate != null)
                    {
                        _dataStreamManagerDelegate(sendMode, 401);
                    }
                }
                else
                {
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 431);
                    }
                }
            }
            else
            {
                if (_dataStreamManagerErrorDelegate != null)
                {
                    _dataStreamManagerErrorDelegate(sendMode, 431);
                }
            }
        }
        else
        {
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 1133);
            }
        }


    }
    #endregion

    #region EventBanner_Function
    /// <summary>
    /// Posts a user snapshot plus an extend object naming the banner event under mode
    /// "CheckAndUpdateUser". A verified reply with a good stamp replaces UserInfor and reports 401.
    /// "ALREADY_REWARDED" reports 444, and a transport error reports 411.
    /// </summary>
    public IEnumerator setEventBannerUserData(object obj, int eventIndex)
    {
        Debug.Log("setEventBannerUserData");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = JsonMapper.ToJson(obj);
        // Builds the JSON by hand. For eventIndex 3 the extend is {"ImageBannerEventIndex":3}, and
        // it takes part in the request checksum after the body.
        string extend = ("{\"ImageBannerEventIndex\":" + eventIndex.ToString() + "}");

        string check = getParameterCheckSum(header + body + extend);

        yield return null;

        string sendMode = "CheckAndUpdateUser";
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("extend", extend);
        form.AddField("check", check);

        WWW www;
        www = new WWW(URL_EVENTBANNER_DATA, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);

            clsReturn.init();   // return data clear.
            clsReturn = JsonMapper.ToObject<ClsReturn>(www.text);
            if (clsReturn.result)
            {
                // The reply checksum here covers data alone. Unlike getUserData, no extend from
                // the reply is included or applied.
                if (clsReturn.check.Equals(getParameterCheckSum(clsReturn.data)))
                {
                    if (Managers.UserData != null)
                    {
                        UserDataManager.UserInfo newUserInfo = Managers.UserData.UserInfor;
                        newUserInfo = JsonMapper.ToObject<UserDataManager.UserInfo>(clsReturn.data);

                        if (getTimeCheck(newUserInfo.ServerStamp))
                        {
                            Managers.UserData.UserInfor = newUserInfo;
                            if (_dataStreamManagerDelegate != null)
                            {
                                _dataStreamManagerDelegate(sendMode, 401);
                            }
                        }
                        else
                        {
                            Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                            if (_dataStreamManagerErrorDelegate != null)
                            {
                                _dataStreamManagerErrorDelegate(sendMode, 1133);
                            }
                        }
                    }
                    else
                    {
                        if (_dataStreamManagerErrorDelegate != null)
                        {
                            _dataStreamManagerErrorDelegate(sendMode, 421);
                        }
                    }
                }
                else
                {
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 431);
                    }
                }
            }
            else if (!clsReturn.result)
            {
                if (clsReturn.error_msg == "TIME_ERROR")
                {
                    Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 1133);
                    }
                }
                else if (clsReturn.error_msg == "USER_NOT_FOUND")
                {
                    if (_dataStreamManagerDelegate != null)
                    {
                        _dataStreamManagerDelegate(sendMode, 40);
                    }
                }
                else if (clsReturn.error_msg == "ALREADY_REWARDED")
                {
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        // "ALREADY_REWARDED" is reported as 444. Any other result-false message
                        // not matched above ends without a callback.
                        _dataStreamManagerErrorDelegate(sendMode, 444);
                    }
                }
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);

            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 411);
            }
        }
    }
    #endregion

    #region Notice
    /// <summary>
    /// Loads the connect data with body "N/A". After the usual result and checksum checks it
    /// replaces Managers.ConnectData.InitConnect and reports 501. The failure codes are 531 for a
    /// checksum mismatch, 521 when ConnectData is null, 1133 for "TIME_ERROR", and 511 for a
    /// transport error.
    /// </summary>
    public IEnumerator getInitConnectData()
    {
        Debug.Log("getInitConnectData");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = "N/A";
        string check = getParameterCheckSum(header + body);

        yield return null;

        string sendMode = "GetConData";

        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_INITCONNECT_DATA, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);
            Debug.Log("Respones Ok = " + www.text);

            clsReturn.init();   // return data clear.
            clsReturn = JsonMapper.ToObject<ClsReturn>(www.text);
            if (clsReturn.result)
            {
                if (clsReturn.check.Equals(getParameterCheckSum(clsReturn.data)))
                {
                    if (Managers.ConnectData != null)
                    {
                        ConnectDataManager.InitConnectData newConnent = Managers.ConnectData.InitConnect;

                        // This list is set on the current InitConnect value. The next line then
                        // replaces newConnent with the decoded reply, so the list that finally
                        // matters comes from the null check that follows.
                        newConnent.FullNoticeList = new List<ConnectDataManager.NoticeInfo>();

                        newConnent = JsonMapper.ToObject<ConnectDataManager.InitConnectData>(clsReturn.data);

                        // FullNoticeList
                        if (newConnent.FullNoticeList == null)
                        {
                            // When the reply omits FullNoticeList, an empty list is stored, so
                            // consumers can iterate it without a null check.
                            newConnent.FullNoticeList = new List<ConnectDataManager.NoticeInfo>();
                        }

                        Managers.ConnectData.InitConnect = newConnent;

                        if (_dataStreamManagerDelegate != null)
                        {
                            _dataStreamManagerDelegate(sendMode, 501);
                        }
                    }
                    else
                    {
                        if (_dataStreamManagerErrorDelegate != null)
                        {
                            _dataStreamManagerErrorDelegate(sendMode, 521);
                        }
                    }
                }
                else
                {
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 531);
                    }
                }
            }
            else if (!clsReturn.result)
            {
                // Result-false replies other than "TIME_ERROR" end without a callback.
                if (clsReturn.error_msg == "TIME_ERROR")
                {
                    Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                    if (_dataStreamManagerErrorDelegate != null)
                    {
                        _dataStreamManagerErrorDelegate(sendMode, 1133);
                    }
                }
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);

            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 511);
            }
        }
    }

    #endregion

    #region MATCHING

    // 사용자 데이터 삭제
    public IEnumerator SetDeleteUserData(object obj)
    {
        // Posts mode "DeleteUserData" with body "N/A" straight to URL_USER_DATA. It reports 32601
        // on transport success and 32611 on failure, without reading the reply.
        Debug.Log("SetDeleteUserData");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = "N/A";
        string check = getParameterCheckSum(header + body);

        string sendMode = "DeleteUserData";
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_USER_DATA, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);

            if (_dataStreamManagerDelegate != null)
            {
                _dataStreamManagerDelegate(sendMode, 32601);
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);

            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 32611);
            }
        }
    }

    #endregion

    #region Event_Function

    // 이벤트 보스3 ,횟수 증가 하기 ,보상수령하기
    public IEnumerator EventBoss3(string obj)
    {
        // Sends the caller's string verbatim as the body to the event endpoint under
        // "SaveBoss3Event". It reports 5101 on transport success or 5111 on failure; the reply
        // text is only logged.
        Debug.Log("EventBoss3");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = obj;
        string check = getParameterCheckSum(header + body);

        clsReturn.init();   // return data clear.

        string sendMode = "SaveBoss3Event";
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_EVENT_DATA, form);

        yield return www;
        
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);
            if (_dataStreamManagerDelegate != null)
            {
                _dataStreamManagerDelegate(sendMode, 5101);
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);

            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 5111);
            }
        }
    }  

    // 이벤트 인비이트40
    public IEnumerator EventInvite40(string obj)
    {
        // Same shape as EventBoss3 with mode "SaveInvite40Event" and codes 5102 and 5112.
        Debug.Log("Eventlnvite40");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = obj;
        string check = getParameterCheckSum(header + body);

        clsReturn.init();   // return data clear.

        string sendMode = "SaveInvite40Event";
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_EVENT_DATA, form);

        yield return www;

        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);
            if (_dataStreamManagerDelegate != null)
            {
                _dataStreamManagerDelegate(sendMode, 5102);
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);

            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 5112);
            }
        }
    }

    #endregion

    #region Push
    /// <summary>
    /// Registers the push token with a GET request. When GCM returns no token the coroutine ends at
    /// once and nothing is sent.
    /// </summary>
    public IEnumerator SetPushToken()
    {
        Debug.Log("push");

        string str = string.Empty;

        string token = GCM.GetRegistrationId();
        if (token != null)
        {
            // The query string is assembled by concatenation, with fixed service and ostype
            // values, the market, the device id and the token. The token is appended as returned.
            str = URL_PUSH_DATA + "?mode=SaveToken&service=R100G&ostype=2&mtype=" + Constants.CURRENT_MARKET.ToString() + "&udid=" + SystemInfo.deviceUniqueIdentifier + "&token=" + token;
        }
        else
        {
            yield break;
        }

        string sendMode = "SetPushToken";
        // A plain GET with no form. After it completes no result is read and no delegate is
        // called.
        WWW www = new WWW(str);
        yield return www;
    }
    #endregion
    #region Popup

    /// <summary>
    /// Posts the header JSON as "data" with its checksum. When "status" is 1 it rebuilds
    /// Managers.UserData.PopupItemList from "PopUpList" and reports 8601. Any other status or a
    /// transport error reports 8611.
    /// </summary>
    public IEnumerator GetPopup_info()
    {
        Debug.Log("GetPopup_info");

        msgResult = string.Empty;

        // Here the header itself is the whole payload, and the checksum covers it alone.
        string body = JsonMapper.ToJson(msgHeader);
        string check = getParameterCheckSum(body);

        string sendMode = "GetPopup_info";

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("data", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_POPUP_INFO, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);

            Debug.Log("www.text = " + www.text);


            JSONNode root = JSON.Parse(www.text);

            if (root["status"].AsInt == 1)
            {
                
                // 팝업 정보
                List<GameBalanceDataManager.PopupItem> popupItemList = new List<GameBalanceDataManager.PopupItem>();

                if (root["PopUpList"] == null) Debug.Log("null1");
                if (root["PopUpList"].AsObject == null) Debug.Log("null2");
                if (root["PopUpList"] == null) Debug.Log("null3");
                if (root["PopUpList"].AsArray == null) Debug.Log("null4");
                if (root["PopUpList"].ToString().Equals("\"null\"")) Debug.Log("null5");
                else Debug.Log("null5 else");
                if (root["PopUpList"].Value == null) Debug.Log("null6");



                // A PopUpList that serializes to the quoted text "null" is treated as absent, and
                // the list stays empty.
                if (!root["PopUpList"].ToString().Equals("\"null\""))
                {
                    JSONArray tempList = root["PopUpList"].AsArray ;


                    // Each entry keeps only PopUpIndex, ImageURL and LinkURL. Missing keys become
                    // 0 or empty through SimpleJSON's AsInt and Value.
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        GameBalanceDataManager.PopupItem item = new GameBalanceDataManager.PopupItem();
                        item.PopUpIndex = tempList[i]["PopUpIndex"].AsInt;
                        item.ImageURL = tempList[i]["ImageURL"].Value;
                        item.LinkURL = tempList[i]["LinkURL"].Value;
                        popupItemList.Add(item);
                    }
                }
                // The stored list is replaced on every status-1 reply, even with an empty list, so
                // popups from an earlier call are dropped.
                Managers.UserData.PopupItemList = popupItemList;

                //팝업 정보 표시,갱신 체크
                if (_dataStreamManagerDelegate != null)
                {
                    _dataStreamManagerDelegate(sendMode, 8601);
                }

            }
            else
            {
                if (_dataStreamManagerErrorDelegate != null)
                {
                    _dataStreamManagerErrorDelegate(sendMode, 8611);
                }

            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);
            Debug.Log("error " + www.error);
            if (_dataStreamManagerErrorDelegate != null)
            {
                _dataStreamManagerErrorDelegate(sendMode, 8611);
            }
        }
    }

    #endregion

    #region log
    /// <summary>
    /// Posts a log body with the shared header and checksum to the log endpoint. After the request
    /// completes, nothing is inspected and no delegate is called.
    /// </summary>
    public IEnumerator SendLog(string _body)
    {
        Debug.Log("SendLog");

        msgResult = string.Empty;

        string header = JsonMapper.ToJson(msgHeader);
        string body = _body;
        string check = getParameterCheckSum(header + body);

        string sendMode = "SendLog";

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_LOG, form);

        yield return www;
    }
    #endregion

    #region INTERNAL_FUNCTION
    /// <summary>
    /// Synchronous form of the request routing, driven by the mode argument. It returns true and
    /// puts the reply text in msgResult on success, or returns false and puts the error text there.
    /// </summary>
    private bool sendToServer(string mode, string header, string body, string checksum)
    {
        Debug.Log("sendToServer");
        addMessageBuffer("REQUEST MODE : " + mode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", mode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", checksum);

        WWW www;
        if (mode.Equals("ReadBalanceData") || mode.Equals("ReadBalanceDataDebug") || mode.Equals("MakeBalanceData"))
        {
            www = new WWW(URL_BALANCE_DATA, form);
        }
        else if (mode.Equals("GetConData"))
        {
            www = new WWW(URL_INITCONNECT_DATA, form);
        }
        else
        {
            www = new WWW(URL_USER_DATA, form);
        }

        // Polls isDone in a loop until the request finishes, on the calling thread, before the
        // result is read.
        while (!(www.isDone))
        {
        }

        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);
            // On success the raw text is left in msgResult for the caller, alongside the true
            // return value.
            msgResult = www.text;
            return true;
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);
            msgResult = www.error;
            return false;
        }
    }

    private bool sendToServerGET(string str)
    {
        Debug.Log("sendToServerGet");

        WWW www = new WWW(str);

        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);
            msgResult = www.text;
            return true;
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);
            msgResult = www.error;
            return false;
        }
    }

    /// <summary>
    /// Stores body and checksum under two keys derived from prefKey, for example "USER" gives
    /// "USER_DATA" and "USER_CHECK". It returns false only if PlayerPrefs throws
    /// PlayerPrefsException.
    /// </summary>
    private bool saveToLocal(string prefKey, string body, string checksum)
    {
        Debug.Log("saveToLocal");

        addMessageBuffer("SAVE LOCAL PlayerPrefs");
        try
        {
            PlayerPrefs.SetString(prefKey + "_DATA", body);
            PlayerPrefs.SetString(prefKey + "_CHECK", checksum);
        }
        catch (PlayerPrefsException e)
        {
            addMessageBuffer("SAVE LOCAL PlayerPrefs Error : " + e.Message);
            return false;
        }
        return true;
    }

    // 보유한 서버시간과 클라이언트 시간을 체크
    private bool getTimeCheck(double servertime)
    {
        // The check accepts a server stamp within 60 of Managers.ConnectData.CurrentSyncTime on
        // either side, inclusive. A stamp of 1050 against a sync time of 1000 gives 50 and passes;
        // 1070 gives 70 and fails.
        double checkTime = servertime - Managers.ConnectData.CurrentSyncTime;
        if ( -60 <= checkTime && checkTime <= 60)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Utils
    /// <summary>
    /// Every request and reply check in this class goes through here, so changing the seed or the
    /// concatenation order breaks agreement with the server.
    /// </summary>
    private string getParameterCheckSum(string str)
    {
        return Md5Sum(str + PARAMETER_CHECKSUM_SEED);
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of the input with MD5 and writes each of the 16 hash bytes as two
    /// lowercase hex digits.
    /// </summary>
    private string Md5Sum(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = string.Empty;

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Convert.ToString(b, 16) drops leading zeros, so PadLeft restores them. A byte of 10
            // gives "a", padded to "0a".
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        // Sixteen bytes at two characters each already give 32 characters, so this padding leaves
        // the string unchanged.
        return hashString.PadLeft(32, '0');
    }

    public void addMessageBuffer(string msg)
    {
    }
    #endregion

#region Delegate ivent
    /// <summary>
    /// Every non-receipt callback passes the request's mode name and a numeric state. The same
    /// state number can mean different outcomes for different modes, so listeners should branch on
    /// both.
    /// </summary>
    [HideInInspector]
    public delegate void DataStreamManagerDelegate(string sendMode, int state);

    [HideInInspector]
    public delegate void DataStreamIAPManagerDelegate(string sendMode, int state);

    /// <summary>
    /// The purchase argument lets a listener retry or report the specific transaction that failed.
    /// </summary>
    [HideInInspector]
    public delegate void DataStreamIAPErrorManagerDelegate(string sendMode, int state, GooglePurchase purchase);
#endregion


#region IAP

    /// <summary>
    /// Every string setter stores the result of LoadingWindows.NextE rather than the raw value, and
    /// every getter passes the stored value back through NextDstring with the same app-name
    /// argument.
    /// </summary>
    public struct IAPTransactionStruct
    {
        private string _productIdentifier;
        private string _transactionIdentifier;
        private string _base64EncodedTransactionReceipt;
        private string _quantity;

        public string ProductIdentifier
        {
            get { return LoadingWindows.NextDstring(_productIdentifier, Constants.DefalutAppName, string.Empty); }
            set { _productIdentifier = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string TransactionIdentifier
        {
            get { return LoadingWindows.NextDstring(_transactionIdentifier, Constants.DefalutAppName, string.Empty); }
            set { _transactionIdentifier = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string Base64EncodedTransactionReceipt
        {
            get { return LoadingWindows.NextDstring(_base64EncodedTransactionReceipt, Constants.DefalutAppName, string.Empty); }
            set { _base64EncodedTransactionReceipt = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public int Quantity
        {
            // Quantity is kept as a string produced by NextE and turned back into an int by
            // NextDint when read.
            get { return LoadingWindows.NextDint(_quantity, Constants.DefalutAppName); }
            set { _quantity = LoadingWindows.NextE(value, Constants.DefalutAppName); }
        }
    }

    /// <summary>
    /// SendIABValidateReceipt copies each purchase field in through the setters, and
    /// JsonMapper.ToJson reads the getters to produce the request body.
    /// </summary>
    public struct IABTransactionStruct
    {
        private string _packageName;
        private string _orderId;
        private string _productId;
        private string _developerPayload;
        private string _type;
        private string _purchaseToken;
        private string _signature;
        private string _originalJson;

        public string PackageName
        {
            get { return LoadingWindows.NextDstring(_packageName, Constants.DefalutAppName, string.Empty); }
            set { _packageName = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string OrderId
        {
            get { return LoadingWindows.NextDstring(_orderId, Constants.DefalutAppName, string.Empty); }
            set { _orderId = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string ProductId
        {
            get { return LoadingWindows.NextDstring(_productId, Constants.DefalutAppName, string.Empty); }
            set { _productId = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string DeveloperPayload
        {
            get { return LoadingWindows.NextDstring(_developerPayload, Constants.DefalutAppName, string.Empty); }
            set { _developerPayload = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string Type
        {
            get { return LoadingWindows.NextDstring(_type, Constants.DefalutAppName, string.Empty); }
            set { _type = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string PurchaseToken
        {
            get { return LoadingWindows.NextDstring(_purchaseToken, Constants.DefalutAppName, string.Empty); }
            set { _purchaseToken = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string Signature
        {
            get { return LoadingWindows.NextDstring(_signature, Constants.DefalutAppName, string.Empty); }
            set { _signature = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string OriginalJson
        {
            get { return LoadingWindows.NextDstring(_originalJson, Constants.DefalutAppName, string.Empty); }
            set { _originalJson = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }
    }

    /// <summary>
    /// Only ServerStamp is kept as a plain double. The identifier properties go through the same
    /// NextE and NextDstring pair as the request structs.
    /// </summary>
    public struct IAPReturnTransactionStruct
    {
        private string _productIdentifier;
        private string _transactionIdentifier;
        private double serverStamp;  // 현재 시간

        public string ProductIdentifier
        {
            get { return LoadingWindows.NextDstring(_productIdentifier, Constants.DefalutAppName, string.Empty); }
            set { _productIdentifier = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string TransactionIdentifier
        {
            get { return LoadingWindows.NextDstring(_transactionIdentifier, Constants.DefalutAppName, string.Empty); }
            set { _transactionIdentifier = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public double ServerStamp
        {
            get { return serverStamp; }
            set { serverStamp = value; }
        }
    }

    /// <summary>
    /// Decoded from the verified reply data in SendIABValidateReceipt. Its ServerStamp feeds
    /// getTimeCheck, and its ProductId is passed to the success delegate.
    /// </summary>
    public struct IABReturnTransactionStruct
    {
        private string _productId;
        private string _orderId;
        private double serverStamp;  // 현재 시간

        public string ProductId
        {
            get { return LoadingWindows.NextDstring(_productId, Constants.DefalutAppName, string.Empty); }
            set { _productId = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string OrderId
        {
            get { return LoadingWindows.NextDstring(_orderId, Constants.DefalutAppName, string.Empty); }
            set { _orderId = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public double ServerStamp
        {
            get { return serverStamp; }
            set { serverStamp = value; }
        }
    }

    /// <summary>
    /// Reply shape for SendTstoreValidateReceipt. JsonMapper sets its properties by name, so the
    /// reply keys must be ProductId, Txid and ServerStamp.
    /// </summary>
    public struct TstoreReturnTransactionStruct
    {
        private string _productId; // ProductID
        private string _txid;
        private double serverStamp;  // 현재 시간

        public string ProductId
        {
            get { return LoadingWindows.NextDstring(_productId, Constants.DefalutAppName, string.Empty); }
            set { _productId = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public string Txid
        {
            get { return LoadingWindows.NextDstring(_txid, Constants.DefalutAppName, string.Empty); }
            set { _txid = LoadingWindows.NextE(value, Constants.DefalutAppName, string.Empty); }
        }

        public double ServerStamp
        {
            get { return serverStamp; }
            set { serverStamp = value; }
        }
    }

    
   
    // 구글 결제
    public IEnumerator SendIABValidateReceipt(GooglePurchase transaction)
    {
        // Validates a GooglePurchase receipt under mode "SaveChargeData". It reports 101 with the
        // product id after checksum and time checks pass. The failure codes are 1133 for time
        // problems, 111 for a checksum mismatch or other rejection, and 112 for a transport error.
        IABTransactionStruct transactionStruct = new IABTransactionStruct();
        transactionStruct.PackageName = transaction.packageName;
        transactionStruct.OrderId = transaction.orderId;
        transactionStruct.ProductId = transaction.productId;
        transactionStruct.DeveloperPayload = transaction.developerPayload;
        transactionStruct.Type = transaction.type;
        transactionStruct.PurchaseToken = transaction.purchaseToken;
        transactionStruct.Signature = transaction.signature;
        transactionStruct.OriginalJson = transaction.originalJson;

        string header = JsonMapper.ToJson(msgHeader);
        // The body is the struct as JSON, produced through its getters, and the checksum spans
        // header plus this body.
        string body = JsonMapper.ToJson(transactionStruct);
        string check = getParameterCheckSum(header + body);

        string sendMode = string.Empty;

        sendMode = "SaveChargeData";
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_IAP_CHECK, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);

            clsReturn.init();   // return data clear.
            clsReturn = JsonMapper.ToObject<ClsReturn>(www.text);
            if (clsReturn.result)
            {
                // The reply checksum covers only data plus the seed, the same rule as the balance
                // readers.
                if (clsReturn.check.Equals(getParameterCheckSum(clsReturn.data)))
                {
                    IABReturnTransactionStruct returnTransactionStruct = new IABReturnTransactionStruct();
                    // The struct created on the previous line is replaced by the decoded one.
                    returnTransactionStruct = JsonMapper.ToObject<IABReturnTransactionStruct>(clsReturn.data);
                    if (getTimeCheck(returnTransactionStruct.ServerStamp))
                    {
                        if (_dataStreamIAPManagerDelegate != null)
                        {
                            // The first delegate argument here is the verified product id rather
                            // than sendMode, so the listener learns which product was confirmed.
                            _dataStreamIAPManagerDelegate(returnTransactionStruct.ProductId, 101);
                        }
                    }
                    else
                    {
                        Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                        if (_dataStreamIAPManagerErrorDelegate != null)
                        {
                            _dataStreamIAPManagerErrorDelegate(sendMode, 1133, transaction);
                        }
                    }

                }
                else
                {
                    if (_dataStreamIAPManagerErrorDelegate != null)
                    {
                        _dataStreamIAPManagerErrorDelegate(sendMode, 111, transaction);
                    }
                }
            }
            else if (!clsReturn.result)
            {
                if (clsReturn.error_msg == "TIME_ERROR")
                {
                    Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                    if (_dataStreamIAPManagerErrorDelegate != null)
                    {
                        _dataStreamIAPManagerErrorDelegate(sendMode, 1133, transaction);
                    }
                }
                else
                {
                    if (_dataStreamIAPManagerErrorDelegate != null)
                    {
                        _dataStreamIAPManagerErrorDelegate(sendMode, 111, transaction);
                    }
                }
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);

            if (_dataStreamIAPManagerErrorDelegate != null)
            {
                // A transport failure uses 112, which keeps it apart from the server-side
                // rejection code 111.
                _dataStreamIAPManagerErrorDelegate(sendMode, 112, transaction);
            }
        }
    }

    // 티스토어 결제
    public IEnumerator SendTstoreValidateReceipt(string receiptData)
    {
        // Sends the caller's receipt JSON unchanged as the body, with the same reply handling and
        // codes as SendIABValidateReceipt, but decodes a TstoreReturnTransactionStruct.
        string header = JsonMapper.ToJson(msgHeader);
        string body = receiptData;
        string check = getParameterCheckSum(header + body);

        // The receipt is parsed only to build the GooglePurchase passed to error callbacks. Its
        // Signdata, ProductId and Txid fields are mapped to signature, productId and orderId.
        JSONNode root = JSON.Parse(receiptData);
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("signature", root["Signdata"]);
        dict.Add("productId", root["ProductId"]);
        dict.Add("orderId", root["Txid"]);

        // This object exists only so the IAP error delegate receives a purchase for every failure
        // path of this method.
        GooglePurchase transaction = new GooglePurchase(dict);

        string sendMode = string.Empty;

        sendMode = "SaveChargeData";
        addMessageBuffer("REQUEST MODE : " + sendMode);
        addMessageBuffer("REQUEST HEADER : " + header);
        addMessageBuffer("REQUEST BODY : " + body);

        WWWForm form = new WWWForm();
        form.AddField("mode", sendMode);
        form.AddField("head", header);
        form.AddField("body", body);
        form.AddField("check", check);

        WWW www = new WWW(URL_IAP_CHECK, form);

        yield return www;
        if (www.error == null || www.error.Equals(string.Empty))
        {
            addMessageBuffer("RESPONSE OK: " + www.text);

            clsReturn.init();   // return data clear.
            clsReturn = JsonMapper.ToObject<ClsReturn>(www.text);
            if (clsReturn.result)
            {
                if (clsReturn.check.Equals(getParameterCheckSum(clsReturn.data)))
                {
                    TstoreReturnTransactionStruct returnTransactionStruct = new TstoreReturnTransactionStruct();
                    returnTransactionStruct = JsonMapper.ToObject<TstoreReturnTransactionStruct>(clsReturn.data);
                    if (getTimeCheck(returnTransactionStruct.ServerStamp))
                    {
                        if (_dataStreamIAPManagerDelegate != null)
                        {
                            // On success the product id comes from the verified reply data, not
                            // from the receipt that was sent.
                            _dataStreamIAPManagerDelegate(returnTransactionStruct.ProductId, 101);
                        }
                    }
                    else
                    {
                        Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                        if (_dataStreamIAPManagerErrorDelegate != null)
                        {
                            _dataStreamIAPManagerErrorDelegate(sendMode, 1133, transaction);
                        }
                    }
                }
                else
                {
                    if (_dataStreamIAPManagerErrorDelegate != null)
                    {
                        _dataStreamIAPManagerErrorDelegate(sendMode, 111, transaction);
                    }
                }
            }
            else if (!clsReturn.result)
            {
                if (clsReturn.error_msg == "TIME_ERROR")
                {
                    Managers.Popup.ShowPopupCommonOk(PopupCommonOk.CommonType.NetworkTimeError);
                    if (_dataStreamIAPManagerErrorDelegate != null)
                    {
                        _dataStreamIAPManagerErrorDelegate(sendMode, 1133, transaction);
                    }
                }
                else
                {
                    if (_dataStreamIAPManagerErrorDelegate != null)
                    {
                        _dataStreamIAPManagerErrorDelegate(sendMode, 111, transaction);
                    }
                }
            }
        }
        else
        {
            addMessageBuffer("RESPONSE ERROR: " + www.error);

            if (_dataStreamIAPManagerErrorDelegate != null)
            {
                // Transport failures report 112 with the purchase built from the receipt, so the
                // caller can keep or retry it.
                _dataStreamIAPManagerErrorDelegate(sendMode, 112, transaction);
            }
        }
    }
    #endregion
}
