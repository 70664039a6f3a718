// Stand-in for the OneSignal push SDK 2.x: the notification and state types.
using System.Collections.Generic;

public enum OSNotificationPermission { NotDetermined, Denied, Authorized }

public class OSNotification
{
    public enum DisplayType { Notification, InAppAlert, None }

    public DisplayType displayType;
    public OSNotificationPayload payload;
}

/// <summary>
/// Unlike the SDK's payload, only body and additionalData exist; no title or notification id.
/// </summary>
public class OSNotificationPayload
{
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationAction
{
    public string actionID;
}

public class OSNotificationOpenedResult
{
    public OSNotificationAction action;
    public OSNotification notification;
}

public class OSPermissionState
{
    public OSNotificationPermission status;
}

public class OSSubscriptionState
{
    public string userId;
    public bool subscribed;
}

public class OSPermissionStateChanges
{
    public OSPermissionState to;
}

public class OSSubscriptionStateChanges
{
    public OSSubscriptionState to;
}

public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
}
