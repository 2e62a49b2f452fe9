/*
 * Sets the required Renderer's material from quest progress: the first entry in _objectives whose
 * objective is completed supplies the material, and if none is, _defaultMaterial is used. Awake
 * applies this once and, when _listenToObjectiveCompletion is set, first subscribes to
 * _savedData.OnObjectiveCompleted so the view is recomputed whenever a listed objective completes;
 * AddTo ties that subscription to the GameObject's lifetime.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;
using UniRx;

namespace Quests
{
    [RequireComponent(typeof(Renderer))]
    internal sealed class RendererMaterialSwitcherRelativeToObjectiveCompletion
            : MonoBehaviour
    {
        [SerializeField] private Material _defaultMaterial;
        [SerializeField] private ObjectiveAndMaterial[] _objectives;

        [SerializeField] private bool _listenToObjectiveCompletion = true;
        [SerializeField] private QuestSaveDataHolder _savedData;

        private Renderer _renderer;

        private void Awake()
        {
            _renderer = GetComponent<Renderer>();
            if (_listenToObjectiveCompletion)
            {
                _savedData.OnObjectiveCompleted.Subscribe(tuple =>
                    {
                        // Item2 of each notification is the objective compared against the list;
                        // completions of unlisted objectives leave the renderer alone.
                        if (_objectives.FirstOrDefault(o => o.Objective == tuple.Item2) != null)
                            RefreshView();
                    }).AddTo(gameObject);
            }

            RefreshView();
        }

        private void RefreshView(Material material)
        {
            _renderer.material = material;
        }

        private void RefreshView()
        {
            // Array order is priority: if two listed objectives are both completed, the earlier
            // entry's material wins.
            foreach (ObjectiveAndMaterial o in _objectives)
            {
                if (_savedData.IsObjectiveCompleted(o.Objective))
                {
                    RefreshView(o.Material);
                    return;
                }
            }

            RefreshView(_defaultMaterial);
        }

        [Serializable]
        private class ObjectiveAndMaterial
        {
            public Material Material;
            public QuestObjective Objective;
        }
    }
}
