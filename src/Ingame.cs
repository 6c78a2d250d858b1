/// <summary>
/// The running match: its context (game), phase (state), the player and the match's events. Made when a match
/// starts (by Ingame_Socket, or by the scenario for a scripted one); the newest one is inst.
/// </summary>
public class Ingame
{
    public static Ingame inst { get; private set; }

    public readonly GameContext game;
    public readonly IngameState state = new IngameState();
    public readonly PlayerContext player = new PlayerContext();

    public IngameEventManager eventManager
    {
        get { return game.eventManager; }
    }

    public Ingame(GameContext game)
    {
        this.game = game;
        inst = this;
    }

    public void Release()
    {
        if (inst == this)
        {
            inst = null;
        }
    }
}
