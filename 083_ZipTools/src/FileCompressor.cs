/*
 * Turns a folder on disk into a gzip-wrapped zip file and back, going through a temporary zip file
 * both ways. Compression builds the zip with the folder's own name as the top entry and then gzips
 * it, both without compression. Decompression gunzips into the temporary zip and extracts it with
 * SharpZipLib when Tools.Utils.IsAndroid(true) returns true, or with System.IO.Compression
 * otherwise. The temporary zip is deleted in a finally block whether or not the work succeeds.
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
        /// <summary>
        /// Comprime una carpeta en formato ZIP y luego GZip.
        /// </summary>
        public static void CompressFolderToGzip(string sourceFolder, string outputGzipPath)
        {
            // Leftover files are removed first, because ZipFile.CreateFromDirectory throws
            // IOException when its destination file already exists.
            string tempZipPath = FileUtils.GenerateTempFileName(".zip");
            FileUtils.DeleteFileIfExisting(tempZipPath);
            FileUtils.DeleteFileIfExisting(outputGzipPath);

            string tempZipDir = FileUtils.GetDirectory(tempZipPath);
            if (!Directory.Exists(tempZipDir))
            {
                Directory.CreateDirectory(tempZipDir);
            }

            // includeBaseDirectory true puts every entry under the source folder's name, the same
            // single-root layout that CloudArchive.Pack produces.
            try
            {
                // Crear ZIP temporal
                System.IO.Compression.ZipFile.CreateFromDirectory(sourceFolder, tempZipPath, CompressionLevel.NoCompression, true);

                // Comprimir en GZip
                using (FileStream originalZipFileStream = File.OpenRead(tempZipPath))
                using (FileStream gzipFileStream = File.Create(outputGzipPath))
                using (GZipStream gzipStream = new GZipStream(gzipFileStream, CompressionLevel.NoCompression))
                {
                    // The usings dispose in reverse order, so the gzip stream writes its trailer
                    // into gzipFileStream before that file is closed.
                    originalZipFileStream.CopyTo(gzipStream);
                }
            }
            finally
            {
                // Borrar archivo temporal
                FileUtils.DeleteFileIfExisting(tempZipPath);
            }
        }

        /// <summary>
        /// Descomprime un archivo GZip y extrae su contenido ZIP en una carpeta.
        /// </summary>
        public static void DecompressGzipToFolder(string inputGzipPath, string outputFolderPath)
        {
            if (!Directory.Exists(outputFolderPath))
            {
                Directory.CreateDirectory(outputFolderPath);
            }

            string tempZipPath = FileUtils.GenerateTempFileName(".zip");
            FileUtils.DeleteFileIfExisting(tempZipPath);

            string tempZipDir = FileUtils.GetDirectory(tempZipPath);
            if (!Directory.Exists(tempZipDir))
            {
                Directory.CreateDirectory(tempZipDir);
            }

            try
            {
                // Descomprimir GZip en ZIP temporal
                using (FileStream gzipFileStream = File.OpenRead(inputGzipPath))
                using (GZipStream decompressionStream = new GZipStream(gzipFileStream, CompressionMode.Decompress))
                using (FileStream decompressedFileStream = File.Create(tempZipPath))
                {
                    // The whole gzip is written out as a temporary zip file because both
                    // extractors below take a file path.
                    decompressionStream.CopyTo(decompressedFileStream);
                }

                // ExtractToDirectory throws IOException if a file it extracts already exists in
                // the output folder, while the SharpZipLib path overwrites it through File.Create.
                if (Tools.Utils.IsAndroid(true))
                {
                    ExtractZipFileSharpZipLib(tempZipPath, outputFolderPath);
                }
                else
                    System.IO.Compression.ZipFile.ExtractToDirectory(tempZipPath, outputFolderPath);
            }
            finally
            {
                // Borrar archivo temporal
                FileUtils.DeleteFileIfExisting(tempZipPath);
            }
        }

        /// <summary>
        /// Reads entries in stream order and writes each one under the output folder, creating
        /// parent folders first, since a file can come before any entry for its folder.
        /// </summary>
        private static void ExtractZipFileSharpZipLib(string zipFilePath, string outputFolderPath)
        {
            try
            {

                // Asegurarse de que la carpeta de salida existe
                if (!Directory.Exists(outputFolderPath))
                {
                    Directory.CreateDirectory(outputFolderPath);
                }

                // The full output path gets exactly one trailing separator, so for a target "out"
                // the prefix check rejects a sibling such as "out2/x".
                string rootPath = Path.GetFullPath(outputFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

                // Abrir el archivo ZIP para leer
                using (FileStream originalFileStream = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read))
                using (ZipInputStream zipInputStream = new ZipInputStream(originalFileStream))
                {
                    ZipEntry zipEntry;

                    // Leer cada entrada del ZIP
                    while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                    {
                        // Construir ruta completa del archivo de salida
                        string entryPath = Path.Combine(outputFolderPath, zipEntry.Name);

                        // An entry that resolves outside the root, such as "../x.txt", throws
                        // before anything is written for it, while files extracted earlier stay on
                        // disk.
                        if (!Path.GetFullPath(entryPath).StartsWith(rootPath, StringComparison.Ordinal))
                        {
                            throw new IOException("Entry is outside the target folder: " + zipEntry.Name);
                        }

                        // Si es un directorio, crearlo si no existe
                        string directory = Path.GetDirectoryName(entryPath);
                        // For a directory entry "sub/" the directory name of ".../sub/" is
                        // ".../sub", so this creates the directory itself; for a file it creates
                        // the parent.
                        if (!Directory.Exists(directory))
                        {
                            Directory.CreateDirectory(directory);
                        }

                        // Escribir archivo
                        if (!zipEntry.IsDirectory)
                        {
                            using (FileStream outputFileStream = File.Create(entryPath))
                            {
                                byte[] buffer = new byte[4096];  // Tamaño del buffer
                                int bytesRead;
                                // Read returns 0 at the end of the current entry, so only this
                                // entry's data is copied, in 4096-byte chunks.
                                while ((bytesRead = zipInputStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    outputFileStream.Write(buffer, 0, bytesRead);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;  // Reiniciar para manejo superior
            }
        }

    }
}
