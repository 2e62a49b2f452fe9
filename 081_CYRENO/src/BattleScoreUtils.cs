/*
 * Turns a finished battle into a score and the score into a star count from 0 to 3. The success
 * rate is questions answered minus mistakes, over the total. It is scaled by how much faster than
 * the standard duration the test was, then clamped to a band set by the number of mistakes. The
 * stars come from fixed fractions of the 1500 three-star score.
 */
using UnityEngine;

public static class BattleScoreUtils
{
    private const int ThreeStarsScore = 1500;
    private const float MinSuccessRate = 0.5f;
    private const float TwoStarsSuccessRate = 0.75f;

    private const float DeltaFromMaxRate = 0.1f;
    private const float DeltaFromMinRate = 0.05f;

    private const float TimerCoeff = 0.5f;

    public static int GetScoreFromBattle(float testDuration, float testStandardDuration, int questionsFinished, int totalQuestions, int mistakes)
    {
        float rate = (questionsFinished - mistakes) / (float)totalQuestions;
        if (rate <= MinSuccessRate)
        {
            return 0;
        }

        float minRate = MinSuccessRate + DeltaFromMinRate;
        float maxRate;
        if (mistakes >= 2)
        {
            maxRate = TwoStarsSuccessRate - DeltaFromMaxRate;
        }
        else if (mistakes >= 1)
        {
            maxRate = 1f - DeltaFromMaxRate;
        }
        else
        {
            maxRate = float.MaxValue;
        }

        // For example, 10 of 10 with no mistakes in 60s against 120s gives 120/60*1*0.5 = 1.0, or
        // 1500 and three stars. With one mistake the cap of 0.9 gives at most 1350 (two stars).
        // With two mistakes the cap of 0.65 gives 975 (one star). The 0.55 floor (825) keeps any
        // passing result at one star or more.
        float timerRate = Mathf.Clamp(testStandardDuration / testDuration * rate * TimerCoeff, minRate, maxRate);

        return Mathf.RoundToInt(ThreeStarsScore * timerRate);
    }
    public static int GetStarsNumberFromScore(int score)
    {
        if (score >= ThreeStarsScore)
            return 3;

        if (score >= (ThreeStarsScore * 0.75f))
            return 2;

        if (score >= (ThreeStarsScore * 0.5f))
            return 1;

        return 0;
    }
}
