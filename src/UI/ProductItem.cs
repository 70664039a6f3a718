using UnityEngine;
using UnityEngine.Purchasing;

namespace CYVANO.UI
{
    /// <summary>
    /// A store product with its icon, for the store rows.
    /// </summary>
    public class ProductItem
    {
        public Product product;
        public Sprite icon;
    }
}
