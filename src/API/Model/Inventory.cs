/*
 * Inventory data: items with buy and sell effects, held counts, and categories that carry a sprite
 * and tint. Sprite names are built from category and number, and colours come from a fixed table
 * keyed by category name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYVANO.API.Model
{
	// Category
	[Serializable]
	public class InventoryCategory
	{
		public string category;
		public Sprite sprite;
		public Color32 color;
		public int totalItems;

		public InventoryCategory( string category )
		{
			this.category = category;

			// Colour is set only here, so changing category later leaves it unchanged.
			color = GetColor();
		}

		public string GetSpriteName()
		{
			// Capitalizes the first letter: 'reactive' gives 'Reactive_logo'. An empty category
			// throws ArgumentOutOfRangeException.
			return category.Substring(0, 1).ToUpper() + category.Substring( 1 ) + "_logo";
		}

		public Color32 GetColor()
		{
			// Matching is case-sensitive; 'energy' and any unlisted name both give opaque white.
			switch ( category )
			{
				case "reactive":
					return new Color32( 240, 113, 0, 255 );
				case "transition":
					return new Color32( 170, 239, 39, 255 );
				case "precious":
					return new Color32( 29, 161, 208, 255 );
				case "exclusive":
					return new Color32( 233, 189, 105, 255 );
				case "energy":
					return new Color32( 255, 255, 255, 255 );
				default:
					return new Color32( 255, 255, 255, 255 );
			}
		}
	}

	// Collection
	[Serializable]
	public class InventoryCollection
	{
		public List<InventoryItem> items;
	}

	// Item
	[Serializable]
	public class InventoryItem
	{
		public Item item;
		public int count;
		public Sprite sprite;
		public Color32 color;
	}

	// Item
	[Serializable]
	public class Item
	{
		public string id;
		public string category;
		public int number;
		public string name;
		public int frequency;
		public int weight;
		public string description;
		public ItemEffects buyEffects;
		public ItemEffects sellEffects;

		public string GetSpriteName()
		{
			// The number is padded to two digits: 'precious' with 7 gives 'Precious_07'.
			return category.Substring(0, 1).ToUpper() + category.Substring( 1 ) + "_" + number.ToString().PadLeft( 2, '0' );
		}
	}

	// Collection
	[Serializable]
	public class ItemCollection
	{
		public List<Item> items;
	}

	// Item effects
	[Serializable]
	public class ItemEffects
	{
		public int currency;
		public int amount;
	}
}
