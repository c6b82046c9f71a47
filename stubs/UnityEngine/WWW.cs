// Stand-in for the engine's WWW and WWWForm: a real HTTP POST, sent to the server that the setting TRUCK_SERVER names on this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text { get; } = "";
		public string error { get; }
		public bool isDone => true;

		// Whatever host the game names, the request goes to the server on this machine, keeping the path.
		// The answer is waited for here, so runs repeat exactly.
		public WWW(string url, WWWForm form) {
			string server = Environment.GetEnvironmentVariable("TRUCK_SERVER") ?? "http://127.0.0.1:8085";
			var uri = new Uri(url);
			try {
				HttpResponseMessage answer = client.PostAsync(server.TrimEnd('/') + uri.PathAndQuery, new FormUrlEncodedContent(form.fields)).Result;
				text = answer.Content.ReadAsStringAsync().Result;
				if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
			} catch (Exception e) {
				error = (e.InnerException ?? e).Message;
			}
			if (error != null) Debug.Log("[www] " + uri.AbsolutePath + ": " + error);
		}
	}
}
