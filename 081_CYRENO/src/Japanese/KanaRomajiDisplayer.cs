/*
 * Hides its GameObject while the HideRomajiIndicationsForKana option is on, and shows it again
 * when the option is off.
 */
using UniRx;
using UnityEngine;

namespace Japanese
{
    public class KanaRomajiDisplayer : MonoBehaviour
    {
        private void Start()
        {
            GameOptions.Instance.HideRomajiIndicationsForKana.Property.Subscribe(hide =>
            {
                gameObject.SetActive(!hide);
            }).AddTo(gameObject);
        }
    }
}
