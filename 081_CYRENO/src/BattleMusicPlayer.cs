/*
 * Drives music around a battle from its state changes and from the global battle-finished event.
 * Entering Introduction or Started plays the battle's music. EndDialogue swaps it for victory
 * music, or mutes the music player and plays a defeat sound. The finished event stops whichever of
 * those two musics is still playing and unmutes after a loss. The victory clip is an addressable
 * asset, released when this component is destroyed.
 */
using System;
using AudioTools;
using Tools;
using Tools.Extensions;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;

[RequireComponent(typeof(BattleDataContainer))]
[RequireComponent(typeof(AudioSource))]
public class BattleMusicPlayer : MonoBehaviour
{
    [SerializeField] private AssetReferenceAudio _victoryMusicRef;
    [SerializeField] private GameSound _defeatClip;
    
    private BattleDataContainer _battleData;
    private AudioSource _soundEffectSource;

    private void Awake()
    {
        _battleData = GetComponent<BattleDataContainer>();
        _soundEffectSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        _battleData.BattleStateProp
            .Subscribe(OnBattleStateChanged).AddTo(gameObject);
        BattleEvents.Instance.OnBattleFinished.Subscribe(OnBattleFinished).AddTo(gameObject);
    }

    private void OnBattleStateChanged(BattleState state)
    {
        if (state == BattleState.Started || state == BattleState.Introduction)
        {
            // Checking first keeps a move from Introduction to Started from restarting the track.
            if (!SingletonFromAsset<GameMusicPlayer>.Instance.IsMusicRunning(_battleData.BattleData.MusicRef))
            {
                SingletonFromAsset<GameMusicPlayer>.Instance?.PlayMusic(_battleData.BattleData.MusicRef, false);
            }
        }
        else if (state == BattleState.EndDialogue)
        {
            HandleEndBattleMusic();
        }
    }

    private void OnDestroy()
    {
        _victoryMusicRef.ReleaseAsset();
    }

    private bool IsCurrentMusicBattleMusic()
    {
        if (_battleData.BattleData == null)
        {
            return false;
        }

        AssetReferenceAudio currentMusic = SingletonFromAsset<GameMusicPlayer>.Instance.GetCurrentMusic();

        // Either the victory track or this battle's own track counts as battle music.
        if (currentMusic.AreEqualsRef(_victoryMusicRef) ||
            currentMusic.AreEqualsRef(_battleData.BattleData.MusicRef))
        {
            return true;
        }

        return false;
    }

    private void HandleEndBattleMusic()
    {
        SingletonFromAsset<GameMusicPlayer>.Instance.StopCurrentMusic();

        if (_battleData.HasWon)
        {
            SingletonFromAsset<GameMusicPlayer>.Instance.PlayMusic(_victoryMusicRef, false);
        }
        else
        {
            // This mute is undone by UnMute in OnBattleFinished when the battle is lost.
            SingletonFromAsset<GameMusicPlayer>.Instance.Mute();
            _soundEffectSource.PlayGameSound(_defeatClip, true);
        }
    }

    private void OnBattleFinished(bool hasWon)
    {
        // When no music player instance exists, nothing is stopped or unmuted.
        if (SingletonFromAsset<GameMusicPlayer>.Instance == null)
        {
            return;
        }

        if (IsCurrentMusicBattleMusic())
        {
            SingletonFromAsset<GameMusicPlayer>.Instance.StopCurrentMusic();
        }

        if (!hasWon)
        {
            SingletonFromAsset<GameMusicPlayer>.Instance.UnMute();
        }
    }
}
