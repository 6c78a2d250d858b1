// Stand-in for FMOD Studio's UnityUtil: there is no native sound library to load, so loading is only logged.
using UnityEngine;

namespace FMOD.Studio
{
    public static class UnityUtil
    {
        public static void ForceLoadLowLevelBinary()
        {
            Debug.Log("[FMOD] ForceLoadLowLevelBinary");
        }
    }
}
