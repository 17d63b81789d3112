/*
 * Wraps a single store adapter, which may be null, in which case every call does nothing or
 * returns null. A purchase is also dropped, with a log line, when the adapter is an IAPAdapterGP
 * that is not yet initiated. Product lookups return null until the adapter reports itself
 * available.
 */
using System;
using System.Collections.Generic;
using Brirario.IAP;
using UnityEngine;

/// <summary>
/// Front of the store adapter. Products are null until the store has sent them; purchases wait
/// until the store is initialized.
/// </summary>
public class IAPManager
{
	public Action<eIAP> OnPurchaseSuccess;
	public Action<eIAP, string> OnPurchaseFailed;
	public Action<Dictionary<eIAP, IAPProduct>> OnProductsArrived;

	IIAPAdapter adapter;

	public IAPManager(IIAPAdapter adapter) {
		this.adapter = adapter;
	}

	public void Init() {
		if(adapter != null)
			adapter.Init();
	}

	public void PurchaseProduct(eIAP id) {
		// Only the IAPAdapterGP kind is checked for readiness; any other non-null adapter gets the
		// purchase at once.
		IAPAdapterGP gp = adapter as IAPAdapterGP;
		if(adapter == null || (gp != null && !gp.IsInitiated())) {
			Debug.Log("Store not ready, purchase skipped: " + id);
			return;
		}
		adapter.Purchase(id);
	}

	public void ConsumeProduct(eIAP id) {
		if(adapter != null)
			adapter.Consume(id);
	}

	public Dictionary<eIAP, IAPProduct> GetIAPProducts() {
		if(adapter == null || !adapter.IsAvailable())
			return null;
		return adapter.GetIAPs();
	}

	public IAPProduct GetIAPProduct(eIAP id) {
		Dictionary<eIAP, IAPProduct> products = GetIAPProducts();
		IAPProduct product;
		// Gives null both before the store is available and for an id the store did not send.
		if(products != null && products.TryGetValue(id, out product))
			return product;
		return null;
	}

	public void RestorePurchase() {
		if(adapter != null)
			adapter.RestorePurchase();
	}
}
