/*
 * Component that attaches an arbitrary object value to a button's game object.
 */
using UnityEngine;

public class ButtonProperty : MonoBehaviour
{
    public object property;
}
