/*
 * Builds a save scene with three achievement assets and a save-data holder that knows their list,
 * all linked through serialized fields before anything starts. The holder goes last in the save
 * list, after the scene's own save data, so the slot saves and loads that handle the others also
 * handle it. Each test calls Save.Start itself.
 */
using System;
using System.IO;
using Achievements;
using SaveSystem;
using Tests.SaveSystem;
using UnityEngine;

namespace Tests.Achievements
{
	/// <summary>
	/// The save scene of 042 with the achievement assets a game holds: two plain achievements, the
	/// daily-login achievement (7 days) in their list, and the achievement save data in the save list.
	/// </summary>
	internal sealed class AchievementScene : IDisposable
	{
		public readonly SaveScene Save;
		public readonly AchievementData First;
		public readonly AchievementData Second;
		public readonly DailyLoginAchievementData DailyLogin;
		public readonly AchievementDataList List;
		public readonly AchievementSaveDataHolder Holder;

		/// <summary>
		/// Tests pass an earlier scene's DataPath here to read back what that scene saved.
		/// </summary>
		public AchievementScene(string dataPath = null)
		{
			Save = new SaveScene(dataPath);
			First = NewAchievement<AchievementData>("first_steps");
			Second = NewAchievement<AchievementData>("second_wind");
			DailyLogin = NewAchievement<DailyLoginAchievementData>("week_streak");
			// The goal of 7 is the streak that the daily-login tests reach or pass.
			SerializedFields.Set(DailyLogin, "_maxValue", 7);
			SerializedFields.Set(DailyLogin, "_playSessionSavedData", Save.Sessions);
			List = ScriptableObject.CreateInstance<AchievementDataList>();
			List.SetValue(new[] { First, Second, DailyLogin });
			Holder = SaveScene.NewSaveData<AchievementSaveDataHolder>("achievements", 0, new SerializableAchievementData());
			SerializedFields.Set(Holder, "_gameAchievements", List);
			Save.List.SetValue(new BasicSaveData[] { Save.Duration, Save.Name, Save.Sessions, Save.PlayerId, Holder });
		}

		public static T NewAchievement<T>(string key) where T : AchievementData
		{
			var achievement = ScriptableObject.CreateInstance<T>();
			SerializedFields.Set(achievement, "_key", key);
			return achievement;
		}

		public string SaveFile => Path.Combine(Save.SlotFolder(Save.CurrentSlot), "achievements.data");

		public void Dispose() => Save.Dispose();
	}
}
