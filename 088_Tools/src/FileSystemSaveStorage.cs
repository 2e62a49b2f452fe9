using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniRx;

namespace Tools
{
    /// <summary>
    /// Implementación de ISaveStorage sobre el sistema de archivos:
    ///
    ///   Save/&lt;slot&gt;/        → carpeta por partida / slot con sus archivos
    ///   &lt;root de datos&gt;/        → archivos globales en la raíz de datos local
    ///
    /// Los slots son carpetas diferentes: listar, crear, borrar y medir un slot se
    /// resuelven a nivel de carpeta, y Flush no hace nada.
    /// </summary>
    public sealed class FileSystemSaveStorage : ISaveStorage
    {
        /// <summary>Raíz por defecto de los slots de guardado: <c>&lt;datos&gt;/Save</c>.</summary>
        public static string DefaultSaveSlotsRoot => ApplicationPaths.GetLocalRootDataPath() + "/Save";

        public string SaveSlotsRoot { get; }

        private readonly string _globalRoot;

        // Slots y recursos globales son carpetas/directorios del sistema de archivos.
        public bool IsReady => true;

        /// <param name="slotsRoot"> Raíz donde están los slots de guardado (por defecto <c>&lt;datos&gt;/Save</c>). </param>
        /// <param name="globalRoot"> Raíz de recursos globales (por defecto <c>ApplicationPaths.GetLocalRootDataPath()</c>). </param>
        public FileSystemSaveStorage(string slotsRoot = null, string globalRoot = null)
        {
            // Only null selects the default. An empty string is used as given.
            SaveSlotsRoot = slotsRoot ?? DefaultSaveSlotsRoot;
            _globalRoot = globalRoot ?? ApplicationPaths.GetLocalRootDataPath();
        }

        // ─── Slots de guardado (carpetas) ────────────────────────────────────────

        /// <summary>Ruta de la carpeta de un slot: <c>&lt;datos&gt;/Save/&lt;slot&gt;</c>.</summary>
        public string GetSaveSlotFolder(string slot) => SaveSlotsRoot + "/" + slot;

        public IReadOnlyList<string> GetSaveSlots()
        {
            if (!Directory.Exists(SaveSlotsRoot))
            {
                // A missing root yields an empty list, not an error.
                return System.Array.Empty<string>();
            }

            // Only folder names are returned. Loose files in the root are not slots.
            return Directory.GetDirectories(SaveSlotsRoot)
                            .Select((folder => Path.GetFileName(folder)))
                            .ToArray();
        }

        public bool SaveSlotExists(string slot) => Directory.Exists(GetSaveSlotFolder(slot));

