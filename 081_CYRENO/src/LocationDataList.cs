/*
 * Holds the full list of locations and answers lookups over it: progression order, locations per
 * prefecture, and the location that matches a scene tag.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Scriptables/Geography/Location List")]
public class LocationDataList : StaticDataHolder<LocationData[]>
{
    private readonly Dictionary<PrefectureData, LocationData[]> _locationsPerPrefecture = new Dictionary<PrefectureData, LocationData[]>();

    /// <summary>
    /// Keeps only locations that have a scene and a progression index, sorted in ascending order of
    /// GetIndexOrderInGame.
    /// </summary>
    public IEnumerable<LocationData> GetOrderedLocation()

        => Value.Where(l => !l.IsInDevelopment && l.GetIndexOrderInGame() != -1).OrderBy(l => l.GetIndexOrderInGame());

    public LocationData[] GetLocationsInPrefecture(PrefectureData prefectureData)
    {
        // The per-prefecture cache is built on the first call and reused afterwards, as long as it
        // holds any entry.
        if (_locationsPerPrefecture.Count == 0)
            InitPrefectureCacheDictionary();
        if (_locationsPerPrefecture.TryGetValue(prefectureData, out var locations))
            return locations;
        return null;
    }

    private void InitPrefectureCacheDictionary()
    {
        _locationsPerPrefecture.Clear();
        PrefectureData lastPref = null;
        List<LocationData> currentLocationBuilder = new List<LocationData>();
        // Sorting by PrefectureIndex puts the locations of one prefecture next to each other. Each
        // run is stored in the dictionary when the prefecture changes, and the final run is stored
        // after the loop.
        foreach (var l in Value.OrderBy(l => l.PrefectureIndex))
        {
            if (lastPref != l.Prefecture)
            {
                if (lastPref != null)
                {
                    _locationsPerPrefecture[lastPref] = currentLocationBuilder.ToArray();
                    currentLocationBuilder.Clear();
                }
                lastPref = l.Prefecture;
            }
            currentLocationBuilder.Add(l);
        }
        _locationsPerPrefecture[lastPref] = currentLocationBuilder.ToArray();
    }

    public LocationData GetLocationFromSceneTag(string sceneTag) =>
        Value.FirstOrDefault(l => l.IsRelatatedToScene(sceneTag));
}
