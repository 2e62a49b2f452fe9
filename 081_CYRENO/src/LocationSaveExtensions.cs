/*
 * Changes the stored location keys for a given save directory through ReadData and WriteData,
 * rather than through the holder's own discovered set.
 */
using System.Linq;
using Tools;

public static class LocationSaveExtensions
{
    public static void RemoveSavedLocationIfNeeded(this LocationSaveDataHolder saveData, LocationData location, string saveDirectory)
    {
        SerializableLocationsSavedData json = saveData.ReadData(saveDirectory);
        if (json == null || json.L.IsNullOrEmpty())
            return;

       // Writes back only when the key was present, removing every copy of it.
       if (json.L.Contains(location.Key))
        {
            json.L = json.L.Where(key => key != location.Key).ToArray();
            saveData.WriteData(saveDirectory, json);
        }
    }

    public static void UnlockLocationIfNeeded(this LocationSaveDataHolder saveData, LocationData location, string saveDirectory)
    {
        SerializableLocationsSavedData json = saveData.ReadData(saveDirectory);
        if (json == null)
            json = new SerializableLocationsSavedData();
        // When there is no data or an empty array, a fresh one-key array is created. A key that is
        // already present returns without writing.
        if (json.L.IsNullOrEmpty())
        {
            json.L = new string[] { location.Key };
        }
        else
        {
            if (json.L.Contains(location.Key))
                return;
            var list = json.L.ToList();
            list.Add(location.Key);
            json.L = list.ToArray();
        }
        saveData.WriteData(saveDirectory, json);
    }
}
