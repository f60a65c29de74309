using System;

/// <summary>
/// A push message as it arrived.
/// </summary>
public class NotificationEventArgs : EventArgs
{
    public readonly string Message;

    public NotificationEventArgs(string message)
    {
        Message = message;
    }
}
