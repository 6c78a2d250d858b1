/*
 * Tags the HelpShift user once at Start with a "Tester" property that is true in debug builds and
 * false otherwise.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ArchPushHandler : MonoBehaviour
{
    #region MonoBehaviour
    void Start()
    {
        if (Debug.isDebugBuild == true)
        {
            Singleton<HelpShiftObject>.inst.AddProperty("Tester", true);
        }
        else
        {
            Singleton<HelpShiftObject>.inst.AddProperty("Tester", false);
        }
    }
    #endregion
}
