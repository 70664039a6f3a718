/*
 * Map content: badges and beacons with relative and geographic positions, grouped into cells with
 * integer coordinates, plus single and list wrappers. A badge's MapItemType is resolved lazily
 * from its category and number, while a beacon's is always Beacon.
 */
using System;
using System.Collections.Generic;
using CYVANO.API.Types;

namespace CYVANO.API.Model
{
	// Badge
	[Serializable]
	public class MapItemBadge
	{
		public string id;
		public float relX;
		public float relY;
		public float lat;
		public float lng;
		public float height;
		public string name;
		public string category;
		public int number;
		public float multiplier;
		public bool positional;
		public bool expired;
		public bool defeated;
		public MapItemBadgeEnergy energy;

		private MapItemType _type;
		public MapItemType type
		{
			get
			{
				// The first read capitalizes category in place and parses it, e.g. category
				// 'reactive' with number 3 becomes 'Reactive_03', then caches the result.
				// Enum.Parse throws if no such member exists. While category is empty, the type
				// stays Undefined and is checked again on each read.
				if ( _type == MapItemType.Undefined && !string.IsNullOrEmpty( category ))
				{
					category = category.Remove( 1 ).ToUpper() + category.Substring( 1 );
						
					_type = (MapItemType) Enum.Parse( typeof( MapItemType ), category + "_" + number.ToString( "00" ));
				}

				return _type;
			}
		}
	}

	// BadgeCollection
	[Serializable]
	public class MapItemBadgeCollection
	{
		public List<MapItemBadge> badges;
	}

	// BadgeEnergy
	[Serializable]
	public class MapItemBadgeEnergy
	{
		public int low;
		public int mid;
		public int high;
	}

	// BadgeSingle
	[Serializable]
	public class MapItemBadgeSingle
	{
		public MapItemBadge badge;
	}

	// Beacon
	[Serializable]
	public class MapItemBeacon
	{
		public string id;
		public float relX;
		public float relY;
		public float lat;
		public float lng;
		public string name;
		public int range;
		public bool used;

		public MapItemType type
		{
			get { return MapItemType.Beacon; }
		}
	}

	// Collection
	[Serializable]
	public class MapItemBeaconCollection
	{
		public List<MapItemBeacon> beacons;
	}

	// Single
	[Serializable]
	public class MapItemBeaconSingle
	{
		public MapItemBeacon beacon;
	}
	
	// Cell
	[Serializable]
	public class MapItemCell
	{
		public string id;
		public int x;
		public int y;
		public List<MapItemBadge> badges;
		public List<MapItemBeacon> beacons;
	}

	// CellCollection
	[Serializable]
	public class MapItemCellCollection
	{
		public List<MapItemCell> cells;
	}
}
