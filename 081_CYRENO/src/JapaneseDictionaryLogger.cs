/*
 * Logs a Dictionary analytics event with the entry's key when the player clicks this object.
 */
using Analytics;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(DictionaryEntryDataContainer))]
public class JapaneseDictionaryLogger: MonoBehaviour, IPointerClickHandler
{
    private void LogEvent(DictionaryEntry entry)
    {
        AnalyticsManager.CurrentPlatform.LogEvent("Dictionary", entry.Key);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The entry is read at click time, so a container holding null logs nothing.
        DictionaryEntry entry = GetComponent<DictionaryEntryDataContainer>().Value;
        if (entry == null)
        {
            return;
        }

        LogEvent(entry);
    }
}
