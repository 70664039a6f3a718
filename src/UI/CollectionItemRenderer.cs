/*
 * Shows one collected item with its name, icon and count badge, tinted by the colour of its
 * category. SetData stores the item and colour, then CommitProperties applies them, and it runs
 * again from Start and OnEnable because it skips inactive objects. A click plays a sound and
 * dispatches the stored item.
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
    public class CollectionItemRenderer : ItemRenderer
	{
		public DataEvent<InventoryItem> clicked;

		public Button button;
		public Text inventoryName;
		public Image inventoryIcon;
		public Image inventoryLabel;
		public Text inventoryAmount;

		public InventoryItem inventoryItem;
		public Color32 categoryColor;
		public Color32 emptyColor;
		
		private void Awake()
		{
			button = button != null ? button : this.GetComponent<Button>();
			inventoryName = inventoryName != null ? inventoryName : this.transform.Find("InventoryName").GetComponent<Text>();
			inventoryIcon = inventoryIcon != null ? inventoryIcon : this.transform.Find("InventoryIcon").GetComponent<Image>();
			inventoryLabel = inventoryLabel != null ? inventoryLabel : this.transform.Find("LabelArrowSolid").GetComponent<Image>();
			inventoryAmount = inventoryAmount != null ? inventoryAmount : this.transform.Find("LabelArrowSolid/InventoryAmount").GetComponent<Text>();
		}

		private void Start()
		{
			button.onClick.AddListener(ItemClickedHandler);
			CommitProperties();
		}

		private void OnEnable()
		{
			CommitProperties();
		}

		/// <summary>
		/// Takes the category colour alongside the item, because the item alone does not supply it.
		/// </summary>
		public void SetData(InventoryItem inventoryItem, Color32 categoryColor)
		{
			base.SetData(inventoryItem);

			this.inventoryItem = inventoryItem;
			this.categoryColor = categoryColor;

			CommitProperties();
		}

		public void CommitProperties()
		{
			if(!gameObject.activeInHierarchy) {
				return;
			}
			
			if(inventoryItem != null) 
			{
				inventoryName.text = inventoryItem.item.name;
				inventoryIcon.sprite = inventoryItem.sprite;
				inventoryAmount.text = inventoryItem.count.ToString();

				// An owned item shows the category colour; with a count of 0 the icon uses
				// emptyColor.
				inventoryIcon.color = inventoryItem.count > 0 ? categoryColor :  emptyColor;
				inventoryLabel.color = categoryColor;

				// For example, a count of 0 hides the badge and a count of 2 shows it. For
				// "exclusive" items, the badge visibility is left unchanged.
				if(inventoryItem.item.category != "exclusive") {
					inventoryLabel.gameObject.SetActive(inventoryItem.count > 0);
				}
			}
		}

		private void ItemClickedHandler()
		{
			AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			DispatchDataEvent(clicked, inventoryItem);
		}
	}
}
