/*
 * Tests the screen flow. Screens are ScriptableObject assets that belong to a layer and a shared
 * UIScreenStack, and UIScreenDisplayer objects in the scene show or hide their content through
 * animators as their screen enters or leaves the stack. Each test builds a fresh Assets set and,
 * where it needs one, a view per screen. It then opens and closes screens directly or through
 * button components and runs frames for the animations. Finally it checks the stack contents, each
 * screen's IsInStack and IsVisible flags, and the content's active state and alpha.
 */
using System.Linq;
using Tests.Analytics;
using UIFlow;
using UITools.Animation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.UIFlow
{
	public class UIFlowTests
	{
		/// <summary>The screen, layer and stack assets, as the editor wires them.</summary>
		private sealed class Assets
		{
			/// <summary>
			/// Each Assets instance has its own stack and two layers: Layer is the default and
			/// Overlay a second one.
			/// </summary>
			public UIScreenStack Stack = ScriptableObject.CreateInstance<UIScreenStack>();
			public UIScreenLayer Layer = ScriptableObject.CreateInstance<UIScreenLayer>();
			public UIScreenLayer Overlay = ScriptableObject.CreateInstance<UIScreenLayer>();

			/// <summary>
			/// Creates a screen of type T called name and writes its _layer (Layer when none is
			/// given), _stack and _dontCloseOnBack fields.
			/// </summary>
			public T Screen<T>(string name, UIScreenLayer layer = null, bool dontCloseOnBack = false) where T : UIScreen
			{
				var screen = ScriptableObject.CreateInstance<T>();
				screen.name = name;
				SerializedFields.Set(screen, "_layer", layer ?? Layer);
				SerializedFields.Set(screen, "_stack", Stack);
				SerializedFields.Set(screen, "_dontCloseOnBack", dontCloseOnBack);
				return screen;
			}

			public UIScreen Screen(string name, UIScreenLayer layer = null, bool dontCloseOnBack = false)
				=> Screen<UIScreen>(name, layer, dontCloseOnBack);
		}

		/// <summary>What a screen prefab holds: a displayer, its content with a fade animator and a close button.</summary>
		private sealed class ScreenView
		{
			public GameObject Root;
			public GameObject Content;
			public CanvasGroup Group;
			public Button CloseButton;
		}

		private static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		private static ScreenView NewScreenView(UIScreen screen, bool asPrefab = false)
		{
			// asPrefab builds the root through Prefabs.Create instead of as a plain scene object;
			// the factory test needs it that way.
			var root = asPrefab ? Prefabs.Create(screen.name) : new GameObject(screen.name);
			// The root stays inactive while components are added and fields are set, so Unity
			// defers the displayer's Awake and OnEnable until SetActive(true), when its screen,
			// content and animators are already wired.
			root.SetActive(false);
			var content = Child(root, "Content");
			var fade = content.AddComponent<FadeAnimator>();
			var close = Child(content, "Close");
			var closeButton = close.AddComponent<Button>();
			close.AddComponent<CloseThisScreenButton>();
			var displayer = root.AddComponent<UIScreenDisplayer>();
			SerializedFields.Set(displayer, "_screen", screen);
			SerializedFields.Set(displayer, "_content", content);
			SerializedFields.Set(displayer, "_animators", new BasicReversedAnimator[] { fade });
			root.SetActive(true);
			return new ScreenView
			{
				Root = root, Content = content, Group = content.GetComponent<CanvasGroup>(), CloseButton = closeButton
			};
		}

		private static Button NewButton<T>(string name, string field, object value) where T : Component
		{
			var go = new GameObject(name);
			var button = go.AddComponent<Button>();
			SerializedFields.Set(go.AddComponent<T>(), field, value);
			return button;
		}

		private static void Clean(params GameObject[] objects)
		{
			foreach (var go in objects)
				Object.Destroy(go);
			// Object.Destroy only removes objects at the end of the frame, so one frame is run to
			// let the destruction and its callbacks happen before the test returns.
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void DisplayerOpensAndClosesItsScreenWithItsAnimatorsFromButtons()
		{
			var assets = new Assets();
			var screen = assets.Screen("Options");
			var view = NewScreenView(screen);
			var open = NewButton<OpenScreenButton>("OpenOptions", "_screen", screen);
			// One frame lets the displayer and button start; the content stays hidden until the
			// screen opens.
			PlayerLoop.RunFrames(1);
			Assert.False(view.Content.activeSelf);

			open.onClick.Invoke();

			Assert.True(screen.IsInStack.Value);
			Assert.True(view.Content.activeSelf);
			// The fade starts at alpha 0, is partway after 4 frames and reaches 1 after 12 frames
			// in all.
			Assert.Equal(0f, view.Group.alpha);
			PlayerLoop.RunFrames(4);
			Assert.InRange(view.Group.alpha, 0.1f, 0.9f);
			PlayerLoop.RunFrames(8);
			Assert.Equal(1f, view.Group.alpha);

			view.CloseButton.onClick.Invoke();

			// Closing removes the screen from the stack at once, even though the view is still
			// animating.
			Assert.False(screen.IsInStack.Value);
			Assert.True(assets.Stack.IsEmpty());
			// The content stays up while the fade-out (0.2 s) runs, then hides.
			PlayerLoop.RunFrames(3);
			Assert.True(view.Content.activeSelf);
			Assert.InRange(view.Group.alpha, 0.1f, 0.9f);
			PlayerLoop.RunFrames(6);
			Assert.False(view.Content.activeSelf);
			Assert.Equal(0f, view.Group.alpha);
			Clean(view.Root, open.gameObject);
		}

		[Fact]
		public void ReopeningDuringTheCloseAnimationKeepsTheScreenShown()
		{
			var assets = new Assets();
			var screen = assets.Screen("Map");
			var view = NewScreenView(screen);
			PlayerLoop.RunFrames(1);
			screen.Open();
			PlayerLoop.RunFrames(12);

			// Reopening two frames into the fade-out must leave the content active and fully faded
			// in after 15 frames.
			screen.Close();
			PlayerLoop.RunFrames(2);
			screen.Open();
			PlayerLoop.RunFrames(15);

			Assert.True(view.Content.activeSelf);
			Assert.Equal(1f, view.Group.alpha);
			Clean(view.Root);
		}

		[Fact]
		public void OneVisibleScreenPerLayerAndClosingShowsTheOneBelow()
		{
			var assets = new Assets();
			var menu = assets.Screen("Menu");
			var shop = assets.Screen("Shop");
			var toast = assets.Screen("Toast", assets.Overlay);
			var menuView = NewScreenView(menu);
			var shopView = NewScreenView(shop);
			var toastView = NewScreenView(toast);
			PlayerLoop.RunFrames(1);

			// Menu and shop share the default layer, and toast uses Overlay; only the top screen
			// of each layer is visible, so menu stays in the stack but hidden.
			menu.Open();
			shop.Open();
			toast.Open();
			PlayerLoop.RunFrames(2);

			Assert.False(menu.IsVisible.Value);
			Assert.True(menu.IsInStack.Value);
			Assert.False(menuView.Content.activeSelf);
			Assert.True(shopView.Content.activeSelf);
			Assert.True(toastView.Content.activeSelf);

			// Closing the shop closes what was opened after it too (the toast), then shows the menu again.
			shop.Close();
			PlayerLoop.RunFrames(10);

			Assert.True(menu.IsVisible.Value);
			Assert.True(menuView.Content.activeSelf);
			Assert.False(shopView.Content.activeSelf);
			Assert.False(toast.IsInStack.Value);
			Assert.Equal(new[] { menu }, assets.Stack.Stack);
			Clean(menuView.Root, shopView.Root, toastView.Root);
		}

		[Fact]
		public void OpenWithReplaceClosesTheTopScreenOfTheSameLayer()
		{
			var assets = new Assets();
			var first = assets.Screen("First");
			var second = assets.Screen("Second");
			var replace = NewButton<OpenScreenButton>("Replace", "_screen", second);
			SerializedFields.Set(replace.GetComponent<OpenScreenButton>(), "_replace", true);
			PlayerLoop.RunFrames(1);
			first.Open();

			// With _replace set, the button closes the top screen of second's layer as it opens
			// second, leaving only second in the stack.
			replace.onClick.Invoke();

			Assert.False(first.IsInStack.Value);
			Assert.Equal(new[] { second }, assets.Stack.Stack);
			Clean(replace.gameObject);
		}

		[Fact]
		public void BackStopsAtAScreenThatRefusesBackAndCloseAllEmptiesTheStack()
		{
			var assets = new Assets();
			var home = assets.Screen("Home", dontCloseOnBack: true);
			var options = assets.Screen("Options");
			var closeAll = NewButton<CloseAllScreenButton>("CloseAll", "_stack", assets.Stack);
			PlayerLoop.RunFrames(1);
			home.Open();
			options.Open();

			// Home has _dontCloseOnBack set: the first back closes options, the second is refused
			// and home stays visible.
			assets.Stack.CloseLast(isBack: true);
			assets.Stack.CloseLast(isBack: true);

			Assert.Equal(new[] { home }, assets.Stack.Stack);
			Assert.True(home.IsVisible.Value);

			// CloseAll ignores that flag and empties the stack.
			closeAll.onClick.Invoke();

			Assert.True(assets.Stack.IsEmpty());
			Assert.False(home.IsInStack.Value);
			Clean(closeAll.gameObject);
		}

		[Fact]
		public void CloseUntilButtonClosesTheScreensAboveTheBottomScreen()
		{
			var assets = new Assets();
			var home = assets.Screen("Home");
			var shop = assets.Screen("Shop");
			var cart = assets.Screen("Cart");
			var backHome = NewButton<CloseAllScreenUntilButton>("BackHome", "_screen", home);
			PlayerLoop.RunFrames(1);
			home.Open();
			shop.Open();
			cart.Open();

			// Every screen above home closes, while home itself stays open and visible.
			backHome.onClick.Invoke();

			Assert.Equal(new[] { home }, assets.Stack.Stack);
			Assert.True(home.IsVisible.Value);
			Clean(backHome.gameObject);
		}

		[Fact]
		public void ParentScreenClosesWhenItsLastChildCloses()
		{
			var assets = new Assets();
			var tabA = assets.Screen("TabA", assets.Overlay);
			var tabB = assets.Screen("TabB", assets.Overlay);
			// Book is a UIScreenParent on the default layer and its tabs are on Overlay; no views
			// are built, since only the stack is checked.
			var book = assets.Screen<UIScreenParent>("Book");
			SerializedFields.Set(book, "_children", new[] { tabA, tabB });
			book.Open();
			tabA.Open();
			// OpenWithReplace swaps tabA for tabB, so the book has one child left in the stack.
			tabB.OpenWithReplace();

			Assert.Equal(new UIScreen[] { book, tabB }, assets.Stack.Stack);

			// Closing that last child closes the parent too.
			tabB.Close();

			Assert.True(assets.Stack.IsEmpty());
			Assert.False(book.IsInStack.Value);
		}

		[Fact]
		public void ScreenFactoryCreatesAScreenPrefabTheFirstTimeItsScreenOpens()
		{
			var assets = new Assets();
			var screen = assets.Screen("Credits");
			var prefab = NewScreenView(screen, asPrefab: true).Root;
			var factoryObject = new GameObject("Screens");
			var factory = factoryObject.AddComponent<ScreenFactory>();
			SerializedFields.Set(factory, "_screenPrefabs", new[] { prefab.GetComponent<UIScreenDisplayer>() });
			SerializedFields.Set(factory, "_stack", assets.Stack);
			PlayerLoop.RunFrames(1);
			// No instance exists before the screen first opens.
			Assert.Equal(0, factoryObject.transform.childCount);

			screen.Open();
			PlayerLoop.RunFrames(1);
			// Closing and reopening must reuse the instance already created: the factory still has
			// one child, and its Content child is shown.
			screen.Close();
			screen.Open();
			PlayerLoop.RunFrames(12);

			Assert.Equal(1, factoryObject.transform.childCount);
			var created = factoryObject.transform.GetChild(0).gameObject;
			Assert.True(created.transform.GetChild(0).gameObject.activeSelf);
			Clean(factoryObject);
		}

		[Fact]
		public void DestroyingADisplayerClosesItsScreen()
		{
			var assets = new Assets();
			var screen = assets.Screen("Popup");
			var view = NewScreenView(screen);
			PlayerLoop.RunFrames(1);
			screen.Open();

			// Destroying the view removes its screen from the stack.
			Clean(view.Root);

			Assert.False(screen.IsInStack.Value);
			Assert.True(assets.Stack.IsEmpty());
		}

		[Fact]
		public void ScreenOpenerOnEnableOpensOnEachEnableAndClosesOnDisable()
		{
			var assets = new Assets();
			var screen = assets.Screen("Tutorial");
			var opener = new GameObject("TutorialOpener");
			opener.SetActive(false);
			var component = opener.AddComponent<ScreenOpenerOnEnable>();
			SerializedFields.Set(component, "_screen", screen);
			SerializedFields.Set(component, "_closeOnDisable", true);

			// With _closeOnDisable set, each activation opens the screen and each deactivation
			// closes it.
			opener.SetActive(true);
			Assert.True(screen.IsInStack.Value);
			opener.SetActive(false);
			Assert.False(screen.IsInStack.Value);
			opener.SetActive(true);
			Assert.True(screen.IsInStack.Value);
			Clean(opener);
		}

		[Fact]
		public void ScreenKeySetterReportsTheTopScreenToAnalytics()
		{
			var analytics = RecordingAnalyticsPlatform.Install();
			var assets = new Assets();
			var menu = assets.Screen("Menu");
			var shop = assets.Screen("Shop");
			var setter = new GameObject("ScreenKey");
			// ScreenKeySetter is found by its full name in the assembly that defines UIScreen.
			var component = setter.AddComponent(typeof(UIScreen).Assembly.GetType("UIFlow.ScreenKeySetter"));
			SerializedFields.Set(component, "_stack", assets.Stack);
			PlayerLoop.RunFrames(1);

			// Each change of the top screen sends a 'key:UIScreen' event with that screen's name,
			// and 'none' once the stack is empty.
			menu.Open();
			shop.Open();
			shop.Close();
			menu.Close();

			var keys = analytics.Events.Where(e => e.Name == "key:UIScreen").Select(e => e.Value);
			Assert.Equal(new[] { "Menu", "Shop", "Menu", "none" }, keys);
			Clean(setter);
		}
	}
}
