/*
 * Pushes one kana chart row into the cell containers, pairing each kana with a known flag from the
 * unlocked list.
 */
using System.Linq;
using Japanese;
using Tools;
using UnityEngine;

public class KanaChartRowDataSetter : MonoBehaviour
{
    [SerializeField]
    private KanaDataContainer[] _kanaDataContainers;
    [SerializeField]
    private ReactiveBoolDataContainer[] _isKnownDataContainers;

    public void SetData(string[] kanaArray, string[] knownKana)
    {
        // Loops over the kana array length, so both container arrays must have at least that many
        // elements.
        for (int i = 0; i < kanaArray.Length; i++)
        {
            string kana = kanaArray[i];
            _kanaDataContainers[i].SetValue(new Kana(kana), false);
            // A null unlocked list marks every kana unknown; matching uses exact string equality.
            bool isKnown = knownKana != null && knownKana.Contains(kana);
            _isKnownDataContainers[i].SetValue(isKnown, true);
        }
    }
}
