/// <summary>
/// Crash reporting start-up; no crash reporter runs on this platform, so it only records that it
/// was started.
/// </summary>
public class ArchFabric
{
    public bool isInitialized = false;

    public void init()
    {
        isInitialized = true;
        ArchLogger.Log("[ArchFabric] init");
    }
}
