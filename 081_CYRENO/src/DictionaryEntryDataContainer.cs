/*
 * Declares a non-generic reactive data container specialised to a single DictionaryEntry. Other
 * components fetch it with GetComponent and set its value.
 */
using Japanese; using Newtonsoft.Json; using Tools; using UITools.Animation; using System.Collections; using System.Collections.Generic; using System; using System.Linq; using UnityEngine; using UnityEngine.UI; using UnityEngine.EventSystems; using System.Collections.ObjectModel; using UniRx;
using Dialogue;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;

public class DictionaryEntryDataContainer : ReactivePropertyDataContainer<DictionaryEntry> {}
