using System;

namespace UnityEngine.Tilemaps
{
	[Serializable]
	public class WeightedRandomTile : Tile
	{
		[SerializeField]
		public WeightedSprite[] Sprites;
        
		public override void GetTileData(Vector3Int location, ITilemap tileMap, ref TileData tileData)
		{
			base.GetTileData(location, tileMap, ref tileData);
			
			if (Sprites == null || Sprites.Length <= 0)
			{
				return;
			}
			
			// This is the same cell hash as RandomTile, so a cell keeps its pick across redraws.
			long hash = location.x;
			hash = hash + 2882343476 + (hash << 15);
			hash = hash + 159903659 ^ hash >> 11;
			hash ^= location.y;
			hash = hash + 1185682173 + (hash << 7);
			hash = hash + 3197579439 ^ hash << 11;
			Random.InitState((int)hash); //assure determinism in value randomly assigned
			
			var totalWeight = 0;
			foreach (var weiSprite in Sprites)
			{
				totalWeight += weiSprite.Weight;
			}
			
			// The draw lies from 0 to totalWeight minus 1, so each entry takes as many draws as its
			// weight. If every weight is zero none is picked and the tile's own sprite stays.
			var random = Random.Range(0, totalWeight);
			foreach (var weiSprite in Sprites)
			{
				random -= weiSprite.Weight;
				if (random < 0)
				{
					tileData.sprite = weiSprite.Sprite;
					break;
				}
			}
		}
	}
}
