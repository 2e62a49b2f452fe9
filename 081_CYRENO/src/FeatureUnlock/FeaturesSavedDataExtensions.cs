using System.Linq;

namespace FeatureUnlock
{
    public static class FeaturesSavedDataExtensions
    {
        /// <summary>
        /// Adds the feature's key to the save stored in the folder, unless it is there already.
        /// </summary>
        public static void UnlockFeatureIfNeeded(this FeaturesSavedDataHolder featuresSavedData, string saveDirectory, FeatureData feature)
        {
            var savedData = featuresSavedData.ReadData(saveDirectory) ?? new SerializableFeaturesSaveData();
            var keys = savedData.F ?? new string[0];
            if (keys.Contains(feature.Key))
                return;

            savedData.F = keys.Append(feature.Key).ToArray();
            featuresSavedData.WriteData(saveDirectory, savedData);
        }
    }
}
