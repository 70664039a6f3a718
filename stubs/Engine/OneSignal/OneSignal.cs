// Stand-in for the OneSignal push SDK 2.x: records the init chain and handlers and delivers
// nothing (there is no push service here); the device stays unsubscribed with no ids.
using System.Collections.Generic;

public class OneSignal
{
    public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);
    public delegate void PermissionObservable(OSPermissionStateChanges stateChanges);
    public delegate void SubscriptionObservable(OSSubscriptionStateChanges stateChanges);

    public class UnityBuilder
    {
        public string appID;
        public NotificationReceived notificationReceivedDelegate;
        public NotificationOpened notificationOpenedDelegate;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            notificationReceivedDelegate = inNotificationReceivedDelegate;
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit()
        {
            builder = this;
            Log("EndInit appID=" + appID + ", received handler " + (notificationReceivedDelegate != null) + ", opened handler " + (notificationOpenedDelegate != null));
        }
    }

    private static LOG_LEVEL logLevel;
    private static UnityBuilder builder;
    private static readonly Dictionary<string, string> tags = new Dictionary<string, string>();
    private static readonly List<IdsAvailableCallback> idsCallbacks = new List<IdsAvailableCallback>();

    public static OSInFocusDisplayOption inFocusDisplayType;

    // An observer added is given the state held now, as the SDK does; here the state never changes after.
    public static event PermissionObservable permissionObserver
    {
        add { value(new OSPermissionStateChanges { to = Permission() }); }
        // Removing an observer does nothing here, though in the SDK it stops the calls.
        remove { }
    }

    public static event SubscriptionObservable subscriptionObserver
    {
        add { value(new OSSubscriptionStateChanges { to = Subscription() }); }
        remove { }
    }

    static OneSignal()
    {
        Reset();
    }

    internal static void Reset()
    {
        logLevel = LOG_LEVEL.INFO;
        builder = null;
        tags.Clear();
        idsCallbacks.Clear();
        inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
    }

    /// <summary>
    /// inVisualLevel is ignored, so none of the SDK's on-screen log alerts appear.
    /// </summary>
    public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel)
    {
        logLevel = inLogLevel;
    }

    /// <summary>
    /// googleProjectNumber is ignored, and nothing registers with a push service at EndInit.
    /// </summary>
    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        Log("StartInit appID=" + appID);
        return new UnityBuilder { appID = appID };
    }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        return new OSPermissionSubscriptionState { permissionStatus = Permission(), subscriptionStatus = Subscription() };
    }

    // The device's state: permission never asked, not subscribed, no user id.
    private static OSPermissionState Permission() => new OSPermissionState { status = OSNotificationPermission.NotDetermined };

    private static OSSubscriptionState Subscription() => new OSSubscriptionState { subscribed = false, userId = null };

    /// <summary>
    /// The tag is kept only in a local dictionary; the SDK would send it to the server.
    /// </summary>
    public static void SendTag(string tagName, string tagValue)
    {
        tags[tagName] = tagValue;
        Log("SendTag " + tagName + "=" + tagValue);
    }

    public static void SendTags(Dictionary<string, string> newTags)
    {
        foreach (var pair in newTags) SendTag(pair.Key, pair.Value);
    }

    // The callback waits for a user id, which never comes without a push service.
    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        idsCallbacks.Add(inIdsAvailableDelegate);
    }

    /// <summary>
    /// Unlike the SDK, which posts to the OneSignal server, this calls only the failure callback,
    /// at once.
    /// </summary>
    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess inOnPostNotificationSuccess, OnPostNotificationFailure inOnPostNotificationFailure)
    {
        inOnPostNotificationFailure?.Invoke(new Dictionary<string, object> { { "errors", new List<object> { "no push service" } } });
    }

    private static void Log(string message)
    {
        if (logLevel >= LOG_LEVEL.DEBUG) UnityEngine.Debug.Log("OneSignal: " + message);
    }
}
