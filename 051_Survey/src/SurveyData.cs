/*
 * Asset base type whose subclasses build the Survey that a SurveyDataContainer uses.
 */
using UnityEngine;

namespace Survey
{
    public abstract class SurveyData : ScriptableObject
    {
        public abstract Survey GetSurvey();
    }
}
