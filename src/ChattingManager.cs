/*
 * Closable chat panel that keeps the latest 50 lines and rebuilds its single label from all of
 * them on every new line.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat panel: keeps the match's log lines and shows them in its scroll view.
/// </summary>
public class ChattingManager : Ingame_Panel<ChattingManager>
{
    private const int MAX_LINES = 50;

    private readonly List<string> lines = new List<string>();
    private UIScrollView scrollView;
    private UILabel label;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        scrollView = GameUtil.Bind<UIScrollView>(transform, "ScrollView");
        label = GameUtil.Bind<UILabel>(scrollView.transform, "Label");
    }

    protected override void OnOpen()
    {
        // Returns the view to its rest position on every open.
        scrollView.ResetPosition();
    }

    public void MakeChatLog(AllLogType type, string text, string emoji = "")
    {
        // An emoji is appended after a space; when the 51st line arrives, the oldest one is
        // dropped.
        lines.Add(string.IsNullOrEmpty(emoji) ? text : text + " " + emoji);
        if (lines.Count > MAX_LINES)
        {
            lines.RemoveAt(0);
        }
        label.text = string.Join("\n", lines);
    }
}
