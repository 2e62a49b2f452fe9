// Stand-in for UnityEngine.Tilemaps.Tilemap: the tile set at each cell; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
	public class Tilemap : MonoBehaviour
	{
		private readonly Dictionary<Vector3Int, TileBase> _tiles = new Dictionary<Vector3Int, TileBase>();

		/// A null tile empties the cell.
		public void SetTile(Vector3Int position, TileBase tile)
		{
			if (tile == null)
				_tiles.Remove(position);
			else
				_tiles[position] = tile;
		}

		public TileBase GetTile(Vector3Int position) => _tiles.TryGetValue(position, out var tile) ? tile : null;
	}
}
