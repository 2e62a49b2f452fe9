namespace SceneTools.Extensions
{
    /// <summary>
    /// The scene tag of the save stored in a folder, read and written without loading it.
    /// </summary>
    public static class SceneTagSaveDataExtensions
    {
        public static bool IsInScene(this SceneTagSaveData sceneTagSaveData, string saveDirectory, string sceneTag) =>
            sceneTagSaveData.ReadData(saveDirectory)?.Scene == sceneTag;

        public static void SetSceneTag(this SceneTagSaveData sceneTagSaveData, string saveDirectory, string sceneTag)
        {
            var savedData = sceneTagSaveData.ReadData(saveDirectory) ?? new SerializableSceneTagSaveData();
            savedData.Scene = sceneTag;
            sceneTagSaveData.WriteData(saveDirectory, savedData);
        }
    }
}
