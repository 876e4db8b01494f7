/*
 * Handles store purchases through the Unity IAP store. Awake registers the products, and
 * OnInitialized then stores the controller that every later call needs. A purchase is recorded as
 * pending with its callbacks. ProcessPurchase or OnPurchaseFailed clears it and calls the matching
 * callback. Only one purchase may be pending at a time.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through the store: packs, the hero of the day, gems and no-ads. A purchase's
/// success action runs only when the store answers paid.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
	public static PurchaseManager Instance;

	public const string ProductNoAds = "no_ads";
	public const string ProductStarterPack = "starter_pack";
	public const string ProductMercenaryPack = "mercenary_pack";
	public const string ProductDailyLeader = "daily_leader";

	/// <summary>
	/// The gem packs, paired by index with GemsPerProduct.
	/// </summary>
	public static readonly string[] ProductGems = { "gems_pack_1", "gems_pack_2", "gems_pack_3", "gems_pack_4" };
	public static readonly int[] GemsPerProduct = { 2000, 6000, 14000, 40000 };

	private IStoreController m_storeController;
	/// <summary>
	/// Id and callbacks of the one purchase in progress. All are null when none is pending.
	/// </summary>
	private string m_pendingProductId;
	private Action<PurchaseEventArgs> m_pendingSuccess;
	private Action<Product, PurchaseFailureReason> m_pendingFail;

	public bool IsInitialized
	{
		get { return m_storeController != null; }
	}

	private void Awake()
	{
		Instance = this;
		InitializePurchasing();
	}

	private void InitializePurchasing()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(ProductNoAds, ProductType.NonConsumable);
		builder.AddProduct(ProductStarterPack, ProductType.NonConsumable);
		builder.AddProduct(ProductMercenaryPack, ProductType.NonConsumable);
		// The hero of the day is consumable, so it can be bought again. No-ads and the packs are
		// non-consumable.
		builder.AddProduct(ProductDailyLeader, ProductType.Consumable);
		foreach (string id in ProductGems)
		{
			builder.AddProduct(id, ProductType.Consumable);
		}
		// Initialization is asynchronous. Until OnInitialized runs, IsInitialized is false and
		// purchases fail at once.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// The product, when the store offers it for sale; null otherwise.
	/// </summary>
	public Product GetProduct(string productId)
	{
		if (!IsInitialized)
			return null;

		Product product = m_storeController.products.WithID(productId);
		// Returns null for an unknown product or one the store marks as not for sale.
		if (product == null || !product.availableToPurchase)
			return null;

		return product;
	}

	public void BuyProductID(string productId, Action<PurchaseEventArgs> success, Action<Product, PurchaseFailureReason> fail)
	{
		if (!IsInitialized)
		{
			Debug.Log("Purchase of " + productId + " failed: store not initialized");
			fail?.Invoke(null, PurchaseFailureReason.PurchasingUnavailable);
			return;
		}

		Product product = m_storeController.products.WithID(productId);
		if (product == null)
		{
			Debug.Log("Purchase of " + productId + " failed: unknown product");
			fail?.Invoke(null, PurchaseFailureReason.ProductUnavailable);
			return;
		}

		if (m_pendingProductId != null)
		{
			// A second request is refused without replacing the callbacks of the pending one.
			fail?.Invoke(product, PurchaseFailureReason.ExistingPurchasePending);
			return;
		}

		m_pendingProductId = productId;
		m_pendingSuccess = success;
		m_pendingFail = fail;
		m_storeController.InitiatePurchase(product);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("Store initialization failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		string productId = e.purchasedProduct.definition.id;
		Debug.Log("Purchase of " + productId + " paid");
		// A paid product that is not the pending one is still completed, but no callback runs.
		if (productId == m_pendingProductId)
		{
			Action<PurchaseEventArgs> success = m_pendingSuccess;
			// Cleared before the callback runs, so the callback can start another purchase.
			ClearPending();
			success?.Invoke(e);
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("Purchase of " + product + " failed: " + reason);
		// A failure for a null or other product leaves the pending purchase in place.
		if (product != null && product.definition.id == m_pendingProductId)
		{
			Action<Product, PurchaseFailureReason> fail = m_pendingFail;
			ClearPending();
			fail?.Invoke(product, reason);
		}
	}

	private void ClearPending()
	{
		m_pendingProductId = null;
		m_pendingSuccess = null;
		m_pendingFail = null;
	}
}
