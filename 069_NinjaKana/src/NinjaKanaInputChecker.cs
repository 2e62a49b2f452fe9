using System.Linq;
using InputSystemTools.VirtualKeyboards;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    /// <summary>
    /// Reads the typed answer: as soon as it spells the romaji of a flying, untargeted kunai it succeeds
    /// with that kunai's romaji; a submitted answer matching none fails. Either way the input is cleared.
    /// </summary>
    [RequireComponent(typeof(VirtualKeyboardInputData))]
    public class NinjaKanaInputChecker : MonoBehaviour
    {
        [SerializeField]
        private KunaiCollectionReactiveDataHolder _currentKunai;

        private VirtualKeyboardInputData _inputData;

        private void Start()
        {
            _inputData = GetComponent<VirtualKeyboardInputData>();
            _inputData.ValueProperty.Subscribe(input => Check(input, false)).AddTo(gameObject);
            _inputData.OnInputSubmit.Subscribe(input => Check(input, true)).AddTo(gameObject);
        }

        private void Check(string input, bool submitted)
        {
            var kunai = _currentKunai.Value.FirstOrDefault(k => k != null && !k.IsTargeted && (k.Romanji == input || k.SecondaryRomanji == input));
            if (kunai != null)
            {
                NinjaKanaEvents.Instance.InputSucceded(input, kunai.Romanji);
            }
            else if (submitted)
            {
                NinjaKanaEvents.Instance.InputFailed();
            }
            else
            {
                return;
            }
            _inputData.Reset();
        }
    }
}
