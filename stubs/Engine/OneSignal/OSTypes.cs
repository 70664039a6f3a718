// Stand-in for the OneSignal push SDK 2.x: the notification and state types.
using System.Collections.Generic;

public enum OSNotificationPermission { NotDetermined, Denied, Authorized }

public class OSNotification
{
    public enum DisplayType { Notification, InAppAlert, None }

    public bool isAppInFocus;
    public bool shown;
    public DisplayType displayType;
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string notificationID;
    public string title;
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationAction
{
    public enum ActionType { Opened, ActionTaken }

    public string actionID;
    public ActionType type;
}

public class OSNotificationOpenedResult
{
    public OSNotificationAction action;
    public OSNotification notification;
}

public class OSPermissionState
{
    public bool hasPrompted;
    public OSNotificationPermission status;
}

public class OSSubscriptionState
{
    public bool userSubscriptionSetting;
    public string userId;
    public string pushToken;
    public bool subscribed;
}

public class OSPermissionStateChanges
{
    public OSPermissionState to, from;
}

public class OSSubscriptionStateChanges
{
    public OSSubscriptionState to, from;
}

public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
}
