/*
 * Wraps Unity IAP in a lazily created singleton that Lua can call. InitializePurchasing turns the
 * Lua product-id tables into lists and registers them as consumable or non-consumable. It also
 * sets the Google Play public key and starts asynchronous initialization with this object as
 * listener. The store then reports back through OnInitialized, which stores the controller and
 * extension provider in static fields, or through OnInitializeFailed. BuyProductID and
 * RestorePurchases need those fields; completed purchases arrive in ProcessPurchase, which raises
 * OnPurchaserSuc for known ids.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using SLua;

namespace Core.Purchaser {
    /// <summary>
    /// Unity 支付功能 接入
    /// </summary>
    [CustomLuaClass]
    public class Purchaser : IStoreListener {

        private static IStoreController m_StoreController; // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        private static Purchaser instance;

        /// <summary>
        /// 支付成功回调方法
        /// </summary>
        public Action<string> OnPurchaserSuc;

        /// <summary>
        /// Product ids taken from the Lua tables; ProcessPurchase accepts only ids found in one of
        /// these lists.
        /// </summary>
        private List<string> consumableList;
        private List<string> unconsumableList;

        
        public static Purchaser Instance {
            get {
                if (instance == null) {
                    instance = new Purchaser();
                }
                return instance;
            }
        }

        /// <summary>
        /// The private constructor leaves Instance as the only way to get the object.
        /// </summary>
        private Purchaser() {
            
        }

        private List<string> getListFromTable(LuaTable luaTable) {
            List<string> result = new List<string>();
            // Lua arrays are 1-based, so indices run from 1 to length, and each entry is converted
            // with ToString.
            for (int i = 1; i <= luaTable.length(); i++) {
                result.Add(luaTable[i].ToString());
            }

            return result;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="consumables">消耗品ID列表</param>
        /// <param name="unconsumables">非消耗品ID列表</param>
        /// <param name="pubKey">谷歌完整的公共密钥</param>
        public void InitializePurchasing(LuaTable consumables, LuaTable unconsumables, string pubKey) {

            // Once OnInitialized has stored the controller, further calls do nothing.
            if (m_StoreController != null || IsInitialized()) {
                return;
            }

            consumableList = getListFromTable(consumables);
            unconsumableList = getListFromTable(unconsumables);

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            //设置公开密钥
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey (pubKey);

            int productCount = 0;
            if (consumableList != null) {
                productCount = consumableList.Count;
                for (int i = 0; i < productCount; i++) {
                    builder.AddProduct (consumableList[i], ProductType.Consumable);
                }
            }
            if (unconsumableList != null) {
                productCount = unconsumableList.Count;
                for (int i = 0; i < productCount; i++) {
                    builder.AddProduct (unconsumableList[i], ProductType.NonConsumable);
                }
            }
                
            // Initialization is asynchronous, and nothing is usable until OnInitialized runs.
            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized () {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// 通过商品id购买
        /// </summary>
        /// <param name="productId"></param>
        public void BuyProductID (string productId) {
            if (IsInitialized ()) {
                // WithID returns null for an id that was not registered during initialization, and
                // that case falls through to the failure log.
                Product product = m_StoreController.products.WithID (productId);
                if (product != null && product.availableToPurchase) {
                    // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, not
                    // from this call.
                    Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
                    // 购买此商品
                    m_StoreController.InitiatePurchase (product);
                } else {
                    Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            } else {
                Debug.Log ("BuyProductID FAIL. Not initialized.");
            }
        }

        // 为适用于Apple平台的应用重新恢复已经购买的商品
        // 重新恢复购买商品按钮点击事件
        public void RestorePurchases () {
            if (!IsInitialized ()) {
                Debug.Log ("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // We are not running on an Apple device. No work is necessary to restore purchases.
            if (Application.platform != RuntimePlatform.IPhonePlayer &&
                Application.platform != RuntimePlatform.OSXPlayer) {
                Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
                return;
            }

            Debug.Log ("RestorePurchases started ...");

            // 获取IAppleExtensions
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();

            //拉出不匹配的交易
            //包括最近丢失的那些
            //允许新用户获取以前购买的无使用商品，标有该状态的商品对所有帐号可用，例如付费应用
            apple.RestoreTransactions ((result) => {
                // The callback's result only reports whether the restore request itself succeeded.
                Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });

        }

        //
        // 初始化已完成商品信息的回调
        //
        public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
            Debug.Log ("OnInitialized: PASS");
            // Both fields are static, so every later use of the singleton sees them, and
            // IsInitialized needs both to be set.
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }

        public void OnInitializeFailed (InitializationFailureReason error) {
            // A failed initialization leaves the fields null, so later purchase calls only log a
            // failure.
            Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
        }

        //
        // 支付成功的回调
        // 商品的购买流程中最后一个需要实现的方法。
        // 一旦这个方法被执行，购买流程结束。
        //
        // 你可以在这个方法中识别商品 ID 并分配对应的奖励。
        // 
        public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
            string productId = args.purchasedProduct.definition.id;
            // The id must appear in one of the lists passed to InitializePurchasing; otherwise
            // only a log line is written.
            if ( ( consumableList != null && consumableList.Contains(productId) ) || ( unconsumableList != null && unconsumableList.Contains(productId) ) ) {

                if ( OnPurchaserSuc != null) {
                    OnPurchaserSuc ( args.purchasedProduct.definition.id );
                }

                Debug.Log (string.Format ("ProcessPurchase: Suc. product: '{0}'", args.purchasedProduct.definition.id));
            } else {
                Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            // Complete tells Unity IAP that the transaction is finished, so it is not delivered
            // again. It is returned for recognized and unrecognized ids alike.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Only logs the failure; nothing is raised to Lua, so callers get no failure callback.
        /// </summary>
        public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
            //失败的购买会抛出从商店处接到的原因
            //通知用户，依据具体的失败原因采取不同的策略（重试，询问用户等等）
            Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }

}
