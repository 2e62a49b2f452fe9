/*
 * Serializable settings for one origin-to-destination conjugation form pair, together with an
 * exercise count that defaults to 2 unless it is changed in the inspector.
 */
namespace Main
{
    using System;
    using UnityEngine;

    [Serializable]
    public class ConjugationLessonExerciceData
    {
        [SerializeField] private UnlockableConjugationForm _originForm;
        [SerializeField] private UnlockableConjugationForm _destinationForm;
        [SerializeField] private int _nExercice = 2;

        public UnlockableConjugationForm OriginForm => _originForm;
        public UnlockableConjugationForm DestinationForm => _destinationForm;
        public int NExercices => _nExercice;
    }
}
