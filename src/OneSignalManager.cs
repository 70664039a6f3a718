/*
 * Sets up OneSignal push notifications when the singleton starts. Start configures logging and
 * registers the received and opened callbacks. It also shows notifications while the app is in
 * focus, subscribes to permission and subscription changes, and logs the current subscription
 * state. The callbacks log what they receive, serialising any custom payload data with the
 * MiniJSON serializer bundled with OneSignal. TestTags, GetUserId and TestNotification send tags,
 * print the user id and push token, and post a delayed notification to this device.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CYVANO.Common.DesignPatterns;

namespace CYVANO {
	public class OneSignalManager : Singleton<OneSignalManager> {
		void Start () {
			// The first argument sets the level written to the device log, the second the level
			// shown as in-app alerts.
			OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);

			// StartInit returns a builder; the handlers chained onto it take effect when EndInit
			// completes initialisation.
			OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
				.HandleNotificationReceived(HandleNotificationReceived)
				.HandleNotificationOpened(HandleNotificationOpened)
				.EndInit();


			// A notification arriving while the app is in focus appears as a system notification.
			OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

			OneSignal.permissionObserver += OneSignal_permissionObserver;
			OneSignal.subscriptionObserver += OneSignal_subscriptionObserver;

			// Read once right after init; later changes reach the subscription observer.
			OSPermissionSubscriptionState pushState = OneSignal.GetPermissionSubscriptionState();
			Debug.Log("pushState.subscriptionStatus.subscribed : " + pushState.subscriptionStatus.subscribed);

			Debug.Log("pushState.subscriptionStatus.userId : " + pushState.subscriptionStatus.userId);

		}

		void OneSignal_subscriptionObserver (OSSubscriptionStateChanges stateChanges) {
			Debug.Log("stateChanges: " + stateChanges);
			// stateChanges.to holds the state after the change.
			Debug.Log("stateChanges.to.userId: " + stateChanges.to.userId);
			Debug.Log("stateChanges.to.subscribed: " + stateChanges.to.subscribed);
		}

		void OneSignal_permissionObserver (OSPermissionStateChanges stateChanges) {
			Debug.Log("stateChanges.to.status: " + stateChanges.to.status);
		}

		// Gets called when a notification is received while the game is in focus
		static void HandleNotificationReceived(OSNotification notification) {
			// payload.body is the message text; additionalData is null when no custom data was
			// attached, so it is checked before serialising.
			OSNotificationPayload payload = notification.payload;

			string message = payload.body;
			Debug.Log("GameControllerExample:HandleNotificationReceived: " + message);

			Debug.Log("displayType: " + notification.displayType);

			Dictionary<string, object> additionalData = payload.additionalData;
			if (additionalData == null) {
				Debug.Log("[HandleNotificationReceived] Additional Data == null");
			} else {
				Debug.Log("[HandleNotificationReceived] message " + message + ", additionalData: " + OneSignalPush.MiniJSON.Json.Serialize(additionalData));
			}
		}

		// Gets called when a user opens a notification.
		public static void HandleNotificationOpened(OSNotificationOpenedResult result) {
			OSNotificationPayload payload = result.notification.payload;

			string message = payload.body;
			// Null when the notification itself was tapped instead of a button, checked before
			// logging.
			string actionID = result.action.actionID;
			Debug.Log("GameControllerExample:HandleNotificationOpened: " + message);

			Dictionary<string, object> additionalData = payload.additionalData;
			if (additionalData == null) {
				Debug.Log("[HandleNotificationOpened] Additional Data == null");
			} else {
				Debug.Log("[HandleNotificationOpened] message " + message + ", additionalData: " + OneSignalPush.MiniJSON.Json.Serialize(additionalData));
			}

			if (actionID != null) {
				Debug.Log("Pressed ButtonId: " + actionID);
			}
		}

		void TestTags() {
			// SendTag sends one key/value pair; SendTags sends a whole dictionary in one call.
			OneSignal.SendTag("UnityTestKey", "TestValue");
			Dictionary<string, string> tags = new Dictionary<string, string>();
			tags.Add("UnityTestKey2", "value2");
			tags.Add("UnityTestKey3", "value3");
			OneSignal.SendTags(tags);
		}

		void GetUserId() {
			// The callback runs once the user id and push token are known.
			OneSignal.IdsAvailable((string userId, string pushToken) => {
				Debug.Log("UserID:\n" + userId + "\n\nPushToken:\n" + pushToken);
			});
		}
		
		void TestNotification() {
			Debug.Log("Waiting to get a OneSignal userId. Uncomment OneSignal.SetLogLevel in the Start method if it hangs here to debug the issue.");

			OneSignal.IdsAvailable((string userId, string pushToken) => {

				// A null push token means the device is not registered for push, so nothing is
				// posted.
				if (pushToken != null) {
					var notification = new Dictionary<string, object>();
					notification["contents"] = new Dictionary<string, string>() { { "en", "Test Message" } };

					// Targets only this device's own user id.
					notification["include_player_ids"] = new List<string>() { userId };
					// Example of scheduling a notification in the future.
					notification["send_after"] = System.DateTime.Now.ToUniversalTime().AddSeconds(30).ToString("U");

					Debug.Log("Posting test notification now.");
					// send_after is the current UTC time plus 30 seconds in the "U" full date/time
					// format, so delivery is delayed about half a minute; both callbacks log the
					// server response as JSON.
					OneSignal.PostNotification(notification, (responseSuccess) => {
						Debug.Log("Notification posted successful! Delayed by about 30 secounds to give you time to press the home button to see a notification vs an in-app alert.\n" + OneSignalPush.MiniJSON.Json.Serialize(responseSuccess));
					}, (responseFailure) => {
						Debug.Log("Notification failed to post:\n" + OneSignalPush.MiniJSON.Json.Serialize(responseFailure));
					});
				}
				else {
					Debug.Log("ERROR: Device is not registered.");
				}
			});
		}
	}
}
