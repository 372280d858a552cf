/*
 * Connects the base purchase flow to Unity IAP. Awake creates a configuration builder from the
 * standard module. Init then adds each chest as a consumable keyed by Ident, and InitInternal
 * starts UnityPurchasing with this object as the listener. The store replies asynchronously
 * through OnInitialized, which stores the controller and extensions; until then, purchase and
 * restore requests only log. Successful purchases arrive in ProcessPurchase and failures in
 * OnPurchaseFailed, and both are passed to the base class events.
 */
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using UnityEngine;
using UnityEngine.Purchasing;

namespace ru.alvivex.multiplayer_cars.Managers.Shop
{
    public class MobileIAPManager : BasePurchaseManager, IStoreListener
    {
        private IStoreController _storeController;
        private IExtensionProvider _storeExtensionProvider;
        
        private ConfigurationBuilder _configurationBuilder;
        
        /// <summary>
        /// The builder has to exist before Init, because InitProduct and InitInternal both use it.
        /// </summary>
        private void Awake()
        {
            _configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        }

        #region overrides
        
        protected override void InitInternal()
        {
            UnityPurchasing.Initialize(this, _configurationBuilder);
        }

        protected override void InitProduct(ChestStaticData product)
        {
            _configurationBuilder.AddProduct(product.Ident, ProductType.Consumable);
        }

        /// <summary>
        /// Returns true whether or not a purchase actually starts; if the store isn't ready or the
        /// product is unavailable, BuyProductID only logs. The real outcome comes later through the
        /// base class events.
        /// </summary>
        public override bool Buy(ChestStaticData product)
        {
            BuyProductID(product.Ident);
            
            return true;
        }

        /// <summary>
        /// Valid only after OnInitialized has set _storeController. The price is the store's
        /// localized string for the product's Ident.
        /// </summary>
        public override string GetProductStringPrice(ChestStaticData product)
        {
            return _storeController.products.WithID(product.Ident).metadata.localizedPriceString;
        }

        #endregion
        
        #region store
        
        /// <summary>
        /// Both references are set together in OnInitialized, so this is true only after the store
        /// has finished initializing.
        /// </summary>
        private bool IsInitialized()
        {
            return _storeController != null && _storeExtensionProvider != null;
        }

        private void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                var product = _storeController.products.WithID(productId);

                // The product must be both known to the store and flagged as purchasable before a
                // purchase is started.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    _storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        /// <summary>
        /// Restoring runs only on iPhone and macOS players, through the Apple extension. The
        /// callback only logs the result it receives.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
             
                var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();
                
                apple.RestoreTransactions(result =>
                {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
        
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");
         
            _storeController = controller;
            _storeExtensionProvider = extensions;
        }
     
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }
     
        /// <summary>
        /// Raises completion through the base class and then returns Complete, which tells Unity
        /// IAP that the purchase has been fully handled.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            BuyComlete(args.purchasedProduct.definition.id);

            return PurchaseProcessingResult.Complete;
        }
 
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // The failure reason enum is passed on as its name string.
            BuyFailed(product.definition.id, failureReason.ToString());
        }
        
        #endregion
    }
}
