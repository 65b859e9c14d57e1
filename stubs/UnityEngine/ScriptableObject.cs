// Stand-in for UnityEngine's ScriptableObject (Unity engine): a data asset that lives outside the world.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
