/*
 * An empty MonoBehaviour; it adds nothing of its own.
 */
using UnityEngine;

public class Lobby_Panel_Parent : MonoBehaviour
{
}
