/*
 * Keeps content only in standalone builds that are not running on a Steam Deck, and removes it
 * everywhere else.
 */
using Tools;
using UnityEngine;

namespace SteamworksHelper
{
    public class StandaloneAndNotSteamDeckObject : MonoBehaviour
    {
        [SerializeField] private bool _runtime;
        [SerializeField] private Optional<GameObject> _content;
       
        private void Awake()
        {
            if (!Utils.IsStandalone(_runtime) || SteamworkUtils.IsSteamDeck())
            {
                // When content is set, only that content is destroyed; otherwise this whole object
                // is destroyed.
                DestroyImmediate(_content.Enabled ? _content.Value.gameObject : gameObject);
                return;
            }

            if (_content.Enabled)
            {
                _content.Value.SetActive(true);
            }
        }
    }
}
