/*
 * Keeps every save slot and one global save in memory and mirrors them to a Platform Toolkit
 * saving system in batches. CreateAsync lists the existing saves and loads the global save and
 * every save whose name starts with the slot prefix. When several saves carry the same slot name
 * in their meta file, only the newest one is kept. Reads and writes touch only the in-memory
 * SaveFiles objects, which record which files were written and which were deleted, and
 * ScheduleFlush restarts a timer when an auto-flush delay is set. FlushAsync queues each flush
 * behind the previous one, then deletes queued saves and commits changed slots before the global
 * save. It reports the outcome through OnError or OnFlushSucceeded instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Tools;
using UniRx;
using Unity.PlatformToolkit;

namespace PlatformToolkitHelper
{
    /// <summary>
    /// Unity Platform Toolkit の <see cref="ISavingSystem"/> を保存先とする <see cref="ISaveStorage"/> 実装。
    /// 保存Platformの読み込み、書き込み処理は、Saveが完了する毎に保存されるのではなく、Flushが呼ばれる毎に行われる。
    /// 保存するために保持しているデータはすべてメモリ上に置かれることに留意。
    /// </summary>
    public sealed class PlatformToolkitSaveStorage : ISaveStorage, IDisposable
    {
        /// <summary>
        /// Offered to callers of CreateAsync and not applied on its own; passing null as the delay
        /// there turns auto-flush off.
        /// </summary>
        public static readonly TimeSpan DefaultFlushDelay = TimeSpan.FromSeconds(2);

        /// <summary>
        /// グローバル保存の save 名。
        /// </summary>
        private const string GlobalSaveName = "global";

        /// <summary>
        /// スロット保存の save 名に付く接頭辞。
        /// スロット名にはこの接頭辞が付くため、スロット保存はグローバル保存と衝突しない。
        /// </summary>
        private const string SlotSavePrefix = "slot-";

        /// <summary>
        /// スロット保存の save 名の末尾に付けるランダムな英数字の文字数。
        /// スロット名にどんな文字列を渡しても save 名が被らないように付与する。
        /// </summary>
        private const int SlotSaveIdLength = 8;

        /// <summary>
        /// スロット保存のスロット名、最終更新日時を保持するメタファイルのファイル名。
        /// </summary>
        internal const string MetaFileName = "--meta";

        // save名、ファイル名ともに32バイト以下で利用すること。
        private const int RecommendedMaxNameLength = 32;

        /// <summary>
        /// Not readonly so SetSavingSystem can swap it; each later load, delete and commit uses
        /// whichever system is set when it runs.
        /// </summary>
        private ISavingSystem _savingSystem;
        /// <summary>
        /// When null, ScheduleFlush does nothing, and data reaches the platform only through Flush,
        /// FlushAsync or ReplaceSaveSlotContent.
        /// </summary>
        private readonly TimeSpan? _autoFlushDelay;
        private readonly IScheduler _scheduler;

        /// <summary>
        /// Replaced in CreateAsync only when the global save loads; otherwise it stays uncommitted
        /// and empty.
        /// </summary>
        private SaveFiles _global;
        /// <summary>
        /// Kept in insertion order, which GetSaveSlots returns; CreateSaveSlot and CreateAsync keep
        /// at most one entry per slot name.
        /// </summary>
        private readonly List<SlotSave> _slots = new();

        /// <summary>
        /// 次回の保存時に削除するスロットの save 名の一覧。<see cref="DeleteSaveSlot"/> で積まれ、<see cref="FlushAsync"/> で実際に削除される。
        /// </summary>
        private readonly List<string> _savesToDelete = new();

        /// <summary>
        /// Carries only flush failures; failures while loading at startup go to LoadErrors instead.
        /// </summary>
        public IObservable<Exception> OnError => _onError;
        public IObservable<Unit> OnFlushSucceeded => _onFlushSucceeded;

        /// <summary>
        /// 起動時に読み込めなかった save のエラー。<see cref="CreateAsync"/> で収集される。
        ///
        /// バージョンが古い場合などに上書きしてしまわないよう、読み込めなかった save はファイルを削除せず残す。
        /// </summary>
        public IReadOnlyList<Exception> LoadErrors => _loadErrors;

        /// <summary>
        /// Filled only by TryLoadAsync, so it holds startup load failures only.
        /// </summary>
        private readonly List<Exception> _loadErrors = new();

        /// <summary>
        /// Assigning a new disposable disposes the previous one, so each ScheduleFlush restarts the
        /// countdown, and FlushAsync cancels it by assigning null.
        /// </summary>
        private readonly SerialDisposable _flushTimer = new();

        /// <summary>
        /// 直近に発行された保存処理。
        /// <see cref="FlushAsync"/> は、進行中の保存処理を待ってから次の保存処理を始める。
        /// これが無いと、複数の保存処理が Platform Toolkit に対して並行に走ることになる。
        /// </summary>
        private Task _flushTask = Task.CompletedTask;

        private readonly Subject<Exception> _onError = new();
        private readonly Subject<Unit> _onFlushSucceeded = new();

        /// <summary>
        /// Private so that instances come only from CreateAsync, which loads the existing saves
        /// before returning.
        /// </summary>
        private PlatformToolkitSaveStorage(ISavingSystem savingSystem, TimeSpan? autoFlushDelay, IScheduler scheduler)
        {
            _savingSystem = savingSystem;
            _autoFlushDelay = autoFlushDelay;
            _scheduler = scheduler ?? Scheduler.MainThreadIgnoreTimeScale;
            _global = new SaveFiles(GlobalSaveName, isCommitted: false);
        }

        /// <summary>
        /// Loads the saves one after another. Exceptions from EnumerateSaveNames,
        /// InvalidAccountException and InvalidSystemException reach the caller; other load failures
        /// are only recorded in LoadErrors.
        /// </summary>
        public static async Task<PlatformToolkitSaveStorage> CreateAsync(ISavingSystem savingSystem, TimeSpan? autoFlushDelay, IScheduler scheduler = null)
        {
            var storage = new PlatformToolkitSaveStorage(savingSystem, autoFlushDelay, scheduler);
            var saveNames = await savingSystem.EnumerateSaveNames();

            // The global save counts as committed only if its load succeeds; if it fails, it stays
            // empty and the error is kept in LoadErrors.
            if (saveNames.Contains(GlobalSaveName))
            {
                var loaded = await storage.TryLoadAsync(GlobalSaveName);
                if (loaded.HasValue)
                {
                    storage._global = new SaveFiles(GlobalSaveName, isCommitted: true);
                    storage._global.SetLoadedFiles(loaded.Value.files);
                }
            }

            // Matching is ordinal; saves that are neither the global save nor prefixed are
            // ignored.
            foreach (var saveName in saveNames.Where(name => name.StartsWith(SlotSavePrefix, StringComparison.Ordinal)))
            {
                var loaded = await storage.TryLoadAsync(saveName);
                var meta = loaded?.meta;
                // Saves that failed to load, have no meta file, have unreadable meta or an empty
                // slot name are skipped and left on the platform.
                if (meta == null || string.IsNullOrEmpty(meta.S))
                {
                    continue;
                }
                // T holds the DateTime.ToBinary value that CommitAsync writes, so FromBinary
                // restores both the ticks and the kind.
                var lastModified = DateTime.FromBinary(meta.T);
                var existing = storage.FindSlot(meta.S);
                if (existing != null)
                {
                    // 同じスロットの save が複数残っていた場合は最終更新日時が新しい方を使う
                    if (existing.LastModified >= lastModified)
                    {
                        continue;
                    }
                    storage._slots.Remove(existing);
                }
                var slot = new SlotSave(saveName, meta.S, lastModified, isCommitted: true);
                // loaded has a value here because a non-null meta can only come from a successful
                // load.
                slot.SetLoadedFiles(loaded.Value.files);
                storage._slots.Add(slot);
            }
            return storage;
        }

        /// <summary>
        /// Returns null only when an exception is caught; meta stays null when there is no meta
        /// file or it fails to parse. Files whose names fail TryDecode are skipped.
        /// </summary>
        private async Task<(Dictionary<string, byte[]> files, SlotMeta meta)?> TryLoadAsync(string saveName)
        {
            try
            {
                var files = new Dictionary<string, byte[]>();
                SlotMeta meta = null;
                await using var readable = await _savingSystem.OpenSaveReadable(saveName);
                var fileNames = await readable.EnumerateFiles();
                foreach (var fileName in fileNames)
                {
                    if (fileName == MetaFileName)
                    {
                        meta = SlotMeta.FromBytes(await readable.ReadFile(fileName));
                    }
                    else if (PlatformSaveNameCodec.TryDecode(fileName, out var decoded))
                    {
                        files[decoded] = await readable.ReadFile(fileName);
                    }
                }
                return (files, meta);
            }
            catch (Exception ex) when (ex is not InvalidAccountException and not InvalidSystemException)
            {
                _loadErrors.Add(ex);
                return null;
            }
        }

        public void SetSavingSystem(ISavingSystem savingSystem)
        {
            _savingSystem = savingSystem;
        }

        /// <summary>
        /// Only cancels the pending auto-flush timer; a flush already started is not stopped, and
        /// the subjects are not completed.
        /// </summary>
        public void Dispose()
        {
            _flushTimer.Dispose();
        }

        /// <summary>
        /// Always true because all data is loaded in CreateAsync before the instance is returned.
        /// </summary>
        public bool IsReady => true;

        public IReadOnlyList<string> GetSaveSlots()
        {
            return _slots.Select(s => s.Slot).ToList();
        }

        public bool SaveSlotExists(string slot)
        {
            return FindSlot(slot) != null;
        }

        public bool CreateSaveSlot(string slot)
        {
            if (SaveSlotExists(slot))
            {
                return false;
            }
            // The slot gets a fresh random save name and stays uncommitted until its first
            // successful commit.
            var saveSlot = new SlotSave(NewSlotSaveName(), slot, DateTime.Now, isCommitted: false);
            // ファイルを書かずスロットを作るとメタファイルが作られないため、メタファイルの内容（スロット名）を明示的に変更したことにする
            saveSlot.MarkMetaChanged();
            _slots.Add(saveSlot);
            ScheduleFlush();
            return true;
        }

        /// <summary>
        /// An uncommitted slot is simply dropped; a committed one has its save name queued so the
        /// next flush deletes it on the platform.
        /// </summary>
        public bool DeleteSaveSlot(string slot)
        {
            var saveSlot = FindSlot(slot);
            if (saveSlot == null)
            {
                return false;
            }
            _slots.Remove(saveSlot);
            if (saveSlot.IsCommitted)
            {
                _savesToDelete.Add(saveSlot.Name);
                ScheduleFlush();
            }
            return true;
        }

        public DateTime GetSaveSlotLastModified(string slot)
        {
            // An unknown slot gives DateTime.MinValue.
            return FindSlot(slot)?.LastModified ?? DateTime.MinValue;
        }

        /// <summary>
        /// 常に成功扱いの <see cref="Observable.ReturnUnit()"/> を返す。
        /// </summary>
        public IObservable<Unit> OpenSaveSlot(string slot)
        {
            return Observable.ReturnUnit();
        }

        public byte[] ReadFile(string slot, string file)
        {
            // Returns the stored array itself, or null when the slot or the file is missing.
            return FindSlot(slot)?.Read(file);
        }

        public void WriteFile(string slot, string file, byte[] bytes)
        {
            // Creates the slot implicitly; for an existing slot CreateSaveSlot just returns false.
            CreateSaveSlot(slot);
            var saveSlot = FindSlot(slot);
            CheckNameLength(file);
            saveSlot.Write(file, bytes);
            // Updated on every write, so it also serves as the last write time of every file in
            // the slot.
            saveSlot.LastModified = DateTime.Now;
            ScheduleFlush();
        }

        public bool FileExists(string slot, string file)
        {
            return ReadFile(slot, file) != null;
        }

        public void DeleteFile(string slot, string file)
        {
            var saveSlot = FindSlot(slot);
            // A missing slot or file leaves the timestamp alone and schedules no flush.
            if (saveSlot == null || !saveSlot.Delete(file))
            {
                return;
            }
            saveSlot.LastModified = DateTime.Now;
            ScheduleFlush();
        }

        /// <summary>
        /// Lists only direct children, as full paths sorted ordinally. Example: with "a.txt",
        /// "d/b.txt" and "d/e/c.txt", folder "d" gives prefix "d/" and returns "d/b.txt"; a null or
        /// empty folder returns "a.txt".
        /// </summary>
        public IReadOnlyList<string> ListFiles(string slot, string folder)
        {
            var saveSlot = FindSlot(slot);
            if (saveSlot == null)
            {
                return Array.Empty<string>();
            }
            var prefix = string.IsNullOrEmpty(folder) ? "" : folder + "/";
            return saveSlot.Files.Keys
                .Where(file => file.StartsWith(prefix, StringComparison.Ordinal)
                               && file.IndexOf('/', prefix.Length) < 0)
                .OrderBy(file => file, StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// Per-file times are not tracked, so the slot's LastModified is returned for any existing
        /// file.
        /// </summary>
        public DateTime GetFileLastWriteTime(string slot, string file)
        {
            if (!FileExists(slot, file))
            {
                return DateTime.MinValue;
            }
            return FindSlot(slot).LastModified;
        }

        public bool BackupFile(string slot, string file)
        {
            // Backups are not supported, so this always returns false.
            return false;
        }

        public SaveSlotContent ReadSaveSlotContent(string slot)
        {
            var saveSlot = FindSlot(slot);
            if (saveSlot == null)
            {
                return null;
            }
            // Every file is given the slot's LastModified as its time.
            var files = saveSlot.Files
                .Select(f => new SaveSlotFile(f.Key, f.Value, saveSlot.LastModified))
                .ToList();
            return new SaveSlotContent(slot, files, null);
        }

        public void ReplaceSaveSlotContent(string slot, SaveSlotContent content)
        {
            CreateSaveSlot(slot);
            var saveSlot = FindSlot(slot);
            // Files missing from content are deleted first, then every file in content is written
            // again, so the slot ends up holding exactly content.
            var newFiles = content.Files.Select(f => f.Path).ToHashSet();
            foreach (var file in saveSlot.Files.Keys.Where(f => !newFiles.Contains(f)).ToList())
            {
                saveSlot.Delete(file);
            }
            foreach (var file in content.Files)
            {
                CheckNameLength(file.Path);
                saveSlot.Write(file.Path, file.Bytes);
            }
            saveSlot.LastModified = DateTime.Now;
            // Flushes right away instead of waiting for the auto-flush timer.
            Flush();
        }

        public byte[] ReadGlobalFile(string file)
        {
            return _global.Read(file);
        }

        public void WriteGlobalFile(string file, byte[] bytes)
        {
            CheckNameLength(file);
            _global.Write(file, bytes);
            ScheduleFlush();
        }

        public void Flush()
        {
            // Starts the flush without waiting for it; failures surface only through OnError.
            FlushAsync();
        }

        /// <inheritdoc cref="Flush"/>
        /// <returns>
        /// 保存処理が完了したら終了する <see cref="Task"/>。
        /// 保存処理でエラーが発生しても例外は投げられないため、成功したかどうかを知るには <see cref="OnError"/> または <see cref="OnFlushSucceeded"/> を購読すること。
        /// </returns>
        public Task FlushAsync()
        {
            // Cancels the pending timer because this flush already picks up every recorded change.
            _flushTimer.Disposable = null;
            // Each flush waits for the previous task, so flushes run one at a time in call order.
            _flushTask = FlushAfterAsync(_flushTask);
            return _flushTask;
        }

        private void ScheduleFlush()
        {
            if (!_autoFlushDelay.HasValue)
            {
                // 自動保存を無効にした場合は呼び出し側が <see cref="Flush"/> を呼び出してタイミングをコントロールします。
                // 呼び出されないまま放置されると保存前の状態が保持され続けます。
                return;
            }
            // Example: with a 2 s delay, writes at 0 s and 1.5 s produce one flush at about 3.5 s.
            _flushTimer.Disposable = Observable.Timer(_autoFlushDelay.Value, _scheduler).Subscribe(_ => Flush());
        }

        private async Task FlushAfterAsync(Task previousFlush)
        {
            try
            {
                // FlushNowAsync catches its own exceptions, so this await mainly keeps the order.
                await previousFlush;
            }
            catch (Exception)
            {
                // 直前の保存処理の失敗は、それを発行した側が OnError を発行している。
                // この保存処理まで失敗するとは限らないため、続けて保存を試みる。
            }
            await FlushNowAsync();
        }

        /// <summary>
        /// Runs deletions, then slots, then the global save, and stops at the first failure. What
        /// was not done stays pending for the next flush, and each flush emits at most one OnError
        /// or one OnFlushSucceeded.
        /// </summary>
        private async Task FlushNowAsync()
        {
            try
            {
                // Iterates a copy because the list changes inside the loop; a name is removed only
                // after its deletion succeeds, so a failed one stays queued.
                foreach (var saveName in _savesToDelete.ToList())
                {
                    await _savingSystem.DeleteSave(saveName);
                    _savesToDelete.Remove(saveName);
                }

                // A snapshot is used because callers can change _slots while a commit is awaited.
                foreach (var slot in _slots.Where(s => s.HasChanges).ToList())
                {
                    await CommitAsync(slot);
                }

                if (_global.HasChanges)
                {
                    await CommitAsync(_global);
                }
            }
            catch (Exception ex)
            {
                _onError.OnNext(ex);
                return;
            }
            _onFlushSucceeded.OnNext(Unit.Default);
        }

        /// <summary>
        /// 変更のあったファイルを save の書き込みに反映します。
        /// 反映に失敗したら変更を戻して例外を伝える（次回の保存で再度試行できる）。
        /// </summary>
        private async Task CommitAsync(SaveFiles save)
        {
            // Changes are taken before any await, so edits made during the commit collect in fresh
            // pending sets for the next flush.
            var changes = save.TakeChanges();
            try
            {
                // An empty global save is deleted on the platform instead of written; slot saves
                // are always written because they carry the meta file even with no files.
                if (save.Files.Count == 0 && save is not SlotSave)
                {
                    if (save.IsCommitted)
                    {
                        await _savingSystem.DeleteSave(save.Name);
                        save.IsCommitted = false;
                    }
                    return;
                }
                var writable = await _savingSystem.OpenSaveWritable(save.Name);
                var committed = false;
                try
                {
                    foreach (var file in changes.written)
                    {
                        // Names are encoded here and decoded by TryDecode when loading, so
                        // in-memory keys stay decoded.
                        await writable.WriteFile(PlatformSaveNameCodec.Encode(file.Key), file.Value);
                    }
                    foreach (var file in changes.deleted)
                    {
                        await writable.DeleteFile(PlatformSaveNameCodec.Encode(file));
                    }
                    // スロットの save は常にメタファイルを書く。
                    if (save is SlotSave slot)
                    {
                        // CreateAsync uses this slot name and LastModified to identify the slot
                        // and pick the newest of several saves for it.
                        await writable.WriteFile(MetaFileName, new SlotMeta { S = slot.Slot, T = slot.LastModified.ToBinary() }.ToBytes());
                    }
                    // Set before Commit is awaited, so the finally block disposes the writable
                    // only when a failure happens before Commit is reached.
                    committed = true;
                    await writable.Commit();
                }
                finally
                {
                    // Commit されていない場合は保存しない
                    if (!committed)
                    {
                        await writable.DisposeAsync();
                    }
                }
                // Once committed, deleting the slot goes through _savesToDelete, and the written
                // names count as files on the platform.
                save.IsCommitted = true;
                save.OnCommitted(changes);
                // A slot removed while its commit was awaited now exists on the platform, so it is
                // queued for deletion.
                if (save is SlotSave removedSlot && !_slots.Contains(removedSlot) && !_savesToDelete.Contains(save.Name))
                {
                    _savesToDelete.Add(save.Name);
                    ScheduleFlush();
                }
            }
            catch
            {
                // Puts the failed batch back so HasChanges stays true and the next flush tries
                // again.
                save.RestoreChanges(changes);
                throw;
            }
        }

        private SlotSave FindSlot(string slot)
        {
            return _slots.FirstOrDefault(s => s.Slot == slot);
        }

        /// <summary>
        /// 新しいスロット保存の save 名。
        /// 接頭辞の後にランダムな英数字（<see cref="SlotSaveIdLength"/> 文字）を付け、
        /// 既存のスロットや削除予定の save と名前が被らない文字列を作る。
        /// </summary>
        private string NewSlotSaveName()
        {
            const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
            // Each call makes a new Random.
            var random = new Random();
            string name;
            do
            {
                // Gives "slot-" followed by 8 characters from the 36 letters and digits, 13
                // characters in all.
                name = SlotSavePrefix + new string(Enumerable.Range(0, SlotSaveIdLength).Select(_ => chars[random.Next(chars.Length)]).ToArray());
            }
            while (_slots.Any(s => s.Name == name) || _savesToDelete.Contains(name));

            return name;
        }

        private static void CheckNameLength(string file)
        {
            // Encodes the name and throws the result away; if Encode throws, the exception reaches
            // the caller before the file is written.
            _ = PlatformSaveNameCodec.Encode(file).Length;
        }

        /// <summary>
        /// 1つの save に含まれるファイルと、まだ反映されていない変更。
        /// </summary>
        private class SaveFiles
        {
            public string Name { get; }

            public bool IsCommitted { get; set; }

            /// <summary>
            /// The current contents, including writes not yet committed, keyed by decoded name.
            /// </summary>
            public Dictionary<string, byte[]> Files { get; } = new();

            /// <summary>
            /// Writes since the last TakeChanges, with the bytes to send.
            /// </summary>
            private readonly Dictionary<string, byte[]> _written = new();
            /// <summary>
            /// Deletions since the last TakeChanges; holds only files already on the platform.
            /// </summary>
            private readonly HashSet<string> _deleted = new();
            /// <summary>
            /// Set by writes, deletes and MarkMetaChanged so that HasChanges becomes true.
            /// </summary>
            protected bool MetaChanged;

            /// <summary>
            /// 保存済みの save に含まれているファイル。
            /// <see cref="_deleted"/> を積むかどうかの判断に使う。
            /// </summary>
            private readonly HashSet<string> _committedFiles = new();

            public SaveFiles(string name, bool isCommitted)
            {
                Name = name;
                IsCommitted = isCommitted;
            }

            /// <summary>
            /// 保存先を反映する必要があるかどうか。
            ///
            /// 未反映のスロット保存は、ファイルを書かずに作られていてもメタファイルを書く必要があるため常に変更があるとみなす。
            /// <see cref="IsCommitted"/> が <see langword="false"/> のまま変更なしとみなされると、メタファイルのないスロットがスロット一覧に残る（起動時には認識されない）。
            /// </summary>
            public bool HasChanges => _written.Count > 0 || _deleted.Count > 0 || MetaChanged || (!IsCommitted && this is SlotSave);

            /// <summary>
            /// Fills both Files and _committedFiles, so later deletes of loaded files are sent to
            /// the platform.
            /// </summary>
            public void SetLoadedFiles(Dictionary<string, byte[]> files)
            {
                foreach (var file in files)
                {
                    Files[file.Key] = file.Value;
                    _committedFiles.Add(file.Key);
                }
            }

            public byte[] Read(string file)
            {
                return Files.TryGetValue(file, out var bytes) ? bytes : null;
            }

            public void Write(string file, byte[] bytes)
            {
                // Overwriting replaces the bytes both in Files and in the pending writes, so only
                // the latest bytes are sent.
                Files[file] = bytes;
                _written[file] = bytes;
                // 同じファイルを削除してから書いた場合は削除の記録を取り消す
                _deleted.Remove(file);
                MetaChanged = true;
            }

            public bool Delete(string file)
            {
                // Returns false for an absent file, so callers skip the timestamp update and the
                // flush.
                if (!Files.Remove(file))
                {
                    return false;
                }
                _written.Remove(file);
                if (_committedFiles.Contains(file))
                {
                    _deleted.Add(file);
                }
                // 保存済みでないファイルは保存先から削除する必要がないため、_deleted には積まない
                MetaChanged = true;
                return true;
            }

            /// <summary>
            /// Copies the pending sets and then clears them; the copies are what CommitAsync sends,
            /// restores or confirms.
            /// </summary>
            public (Dictionary<string, byte[]> written, HashSet<string> deleted) TakeChanges()
            {
                var changes = (written: new Dictionary<string, byte[]>(_written), deleted: new HashSet<string>(_deleted));
                _written.Clear();
                _deleted.Clear();
                MetaChanged = false;
                return changes;
            }

            /// <summary>
            /// Merges a failed batch back without undoing newer edits. A write is queued again only
            /// if the file was not written again since and still exists, using its current bytes; a
            /// deletion is queued again only if the file is still absent. Example: if "a" is
            /// written again during the failed commit, its newer bytes stay queued.
            /// </summary>
            public void RestoreChanges((Dictionary<string, byte[]> written, HashSet<string> deleted) changes)
            {
                foreach (var file in changes.written.Where(f => !_written.ContainsKey(f.Key) && Files.ContainsKey(f.Key)))
                {
                    _written[file.Key] = Files[file.Key];
                }
                foreach (var file in changes.deleted.Where(f => !Files.ContainsKey(f)))
                {
                    _deleted.Add(file);
                }
                MetaChanged = true;
            }

            /// <summary>
            /// Keeps _committedFiles in line with the platform: written names join it and deleted
            /// names leave it.
            /// </summary>
            public void OnCommitted((Dictionary<string, byte[]> written, HashSet<string> deleted) changes)
            {
                foreach (var file in changes.written.Keys)
                {
                    _committedFiles.Add(file);
                }
                foreach (var file in changes.deleted)
                {
                    _committedFiles.Remove(file);
                }
            }
        }

        /// <summary>
        /// Name is the save name on the platform, and Slot is the name callers use.
        /// </summary>
        private class SlotSave : SaveFiles
        {
            public string Slot { get; }
            /// <summary>
            /// Set by the storage on writes and deletes, and written into the meta file on every
            /// commit.
            /// </summary>
            public DateTime LastModified { get; set; }

            public SlotSave(string name, string slot, DateTime lastModified, bool isCommitted)
                : base(name, isCommitted)
            {
                Slot = slot;
                LastModified = lastModified;
            }

            /// <summary>
            /// Lets the storage force a commit for a slot that has no file changes.
            /// </summary>
            public void MarkMetaChanged()
            {
                MetaChanged = true;
            }
        }

        /// <summary>
        /// スロットの情報。スロット保存のファイル群にのみ保存される。
        /// </summary>
        [Serializable]
        private class SlotMeta
        {
            /// <summary>
            /// Slot name, read back by CreateAsync to rebuild the slot list.
            /// </summary>
            public string S;
            /// <summary>
            /// DateTime.ToBinary value of the slot's LastModified.
            /// </summary>
            public long T;

            public byte[] ToBytes()
            {
                return Encoding.UTF8.GetBytes(JsonFileHelper.Serialize(this, false));
            }

            /// <summary>
            /// Any deserialization failure gives null, which CreateAsync treats as a save without
            /// meta and skips.
            /// </summary>
            public static SlotMeta FromBytes(byte[] bytes)
            {
                try
                {
                    return JsonFileHelper.Deserialize<SlotMeta>(Encoding.UTF8.GetString(bytes), false);
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
