using System.Collections.Generic;
using ErrorSystem;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests.ErrorSystem
{
	public class ErrorManagerTests
	{
		[Fact]
		public void NotifiedBasicErrorReachesEverySubscriber()
		{
			var first = new List<IError>();
			var second = new List<IError>();
			var retried = 0;
			UnityAction retry = () => retried++;
			var error = new BasicError(30, "Upload failed", true, retry);

			using (ErrorManager.Instance.OnError.Subscribe(first.Add))
			using (ErrorManager.Instance.OnError.Subscribe(second.Add))
			{
				ErrorManager.Instance.NotifyError(error);
			}

			Assert.Same(error, Assert.Single(first));
			Assert.Same(error, Assert.Single(second));
			Assert.True(first[0].AllowRetry);
			first[0].RetryAction();
			Assert.Equal(1, retried);
		}

		[Fact]
		public void NotifiedExceptionArrivesAsGenericErrorWithItsMessage()
		{
			var received = new List<IError>();

			using (ErrorManager.Instance.OnError.Subscribe(received.Add))
			{
				ErrorManager.Instance.NotifyError(new System.InvalidOperationException("Server unreachable"), true);
			}

			var error = Assert.Single(received);
			Assert.Equal(99, error.Code);
			Assert.Equal("Server unreachable", error.Text);
			Assert.True(error.ShowContactSupport);
			Assert.False(error.AllowRetry);
			Assert.False(error.ShowExitGameButton);
		}

		[Fact]
		public void ErrorAssetWithOverriddenTextKeepsItsCodeAndLeavesTheAssetAsIs()
		{
			var asset = ScriptableObject.CreateInstance<ErrorData>();
			SerializedFields.Set(asset, "_code", 12);
			SerializedFields.Set(asset, "_text", GameText.FromText("Account not linked"));
			SerializedFields.Set(asset, "_showContactSupport", true);
			var received = new List<IError>();

			using (ErrorManager.Instance.OnError.Subscribe(received.Add))
			{
				// As 024's cloud buttons do: the asset's text wrapped in the "#ERROR" template.
				ErrorManager.Instance.NotifyError(asset.OverrideText("Upload: #ERROR".Replace("#ERROR", asset.Text)));
			}

			var error = Assert.Single(received);
			Assert.Equal(12, error.Code);
			Assert.Equal("Upload: Account not linked", error.Text);
			Assert.True(error.ShowContactSupport);
			Assert.Equal("Account not linked", asset.Text);
		}

		[Fact]
		public void ErrorsNotifiedBeforeSubscribingAreNotReplayed()
		{
			ErrorManager.Instance.NotifyError(new BasicError(31, "Lost"));
			var received = new List<IError>();

			using (ErrorManager.Instance.OnError.Subscribe(received.Add))
			{
			}

			Assert.Empty(received);
		}
	}
}
