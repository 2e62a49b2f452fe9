/*
 * Enabled only while the parent data container holds a minigame. On click, it marks that minigame
 * as played and starts loading its scene as an additional scene.
 */
using System;
using Minigames;
using SceneTools;
using Tools;
using UITools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    internal sealed class StartMinigameButton : BasicButton
    {
        [SerializeField]
        private MinigameSavedDataHolder _saveData;

        private MinigameDataContainer _data;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            _data = GetComponentInParent<MinigameDataContainer>();
        }

        protected override void Start()
        {
            base.Start();

            _data.Property.Subscribe(p => Enable(p != null)).AddTo(gameObject);
        }

        protected override void ClickAction()
        {
            var m = _data.Value;
            _saveData.MarkGameAsPlayed(m.Key);
            // Assigning to the serial disposable releases any earlier load subscription before
            // holding the new one.
            _disposable.Disposable = AdditionalSceneLoader.Instance.LoadAdditionalScene(m.ScenePath).Subscribe();
        }
    }
}
