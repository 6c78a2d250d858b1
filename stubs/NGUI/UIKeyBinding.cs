// Stand-in for NGUI's UIKeyBinding: pressing the key clicks this object.
using UnityEngine;

public class UIKeyBinding : MonoBehaviour
{
    public KeyCode keyCode;

    void Update()
    {
        if (Input.GetKeyDown(keyCode)) gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
