// Stand-in for NGUI's UILabel: a text widget that keeps its text, font size, spacing and effect colour.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public int spacingX;
    public Color effectColor = Color.black;
}
