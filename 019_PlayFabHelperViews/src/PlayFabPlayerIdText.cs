/*
 * Shows the current PlayFab player ID, either as is or inserted into an optional GameText
 * template, and shows nothing when there is no ID. It renders on enable and, when _dynamic is set,
 * polls the ID every frame.
 */
using PlayFab;
using UnityEngine;
using Tools;
using TextTools;

namespace PlayFabHelper.Views
{
    internal sealed class PlayFabPlayerIdText : BasicText
    {
        [SerializeField] private Optional<GameText> _textWithValue = default;

        [SerializeField] private bool _dynamic = default;
        private string _lastId = default;

        private void OnEnable()
        {
            RefreshView(GetID());
        }

        private void Update()
        {
            if (_dynamic)
            {
                string id = GetID();
                // Text is redrawn only when the ID differs from the last one drawn here, which
                // avoids a SetText call on every frame.
                if (_lastId != id)
                {
                    RefreshView(id);
                    _lastId = id;
                }
            }
        }

        private void RefreshView(string id)
        {
            SetText(GetText(id));
        }

        private string GetID()
        {
            return PlayFabManager.Instance.PlayerId;
        }

        private string GetText(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return "";
            }
            
            if(_textWithValue.Enabled)
            {
                // For example, the template "ID: #VALUE" with the ID "A1" gives "ID: A1".
                return _textWithValue.Value.Replace("#VALUE", id);
            }
            else
            {
                return id;
            }
        }
    }
}
