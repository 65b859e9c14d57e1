// Stand-in for UnityEngine's Sprite (Unity engine): an image asset, here a name only.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
