/*
 * Packs a folder into a single gzip file and unpacks it again, using a temporary zip file as the
 * middle step in both directions. Compressing builds a zip of the folder and then gzips that zip's
 * bytes. Decompressing reverses this: it gunzips to a temporary zip and then extracts it, through
 * SharpZipLib when Utils.IsAndroid(true) is true and through System.IO.Compression otherwise. The
 * temporary zip is deleted in a finally block whether or not either step fails.
 */
using System;
using System.IO;
using System.IO.Compression;
using Tools;
using Unity.SharpZipLib.Zip;

namespace ZipTools
{
    public static class FileCompressor
    {
        public static void CompressFolderToGzip(string sourceFolder, string outputGzipPath)
        {
            var tempZipName = FileUtils.GenerateTempFileName(".zip");
            FileUtils.DeleteFileIfExisting(tempZipName);
            // Any existing output is removed first, so a failed run leaves no stale gzip at that
            // path.
            FileUtils.DeleteFileIfExisting(outputGzipPath);

            var directory = FileUtils.GetDirectory(tempZipName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            try
            {
                // Passing true includes the source folder itself as the top-level directory inside
                // the zip, so extraction recreates that folder under the output path.
                System.IO.Compression.ZipFile.CreateFromDirectory(sourceFolder, tempZipName, CompressionLevel.Optimal, true);
                using var zipFileStream = File.OpenRead(tempZipName);
                using var outputFileStream = File.Create(outputGzipPath);
                // These using declarations end with the try block, so the gzip stream is flushed
                // and every file closed before finally deletes the temporary zip.
                using var compressor = new GZipStream(outputFileStream, CompressionLevel.Optimal);
                zipFileStream.CopyTo(compressor);
            }
            finally
            {
                FileUtils.DeleteFileIfExisting(tempZipName);
            }
        }

        public static void DecompressGzipToFolder(string inputGzipPath, string outputFolderPath)
        {
            if (!Directory.Exists(outputFolderPath))
            {
                Directory.CreateDirectory(outputFolderPath);
            }

            var tempZipName = FileUtils.GenerateTempFileName(".zip");
            FileUtils.DeleteFileIfExisting(tempZipName);
            var directory = FileUtils.GetDirectory(tempZipName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            try
            {
                using (var inputFileStream = File.OpenRead(inputGzipPath))
                using (var decompressor = new GZipStream(inputFileStream, CompressionMode.Decompress))
                using (var outputFileStream = File.Create(tempZipName))
                {
                    decompressor.CopyTo(outputFileStream);
                }

                if (Utils.IsAndroid(true))
                {
                    //Using SharpZipLib to extract files due to compatibility issues with the System.IO.Compression library on Android platforms.
                    ExtractZipFileSharpZipLib(tempZipName, outputFolderPath);
                }
                else
                {
                    // This overload throws if an extracted file already exists in the output
                    // folder.
                    System.IO.Compression.ZipFile.ExtractToDirectory(tempZipName, outputFolderPath);
                }
            }
            finally
            {
                FileUtils.DeleteFileIfExisting(tempZipName);
            }
        }

        static void ExtractZipFileSharpZipLib(string zipFilePath, string outputFolderPath)
        {
            try
            {
                if (!Directory.Exists(outputFolderPath))
                {
                    Directory.CreateDirectory(outputFolderPath);
                }

                // The trailing separator makes the prefix test below match whole folder names, so
                // "C:\out\" does not match a path in "C:\out2".
                var fullOutputFolder = Path.GetFullPath(outputFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

                using var fsInput = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read);
                using var zipInputStream = new ZipInputStream(fsInput);
                ZipEntry entry;
                while ((entry = zipInputStream.GetNextEntry()) != null)
                {
                    var entryFilePath = Path.Combine(outputFolderPath, entry.Name);
                    // An entry whose resolved path leaves the output folder is skipped; for output
                    // "C:\out", an entry "..\x" resolves to "C:\x" and is not written.
                    if (!Path.GetFullPath(entryFilePath).StartsWith(fullOutputFolder, StringComparison.Ordinal))
                        continue;
                    // For a directory entry such as "a/b/", the parent of "out/a/b/" is "out/a/b",
                    // so this step creates the directory itself.
                    var entryDir = Path.GetDirectoryName(entryFilePath);
                    if (!Directory.Exists(entryDir))
                        Directory.CreateDirectory(entryDir);
                    if (!entry.IsDirectory)
                    {
                        using var fsOutput = File.Create(entryFilePath);
                        var buffer = new byte[4096];
                        int bytesRead;
                        // Read returns only the current entry's bytes and gives 0 at that entry's
                        // end.
                        while ((bytesRead = zipInputStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fsOutput.Write(buffer, 0, bytesRead);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
