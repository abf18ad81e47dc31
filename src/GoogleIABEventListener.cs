/*
 * Connects the Prime31 GoogleIAB billing callbacks to a ShopWindow, which every handler except the
 * success-only and empty ones reads or updates, so shopWindow must be assigned before events
 * arrive. Handlers are subscribed while the object is enabled, the object survives scene loads,
 * and the billing service is unbound on quit. An inventory result is handled one of two ways
 * depending on checkPurchase: normally the SKUs are sorted and handed to the shop. After a failed
 * purchase with a non-cancel, non-zero response, the query is re-issued for the item being bought,
 * and the returned purchases either finish the purchase or report the stored error code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
///	アイテム購入処理.
/// </summary>
public class GoogleIABEventListener : MonoBehaviour
{
	/** エラーコード */
	enum ERROR
	{
		/// <summary>
		/// Response values from purchaseFailedEvent are cast to this type; only the two cancel
		/// codes and zero get their own branch, and any other value, listed here or not, triggers
		/// the inventory retry.
		/// </summary>
		BILLING_RESPONSE_RESULT_OK					= 0,
		BILLING_RESPONSE_RESULT_USER_CANCELED		= 1,
		BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE	= 3,
		BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE	= 4,
		BILLING_RESPONSE_RESULT_DEVELOPER_ERROR		= 5,
		BILLING_RESPONSE_RESULT_ERROR				= 6,
		BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED	= 7,
		BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED		= 8,
		IABHELPER_ERROR_BASE						= -1000,
		IABHELPER_REMOTE_EXCEPTION					= -1001,
		IABHELPER_BAD_RESPONSE						= -1002,
		IABHELPER_VERIFICATION_FAILED				= -1003,
		IABHELPER_SEND_INTENT_FAILED				= -1004,
		IABHELPER_USER_CANCELLED					= -1005,
		IABHELPER_UNKNOWN_PURCHASE_RESPONSE			= -1006,
		IABHELPER_MISSING_TOKEN						= -1007,
		IABHELPER_UNKNOWN_ERROR						= -1008,
		IABHELPER_SUBSCRIPTIONS_NOT_AVAILABLE		= -1009,
		IABHELPER_INVALID_CONSUMPTION				= -1010,
	}

	/** ShopWindow */
	public ShopWindow shopWindow = null;

	/** 初期化フラグ */
	public bool isInitialized = false;

	/** 購入情報チェックフラグ */
	bool checkPurchase = false;

	/** エラーID */
	ERROR errorCode;

	protected void Awake()
	{
		// Keeping the object across scene loads keeps its event subscriptions alive too.
		DontDestroyOnLoad( gameObject );
		isInitialized = false;
		checkPurchase = false;
	}

	protected void OnApplicationQuit()
	{
		GoogleIAB.unbindService();
	}

	/// <summary>
	///	Googleイベントリスナーに登録.
	/// </summary>
	protected void OnEnable()
	{
		// Each subscription here is paired with a removal in OnDisable, so a disabled listener
		// stops receiving the static manager's callbacks.
		GoogleIABManager.billingSupportedEvent		+= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent	+= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent	+= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent		+= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent	+= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent			+= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent			+= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent	+= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent		+= consumePurchaseFailedEvent;
	}

	/// <summary>
	///	Googleイベントリスナーから登録解除.
	/// </summary>
	protected void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent		-= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent	-= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent	-= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent		-= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent	-= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent			-= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent			-= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent	-= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent		-= consumePurchaseFailedEvent;
	}

	/// <summary>
	///	支払いが使用可能なイベント.
	/// </summary>
	protected void billingSupportedEvent()
	{
		// Only this handler sets the flag, and nothing in this class clears it again after Awake.
		isInitialized = true;
	}

	/// <summary>
	/// 支払いが使用不可能なイベント.
	/// </summary>
	/// <param name='error'>
	/// Error.
	/// </param>
	protected void billingNotSupportedEvent( string error )
	{
		// The error argument is not shown; the shop gets a fixed message instead.
		shopWindow.shopStep = ShopWindow.STEP.ERR;
		shopWindow.errorMessage = "Googleアカウントが未登録か\n使用できない状態です";
	}

	/// <summary>
	/// 購入可能なアイテムの問い合わせ成功したイベント.
	/// </summary>
	/// <param name="purchases">Purchases.</param>
	/// <param name="skus">Skus.</param>
	protected void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		// 購入確認中
		if( checkPurchase ){
			// Cleared first so the next inventory result is treated as an ordinary item listing
			// again.
			checkPurchase = false;

			Utils.logObject( purchases );

			// No purchase record came back, so the code saved by purchaseFailedEvent is shown; for
			// example, a response of 6 displays "ERROR : 6".
			if( purchases.Count == 0 ){
				shopWindow.openMessage( ShopWindow.MESSAGE.PURCHASE_NG, string.Format( "ERROR : {0}", (int)errorCode ) );

			}else{
				// Falls back to the first purchase when none matches buyItemId.
				GooglePurchase data = purchases[0];

				for( int i = 0 ; i < purchases.Count ; ++i ){
					if( purchases[i].productId == shopWindow.buyItemId ){
						data = purchases[i];
						break;
					}
				}
				shopWindow.finishPurchase( data );
			}
		}else{
			Utils.logObject( skus );

			// Orders items by productId with string.Compare, so "item_b, item_a" from the store
			// becomes "item_a, item_b" in the shop.
			skus.Sort(delegate(GoogleSkuInfo x, GoogleSkuInfo y) {
			    return string.Compare(x.productId,y.productId);
			});
			shopWindow.setShopItems( skus );
		}
	}

	/// <summary>
	/// 購入可能なアイテムの問い合わせ失敗したイベント.
	/// </summary>
	/// <param name='error'>
	/// エラー.
	/// </param>
	protected void queryInventoryFailedEvent( string error )
	{
		// As with billingNotSupportedEvent, the error text is replaced by a fixed message.
		shopWindow.shopStep = ShopWindow.STEP.ERR;
		shopWindow.errorMessage = "商品リストの取得に失敗しました";
	}

	/// <summary>
	/// 支払い完了のイベント.
	/// </summary>
	/// <param name="purchaseData">購入データ.</param>
	/// <param name="signature">署名.</param>
	protected void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
	}

	/// <summary>
	/// 購入成功したイベント.
	/// </summary>
	/// <param name="purchase">Purchase.</param>
	protected void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// The purchase is passed on as is; nothing here consumes it.
		shopWindow.finishPurchase( purchase );
	}

	/// <summary>
	/// 購入に失敗したイベント.
	/// </summary>
	/// <param name='error'>エラー情報.</param>
	/// <param name='response'>レスポンスID</param>
	protected void purchaseFailedEvent( string error, int response )
	{
		// Kept in a field because the retry result arrives later in queryInventorySucceededEvent,
		// which reports this code.
		errorCode = (ERROR)response;

		Debug.Log( string.Format( "purchaseFailedEvent : {0}", errorCode ) );

		// Both the billing code 1 and the helper code -1005 are treated as a user cancel.
		if( errorCode == ERROR.BILLING_RESPONSE_RESULT_USER_CANCELED
		 || errorCode == ERROR.IABHELPER_USER_CANCELLED )
		{
			shopWindow.canclePurchase();

		} else if( errorCode == ERROR.BILLING_RESPONSE_RESULT_OK ){
			// A zero response still counts as a failure and shows the plugin's error text.
			shopWindow.openMessage( ShopWindow.MESSAGE.PURCHASE_NG, error );

		}else{
			// リトライで購入結果を取得しに行く
			checkPurchase = true;
			// The flag is set before the query so its result takes the purchase branch; the query
			// covers only the item being bought.
			GoogleIAB.queryInventory( new string[]{ shopWindow.buyItemId } );
		}
	}

	/// <summary>
	/// 消費したイベント.
	/// </summary>
	/// <param name="purchase">Purchase.</param>
	protected void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
	}

	/// <summary>
	/// 消費失敗したイベント.
	/// </summary>
	/// <param name='error'>Error.</param>
	protected void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent : " + error );
	}
}
