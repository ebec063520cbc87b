/*
 * Stand-in for the game engine's scripting API (namespace UnityEngine): WWW does real HTTP with
 * HttpClient, a GET or a form-urlencoded POST, done when it is constructed. error is null on
 * success, else the message, with text empty. The setting WWW_PROXY (an address such as
 * http://127.0.0.1:5080) sends every request through that proxy.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace UnityEngine {
	public sealed class WWW {
		public string text = "", error;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form) {
			HttpClientHandler handler = new HttpClientHandler();
			string proxy = Environment.GetEnvironmentVariable("WWW_PROXY");
			if (!string.IsNullOrEmpty(proxy)) handler.Proxy = new WebProxy(proxy);
			using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) }) {
				try {
					HttpResponseMessage response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
					if (response.IsSuccessStatusCode) text = response.Content.ReadAsStringAsync().Result;
					else error = (int)response.StatusCode + " " + response.ReasonPhrase;
				} catch (AggregateException e) {
					error = e.GetBaseException().Message;
				}
			}
		}
	}

	public sealed class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}
}
