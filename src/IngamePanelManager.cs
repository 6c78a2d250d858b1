/*
 * Tracks every registered panel and, in a separate list, the opened panels in the order they were
 * last opened, so the newest Closable popup can be closed first. Panels register themselves in
 * Awake and unregister on destroy. openPanel moves a panel to the end of the opened list and calls
 * Open. closePanel removes it and calls Close only if the object is still active.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps the in-game panels and the order popups were opened in; a popup is a Closable panel.
/// </summary>
public class IngamePanelManager
{
    private readonly List<Ingame_Panel> panels = new List<Ingame_Panel>();
    private readonly List<Ingame_Panel> opened = new List<Ingame_Panel>();

    public void Register(Ingame_Panel panel)
    {
        panels.Add(panel);
    }

    public void Unregister(Ingame_Panel panel)
    {
        panels.Remove(panel);
        opened.Remove(panel);
    }

    public void openPanel(Ingame_Panel panel)
    {
        // Removing first keeps each panel in the list at most once and puts a reopened panel in
        // the newest position.
        opened.Remove(panel);
        opened.Add(panel);
        panel.Open();
    }

    public void closePanel(Ingame_Panel panel)
    {
        opened.Remove(panel);
        // An inactive panel is only dropped from the list, so Close and OnClosed don't run for it
        // again.
        if (!panel.gameObject.activeSelf)
        {
            return;
        }
        panel.Close();

        var mainCollider = MonoBehaviourInstance<Ingame_MainCollider>.Instance;
        // Example: with two Closable popups open, closing one leaves the other in the opened list,
        // so the collider stays on; closing the second turns it off.
        if (panel.option == Options.Closable && mainCollider != null && !opened.Exists(p => p.option == Options.Closable))
        {
            mainCollider.SetActiveMainCollider(false);
        }
    }

    public void deactiveAllPopupPanel()
    {
        foreach (Ingame_Panel panel in panels)
        {
            if (panel.option == Options.Closable)
            {
                opened.Remove(panel);
                // Deactivates directly, which skips Close and OnClosed and leaves the main
                // collider as it is.
                panel.gameObject.SetActive(false);
            }
        }
    }

    public void openAllStaticPanel()
    {
        // A copy is iterated, so a panel that registers or unregisters while another opens doesn't
        // break the loop.
        foreach (Ingame_Panel panel in panels.ToArray())
        {
            if (panel.option == Options.Static)
            {
                openPanel(panel);
            }
        }
    }

    public bool IsExistBlockPanel()
    {
        return opened.Exists(p => p.option == Options.None && p.gameObject.activeSelf);
    }

    public void closeOpenedPanel()
    {
        Ingame_Panel last = opened.FindLast(p => p.option == Options.Closable);
        if (last != null)
        {
            closePanel(last);
        }
    }

    public void closeAllPopupPanel()
    {
        foreach (Ingame_Panel panel in panels.ToArray())
        {
            if (panel.option == Options.Closable)
            {
                closePanel(panel);
            }
        }
    }

    public void closeAll()
    {
        foreach (Ingame_Panel panel in panels.ToArray())
        {
            closePanel(panel);
        }
    }
}
