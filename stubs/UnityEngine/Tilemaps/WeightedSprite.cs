// Stand-in for 2d-extras' WeightedSprite (Unity 2d-extras): a sprite and its weight for WeightedRandomTile.
namespace UnityEngine.Tilemaps
{
    [System.Serializable]
    public struct WeightedSprite
    {
        public Sprite Sprite;
        public int Weight;
    }
}
