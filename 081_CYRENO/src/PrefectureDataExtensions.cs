/*
 * Returns the main location if it has been discovered, otherwise the discovered location with the
 * lowest IndexInPrefecture. A null prefecture gives null, and First throws when no location has
 * been discovered.
 */
using System.Linq;

public static class PrefectureDataExtensions
{
    public static LocationData GetDefaultLocation(this PrefectureData prefecture, LocationSaveDataHolder locationSavedData)
    {
        if (prefecture == null)
            return null;
        if (locationSavedData.IsLocationFound(prefecture.MainLocation))
            return prefecture.MainLocation;
        return prefecture.Locations.Where(l => locationSavedData.IsLocationFound(l)).OrderBy(l => l.IndexInPrefecture).First();
    }
}
