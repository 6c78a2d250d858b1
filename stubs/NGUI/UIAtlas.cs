// Stand-in for NGUI's UIAtlas: keeps the material its sprites are drawn with.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}
