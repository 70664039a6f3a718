/*
 * Shows the header of one inventory category (its title, item count and tinted icon) and exposes
 * the Grid child, presumably where item entries go. SetData keeps the category and
 * CommitProperties copies it to the widgets. It is called from Start, OnEnable and SetData, and it
 * skips inactive objects because OnEnable repeats the copy once the object becomes active.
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
	public class CollectionCategoryRenderer: ItemRenderer 
	{
		public Text titleText;
		public Text amountText;
		public Image categoryIcon;
		public LayoutElement layoutElement;

		private Transform _grid;
		public Transform grid
		{
			get 
			{
				// The lookup is cached after the first hit; if no Grid child exists, Find returns
				// null and is repeated on each access.
				if(_grid != null) {
					return _grid;
				}

				_grid = this.transform.Find("Grid");
				return _grid;
			}
		}

		public InventoryCategory inventoryCategory;
		
		private void Awake()
		{
			titleText = titleText != null ? titleText : this.transform.Find("CategoryHeader/CategoryTitle").GetComponent<Text>();
			amountText = amountText != null ? amountText : this.transform.Find("CategoryHeader/CategoryAmount").GetComponent<Text>();
			categoryIcon = categoryIcon != null ? categoryIcon : this.transform.Find("CategoryHeader/CategoryIcon").GetComponent<Image>();
			layoutElement = layoutElement != null ? layoutElement : this.transform.GetComponent<LayoutElement>();
		}

		private void Start()
		{
			CommitProperties();
		}

		private void OnEnable()
		{
			CommitProperties();
		}

		public override void SetData(object data)
		{
			base.SetData(data);

			// Values that are not an InventoryCategory leave the previous category and widgets
			// unchanged.
			if(data is InventoryCategory) 
			{
				inventoryCategory = data as InventoryCategory;
				CommitProperties();
			}
		}
		
		protected void CommitProperties()
		{
			// Deferred rather than lost: OnEnable calls this again when the object becomes active.
			if(!gameObject.activeInHierarchy) {
				return;
			}
			
			if(inventoryCategory != null) 
			{
				titleText.text = inventoryCategory.category.ToUpper();
				amountText.text = inventoryCategory.totalItems.ToString();
				categoryIcon.sprite = inventoryCategory.sprite;
				categoryIcon.color = inventoryCategory.color;
			}
		}

	}
}
