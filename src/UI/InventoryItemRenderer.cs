/*
 * Shows one inventory item as a row that offers either a purchase or a use. SetData keeps the item
 * and builds a StoreItem from its item, and Populate shows either the price with a purchase button
 * or the owned count with a consume button. The two click handlers send the StoreItem to
 * purchaseClicked and the InventoryItem to consumeClicked.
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
	public class InventoryItemRenderer: ItemRenderer 
	{
		public DataEvent<StoreItem> purchaseClicked;
		public DataEvent<InventoryItem> consumeClicked;

		public Image itemIconImage;
		public Text itemName;
		public Text itemDescription;
		public Text itemAmount;
		public Text itemPrice;
		public GameObject purchaseButtonGO;
		public GameObject consumeButtonGO;
		public Button purchaseButton;
		public Button consumeButton;

		private InventoryItem inventoryItemData;

		private StoreItem storeItemData;
		
		private void Awake()
		{
			itemIconImage = itemIconImage != null ? itemIconImage : this.transform.Find("ItemIcon/ItemIconImage").GetComponent<Image>();
			itemName = itemName != null ? itemName : this.transform.Find("ItemName").GetComponent<Text>();
			itemDescription = itemDescription != null ? itemDescription : this.transform.Find("ItemDescription").GetComponent<Text>();
			itemAmount = itemAmount != null ? itemAmount : this.transform.Find("ItemAmount").GetComponent<Text>();
			itemPrice = itemPrice != null ? itemPrice : this.transform.Find("ItemPrice").GetComponent<Text>();

			purchaseButtonGO = purchaseButtonGO != null ? purchaseButtonGO : this.transform.Find("ItemPurchase").gameObject;
			consumeButtonGO = consumeButtonGO != null ? consumeButtonGO : this.transform.Find("ItemConsume").gameObject;

			// Buttons fall back to the Button on the purchase and consume objects found above, so
			// those lookups must run first.
			purchaseButton = purchaseButton != null ? purchaseButton : purchaseButtonGO.GetComponent<Button>();
			consumeButton = consumeButton != null ? consumeButton : consumeButtonGO.GetComponent<Button>();
		}

		private void Start()
		{
			purchaseButton.onClick.AddListener(ItemPurchaseClickedHandler);
			consumeButton.onClick.AddListener(ItemConsumeClickedHandler);
		}

		public override void SetData(object data)
		{
			base.SetData(data);

			if(data is InventoryItem) 
			{
				inventoryItemData = data as InventoryItem;
				// Built from the same item so the purchase event and the price text have a store
				// item to work with.
				storeItemData = new StoreItem(inventoryItemData.item);

				Populate(inventoryItemData);
			}
		}

		private void Populate(InventoryItem inventoryItem)
		{
			itemName.text = inventoryItem.item.name;
			itemDescription.text = inventoryItem.item.description;
			// A count of 3 shows "3x".
			itemAmount.text = inventoryItem.count.ToString() + "x";
			itemPrice.text = storeItemData.price.ToString();

			// Only an exact count of 0 is treated as not owned: it shows the price and purchase
			// button and hides the amount and consume button. Any other count reverses all four.
			if(inventoryItem.count == 0) {
				itemPrice.gameObject.SetActive(true);
				itemAmount.gameObject.SetActive(false);
				purchaseButtonGO.SetActive(true);
				consumeButtonGO.SetActive(false);
			} else {
				itemPrice.gameObject.SetActive(false);
				itemAmount.gameObject.SetActive(true);
				purchaseButtonGO.SetActive(false);
				consumeButtonGO.SetActive(true);
			}

			// A null sprite leaves whatever icon was shown before.
			if(inventoryItem.sprite != null) {
				itemIconImage.sprite = inventoryItem.sprite;
			}
		}

		private void ItemPurchaseClickedHandler()
		{
			AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			DispatchDataEvent(purchaseClicked, storeItemData);
		}

		private void ItemConsumeClickedHandler()
		{
			AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			DispatchDataEvent(consumeClicked, inventoryItemData);
		}
	}
}
