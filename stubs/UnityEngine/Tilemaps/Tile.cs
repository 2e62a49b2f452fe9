// Stand-in for UnityEngine.Tilemaps' Tile, TileBase, TileData and ITilemap: a tile asset that gives its
// sprite and colour as the data of any cell it is asked about; nothing is drawn.
namespace UnityEngine.Tilemaps
{
	public struct TileData
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; }
	}

	public class ITilemap
	{
	}

	public abstract class TileBase : ScriptableObject
	{
		public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
		{
		}
	}

	public class Tile : TileBase
	{
		[SerializeField] private Sprite m_Sprite;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		[SerializeField] private Color m_Color = Color.white;

		public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
		{
			tileData.sprite = m_Sprite;
			tileData.color = m_Color;
		}
	}
}
