using Calronia;

/// <summary>
/// Holds the server's notices that arrive during a battle (in GlobalData.NotiMessage, oldest first) and hands them
/// to the socket once the battle is over; a notice that starts another battle holds the rest until that one ends.
/// </summary>
public class NotificationsQueueMananger : SingletonMonoBehaviour<NotificationsQueueMananger>
{
    public void AddNotification(WebSocketMessage message)
    {
        GlobalData.AddNotiMessage(message);
    }

    public void ExecuteNotification()
    {
        while (GlobalData.NotiMessage.Count > 0 && Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle)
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
