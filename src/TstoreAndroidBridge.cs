using UnityEngine;

// http://offical-docs.tstore.co.kr:8080/doc/pages/viewpage.action?pageId=12092201

public class TstoreAndroidBridge :ConnectDelegate {
    
	// Unity에서 읽지 않는 bindService에 대한 Java tstore sdk 인터페이스를 받아둘 변수.
	private AndroidJavaObject AndroidPlugin = null;
	
	// 커맨드 콜백으로 확인되는 history의 구매를 알리는 label 변수
	string strLabelPayment = string.Empty;

	
	//  Use this for initialization
	void Start () {
		// Attaches this thread to the JVM before the JNI calls in Initiate.
		AndroidJNI.AttachCurrentThread();
		// Managers adds this component only when the market is TSTORE_ANDROID.
		Initiate();
	}
	
	//  When you quit app, this function is called
	void OnDestroy() {
		if ( AndroidPlugin != null ) {
			AndroidPlugin.Dispose();
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	// 안드로이드에서 Activity객체를 불러온다.
	int Initiate() {
		
		// Keeps the current Unity activity; PaymentRequest and CommandRequest are called on it.
		// Returns 0 when it is obtained and -1 otherwise.
		AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		if ( jc != null )
		{
			AndroidPlugin = jc.GetStatic<AndroidJavaObject>("currentActivity" );
			jc.Dispose();
			
			Debug.Log(AndroidPlugin.ToString());
			Debug.Log(AndroidPlugin );
			if ( AndroidPlugin == null )
				return -1;
			else
				return 0;
		} else {
			return -1;
		}
	}
	
	// tstore 구매 성공 콜백.
	public void PurchaseComplete(string strParam) {
		// Purchase success is passed through unparsed to ConnectData.
		Managers.ConnectData.Payment_Tstore_purchaseSuccessful( strParam );
	}
	
	// 에러 발생시 호환되는 콜백
	public void PurchaseError(string strParam) {
		strLabelPayment = "tstore PurchaseComplete = " + strParam;
		
		// Every error goes to the error delegate with code 1 before the per-code branches.
		if(_dataStreamIAPErrorManagerDelegate != null) _dataStreamIAPErrorManagerDelegate(strParam, 1, null);

		if(strParam.Equals("1000"))	//  1000: 일반적인 사용자 취소		
		{
		} 
		else if(strParam.Equals("9100"))
		{		
		}
		else if( strParam.Equals("E-receipt verification fail")) {
		}
		else if( strParam.Equals("Purchase fail")) {
		}
		
	}
	
	// 결제 요청。
	public int CallPaymentRequest( string pid ) 
	{
		// With no activity held, the call is skipped and 0 is returned.
		if ( AndroidPlugin != null ) {
			int nRet = AndroidPlugin.Call<int>( "PaymentRequest", new object[] { "YOUR_TSTORE_APP_ID", pid } );
			return nRet;
		}
		return 0;
	}
	
	// history 요청。
	public int CallCommandRequest( ) 
	{
		if ( AndroidPlugin != null ) {
			int nRet = AndroidPlugin.Call<int>( "CommandRequest", new object[] { "YOUR_TSTORE_APP_ID", "0000000000", "request_purchase_history", 0} );
			return nRet;
		}
		return 0;
	}
}
