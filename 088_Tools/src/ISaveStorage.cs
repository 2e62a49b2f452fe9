/*
 * Defines a storage backend organized into named save slots, each holding files addressed by slot
 * and file name, plus global files that belong to no slot. Callers can check IsReady, list,
 * create, delete and time-stamp slots, and open one through an observable of Unit rather than a
 * direct return. Per-slot calls read, write, list, delete and back up files, or read and replace a
 * slot's whole content at once, and Flush is exposed as its own call.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Tools
{
    public interface ISaveStorage
    {
        public bool IsReady { get; }
        public IReadOnlyList<string> GetSaveSlots();
        public bool SaveSlotExists(string saveSlot);
        public bool CreateSaveSlot(string saveSlot);
        public bool DeleteSaveSlot(string saveSlot);
        public DateTime GetSaveSlotLastModified(string saveSlot);
        public IObservable<Unit> OpenSaveSlot(string saveSlot);

        public byte[] ReadFile(string saveSlot, string file);
        public void WriteFile(string saveSlot, string file, byte[] bytes);
        public bool FileExists(string saveSlot, string file);
        public void DeleteFile(string saveSlot, string file);
        public IReadOnlyList<string> ListFiles(string saveSlot, string folder);
        public DateTime GetFileLastWriteTime(string saveSlot, string file);
        public bool BackupFile(string saveSlot, string file);

        public SaveSlotContent ReadSaveSlotContent(string saveSlot);
        public void ReplaceSaveSlotContent(string saveSlot, SaveSlotContent content);

        public byte[] ReadGlobalFile(string file);
        public void WriteGlobalFile(string file, byte[] bytes);

        public void Flush();
    }
}
