// Stand-in for UnityEngine.Networking.UnityWebRequest and UnityEngine.WWWForm. There is no network:
// a sent request is answered on the next frame of the player loop by the handler that WebServer
// holds for its host, else it fails as a request to a host that does not resolve does
// (responseCode 0, error "Cannot resolve destination host").
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public UnityWebRequest(string url, string method)
		{
			uri = new Uri(url);
			this.method = method;
		}

		public Uri uri { get; }
		public string url => uri.ToString();
		public string method { get; }
		public int timeout { get; set; }
		public bool isDone { get; private set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		/// <summary>The form fields posted with the request, in the order they were added.</summary>
		public IReadOnlyList<KeyValuePair<string, string>> formFields { get; private set; } = Array.Empty<KeyValuePair<string, string>>();
		public bool IsDisposed { get; private set; }

		public static UnityWebRequest Post(string uri, WWWForm formData) =>
			new UnityWebRequest(uri, "POST") { formFields = formData.Fields };

		public void SendWebRequest()
		{
			if (IsDisposed)
				throw new InvalidOperationException("The request was disposed.");
			WebServer.Send(this);
		}

		internal void Complete(long code, string message)
		{
			responseCode = code;
			error = message;
			isDone = true;
		}

		public void Dispose() => IsDisposed = true;
	}

	/// <summary>The servers played in memory: one handler per host, giving the HTTP status code of each request.</summary>
	public static class WebServer
	{
		private static readonly Dictionary<string, Func<UnityWebRequest, long>> _hosts = new Dictionary<string, Func<UnityWebRequest, long>>();
		private static List<UnityWebRequest> _due = new List<UnityWebRequest>();

		static WebServer()
		{
			PlayerLoop.FrameStreams += AnswerDue;
		}

		public static void Host(string host, Func<UnityWebRequest, long> handler) => _hosts[host] = handler;

		public static void Reset()
		{
			_hosts.Clear();
			_due.Clear();
		}

		internal static void Send(UnityWebRequest request) => _due.Add(request);

		private static void AnswerDue()
		{
			if (_due.Count == 0)
				return;
			var due = _due;
			_due = new List<UnityWebRequest>();
			foreach (var request in due)
			{
				if (!_hosts.TryGetValue(request.uri.Host, out var handler))
				{
					request.Complete(0, "Cannot resolve destination host");
					continue;
				}
				var code = handler(request);
				request.Complete(code, code >= 400 ? $"HTTP/1.1 {code}" : null);
			}
		}
	}
}

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => Fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}
}
