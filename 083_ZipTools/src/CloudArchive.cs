/*
 * Holds a save slot in memory as files keyed by normalized relative paths plus a list of empty
 * folder paths, all under one root folder name, and turns it into or out of a byte stream that is
 * a zip wrapped in gzip. Pack writes each file and empty folder as a zip entry prefixed with the
 * root folder, then gzips the whole zip. Unpack gunzips, reads the zip entries with either
 * System.IO.Compression or SharpZipLib, and FromRawEntries rebuilds the archive from entries under
 * the first folder it finds. FromSlotContent and ToSlotContent move the same data to and from
 * Tools.SaveSlotContent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace ZipTools
{
    /// <summary>
    /// In-memory representation of a save slot encoded as a gzip(zip) stream for the cloud.
    /// </summary>
    public class CloudArchive
    {
        public string RootFolderName { get; }

        public IReadOnlyList<CloudArchiveEntry> Entries => _entries;

        public IReadOnlyList<string> EmptyDirectories => _emptyDirectories;

        readonly List<CloudArchiveEntry> _entries = new List<CloudArchiveEntry>();
        readonly List<string> _emptyDirectories = new List<string>();

        /// <summary>
        /// Null and empty names are rejected because Pack prefixes every entry with
        /// "{RootFolderName}/", and an empty name would give entries starting with "/", which
        /// FromRawEntries skips since their separator index is 0.
        /// </summary>
        public CloudArchive(string rootFolderName)
        {
            if (string.IsNullOrEmpty(rootFolderName))
                throw new ArgumentException("Root folder name cannot be null or empty.", nameof(rootFolderName));

            RootFolderName = rootFolderName;
        }

        /// <summary>
        /// The path is normalized the same way SetEntry stores it, so "\\data\\a.bin" finds an
        /// entry stored as "data/a.bin"; the comparison is ordinal and case-sensitive.
        /// </summary>
        public bool TryGetEntry(string path, out CloudArchiveEntry entry)
        {
            entry = _entries.FirstOrDefault(e => e.Path == NormalizePath(path));
            return entry != null;
        }

        /// <summary>
        /// Returns null only when no entry matches, since CloudArchiveEntry turns null bytes into
        /// an empty array.
        /// </summary>
        public byte[] GetEntryBytes(string path)
        {
            return TryGetEntry(path, out var entry) ? entry.Bytes : null;
        }

        /// <summary>
        /// Removing first keeps at most one entry per normalized path; the replacement is appended
        /// at the end, which moves it to the end of Pack's write order.
        /// </summary>
        public void SetEntry(string path, byte[] bytes, DateTime lastWriteTime)
        {
            path = NormalizePath(path);
            _entries.RemoveAll(e => e.Path == path);
            _entries.Add(new CloudArchiveEntry(path, bytes, lastWriteTime));
        }

        /// <summary>
        /// An archive with no files gives DateTime.MinValue; empty directories carry no time and
        /// are not counted.
        /// </summary>
        public DateTime GetMostRecentWriteTime()
        {
            return _entries.Count > 0 ? _entries.Max(e => e.LastWriteTime) : DateTime.MinValue;
        }

        /// <summary>
        /// Turns backslashes into slashes and strips every leading slash, so "\\data\\save.bin"
        /// becomes "data/save.bin"; "." and ".." segments are left in place.
        /// </summary>
        static string NormalizePath(string path)
        {
            return path.Replace('\\', '/').TrimStart('/');
        }

        /// <summary>
        /// Serializes the archive into a gzip(zip) byte stream, with every entry stored
        /// without compression under the root folder.
        /// </summary>
        public byte[] Pack()
        {
            using (var zipBuffer = new MemoryStream())
            {
                // The zip must be disposed at the end of this block before its bytes are copied,
                // because disposal writes the central directory; leaveOpen true keeps zipBuffer
                // usable afterwards.
                using (var zipArchive = new ZipArchive(zipBuffer, ZipArchiveMode.Create, true))
                {
                    foreach (var entry in _entries)
                    {
                        var zipEntry = zipArchive.CreateEntry($"{RootFolderName}/{entry.Path}", CompressionLevel.NoCompression);
                        zipEntry.LastWriteTime = ClampToZipDate(entry.LastWriteTime);

                        using (var stream = zipEntry.Open())
                            stream.Write(entry.Bytes, 0, entry.Bytes.Length);
                    }

                    // The trailing slash is what both readers use to recognize a directory entry.
                    foreach (var directory in _emptyDirectories)
                        zipArchive.CreateEntry($"{RootFolderName}/{directory}/");

                    // With nothing to store, a lone root folder entry still gives FromRawEntries a
                    // folder name, so unpacking an empty archive does not throw "No folder found".
                    if (_entries.Count == 0 && _emptyDirectories.Count == 0)
                        zipArchive.CreateEntry($"{RootFolderName}/");
                }

                using (var gzipBuffer = new MemoryStream())
                {
                    // leaveOpen true keeps gzipBuffer readable after the gzip stream is disposed,
                    // and that disposal writes the gzip trailer before ToArray runs.
                    using (var gzip = new GZipStream(gzipBuffer, CompressionLevel.NoCompression, true))
                    {
                        // Writing the zip left the position at the end, so it is rewound before
                        // copying.
                        zipBuffer.Position = 0;
                        zipBuffer.CopyTo(gzip);
                    }

                    return gzipBuffer.ToArray();
                }
            }
        }

        /// <summary>
        /// Restores an archive previously produced by <see cref="Pack"/>.
        /// </summary>
        public static CloudArchive Unpack(byte[] gzipBytes)
        {
            // The SharpZipLib reader is used when Tools.Utils.IsAndroid(true) returns true, and
            // the System.IO.Compression reader otherwise.
            return Unpack(gzipBytes, Tools.Utils.IsAndroid(true));
        }

        internal static CloudArchive Unpack(byte[] gzipBytes, bool useSharpZipLib)
        {
            if (gzipBytes == null)
                throw new ArgumentNullException(nameof(gzipBytes));

            if (gzipBytes.Length == 0)
                throw new InvalidDataException("The cloud archive is empty.");

            List<RawEntry> rawEntries;

            // Any failure while gunzipping or reading entries is rethrown as InvalidDataException
            // with the original as inner exception, while an InvalidDataException passes
            // unchanged, so callers handle one exception type.
            try
            {
                using (var zipBuffer = new MemoryStream())
                {
                    using (var zipStream = new MemoryStream(gzipBytes))
                    using (var gzip = new GZipStream(zipStream, CompressionMode.Decompress))
                    {
                        // The whole zip is decompressed into one in-memory buffer, and both
                        // readers start from its position 0.
                        gzip.CopyTo(zipBuffer);
                    }

                    zipBuffer.Position = 0;

                    rawEntries = useSharpZipLib
                        ? ReadEntriesSharpZipLib(zipBuffer)
                        : ReadEntriesSystem(zipBuffer);
                }
            }
            catch (Exception ex) when (!(ex is InvalidDataException))
            {
                throw new InvalidDataException("Corrupted cloud archive: " + ex.Message, ex);
            }

            return FromRawEntries(rawEntries);
        }

        static List<RawEntry> ReadEntriesSystem(Stream zipStream)
        {
            var raw = new List<RawEntry>();

            using (var zipArchive = new ZipArchive(zipStream, ZipArchiveMode.Read, true))
            {
                foreach (var entry in zipArchive.Entries)
                {
                    // Either separator style at the end marks a directory, and directories keep
                    // null bytes.
                    var isDirectory = entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\");
                    byte[] bytes = null;

                    if (!isDirectory)
                    {
                        using (var stream = entry.Open())
                            bytes = ReadAll(stream);
                    }

                    // DateTime drops the offset of the entry's time.
                    raw.Add(new RawEntry(entry.FullName, bytes, entry.LastWriteTime.DateTime, isDirectory));
                }
            }

            return raw;
        }

        static List<RawEntry> ReadEntriesSharpZipLib(Stream zipStream)
        {
            var raw = new List<RawEntry>();

            // IsStreamOwner false leaves zipBuffer to the caller's using block.
            using (var zipStreaming = new Unity.SharpZipLib.Zip.ZipInputStream(zipStream) { IsStreamOwner = false })
            {
                Unity.SharpZipLib.Zip.ZipEntry entry;

                while ((entry = zipStreaming.GetNextEntry()) != null)
                {
                    // Reading the ZipInputStream ends at the end of the current entry, so each
                    // file gets only its own data.
                    var bytes = entry.IsDirectory ? null : ReadAll(zipStreaming);
                    raw.Add(new RawEntry(entry.Name, bytes, entry.DateTime, entry.IsDirectory));
                }
            }

            return raw;
        }

        /// <summary>
        /// The first entry with a nonempty leading folder fixes the root name. For "Slot1/a.txt",
        /// "Other/b.txt", "Slot1/sub/", the root is Slot1, a.txt becomes a file, sub an empty
        /// directory, and Other/b.txt is dropped.
        /// </summary>
        static CloudArchive FromRawEntries(List<RawEntry> rawEntries)
        {
            string rootFolderName = null;
            var fileEntries = new List<(string path, RawEntry entry)>();
            var emptyDirectories = new List<string>();

            foreach (var raw in rawEntries)
            {
                var fullName = raw.FullName.Replace('\\', '/');
                var separatorIndex = fullName.IndexOf('/');

                // Entries with no slash, or a slash at index 0, have no folder and are skipped.
                if (separatorIndex <= 0)
                    continue;

                var folder = fullName.Substring(0, separatorIndex);

                if (rootFolderName == null)
                    rootFolderName = folder;

                if (folder != rootFolderName)
                    continue;

                // TrimEnd turns "Slot1/sub/" into "sub", while the root entry "Slot1/" becomes
                // empty and is skipped by the next check.
                var relativePath = fullName.Substring(separatorIndex + 1).TrimEnd('/');

                if (string.IsNullOrEmpty(relativePath))
                    continue;

                // One bad path rejects the whole archive instead of being skipped.
                if (!IsSafeRelativePath(relativePath))
                    throw new InvalidDataException("Invalid entry path in the archive: " + raw.FullName);

                if (raw.IsDirectory)
                    emptyDirectories.Add(relativePath);
                else
                    fileEntries.Add((relativePath, raw));
            }

            if (rootFolderName == null)
                throw new InvalidDataException("No folder found inside the archive.");

            var archive = new CloudArchive(rootFolderName);

            // Going through SetEntry collapses duplicate paths in the zip to the last one read.
            foreach (var (path, raw) in fileEntries)
                archive.SetEntry(path, raw.Bytes, raw.LastWriteTime);

            // Directory paths are added without removing duplicates.
            archive._emptyDirectories.AddRange(emptyDirectories);

            return archive;
        }

        /// <summary>
        /// Builds an archive out of an on-device save slot content.
        /// </summary>
        public static CloudArchive FromSlotContent(Tools.SaveSlotContent content)
        {
            // SlotName becomes the root, so a null or empty name throws ArgumentException from the
            // constructor.
            var archive = new CloudArchive(content.SlotName);

            foreach (var file in content.Files)
                archive.SetEntry(file.Path, file.Bytes, file.LastWriteTime);

            // Folder paths are added as given, without the normalization file paths get in
            // SetEntry.
            archive._emptyDirectories.AddRange(content.EmptyFolders);

            return archive;
        }

        /// <summary>
        /// Converts the archive back into an on-device save slot content.
        /// </summary>
        public Tools.SaveSlotContent ToSlotContent()
        {
            var files = _entries
                .Select(entry => new Tools.SaveSlotFile(entry.Path, entry.Bytes, entry.LastWriteTime))
                .ToList();

            return new Tools.SaveSlotContent(RootFolderName, files, _emptyDirectories.ToList());
        }

        static bool IsSafeRelativePath(string path)
        {
            // After the rooted check every segment must be nonempty and neither "." nor "..", so
            // "a/b" passes while "a/../b" and "a//b" fail.
            if (Path.IsPathRooted(path))
                return false;

            return path.Split('/').All(part => part != ".." && part != "." && part.Length > 0);
        }

        static byte[] ReadAll(Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        // ZipArchiveEntry.LastWriteTime only supports what the DOS format covers (1980-2107).
        static readonly DateTime MinZipDate = new DateTime(1980, 1, 1, 0, 0, 0);

        /// <summary>
        /// Years 1980 to 2107 pass through; any other year, for example DateTime.MinValue with year
        /// 1, is stored as 1980-01-01.
        /// </summary>
        static DateTimeOffset ClampToZipDate(DateTime dateTime)
        {
            return dateTime.Year < 1980 || dateTime.Year > 2107 ? MinZipDate : dateTime;
        }

        /// <summary>
        /// Holds one zip entry as either reader returns it, with the root folder still in FullName
        /// and possibly backslashes; Bytes is null for directories.
        /// </summary>
        readonly struct RawEntry
        {
            public readonly string FullName;
            public readonly byte[] Bytes;
            public readonly DateTime LastWriteTime;
            public readonly bool IsDirectory;

            public RawEntry(string fullName, byte[] bytes, DateTime lastWriteTime, bool isDirectory)
            {
                FullName = fullName;
                Bytes = bytes;
                LastWriteTime = lastWriteTime;
                IsDirectory = isDirectory;
            }
        }
    }

    /// <summary>
    /// One file of the archive; a null byte array becomes an empty one, so Pack can write
    /// Bytes.Length without a check.
    /// </summary>
    public class CloudArchiveEntry
    {
        public string Path { get; }
        public byte[] Bytes { get; }
        public DateTime LastWriteTime { get; }

        public CloudArchiveEntry(string path, byte[] bytes, DateTime lastWriteTime)
        {
            Path = path;
            Bytes = bytes ?? Array.Empty<byte>();
            LastWriteTime = lastWriteTime;
        }
    }
}
