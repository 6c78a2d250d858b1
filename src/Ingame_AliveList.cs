/*
 * A Closable popup that, each time it opens, counts the nicknames in the match context's alive
 * list and lists them one per line.
 */
using UnityEngine;

/// <summary>
/// Lists the players still alive in the match and their count.
/// </summary>
public class Ingame_AliveList : Ingame_Panel<Ingame_AliveList>
{
    private UILabel countLabel;
    private UILabel listLabel;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        countLabel = GameUtil.Bind<UILabel>(transform, "Label_Count");
        listLabel = GameUtil.Bind<UILabel>(transform, "Label_List");
    }

    protected override void OnOpen()
    {
        var aliveUsers = Ingame.inst.game.aliveUsers;
        countLabel.text = string.Format(LocalizationDB.Dynamic("생존자 {0}명"), aliveUsers.Count);
        // An empty list gives an empty label and a count of zero.
        listLabel.text = string.Join("\n", aliveUsers);
    }
}
