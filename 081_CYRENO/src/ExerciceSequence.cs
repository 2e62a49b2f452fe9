/*
 * Holds an ordered array of exercises and answers progress queries by scanning their finished
 * flags. The next exercise is the first unfinished one in array order, and a null array is treated
 * as empty.
 */
using System.Linq;
using UnityEngine;

public class ExerciceSequence
{
    readonly Exercice[] _exercices;
    readonly int _count;

    public ExerciceSequence(Exercice[] exercices)
    {

        _exercices = exercices ?? new Exercice[0];
        _count = _exercices.Length;
    }

    public Exercice[] Exercices => _exercices;

    public Exercice GetNext()
    {
        return PickFirstNotFinished();
    }

    Exercice PickFirstNotFinished()
    {
        return _exercices.FirstOrDefault(m => !m.IsFinished());
    }

    /// <summary>
    /// Fraction finished, e.g. 3 finished of 4 gives 0.75.
    /// </summary>
    public float GetProgress()
    {
        return GetFinishedCount() / (float)_count;
    }

    public bool IsFinished()
    {
        if (Count == 0)
        {
            return true;
        }
        return _exercices.All(m => m.IsFinished());
    }

    /// <summary>
    /// Marks the first n exercises finished without notification. n is clamped to the count, so n =
    /// 10 on 4 exercises finishes all 4.
    /// </summary>
    public void FinishNFirst(int n)
    {
        for (int i = 0; i < Mathf.Min(n, _count); i++)
        {
            var m = _exercices[i];
            m.Finish(false);
        }
    }

    public int GetFinishedCount()
    {
        return _exercices.Count(m => m.IsFinished());
    }
    public int Count => _count;
}
