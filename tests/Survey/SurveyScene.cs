/*
 * Builds a survey screen in code the way a scene would hold it, and stands in a fake host for the
 * form's web endpoint. The constructor registers a WebServer handler that records each request in
 * Posts and answers with AnswerCode. It then builds the form asset through reflection and adds the
 * components to a screen kept inactive, so their serialized fields are set before they wake. Open
 * activates the screen and runs one frame. Dispose destroys the screen, runs a frame so the
 * destruction happens, and resets WebServer so the next test starts with no hosts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Survey;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Tests.Survey
{
	/// <summary>
	/// A feedback screen as the scene holds it: the container with its GoogleFormData asset, a text
	/// question (input field), a choice question (two buttons) and the send button; the form's host
	/// played by WebServer, which keeps the posts it got.
	/// </summary>
	internal sealed class SurveyScene : IDisposable
	{
		public const string FormId = "form42";

		public readonly GameObject Screen;
		public readonly SurveyDataContainer Container;
		public readonly TMP_InputField Comment;
		public readonly Button Yes;
		public readonly Button No;
		public readonly Button Send;
		public readonly List<UnityWebRequest> Posts = new List<UnityWebRequest>();
		/// <summary>
		/// Read each time a post arrives, so a test can change it after construction to make the
		/// host answer with an error, such as 500.
		/// </summary>
		public long AnswerCode = 200;

		public SurveyScene(params Type[] extraComponents)
		{
			WebServer.Reset();
			WebServer.Host("docs.google.com", request =>
			{
				Posts.Add(request);
				return AnswerCode;
			});
			// Three questions: Comment (id 111, limit 20, compulsory), Happy (222, compulsory) and
			// Version (333, optional), and nothing on the screen answers Version.
			var form = NewForm(FormId, ("Comment", "111", 20, true), ("Happy", "222", 0, true), ("Version", "333", 0, false));

			Screen = new GameObject("SurveyScreen");
			// Kept inactive until Open, so the container and the extra components have their
			// fields before Awake and OnEnable run on them.
			Screen.SetActive(false);
			Container = Screen.AddComponent<SurveyDataContainer>();
			SerializedFields.Set(Container, "_data", form);
			foreach (var type in extraComponents)
				Screen.AddComponent(type);

			var commentGo = Child("Comment");
			Comment = commentGo.AddComponent<TMP_InputField>();
			SerializedFields.Set(commentGo.AddComponent<SurveyQuestionDataContainer>(), "_label", "Comment");
			commentGo.AddComponent<SurveyInputField>();

			var happyGo = Child("Happy");
			Yes = Choice(happyGo, "Yes");
			No = Choice(happyGo, "No");

			var sendGo = Child("Send");
			Send = sendGo.AddComponent<Button>();
			sendGo.AddComponent<SurveySendButton>();
		}

		public static GoogleFormData NewForm(string formId, params (string Label, string Id, int Limit, bool Compulsory)[] entries)
		{
			var form = ScriptableObject.CreateInstance<GoogleFormData>();
			// The entry type is a non-public nested class of GoogleFormData, so it is found by
			// name, created with its non-public constructor and filled field by field.
			var entryType = typeof(GoogleFormData).GetNestedType("GoogleFormEntry", BindingFlags.NonPublic);
			// Array.CreateInstance gives an array typed as the entry type itself rather than
			// object[], so it can be stored in the _entries field.
			var array = Array.CreateInstance(entryType, entries.Length);
			for (var i = 0; i < entries.Length; i++)
			{
				var entry = Activator.CreateInstance(entryType, true);
				entryType.GetField("Label").SetValue(entry, entries[i].Label);
				entryType.GetField("Id").SetValue(entry, entries[i].Id);
				entryType.GetField("CharacterLimit").SetValue(entry, entries[i].Limit);
				entryType.GetField("Compulsory").SetValue(entry, entries[i].Compulsory);
				array.SetValue(entry, i);
			}
			SerializedFields.Set(form, "_formId", formId);
			SerializedFields.Set(form, "_entries", array);
			return form;
		}

		/// <summary>Opens the screen and runs the frame that starts its buttons.</summary>
		public SurveyScene Open()
		{
			Screen.SetActive(true);
			PlayerLoop.RunFrames(1);
			return this;
		}

		public GameObject Child(string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(Screen.transform, false);
			return go;
		}

		private static Button Choice(GameObject question, string value)
		{
			var go = new GameObject(value);
			go.transform.SetParent(question.transform, false);
			var button = go.AddComponent<Button>();
			// Each choice carries the question's label on its own object (RequireComponent).
			SerializedFields.Set(go.AddComponent<SurveyQuestionDataContainer>(), "_label", "Happy");
			SerializedFields.Set(go.AddComponent<SurveyChoiceButton>(), "_value", value);
			return button;
		}

		public void Dispose()
		{
			UnityEngine.Object.Destroy(Screen);
			// Destroy takes effect at the end of a frame, so one frame runs before the hosts are
			// cleared.
			PlayerLoop.RunFrames(1);
			WebServer.Reset();
		}
	}
}
