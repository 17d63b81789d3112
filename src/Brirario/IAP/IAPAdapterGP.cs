/*
 * Connects the game's purchase interface to Unity IAP on Google Play. Init registers every product
 * listed in PlatformData, builds a receipt validator when running on Android, and starts Unity
 * Purchasing with this object as listener. The store then calls back into OnInitialized,
 * ProcessPurchase or OnPurchaseFailed. Store product ids are turned into eIAP values by their
 * index in PlatformData.IAPs, and that same index selects the product type. Purchase needs
 * OnInitialized to have run first. Non-consumable grants are recorded in PlayerPrefs so each is
 * granted once per device.
 */
namespace Brirario.IAP
{
    using UnityEngine.Purchasing;
    using UnityEngine.Purchasing.Security;
    using UnityEngine;
    using System.Collections.Generic;

    public class IAPAdapterGP : IIAPAdapter, IStoreListener
    {
        /// <summary>
        /// Store controller received in OnInitialized; null until then.
        /// </summary>
        private IStoreController _m_Controller;
        /// <summary>
        /// Set only on Android; elsewhere it stays null and receipts are not checked.
        /// </summary>
        private CrossPlatformValidator _validator;
        /// <summary>
        /// Purchasable products keyed by eIAP, rebuilt in OnInitialized.
        /// </summary>
        private Dictionary<eIAP, IAPProduct> products = new Dictionary<eIAP, IAPProduct>();
        private bool _isInitiated;

        public IAPAdapterGP() : base()
        {
        }

        public override void Init()
        {
            var module = StandardPurchasingModule.Instance();
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            var builder = ConfigurationBuilder.Instance(module);
            // The same Base64 public key is decoded below for local receipt validation.
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(PlatformData.PublicKey);
            for (int i = 0; i < PlatformData.IAPs.Length; ++i)
            {
                // IAPs and Types are parallel arrays: index i gives the store id and its product
                // type, and i cast to eIAP names the product everywhere else.
                builder.AddProduct(PlatformData.IAPs[i], PlatformData.Types[i], new IDs()
                {
                    { PlatformData.IAPs[i], "GooglePlay" },
                });
            }   

            var bundleId = Application.identifier;
            if (Application.platform == RuntimePlatform.Android)
            {
                // Google Play key bytes, no Apple root certificate, and the app identifier that
                // receipts must match.
                _validator = new CrossPlatformValidator(System.Convert.FromBase64String(PlatformData.PublicKey), null, bundleId);
            }
            // Initialization is asynchronous; the result arrives in OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public override void Purchase(eIAP id)
        {
            // The eIAP value indexes IAPs directly, so the enum order must match the array order.
            _m_Controller.InitiatePurchase(PlatformData.IAPs[(int)id]);
        }

        public override void Consume(eIAP id)
        {
        }

        public bool IsInitiated()
        {
            return _isInitiated;
        }

        private bool IsReceiptValid(Product product)
        {
            // No validator means every receipt counts as valid.
            if (_validator == null)
                return true;
            try
            {
                // Validate throws IAPSecurityException for a receipt it rejects, which is caught
                // below and reported as invalid.
                _validator.Validate(product.receipt);
                return true;
            }
            catch (IAPSecurityException ex)
            {
                Debug.LogError("Invalid receipt for " + product.definition.id + ": " + ex.Message);
                return false;
            }
        }

        public override Dictionary<eIAP, IAPProduct> GetIAPs()
        {
            return products;
        }
        public override bool IsAvailable()
        {
            // Stays false until OnInitialized adds at least one purchasable product.
            return products != null && products.Count > 0;
        }

        public override void RestorePurchase()
        {
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _m_Controller = controller;
            // Starts a fresh dictionary, so products from an earlier initialization are dropped.
            products = new Dictionary<eIAP, IAPProduct>();
            foreach (Product product in controller.products.all)
            {
                int id = 0;
                // Linear search: a store id found at IAPs[2] gives id 2, which is cast to eIAP
                // below.
                for (; id < PlatformData.IAPs.Length; ++id)
                {
                    if (product.definition.id == PlatformData.IAPs[id])
                        break;
                }
                // Only purchasable products are listed, but the receipt check below runs for every
                // product.
                if (product.availableToPurchase)
                {
                    var iapitem = new IAPProduct(product.metadata.localizedTitle, string.Empty, product.metadata.localizedPriceString);
                    products.Add((eIAP)id, iapitem);
                }
                // Products that already carry a receipt at startup are granted here, not in
                // ProcessPurchase.
                if (product.hasReceipt && IsReceiptValid(product))
                {
                    // Key is "IAPC_" followed by the eIAP name; 1 means already granted.
                    bool alreadySubscribed = PlayerPrefs.GetInt("IAPC_" + (eIAP)id, 0) == 1;
                    if (!alreadySubscribed)
                    {
                        OnPurchaseSuccess((eIAP)id);
                        // Only non-consumables are marked, so a consumable that still has a
                        // receipt is granted again on each initialization.
                        if (PlatformData.Types[id] == ProductType.NonConsumable)
                        {
                            PlayerPrefs.SetInt("IAPC_" + (eIAP)id, 1);
                        }
                    }
                }
            }
            // Listeners receive the product list before the initiated flag is set.
            OnProductsArrived(products);
            _isInitiated = true;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("IAP failed to initialize!");
            // Other failure reasons produce only the general error above.
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    // Ask the user if billing is disabled in device settings.
                    Debug.Log("Billing disabled!");
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    // Developer configuration error; check product metadata.
                    Debug.Log("No products available for purchase!");
                    break;
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            int id = 0;

            for (; id < PlatformData.IAPs.Length; ++id)
            {
                if (e.purchasedProduct.definition.id == PlatformData.IAPs[id])
                    break;
            }

            // Returning Complete tells Unity IAP the transaction is finished, so a rejected
            // receipt is closed without a grant.
            if (!IsReceiptValid(e.purchasedProduct))
                return PurchaseProcessingResult.Complete;

            // Same PlayerPrefs guard as in OnInitialized, so a restored non-consumable is not
            // granted twice.
            bool alreadySubscribed = PlayerPrefs.GetInt("IAPC_" + (eIAP)id, 0) == 1;
            if (!alreadySubscribed)
            {
                OnPurchaseSuccess((eIAP)id);
                if (PlatformData.Types[id] == ProductType.NonConsumable)
                {
                    PlayerPrefs.SetInt("IAPC_" + (eIAP)id, 1);
                }
            }
            else
                return PurchaseProcessingResult.Complete;
            // Every path returns Complete; no purchase is left pending for later processing.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
        {
            // Same index lookup as ProcessPurchase; the failure reason is passed on as its enum
            // name.
            int id = 0;
            for (; id < PlatformData.IAPs.Length; ++id)
            {
                if (item.definition.id == PlatformData.IAPs[id])
                    break;
            }
            OnPurchaseFailed((eIAP)id, r.ToString());
        }
    }
}
