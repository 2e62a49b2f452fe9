using System;
using System.Collections.Generic;
using MelreRo;
using Minigames;
using Tests.Tools;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Tests.MelreRoViews
{
	/// <summary>
	/// The MelreRo board as its scene holds it: the round root (notes data, intruder counter, step
	/// validator) with note slots (model container and drop handler, and a note child that drags,
	/// clicks and throws to the garbage) and the bin slot (garbage model and drop handler). The
	/// shared assets (lives, minigame events, step, config, dragged and selected note) are fresh.
	/// </summary>
	internal sealed class MelreRoBoard : IDisposable
	{
		private readonly TempDataFolder _folder = new TempDataFolder();
		private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

		public readonly GameLife Life = ScriptableObject.CreateInstance<GameLife>();
		public readonly MinigameEvents Events = ScriptableObject.CreateInstance<MinigameEvents>();
		public readonly IntReactiveVariable Step = ScriptableObject.CreateInstance<IntReactiveVariable>();
		public readonly GameConfig Config = ScriptableObject.CreateInstance<GameConfig>();
		public readonly KanjiNoteReactiveVariable Dragged = ScriptableObject.CreateInstance<KanjiNoteReactiveVariable>();
		public readonly SelectedKanjiNoteVariable Selected = ScriptableObject.CreateInstance<SelectedKanjiNoteVariable>();
		public readonly GameObject Root;
		public readonly KanjiNotesDataContainer Notes;
		public readonly List<(IKanjiNote note, Vector2 position)> Successes = new List<(IKanjiNote, Vector2)>();
		public int Fails;
		public int MinigameSuccesses;

		public MelreRoBoard()
		{
			Life.Set(3);
			Step.SetValue(3);
			SerializedFields.Set(Config, "_zenMode", ScriptableObject.CreateInstance<ZenModeReactiveVariable>());
			Root = new GameObject("Board", typeof(RectTransform));
			Notes = Root.AddComponent<KanjiNotesDataContainer>();
			Root.AddComponent<IntrudersCounter>();
			SerializedFields.Set(Root.AddComponent<NextStepValidator>(), "_step", Step);
			_subscriptions.Add(MelreRoEvents.Instance.OnSuccess.Subscribe(Successes.Add));
			_subscriptions.Add(MelreRoEvents.Instance.OnFail.Subscribe(_ => Fails++));
			_subscriptions.Add(Events.OnSuccess.Subscribe(_ => MinigameSuccesses++));
			// Time past the double-click threshold, as after the scene has been open a moment.
			PlayerLoop.RunFrames(20);
		}

		public static Type GameType(string name) => typeof(IntrudersCounter).Assembly.GetType("MelreRo.Views." + name, true);

		/// <summary>A slot holding the note; its note child is returned.</summary>
		public GameObject Slot(IKanjiNote note, Vector3 position = default)
		{
			var slot = Child(Root, "Slot");
			slot.transform.position = position;
			slot.AddComponent<ModelContainer>().SetValue(note);
			SetShared(slot.AddComponent(GameType("KanjiNoteDropHandler")));
			var noteObject = Child(slot, "Note");
			noteObject.AddComponent<CanvasGroup>();
			SetShared(noteObject.AddComponent(GameType("KanjiNoteGarbageThrower")));
			var drag = noteObject.AddComponent(GameType("KanjiNoteDragHandler"));
			SerializedFields.Set(drag, "_draggedKanjiNote", Dragged);
			SerializedFields.Set(drag, "_selectedNote", Selected);
			return noteObject;
		}

		public GameObject Bin()
		{
			var bin = Child(Root, "Bin");
			bin.AddComponent<ModelContainer>();
			bin.AddComponent<GarbageModelSetter>();
			SetShared(bin.AddComponent(GameType("KanjiNoteDropHandler")));
			return bin;
		}

		public static IKanjiNote NoteIn(GameObject slotOrNote) => slotOrNote.GetComponentInParent<ModelContainer>().GetValue<IKanjiNote>();

		/// <summary>Drags the note object and drops it on the target, as the input module does.</summary>
		public static void DragAndDrop(GameObject note, GameObject target)
		{
			var data = new PointerEventData(null) { pointerDrag = note };
			ExecuteEvents.Execute<IBeginDragHandler>(note, data, (h, e) => h.OnBeginDrag((PointerEventData)e));
			ExecuteEvents.Execute<IDropHandler>(target, data, (h, e) => h.OnDrop((PointerEventData)e));
			ExecuteEvents.Execute<IEndDragHandler>(note, data, (h, e) => h.OnEndDrag((PointerEventData)e));
		}

		public static void Click(GameObject note)
		{
			ExecuteEvents.Execute(note, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
		}

		private void SetShared(Component component)
		{
			foreach (var (field, value) in new (string, object)[] { ("_gameLife", Life), ("_events", Events), ("_config", Config), ("_step", Step) })
			{
				if (component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) != null)
					SerializedFields.Set(component, field, value);
			}
		}

		public static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		public void Dispose()
		{
			_subscriptions.ForEach(s => s.Dispose());
			Object.DestroyImmediate(Root);
			MelreRoOptions.Instance.DoubleClickGarbage.Value = false;
			MelreRoOptions.Instance.ZenMode.Value = false;
			MelreRoOptions.Instance.MuteMusic.Value = false;
			_folder.Dispose();
		}
	}
}
