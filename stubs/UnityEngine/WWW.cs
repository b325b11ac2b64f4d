// Stand-in for the Unity engine's WWW and WWWForm: real HTTP GET and POST in the background. Failures never
// throw; they go to `error`. The setting GAME_SERVER_URL (e.g. http://127.0.0.1:5000) replaces the scheme and
// host of every request URL, so the game's server hosts point at the stand-in server on this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
	}

	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		public string url { get; }
		public string text { get; private set; } = string.Empty;
		public string error { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Send(Redirect(url), form == null ? null : new FormUrlEncodedContent(form.fields));
			lock (EngineHost.requests) EngineHost.requests.Add(this);
		}

		static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return url;
			return server.TrimEnd('/') + uri.PathAndQuery;
		}

		async Task Send(string address, HttpContent content)
		{
			try
			{
				HttpResponseMessage response = content == null ? await client.GetAsync(address) : await client.PostAsync(address, content);
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		internal void Wait() { task.Wait(); }
	}
}
