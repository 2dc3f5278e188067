// Stand-in for the Unity engine's UnityEngine.GameObject: only the type that QDebug.Log hands on as context.
namespace UnityEngine
{
    public class GameObject
    {
    }
}
