using CYRENO.Models; using Japanese; using Newtonsoft.Json; using Ralvizo.Tools; using Ralvizo.UITools.Animation; using Ralvizo.UITools.Animation.Data; using System.Collections; using System.Collections.Generic; using System; using System.Linq; using UnityEngine; using UnityEngine.UI; using Ralvizo.UIFlow.Internals; using Ralvizo.TextTools.MarkdownParser; using UnityEngine.EventSystems; using Ralvizo.Tools.Runtime; using System.Collections.ObjectModel; using UniRx;
using Dialogue;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;

/// <summary>
/// Reactive holder for a single dictionary entry.
/// </summary>
public class DictionaryEntryDataContainer : ReactivePropertyDataContainer<DictionaryEntry> {}
