/*
 * Picks one sprite per cell from its position, so redrawing the same cell always shows the same
 * sprite.
 */
using System;

namespace UnityEngine.Tilemaps
{
    [Serializable]
    public class RandomTile : Tile
    {
        [SerializeField]
        public Sprite[] m_Sprites;        
        
        public override void GetTileData(Vector3Int location, ITilemap tileMap, ref TileData tileData)
        {
            base.GetTileData(location, tileMap, ref tileData);
            if (m_Sprites != null && m_Sprites.Length > 0)
            {
                long hash = location.x;
				// Mixes x and then y through shifts, additions and xors. The result is truncated
				// to int for the seed.
				hash = hash + 2882343476 + (hash << 15);
				hash = hash + 159903659 ^ hash >> 11;
				hash ^= location.y;
				hash = hash + 1185682173 + (hash << 7);
				hash = hash + 3197579439 ^ hash << 11;
                Random.InitState((int)hash); //assure determinism in value randomly assigned
                // Scaling by the count gives an index. With 4 sprites, a value of 0.6 picks index
                // 2.
                tileData.sprite = m_Sprites[(int)(m_Sprites.Length*Random.value)];
            }
        }

    }
}
