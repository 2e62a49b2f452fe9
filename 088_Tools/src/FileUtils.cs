using System;
using System.IO;
using System.Linq;

namespace Tools
{
    public static class FileUtils
    {

        /// <summary>
        /// Creates a copy of a file with a new UTC timestamp. If creating a copy fails, returns false.
        /// If current copy exists with same timestamp, it deletes the copy before creation to avoid system exception.
        /// </summary>
        public static bool BackupFileWithTimestamp(string filePath, string backupExtension = ".bak")
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }

            try
            {
                string directory = Path.GetDirectoryName(filePath);
                string fileName = Path.GetFileName(filePath);
                // The timestamp is UTC with one-second resolution. Two backups within the same
                // second share a name, and the newer replaces the older.
                string utcNow = DateTime.UtcNow.ToString("yyyy-MM-dd_HH-mm-ss"); // Same format for all states
                // For example, save.json becomes save.json.bak.yyyy-MM-dd_HH-mm-ss, so the copy no
                // longer ends in the original extension.
                string backupFileName = fileName + backupExtension + '.' + utcNow;
                string fullPath = Path.Combine(directory, backupFileName);

                // File.Copy without overwrite throws if the target exists, so an equal-named
                // backup is deleted first.
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }

                File.Copy(filePath, fullPath);
                return true;
            }
            catch
            {
                // Any failure, including access or disk errors, returns false without reporting
                // the exception.
                return false;
            }
        }


        public static string GetLastDirectoryName(string fullDirectory)
        {
            // Splits only on '/'. A backslash path comes back whole, and a trailing slash gives an
            // empty string, e.g. "a/b/" gives "".
            return fullDirectory.Split("/").Last();
        }

        /// <summary>
        /// Files first, then subfolders, then the folder. Directory.Delete without recursion throws
        /// on a non-empty folder, so this order is required.
        /// </summary>
        public static void DeleteAllFilesInFolder(string folderPath)
        {
            if (!Directory.Exists(folderPath)) return;

            string[] files = Directory.GetFiles(folderPath);
            foreach (string file in files)
            {
                File.Delete(file);
            }

            string[] directories = Directory.GetDirectories(folderPath);
            foreach (string dir in directories)
            {
                DeleteAllFilesInFolder(dir);
            }

            Directory.Delete(folderPath);
        }

        public static string[] GetFilesInFolderWithExtension(string folderPath, string extension)
        {
            if (Directory.Exists(folderPath))
            {
                // Obtener archivos con la extensión especificada
                return Directory.GetFiles(folderPath, "*." + extension);
            }
            // Returns null rather than an empty array when the folder is missing.
            return null;
        }

        public static string GetFileNameWithoutExtension(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath);
        }

        public static string GetDirectory(string filePath)
        {
            return Path.GetDirectoryName(filePath);
        }


        /// <summary>
        /// Returns the subdirectory with the most recent write time of its files.
        /// When recursive, nested subdirectories are also considered.
        /// </summary>
        public static string GetMostRecentlyEditedSubdirectory(string parentDirectory, bool recursive = false)
        {
            // Stays null when there are no subfolders or when the top-level listing is denied.
            string mostRecentlyEditedSubdir = null;
            DateTime mostRecentWriteTime = DateTime.MinValue;

            try
            {
                foreach (var dir in Directory.GetDirectories(parentDirectory))
                {
                    // Each subfolder is scored by the newest of its own write time and any file
                    // anywhere below it.
                    var dirLastWriteTime = GetMostRecentFileTime(dir);
                    if (dirLastWriteTime > mostRecentWriteTime)
                    {
                        mostRecentWriteTime = dirLastWriteTime;
                        mostRecentlyEditedSubdir = dir;
                    }

                    // The parent's score already covers every file below it. A nested folder
                    // replaces it only when that folder's own write time is strictly newer, and
                    // ties keep the shallower folder.
                    if (recursive)
                    {
                        var child = GetMostRecentlyEditedSubdirectory(dir, recursive);
                        if (!string.IsNullOrEmpty(child))
                        {
                            dirLastWriteTime = GetMostRecentFileTime(child);
                            if (dirLastWriteTime > mostRecentWriteTime)
                            {
                                mostRecentWriteTime = dirLastWriteTime;
                                mostRecentlyEditedSubdir = child;
                            }
                        }
                    }
                }
            }
            catch(UnauthorizedAccessException)
            {
                
            }

            // After UnauthorizedAccessException the best match found so far is returned. Other
            // exceptions propagate.
            return mostRecentlyEditedSubdir;
        }

        public static DateTime GetMostRecentFileTime(string directory)
        {
            // Starts from the folder's own write time, so an empty folder still has a time. All
            // times are local.
            DateTime mostRecentWriteTime = Directory.GetLastWriteTime(directory);

            try
            {
                // Access denied anywhere in the tree stops the scan and keeps the newest time
                // found so far.
                foreach (var file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
                {
                    DateTime fileWriteTime = File.GetLastWriteTime(file);
                    if (fileWriteTime > mostRecentWriteTime)
                    {
                        mostRecentWriteTime = fileWriteTime;
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {

            }

            return mostRecentWriteTime;
        }

        public static void CopyDirectoryContent(string sourceDir, string destDir, bool deleteDestinationDirectoryContent = false)
        {
            // Only the outermost call can wipe the destination. Recursive calls pass false and
            // merge into subfolders.
            if (deleteDestinationDirectoryContent)
            {
                DeleteFolderAndItsContentIfExisting(destDir);
            }

            if (!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }

            foreach (string filePath in Directory.GetFiles(sourceDir))
            {
                string fileName = Path.GetFileName(filePath);
                string destFile = Path.Combine(destDir, fileName);
                // Same-named files are overwritten. Files that exist only in the destination are
                // kept unless it was wiped.
                File.Copy(filePath, destFile, true);
            }

            foreach (string dirPath in Directory.GetDirectories(sourceDir))
            {
                string dirName = Path.GetFileName(dirPath);
                string destSubDir = Path.Combine(destDir, dirName);
                CopyDirectoryContent(dirPath, destSubDir);
            }
        }


        /// <summary>
        /// Returns the parent directory path for a given directory path.
        /// </summary>
        /// <param name="directoryPath">The full or relative path of the directory.</param>
        /// <returns>Parent directory path, or null if none exists.</returns>
        /// <exception cref="ArgumentException">Thrown when directory path is null or empty.</exception>
        public static string GetParentDirectory(string directoryPath)
        {
            if (string.IsNullOrWhiteSpace(directoryPath))
            {
                throw new ArgumentException("Directory path cannot be null or empty.", nameof(directoryPath));
            }

            // Relative paths resolve against the current working directory. A root path has no
            // parent, so null is returned.
            directoryPath = Path.GetFullPath(directoryPath);
            var parent = new DirectoryInfo(directoryPath).Parent;
            return parent?.FullName;
        }

        public static void DeleteFileIfExisting(string filePath)
        {
            if(File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public static void DeleteFolderAndItsContentIfExisting(string directory)
        {
            if(Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// Generates a unique file name in the local data folder.
        /// </summary>
        /// <param name="extension">The file extension to use. It must start with '.'.</param>
        /// <returns>The full path of the generated file name.</returns>
        /// <exception cref="ArgumentException">Throws an exception if the extension is invalid.</exception>
        public static string GenerateTempFileName(string extension = ".tmp")
        {
            // Validar que la extensión sea válida
            if (string.IsNullOrWhiteSpace(extension) || !extension.StartsWith("."))
            {
                // The leading dot is required because the name is built by plain concatenation.
                throw new ArgumentException("Invalid file extension. It must start with a '.'", nameof(extension));
            }

            // Generar un GUID único para el nombre del archivo
            string fileName = Guid.NewGuid().ToString() + extension;

            // Obtener la ruta completa del archivo en la carpeta de datos local
            return Path.Combine(ApplicationPaths.GetLocalRootDataPath(), fileName);
        }

        /// <summary>
        /// Recibe una ruta y devuelve el nombre del primer directorio dentro.
        /// </summary>
        /// <param name="directoryPath">Ruta de la carpeta contenedora.</param>
        /// <returns>Nombre completo de la primera carpeta dentro.</returns>
        public static string GetFirstFolderInside(string directoryPath)
        {
            if (string.IsNullOrEmpty(directoryPath) || !Directory.Exists(directoryPath))
                return null; // Si la ruta no es válida, devuelve null

            // Obtiene todos los directorios dentro de la carpeta indicada
            string[] directories = Directory.GetDirectories(directoryPath);

            // Directory.GetDirectories does not guarantee an order, so "first" is whatever the
            // file system lists first.
            return directories.Length > 0 ? directories[0] : null; // Retorna el primero o null si está vacío
        }

        public static bool IsAudioFile(string assetPath)
        {
            // Verificar la extensión del archivo
            string extension = Path.GetExtension(assetPath).ToLower();
            // Compared after lowercasing, so ".WAV" matches.
            return extension == ".wav" || extension == ".mp3" || extension == ".ogg" || extension == ".aiff" || extension == ".flac";
        }

        public static string RemoveFileExtension(string path)
        {
            // Obtener la extensión del archivo
            string extension = Path.GetExtension(path);

            // Si la extensión no está vacía, eliminarla
            if (!string.IsNullOrEmpty(extension))
            {
                // Only the last extension is removed, e.g. "a.tar.gz" gives "a.tar".
                return path.Substring(0, path.Length - extension.Length);
            }
            return path; // Si no tiene extensión, devolver la misma ruta
        }

        /// <summary>
        /// Moves a folder to a new path.
        /// </summary>
        /// <param name="oldPath">Current folder path.</param>
        /// <param name="newPath">New folder path.</param>
        public static void MoveFolder(string oldPath, string newPath)
        {
            if (!Directory.Exists(oldPath))
            {
                throw new IOException("Oridin folder doesnt exist exists: " + oldPath);
            }

            if (Directory.Exists(newPath))
            {
                throw new IOException("Folder already exists: " + newPath);
            }

            Directory.Move(oldPath, newPath);
        }


        public static bool TrySaveFileInDocumentsOfSystem(string fileName, string exportFolderName, string content, out string filePath)
        {
            filePath = null;
            // Carpeta de documentos del usuario; si no existe, se usa el escritorio.
            string documentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // GetFolderPath returns an empty string when the folder is unavailable, which triggers
            // the desktop fallback.
            if (string.IsNullOrEmpty(documentsFolder))
            {
                documentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (string.IsNullOrEmpty(documentsFolder))
                {
                    return false;
                }
            }

            string savePath = Path.Combine(documentsFolder, exportFolderName);
            try
            {
                Directory.CreateDirectory(savePath);
                string exportFilePath = Path.Combine(savePath, fileName);
                // Written as UTF-8 with a BOM.
                File.WriteAllText(exportFilePath, content, new System.Text.UTF8Encoding(encoderShouldEmitUTF8Identifier: true));
                filePath = exportFilePath;
                return true;
            }
            catch (Exception)
            {
            }

            // On any failure filePath stays null.
            return false;
        }

        public static string SanitizeFileName(string name)
        {
            // Null or empty names become "Player". Each invalid character becomes '_', e.g. "a/b"
            // gives "a_b". The invalid set depends on the platform.
            if (string.IsNullOrEmpty(name)) return "Player";
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name;
        }

    }
}
