/*
 * Checks the OnError stream of ErrorManager.Instance. A notified BasicError reaches each
 * subscriber as the same instance, with its retry action still callable. A notified exception
 * arrives instead as an error with code 99 and the exception's message.
 */
using System.Collections.Generic;
using ErrorSystem;
using UniRx;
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

			// The using blocks end both subscriptions, so the singleton keeps no handlers from
			// this test.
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
				// The true argument shows up as ShowContactSupport, while retry and the exit
				// button stay off.
				ErrorManager.Instance.NotifyError(new System.InvalidOperationException("Server unreachable"), true);
			}

			var error = Assert.Single(received);
			Assert.Equal(99, error.Code);
			Assert.Equal("Server unreachable", error.Text);
			Assert.True(error.ShowContactSupport);
			Assert.False(error.AllowRetry);
			Assert.False(error.ShowExitGameButton);
		}
	}
}
