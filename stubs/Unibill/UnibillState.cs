// Stand-in for Unibill's UnibillState: how billing initialisation ended.
public enum UnibillState
{
    SUCCESS,
    CRITICAL_ERROR,
}
