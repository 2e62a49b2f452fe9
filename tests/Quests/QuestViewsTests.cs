/*
 * Tests quest UI built by hand: the HUD objective line and icon, the journal's running and
 * completed quest lists, the quest card with its objective rows, details popups and tooltips, and
 * the micro messages. Each of these is bound to the QuestScene holder through serialized fields.
 * Child, Find and Text assemble and inspect the hierarchies, while ObjectiveRowPrefab and
 * QuestRowPrefab build the rows used as prefabs: a quest row nests an objectives setter that
 * spawns objective rows from the objective row. Tests change the holder, hand a quest to a row or
 * click a button, then run a few frames so the views react. They then read texts, sprites and
 * active flags, and destroy their root before one more frame.
 */
using System.Linq;
using MicroMessages;
using Popups;
using Quests;
using Quests.Views;
using Tests.MicroMessages;
using Tests.Popups;
using TextTools;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Quests
{
	public class QuestViewsTests
	{
		/// <summary>
		/// Passing false leaves the child's local position as created instead of keeping its world
		/// position.
		/// </summary>
		private static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>
		/// The true argument includes inactive objects, so hidden parts such as a closed
		/// HintContent can still be found; First throws if no object has that name.
		/// </summary>
		private static GameObject Find(GameObject root, string name)
			=> root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

		private static string Text(GameObject root, string name) => Find(root, name).GetComponent<TMP_Text>().text;

		/// <summary>
		/// A 1x1 texture is enough, since tests only compare sprites by reference.
		/// </summary>
		private static Sprite NewSprite() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

		/// <summary>
		/// Hands back both sprites so a test can check by reference which one a view picked.
		/// </summary>
		private static QuestIcons NewIcons(out Sprite main, out Sprite optional)
		{
			main = NewSprite();
			optional = NewSprite();
			var icons = ScriptableObject.CreateInstance<QuestIcons>();
			SerializedFields.Set(icons, "_mainQuestIcon", main);
			SerializedFields.Set(icons, "_optionalQuestIcon", optional);
			return icons;
		}

		/// <summary>
		/// The objective row prefab: description, check mark and opacity style, hint.
		/// </summary>
		private static QuestObjectiveDataContainer ObjectiveRowPrefab(QuestSaveDataHolder save)
		{
			var row = Prefabs.Create("ObjectiveRow");
			var container = row.AddComponent<QuestObjectiveDataContainer>();
			var description = Child(row, "Description");
			description.AddComponent<TextMeshProUGUI>();
			description.AddComponent<ObjectiveDescriptionView>();
			// The test expects a completed objective to be shown with strikethrough, 0.75 alpha on
			// the row's CanvasGroup and the check visible; an open one keeps normal style.
			var style = row.AddComponent<ObjectiveCompletedStyleView>();
			SerializedFields.Set(style, "_checkObject", Child(row, "Check"));
			SerializedFields.Set(style, "_opacityGroup", row.AddComponent<CanvasGroup>());
			SerializedFields.Set(style, "_descriptionText", description.GetComponent<TMP_Text>());
			SerializedFields.Set(style, "_saveData", save);
			// The hint content is shown for an open objective that has a hint, with the hint text
			// written into Hint.
			var hint = row.AddComponent<ObjectiveHintView>();
			var hintContent = Child(row, "HintContent");
			var hintText = Child(hintContent, "Hint").AddComponent<TextMeshProUGUI>();
			SerializedFields.Set(hint, "_content", hintContent);
			SerializedFields.Set(hint, "_text", hintText);
			SerializedFields.Set(hint, "_saveData", save);
			return container;
		}

		/// <summary>
		/// The quest row prefab of the journal: title, description, icon, objectives, follow button,
		/// the marker of the followed quest.
		/// </summary>
		private static GameObject QuestRowPrefab(QuestSaveDataHolder save, QuestIcons icons)
		{
			var row = Prefabs.Create("QuestRow");
			row.AddComponent<QuestDataContainer>();
			row.AddComponent<RecyclingListViewItem>();
			var title = Child(row, "Title");
			title.AddComponent<TextMeshProUGUI>();
			title.AddComponent<QuestTitleView>();
			var description = Child(row, "Description");
			description.AddComponent<TextMeshProUGUI>();
			description.AddComponent<QuestDescriptionView>();
			var icon = Child(row, "Icon");
			icon.AddComponent<Image>();
			SerializedFields.Set(icon.AddComponent<QuestMainOrOptionalImageView>(), "_icons", icons);
			var objectives = Child(row, "Objectives");
			// Fills Objectives with instances of the objective row, one for each objective it
			// lists.
			var setter = objectives.AddComponent<QuestObjectivesDataSetter>();
			SerializedFields.Set(setter, "_saveData", save);
			SerializedFields.Set(setter, "_prefab", ObjectiveRowPrefab(save));
			SerializedFields.Set(setter, "_content", objectives);
			var follow = Child(row, "Follow");
			follow.AddComponent<Button>();
			// Clicking it makes the row's quest the followed one.
			SerializedFields.Set(follow.AddComponent<FollowQuestButton>(), "_saveData", save);
			var marker = Child(row, "FollowedMarker");
			// The marker's Content is active only on the row of the followed quest.
			var displayer = marker.AddComponent<CurrentQuestRelatedDisplayer>();
			SerializedFields.Set(displayer, "_content", Child(marker, "Content"));
			SerializedFields.Set(displayer, "_savedData", save);
			return row;
		}

		/// <summary>
		/// Returned inactive so a test can prepare the holder before the screen first runs. The
		/// pool spawns quest rows under Rows, and noQuest is shown when no quest is running.
		/// </summary>
		private static GameObject RunningQuestsScreen(QuestScene scene, out GameObject noQuest)
		{
			var screen = new GameObject("RunningQuests");
			screen.SetActive(false);
			noQuest = Child(screen, "NoQuest");
			var pool = screen.AddComponent<PrefabBasedPoolHandler>();
			SerializedFields.Set(pool, "_prefab", QuestRowPrefab(scene.Holder, NewIcons(out _, out _)));
			SerializedFields.Set(pool, "_container", Child(screen, "Rows"));
			var setter = screen.AddComponent<NotCompletedQuestsDataSetter>();
			SerializedFields.Set(setter, "_saveData", scene.Holder);
			SerializedFields.Set(setter, "_noQuestContent", noQuest);
			return screen;
		}

		/// <summary>
		/// Without includeInactive, rows the pool has turned off are left out; sorting by sibling
		/// index gives the order shown on screen.
		/// </summary>
		private static GameObject[] ActiveRows(GameObject screen)
			=> Find(screen, "Rows").GetComponentsInChildren<QuestDataContainer>().OrderBy(c => c.transform.GetSiblingIndex()).Select(c => c.gameObject).ToArray();

		[Fact]
		public void CurrentObjectiveLineTypesTheFollowedObjective()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var hud = new GameObject("Hud");
			hud.SetActive(false);
			var text = Child(hud, "Objective").AddComponent<TextMeshProUGUI>();
			var typer = text.gameObject.AddComponent<TextTyper>();
			var view = hud.AddComponent<CurrentObjectiveDisplayView>();
			SerializedFields.Set(view, "_questSaveData", scene.Holder);
			SerializedFields.Set(view, "_currentObjectiveText", text);
			SerializedFields.Set(view, "_objectiveTyper", typer);
			hud.SetActive(true);
			// The view's startup runs while no quest is followed.
			PlayerLoop.RunFrames(1);

			scene.Holder.StartQuest(scene.Intro);
			// Four frames let typing begin; the line already holds the full objective while the
			// typer is still running.
			PlayerLoop.RunFrames(4);

			Assert.Equal("Talk to the elder ", text.text);
			Assert.True(typer.IsTyping);

			// While inactive, the view ignores the change and keeps the old line. Reactivating
			// writes the new objective at once, with no frame run.
			hud.SetActive(false);
			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "talk"));
			PlayerLoop.RunFrames(4);
			Assert.Equal("Talk to the elder ", text.text);
			hud.SetActive(true);
			Assert.Equal("Fetch water ", text.text);
			Object.Destroy(hud);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void CurrentQuestIconShowsTheIconOfTheFollowedQuestKind()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var icons = NewIcons(out var main, out var optional);
			var go = new GameObject("QuestIcon");
			go.SetActive(false);
			var image = go.AddComponent<Image>();
			SerializedFields.Set(go.AddComponent<CurrentQuestIconView>(), "_questSaveData", scene.Holder);
			SerializedFields.Set(go.GetComponent<CurrentQuestIconView>(), "_icons", icons);
			go.SetActive(true);
			PlayerLoop.RunFrames(1);

			// herbs is optional, so the optional sprite shows; following intro then switches it to
			// the main sprite.
			scene.Holder.StartQuest(scene.Herbs);
			PlayerLoop.RunFrames(2);
			Assert.Same(optional, image.sprite);

			scene.Holder.StartQuest(scene.Intro);
			PlayerLoop.RunFrames(2);
			Assert.Same(main, image.sprite);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void RunningQuestsListPutsTheFollowedQuestFirstAndFollowsOnClick()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			// intro is started first and herbs last, so herbs is the followed quest when the
			// screen opens.
			scene.Holder.StartQuest(scene.Intro, false);
			scene.Holder.StartQuest(scene.Herbs);
			scene.Holder.CompleteObjective(scene.Intro, scene.Objective(scene.Intro, "talk"), false);
			var screen = RunningQuestsScreen(scene, out var noQuest);

			screen.SetActive(true);
			PlayerLoop.RunFrames(2);

			var rows = ActiveRows(screen);
			Assert.False(noQuest.activeSelf);
			// The followed quest, herbs, comes first even though intro was started before it.
			Assert.Equal(new[] { "Quest herbs", "Quest intro" }, rows.Select(r => Text(r, "Title")));
			Assert.Equal("About intro", Text(rows[1], "Description"));
			// Only the first row's marker shows.
			Assert.True(Find(rows[0], "Content").activeSelf);
			Assert.False(Find(rows[1], "Content").activeSelf);

			// Clicking Follow on the intro row makes intro followed, and after one frame the
			// markers swap between the two row objects.
			Find(rows[1], "Follow").GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(1);

			Assert.Same(scene.Intro, scene.Holder.GetCurrentQuest());
			Assert.False(Find(rows[0], "Content").activeSelf);
			Assert.True(Find(rows[1], "Content").activeSelf);
			Object.Destroy(screen);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void RunningQuestsListShowsTheNoQuestContentWhenEmpty()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var screen = RunningQuestsScreen(scene, out var noQuest);

			screen.SetActive(true);
			PlayerLoop.RunFrames(1);

			// With no running quest, the no-quest content shows and no row is active.
			Assert.True(noQuest.activeSelf);
			Assert.Empty(ActiveRows(screen));
			Object.Destroy(screen);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void QuestCardListsItsUnlockedObjectivesWithTheirStyleAndHints()
		{
			using var scene = new QuestScene();
			var hinted = QuestScene.NewObjective("hinted", "Open the gate");
			// hinted does not wait for previous objectives, while later does, so later stays
			// hidden as long as hinted is open.
			SerializedFields.Set(hinted, "_dependsOnPreviousObjectives", false);
			SerializedFields.Set(hinted, "_objectiveHint", new Optional<GameText>(GameText.FromText("Find the key")));
			var quest = QuestScene.NewQuest("gate", false, QuestScene.NewObjective("look", "Look around"), hinted,
				QuestScene.NewObjective("later", "Leave"));
			// The game list becomes gate alone before the save scene starts.
			scene.Quests.SetValue(new[] { quest });
			scene.Save.Start();
			scene.Holder.CompleteObjective(quest, quest.GetObjective("look"));
			var card = Object.Instantiate(QuestRowPrefab(scene.Holder, NewIcons(out var main, out _)));
			card.SetActive(true);
			card.GetComponent<QuestDataContainer>().SetValue(quest, true);
			PlayerLoop.RunFrames(2);

			var rows = Find(card, "Objectives").GetComponentsInChildren<QuestObjectiveDataContainer>();
			// "later" waits for every objective before it.
			Assert.Equal(new[] { "look", "hinted" }, rows.Select(r => r.Value.Key));
			Assert.Equal("Look around ", Text(rows[0].gameObject, "Description"));
			// The completed look row is struck through, dimmed to 0.75 alpha and checked; the open
			// hinted row keeps normal style and no check.
			Assert.Equal(FontStyles.Strikethrough, Find(rows[0].gameObject, "Description").GetComponent<TMP_Text>().fontStyle);
			Assert.Equal(0.75f, rows[0].GetComponent<CanvasGroup>().alpha);
			Assert.True(Find(rows[0].gameObject, "Check").activeSelf);
			Assert.False(Find(rows[1].gameObject, "Check").activeSelf);
			Assert.Equal(FontStyles.Normal, Find(rows[1].gameObject, "Description").GetComponent<TMP_Text>().fontStyle);
			// The hint shows only on the open objective that has one; look has none.
			Assert.True(Find(rows[1].gameObject, "HintContent").activeSelf);
			Assert.Equal("Find the key", Text(rows[1].gameObject, "Hint"));
			Assert.False(Find(rows[0].gameObject, "HintContent").activeSelf);
			Assert.Same(main, Find(card, "Icon").GetComponent<Image>().sprite);
			Object.Destroy(card);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void QuestCardHidesObjectivesWhosePreviousOnesAreNotDone()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var card = Object.Instantiate(QuestRowPrefab(scene.Holder, NewIcons(out _, out _)));
			card.SetActive(true);
			card.GetComponent<QuestDataContainer>().SetValue(scene.Intro, true);
			PlayerLoop.RunFrames(2);

			var shown = Find(card, "Objectives").GetComponentsInChildren<QuestObjectiveDataContainer>();

			// Only talk is listed: fetch waits for talk, and every later objective waits in turn.
			Assert.Equal(new[] { "talk" }, shown.Select(r => r.Value.Key));
			Object.Destroy(card);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void CompletedQuestsListShowsFinishedQuestsNewestFirst()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			// intro is completed before herbs, so a newest-first list puts herbs on top.
			scene.Holder.CompleteQuest(scene.Intro);
			scene.Holder.CompleteQuest(scene.Herbs);
			var screen = new GameObject("CompletedQuests");
			screen.SetActive(false);
			var list = Child(screen, "List").AddComponent<RecyclingListView>();
			// The recycling list builds its rows from the quest row's RecyclingListViewItem.
			list.ChildObj = QuestRowPrefab(scene.Holder, NewIcons(out _, out _)).GetComponent<RecyclingListViewItem>();
			var view = screen.AddComponent<CompletedQuestsListView>();
			SerializedFields.Set(view, "_recyclingList", list);
			SerializedFields.Set(view, "_saveData", scene.Holder);
			var noQuest = Child(screen, "NoQuest");
			SerializedFields.Set(view, "_noQuestContent", noQuest);

			screen.SetActive(true);
			PlayerLoop.RunFrames(2);

			var rows = list.GetComponentsInChildren<QuestDataContainer>();
			Assert.Equal(new[] { "Quest herbs", "Quest intro" }, rows.Select(r => Text(r.gameObject, "Title")));
			Assert.False(noQuest.activeSelf);
			Object.Destroy(screen);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void DetailsButtonOpensAPopupWithTheQuestAndItsObjectives()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var prefab = new PopupPrefab("QuestPopup");
			var card = new GameObject("Card");
			card.AddComponent<QuestDataContainer>().SetValue(scene.Intro);
			var button = Child(card, "Details");
			button.AddComponent<Button>();
			var opener = button.AddComponent<QuestDescriptionPopupOpener>();
			SerializedFields.Set(opener, "_popup", prefab.Blueprint);
			// With the objective list on, the description gets one indented line for each shown
			// objective; the hidden flag is left out of the text.
			SerializedFields.Set(opener, "_displayObjectiveList", true);
			PlayerLoop.RunFrames(1);

			button.GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);

			// Last picks the most recent popup with that clone name, in case more than one is
			// under the manager.
			var popup = PopupManager.Instance.GetComponentsInChildren<PopupModelContainer>(true)
				.Last(p => p.name == "QuestPopup(Clone)").gameObject;
			Assert.Equal("Quest intro", PopupPrefab.Text(popup, "Title"));
			string nl = System.Environment.NewLine;
			Assert.Equal("About intro" + nl + "  - Talk to the elder" + nl + "  - Fetch water" + nl + "  - Come back" + nl,
				PopupPrefab.Text(popup, "Description"));
			Object.Destroy(card);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void DetailsButtonOpensATooltipWithSmallerObjectiveLines()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var prefab = new Tests.Tooltips.TooltipPrefab("QuestTooltip");
			var card = new GameObject("Card");
			card.AddComponent<QuestDataContainer>().SetValue(scene.Herbs);
			var button = Child(card, "Details");
			button.AddComponent<Button>();
			SerializedFields.Set(button.AddComponent<QuestDescriptionTooltipOpener>(), "_tooltip", prefab.Blueprint);
			PlayerLoop.RunFrames(1);

			button.GetComponent<Button>().onClick.Invoke();
			// Four frames let the tooltip open; its screen is then in the stack.
			PlayerLoop.RunFrames(4);

			var tooltip = global::Tooltips.TooltipManager.Instance.GetComponentsInChildren<Transform>(true)
				.Last(t => t.name == "QuestTooltip(Clone)").gameObject;
			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.Equal("Quest herbs", Tests.Tooltips.TooltipPrefab.Text(tooltip, "Title"));
			string nl = System.Environment.NewLine;
			// In the tooltip the same objective lines are wrapped in a size tag at 80%.
			Assert.Equal("About herbs" + nl + "<size=80%>  - Pick herbs</size>" + nl, Tests.Tooltips.TooltipPrefab.Text(tooltip, "Text"));
			Object.Destroy(card);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void StartedAndCompletedQuestsShowAMicroMessage()
		{
			MicroMessageScene.NoMessageOnScreen();
			using var scene = new QuestScene();
			scene.Save.Start();
			var started = MicroMessageScene.NewBlueprint("QuestStarted");
			var completed = MicroMessageScene.NewBlueprint("QuestCompleted");
			var icons = NewIcons(out _, out var optional);
			var go = new GameObject("QuestFeedback");
			var onStart = go.AddComponent<NewQuestFeedbackView>();
			SerializedFields.Set(onStart, "_microMessage", started);
			SerializedFields.Set(onStart, "_savedData", scene.Holder);
			SerializedFields.Set(onStart, "_icons", icons);
			SerializedFields.Set(onStart, "_color", Color.green);
			var onComplete = go.AddComponent<QuestCompletedFeedbackView>();
			SerializedFields.Set(onComplete, "_microMessage", completed);
			SerializedFields.Set(onComplete, "_savedData", scene.Holder);
			SerializedFields.Set(onComplete, "_icons", icons);
			SerializedFields.Set(onComplete, "_feedbackMessage", GameText.FromText("<style=Title>Quest completed</style>"));
			PlayerLoop.RunFrames(1);

			// The start message shows the quest title and the optional icon, since herbs is
			// optional.
			scene.Holder.StartQuest(scene.Herbs);
			PlayerLoop.RunFrames(1);
			var shown = MicroMessageScene.Shown(started);
			Assert.Equal("Quest herbs", shown.Text);
			Assert.Same(optional, shown.Image);

			// The message stays 3 s, then the 1 s gap.
			PlayerLoop.RunFrames(4 * 30 + 5);
			scene.Holder.CompleteQuest(scene.Herbs);
			PlayerLoop.RunFrames(1);
			// The shown text joins the feedback message, whose style tag does not appear, to the
			// title with <br>.
			Assert.Equal("Quest completed<br>Quest herbs", MicroMessageScene.Shown(completed).Text);
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
