/*
 * Record pairing a local save folder with the time it was last edited.
 */
namespace SaveSystem
{
    public record LocalSaveFileMetadata(string SaveFolder, System.DateTime LastEdited);
}
