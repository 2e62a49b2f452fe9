/*
 * Immutable records that describe a cloud save file and pair it with a local save in a conflict.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SaveSystem
{
    public record CloudFileMetadata(string FileName, int ProfileVersion, DateTime LastUploaded, int Size, string Url);
    
    /// <summary>
    /// Records compare by value, so two conflicts with equal fields count as equal.
    /// </summary>
    public record CloudConflictData(LocalSaveFileMetadata LocalFile, CloudFileMetadata CloudFile, string CloudFilesTemporaryLocalFolder);

}
