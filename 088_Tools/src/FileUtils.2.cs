using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Tools
{
    /// <summary>
    /// File and folder helpers; several return null or false instead of throwing.
    /// </summary>
    public static class FileUtils
    {
        public static bool BackupFileWithTimestamp(string filePath, string backupExtension = ".bak")
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false; // Invalid path or file doesn't exist
            }

            try
            {
                string backupDirectory = Path.GetDirectoryName(filePath);
                string originalFileName = Path.GetFileName(filePath);

                // Generate a UTC timestamp string
                string timestamp = DateTime.UtcNow.ToString("yyyy-MM-dd_HH-mm-ss"); // Example: "2024-12-18_10-15-30"

                // Create a unique backup file name with the timestamp
                string backupFileName = originalFileName + backupExtension + "." + timestamp;

                string backupFilePath = Path.Combine(backupDirectory, backupFileName);

                // Ensure the backup file path is not already used
                if (File.Exists(backupFilePath))
                {
                    // A backup made within the same second replaces the earlier one.
                    File.Delete(backupFilePath);
                }

                // Copy the original file to the new backup path
                File.Copy(filePath, backupFilePath);
                return true; // Backup created successfully
            }
            catch
            {
                return false; // Failed to create backup
            }
        }

        public static string GetLastDirectoryName(string fullDirectory)
        {
            // Splits only on forward slashes, so backslash paths come back whole; a trailing slash
            // gives an empty string.
            var split = fullDirectory.Split("/");
            return split.Last();
        }

        /// <summary>
        /// Removes the whole folder tree, not only its files.
        /// </summary>
        public static void DeleteAllFilesInFolder(string folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                return; // Nothing to delete
            }

            // Delete files in the current directory
            foreach (string file in Directory.GetFiles(folderPath))
            {
                File.Delete(file);
            }

            // Recursively delete files in subdirectories
            foreach (string subDirectory in Directory.GetDirectories(folderPath))
            {
                DeleteAllFilesInFolder(subDirectory);
            }

            // Delete the folder itself (now empty)
            Directory.Delete(folderPath);
        }

        public static string[] GetFilesInFolderWithExtension(string folderPath, string extension)
        {
            if (Directory.Exists(folderPath))
            {
                // The extension is given without its dot, for example "png".
                return Directory.GetFiles(folderPath, "*." + extension);
            }

            // Returns null rather than an empty array when the folder is missing.
            return null; // Folder doesn't exist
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
        /// Ranks subfolders by the newest write time of any file beneath them; returns null when
        /// there are no subfolders.
        /// </summary>
        public static string GetMostRecentlyEditedSubdirectory(string parentDirectory, bool recursive = false)
        {
            string mostRecentDir = null;
            DateTime mostRecentTime = DateTime.MinValue;

            try
            {
                // Get all subdirectories
                string[] subdirectories = Directory.GetDirectories(parentDirectory);

                foreach (string subdirectory in subdirectories)
                {
                    // Get the most recent modification time within the directory
                    DateTime directoryLastModifiedTime = GetMostRecentFileTime(subdirectory);

                    // If the directory is newer than the current most recent, update
                    if (directoryLastModifiedTime > mostRecentTime)
                    {
                        mostRecentTime = directoryLastModifiedTime;
                        mostRecentDir = subdirectory;
                    }

                    // If recursive flag is true, check subdirectories recursively
                    if (recursive)
                    {
                        // A nested result only wins if its own newest time is strictly later than
                        // the best so far.
                        string recursiveResult = GetMostRecentlyEditedSubdirectory(subdirectory, recursive);
                        if (!string.IsNullOrEmpty(recursiveResult))
                        {
                            directoryLastModifiedTime = GetMostRecentFileTime(recursiveResult);
                            if (directoryLastModifiedTime > mostRecentTime)
                            {
                                mostRecentTime = directoryLastModifiedTime;
                                mostRecentDir = recursiveResult;
                            }
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Keep the result found so far if a folder cannot be accessed
            }

            return mostRecentDir;
        }

        // Helper method to get the most recent write time of all files in a directory
        public static DateTime GetMostRecentFileTime(string directory)
        {
            // Default to the directory's last write time
            DateTime mostRecentFileTime = Directory.GetLastWriteTime(directory);

            try
            {
                // Get all files in the directory
                string[] files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);

                foreach (var file in files)
                {
                    DateTime fileTime = File.GetLastWriteTime(file);

                    // Update most recent time if this file is newer
                    if (fileTime > mostRecentFileTime)
                    {
                        mostRecentFileTime = fileTime;
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Handle access errors for files
                return mostRecentFileTime; // Just return the directory's time in case of error
            }

            return mostRecentFileTime;
        }

        /// <summary>
        /// Files present at the destination are overwritten, and other destination files are kept
        /// unless the delete flag is set.
        /// </summary>
        public static void CopyDirectoryContent(string sourceDir, string destDir, bool deleteDestinationDirectoryContent = false)
        {
            if (deleteDestinationDirectoryContent)
            {
                DeleteFolderAndItsContentIfExisting(destDir);
            }

            // Ensure the destination directory exists
            if (!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }

            // Copy all files from the source directory
            string[] files = Directory.GetFiles(sourceDir);
            foreach (var file in files)
            {
                string fileName = Path.GetFileName(file);
                string destFile = Path.Combine(destDir, fileName);
                File.Copy(file, destFile, true); // Overwrite if the file already exists
            }

            // Recursively copy subdirectories
            string[] subDirectories = Directory.GetDirectories(sourceDir);
            foreach (var subDirectory in subDirectories)
            {
                string dirName = Path.GetFileName(subDirectory);
                string destSubDir = Path.Combine(destDir, dirName);
                // Nested copies never use the delete flag.
                CopyDirectoryContent(subDirectory, destSubDir); // Recursive call to copy subdirectories
            }
        }

        public static string GetParentDirectory(string directoryPath)
        {
            if (string.IsNullOrWhiteSpace(directoryPath))
            {
                throw new ArgumentException("Directory path cannot be null or empty.", nameof(directoryPath));
            }

            // Normalize the path
            directoryPath = Path.GetFullPath(directoryPath);

            // Get the parent directory
            DirectoryInfo parentDir = new DirectoryInfo(directoryPath).Parent;

            // Return the full path of the parent or null if there is no parent
            return parentDir?.FullName;
        }

        public static long GetFileSize(string filePath)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException("The specified file does not exist.", filePath);

            FileInfo fileInfo = new FileInfo(filePath);
            return fileInfo.Length;
        }

        public static void DeleteFileIfExisting(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public static void DeleteFolderAndItsContentIfExisting(string directory)
        {
            if (Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }
        }

        public static string GenerateTempFileName(string extension = ".tmp")
        {
            if (string.IsNullOrWhiteSpace(extension) || !extension.StartsWith("."))
            {
                throw new ArgumentException("Invalid file extension. It must start with a '.'", nameof(extension));
            }

            // A GUID name makes a collision with an existing temporary file unlikely.
            string fileName = Guid.NewGuid().ToString() + extension;

            return Path.Combine(ApplicationPaths.GetLocalRootDataPath(), fileName);
        }

        public static string GetFirstFolderInside(string directoryPath)
        {
            if (string.IsNullOrEmpty(directoryPath))
            {
                return null;
            }

            if (!Directory.Exists(directoryPath))
            {
                return null;
            }

            string[] directories = Directory.GetDirectories(directoryPath);

            if (directories.Length > 0)
            {
                // Directory listing order is not guaranteed, so "first" is whichever the file
                // system returns first.
                return directories[0];
            }

            return null;
        }


        public static bool IsAudioFile(string assetPath)
        {
            string[] audioFormats = { ".wav", ".mp3", ".ogg", ".aiff", ".flac" };
            // Compares lower-cased extensions, so ".WAV" also counts.
            string extension = Path.GetExtension(assetPath).ToLower();
            return audioFormats.Contains(extension);
        }

        public static string RemoveFileExtension(string path)
        {
            string extension = Path.GetExtension(path);
            if (!string.IsNullOrEmpty(extension))
            {
                // Only the last extension is removed. Example: "a.tar.gz" becomes "a.tar".
                return path[..^extension.Length];
            }

            return path;
        }
    }
}
