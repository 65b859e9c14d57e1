// Stand-in for UnityEngine's Texture2D (Unity engine): an image asset, here a name only (a sprite sheet's texture).
namespace UnityEngine
{
    public class Texture2D : Object
    {
    }
}
