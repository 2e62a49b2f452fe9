/*
 * Immutable record describing one cloud-stored save file: its name, profile version, upload time,
 * size and URL.
 */
namespace SaveSystem
{
    public record CloudFileMetadata(string FileName, int ProfileVersion, System.DateTime LastUploaded, int Size, string Url);
}
