/*
 * Keeps a rolling window of the latest action-log lines in one label and fades the label in each
 * time a line is added.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD's action log: the latest few lines, newest last.
/// </summary>
public class ActionLogUI : MonoBehaviour
{
    /// <summary>
    /// When a fifth line arrives the oldest is dropped; e.g. after lines A, B, C, D, E the label
    /// shows B, C, D, E.
    /// </summary>
    private const int MAX_LINES = 4;

    private readonly List<string> lines = new List<string>();
    private UILabel label;

    public void showLog(AllLogType type, string text, string emoji = "")
    {
        // Binds the child named "Label" on the first call and reuses it afterwards.
        if (label == null)
        {
            label = GameUtil.Bind<UILabel>(transform, "Label");
        }

        lines.Add(string.IsNullOrEmpty(emoji) ? text : text + " " + emoji);
        if (lines.Count > MAX_LINES)
        {
            lines.RemoveAt(0);
        }
        label.text = string.Join("\n", lines);
        EffectControl.Play_Alpha_From_To(label.gameObject, 0.2f, 0.4f, 1f, UITweener.Style.Once);
    }
}
