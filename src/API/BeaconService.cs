/*
 * Reads and applies map beacons on the beacons host. The three GET methods mirror the badge
 * lookups: by id, by one cell, or by two cells. PostUse posts an empty JSON object to the apply
 * endpoint, with the beacon id in the path. Each call starts the inherited coroutine on the
 * singleton instance with the stored auth token and the promise's resolve and reject.
 */
using UnityEngine;
using RSG;

using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;
using CYVANO.Common.Utilities;

using CYVANO.API.Model;

namespace CYVANO.API
{
	public class BeaconService: RequestSingleton<BeaconService>
	{
		public static string host = Types.ExternalUrls.BEACONS_API;
		public static string beaconEndpoint = "/beacon";
		public static string cellEndpoint = "/cell";
		public static string cellsEndpoint = "/cells";
		public static string useEndpoint = "/apply";

		public BeaconService ()
		{

		}

		public static IPromise<MapItemBeaconSingle> GetBeacon(string id)
		{
			return new RSG.Promise<MapItemBeaconSingle>((resolve, reject) => {   

				string _requestEndpoint = beaconEndpoint + "/" + id;

				instance.StartCoroutine(Get<MapItemBeaconSingle>(host, _requestEndpoint, AuthService.GetAuthToken(), resolve, reject));
			});
		}

		public static IPromise<MapItemBeaconCollection> GetBeacons(Vector2 cell)
		{
			return new RSG.Promise<MapItemBeaconCollection>((resolve, reject) => {   

				// Cell (3, 5) gives "/cell/3/5".
				string _requestEndpoint =  cellEndpoint + "/" + cell.x + "/" + cell.y;

				instance.StartCoroutine(Get<MapItemBeaconCollection>(host, _requestEndpoint, AuthService.GetAuthToken(), resolve, reject));
			});
		}

		public static IPromise<MapItemCellCollection> GetBeacons(Vector2 cell1, Vector2 cell2)
		{
			return new RSG.Promise<MapItemCellCollection>((resolve, reject) => {   

				// Cells (1, 2) and (4, 6) give "/cells/1/2/4/6".
				string _requestEndpoint =  cellsEndpoint + "/" + cell1.x + "/" + cell1.y + "/" + cell2.x + "/" + cell2.y;

				instance.StartCoroutine(Get<MapItemCellCollection>(host, _requestEndpoint, AuthService.GetAuthToken(), resolve, reject));
			});
		}

		public static IPromise<BeaconResponse> PostUse(string id)
		{						
			return new RSG.Promise<BeaconResponse>((resolve, reject) => {   

				// The beacon id goes in the path, so id "b7" gives "/apply/b7", and the body
				// carries no data.
				string _requestEndpoint = useEndpoint + "/" + id;

				string payload = "{}";

				instance.StartCoroutine(Post<BeaconResponse>(host, _requestEndpoint, AuthService.GetAuthToken(), payload, resolve, reject));
			}).Then((beaconResponse) => { 

				return beaconResponse;

			});

		}
	}
}
