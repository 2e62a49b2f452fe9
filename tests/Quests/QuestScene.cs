using System;
using System.IO;
using Quests;
using SaveSystem;
using Tests.SaveSystem;
using Tools;
using UnityEngine;

namespace Tests.Quests
{
	/// <summary>
	/// The save scene of 042 with the quest assets a game holds: a main quest "intro" (objectives
	/// talk, fetch, a hidden flag, back), an optional quest "herbs" (pick) and the quest save data in
	/// the save list. A new scene on the same folder is the next start of the game.
	/// </summary>
	internal sealed class QuestScene : IDisposable
	{
		public readonly SaveScene Save;
		public readonly Quest Intro;
		public readonly Quest Herbs;
		public readonly QuestArrayDataHolder Quests;
		public readonly QuestSaveDataHolder Holder;

		public QuestScene(string dataPath = null)
		{
			Save = new SaveScene(dataPath);
			Intro = NewQuest("intro", false, NewObjective("talk", "Talk to the elder"), NewObjective("fetch", "Fetch water"),
				NewObjective("flag", "hidden", hidden: true), NewObjective("back", "Come back"));
			Herbs = NewQuest("herbs", true, NewObjective("pick", "Pick herbs"));
			Quests = ScriptableObject.CreateInstance<QuestArrayDataHolder>();
			Quests.SetValue(new[] { Intro, Herbs });
			Holder = SaveScene.NewSaveData<QuestSaveDataHolder>("quests", 0, new SerializableQuestSaveData());
			SerializedFields.Set(Holder, "_gameQuestList", Quests);
			Save.List.SetValue(new BasicSaveData[] { Save.Duration, Save.Name, Save.Sessions, Save.PlayerId, Holder });
		}

		public static Quest NewQuest(string key, bool optional, params QuestObjective[] objectives)
		{
			var quest = ScriptableObject.CreateInstance<Quest>();
			SerializedFields.Set(quest, "_key", key);
			SerializedFields.Set(quest, "_isOptional", optional);
			SerializedFields.Set(quest, "_objectives", objectives);
			SerializedFields.Set(quest, "_title", GameText.FromText("Quest " + key));
			SerializedFields.Set(quest, "_description", GameText.FromText("About " + key));
			return quest;
		}

		public static QuestObjective NewObjective(string key, string description, bool hidden = false)
			=> NewObjective<QuestObjective>(key, description, hidden);

		public static T NewObjective<T>(string key, string description, bool hidden = false) where T : QuestObjective
		{
			var objective = ScriptableObject.CreateInstance<T>();
			SerializedFields.Set(objective, "_key", key);
			SerializedFields.Set(objective, "_description", GameText.FromText(description));
			SerializedFields.Set(objective, "_hiddenObjective", hidden);
			return objective;
		}

		public QuestObjective Objective(Quest quest, string key) => quest.GetObjective(key);

		public string SaveFile => Path.Combine(Save.SlotFolder(Save.CurrentSlot), "quests.data");

		public string SaveJson => Holder.ReadSaveFileContent(Save.CurrentSlot);

		public void Dispose() => Save.Dispose();
	}
}
