/*
 * Persists binding overrides for a list of input action assets by storing each asset's overrides
 * as JSON in a string option named after that asset's key. Saving or resetting one action first
 * finds the asset that contains it, then rewrites that whole asset's JSON, so overrides on its
 * other actions are kept. Loading walks every listed asset, applies any stored JSON, and then
 * raises OnAllActionChanged once. OnActionSaved fires for each single save or single reset. The
 * folder-based save hooks do nothing here, and SaveFileExists always answers true.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using SaveSystem;
using Tools;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Control Binding Save")]
    public class ControlBindingSaveDataHolder : BasicSaveData
    {
        private readonly Subject<InputAction> _onActionSaved = new Subject<InputAction>();
        public IObservable<InputAction> OnActionSaved => _onActionSaved;

        private readonly Subject<Unit> _onAllActionChanged = new Subject<Unit>();
        public IObservable<Unit> OnAllActionChanged => _onAllActionChanged;

        readonly Dictionary<string, StringOption> _options = new Dictionary<string, StringOption>();

        [SerializeField] InputActionsArrayDataHolder _inputActionList = default;

        private const string BindingSuffixKey = "_binding";

        public override int LoadPriority => 0;

        /// <summary>
        /// The action must belong to one of the listed assets, because the lookup returns null for
        /// any other action.
        /// </summary>
        public void Save(InputAction action)
        {
            var data = _inputActionList.GetActionsDataFromAction(action);
            // Serializes the overrides of every action in that asset, not only this one.
            SaveBinding(data.Actions, data.Key);
            _onActionSaved.OnNext(action);
        }

        public void ResetToDefault(InputAction action)
        {
            var data = _inputActionList.GetActionsDataFromAction(action);
            ResetToDefault(action, data.Actions, data.Key);
        }

        /// <summary>
        /// Resets the stored option and the overrides of each listed asset, then signals listeners
        /// once rather than once per action.
        /// </summary>
        public void ResetAllToDefault()
        {
            foreach (var actionsData in _inputActionList.Value)
            {
                ResetToDefault(actionsData.Actions, actionsData.Key);
            }

            _onAllActionChanged.OnNext(Unit.Default);
        }

        private void SaveBinding(InputActionAsset actions, string key)
        {
            var rebinds = actions.SaveBindingOverridesAsJson();
            GetOption(key).SetOption(rebinds);
        }

        /// <summary>
        /// An empty value means nothing was saved for this asset, so its current overrides are left
        /// as they are.
        /// </summary>
        private void LoadBinding(InputActionAsset actions, string key)
        {
            var option = GetOption(key);
            if (string.IsNullOrEmpty(option.Value))
                return;
            actions.LoadBindingOverridesFromJson(option.Value);
        }

        /// <summary>
        /// Clears the stored option and then the overrides; nothing is saved again afterwards,
        /// unlike the single-action reset below.
        /// </summary>
        private void ResetToDefault(InputActionAsset actions, string key)
        {
            GetOption(key).ResetToDefault();
            actions.RemoveAllBindingOverrides();
        }

        /// <summary>
        /// Only this action's overrides are removed; saving afterwards writes the asset's remaining
        /// overrides, and OnActionSaved reports the change.
        /// </summary>
        private void ResetToDefault(InputAction action, InputActionAsset actions, string key)
        {
            action.RemoveAllBindingOverrides();
            SaveBinding(actions, key);
            _onActionSaved.OnNext(action);
        }

        /// <summary>
        /// Returns one cached option per key and creates it on first use: key "gamepad" maps to
        /// option name "gamepad_binding", and later calls with the same key get the same instance.
        /// </summary>
        private StringOption GetOption(string inputKey)
        {
            var optionName = inputKey + BindingSuffixKey;
            if (_options.TryGetValue(optionName, out var option))
                return option;
            else
            {
                option = new StringOption(optionName, "", false);
                _options[optionName] = option;
                return option;
            }
        }

        public override bool CanDisplaySavefeedback()
        {
            return false;
        }

        /// <summary>
        /// The save folder is ignored, so loading always reads from the options.
        /// </summary>
        protected override void LoadProcess(string saveFolder)
        {
            LoadProcess();
        }

        private void LoadProcess()
        {
            foreach (var actionsData in _inputActionList.Value)
            {
                LoadBinding(actionsData.Actions, actionsData.Key);
            }

            _onAllActionChanged.OnNext(Unit.Default);
        }

        /// <summary>
        /// Default loading runs the same pass and applies whatever the options currently hold.
        /// </summary>
        public override void LoadDefaultData()
        {
            LoadProcess();
        }

        protected override void SaveProcess(string saveFolder) { }

        public override bool SaveFileExists(string saveFolder) => true;

        public override string ReadSaveFileContent(string saveFolder) => "";

        protected override void ClearContent() { }

        protected override void BackupSaveWithError(string saveDirectory) { }
    }
}
