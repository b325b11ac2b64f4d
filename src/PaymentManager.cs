/*
 * Wraps Google Play in-app billing through the Prime31 GoogleIAB plugin and turns a purchase
 * request into a check, consume and buy sequence. PurchaseProduct remembers the requested id in
 * currentProductId and queries inventory. The inventory handler buys the product at once, or, if
 * it is still owned, consumes it first and lets the consume handler buy it. A successful purchase
 * goes to Managers.ConnectData, while query, purchase and consume failures go to the error
 * delegate inherited from ConnectDelegate. currentProductId ties these callbacks together and is
 * cleared on purchase success or failure.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class PaymentManager : ConnectDelegate
{
	/// <summary>
	/// Set only by the billing supported and not supported events; PurchaseProduct reads it to
	/// decide whether to call init again.
	/// </summary>
	bool _isPayment = false;
	
	string[] skus = {
		"com.rentanix.r100g.10",
		"com.rentanix.r100g.55",
		"com.rentanix.r100g.120",
		"com.rentanix.r100g.390",
		"com.rentanix.r100g.700",
		"com.rentanix.r100g.jewels.1500"
	};
	
	string currentProductId = string.Empty;
	
	void Awake()
	{
		string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		GoogleIAB.init( key );	
	}

	void Start()
	{
		// At startup currentProductId is still empty, so this inventory result is only cached in
		// the lists and nothing is bought.
		GoogleIAB.queryInventory( skus );
	}	
	
	/// <summary>
	/// Handlers are attached here and removed in OnDisable, so a disabled or destroyed object
	/// receives no plugin events.
	/// </summary>
	void OnEnable()
	{
		// Listen to all events for illustration purposes
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	void billingSupportedEvent()
	{
		_isPayment = true;
		GoogleIAB.enableLogging( true );
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		_isPayment = false;
	}	
	
	List<GooglePurchase> purchasesList;
	List<GoogleSkuInfo> skusList;

	public List<GooglePurchase> PurchasesList { get { return purchasesList; } }
	public List<GoogleSkuInfo> SkusList { get { return skusList; } }
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		purchasesList = new List<GooglePurchase>( );
		skusList = new List<GoogleSkuInfo>( );
		purchasesList = purchases;
		skusList = skus;
		
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );		
		
		// An empty id means no purchase is pending, as with the query from Start, so nothing is
		// bought or consumed.
		if( currentProductId.Equals( string.Empty ) )
			return;
		
		// Purcahses are returned as a List
		bool bConsume = false;
		// Finding the requested id among owned purchases means an earlier buy of it is still held,
		// so it is consumed first and consumePurchaseSucceededEvent then issues the purchase.
		for( int i = 0; i < purchases.Count; ++i )
		{
			if(purchases[i].productId.Equals(currentProductId)) 
			{
				bConsume = true;
				break;
			}
		}
		
		// consume any consumables
		if( bConsume )
		{
				consumeProduct(currentProductId);
		}
		else 
		{
				GoogleIAB.purchaseProduct(currentProductId);
		}
	}
	
	void queryInventoryFailedEvent( string error )
	{
		// Errors are forwarded with the code 1 and no extra data, the same shape used for purchase
		// and consume failures.
		if(_dataStreamIAPErrorManagerDelegate != null) _dataStreamIAPErrorManagerDelegate(error, 1, null);
	}
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
	}
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Managers.ConnectData.Payment_purchaseSuccessful(purchase);
		currentProductId = string.Empty;
	}
	
	void purchaseFailedEvent( string error )
	{
		currentProductId = string.Empty;
		Debug.Log("GoogleIAB purchaseFailedEvent: " + error );
		if(_dataStreamIAPErrorManagerDelegate != null) _dataStreamIAPErrorManagerDelegate(error, 1, null);
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		// A consume leads to a new purchase only when it matches the pending id; consumptions of
		// other ids from consumeProducts end here.
		if(!currentProductId.Equals(string.Empty)) 
		{
			if(purchase.productId.Equals(currentProductId)) 
			{
				// consumption was successful, we can resume our purchase
				GoogleIAB.purchaseProduct( purchase.productId );
			}			
		}
	}


	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log("GoogleIAB consumePurchaseFailedEvent: " + error );		
		if(_dataStreamIAPErrorManagerDelegate != null) _dataStreamIAPErrorManagerDelegate(error, 1, null);
	}
	
	
	public void consumeProduct( string skus )
	{
		GoogleIAB.consumeProduct( skus );
	}


	public void consumeProducts( string[] skus )
	{
		GoogleIAB.consumeProducts( skus );
	}
	
	
	public void consumeProducts( )
	{
		// Consumes every id in the built-in list, reassigning the skus field with the same six ids
		// first.
		skus = new string[] {
			"com.rentanix.r100g.10",
			"com.rentanix.r100g.55",
			"com.rentanix.r100g.120",
			"com.rentanix.r100g.390",
			"com.rentanix.r100g.700",
			"com.rentanix.r100g.jewels.1500"
		};		
		GoogleIAB.consumeProducts( skus );
	}	
	
	
	public void PurchaseProduct( string productIdentifier, int quantity )
	{
		if(!_isPayment) {
			string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
			GoogleIAB.init( key );
		}
		
		currentProductId = productIdentifier;
		GoogleIAB.queryInventory( skus );	
	}		
}
