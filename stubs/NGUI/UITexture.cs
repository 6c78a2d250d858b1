// Stand-in for NGUI's UITexture: a widget that keeps the texture and material it draws.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Material material;
}
