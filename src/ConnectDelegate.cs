using UnityEngine;



/// <summary>
/// Base class for relaying DataStream results. Subclasses override the four virtual handlers, and
/// setConnectDelegate routes another object's events into them.
/// </summary>
public class ConnectDelegate : MonoBehaviour {
	// 델리게이트 핸들러들..
	protected DataStreamManagerDelegate _dataStreamManagerDelegate;
	[HideInInspector] 
	public delegate void DataStreamManagerDelegate(string sendMode, int state);

	protected DataStreamManagerDelegate _dataStreamManagerErrorDelegate;

	protected DataStreamIAPOkManagerDelegate _dataStreamIAPOkManagerDelegate;
	[HideInInspector] 
	public delegate void DataStreamIAPOkManagerDelegate(string productIdentifier, int state);

	protected DataStreamIAPErrorManagerDelegate _dataStreamIAPErrorManagerDelegate;
	[HideInInspector] 
	public delegate void DataStreamIAPErrorManagerDelegate(string sendMode, int state, GooglePurchase purchase);

	
	[HideInInspector] 
	public enum type{
		None,
	}
	public type connectType = type.None;

	// 델리게이트 이벤트들
	public event DataStreamManagerDelegate DataStreamManagerEvent { 
		// Adding a handler first discards the one already there, so each event holds at most one
		// handler and the last one added wins.
		add
		{
			_dataStreamManagerDelegate = null;
			if(_dataStreamManagerDelegate == null)
			{
				_dataStreamManagerDelegate += value;
			}		
		}
		remove
		{
			_dataStreamManagerDelegate -= value;
		}
	}
	
	public event DataStreamManagerDelegate DataStreamManagerErrorEvent { 
		add
		{
			_dataStreamManagerErrorDelegate = null;
			if(_dataStreamManagerErrorDelegate == null)
			{
				_dataStreamManagerErrorDelegate += value;
			}		
		}
		remove
		{
			_dataStreamManagerErrorDelegate -= value;
		}
	}

	public event DataStreamIAPOkManagerDelegate DataStreamIAPOkManagerEvent { 
		add
		{
			_dataStreamIAPOkManagerDelegate = null;
			if(_dataStreamIAPOkManagerDelegate == null)
			{
				_dataStreamIAPOkManagerDelegate += value;
			}		
		}
		remove
		{
			_dataStreamIAPOkManagerDelegate -= value;
		}
	}


	public event DataStreamIAPErrorManagerDelegate DataStreamIAPErrorManagerEvent { 
		add
		{
			_dataStreamIAPErrorManagerDelegate = null;
			if(_dataStreamIAPErrorManagerDelegate == null)
			{
				_dataStreamIAPErrorManagerDelegate += value;
			}		
		}
		remove
		{
			_dataStreamIAPErrorManagerDelegate -= value;
		}
	}



	/// <summary>
	/// Sets the connect delegate.
	/// </summary>
	/// <param name="obj">Object.</param>
	protected void setConnectDelegate(ConnectDelegate obj){
		// Subscribes this object to obj's events. Since each event keeps only one handler, this
		// replaces any earlier listener on obj.
		obj.DataStreamIAPOkManagerEvent += new ConnectDelegate.DataStreamIAPOkManagerDelegate (DataStreamIAPManagerEventMethod);
		obj.DataStreamManagerEvent += new ConnectDelegate.DataStreamManagerDelegate(DataStreamManagerEventMethod);
		obj.DataStreamIAPErrorManagerEvent += new ConnectDelegate.DataStreamIAPErrorManagerDelegate(DataStreamIAPManageErrorEventMethod);
		obj.DataStreamManagerErrorEvent += new ConnectDelegate.DataStreamManagerDelegate(DataStreamManagerErrorEventMethod);
	}
	
	
	
	/// <summary>
	/// Datas the stream manager event method.
	/// </summary>
	/// <param name="sendMode">Send mode.</param>
	/// <param name="state">State.</param>
	protected virtual void DataStreamManagerEventMethod(string sendMode, int state){
		
	}

	/// <summary>
	/// Datas the stream manager error event method.
	/// </summary>
	/// <param name="sendMode">Send mode.</param>
	/// <param name="state">State.</param>
	protected virtual void DataStreamManagerErrorEventMethod(string sendMode, int state){
		
	}
	
	/// <summary>
	/// Datas the stream IAP manager event method.
	/// </summary>
	/// <param name="sendMode">Send mode.</param>
	/// <param name="state">State.</param>
	protected virtual void DataStreamIAPManagerEventMethod(string sendMode, int state){

	}
		
	/// <summary>
	/// Datas the stream IAP manage error event method.
	/// </summary>
	/// <param name="productIdentifier">Product identifier.</param>
	/// <param name="state">State.</param>
	protected virtual void DataStreamIAPManageErrorEventMethod(string productIdentifier, int state, GooglePurchase purchase){

	}

	/// <summary>
	/// Gets the type of the connect.
	/// </summary>
	/// <value>The type of the connect.</value>
	public type ConnectType{
		get{return connectType;}
	}



}
