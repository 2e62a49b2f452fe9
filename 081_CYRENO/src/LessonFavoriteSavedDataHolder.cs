using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UnityEngine;

[System.Serializable]
public class SerializableLessonFavoriteSaveData
{
	public string[] F; // Favorite lessons keys
}

/// <summary>
/// Keys of the lessons the player marked as favorite in the lesson list.
/// </summary>
[CreateAssetMenu(menuName = "Scriptables/Save/Lesson Favorite")]
public class LessonFavoriteSavedDataHolder : JsonBasedSaveData<SerializableLessonFavoriteSaveData>
{
	private readonly HashSet<string> _favorites = new HashSet<string>();

	public bool IsFavorite(LessonData lessonData) => _favorites.Contains(lessonData.Key);

	/// <summary>
	/// Adds or removes the lesson from the favorites, then saves.
	/// </summary>
	public void ToggleFavorite(LessonData lessonData)
	{
		if (!_favorites.Remove(lessonData.Key))
			_favorites.Add(lessonData.Key);

		Save();
	}

	#region Serialization

	public override void Load(SerializableLessonFavoriteSaveData data)
	{
		if (data.F == null)
			return;

		foreach (var key in data.F)
			_favorites.Add(key);
	}

	protected override SerializableLessonFavoriteSaveData ToSerializableData()
	{
		return new SerializableLessonFavoriteSaveData()
		{
			F = _favorites.ToArray()
		};
	}

	protected override void ClearContent()
	{
		_favorites.Clear();
	}

	#endregion
}
