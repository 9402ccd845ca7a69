// Stand-in for OnePF's Purchase, Inventory and SkuDetails: what the OpenIAB stand-in hands to its events.
using System.Collections.Generic;
using JsonFx.Json;

namespace OnePF
{
    public class Purchase
    {
        public string Sku { get; set; }
        public string DeveloperPayload { get; set; }

        /// <summary>The purchase as JSON, the receipt the server checks.</summary>
        public string Serialize()
        {
            return JsonWriter.Serialize(this);
        }
    }

    public class SkuDetails
    {
        public string Price { get; set; }
        public string PriceValue { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class Inventory
    {
        readonly List<Purchase> purchases;

        internal Inventory(List<Purchase> purchases)
        {
            this.purchases = purchases;
        }

        public List<Purchase> GetAllPurchases()
        {
            return new List<Purchase>(purchases);
        }

        /// <summary>The store here has no prices, so no SKU has details.</summary>
        public bool HasDetails(string sku)
        {
            return false;
        }

        public SkuDetails GetSkuDetails(string sku)
        {
            return null;
        }
    }
}
