/*
 * Shows one store entry, which may be an in-game StoreItem priced in bucks or a ProductItem priced
 * in real currency. SetData picks the fields from whichever type it gets and passes them to
 * Populate. Populate shows either the bucks icon or the currency text, and a click sends the
 * inherited data value.
 */
using DG.Tweening;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYVANO.UI
{
	public class StoreItemRenderer: ItemRenderer 
	{
		public DataEvent<object> clicked;

		public Image itemIconImage;
		public Text itemName;
		public Text itemDescription;
		public Text itemPrice;
		public GameObject itemPriceBucksIcon;
		public GameObject itemPriceCurrencyText;
		public Button button;

		public StoreItem storeItemData;
		public ProductItem productItemData;

		private void Awake()
		{
			itemIconImage = itemIconImage != null ? itemIconImage : this.transform.Find("ItemIcon/ItemIconImage").GetComponent<Image>();
			itemName = itemName != null ? itemName : this.transform.Find("ItemName").GetComponent<Text>();
			itemDescription = itemDescription != null ? itemDescription : this.transform.Find("ItemDescription").GetComponent<Text>();
			itemPrice = itemPrice != null ? itemPrice : this.transform.Find("ItemPrice").GetComponent<Text>();
			itemPriceBucksIcon = itemPriceBucksIcon != null ? itemPriceBucksIcon : this.transform.Find("ItemPrice/ItemPriceBucksIcon").gameObject;
			itemPriceCurrencyText = itemPriceCurrencyText != null ? itemPriceCurrencyText : this.transform.Find("ItemPrice/ItemPriceCurrencyText").gameObject;
			button = button != null ? button : this.transform.Find("ItemPurchase").GetComponent<Button>();
		}

		private void Start()
		{
			button.onClick.AddListener(ItemClickedHandler);
		}

		public override void SetData(object data)
		{
			base.SetData(data);

			if(data is StoreItem) 
			{
				storeItemData = data as StoreItem;
				// The final false marks a bucks price, which shows the bucks icon and is formatted
				// with digit grouping.
				Populate(storeItemData.name, storeItemData.description, storeItemData.icon, storeItemData.price, false);
			}

			if(data is ProductItem)
			{
				productItemData = data as ProductItem;
				// Title, description and price come from the product's localized metadata, and
				// true switches the display to the currency text.
				Populate(productItemData.product.metadata.localizedTitle, productItemData.product.metadata.localizedDescription, productItemData.icon, productItemData.product.metadata.localizedPrice, true);
			}
		}

		public void Populate(string name, string description, Sprite icon, decimal price, bool currency)
		{
			itemName.text = name;
			itemDescription.text = description;
			itemIconImage.sprite = icon;
			// A currency price uses the decimal's default format, while a bucks price of 1500
			// becomes "1,500" in a culture that groups with commas.
			itemPrice.text = currency ? price.ToString() : price.ToString("N0");

			if(currency) 
			{
				itemPriceCurrencyText.SetActive(true);
				itemPriceBucksIcon.SetActive(false);
			}
			else 
			{
				itemPriceCurrencyText.SetActive(false);
				itemPriceBucksIcon.SetActive(true);
			}
		}

		private void ItemClickedHandler()
		{
			// Sends the inherited data member rather than storeItemData or productItemData, so
			// listeners receive an object and have to check its type.
			DispatchDataEvent(clicked, data);
		}
	}
}
