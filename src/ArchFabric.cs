/// <summary>
/// Crash reporting start-up; no crash reporter runs on this platform, so it only logs that it
/// was started.
/// </summary>
public class ArchFabric
{
    public void init()
    {
        ArchLogger.Log("[ArchFabric] init");
    }
}
