using Calronia;

/// <summary>
/// Holds the server's notices that arrive during a battle (in GlobalData.NotiMessage, oldest first) and hands them
/// to the socket once the battle is over.
/// </summary>
public class NotificationsQueueMananger : SingletonMonoBehaviour<NotificationsQueueMananger>
{
    public void AddNotification(WebSocketMessage message)
    {
        GlobalData.AddNotiMessage(message);
    }

    public void ExecuteNotification()
    {
        while (GlobalData.NotiMessage.Count > 0)
        {
            WebSocketMessage message = GlobalData.NotiMessage[0];
            GlobalData.DelNotiMessage();
            if (Ingame_Socket.Instance != null)
            {
                Ingame_Socket.Instance.Handle(message);
            }
        }
    }
}
