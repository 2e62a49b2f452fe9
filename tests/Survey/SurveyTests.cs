/*
 * Drives the survey screen from SurveyScene through clicks, typed text and direct SendSurvey
 * calls, then checks what reaches the fake form host and what the container reports. Each test
 * runs frames after sending because the form is answered on later frames. Assertions read
 * scene.Posts for what went out and the container's observables for success and failure. Tests
 * that pass the non-public SurveySentLogger type also install a recording analytics platform to
 * check the FeedbackSent event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survey;
using Tests.Analytics;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.Survey
{
	public class SurveyTests
	{
		/// <summary>
		/// Looked up with throwOnError set, so a missing type throws when the class initializes
		/// instead of passing null to SurveyScene.
		/// </summary>
		private static readonly Type Logger = typeof(SurveyDataContainer).Assembly.GetType("Survey.SurveySentLogger", true);

		[Fact]
		public void FilledSurveyIsPostedToTheFormAsEntryFieldsAndReportedAsSent()
		{
			var analytics = RecordingAnalyticsPlatform.Install();
			using var scene = new SurveyScene(Logger).Open();
			var sent = new List<SurveyResponse>();
			var successes = new List<SurveyRequestResult>();
			scene.Container.SurveySentObservable.Subscribe(sent.Add);
			scene.Container.SurveySentSuccess.Subscribe(successes.Add);

			scene.Comment.text = "Loved the ending";
			PointerInput.Click(scene.Yes.gameObject);
			PointerInput.Click(scene.Send.gameObject);
			// The send waits one frame after the click; the form answers on a later frame.
			Assert.Empty(sent);
			PlayerLoop.RunFrames(5);

			var post = Assert.Single(scene.Posts);
			Assert.Equal("POST", post.method);
			Assert.Equal($"https://docs.google.com/forms/d/{SurveyScene.FormId}/formResponse", post.url);
			// Only answered questions are posted, as entry.<id> pairs in question order; the
			// optional Version question has no answer and is absent.
			Assert.Equal(new[] { ("entry.111", "Loved the ending"), ("entry.222", "Yes") }, post.formFields.Select(f => (f.Key, f.Value)));
			Assert.Single(sent);
			var result = Assert.Single(successes);
			Assert.Equal(200, result.ResponseCode);
			Assert.Contains(("FeedbackSent", "success"), analytics.Events);
		}

		[Fact]
		public void SendButtonIsEnabledOnlyWhileEveryCompulsoryQuestionHasAnAnswer()
		{
			using var scene = new SurveyScene().Open();
			// Right after opening, both compulsory questions are still unanswered.
			Assert.Equal(SurveyStatus.FillMissing, scene.Container.Status.Value);
			Assert.False(scene.Send.interactable);

			PointerInput.Click(scene.No.gameObject);
			Assert.False(scene.Send.interactable);
			scene.Comment.text = "Too hard";
			Assert.Equal(SurveyStatus.OK, scene.Container.Status.Value);
			Assert.True(scene.Send.interactable);

			// An emptied answer counts as missing; the optional question never blocks.
			scene.Comment.text = "";
			Assert.False(scene.Send.interactable);
			// A click on the disabled button posts nothing, even after frames run.
			PointerInput.Click(scene.Send.gameObject);
			PlayerLoop.RunFrames(3);
			Assert.Empty(scene.Posts);
		}

		[Fact]
		public void ALaterChoiceOverwritesTheEarlierAnswer()
		{
			using var scene = new SurveyScene().Open();
			scene.Comment.text = "ok";
			PointerInput.Click(scene.Yes.gameObject);
			PointerInput.Click(scene.No.gameObject);

			// Called directly rather than through the send button.
			scene.Container.SendSurvey();
			PlayerLoop.RunFrames(2);

			Assert.Contains(("entry.222", "No"), scene.Posts.Single().formFields.Select(f => (f.Key, f.Value)));
		}

		[Fact]
		public void ServerErrorIsReportedAsAFailureAndLogged()
		{
			var analytics = RecordingAnalyticsPlatform.Install();
			using var scene = new SurveyScene(Logger).Open();
			scene.AnswerCode = 500;
			var failures = new List<Exception>();
			scene.Container.SurveySentFailed.Subscribe(failures.Add);
			var successes = 0;
			scene.Container.SurveySentSuccess.Subscribe(_ => successes++);

			scene.Container.SendSurvey();
			PlayerLoop.RunFrames(2);

			Assert.Single(scene.Posts);
			// The failure message is the status line built from the code the host returned.
			Assert.Equal("HTTP/1.1 500", Assert.Single(failures).Message);
			Assert.Equal(0, successes);
			Assert.Contains(("FeedbackSent", "fail_HTTP/1.1 500"), analytics.Events);
		}

		[Fact]
		public void OfflineDeviceFailsAtOnceWithoutPosting()
		{
			using var scene = new SurveyScene().Open();
			var failures = new List<Exception>();
			scene.Container.SurveySentFailed.Subscribe(failures.Add);
			// Reachability is static state shared by the tests, so it is restored in finally even
			// if the send throws.
			Application.internetReachability = NetworkReachability.NotReachable;
			try
			{
				scene.Container.SendSurvey();
			}
			finally
			{
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			}
			PlayerLoop.RunFrames(2);

			// The failure is NoInternetException, and no request reaches WebServer.
			Assert.IsType<NoInternetException>(Assert.Single(failures));
			Assert.Empty(scene.Posts);
		}

		[Fact]
		public void UnreachableHostIsReportedAsAFailure()
		{
			var analytics = RecordingAnalyticsPlatform.Install();
			using var scene = new SurveyScene(Logger).Open();
			// Clearing the hosts after opening leaves no handler for the form's host, so the
			// request fails with the resolve error that the analytics event carries.
			UnityEngine.Networking.WebServer.Reset();

			scene.Container.SendSurvey();
			PlayerLoop.RunFrames(2);

			Assert.Contains(("FeedbackSent", "fail_Cannot resolve destination host"), analytics.Events);
		}

		[Fact]
		public void SendingAgainDropsTheResultOfThePostInFlight()
		{
			using var scene = new SurveyScene().Open();
			var successes = 0;
			scene.Container.SurveySentSuccess.Subscribe(_ => successes++);

			scene.Container.SendSurvey();
			scene.Container.SendSurvey();
			// Both posts reach the host, but only one result is reported as a success.
			PlayerLoop.RunFrames(3);

			Assert.Equal(2, scene.Posts.Count);
			Assert.Equal(1, successes);
		}

		[Fact]
		public void ReopeningTheScreenStartsAFreshResponseAndTheFieldKeepsTheQuestionsLimit()
		{
			using var scene = new SurveyScene().Open();
			Assert.Equal(20, scene.Comment.characterLimit);
			scene.Comment.text = "A very long comment that goes on";
			// The characterLimit of 20 comes from the Comment entry and cuts the text to its first
			// 20 characters, trailing space included.
			Assert.Equal("A very long comment ", scene.Comment.text);
			PointerInput.Click(scene.Yes.gameObject);
			Assert.Equal(SurveyStatus.OK, scene.Container.Status.Value);

			// Disabling and enabling the screen is what resets the response and clears the field.
			scene.Screen.SetActive(false);
			scene.Screen.SetActive(true);

			Assert.Equal("", scene.Comment.text);
			Assert.Equal(SurveyStatus.FillMissing, scene.Container.Status.Value);
			scene.Container.SendSurvey();
			PlayerLoop.RunFrames(2);
			// Clearing the field on enable stored an empty answer; the choice is gone.
			Assert.Equal(new[] { ("entry.111", "") }, scene.Posts.Single().formFields.Select(f => (f.Key, f.Value)));
		}

		[Fact]
		public void QuestionsAreFoundByIndexAndLabel()
		{
			using var scene = new SurveyScene().Open();

			Assert.Equal("333", scene.Container.GetQuestion("Version").Id);
			Assert.Same(scene.Container.GetQuestion(1), scene.Container.GetQuestion("Happy"));
			Assert.Null(scene.Container.GetQuestion("Nope"));
			// Index 3 is past the three entries and throws, while an unknown label gives null.
			Assert.Throws<IndexOutOfRangeException>(() => scene.Container.GetQuestion(3));

			// A hidden answer set by label (metadata); an unknown label is ignored.
			scene.Container.AnswerQuestion("Version", "1.2.0");
			scene.Container.AnswerQuestion("Nope", "x");
			scene.Container.SendSurvey();
			PlayerLoop.RunFrames(2);
			Assert.Equal(new[] { ("entry.333", "1.2.0") }, scene.Posts.Single().formFields.Select(f => (f.Key, f.Value)));
		}
	}
}
