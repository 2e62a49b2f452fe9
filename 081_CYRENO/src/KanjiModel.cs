/*
 * Pairs a kanji entry with its readings and unlock state in a read-only model, and declares a
 * reactive variable asset that holds one model.
 */
using Tools;
using UnityEngine;

public class KanjiModel
{
  public readonly KanjiEntry KanjiEntry;
  public readonly KanjiReadingEntry[] Readings;
  public readonly bool IsUnlocked;
  public readonly int UnlockedTime;

  public KanjiModel(KanjiEntry kanji, KanjiReadingEntry[] readings, bool isUnlocked, int unlockedDate)
  {
    KanjiEntry = kanji;
    // A null readings array becomes an empty one, so the search filter can call Any on it.
    Readings = readings ?? new KanjiReadingEntry[] { };
    IsUnlocked = isUnlocked;
    UnlockedTime = unlockedDate;
  }
}

[CreateAssetMenu(menuName = "Scriptables/Variables/Kanji Model")]
public class KanjiModelVariable : ReactiveVariable<KanjiModel> { }
