/*
 * Connects the app to Unity Purchasing. InitializePurchasing registers each ProductsSet entry with
 * its Apple, Google Play and Mac store IDs. The store then calls back OnInitialized, which keeps
 * the controller and extension provider in static fields shared by every instance. Buy requests go
 * through BuyProductID, which checks those fields before starting a purchase. The store answers
 * with ProcessPurchase, where the receipt is validated and a matching transaction leads to
 * PurchaseBehavior, or with OnPurchaseFailed; both re-enable the settings page buttons. Awake must
 * have found AesCodec and SettingsPage before any of these callbacks use them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography ;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Security;

namespace NormeVik
{
    [Serializable]
    public struct ProductDescription{
        public string name;
        public string IOS;
        public string Android;
        public string Mac;
        public string Windows;
    }

    public class UnityIAP : MonoBehaviour, IStoreListener {
                
        /// <summary>
        /// Placed in front of the device's unique identifier to form the string that
        /// PurchaseBehavior hands to AesCodec as the purchase record.
        /// </summary>
        public string LicenseKey;

        //編號轉換
        private static AesCodec AC;

        //設定頁
        private static SettingsPage SP;

        //初始化，取得AesCodec與SettingsPage (static like the store handles, so the store's first
        // listener reaches the running scene's ones)
        void Awake()
        {
            AC = FindObjectOfType<AesCodec>();
            SP = FindObjectOfType<SettingsPage>();
        }

        /// <summary>
        /// Read only during initialization; entries added after the store has initialized are not
        /// registered, because InitializePurchasing returns early once IsInitialized is true.
        /// </summary>
        public List<ProductDescription> ProductsSet;

        /// <summary>
        /// Static, so a later UnityIAP, for example after a scene reload, sees the existing store
        /// session and Start skips a second initialization; both stay null until OnInitialized
        /// runs.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        void Start() {
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }
        void Update() {}
        // function to initialize the IAP interface
        public void InitializePurchasing()
        {   
            if(IsInitialized()){return;}
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
             foreach(ProductDescription description in ProductsSet){
                // Every product is registered as Consumable, whichever Buy method is later used,
                // so the three Buy methods behave the same; each IDs entry pairs a store-specific
                // ID with that store's name.
                builder.AddProduct(description.name, ProductType.Consumable, new IDs(){{ description.IOS, AppleAppStore.Name},{description.Android, GooglePlay.Name },{ description.Mac, MacAppStore.Name}});
             }
            // Initialization is asynchronous: the result arrives later through OnInitialized or
            // OnInitializeFailed, and purchases attempted before then fail the IsInitialized
            // check.
            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized(){return m_StoreController != null && m_StoreExtensionProvider != null;}

        public void BuyConsumable(string ProductID){BuyProductID(ProductID);}
        public void BuyNonConsumable(string ProductID) { BuyProductID(ProductID); }
        public void BuySubscription(string ProductID) { BuyProductID(ProductID); }
        
        void BuyProductID(string productId)
        {
            try
            {
                if (IsInitialized())
                {
                    // WithID looks the product up by the cross-store name given in ProductsSet; an
                    // unknown ID returns null and is only logged.
                    Product product = m_StoreController.products.WithID(productId);
                    if (product != null && product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                        m_StoreController.InitiatePurchase(product);
                    }
                    else{Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");}
                }
                else{ Debug.Log("BuyProductID FAIL. Not initialized.");}
            }
            catch (Exception e){ Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e); }
        }
        
        
        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. Apple currently requires explicit purchase restoration for IAP.
        public void RestorePurchases()
        {
            if (!IsInitialized()){
                Debug.Log("RestorePurchases FAIL. Not initialized.");return;
            }

            // Restore is requested only on iOS and macOS players; any other platform just logs the
            // current platform.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer){                
                Debug.Log("RestorePurchases started ...");      
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();      
                
                // The callback reports only whether the restore request succeeded; restored items
                // themselves arrive through ProcessPurchase.
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }else{Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);}
        }
        
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");
            
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            // Logs the title, description, currency code and both price forms of each purchasable
            // product, joined with " - "; the values are not kept.
            foreach(Product product in controller.products.all){
                if(product.availableToPurchase){
                    Debug.Log(string.Join(" - ", new[]{ product.metadata.localizedTitle, product.metadata.localizedDescription, product.metadata.isoCurrencyCode, product.metadata.localizedPrice.ToString(), product.metadata.localizedPriceString}));
                }
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// This happens when a purchase is made. Could receive either a consumable or a non-consumable or a subscription. 
        /// 結帳
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("Purchase OK: " + args.purchasedProduct.definition.id);
            Debug.Log("Receipt: " + args.purchasedProduct.receipt);

            // Checks the receipt against the embedded Google Play and Apple tangle data and this
            // app's bundle identifier; Validate throws on a receipt that fails, which sends
            // control to the catch block without unlocking anything.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
           
            try {
                IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result) {
                    Debug.Log("ID = " + productReceipt.productID);
                    Debug.Log("purchaseDate = " + productReceipt.purchaseDate);
                    Debug.Log("transactionID = " + productReceipt.transactionID);

                    // One receipt can list several purchases, so only the entry whose transaction
                    // ID equals this purchase's triggers PurchaseBehavior; if several entries
                    // match, it runs once per match.
                    if (productReceipt.transactionID == args.purchasedProduct.transactionID) {
                          PurchaseBehavior();
                    }

                    // The as-casts pick out the store-specific receipt type; each cast is null for
                    // the other store's receipts, so at most one of these two blocks logs per
                    // entry.
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google) {
                        Debug.Log("purchaseState = " + google.purchaseState);
                        Debug.Log("purchaseToken = " + google.purchaseToken);
                    }

                    AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                    if (null != apple) {
                        Debug.Log("originalTransactionIdentifier = " + apple.originalTransactionIdentifier);
                        Debug.Log("cancellationDate = " + apple.cancellationDate);
                        Debug.Log("quantity = " + apple.quantity);
                    }
                }
            } catch (Exception exception) {
                Debug.LogError(exception);
                Debug.Log("Invalid receipt, not unlocking content");
                SP.enableButtonsClickable(true);
            } finally {
                // Runs whether validation passed or threw, so the settings page buttons become
                // usable again after every processed purchase.
                SP.enableButtonsClickable(true);//強制開啟可點選。
            }

            // Complete is returned for valid and invalid receipts alike, so the store treats the
            // transaction as finished and does not deliver it again.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// This happens when an attempted purchase fails.
        /// </summary>
        /// <param name="product"></param>
        /// <param name="failureReason"></param>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // Uses the store-specific ID rather than the cross-store name, and the same text is
            // shown on the settings page through iapStatus.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            SP.iapStatus(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            SP.enableButtonsClickable(true);//強制開啟可點選。
        }

        //記錄購買記錄
        public void PurchaseBehavior() {
            print("訂單編號相符，去除廣告");
            // Passes LicenseKey followed by this device's unique identifier, with the name
            // "PURCHASERECORD", to AesCodec's PlayerPrefs encryption method.
            AC.EncryptStringToPlayerPrefs_AesB64(LicenseKey + SystemInfo.deviceUniqueIdentifier, "PURCHASERECORD");
            // Each FindObjectOfType searches the scene at call time, so both ad components must
            // exist when a purchase completes.
            FindObjectOfType<AdmobController>().ResetUnlockAd();    //解除廣告
            FindObjectOfType<ButterflyAd>().ResetUnlockAd();    //解除蝴蝶廣告
            SP.LockPurchaseBtn();
        }
    }
}
