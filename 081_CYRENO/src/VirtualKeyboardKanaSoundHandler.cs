/*
 * Plays a kana sound after virtual keyboard presses, reading the newest char from the shared input
 * data rather than from the pressed key. Presses pass through a two-frame throttle. The game
 * option and the key type then decide whether ProcessChar sends that char to KanaAudioUtils,
 * possibly remapped, along with the char before it.
 */
using Japanese;
using Japanese.VirtualKeyboards;
using InputSystemTools.VirtualKeyboards;
using UniRx;
using UnityEngine;

/// <summary>
/// This component handle the sound you hear when pressing a kana button
/// (unless disabled by the game options)
/// </summary>
[RequireComponent(typeof(VirtualKeyboard))]
public class VirtualKeyboardKanaSoundHandler : MonoBehaviour
{
    [SerializeField, Tooltip("Put at true if ha should be pronunced wa for instance, if there is a related word.")]
    private bool _allowExceptionKanaSound = false;
    
    private VirtualKeyboardInputData _keyboardInputData = null;
    private AudioSource _source = null;
    private IExceptionInKanaPronunciation _kanaExceptionContainer = null;

    private void Awake()
    {
        _keyboardInputData = GetComponentInParent<VirtualKeyboardInputData>();
        _source = GetComponentInParent<AudioSource>();

        // The exception container is looked up only when remapping is on, and ProcessChar reaches
        // OverrideCharIfNeeded only in that case.
        if (_allowExceptionKanaSound)
        {
            _kanaExceptionContainer = GetComponentInParent<IExceptionInKanaPronunciation>();
        }
    }
        

    private void Start()
    {
        // ThrottleFrame(2) emits only the latest press, once two frames pass with no new press, so
        // a burst of presses plays one sound.
        GetComponent<VirtualKeyboard>().KeyPressed
            .Where(k => k != null)
            .ThrottleFrame(2)
            .Subscribe(OnKeyPressed)
            .AddTo(gameObject);
    }

    private void OnKeyPressed (KeyboardKey key)
    {
        if (!GameOptions.Instance.KanaSoundKeyboardEnable.Value) return;
        
        if (key is KeyboardCharKey charKey)
        {
            if (key is KeyboardKanaKey or KeyboardMultiKanaKey || charKey.Value.IsKana())
            {
                PlayLastCharAudio();
                return;
            }
        }
        else if (key is KeyboardDakutenKey)
        {
            // A dakuten key changes the last input char, so the sound comes from the updated input
            // value.
            PlayLastCharAudio();
        }
    }

    private void ProcessChar(char c)
    {
        // The second-to-last char, or '\0' when fewer than two exist, is passed to the player as
        // context.
        var previousChar = _keyboardInputData.Value.Length >= 2 ? _keyboardInputData.Value[^2] : default;
        
        if (_allowExceptionKanaSound)
        {
            c = OverrideCharIfNeeded(c);
        }
        
        KanaAudioUtils.PlayKanaSound(c, previousChar, _source);
    }

    private char OverrideCharIfNeeded(char c)
    {
        if (_kanaExceptionContainer.IsHaException() && c == 'は')
        {
            return 'わ';
        }
            
        if (_kanaExceptionContainer.IsHeException() && c == 'へ')
        {
            return 'え';
        }

        return c;
    }

    private void PlayLastCharAudio()
    {
        if (string.IsNullOrEmpty(_keyboardInputData.Value))
        {
            return;
        }
        ProcessChar(_keyboardInputData.Value[^1]);
    }

    private void OnDestroy()
    {
        KanaAudioUtils.ClearCache();
    }
}
