// Stand-in for the maker's store wrapper (Torvotor.Purchasing): the store answers unpaid; only a test's MarkPaid pays.
using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.Purchasing
{
    public class PurchasingManager : MonoBehaviour
    {
        public delegate void OnStore(Product product);

        public event OnStore PurchaseSuccess;
        public event OnStore PurchaseFail;

        private List<Product> products = new List<Product>();

        public void InitializePurchasing(List<Product> productList)
        {
            products = new List<Product>(productList);
        }

        // The purchase is not paid: PurchaseFail is raised.
        public void BuyProduct(string id)
        {
            if (PurchaseFail != null)
            {
                PurchaseFail(Find(id));
            }
        }

        // Nothing was bought before: no product is restored.
        public void RestorePurchases()
        {
        }

        // For tests only (never called by the game or the host): the product is paid, PurchaseSuccess is raised.
        public void MarkPaid(string id)
        {
            if (PurchaseSuccess != null)
            {
                PurchaseSuccess(Find(id));
            }
        }

        private Product Find(string id)
        {
            foreach (Product product in products)
            {
                if (product.ID == id)
                {
                    return product;
                }
            }
            return new Product { ID = id };
        }
    }
}
