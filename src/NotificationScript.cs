// Stand-in for the push service's receiver: the device delivers each push message by SendMessage
// to OnPushReceived on this object.
using System;
using UnityEngine;

/// <summary>
/// Receives push notifications and raises Receive for each.
/// </summary>
public class NotificationScript : MonoBehaviour
{
    public event EventHandler<NotificationEventArgs> Receive;

    public void OnPushReceived(string message)
    {
        var receive = Receive;
        if (receive != null)
            receive(this, new NotificationEventArgs(message));
    }
}
