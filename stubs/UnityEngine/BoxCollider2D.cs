// Stands in for the Unity engine: BoxCollider2D (a behaviour the game switches on and off).
namespace UnityEngine
{
    public class BoxCollider2D : Behaviour
    {
    }
}
