using UnityEngine;

/// <summary>
/// Tab buttons sit under "Tabs", each named after its tab (last name part) with a "Selected" child.
/// </summary>
public class Lobby_Tab_Control : MonoBehaviour
{
    public void SelectTab(string tabName)
    {
        foreach (Transform tab in transform.FindChild("Tabs"))
            tab.FindChild("Selected").gameObject.SetActive(StringUtil.GetLastIndexString(tab.name) == tabName);
    }
}
