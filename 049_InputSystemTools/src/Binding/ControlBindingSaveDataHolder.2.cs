/*
 * Stores player rebinds of input actions as JSON strings and reapplies them when the save system
 * loads. Each InputActionsData entry maps its key plus a suffix to a StringOption that is created
 * on first use and cached in a dictionary. Saving writes the asset's override JSON into that
 * option, loading reads it back, and resetting clears both the option and the overrides. Saving or
 * resetting one action emits OnActionSaved, while loading or resetting everything emits
 * OnAllActionChanged once, after the loop. The file-based save hooks do nothing or return fixed
 * values.
 */
using System;
using System.Collections.Generic;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Binding
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/Control Binding Save")]
    public class ControlBindingSaveDataHolder : BasicSaveData
    {
        private const string BindingSuffixKey = "_binding";

        private readonly Subject<InputAction> _onActionSaved = new();
        public IObservable<InputAction> OnActionSaved => _onActionSaved;

        private readonly Subject<Unit> _onAllActionChanged = new();
        public IObservable<Unit> OnAllActionChanged => _onAllActionChanged;
        public override int LoadPriority => 0;

        [SerializeField] private InputActionsArrayDataHolder _inputActionList;

        private readonly Dictionary<string, StringOption> _options = new();

        /// <summary>
        /// Finds the asset that contains the action and saves the overrides of that whole asset,
        /// not just this one action.
        /// </summary>
        public void Save(InputAction action)
        {
            var actionData = _inputActionList.GetActionsDataFromAction(action);
            SaveBinding(actionData.Actions, actionData.Key);
            _onActionSaved.OnNext(action);
        }

        public void ResetToDefault(InputAction action)
        {
            var actionData = _inputActionList.GetActionsDataFromAction(action);
            // Only this action's overrides are removed; the private overload then saves the whole
            // asset again, so the stored string matches the overrides that remain.
            ResetToDefault(action, actionData.Actions, actionData.Key);
        }

        public void ResetAllToDefault()
        {
            foreach (var inputActionsData in _inputActionList.Value)
            {
                ResetToDefault(inputActionsData.Actions, inputActionsData.Key);
            }

            _onAllActionChanged.OnNext(Unit.Default);
        }

        private void SaveBinding(InputActionAsset actions, string key)
        {
            var rebinds = actions.SaveBindingOverridesAsJson();
            GetOption(key).SetOption(rebinds);

            Debug.Log(rebinds);
        }

        private void LoadBinding(InputActionAsset actions, string key)
        {
            var rebinds = GetOption(key);
            // An empty value, which is what a newly created option starts with, means no rebinds
            // were stored, so the asset keeps its default bindings.
            if (string.IsNullOrEmpty(rebinds.Value))
            {
                return;
            }

            actions.LoadBindingOverridesFromJson(rebinds.Value);
        }

        private void ResetToDefault(InputActionAsset actions, string key)
        {
            GetOption(key).ResetToDefault();
            actions.RemoveAllBindingOverrides();
        }

        private void ResetToDefault(InputAction action, InputActionAsset actions, string key)
        {
            action.RemoveAllBindingOverrides();
            SaveBinding(actions, key);
            _onActionSaved.OnNext(action);
        }

        private StringOption GetOption(string inputKey)
        {
            // For example, the key "move" becomes "move_binding", and later calls with "move"
            // return the same cached StringOption instance.
            var key = inputKey + BindingSuffixKey;
            if (_options.TryGetValue(key, out var value))
            {
                return value;
            }

            value = new StringOption(key, "", false);
            _options[key] = value;
            return value;
        }


        public override bool CanDisplaySavefeedback()
        {
            return false;
        }

        protected override void LoadProcess(string saveFolder)
        {
            LoadProcess();
        }

        private void LoadProcess()
        {
            foreach (var inputActionsData in _inputActionList.Value)
            {
                LoadBinding(inputActionsData.Actions, inputActionsData.Key);
            }

            // This fires even when no entry had stored rebinds, so listeners refresh after every
            // load.
            _onAllActionChanged.OnNext(Unit.Default);
        }

        public override void LoadDefaultData()
        {
            LoadProcess();
        }

        protected override void SaveProcess(string saveFolder)
        {
        }

        public override bool SaveFileExists(string saveFolder)
        {
            return true;
        }

        public override string ReadSaveFileContent(string saveFolder)
        {
            return "";
        }

        protected override void ClearContent()
        {
        }

        protected override void BackupSaveWithError(string saveDirectory)
        {
        }
    }
}
