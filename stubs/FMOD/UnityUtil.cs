// Stand-in for FMOD Studio's UnityUtil: there is no native sound library to load, so loading only records that it was asked for.
namespace FMOD.Studio
{
    public static class UnityUtil
    {
        public static bool LowLevelBinaryLoaded { get; private set; }

        public static void ForceLoadLowLevelBinary()
        {
            LowLevelBinaryLoaded = true;
        }
    }
}
