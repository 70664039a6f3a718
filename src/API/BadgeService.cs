/*
 * Fetches map badges from the badges host with authenticated GET requests, each wrapped in an RSG
 * promise. The endpoint is built from path segments: a badge id, one cell's coordinates, or two
 * cells' coordinates. The inherited Get coroutine is then started on the singleton instance with
 * the promise's resolve and reject.
 */
using UnityEngine;
using RSG;

using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;
using CYVANO.Common.Utilities;

using CYVANO.API.Model;

namespace CYVANO.API
{
	public class BadgeService: RequestSingleton<BadgeService>
	{
		public static string host = Types.ExternalUrls.BADGES_API;
		public static string badgeEndpoint = "/badge";
		public static string cellEndpoint = "/cell";
		public static string cellsEndpoint = "/cells";

		public BadgeService ()
		{

		}

		public static IPromise<MapItemBadgeSingle> GetBadge(string id)
		{
			return new RSG.Promise<MapItemBadgeSingle>((resolve, reject) => {                                                                            

				string _requestEndpoint = badgeEndpoint + "/" + id;

				instance.StartCoroutine(Get<MapItemBadgeSingle>(host, _requestEndpoint, AuthService.GetAuthToken(), resolve, reject));
			});
		}

		public static IPromise<MapItemBadgeCollection> GetBadges(Vector2 cell)
		{
			return new RSG.Promise<MapItemBadgeCollection>((resolve, reject) => {   

				// The float coordinates are concatenated as text; cell (3, 5) gives "/cell/3/5".
				string _requestEndpoint =  cellEndpoint + "/" + cell.x + "/" + cell.y;

				instance.StartCoroutine(Get<MapItemBadgeCollection>(host, _requestEndpoint, AuthService.GetAuthToken(), resolve, reject));
			});
		}

		public static IPromise<MapItemCellCollection> GetBadges(Vector2 cell1, Vector2 cell2)
		{
			return new RSG.Promise<MapItemCellCollection>((resolve, reject) => {   

				// Two cells give four segments, so (1, 2) and (4, 6) yield "/cells/1/2/4/6". The
				// result resolves as a cell collection rather than a badge collection.
				string _requestEndpoint =  cellsEndpoint + "/" + cell1.x + "/" + cell1.y + "/" + cell2.x + "/" + cell2.y;

				instance.StartCoroutine(Get<MapItemCellCollection>(host, _requestEndpoint, AuthService.GetAuthToken(), resolve, reject));
			});
		}
	}
}
