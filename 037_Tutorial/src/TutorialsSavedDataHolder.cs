/*
 * Save data asset that keeps the set of completed tutorial keys and persists them through its base
 * save class. FinishTutorial adds a key, raises this holder's own finished event and saves. Load
 * fills the set from the stored array, ToSerializableData copies it back out, and ClearContent
 * empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// Saves the completed tutorials.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Tutorial/Tutorial Save Data")]
    public class TutorialsSavedDataHolder : JsonBasedSaveData<SerializableTutorialsSavedData>
    {
        // ------- Fields -------
        private readonly Subject<TutorialData> _onTutorialFinished = new Subject<TutorialData>();

        //...the tutorial key.
        private readonly HashSet<string> _tutorials = new HashSet<string>();

        // ------- Events -------
        public IObservable<TutorialData> OnTutorialFinished => _onTutorialFinished;
        
        // ------- Public Methods ------

        public void FinishTutorial(TutorialData tutorial)
        {
            // Already completed tutorials return early, so the event fires and Save runs at most
            // once per key.
            if (IsTutorialCompleted(tutorial))
                return;

            // Completion is stored by Key, so separate assets that share a key count as one
            // tutorial.
            _tutorials.Add(tutorial.Key);
            _onTutorialFinished.OnNext(tutorial);
            Save();
        }

        public bool IsTutorialCompleted(TutorialData tutorial)
        {
            return _tutorials.Contains(tutorial.Key);
        }

        public override void Load(SerializableTutorialsSavedData data)
        {
            // Load adds to the set without clearing it first, and a null array leaves the set
            // unchanged.
            if (data.T != null)
            {
                foreach (var tutoKey in data.T)
                {
                    _tutorials.Add(tutoKey);
                }
            }
        }

        protected override SerializableTutorialsSavedData ToSerializableData()
        {
            return new SerializableTutorialsSavedData()
            {
                T = _tutorials.ToArray()
            };
        }

        protected override void ClearContent()
        {
            _tutorials.Clear();
        }
    }

    [Serializable]
    public class SerializableTutorialsSavedData
    {
        // ...all the tutorial keys
        public string[] T;
    }
}
