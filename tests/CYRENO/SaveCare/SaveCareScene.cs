using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Main;
using Quests;
using Ralvizo;
using SaveSystem;
using SceneTools;
using Tests.SaveSystem;
using UnityEngine;

namespace Tests.CYRENO.SaveCare
{
	/// <summary>
	/// The save scene of 042 with the care the game's SaveManager runs before a slot loads: the game's
	/// SaveVersioning and SaveIntegrityChecker with every asset they read set, as the start sets them.
	/// Each save they name is created once (its default empty, as Unity deserializes it), each game list
	/// or dictionary once (empty), each story asset (quest, lesson, battle...) keyed by its field's
	/// name; the versioning's lessons make the lesson list. The quest and lesson saves are in the save
	/// list. The running version is the newest upgrade step's. A new scene on the same folder is the
	/// next start of the game.
	/// </summary>
	internal sealed class SaveCareScene : IDisposable
	{
		public const string AppVersion = "1.00.06.00";

		public readonly SaveScene Save;
		public readonly SaveVersioning Versioning;
		public readonly SaveIntegrityChecker Checker;

		private readonly Dictionary<Type, ScriptableObject> _shared = new Dictionary<Type, ScriptableObject>();
		private readonly string _previousVersion = Application.version;

		public SaveCareScene(string dataPath = null)
		{
			Save = new SaveScene(dataPath);
			Application.version = AppVersion;
			_shared[typeof(CharacterNameSavedDataHolder)] = Save.Name;
			Versioning = Filled(ScriptableObject.CreateInstance<SaveVersioning>());
			Checker = Filled(SerializedFields.Set(ScriptableObject.CreateInstance<SaveIntegrityChecker>(), "_versioning", Versioning));
			Shared<LessonDataList>().SetValue(typeof(SaveVersioning).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
				.Select(f => f.GetValue(Versioning)).OfType<LessonData>().ToArray());
			Save.List.SetValue(Save.List.Value.Concat(new BasicSaveData[] { Shared<QuestSaveDataHolder>(), Shared<LessonsSavedDataHolder>() }).ToArray());
		}

		/// <summary>The scene's one save, list or dictionary of a type.</summary>
		public T Shared<T>() where T : ScriptableObject => (T)_shared[typeof(T)];

		/// <summary>The story asset of a field of the versioning, e.g. Named&lt;Quest&gt;("_hokueiQuest").</summary>
		public T Named<T>(string field) => (T)SerializedFields.Get(Versioning, field);

		public SaveManager Start() => Save.Start(Versioning, Checker);

		/// <summary>A new slot of the storage, loaded by no one yet, with its version file if one is given.</summary>
		public string NewSlot(string version = null)
		{
			string slot = Save.Manager.GenerateNewSaveSlot(null);
			if (version != null)
				File.WriteAllText(Path.Combine(Save.SlotFolder(slot), "version.data"), version);
			return slot;
		}

		private T Filled<T>(T asset) where T : ScriptableObject
		{
			foreach (var field in asset.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				var type = field.FieldType == typeof(LessonData) ? typeof(SingleTopicLessonData) : field.FieldType;
				if (field.GetValue(asset) != null || !typeof(ScriptableObject).IsAssignableFrom(type))
					continue;
				string key = field.Name.TrimStart('_');
				if (type == typeof(SceneReferenceHolder))
					field.SetValue(asset, SerializedFields.Set(ScriptableObject.CreateInstance<SceneReferenceHolder>(), "_tag", key));
				else if (HasKey(type))
					field.SetValue(asset, SerializedFields.Set(ScriptableObject.CreateInstance(type), "_key", key));
				else
					field.SetValue(asset, SharedOf(type));
			}
			return asset;
		}

		private static bool HasKey(Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
				if (t.GetField("_key", BindingFlags.Instance | BindingFlags.NonPublic) != null)
					return true;
			return false;
		}

		private ScriptableObject SharedOf(Type type)
		{
			if (_shared.TryGetValue(type, out var asset))
				return asset;
			asset = _shared[type] = ScriptableObject.CreateInstance(type);
			if (asset is BasicSaveData)
				EmptyDefault(asset, type.Name);
			// A game list: empty.
			var setValue = type.GetMethod("SetValue");
			if (setValue != null && setValue.GetParameters()[0].ParameterType.IsArray)
				setValue.Invoke(asset, new object[] { Array.CreateInstance(setValue.GetParameters()[0].ParameterType.GetElementType(), 0) });
			return Filled(asset);
		}

		private static void EmptyDefault(ScriptableObject save, string fileName)
		{
			var getDefault = save.GetType().GetMethod("GetDefaultValue");
			if (getDefault == null)
				return;
			var empty = Activator.CreateInstance(getDefault.ReturnType);
			foreach (var field in empty.GetType().GetFields().Where(f => f.FieldType.IsArray))
				field.SetValue(empty, Array.CreateInstance(field.FieldType.GetElementType(), 0));
			SerializedFields.Set(save, "_saveFileName", fileName);
			SerializedFields.Set(save, "_defaultValue", empty);
		}

		public void Dispose()
		{
			Save.Dispose();
			Application.version = _previousVersion;
		}
	}
}