        public bool CreateSaveSlot(string slot)
        {
            string folder = GetSaveSlotFolder(slot);
            // Returns false for an existing slot, so callers can tell creation apart from reuse.
            if (Directory.Exists(folder))
            {
                return false;
            }

            try
            {
                Directory.CreateDirectory(folder);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public bool DeleteSaveSlot(string slot)
        {
            string folder = GetSaveSlotFolder(slot);
            if (!Directory.Exists(folder))
            {
                return false;
            }

            try
            {
                Directory.Delete(folder, true);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Local time, and it includes the folder's own write time, so an empty slot still reports
        /// a time.
        /// </summary>
        public DateTime GetSaveSlotLastModified(string slot) => FileUtils.GetMostRecentFileTime(GetSaveSlotFolder(slot));

        /// <summary>
        /// Emits one value and completes immediately.
        /// </summary>
        public IObservable<Unit> OpenSaveSlot(string slot)
        {
            // Instant. There isn't anything that we need to wait.
            return Observable.Return(Unit.Default);
        }

        // ─── Archivos ────────────────────────────────────────────────────────────

        public byte[] ReadFile(string slot, string file)
        {
            string path = GetFilePath(slot, file);
            // A missing file gives null rather than an exception.
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public void WriteFile(string slot, string file, byte[] bytes) => WriteFile(GetFilePath(slot, file), bytes);

        public bool FileExists(string slot, string file) => File.Exists(GetFilePath(slot, file));

        public void DeleteFile(string slot, string file) => FileUtils.DeleteFileIfExisting(GetFilePath(slot, file));

        public IReadOnlyList<string> ListFiles(string slot, string folder)
        {
            // Only files directly in the folder are listed. Names keep the folder prefix so they
            // can be passed back to ReadFile.
            string dir = string.IsNullOrEmpty(folder) ? GetSaveSlotFolder(slot) : GetFilePath(slot, folder);
            if (!Directory.Exists(dir))
            {
                return System.Array.Empty<string>();
            }

            return Directory.GetFiles(dir)
                            .Select((path) => string.IsNullOrEmpty(folder) ? Path.GetFileName(path) : folder + "/" + Path.GetFileName(path))
                            .ToArray();
        }

        public DateTime GetFileLastWriteTime(string slot, string file) => File.GetLastWriteTime(GetFilePath(slot, file));

        public bool BackupFile(string slot, string file) => FileUtils.BackupFileWithTimestamp(GetFilePath(slot, file));

        /// <summary>
        /// file may contain subfolders, e.g. "data/a.json". WriteFile creates them.
        /// </summary>
        private string GetFilePath(string slot, string file) => GetSaveSlotFolder(slot) + "/" + file;

        // ─── Contenido completo (importar / exportar un slot) ─────────────────────

        /// <summary>
        /// Lee todo el contenido de un slot desde disco: cada archivo con su última
        /// fecha de modificación y las carpetas vacías.
        /// </summary>
        /// <param name="slot"> Número de slot. </param>
        public SaveSlotContent ReadSaveSlotContent(string slot)
        {
            var rootDirectory = new DirectoryInfo(GetSaveSlotFolder(slot));
            if (!rootDirectory.Exists)
            {
                return null;
            }

            string basePath = rootDirectory.FullName;

            // Every file's bytes are loaded into memory at once.
            var files = rootDirectory.EnumerateFiles("*", SearchOption.AllDirectories)
                                     .Select(file => new SaveSlotFile(GetRelativePath(basePath, file.FullName),
                                                                        File.ReadAllBytes(file.FullName),
                                                                        File.GetLastWriteTime(file.FullName)))
                                     .ToList();
            // Empty folders are recorded because a file list alone cannot recreate them. A folder
            // holding only empty folders is recreated through its descendants.
            var emptyFolders = rootDirectory.EnumerateDirectories("*", SearchOption.AllDirectories)
                                            .Where(directory => !directory.EnumerateFileSystemInfos().Any())
                                            .Select(directory => GetRelativePath(basePath, directory.FullName))
                                            .ToList();

            return new SaveSlotContent(slot, files, emptyFolders);
        }

        /// <summary>
        /// Sustituye enteramente el contenido de un slot: borra su carpeta, la vuelve
        /// a crear y escribe las carpetas vacías y los archivos con su fecha de modificación.
        /// </summary>
        /// <param name="slot"> Número de slot. </param>
        /// <param name="content"> Contenido completo del slot a restaurar. </param>
        public void ReplaceSaveSlotContent(string slot, SaveSlotContent content)
        {
            string folder = GetSaveSlotFolder(slot);

            // Paths are resolved and checked before anything is deleted, so an entry outside the
            // slot throws while the old content is still intact.
            var emptyFolderPaths = content.EmptyFolders
                                          .Select(relativeFolder => GetPathInsideFolder(folder, relativeFolder))
                                          .ToList();
            var filesWithPaths = content.Files
                                        .Select(file => (file, destinationPath: GetPathInsideFolder(folder, file.Path)))
                                        .ToList();

            // Delete, then recreate, so files missing from content do not survive.
            FileUtils.DeleteFolderAndItsContentIfExisting(folder);

            // Directory.CreateDirectory es síncrono: la carpeta existe ya al volver.
            Directory.CreateDirectory(folder);

            foreach (string folderPath in emptyFolderPaths)
            {
                Directory.CreateDirectory(folderPath);
            }

            foreach (var (file, destinationPath) in filesWithPaths)
            {
                WriteFile(destinationPath, file.Bytes);
                // Set after writing, because the write stamps the current time. Local time matches
                // what ReadSaveSlotContent recorded.
                File.SetLastWriteTime(destinationPath, file.LastWriteTime);
            }
        }

        private static string GetPathInsideFolder(string folder, string relativePath)
        {
            // The trailing separator stops "Save/1" from accepting "Save/10/x".
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                              + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(folder, relativePath));
            // Appending a separator lets a path equal to the slot folder itself pass. The
            // comparison is ordinal and case-sensitive.
            if (!(full + Path.DirectorySeparatorChar).StartsWith(baseFull, StringComparison.Ordinal))
            {
                throw new ArgumentException("Path is outside the save slot folder: " + relativePath, nameof(relativePath));
            }
            return full;
        }

        private static string GetRelativePath(string basePath, string fullPath)
        {
            string fullName = fullPath;
            // fullPath must start with basePath. Both come from the same DirectoryInfo
            // enumeration.
            int startIndexToCut = basePath.Length;
            string substring = fullName.Substring(startIndexToCut, fullName.Length - startIndexToCut);
            // Backslashes become '/', so stored paths read the same on every platform.
            return substring.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Replace('\\', '/');
        }

        public byte[] ReadGlobalFile(string file)
        {
            string route = GetGlobalFilePath(file);
            return File.Exists(route) ? File.ReadAllBytes(route) : null;
        }

        public void WriteGlobalFile(string file, byte[] bytes) => WriteFile(GetGlobalFilePath(file), bytes);

        /// <summary>
        /// Joined with Path.Combine and not checked against the root, unlike restored slot paths.
        /// </summary>
        private string GetGlobalFilePath(string file) => Path.Combine(_globalRoot, file);

        // ─── Compartido ──────────────────────────────────────────────────────────

        public void Flush()
        {
            // El sistema de archivos persiste en cada escritura: no hay nada que vaciar.
        }

        private static void WriteFile(string path, byte[] bytes)
        {
            string dir = Path.GetDirectoryName(path);
            // Creates missing parent folders for nested paths. A bare file name has no directory
            // part, so the call is skipped.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Overwrites any existing file.
            File.WriteAllBytes(path, bytes);
        }
    }
}
