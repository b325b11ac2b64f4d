/*
 * Shows coin, jewel, box and point values on UILabels and turns points withdrawn through the Tnk
 * callbacks into jewels saved on the server. Each value is kept as a string produced by
 * LoadingWindows.NextE and read back with LoadingWindows.NextDint, both keyed by
 * Constants.DefalutAppName. The save result comes back through the PopupDelegate overrides, which
 * open a reward popup or a retry popup.
 */
using UnityEngine;

public class TnkManager : PopupDelegate {

	public UILabel coinLabel;
	public UILabel jewelLabel;
	public UILabel boxLabel;
	public UILabel pointLabel;
	
	private string coin = string.Empty;
	private string jewel = string.Empty;
	private string box = string.Empty;	
	private string historyPoint = string.Empty;
	
	public int HistoryPoint {
		get { return LoadingWindows.NextDint (historyPoint, Constants.DefalutAppName); }
		set { historyPoint = LoadingWindows.NextE (value, Constants.DefalutAppName); }
	}

	public int Coin {
		get{ return LoadingWindows.NextDint(coin, Constants.DefalutAppName); }
		set{
			coin = LoadingWindows.NextE( value, Constants.DefalutAppName ); 
			// Zero is formatted separately because the custom format "#,#" renders 0 as an empty
			// string; 1234567 becomes 1,234,567 under a culture using comma separators.
			if( Coin == 0 ){
				coinLabel.text = Coin.ToString();
			}
			else{
				coinLabel.text = Coin.ToString("#,#");
			}
		}
	}

	public int Jewel {
		get{ return LoadingWindows.NextDint(jewel, Constants.DefalutAppName); }
		set{
			jewel = LoadingWindows.NextE( value, Constants.DefalutAppName ); 
			if( Jewel == 0 ){
				jewelLabel.text = Jewel.ToString();
			}
			else{
				jewelLabel.text = Jewel.ToString("#,#");
			}
		}
	}

	public int Box {
		get{ return LoadingWindows.NextDint(box, Constants.DefalutAppName); }
		set{
			box = LoadingWindows.NextE( value, Constants.DefalutAppName ); 
			if( Box == 0 ){
				boxLabel.text = Box.ToString();
			}
			else{
				boxLabel.text = Box.ToString("#,#");
			}
		}
	}

	public void ReturnTnkRequestPayForInstalls( string strPointList ){
		string[] arr = strPointList.Split ( '|' );
	}

	public void ReturnTnkWithdrawPoints( string strPoint ){
		// int.Parse throws on non-empty text that is not a whole number. A value such as 250 adds
		// 250 jewels and saves with the tag FreeCharge_Tnk_250, while zero or a negative amount
		// changes nothing.
		if ( strPoint != null && strPoint != string.Empty ) {
			HistoryPoint = int.Parse ( strPoint );
			if ( HistoryPoint > 0 ) {
				Managers.UserData.Jewel += HistoryPoint;
				setConnectDelegate( Managers.ConnectData );
				Managers.ConnectData.setUserData( "FreeCharge_Tnk_" + HistoryPoint.ToString() );
			}
		}
	}

	public void ReturnTnkQueryPoint( string strPoint ){
		int point = int.Parse( strPoint );
		if( point == 0 ){
			pointLabel.text = point.ToString();
		}
		else{
			pointLabel.text = point.ToString("#,#");
		}
	}

	// 서버와 통신 후 팝업창 염.
	protected override void DataStreamManagerEventMethod(string sendMode, int state) {
		if( sendMode.Equals( "SaveUserData" ) == true ){
			Managers.Popup.ShowPopupCommonOk( PopupCommonOk.CommonType.TnkReward, HistoryPoint.ToString() );
		}
	}
	// 서버와 통신 에러 발생 후 팝업창 염.
	protected override void DataStreamManagerErrorEventMethod(string sendMode, int state) {
		if( sendMode.Equals( "SaveUserData" ) == true ){
			Managers.Popup.ShowPopupCommonOkCancel( PopupCommonOkCancel.CommonType.RetryNetwork );
		}
	}
	// 보상 재시도
	public void RetryConnect(){
		// A retry resends the save with the stored amount and does not add the jewels again.
		setConnectDelegate( Managers.ConnectData );
		Managers.ConnectData.setUserData( "FreeCharge_Tnk_" + HistoryPoint.ToString() );
	}
}
