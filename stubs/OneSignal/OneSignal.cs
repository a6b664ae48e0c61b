// Stand-in for the OneSignal Unity SDK (global class OneSignal, 2.x API as PushNotifUtils calls
// it). IdsAvailable answers on a later frame with a player id and push token computed from the
// device id (YetiSystemInfo), so they stay the same for the same device. There is no push
// service here: PostNotification sends nothing. The console host delivers a push with
// DeliverNotification, the one member the real SDK does not have.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void NotificationReceived(OSNotification notification);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public enum OSInFocusDisplayOption
    {
        Notification
    }

    static NotificationOpened openedHandler;
    static NotificationReceived receivedHandler;

    public class UnityBuilder
    {
        NotificationOpened opened;
        NotificationReceived received;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public UnityBuilder HandleNotificationReceived(NotificationReceived handler)
        {
            received = handler;
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            return this;
        }

        public void EndInit()
        {
            openedHandler = opened;
            receivedHandler = received;
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder();
    }

    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        string deviceId = YetiSystemInfo.getDeviceUniqueIdentifier();
        string playerId = new Guid(Hash("player:" + deviceId)).ToString();
        string pushToken = Convert.ToHexString(Hash("push:" + deviceId)).ToLowerInvariant();
        ServiceCallbacks.Later(() =>
        {
            if (inIdsAvailableDelegate != null)
            {
                inIdsAvailableDelegate(playerId, pushToken);
            }
        });
    }

    public static void ClearOneSignalNotifications()
    {
    }

    public static void PostNotification(Dictionary<string, object> data)
    {
    }

    /// <summary>
    /// For the console host: a push with this additional data (and body text) arrives on the
    /// next frame while the app is running, then the player opens it. Returns false when the
    /// game has not initialised OneSignal yet, so nothing would receive it.
    /// </summary>
    public static bool DeliverNotification(Dictionary<string, object> additionalData, string body = "")
    {
        NotificationReceived received = receivedHandler;
        NotificationOpened opened = openedHandler;
        if (received == null && opened == null)
        {
            return false;
        }
        OSNotification notification = new OSNotification();
        notification.payload = new OSNotificationPayload();
        notification.payload.body = body;
        notification.payload.additionalData = additionalData;
        ServiceCallbacks.Later(() =>
        {
            if (received != null)
            {
                received(notification);
            }
            if (opened != null)
            {
                opened(new OSNotificationOpenedResult());
            }
        });
        return true;
    }

    static byte[] Hash(string text)
    {
        return MD5.HashData(Encoding.UTF8.GetBytes(text));
    }
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationOpenedResult
{
}
