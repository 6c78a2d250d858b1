/*
 * Maps each navigator type to its action score, building a dictionary once from the supplied list
 * so that lookups are constant time.
 */
using System.Collections.Generic;

public class NavigationDB
{
    public class Model
    {
        public List<ActionScoreData> navigation;
    }

    private readonly List<ActionScoreData> actionScores;
    private readonly Dictionary<int, int> actionScoreMap;

    public NavigationDB() { }

    public NavigationDB(Model data)
    {
        actionScores = data.navigation;
        actionScoreMap = new Dictionary<int, int>();
        // A repeated navigatorType overwrites the earlier entry, so the last one wins.
        foreach (var a in actionScores)
            actionScoreMap[a.navigatorType] = a.actionScore;
    }

    public int GetActionScore(int navigatorType)
    {
        return actionScoreMap[navigatorType];
    }
}
