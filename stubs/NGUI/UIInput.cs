// Stand-in for NGUI's UIInput: a text field that keeps the text typed into it.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string value = "";
}
