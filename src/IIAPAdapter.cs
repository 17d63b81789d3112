using System.Collections.Generic;

/// <summary>
/// Base of the store adapters. The report helpers pass store answers on to the IAP manager.
/// </summary>
public abstract class IIAPAdapter
{
	public abstract void Init();

	public abstract void Purchase(eIAP id);

	public abstract void Consume(eIAP id);

	public abstract Dictionary<eIAP, IAPProduct> GetIAPs();

	public abstract bool IsAvailable();

	public abstract void RestorePurchase();

	protected void OnPurchaseSuccess(eIAP id) {
		if(PluginManager.iap.OnPurchaseSuccess != null)
			PluginManager.iap.OnPurchaseSuccess(id);
	}

	protected void OnPurchaseFailed(eIAP id, string error) {
		if(PluginManager.iap.OnPurchaseFailed != null)
			PluginManager.iap.OnPurchaseFailed(id, error);
	}

	protected void OnProductsArrived(Dictionary<eIAP, IAPProduct> products) {
		if(PluginManager.iap.OnProductsArrived != null)
			PluginManager.iap.OnProductsArrived(products);
	}
}
