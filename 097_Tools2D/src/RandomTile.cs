/*
 * A tile that picks one of several sprites per cell by weight, seeding Unity's random generator
 * from a hash of the cell coordinates so a cell gets the same sprite each time it is drawn.
 */
using System;
using UnityEngine;
using UnityEngine.Tilemaps;

[Serializable]
[CreateAssetMenu(menuName = "Tiles/Random Tile")]
public class RandomTile : Tile
{
    [Serializable]
    public struct SpriteWithProbability
    {
        public Sprite sprite;
        public int weight;
    }

    [SerializeField]
    public SpriteWithProbability[] sprites;

    public override void GetTileData(Vector3Int location, ITilemap tileMap, ref TileData tileData)
    {
        base.GetTileData(location, tileMap, ref tileData);

        // With no entries the base tile's sprite is kept.
        if (sprites == null || sprites.Length <= 0)
            return;
        

        long hash = location.x;
        hash = hash + 2882343476 + (hash << 15);
        hash = (hash + 159903659) ^ (hash >> 11);
        hash = hash ^ location.y;
        hash = hash + 1185682173 + (hash << 7);
        hash = (hash + 3197579439) ^ (hash << 11);
        
        // This resets the global UnityEngine.Random state shared by every other caller.
        UnityEngine.Random.InitState((int)hash);

        var weightSum = 0;
        foreach (var x in sprites)
            weightSum += x.weight;

        // The integer Range excludes its upper bound; example: weights 1 and 3 give a roll of 0 to
        // 3, where 0 picks the first and 1 to 3 the second. A total of zero rolls 0, nothing is
        // picked and the base sprite stays.
        var weightRand = UnityEngine.Random.Range(0, weightSum);

        // Picks the first entry whose running weight total passes the roll.
        foreach (var x in sprites)
        {
            weightRand -= x.weight;
            if (weightRand < 0)
            {
                tileData.sprite = x.sprite;
                break;
            }
        }
    }
}
