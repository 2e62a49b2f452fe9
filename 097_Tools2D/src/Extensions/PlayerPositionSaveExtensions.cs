/*
 * Helpers that read or rewrite the saved player position record in a given save directory through
 * ReadData and WriteData, working on its X, Y and S fields rather than on the holder's in-memory
 * values. The helpers that read first do nothing when no record is stored (null) or when its S
 * differs from the given scene tag.
 */
using Tools2D;
using UnityEngine;
namespace Tools2D.Extensions
{
    public static class PlayerPositionSaveExtensions
    {
        public static bool IsPlayerInScene(this PlayerPositionSavedDataHolder playerPositionSavedData,
            string saveDirectory, string sceneTag)
        {
            var data = playerPositionSavedData.ReadData(saveDirectory);
            // Returns false when nothing is stored or the stored S names another scene.
            if (data == null || data.S != sceneTag)
                return false;

            return true;
        }

        public static void TeleportToSceneAndPosition(this PlayerPositionSavedDataHolder playerPositionSavedData,
            string saveDirectory, string sceneTag, float x, float y)
        {
            var data = new SerializablePlayerPositionSavedData
            {
                X = x,
                Y = y,
                S = sceneTag
            };
            playerPositionSavedData.WriteData(saveDirectory, data);
        }

        public static void ResetPositionInLevel(this PlayerPositionSavedDataHolder playerPositionSavedData,
            string saveDirectory, string sceneTag)
        {
            var data = playerPositionSavedData.ReadData(saveDirectory);
            if (data == null || data.S != sceneTag)
                return;

            // Writes UnknownPosition, negative infinity on both axes, so the position reads as
            // unknown while S keeps the scene.
            data.X = PlayerPositionSavedDataHolder.UnknownPosition.x;
            data.Y = PlayerPositionSavedDataHolder.UnknownPosition.y;

            playerPositionSavedData.WriteData(saveDirectory, data);
        }

        public static void TeleportToOtherPositionIfNotSafeArea(this PlayerPositionSavedDataHolder playerPositionSavedData,
            string sceneTag, (Vector2 min, Vector2 max)[] notSafeAreas, float xSafe, float ySafe, string saveDirectory)
        {
            // Returning here ensures the record read below exists and belongs to this scene.
            if (!IsPlayerInScene(playerPositionSavedData, saveDirectory, sceneTag))
                return;

            var data = playerPositionSavedData.ReadData(saveDirectory);

            var placeIsSafe = false;
            foreach (var t in notSafeAreas)
            {
                var begin = t.min;
                var end = t.max;

                // The area test takes min as the corner with the larger y and max as the one with
                // the smaller y; example: min (0,10), max (5,0) and a saved point (2,4) match.
                if (data.X >= begin.x && data.X <= end.x && data.Y <= begin.y && data.Y >= end.y)
                {
                    placeIsSafe = true;
                    break;
                }
            }

            // When the saved point falls inside any listed area, the record is overwritten with
            // the given coordinates; the break above means only the first match is needed.
            if(placeIsSafe)
                playerPositionSavedData.WriteData(saveDirectory,
                new SerializablePlayerPositionSavedData
                {
                    S = sceneTag,
                    X = xSafe,
                    Y = ySafe
                });
        }
    }
}
