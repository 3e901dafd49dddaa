// Stand-in for UnityEngine.MonoBehaviour.
namespace UnityEngine
{
    public class Component : Object { }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }
}
