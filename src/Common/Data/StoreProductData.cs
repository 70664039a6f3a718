namespace CYVANO.Common.Data
{
    /// <summary>
    /// Summary of one store product as StoreManager reports it.
    /// </summary>
    public class StoreProductData
    {
        public bool availableToPurchase;
        public string type;
        public string title;
        public string description;
        public decimal price;
        public string priceString;
    }
}
