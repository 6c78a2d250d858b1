// Stand-in for NGUI's UIButton: a button whose state is kept by UIButtonColor; disabling it also turns off its collider.
using UnityEngine;

public class UIButton : UIButtonColor
{
    public bool isEnabled
    {
        get { return enabled && state != State.Disabled; }
        set
        {
            BoxCollider2D box = GetComponent<BoxCollider2D>();
            if (box != null) box.enabled = value;
            state = value ? State.Normal : State.Disabled;
        }
    }
}
