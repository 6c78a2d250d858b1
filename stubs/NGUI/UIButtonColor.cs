// Stand-in for NGUI's UIButtonColor: keeps the button's visual state.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Disabled,
    }

    public State state = State.Normal;
}
