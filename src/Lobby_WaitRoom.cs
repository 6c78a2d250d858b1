/// <summary>
/// Empty component; MonoBehaviourInstance makes the last awakened one reachable as Instance.
/// </summary>
public class Lobby_WaitRoom : MonoBehaviourInstance<Lobby_WaitRoom>
{
}
