/*
 * Base for store integrations that sell chest products. Init stores the product list, calls
 * InitProduct once per product and then InitInternal once, so a subclass registers every product
 * before it starts its store. Subclasses override Buy and GetProductStringPrice and report store
 * outcomes through BuyComlete and BuyFailed, which look the product up by Ident and raise
 * OnBuyCompleted or OnBuyFailed. Without an override, Buy returns false and the price is an empty
 * string.
 */
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Managers.Shop
{
    public class OnBuyCompletedEvent : UnityEvent<ChestStaticData>
    {
    }

    public class OnBuyFailedEvent : UnityEvent<ChestStaticData, string>
    {
    }

    public class BasePurchaseManager : MonoBehaviour
    {
        public readonly OnBuyCompletedEvent OnBuyCompleted = new OnBuyCompletedEvent();
        public readonly OnBuyFailedEvent OnBuyFailed = new OnBuyFailedEvent();
        
        private List<ChestStaticData> _products;

        /// <summary>
        /// Must run before BuyComlete or BuyFailed, because both search _products, which stays null
        /// until this call.
        /// </summary>
        public void Init(List<ChestStaticData> products)
        {
            _products = products;
            
            foreach (var product in _products)
            {
                InitProduct(product);
            }
            
            InitInternal();
        }

        protected virtual void InitInternal()
        {
        }

        protected virtual void InitProduct(ChestStaticData product)
        {
        }

        public virtual bool Buy(ChestStaticData product)
        {
            return false;
        }
        
        public virtual string GetProductStringPrice(ChestStaticData product)
        {
            return string.Empty;
        }

        /// <summary>
        /// An unknown id is reported as a failure with a null product and a fixed reason, not as a
        /// completion.
        /// </summary>
        protected void BuyComlete(string productId)
        {
            var product = _products.Find(p => p.Ident == productId);

            if (product != null)
            {
                OnBuyCompleted.Invoke(product);
            }
            else
            {
                OnBuyFailed.Invoke(null, "Product not found");
            }
        }

        /// <summary>
        /// The product passed to listeners is null when no Ident matches; the reason is forwarded
        /// unchanged.
        /// </summary>
        protected void BuyFailed(string productId, string reason)
        {
            var product = _products.Find(p => p.Ident == productId);
            
            OnBuyFailed.Invoke(product, reason);
        }
    }
}
