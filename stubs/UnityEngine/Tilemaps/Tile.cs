// Stand-in for UnityEngine.Tilemaps' TileBase, Tile, ITilemap and TileData (Unity engine): a tile gives a cell's sprite.
namespace UnityEngine.Tilemaps
{
    public class ITilemap
    {
    }

    public struct TileData
    {
        public Sprite sprite;
    }

    public class TileBase : ScriptableObject
    {
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
        }
    }

    public class Tile : TileBase
    {
        public Sprite sprite;

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = sprite;
        }
    }
}
