/*
 * Drives a battle through a sequence of POST requests to the battle host, keeping the latest
 * BattleState in the singleton's state field. PostStart sends only a badge id and stores the
 * battle it gets back. Every later call serializes that stored state with JsonUtility into its
 * payload, then replaces it with the response's battle once the request resolves. PostStart must
 * therefore resolve before the other calls are made, and a rejected request leaves the previous
 * state in place. Payloads are JSON assembled by string concatenation.
 */
using UnityEngine;
using RSG;

using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;
using CYVANO.Common.Utilities;

using CYVANO.API.Model;

namespace CYVANO.API
{
	public class BattleService: RequestSingleton<BattleService>
	{
		public static string host = Types.ExternalUrls.BATTLE_API;
		public static string startEndpoint = "/start";
		public static string finalizeEndpoint = "/finalize";
		public static string cancelEndpoint = "/cancelledAttack";
		public static string attackEndpoint = "/attack";
		public static string useEndpoint = "/use";
		public static string fleeEndpoint = "/flee";

		/// <summary>
		/// Shared across all calls; it stays null until PostStart resolves and is written only in
		/// the Then steps.
		/// </summary>
		public BattleState state;

		public BattleService ()
		{

		}

		public static IPromise<BattleResponse> PostStart(string badgeId)
		{						
			return new RSG.Promise<BattleResponse>((resolve, reject) => {   

				string _requestEndpoint = startEndpoint;

				// Example: badgeId "b1" gives {"badge": "b1"}.
				string payload = "{\"badge\": \"" + badgeId + "\"}";

				instance.StartCoroutine(Post<BattleResponse>(host, _requestEndpoint, AuthService.GetAuthToken(), payload, resolve, reject));
			}).Then((battleResponse) => { 

				instance.state= battleResponse.battle;

				return battleResponse;

			});

		}

		public static IPromise<BattleResponse> PostFlee()
		{						
			return new RSG.Promise<BattleResponse>((resolve, reject) => {   

				string _requestEndpoint = fleeEndpoint;

				string battleData = JsonUtility.ToJson(instance.state);

				// The serialized state is nested under "battle", giving {"battle": {...}}.
				string payload = "{\"battle\": " + battleData + "}";

				instance.StartCoroutine(Post<BattleResponse>(host, _requestEndpoint, AuthService.GetAuthToken(), payload, resolve, reject));
			}).Then((battleResponse) => { 

				instance.state = battleResponse.battle;

				return battleResponse;

			});

		}

		public static IPromise<BattleResponse> PostAttack(string type, int time, float accuracy)
		{						
			return new RSG.Promise<BattleResponse>((resolve, reject) => {   

				string _requestEndpoint = attackEndpoint;

				string battleData = JsonUtility.ToJson(instance.state);

				// Invariant culture keeps a decimal point, so accuracy 0.5 is written as 0.5 even
				// under a locale that uses commas; time is an int and needs no formatting.
				// Example: type "x", time 1200 and accuracy 0.5 give {"battle": {...}, "type":
				// "x", "time": 1200, "accuracy": 0.5}.
				string payload = "{\"battle\": " + battleData + ", \"type\": \""  + type + "\", \"time\": " + time + ", \"accuracy\": " + accuracy.ToString(System.Globalization.CultureInfo.InvariantCulture)  + "}";

				instance.StartCoroutine(Post<BattleResponse>(host, _requestEndpoint, AuthService.GetAuthToken(), payload, resolve, reject));
			}).Then((battleResponse) => { 

				instance.state = battleResponse.battle;

				return battleResponse;

			});

		}

		public static IPromise<BattleResponse> PostUse(string itemId)
		{						
			return new RSG.Promise<BattleResponse>((resolve, reject) => {   

				string _requestEndpoint = useEndpoint;

				string battleData = JsonUtility.ToJson(instance.state);

				// Example: itemId "i3" gives {"battle": {...}, "item": "i3"}.
				string payload = "{\"battle\": " + battleData + ", \"item\": \""  + itemId  + "\"}";

				instance.StartCoroutine(Post<BattleResponse>(host, _requestEndpoint, AuthService.GetAuthToken(), payload, resolve, reject));
			}).Then((battleResponse) => { 

				instance.state = battleResponse.battle;

				return battleResponse;

			});

		}

		public static IPromise<BattleResponse> PostCancel(string type, int time)
		{						
			return new RSG.Promise<BattleResponse>((resolve, reject) => {   

				string _requestEndpoint = cancelEndpoint;

				string battleData = JsonUtility.ToJson(instance.state);

				// Example: time 300 gives {"battle": {...}, "time": 300}.
				string payload = "{\"battle\": " + battleData + ", \"time\": "  + time  + "}";

				instance.StartCoroutine(Post<BattleResponse>(host, _requestEndpoint, AuthService.GetAuthToken(), payload, resolve, reject));
			}).Then((battleResponse) => { 

				instance.state = battleResponse.battle;

				return battleResponse;

			});

		}
		public static IPromise<BattleResponse> PostFinalize()
		{						
			return new RSG.Promise<BattleResponse>((resolve, reject) => {   

				string _requestEndpoint = finalizeEndpoint;

				string battleData = JsonUtility.ToJson(instance.state);

				// Finalizing sends only the stored state, and the returned battle still replaces
				// it.
				string payload = "{\"battle\": " + battleData +"}";
					
				instance.StartCoroutine(Post<BattleResponse>(host, _requestEndpoint, AuthService.GetAuthToken(), payload, resolve, reject));
			}).Then((battleResponse) => { 

				instance.state = battleResponse.battle;

				return battleResponse;

			});

		}
	}
}
