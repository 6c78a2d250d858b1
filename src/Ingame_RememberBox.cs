/*
 * Each Remember call builds one line from a place label and the item names and appends it. Once
 * there are more than MAX_BOX_COUNT lines, the oldest is dropped. The basic HUD's remember button
 * is then updated with the count, and opening the panel copies the lines into its label.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// Remembers the items left on corpses (up to four boxes, oldest dropped first) and lists them when opened.
/// </summary>
public class Ingame_RememberBox : Ingame_Panel<Ingame_RememberBox>
{
    private const int MAX_BOX_COUNT = 4;

    private readonly List<string> boxes = new List<string>();
    private UILabel label;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        label = GameUtil.Bind<UILabel>(transform, "Label");
    }

    public void Remember(string place, List<FieldItem> items)
    {
        var names = new List<string>();
        foreach (FieldItem item in items)
        {
            names.Add(item.ItemData.GetItemName());
        }
        boxes.Add(string.Format("{0} : {1}", place, string.Join(", ", names)));
        // Example: a fifth box removes the first one, so the count stays at 4.
        if (boxes.Count > MAX_BOX_COUNT)
        {
            boxes.RemoveAt(0);
        }
        Ingame_Panel<Ingame_Basic>.inst.SetRememberButton(true, boxes.Count);
    }

    protected override void OnOpen()
    {
        label.text = string.Join("\n", boxes);
    }
}
