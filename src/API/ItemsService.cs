using RSG;
using CYVANO.API.Types;
using CYVANO.API.Model;
using CYVANO.Common.Services;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.API
{
	/// <summary>
	/// Items service.
	/// </summary>
	public class ItemsService : RequestSingleton<ItemsService>
    {
        private static string host = ExternalUrls.ITEMS_API;

		private static string inventoryEndpoint = "/inventory";
		/// <summary>
		/// The {0} placeholders in these routes are filled with the item id.
		/// </summary>
		private static string itemEndpoint = "/item/{0}";
		private static string allBuyableEndpoint = "/all/buy";
		private static string useItemEndpoint = "/use/{0}";
		private static string sellItemEndpoint = "/sell/{0}";
		private static string buyItemEndpoint = "/buy/{0}";

		/// <summary>
		/// Gets the inventory.
		/// </summary>
		/// <returns>The inventory.</returns>
		public static IPromise<InventoryCollection> GetInventory()
		{
			return new Promise<InventoryCollection>((resolve, reject) =>
			{
				var route = inventoryEndpoint;
				instance.StartCoroutine(Get<InventoryCollection>(host, route, AuthService.GetAuthToken(), resolve, reject));
			});
		}

		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="id">Identifier.</param>
		public static IPromise<Item> GetItem(string id)
		{
			return new Promise<Item>((resolve, reject) =>
			{
				var route = CreateRoute(itemEndpoint, id);
				instance.StartCoroutine(Get<Item>(host, route, AuthService.GetAuthToken(), resolve, reject));
			});
		}

		/// <summary>
		/// Gets all buyable items.
		/// </summary>
		/// <returns>The all buyable items.</returns>
		public static IPromise<ItemCollection> GetBuyableItems()
		{
			return new Promise<ItemCollection>((resolve, reject) =>
			{
				// CreateRoute is called with no arguments because this route has no placeholder.
				var route = CreateRoute(allBuyableEndpoint);
				instance.StartCoroutine(Get<ItemCollection>(host, route, AuthService.GetAuthToken(), resolve, reject));
			});
		}

		/// <summary>
		/// Uses the item.
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="item">Item.</param>
		public static IPromise<ResultEffect> UseItem(Item item)
		{
			return new Promise<ResultEffect>((resolve, reject) =>
			{
				// item.id is read inside the resolver. If item is null this throws there, and
				// RSG.Promise turns the exception into a rejection instead of throwing from the
				// call.
				var route = CreateRoute(useItemEndpoint, item.id);
				// Use, sell and buy all post a null body; the item id in the route is the whole
				// request.
				instance.StartCoroutine(Post<ResultEffect>(host, route, AuthService.GetAuthToken(), null, resolve, reject));
			});
		}

		/// <summary>
		/// Sells the item.
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="item">Item.</param>
		public static IPromise<ResultEffect> SellItem(Item item)
		{
			return new Promise<ResultEffect>((resolve, reject) =>
			{
				var route = CreateRoute(sellItemEndpoint, item.id);
				instance.StartCoroutine(Post<ResultEffect>(host, route, AuthService.GetAuthToken(), null, resolve, reject));
			});
		}

		/// <summary>
		/// Buys the item.
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="item">Item.</param>
		public static IPromise<ResultEffect> BuyItem(Item item)
		{
			return new Promise<ResultEffect>((resolve, reject) =>
			{
				var route = CreateRoute(buyItemEndpoint, item.id);
				instance.StartCoroutine(Post<ResultEffect>(host, route, AuthService.GetAuthToken(), null, resolve, reject));
			});
		}
	}
}
